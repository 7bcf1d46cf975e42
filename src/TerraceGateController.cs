/*
 * Runs a gate cycle that OpenGate starts. The local yaw sweeps from 12.5 to -12.5 degrees at 30
 * degrees per second, and then the object drops to local height -1000. Once the view point is more
 * than 40 units from the gate's cached position, the gate sweeps back to 12.5 and returns to
 * height 0 at the end. itsGatePhase runs 0 closed, 1 opening, 2 open, 3 closing. PlayerMoved
 * resets the cycle and RefPhase reads it.
 */
using UnityEngine;

public class TerraceGateController : MonoBehaviour {
	
	private Transform itsTransform;
	private Vector3 itsPosition;
	private int itsGatePhase;
	private float itsGatePos;
	/// <summary>
	/// This is half the yaw sweep in degrees, and also the yaw of the closed gate.
	/// </summary>
	private float myLiftDistance = 12.5f;
	
	// Use this for initialization
	public void Awake () {
		itsTransform = transform;
		itsGatePhase = 0;
		itsGatePos = myLiftDistance;
	}
	
	// Use this for initialization
	public void Start () {
		// Puts the gate at local height 0 and the child TerraceFenceOp at yaw 0 before caching the
		// world position, so the later distance check measures from rest height.
		float myGateHeight = 0;
		Vector3 myGatePosition = itsTransform.localPosition;
		myGatePosition.y = myGateHeight;
		itsTransform.localPosition = myGatePosition;
		float myGateAngle = 0;
		Vector3 myGateAngles = itsTransform.Find("TerraceFenceOp").localEulerAngles;
		myGateAngles.y = myGateAngle;
		itsTransform.Find("TerraceFenceOp").localEulerAngles = myGateAngles;
		itsPosition = itsTransform.position;
	}
	
	
	// Update is called once per frame
	public void Update () {
		switch (itsGatePhase) {
		case 0:
			// A closed gate does no work each frame.
			return;
		case 2:
			if ((CameraViewController.itsViewPoint - itsPosition).magnitude > 40) {
				itsGatePhase = 3;
			}
			break;
		case 1:
			// At 30 degrees per second the 25-degree sweep takes about 0.83 seconds.
			itsGatePos = itsGatePos - 30 * Time.deltaTime;
			if (-myLiftDistance >= itsGatePos) {
				itsGatePos = -myLiftDistance;
				float myGatePositionL = itsGatePos;
				Vector3 myGateAnglesL = itsTransform.localEulerAngles;
				myGateAnglesL.y = myGatePositionL;
				itsTransform.localEulerAngles = myGateAnglesL;
				// The open gate sits 1000 units below its rest height of 0 until the closing sweep
				// ends.
				float myGateHeightL = -1000;
				Vector3 myGatePositionL2 = itsTransform.localPosition;
				myGatePositionL2.y = myGateHeightL;
				itsTransform.localPosition = myGatePositionL2;
				itsGatePhase = 2;
			} else {
				float myGatePosition = itsGatePos;
				Vector3 myGateAngles = itsTransform.localEulerAngles;
				myGateAngles.y = myGatePosition;
				itsTransform.localEulerAngles = myGateAngles;
			} 
			break;
		case 3:
			itsGatePos = itsGatePos + 30 * Time.deltaTime;
			if (itsGatePos >= myLiftDistance) {
				itsGatePos = myLiftDistance;
				float myGatePositionR = itsGatePos;
				Vector3 myGateAnglesR = itsTransform.localEulerAngles;
				myGateAnglesR.y = myGatePositionR;
				itsTransform.localEulerAngles = myGateAnglesR;
				float myGateHeightR = 0;
				Vector3 myGatePositionR2 = itsTransform.localPosition;
				myGatePositionR2.y = myGateHeightR;
				itsTransform.localPosition = myGatePositionR2;
				itsGatePhase = 0;
			} else {
				float myGatePosition = itsGatePos;
				Vector3 myGateAngles = itsTransform.localEulerAngles;
				myGateAngles.y = myGatePosition;
				itsTransform.localEulerAngles = myGateAngles;
			}
			break;
		}
	}
	
	/// <summary>
	/// Only a closed gate starts opening, and calls in any other phase are ignored.
	/// </summary>
	public void OpenGate()
	{
		if (itsGatePhase == 0)
			itsGatePhase = 1;
	}
	
	public void PlayerMoved()
	{
		// Any gate that is not closed snaps straight back to yaw 12.5 and height 0 and becomes
		// closed.
		if (itsGatePhase != 0) {
			itsGatePos = myLiftDistance;
			float myGatePosition = itsGatePos;
			Vector3 myGateAngles = itsTransform.localEulerAngles;
			myGateAngles.y = myGatePosition;
			itsTransform.localEulerAngles = myGateAngles;
			float myGateHeight = 0;
			Vector3 myGatePositionL = itsTransform.localPosition;
			myGatePositionL.y = myGateHeight;
			itsTransform.localPosition = myGatePositionL;
			itsGatePhase = 0;
		}
	}
	
	public int RefPhase(){
		return itsGatePhase;
	}
}
