/*
 * Carries the player up 4.1 units on a lift and shifts them 10000 along -X, then re-arms once they
 * walk away. Update lowers the lift to local Y -4.1 and waits in phase 1. LiftUp runs
 * LiftUpSequence in phase 2, which holds the player, moves lift and player together, broadcasts
 * PlayerMoved from the root and releases them in phase 3. FieldDeadend aborts into phase 9, which
 * re-arms after 2 units instead of 10.
 */
using UnityEngine;
using System.Collections;

public class DomeController : MonoBehaviour {
	public Transform itsLiftTransform; // Lift transform ref
	public Transform itsPlayerTransform; // Player transform ref
	private Transform itsTransform; // キャッシュ
	private GamePlayerController itsPlayerController; // Player Componet
	private int itsPhase;
	private float itsLiftPosition; // Lift position (-4.1f～0.0f)
	private Vector3 itsPlayerDestnation; //Player Destination
	private Vector3 itsPlayerStop;

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsPhase = 0;
		this.itsLiftPosition = 0.0f; // Lift position = ok
	}
	
	public void Start() {
		this.itsPlayerController = this.itsPlayerTransform.GetComponent<GamePlayerController>();	
	}
	
	public void Update () {
		switch(this.itsPhase) {
		case 0: // init
			this.itsLiftPosition = -4.1f;
			this.itsLiftTransform.localPosition = new Vector3(
				this.itsLiftTransform.localPosition.x,
				this.itsLiftPosition,
				this.itsLiftTransform.localPosition.z
			);
			this.itsPhase = 1;
			break;
		case 1: // ready
		case 2: // sequence running
			break;
		case 3: // distance ok
			if(10.0f < (this.itsPlayerTransform.position - this.itsPlayerStop).magnitude) {
				this.itsPhase = 0;
			}
			break;
		case 9: // force distance ok
			if(2.0f < (this.itsPlayerTransform.position - this.itsPlayerStop).magnitude) {
				this.itsPhase = 0;
			}
			break;
		}
	}

	// ACTION: Lift Up -----------------------------------------------
	public void LiftUp() {
		if(this.itsPhase == 1) {
			this.itsPhase = 2;
			StartCoroutine(LiftUpSequence());
		}
	}

	private IEnumerator LiftUpSequence() {

		// Player hold move
		this.itsPlayerController.HoldMove(false);
		// Player Y is this destination plus the lift offset, which starts at -4.1. So the player
		// keeps its height at first and ends 4.1 higher when the lift reaches 0.
		this.itsPlayerDestnation = 
			this.itsPlayerTransform.position + Vector3.up * 4.1f;

		// The slow stage runs at 0.5 per second and takes about 2.8 seconds; the fast stage after
		// the X shift takes about 1.4.
		while(this.itsLiftPosition < -2.7f) {
			yield return null; // next frameへ
			this.itsLiftPosition += 0.5f * Time.deltaTime;
			this.itsLiftTransform.localPosition = new Vector3(
				this.itsLiftTransform.localPosition.x,
				this.itsLiftPosition,
				this.itsLiftTransform.localPosition.z
			);
			this.itsPlayerTransform.position =
				this.itsPlayerDestnation + Vector3.up * this.itsLiftPosition;
		}

		this.itsPlayerDestnation -= new Vector3(10000.0f, 0.0f, 0.0f);
		this.itsPlayerTransform.position =
			this.itsPlayerDestnation + Vector3.up * this.itsLiftPosition;

		// Message to Player: PlayerMoved ++++++++++++++++++++++++++
		this.itsTransform.root.gameObject.BroadcastMessage("PlayerMoved");

		yield return new WaitForSeconds(0.5f);
		while(this.itsLiftPosition < 0.05f) {
			yield return null; // next frameへ
			this.itsLiftPosition += 2.0f * Time.deltaTime; // 1.05秒間
			this.itsLiftTransform.localPosition = new Vector3(
				this.itsLiftTransform.localPosition.x,
				this.itsLiftPosition,
				this.itsLiftTransform.localPosition.z
			);
			this.itsPlayerTransform.position =
				this.itsPlayerDestnation + Vector3.up * this.itsLiftPosition;
		}

		// Player up hold release
		this.itsPlayerStop = this.itsPlayerTransform.position; // Force Distance
		// Phase 3 measures the walk-away distance from the position stored just before this
		// release.
		this.itsPlayerController.ReleaseMove(true);

		// Fence Setting
		yield return null; // next frameへ
		// Snapping to 0 removes the overshoot of the fast stage.
		this.itsLiftPosition = 0.0f;
		this.itsLiftTransform.localPosition = new Vector3(
			this.itsLiftTransform.localPosition.x,
			this.itsLiftPosition,
			this.itsLiftTransform.localPosition.z
		);

		this.itsPhase = 3;
	}

	// for Force Distance
	public void FieldDeadend() {
		// Only acts while the sequence runs; the lift and player stay wherever the stop leaves
		// them.
		if(this.itsPhase == 2) {
			StopAllCoroutines();
			this.itsPlayerStop = this.itsPlayerTransform.position;
			this.itsPhase = 9;
		}
	}
}
