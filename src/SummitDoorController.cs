/*
 * Swings a door open by driving its local yaw up to 32 degrees when the view point comes within
 * 2.5 units of a spot 4 units along world z from the door. It swings the door shut once the view
 * point is more than 4 units from that spot. itsDoorPhase runs 0 waiting, 1 opening, 2 open, 3
 * closing.
 */
using UnityEngine;

public class SummitDoorController : MonoBehaviour {
	
	private Transform itsTransform;
	private int itsDoorPhase;
	private float itsDoorPos;
	
	private float myDoorTarget = 4;
	private float myDoorClose = 2.5f;
	private float myDoorSpeed = 30;
	
	// Use this for initialization
	public void Awake () {
		itsTransform = transform;
		itsDoorPhase = 0;
		itsDoorPos = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		switch (itsDoorPhase) {
		case 0:
			if ((CameraViewController.itsViewPoint - (itsTransform.position + new Vector3(0,0,myDoorTarget))).magnitude 
				< myDoorClose) {
				itsDoorPhase = 1;
			}
			break;
		case 2:
			// myDoorTarget is also the leave distance, so the door closes only beyond 4 units, a
			// wider margin than the 2.5 needed to open it.
			if ((CameraViewController.itsViewPoint - (itsTransform.position + new Vector3(0,0,myDoorTarget))).magnitude 
				> myDoorTarget) {
				itsDoorPhase = 3;
			}
			break;
		case 1:
			// At 30 degrees per second the 32-degree swing takes just over one second.
			itsDoorPos = itsDoorPos + myDoorSpeed * Time.deltaTime;
			if (itsDoorPos > 32) {
				itsDoorPos = 32;
				itsDoorPhase = 2;
			}
			float myDoorPosition = itsDoorPos;
			Vector3 myDoorAngle = itsTransform.localEulerAngles;
			myDoorAngle.y = myDoorPosition;
			itsTransform.localEulerAngles = myDoorAngle;
			break;
		case 3:
			// Closes at 30 degrees per second down to 1.5 degrees, then slows to 3 per second for
			// the last stretch, which takes about half a second.
			itsDoorPos = itsDoorPos - (itsDoorPos >= 1.5 ? myDoorSpeed : 3) * Time.deltaTime;
			if (itsDoorPos < 0) {
				itsDoorPos = 0;
				itsDoorPhase = 0;
			}
			float myDoorAngles = itsDoorPos;
			Vector3 myAngle = itsTransform.localEulerAngles;
			myAngle.y = myDoorAngles;
			itsTransform.localEulerAngles = myAngle;
			break;
		}
	}
}
