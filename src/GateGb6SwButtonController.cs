/*
 * A toggle switch that locks or unlocks a set of doors. A click within 1.5 units of the viewpoint
 * presses it down to unlock the doors, or lets it up to lock them. Phase 0 is up, 1 going down, 2
 * down and 3 going up. Each finished sequence saves the phase in data slot 0 of the
 * FieldStatusManager, and RevertFieldStatus restores the button height and door state from that
 * slot.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GateGb6SwButtonController : MonoBehaviour
{
	public GateGb6Controller[]	itsGateControllers;
	
	private Transform itsTransform;
	
	private Collider itsCollider;
	
	private FieldStatusManager itsFieldStatusManager;
	
	private float itsButtonPosition;
	private int	itsPhase;
	
	
	void Awake()
	{
		itsTransform = transform;
		itsCollider = collider;
		itsFieldStatusManager = GetComponent<FieldStatusManager>();
		itsButtonPosition = 0;
		itsPhase = 0;
	}


	void OnMouseDown()
	{
		if ((CameraViewController.itsViewPoint - itsTransform.position).magnitude < 1.5f) {
			// Clicks during phase 1 or 3 are ignored, so a sequence cannot restart mid-motion.
			switch (itsPhase) {
				case 0:
					itsPhase = 1;
					StartCoroutine(SwitchOnSequence());
					break;
				case 2:
					itsPhase = 3;
					StartCoroutine(SwitchOffSequence());
					break;	
			}
		}
	}
	
	
	private IEnumerator SwitchOnSequence()
	{
		Vector3 theWork;
		
		while (true) {
			itsButtonPosition -= 0.8f * Time.deltaTime;
			if (itsButtonPosition < -0.07f) break;
			theWork = itsTransform.localPosition;
			theWork.y = itsButtonPosition;
			itsTransform.localPosition = theWork;
			yield return null;
		}
		
		// Stops at -0.07, then settles at -0.068 after 0.05 s; -0.068 is also the down height
		// RevertFieldStatus uses.
		itsButtonPosition = -0.07f;
		theWork = itsTransform.localPosition;
		theWork.y = itsButtonPosition;
		itsTransform.localPosition = theWork;
		yield return new WaitForSeconds(0.05f);
		
		itsButtonPosition = -0.068f;
		theWork = itsTransform.localPosition;
		theWork.y = itsButtonPosition;
		itsTransform.localPosition = theWork;
		
		foreach (GateGb6Controller theGateController in itsGateControllers) theGateController.DoorUnlock();
		yield return new WaitForSeconds(0.1f);
		
		// Becomes 2 only after the doors are unlocked, and is then saved.
		itsPhase = 2;
		itsFieldStatusManager.SetData(0, itsPhase);
	}
	
	
	private IEnumerator SwitchOffSequence()
	{
		Vector3 theWork;
		
		while (true) {
			// Rises faster than it went down, taking about 0.06 s to return to 0.
			itsButtonPosition += 1.2f * Time.deltaTime;
			if (0 < itsButtonPosition) break;
			theWork = itsTransform.localPosition;
			theWork.y = itsButtonPosition;
			itsTransform.localPosition = theWork;
			yield return null;
		}
		
		itsButtonPosition = 0;
		theWork = itsTransform.localPosition;
		theWork.y = itsButtonPosition;
		itsTransform.localPosition = theWork;
		
		foreach (GateGb6Controller theGateController in itsGateControllers) theGateController.DoorLock();
		yield return new WaitForSeconds(0.1f);
		
		itsPhase = 0;
		itsFieldStatusManager.SetData(0, itsPhase);
	}
	

	public void RevertFieldStatus()
	{
		Vector3 theWork;
		
		// Any stored value other than 2, or no manager at all, restores the switch as up.
		if (itsFieldStatusManager) if (itsFieldStatusManager.GetData(0) == 2) {
			itsPhase			= 2;
			itsButtonPosition	= -0.068f;
		}else{
			itsPhase			= 0;
			itsButtonPosition	= 0;
		}else{
			itsPhase			= 0;
			itsButtonPosition	= 0;
		}
		
		theWork = itsTransform.localPosition;
		theWork.y = itsButtonPosition;
		itsTransform.localPosition = theWork;
		// The doors follow the restored phase: locked when up, unlocked when down.
		if (itsPhase == 0) {
			foreach (GateGb6Controller theGateController in itsGateControllers) theGateController.DoorLock();
		}else{
			foreach (GateGb6Controller theGateController in itsGateControllers) theGateController.DoorUnlock();
		}
	} 
}
