using UnityEngine;

/// <summary>
/// The eye turns a quarter turn about its local y axis at 90 degrees per second; busy while it
/// turns.
/// </summary>
public class StatueEyeController : MonoBehaviour {
	
	private Transform itsTransform;
	private bool isBusy;
	private float itsTurnRemain;
	
	private float myTurnAngle = 90;
	private float myTurnSpeed = 90;
	
	// Use this for initialization
	public void Awake () {
		itsTransform = transform;
		isBusy = false;
		itsTurnRemain = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		if (isBusy) {
			float myStep = Mathf.Min(myTurnSpeed * Time.deltaTime, itsTurnRemain);
			itsTransform.Rotate(new Vector3(0, myStep, 0));
			itsTurnRemain -= myStep;
			if (itsTurnRemain <= 0)
				isBusy = false;
		}
	}
	
	/// <summary>
	/// A call while the eye turns is ignored.
	/// </summary>
	public void StartMove () {
		if (!isBusy) {
			isBusy = true;
			itsTurnRemain = myTurnAngle;
		}
	}
	
	public bool GetBusy () {
		return isBusy;
	}
}
