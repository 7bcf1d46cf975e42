/*
 * Animates a push button that sinks when clicked from close by, starts the linked statue eye
 * moving, waits for it to finish and then rises again. itsPhase runs 0 idle, 1 sinking, 2 held by
 * the ButtonHold coroutine, 3 rising, then back to 0.
 */
using UnityEngine;
using System.Collections;

public class StatueSwEyeController : MonoBehaviour {
	
	public StatueEyeController itsStatueEyeController;
	
	private Transform itsTransform;
	private int itsPhase;
	private float itsButtonPosition;
	
	// Use this for initialization
	public void Awake () {
		itsTransform = transform;
		itsPhase = 0;
		itsButtonPosition = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		if (itsPhase == 1) {
			// At 0.1 units per second the button covers its 0.02 depth in 0.2 seconds.
			itsButtonPosition -= 0.1f * Time.deltaTime;
			if (itsButtonPosition < -0.02f) {
				itsButtonPosition = -0.02f;
				itsPhase = 2;
				// Phase 2 belongs to the coroutine, and Update does nothing until ButtonHold sets
				// phase 3.
				StartCoroutine(ButtonHold());
			}
			Vector3 myPosition = itsTransform.localPosition;
			myPosition.y = itsButtonPosition;
			itsTransform.localPosition = myPosition;
		} else if (itsPhase == 3) {
			itsButtonPosition += 0.1f * Time.deltaTime;
			if (itsButtonPosition > 0) {
				itsButtonPosition = 0;
				itsPhase = 0;
			}
			Vector3 myPosition = itsTransform.localPosition;
			myPosition.y = itsButtonPosition;
			itsTransform.localPosition = myPosition;
		}
	}
	
	IEnumerator ButtonHold () {
		yield return new WaitForSeconds(0.2f);
		itsStatueEyeController.StartMove();
		yield return new WaitForSeconds(0.45f);
		// Polls every 0.1 seconds until the eye no longer reports itself busy.
		while(itsStatueEyeController.GetBusy())
			yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(0.2f);
		itsPhase = 3;
	}
	
	public void OnMouseDown () {
		Vector3 myViewDirection = new Vector3();
		myViewDirection = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
		// Clicks count only when the view point lies within 2 units of the button, measured in its
		// local space.
		if (myViewDirection.magnitude >= 2)
			return;
		if (itsPhase == 0)
			itsPhase = 1;
	}
	
	/// <summary>
	/// Snaps the button back to rest height and idles it. A ButtonHold that is already running is
	/// not stopped.
	/// </summary>
	public void PlayerMoved () {
		if (0 < itsPhase) {
			itsButtonPosition = 0;
			float myPosition = 0;
			Vector3 myPart = itsTransform.localPosition;
			myPart.y = myPosition;
			itsTransform.localPosition = myPart;
			itsPhase = 0;
		}
	}
}
