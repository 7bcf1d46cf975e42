using UnityEngine;

// SubComponent-Class
public class ChandelierController : MonoBehaviour {
	public PowerStationTerminalProbe itsTerminalProbe; // terminal probe ref
	private ChandelierMotor itsMotor; // キャッシュ

	public void Awake() {
		this.itsMotor = this.GetComponent<ChandelierMotor>();
	}

	// for Switch: the terminal's state reaches the power station through the beam
	public void SetStatus(bool theValue) {
		this.itsTerminalProbe.SetTerminalStatus(theValue);
	}

	// msg from terminal switch panel
	public void GoUp() {
		this.SetStatus(true);
	}

	public void GoDown() {
		this.SetStatus(false);
	}

	// msg from terminal probe
	public void PowerStationBeamStart() {
		this.itsMotor.LiftUp();
	}

	public void PowerStationBeamStop() {
		this.itsMotor.LiftDown();
	}
}
