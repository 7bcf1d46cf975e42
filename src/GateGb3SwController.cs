/*
 * Runs a three-ring puzzle. Pressing one of three buttons turns a fixed set of rings by a fixed
 * number of steps. Once every ring has stopped, the controller reads the ring positions, recolours
 * one marker per ring and sets the gate's lock status. A phase value blocks new presses until the
 * pressed button is back up. Ring positions are saved to a FieldStatusManager and restored from
 * it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GateGb3SwController : MonoBehaviour
{
	public GateGb3Controller		itsGateController;
	public GateGb3SwControllerR[]	itsRings;
	public Renderer[]				itsPointRenderers;
	public GateGb3SwControllerB[]	itsButtons;
	public Material[]				itsPointMaterial;
	
	private FieldStatusManager		itsFieldStatusManager;
	
	/// <summary>
	/// 0 accepts a press, 1 means rings are turning, 2 means waiting for the button to rise;
	/// RingWaitSequence sets it back to 0.
	/// </summary>
	private int						itsPhase;
	private int						itsActiveButton;
	private int[]					itsPointPosition;
	/// <summary>
	/// Material index last applied to each marker; -1 at start, so the first TestRingStatus always
	/// assigns a material.
	/// </summary>
	private int[]					itsPointStatus;
	/// <summary>
	/// Half of each ring's step count, the "halfway" position; for example, a 10-step ring gives 5.
	/// </summary>
	private int[]					itsRingStepH;
	private int						itsRingStatusH;
	/// <summary>
	/// Set by a press and cleared by a revert; RecordFieldStatus writes only while it is set.
	/// </summary>
	private bool					itsDirtyFlag;
	
	
	void Awake()
	{
		itsFieldStatusManager = GetComponent<FieldStatusManager>();
		itsPhase		= 0;
		itsActiveButton	= -1;
		itsPointPosition	= new int[3];
		itsPointPosition[0]	= 0;
		itsPointPosition[1]	= 0;
		itsPointPosition[2]	= 0;
		itsPointStatus		= new int[3];
		itsPointStatus[0]	= -1;
		itsPointStatus[1]	= -1;
		itsPointStatus[2]	= -1;
		itsRingStepH		= new int[3];
		itsDirtyFlag		= false;
	}
	
	
	void Start()
	{
		itsRings[0].SetOwner(this);
		// Step counts are read in Start because each ring sets its count in its own Awake.
		itsRingStepH[0] = itsRings[0].RefRingStep() /2;
		itsRings[1].SetOwner(this);
		itsRingStepH[1] = itsRings[1].RefRingStep() /2;
		itsRings[2].SetOwner(this);
		itsRingStepH[2] = itsRings[2].RefRingStep() /2;
		
		itsButtons[0].SetOwner(this);
		itsButtons[1].SetOwner(this);
		itsButtons[2].SetOwner(this);
		
		// Packs the three halfway positions into one number, two decimal digits each. With 8, 10
		// and 12 steps the halves are 4, 5 and 6, giving 40506.
		itsRingStatusH	= (itsRingStepH[0] *10000) +(itsRingStepH[1] *100) +(itsRingStepH[2]);
		
		// All positions are still 0 here, so the first check gives lock status 2.
		TestRingStatus(true);
	}
	
	
	/// <summary>
	/// Returns true only if the press was taken; the button moves only then.
	/// </summary>
	public bool ButtonTest(int theIndex)
	{
		if	(itsPhase == 0) {
			itsActiveButton	= theIndex;
			itsPhase		= 1;
			
			// The middle button moves all three rings; each outer button moves its own ring and
			// the middle one.
			switch(theIndex) {
				case 0:	RingStart(0, 2);
						RingStart(1, 1);
						break;
				case 1:	RingStart(0, 1);
						RingStart(1, 2);
						RingStart(2, 1);
						break;
				case 2:	RingStart(1, 1);
						RingStart(2, 2);
						break;
			}
			itsDirtyFlag = true;
			StartCoroutine(RingWaitSequence());
			return true;
		}else return false;
	}
	
	
	/// <summary>
	/// The turn coroutine runs on the ring's own component, so it is not tied to this controller's
	/// coroutines.
	/// </summary>
	private void RingStart(int theRingId, int theTurnSpeed) {
		itsRings[theRingId].StartCoroutine(itsRings[theRingId].TurnStart(theTurnSpeed));
		// A lit marker (status 1 or 2) goes back to material 0 while its ring turns.
		if	(0 < itsPointStatus[theRingId]) {
			itsPointStatus[theRingId]		= 0;
			itsPointRenderers[theRingId].material	= itsPointMaterial[0];
		}
	}
	
	
	private IEnumerator RingWaitSequence()
	{
		int theIndex;
		
		yield return new WaitForSeconds(0.5f);
		
		// Polls each frame until all three rings report phase 0.
		while(true) {
			if	(itsRings[0].GetRingReady() && itsRings[1].GetRingReady() && itsRings[2].GetRingReady()) break;
			yield return null;
		}
		// Positions are copied only after every ring has stopped.
		for	(theIndex = 0; theIndex < 3; ++theIndex) itsPointPosition[theIndex] = itsRings[theIndex].RefRingPosition();
		TestRingStatus(false);
		yield return new WaitForSeconds(0.1f);
		
		itsPhase = 2;
		itsButtons[itsActiveButton].ReleaseButton();
		yield return new WaitForSeconds(0.1f);
		
		while(!itsButtons[itsActiveButton].GetButtonReady()) yield return null;
		yield return new WaitForSeconds(0.1f);
		// A new press is allowed only after the button reports it is fully up.
		itsPhase = 0;
	}
	
	
	/// <summary>
	/// Gives each marker material 2 at position 0, material 1 at halfway and material 0 otherwise,
	/// changing a material only when its status changes. It then packs the three positions the same
	/// way as the halfway value. All zero sets lock status 2, all halfway sets 1 (for example 4, 5,
	/// 6 gives 40506), and anything else sets 0.
	/// </summary>
	private void TestRingStatus(bool theImmediateMode)
	{
		int theStatus;
		int thePosition;
		
		for	(int theIndex = 0; theIndex < 3; ++theIndex) {
			thePosition = itsPointPosition[theIndex];
			if	(thePosition == 0) {
				if	(itsPointStatus[theIndex] != 2) {
					itsPointStatus[theIndex]			= 2;
					itsPointRenderers[theIndex].material	= itsPointMaterial[2];
				}
			}else if (thePosition == itsRingStepH[theIndex]) {
				if	(itsPointStatus[theIndex] != 1) {
					itsPointStatus[theIndex]			= 1;
					itsPointRenderers[theIndex].material	= itsPointMaterial[1];
				}
			}else{
				if	(itsPointStatus[theIndex] != 0) {
					itsPointStatus[theIndex]			= 0;
					itsPointRenderers[theIndex].material	= itsPointMaterial[0];
				}
			}
		}
		
		theStatus	= (itsPointPosition[0]*10000) +(itsPointPosition[1]*100) +(itsPointPosition[2]);
		if		(theStatus == 0)				itsGateController.SetLockStatus(2, theImmediateMode);
		else if	(theStatus == itsRingStatusH)	itsGateController.SetLockStatus(1, theImmediateMode);
		else									itsGateController.SetLockStatus(0, theImmediateMode);
	}
	
	
	public void RevertFieldStatus()
	{
		// Ends a press in progress, so it cannot overwrite the restored state; its button comes up.
		StopAllCoroutines();
		// Stays -1 until the first press; after that it holds the last pressed index.
		if (0 <= itsActiveButton) itsButtons[itsActiveButton].ReleaseButton();
		if (itsFieldStatusManager) {
			itsPointPosition[0] = itsFieldStatusManager.GetData(0);
			itsPointPosition[1] = itsFieldStatusManager.GetData(1);
			itsPointPosition[2] = itsFieldStatusManager.GetData(2);
		}else{
			itsPointPosition[0] = 0;
			itsPointPosition[1] = 0;
			itsPointPosition[2] = 0;
		}
		itsRings[0].ForceRingPosition(itsPointPosition[0]);
		itsRings[1].ForceRingPosition(itsPointPosition[1]);
		itsRings[2].ForceRingPosition(itsPointPosition[2]);
		// A restored state is not written back until a new press happens.
		itsDirtyFlag	= false;
		itsPhase		= 0;
		
		TestRingStatus(true);
	}
	
	
	/// <summary>
	/// Stores the three ring positions in data slots 0 to 2, but only after a press.
	/// </summary>
	public void RecordFieldStatus()
	{
		if (itsDirtyFlag) {
			itsFieldStatusManager.SetData(0, itsPointPosition[0]);
			itsFieldStatusManager.SetData(1, itsPointPosition[1]);
			itsFieldStatusManager.SetData(2, itsPointPosition[2]);
		}
	}
}
