/*
 * Moves the object up and down between the Y it had at Awake and a top height of 10. LiftUp and
 * LiftDown start eased travel (phases 1 and 3). Update moves it each frame and stops it at rest
 * phase 2 at the top or rest phase 0 at the base. SetStatus jumps straight to either rest
 * position.
 */
using UnityEngine;

// SubComponent-Class
public class ChandelierMotor : MonoBehaviour {
	private Transform itsTransform; // キャッシュ
	private float itsPosY; // 座標Ｙ
	private float itsBaseY;
	private float itsSpeedY; // 上下速度
	private int itsPhase;

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsPosY = this.itsTransform.position.y;
		this.itsBaseY = this.itsPosY;
		this.itsSpeedY = 0.0f;
		this.itsPhase = 0;
	}
	
	public void Update () {
		switch(this.itsPhase) {
		case 0: // 停止:初期
		case 2: // 停止:上限
			// 処理しない
			break;
		case 1: // 上昇中
			// Rising speed grows by 0.5 per second up to about 2 below Y 8, then drops by 1 per
			// second while above 0.1, so the last stretch to 10 is slow. From rest, reaching speed
			// 2 takes 4 seconds.
			if(8.0f <= this.itsPosY) { // 減速開始
				if(0.1f < this.itsSpeedY) {
					this.itsSpeedY -= Time.deltaTime;
				}
			} else { // 加速
				if(this.itsSpeedY < 2.0f) {
					this.itsSpeedY += 0.5f * Time.deltaTime;
				}
			}
			this.itsPosY += this.itsSpeedY * Time.deltaTime;
			if(this.itsPosY > 10.0f) { // 停止
				this.itsPosY = 10.0f;
				this.itsPhase = 2;
			}
			this.itsTransform.position = new Vector3(
				this.itsTransform.position.x,
				this.itsPosY,
				this.itsTransform.position.z
			);
			break;
		case 3: // 下降中
			if(5.0f < this.itsPosY) { // 加速
				if(this.itsSpeedY > -2.0f) {
					this.itsSpeedY -= 2.0f * Time.deltaTime;
				}
			} else { // 減速開始
				if(this.itsSpeedY < -0.7f) {
					this.itsSpeedY += 0.5f * Time.deltaTime;
				}
			}
			this.itsPosY += this.itsSpeedY * Time.deltaTime;
			if(this.itsPosY < this.itsBaseY) { // 停止
				this.itsPosY = this.itsBaseY;
				this.itsPhase = 0;
			}
			this.itsTransform.position = new Vector3(
				this.itsTransform.position.x,
				this.itsPosY,
				this.itsTransform.position.z
			);
			break;
		}
	}

	// Move Up
	public void LiftUp() {
		// Speed resets to zero on each start, so reversing mid-travel eases again from rest at the
		// current height.
		if(this.itsPhase != 2) {
			this.itsSpeedY = 0.0f;
			this.itsPhase = 1;
		}
	}

	// Move Down
	public void LiftDown() {
		if(this.itsPhase != 0) {
			this.itsSpeedY = 0.0f;
			this.itsPhase = 3;
		}
	}
	
	// for Switch
	public void SetStatus(bool theValue) {
		if(theValue) {
			if(this.itsPhase != 2) {
				this.itsPosY = 10.0f;
				this.itsTransform.position = new Vector3(
					this.itsTransform.position.x,
					this.itsPosY,
					this.itsTransform.position.z
				);
				this.itsPhase = 2;
			}
		} else {
			if(this.itsPhase != 0) {
				this.itsPosY = this.itsBaseY;
				this.itsTransform.position = new Vector3(
					this.itsTransform.position.x,
					this.itsPosY,
					this.itsTransform.position.z
				);
				this.itsPhase = 0;
			}
		}
	}
}
