/*
 * Drives a sliding double door. Locked means both leaves are closed, visible and solid, with the
 * touch trigger on. Unlocked hides the leaves and turns off collision. A trigger touch slides the
 * leaves apart and hides them, waits until the given target is at least 5 units away, then slides
 * them shut and turns the trigger back on.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GateGb6Controller : MonoBehaviour
{
	private Transform itsTransform;
	
	private Collider itsCollider;
	
	private Transform itsDoorR;
	private Transform itsDoorL;
	private Collider itsTrigger;
	
	void Awake()
	{
		itsTransform	= transform;
		itsCollider		= collider;
	}
	
	
	void Start()
	{
		// DoorLock and DoorUnlock use these child references, so they need Start to have run
		// first.
		itsDoorR	= itsTransform.Find("GateGb6CloseR");
		itsDoorL	= itsTransform.Find("GateGb6CloseL");

		itsTrigger	= itsTransform.Find("TriggerSphere").collider;
	}
	
	
	public void DoorUnlock()
	{
		// Unlocked doors stay hidden and non-solid, with the trigger off so touches do not animate
		// them; an open sequence in progress ends here, so it does not close them again.
		StopAllCoroutines();
		itsCollider.enabled			= false;
		itsDoorR.renderer.enabled	= false;
		itsDoorL.renderer.enabled	= false;
		
		itsTrigger.enabled			= false;
	}
	
	
	/// <summary>
	/// Puts both leaves back at x = 0, closed and visible, and turns the trigger on again.
	/// </summary>
	public void DoorLock()
	{
		Vector3 theWork;
		
		itsCollider.enabled				= true;
		theWork							= itsDoorR.localPosition;
		theWork.x						= 0;
		itsDoorR.localPosition			= theWork;
		theWork							= itsDoorL.localPosition;
		theWork.x						= 0;
		itsDoorL.localPosition			= theWork;
		itsDoorR.renderer.enabled		= true;
		itsDoorL.renderer.enabled		= true;
		
		itsTrigger.enabled				= true;
	}
	
	
	public void TriggerAction(Transform theTarget)
	{
		// The trigger stays off until the sequence ends, so repeated touches start no overlapping
		// open sequences.
		itsTrigger.enabled = false;
		StartCoroutine(DoorOpenSequence(theTarget));
	}
	
	private IEnumerator DoorOpenSequence(Transform theTarget)
	{
		float theDoorPosition;
		Vector3 theWork;
		
		theDoorPosition			= 0;
		while(true) {
			// At 1.4 units per second the leaves reach 0.7 in about half a second.
			theDoorPosition	+= 1.4f * Time.deltaTime;
			if (0.7f < theDoorPosition) break;
			
			theWork					= itsDoorR.localPosition;
			theWork.x				= theDoorPosition;
			itsDoorR.localPosition	= theWork;
			theWork					= itsDoorL.localPosition;
			theWork.x				= -theDoorPosition;
			itsDoorL.localPosition	= theWork;
			yield return null;
		}
		
		// Once open, the leaves are hidden and the collider is off, so the target can pass
		// through.
		itsCollider.enabled				= false;
		itsDoorR.renderer.enabled		= false;
		itsDoorL.renderer.enabled		= false;
		
		yield return new WaitForSeconds(1);
		
		// Checks the distance every 0.2 s and stays open while the target is within 5 units.
		while((theTarget.position - itsTransform.position).magnitude < 5) {
			yield return new WaitForSeconds(0.2f);
		}
		
		itsDoorR.renderer.enabled		= true;
		itsDoorL.renderer.enabled		= true;
		
		theDoorPosition			= 0.7f;
		
		while(true) {
			theDoorPosition	-= 1.4f * Time.deltaTime;
			if (theDoorPosition < 0) break;
			
			theWork					= itsDoorR.localPosition;
			theWork.x				= theDoorPosition;
			itsDoorR.localPosition	= theWork;
			theWork					= itsDoorL.localPosition;
			theWork.x				= -theDoorPosition;
			itsDoorL.localPosition	= theWork;
			yield return null;
		}
		
		// The closing loop stops before it writes a negative value, so the leaves are set to
		// exactly 0 here.
		itsCollider.enabled			= true;
		theWork						= itsDoorR.localPosition;
		theWork.x					= 0;
		itsDoorR.localPosition		= theWork;
		theWork						= itsDoorL.localPosition;
		theWork.x					= 0;
		itsDoorL.localPosition		= theWork;
		itsTrigger.enabled			= true;
	}
}
