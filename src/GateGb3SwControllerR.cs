/*
 * Turns one puzzle ring in steps; ring index 0, 1 or 2 gives it 8, 10 or 12 positions. TurnStart
 * spins the ring for one second at a speed that covers the requested steps, then snaps it to the
 * exact step angle. Phase 1 means turning and phase 0 means ready, which the owner polls.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GateGb3SwControllerR : MonoBehaviour
{
	public int				itsRingIndex;
	
	private Transform itsTransform;
	
	private GateGb3SwController	itsOwner;
	
	private int					itsPhase;
	private int					itsRingPosition;
	private int					itsNextPosition;
	private int					itsRingStep;
	private Vector3				itsRingSpeed;
	
	
	void Awake()
	{
		itsTransform	= transform;
		itsPhase		= 0;
		itsRingPosition	= 0;
		itsNextPosition	= 0;
		switch(itsRingIndex) {
			case 0:	itsRingStep	= 8;	break;
			case 1:	itsRingStep	= 10;	break;
			case 2:	itsRingStep	= 12;	break;
		}
	}
	
	
	void Update()
	{
		// Rotates only while the target position differs from the current one.
		if (itsNextPosition != itsRingPosition) itsTransform.Rotate(itsRingSpeed * Time.deltaTime);
	}
	
	
	public IEnumerator TurnStart(int theValue)
	{
		itsPhase		= 1;
		// Wraps around the ring; on an 8-step ring, position 7 plus 2 gives 1.
		itsNextPosition	= (itsRingPosition + theValue) % itsRingStep;
		// Integer degrees per step are 45, 36 or 30; multiplied by the step count, the ring covers
		// the move in one second.
		itsRingSpeed	= Vector3.up * (float)(360 /itsRingStep) * (float)theValue;
		yield return new WaitForSeconds(1);
		
		// The snap removes the drift left by frame-based rotation. It is skipped if
		// ForceRingPosition has already set phase 0 during the wait.
		if (0 < itsPhase) SetRingPosition();
	}
	
	/// <summary>
	/// Jumps straight to the given position without animating and ends any turn in progress.
	/// </summary>
	public void ForceRingPosition(int thePosition)
	{
		itsNextPosition = thePosition;
		SetRingPosition();
	}
	
	private void SetRingPosition()
	{
		Vector3 theWork	= Vector3.up;
		
		itsRingPosition					= itsNextPosition;
		itsRingSpeed					= Vector3.zero;
		// Step angle times position plus 270; for example, 8 steps at position 3 gives 45*3+270 =
		// 405 degrees.
		itsTransform.localEulerAngles	= theWork * (float)((360 / itsRingStep) * itsRingPosition + 270);
		itsPhase						= 0;
	}
	
	public int RefRingPosition(){ return itsRingPosition; }
	
	public int RefRingStep(){ return itsRingStep; }
	
	public bool GetRingReady(){ return (itsPhase == 0); }
	
	public void SetOwner(GateGb3SwController theOwner)
	{
		itsOwner = theOwner;
	}
}
