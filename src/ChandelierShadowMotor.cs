using UnityEngine;
using System.Collections;

// SubComponent-Class
public class ChandelierShadowMotor : MonoBehaviour {
	public Transform itsTarget; // target transform monitored
	private Transform itsTransform; // キャッシュ
	private Renderer itsRenderer; // キャッシュ
	private float itsBasePosZ; // shadow 座標Ｚ

	public void Awake() {
		this.itsTransform = this.transform;
		this.itsRenderer = this.renderer;
		this.itsBasePosZ = this.itsTransform.position.z;
	}
	
	public IEnumerator Start () {
		// The half-second delay lets the target settle its start position before monitoring
		// begins.
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(TargetMonitorSequence());
	}

	private IEnumerator TargetMonitorSequence() {
		float theTargetPosY;

		while(true) {
			// Renderer OFF
			this.itsRenderer.enabled = false;
			yield return null; // next frameへ
			// wait while target is out of reaction area
			while(this.itsTarget.position.y < 0.0f) {
				yield return new WaitForSeconds(1.0f);
			}
			// Renderer ON
			this.itsRenderer.enabled = true;
			// move shadow position during target exists reaction area
			while(true) {
				theTargetPosY = this.itsTarget.position.y;
				if(0.0f < theTargetPosY) {
					// The shadow slides along Z by 0.26 per unit of target height, e.g. a target
					// at Y 10 shifts it by 2.6.
					this.itsTransform.position = new Vector3(
						this.itsTransform.position.x,
						this.itsTransform.position.y,
						this.itsBasePosZ + theTargetPosY * 0.26f
					);
				} else {
					break;
				}
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	/// <summary>
	/// Restarts the monitor loop, so only one runs.
	/// </summary>
	public IEnumerator FieldDeadend() {
		yield return new WaitForSeconds(0.5f);
		StopAllCoroutines();
		StartCoroutine(TargetMonitorSequence());
	}
}
