/*
 * Lowers a fence body when the player enters a trigger and keeps it down while the player is
 * within 4, then raises it again. All of this runs in one coroutine started by TriggerAction.
 */
using UnityEngine;
using System.Collections;

public class FenceGb6Controller : MonoBehaviour {
	private Transform itsTransform; // キャッシュ
	private Transform itsBody;
	private float itsBodyPosition;
	/// <summary>
	/// 0 idle, 1 lowering, 2 down, 3 raising. TriggerAction ignores calls unless the phase is 0, so
	/// only one sequence runs at a time.
	/// </summary>
	private int itsPhase;

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsBody = this.itsTransform.Find("FenceGb6Guide").Find("FenceGb6Body");
		this.itsBodyPosition = 0.0f;
		this.itsPhase = 0;
	}
	
	public void TriggerAction(Transform theTarget) {
		if(this.itsPhase == 0) {
			this.itsPhase = 1;
			StartCoroutine(ActionSequence(theTarget));
		}
	}
	
	private IEnumerator ActionSequence(Transform theTarget) {
		yield return null;
		this.itsBodyPosition = 0.0f;
		while(this.itsPhase == 1) {
			this.itsBodyPosition -= 0.5f * Time.deltaTime;
			// Lowers at 0.5 per second to -0.98, which takes about 2 seconds.
			if(this.itsBodyPosition < -0.98f) {
				this.itsBodyPosition = -0.98f;
				this.itsPhase = 2;
			}
			this.itsBody.localPosition = new Vector3(
				this.itsBody.localPosition.x,
				this.itsBodyPosition,
				this.itsBody.localPosition.z
			);
			yield return null;
		}

		while((theTarget.position - this.itsTransform.position).magnitude < 4.0f) {
			yield return new WaitForSeconds(1.0f); 
		}
		this.itsPhase = 3;
		// If the player is already over 10 away, the body snaps up in one frame instead of rising
		// at 1 per second.
		if(10.0f < (theTarget.position - this.itsTransform.position).magnitude) {
			this.itsBodyPosition = 0.0f;
		}
		while(this.itsPhase == 3) {
			this.itsBodyPosition += Time.deltaTime;
			if(this.itsBodyPosition > 0.0f) {
				this.itsBodyPosition = 0.0f;
				this.itsPhase = 4;
			}
			this.itsBody.localPosition = new Vector3(
				this.itsBody.localPosition.x,
				this.itsBodyPosition,
				this.itsBody.localPosition.z
			);
			yield return null;
		}
		this.itsPhase = 0;
	}
}
