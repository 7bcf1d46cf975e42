/*
 * Opens and closes a gate by sliding its fence child down to -0.85 or back up to 0 at 1 per
 * second. Immediate variants jump straight to the end state. When the gate is fully open, the
 * whole gate object moves to local Y -1000, and it returns to 0 when closing starts or on an
 * immediate close. Callers read the state through RefPhase.
 */
using UnityEngine;

//Member Roling from SwitchController
public class GateB2Controller : MonoBehaviour {
	private Transform itsTransform; // キャッシュ
	private Transform itsFenceTransform; // キャッシュ
	private int itsGatePhase; // 0:Close, 1:opening, 2:Open 3:closing
	private float itsFencePos; // Fence Position

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsFenceTransform = this.itsTransform.Find("GateB2Cl").Find("GateB2Fence");
		this.itsGatePhase = 0;
		this.itsFencePos = 0.0f;
		// The gate starts closed at local Y 0, wherever it was placed.
		this.itsTransform.localPosition = new Vector3(this.itsTransform.localPosition.x, 0, this.itsTransform.localPosition.z);
	}

	public void Update () {
		switch(this.itsGatePhase) {
		case 1: // open処理
			this.itsFencePos -= Time.deltaTime;
			// The fence is clamped to rest exactly at -0.85. The gate moves to -1000 only on
			// arrival, so the fence stays visible while it slides.
			if(this.itsFencePos <= -0.85f) {
				this.itsFencePos = -0.85f;
				this.itsFenceTransform.localPosition = new Vector3(
					this.itsFenceTransform.localPosition.x, 
					this.itsFencePos, 
					this.itsFenceTransform.localPosition.z
				);
				this.itsTransform.localPosition = new Vector3(this.itsTransform.localPosition.x, -1000, this.itsTransform.localPosition.z);
				this.itsGatePhase = 2;
			} else {
				this.itsFenceTransform.localPosition = new Vector3(
					this.itsFenceTransform.localPosition.x, 
					this.itsFencePos, 
					this.itsFenceTransform.localPosition.z
				);
			}
			break;
		case 3: // close処理
			this.itsFencePos += Time.deltaTime;
			if(this.itsFencePos >= 0.0f) {
				this.itsFencePos = 0.0f;
				this.itsFenceTransform.localPosition = new Vector3(
					this.itsFenceTransform.localPosition.x, 
					this.itsFencePos, 
					this.itsFenceTransform.localPosition.z
				);
				this.itsGatePhase = 0;
			} else {
				this.itsFenceTransform.localPosition = new Vector3(
					this.itsFenceTransform.localPosition.x, 
					this.itsFencePos, 
					this.itsFenceTransform.localPosition.z
				);
			}
			break;
		}
	}

	public void OpenGate() {
		// Open and close requests are ignored unless the gate rests in the opposite end state, so
		// a request during motion is dropped.
		if(this.itsGatePhase == 0) {
			this.itsGatePhase = 1;
		}
	}

	public void CloseGate() {
		if(this.itsGatePhase == 2) {
			// The gate is brought back before the fence starts rising.
			this.itsTransform.localPosition = new Vector3(this.itsTransform.localPosition.x, 0, this.itsTransform.localPosition.z);
			this.itsGatePhase = 3;
		}
	}
	
	public void OpenGateImmediate() {
		// Also cuts short an opening or closing motion.
		if(this.itsGatePhase != 2) {
			this.itsFencePos = -0.85f;
			this.itsFenceTransform.localPosition = new Vector3(
				this.itsFenceTransform.localPosition.x, 
				this.itsFencePos, 
				this.itsFenceTransform.localPosition.z
			);
			this.itsTransform.localPosition = new Vector3(this.itsTransform.localPosition.x, -1000, this.itsTransform.localPosition.z);
			this.itsGatePhase = 2;
		}
	}

	public void CloseGateImmediate() {
		if(this.itsGatePhase != 0) {
			this.itsFencePos = 0.0f;
			this.itsFenceTransform.localPosition = new Vector3(
				this.itsFenceTransform.localPosition.x, 
				this.itsFencePos, 
				this.itsFenceTransform.localPosition.z
			);
			this.itsTransform.localPosition = new Vector3(this.itsTransform.localPosition.x, 0, this.itsTransform.localPosition.z);
			this.itsGatePhase = 0;
		}
	}
	
	public int RefPhase() { // メッセージ送出者側で判定されたい情報はこれだよん。
		return this.itsGatePhase;
	}
}
