using UnityEngine;

/// <summary>
/// Two doors: lock state 1 or 2 opens that door and closes the other, 0 closes both. A door sinks
/// from local Y 0 to -1 at 1 per second to open.
/// </summary>
public class GateGb3Controller : MonoBehaviour {
	private Transform[] itsDoorTransform; // キャッシュ
	private int[] itsDoorPhase; // 0:Close, 1:opening, 2:Open 3:closing
	private float[] itsDoorPos; // Door Position

	public void Awake() {
		this.itsDoorTransform = new Transform[2];
		this.itsDoorTransform[0] = this.transform.Find("GateGb3Door1");
		this.itsDoorTransform[1] = this.transform.Find("GateGb3Door2");
		this.itsDoorPhase = new int[2];
		this.itsDoorPos = new float[2];
	}

	public void Update () {
		for(int i = 0; i < 2; i++) {
			switch(this.itsDoorPhase[i]) {
			case 1: // open処理
				this.itsDoorPos[i] -= Time.deltaTime;
				if(this.itsDoorPos[i] <= -1.0f) {
					this.itsDoorPos[i] = -1.0f;
					this.itsDoorPhase[i] = 2;
				}
				this.SetDoorPosition(i);
				break;
			case 3: // close処理
				this.itsDoorPos[i] += Time.deltaTime;
				if(this.itsDoorPos[i] >= 0.0f) {
					this.itsDoorPos[i] = 0.0f;
					this.itsDoorPhase[i] = 0;
				}
				this.SetDoorPosition(i);
				break;
			}
		}
	}

	public void SetLockStatus(int theStatus, bool theImmediateMode) {
		for(int i = 0; i < 2; i++) {
			bool isOpen = (theStatus == i + 1);
			if(theImmediateMode) {
				this.itsDoorPos[i] = isOpen ? -1.0f : 0.0f;
				this.itsDoorPhase[i] = isOpen ? 2 : 0;
				this.SetDoorPosition(i);
			} else if(isOpen) {
				if(this.itsDoorPhase[i] != 2) this.itsDoorPhase[i] = 1;
			} else {
				if(this.itsDoorPhase[i] != 0) this.itsDoorPhase[i] = 3;
			}
		}
	}

	private void SetDoorPosition(int theIndex) {
		this.itsDoorTransform[theIndex].localPosition = new Vector3(
			this.itsDoorTransform[theIndex].localPosition.x,
			this.itsDoorPos[theIndex],
			this.itsDoorTransform[theIndex].localPosition.z
		);
	}
}
