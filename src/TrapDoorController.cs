/*
 * Tilts a trap door shaft when triggered and tilts it back once the target has moved away.
 * DoorSequence sets the shaft's local x angle to -92 after 0.1 seconds and holds it for at least
 * 10 seconds. It then waits until the target is 3 or more units from the door, swings back at 90
 * degrees per second and settles at 0.
 */
using UnityEngine;
using System.Collections;

public class TrapDoorController : MonoBehaviour {
	
	private Transform itsTransform;
	private Transform itsShaftTransform;
	
	public void Awake () {
		itsTransform = transform;
	}

	public void Start () {
		itsShaftTransform = transform.Find("TrapDoorShaft");
	}
	
	public void TriggerAction (Transform theTarget) {
		// Stopping first means a new trigger restarts the whole sequence and its timing from the
		// beginning.
		StopAllCoroutines();
		StartCoroutine(DoorSequence(theTarget));
	}
	
	IEnumerator DoorSequence(Transform theTarget) {
		float theDoorAngle;
		yield return new WaitForSeconds(0.1f);
		float myTrapDoor0 = -92;
		Vector3 myTrapAngle0 = itsShaftTransform.localEulerAngles;
		myTrapAngle0.x = myTrapDoor0;
		itsShaftTransform.localEulerAngles = myTrapAngle0;
		yield return new WaitForSeconds(10);
		while((theTarget.position - itsTransform.position).magnitude < 3)
			yield return new WaitForSeconds(0.2f);
		theDoorAngle = -92;
		while (true) {
			theDoorAngle += 90 * Time.deltaTime;
			// The swing from -92 to -1 takes about one second, and then the angle goes to -1 and,
			// half a second later, to 0.
			if (theDoorAngle > -1)
				break;
			float myTrapDoor1 = theDoorAngle;
			Vector3 myTrapAngle1 = itsShaftTransform.localEulerAngles;
			myTrapAngle1.x = myTrapDoor1;
			itsShaftTransform.localEulerAngles = myTrapAngle1;
			yield return null;
		}
		theDoorAngle = -1;
		float myTrapDoor2 = theDoorAngle;
		Vector3 myTrapAngle2 = itsShaftTransform.localEulerAngles;
		myTrapAngle2.x = myTrapDoor2;
		itsShaftTransform.localEulerAngles = myTrapAngle2;
		yield return new WaitForSeconds(0.5f);
		float myTrapDoor3 = 0;
		Vector3 myTrapAngle3 = itsShaftTransform.localEulerAngles;
		myTrapAngle3.x = myTrapDoor3;
		itsShaftTransform.localEulerAngles = myTrapAngle3;
	}
}
