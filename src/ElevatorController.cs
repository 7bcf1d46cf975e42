/*
 * Moves the player between an entry point and a linked exit point by means of a sinking or rising
 * floor. The floor is driven by repeated TriggerAction calls from two ElevatorTrigger children,
 * index 1 at the entry and 0 at the exit. Start caches the children, registers both triggers and
 * hands SwitchAction to a GeneralSwitchController, which enables or disables both trigger
 * colliders. TriggerAction steps the phase machine and moves floor and player while contact lasts.
 * Update counts frames without a call to detect that the player has left.
 */
using UnityEngine;

public class ElevatorController : MonoBehaviour {
	public Transform itsElevatorOut; // Elevator Out transform
	public GeneralSwitchController itsSwitch; // Switch から Message sent
	public Transform itsPlayerTransform; // ダメ押し補正のためのPlayer参照
	private Transform itsTransform; // キャッシュ
	private ElevatorTrigger itsTriggerIn; // キャッシュ
	private ElevatorTrigger itsTriggerOut; // キャッシュ
	private Vector3 itsTriggerInPosition; // ダメ押し補正のためのキャッシュ
	private Vector3 itsTriggerOutPosition; // 今のところ参照しない
	private Transform itsFloorInTransform; // キャッシュ
	private Renderer itsFloorOutRenderer; // キャッシュ
	private Material itsRingMaterial; // キャッシュ
	private GamePlayerController itsPlayerController; // Playerキャッシュ
	private float itsFloorPositionY;
	private Vector3 itsPlayerBasePosition;
	/// <summary>
	/// Every TriggerAction call resets this, so it counts Update frames since the last trigger
	/// contact.
	/// </summary>
	private int itsAbsentCounter; // 離脱時間ウォッチカウンター
	private int itsPhase; // 0:Normal, 1～6:running, 7:force Closed, 8:circuit Broken
	private bool isActive; // switch status

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsFloorPositionY = 0.0f;
		this.itsAbsentCounter = 0;
		this.itsPhase = 0;
		this.isActive = false;
	}

	public void Start() {
		// cash
		Transform theChild = null;
		
		this.itsPlayerController = this.itsPlayerTransform.GetComponent<GamePlayerController>();
		theChild = this.itsTransform.Find("TriggerSphere");
		this.itsTriggerIn = theChild.GetComponent<ElevatorTrigger>();
		this.itsTriggerInPosition = theChild.position;
		theChild = this.itsElevatorOut.Find("TriggerSphere");
		this.itsTriggerOut = theChild.GetComponent<ElevatorTrigger>();
		this.itsTriggerOutPosition = theChild.position;
		this.itsFloorInTransform = this.itsTransform.Find("ElevatorInFloor");
		this.itsFloorOutRenderer =
			this.itsElevatorOut.Find("ElevatorOutFloor").renderer;
		this.itsRingMaterial =
			this.itsElevatorOut.Find("ElevatorOutRing").renderer.material;

		// TriggerのOwner: msg to Trigger
		this.itsTriggerIn.SetOwner(this, 1);
		this.itsTriggerOut.SetOwner(this, 0);

		// スイッチ: msg from switch
		this.itsSwitch.SetHost(this.gameObject, "SwitchAction");
	}

	public void Update () {
		// Phase 0 is idle and skipped. Phases 1 to 7 watch for absence, and phase 8 raises the
		// floor.
		if(0 < this.itsPhase) {
			if(this.itsPhase < 8) {
				this.itsAbsentCounter++; // 離脱時間ウォッチカウンター
				// More than 2 frames without a call means the player has left. Phase 1 simply
				// resets. Other running phases wait until the player is over 5 from the entry
				// trigger, then switch to phase 8.
				if(2 < this.itsAbsentCounter) { // 離脱を検知
					if(this.itsPhase == 1) {
						this.itsAbsentCounter = 0;
						this.itsPhase = 0; // すぐにやめた
					} else if(5.0f < (this.itsPlayerTransform.position - this.itsTriggerInPosition).magnitude) {
						this.itsAbsentCounter = 0;
						this.itsPhase = 8; // ダメ押し補正
					}
				}
			} else {
				// Phase 8 raises the floor at 1 per second, so the climb from -6 takes about 6
				// seconds before the controller returns to idle.
				this.itsFloorPositionY += Time.deltaTime;
				if(this.itsFloorPositionY > 0.0f) {
					this.itsFloorPositionY = 0.0f;
					this.itsPhase = 0;
				}
				this.itsFloorInTransform.localPosition = new Vector3(
					this.itsFloorInTransform.localPosition.x,
					this.itsFloorPositionY,
					this.itsFloorInTransform.localPosition.z
				);
			}
		}
	}

	public void TriggerAction(int theIndex, float theDistance) {
		this.itsAbsentCounter = 0; // 離脱時間ウォッチカウンター

		// イン側トリガー処理 ++++++++++++++++++++
		if(this.itsPhase == 0) {
			if(theIndex == 1) {
				this.itsPhase = 1; // INから入った
			} else if(this.itsFloorPositionY == 0.0f) {
				this.itsPhase = 7; // ドア閉状態
			} else {
				this.itsPhase = 4; // OUTから入った
			}
		} else if(this.itsPhase == 1) {
			if(theIndex == 1) {
				// The player must come within 0.75 of the trigger centre before the ride starts.
				// The player's position at that moment is the base for the whole ride.
				if(theDistance < 0.75f) {
					this.itsPhase = 2;
					this.itsPlayerController.HoldMove(false);
					this.itsPlayerBasePosition = this.itsPlayerTransform.position;
					// 発射:
					this.itsFloorOutRenderer.enabled = false;
				}
			} else {
				this.itsPhase = 0; // すぐにやめた
			}
		// OutへのE/V移動シーケンス ++++++++++++++++++++
		} else if(this.itsPhase == 2) {
			// Each call moves the floor by Time.deltaTime, so the ride only progresses while
			// contact calls keep arriving.
			this.itsFloorPositionY -= Time.deltaTime;
			if(this.itsFloorPositionY < -6.0f) {
				this.itsFloorPositionY = -6.0f;
				this.itsFloorInTransform.localPosition = new Vector3(
					this.itsFloorInTransform.localPosition.x,
					-6.0f,
					this.itsFloorInTransform.localPosition.z
				);
				this.itsPlayerTransform.position = this.itsPlayerBasePosition
					+ new Vector3(10000, -6.0f, 0.0f);
				// 発射: 停止
				this.itsFloorOutRenderer.enabled = true;
				this.itsPlayerController.ReleaseMove(false);
				this.itsPhase = 3;
			} else {
				this.itsFloorInTransform.localPosition = new Vector3(
					this.itsFloorInTransform.localPosition.x,
					this.itsFloorPositionY,
					this.itsFloorInTransform.localPosition.z
				);
				// Above floor -3 the player sinks at the entry; below -3 it is already shifted
				// 10000 along X. For example, floor -2 gives offset (0,-2,0) and floor -4 gives
				// (10000,-4,0).
				this.itsPlayerTransform.position = this.itsPlayerBasePosition
					+ new Vector3(this.itsFloorPositionY < -3.0f ? 10000 : 0 ,
					this.itsFloorPositionY, 0.0f);
			}
		} else if(this.itsPhase == 3) { // Outから抜けた判定
			// The ride ends once a trigger reports the player more than 2 from its centre.
			if(2.0f < theDistance) {
				this.itsPhase = 0;
			}
		// OUT側トリガー処理 ++++++++++++++++++++
		} else if(this.itsPhase == 4) {
			if(theIndex == 0) {
				if(theDistance < 0.75f) {
					this.itsPhase = 5;
					this.itsPlayerController.HoldMove(false);
					// The base is raised by 6 because the floor starts at -6, so base plus floor
					// offset keeps the player at its own height at first. The player ends at
					// (-10000, 6, 0) from where it stood.
					this.itsPlayerBasePosition = this.itsPlayerTransform.position + new Vector3(0.0f, 6.0f, 0.0f);;
					// 発射:
					this.itsFloorOutRenderer.enabled = false;
				}
			} else {
				this.itsPhase = 0; // すぐにやめた
			}
		// InへのE/V移動シーケンス ++++++++++++++++++++
		} else if(this.itsPhase == 5) {
			this.itsFloorPositionY += Time.deltaTime;
			if(this.itsFloorPositionY > 0.0f) {
				this.itsFloorPositionY = 0.0f;
				this.itsFloorInTransform.localPosition = new Vector3(
					this.itsFloorInTransform.localPosition.x,
					0.0f,
					this.itsFloorInTransform.localPosition.z
				);
				this.itsPlayerTransform.position = this.itsPlayerBasePosition
					+ new Vector3(-10000, 0.0f, 0.0f);
				// 発射: 停止
				this.itsFloorOutRenderer.enabled = true;
				this.itsPlayerController.ReleaseMove(false);
				this.itsPhase = 6;
			} else {
				this.itsFloorInTransform.localPosition = new Vector3(
					this.itsFloorInTransform.localPosition.x,
					this.itsFloorPositionY,
					this.itsFloorInTransform.localPosition.z
				);
				this.itsPlayerTransform.position = this.itsPlayerBasePosition
					+ new Vector3(this.itsFloorPositionY < -3.0f ? 0 : -10000,
					this.itsFloorPositionY, 0.0f);
			}
		} else if(this.itsPhase == 6) { // Outから抜けた判定
			if(2.0f < theDistance) {
				this.itsPhase = 0;
			}
		} else if(this.itsPhase == 7) { // ダメ押し・クローズ処理
			// Lowers the floor to -6 while contact lasts, then returns to idle so that the next
			// exit contact can start the ride up.
			this.itsFloorPositionY -= Time.deltaTime;
			if(this.itsFloorPositionY < -6.0f) {
				this.itsFloorPositionY = -6.0f;
				this.itsPhase = 0;
			}
			this.itsFloorInTransform.localPosition = new Vector3(
				this.itsFloorInTransform.localPosition.x,
				this.itsFloorPositionY,
				this.itsFloorInTransform.localPosition.z
			);
		}
	}
	
	public void SwitchAction(bool theValue) {
		if(theValue) {
			if(!this.isActive) {
				this.isActive = true;
				this.itsRingMaterial.color = new Color(0,0.6f,0);
				this.itsTriggerIn.SetActive(true);
				this.itsTriggerOut.SetActive(true);
				if((this.itsPlayerTransform.position - this.itsTriggerInPosition).magnitude < 5.0f) {
					this.itsPlayerTransform.position = new Vector3(
						this.itsPlayerTransform.position.x,
						this.itsPlayerTransform.position.y + 0.001f,
						this.itsPlayerTransform.position.z
					);
				}
			}
		} else {
			if(this.isActive) {
				this.isActive = false;
				// Disabling both colliders stops the contact calls, so Update's absence check
				// takes over in any running phase.
				this.itsRingMaterial.color = new Color(1,0,0);
				this.itsTriggerIn.SetActive(false);
				this.itsTriggerOut.SetActive(false);
			}
		}
	}
	
	// for Force Distance
	public bool RefActive() {
		return this.isActive;
	}
}
