/*
 * Runs a panel of seven knobs and a push button. Clicking a knob, through TerraceSwTrigger, turns
 * it between -15 and +15 degrees. Pressing the button sums the raised knobs into a bitmask, sends
 * it to the fountain and matches it against a four-step key sequence that opens the terrace gate.
 * itsPhase runs 0 idle, 1 knobs turning, 2 button going in, 3 held, 4 button coming out. Each
 * knob's phase runs 0 down, 1 rising, 2 up, 3 lowering.
 */
using UnityEngine;
using System.Collections;

public class TerraceSwController : MonoBehaviour {
	
	public FountainController itsFountainController;
	public TerraceGateController itsGateController;
	/// <summary>
	/// This array must hold at least myKnobs transforms, each of which is rotated about its local x
	/// axis.
	/// </summary>
	public Transform[] itsKnobTransform = new Transform[7];
	
	private Transform itsTransform;
	private Transform itsParentTransform;
	private int itsPhase;
	private int[] itsKnobPhase;
	private float[] itsKnobPosition;
	private float itsButtonPosition;
	/// <summary>
	/// This is the index of the next itsGateKey entry to match. It resets to 0 on a wrong pattern,
	/// on completing the sequence and in ResetKnobs.
	/// </summary>
	private int itsGateCount;
	private int[] itsGateKey;
	
	private int myKnobs = 7;
	private float myKnobRotation = 30;
	private float myKnobSpeed = 60;
	private float myButtonTravel = 0.01f;
	private float myButtonSpeed = 0.1f;
	private float myButtonRelease = 0.05f;
	private float myButtonHold = 8f;

	
	// Use this for initialization
	public void Awake () {
		itsTransform = transform;
		// The grandparent's local space is the frame OnMouseDown uses for its click distance test.
		itsParentTransform = itsTransform.parent.parent;
		itsKnobPhase = new int[myKnobs];
		itsKnobPosition = new float[myKnobs];
		ResetKnobs();
		itsGateKey = new int[4] {62, 38, 112, 53};
	}
	
	// Update is called once per frame
	public void Update () {
		int theFlameTest;
		int theTestKey;
		float theKnobPosition;
		Vector3 theKnobAngle;
		
		switch (itsPhase) {
			case 0:		return;
			// Only moving knobs, in phases 1 and 3, are advanced. Each arrival calls TestPhase,
			// which idles the panel once no knob is still moving.
			case 1:		for(theTestKey = 0; theTestKey < myKnobs; theTestKey++) {
							switch(itsKnobPhase[theTestKey]) {
								case 1:		itsKnobPosition[theTestKey] += myKnobSpeed * Time.deltaTime;
											// At 60 degrees per second a knob's 30-degree turn
											// takes half a second.
											if (itsKnobPosition[theTestKey] > myKnobRotation / 2) {
												itsKnobPosition[theTestKey] = myKnobRotation / 2;
												itsKnobPhase[theTestKey] = 2;
												TestPhase();
											}
											theKnobPosition = itsKnobPosition[theTestKey];
											theKnobAngle = itsKnobTransform[theTestKey].localEulerAngles;
											theKnobAngle.x = theKnobPosition;
											itsKnobTransform[theTestKey].localEulerAngles = theKnobAngle;
											break;
								case 3:		itsKnobPosition[theTestKey] -= myKnobSpeed * Time.deltaTime;
											if (itsKnobPosition[theTestKey] < -myKnobRotation / 2) {
												itsKnobPosition[theTestKey] = -myKnobRotation / 2;
												itsKnobPhase[theTestKey] = 0;
												TestPhase();
											}
											theKnobPosition = itsKnobPosition[theTestKey];
											theKnobAngle = itsKnobTransform[theTestKey].localEulerAngles;
											theKnobAngle.x = theKnobPosition;
											itsKnobTransform[theTestKey].localEulerAngles = theKnobAngle;
											break;
							}
						}
						break;
			case 2:		itsButtonPosition = itsButtonPosition + myButtonSpeed * Time.deltaTime;
						// At 0.1 units per second the 0.01 travel takes 0.1 seconds, and then the
						// raised knobs are read.
						if (itsButtonPosition > myButtonTravel) {
							itsButtonPosition = myButtonTravel;
							theFlameTest = 0;
							for(theTestKey = 0; theTestKey < myKnobs; theTestKey++) {
								if (itsKnobPhase[theTestKey] == 2)
									theFlameTest += (int) Mathf.Pow(2,theTestKey);
							}
							// With no knob raised nothing is sent and the button goes straight to
							// release. Otherwise it stays in for 8 seconds through ButtonHold.
							if (theFlameTest > 0) {
								itsFountainController.Activate(theFlameTest);
								TestGate(theFlameTest);
								itsPhase = 3;
								StartCoroutine(ButtonHold());
							} else 
								itsPhase = 4;
						}
						Vector3 myButtonAngle = itsTransform.localPosition;
						myButtonAngle.z = itsButtonPosition;
						itsTransform.localPosition = myButtonAngle;
						break;
			// The button returns at 0.05 units per second, so the 0.01 travel takes 0.2 seconds.
			case 4:		itsButtonPosition = itsButtonPosition - myButtonRelease * Time.deltaTime;
						if (itsButtonPosition < 0) {
							itsButtonPosition = 0;
							itsPhase = 0;
						}
						Vector3 myButtonReset = itsTransform.localPosition;
						myButtonReset.z = itsButtonPosition;
						itsTransform.localPosition = myButtonReset;
						break;
		}
	}
	
	/// <summary>
	/// The boxed pattern is compared by value with the current key. Four matching presses in a row
	/// open the gate and restart the sequence, and any other pattern restarts it at the first key.
	/// </summary>
	void TestGate(object theFountainPattern) {
		if (object.Equals(theFountainPattern, itsGateKey[itsGateCount])) {
			if (itsGateCount < 3)
				itsGateCount ++;
			else {
				itsGateCount = 0;
				itsGateController.OpenGate();
			}
		} else {
			itsGateCount = 0;
		}
	}
	
	void TestPhase () {
		int theTestKey;  bool theTest;
		theTest = true;
		for(theTestKey = 0; theTestKey < myKnobs; theTestKey++) {
			if ((itsKnobPhase[theTestKey] == 1) || (itsKnobPhase[theTestKey] == 3))
				theTest = false;
		}
		if (theTest)
			itsPhase = 0;
	}
	
	IEnumerator ButtonHold () {
		yield return new WaitForSeconds(myButtonHold);
		itsPhase = 4;
	}
	
	public void OnMouseDown () {
		Vector3 myViewDirection = new Vector3();
		myViewDirection = itsParentTransform.InverseTransformPoint(CameraViewController.itsViewPoint)
			- new Vector3(0, 1.5f, -0.7f);
		if (myViewDirection.magnitude >= 0.7f) 
			return;
		// Also rejects the click when the offset lies within 90 degrees of local forward, so only
		// a view point on the -z side of that spot counts.
		if (Vector3.Angle(myViewDirection,Vector3.forward) <= 90) 
			return;
		if (itsPhase == 0)
			itsPhase = 2;
	}
	
	public void PlayerMoved () {
		// Cancels any pending ButtonHold first, so it cannot set phase 4 after the reset.
		StopAllCoroutines();
		ResetKnobs();
	}
	
	/// <summary>
	/// Puts every knob down at -15 degrees, the button out at z 0, the panel to idle and the key
	/// sequence back to its first step.
	/// </summary>
	void ResetKnobs () {
		int theKnob;
		
		itsPhase = 0;
		for (theKnob = 0; theKnob < myKnobs; theKnob++) {
			itsKnobPhase[theKnob] = 0;
			itsKnobPosition[theKnob] = -myKnobRotation / 2;
			float myRotationL = -myKnobRotation / 2;
			Vector3 myKnobAngleR = itsKnobTransform[theKnob].localEulerAngles;
			myKnobAngleR.x = myRotationL;
			itsKnobTransform[theKnob].localEulerAngles = myKnobAngleR;
		}
		itsButtonPosition = 0;
		float myButtonPos = 0;
		Vector3 myButtonDepress = itsTransform.localPosition;
		myButtonDepress.z = myButtonPos;
		itsTransform.localPosition = myButtonDepress;

		itsGateCount = 0;
	}
	
	/// <summary>
	/// Starts only knobs that are at rest, and ignores a knob that is already turning. theKnobIndex
	/// must lie between 0 and 6.
	/// </summary>
	public void ToggleKnob (int theKnobIndex) {
		if (itsPhase >= 2)
			return;
		switch(itsKnobPhase[theKnobIndex]) {
			case 0:		itsKnobPhase[theKnobIndex] = 1;
						itsPhase = 1;
						break;
			case 2:		itsKnobPhase[theKnobIndex] = 3;
						itsPhase = 1;
						break;
		}
	}
}
