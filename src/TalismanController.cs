/*
 * Runs as a coroutine for the object's lifetime and checks every half second until the view point
 * is within 10 units. While the view point stays within 15 units, it turns each frame so its local
 * forward points away from the view point. Afterwards it turns back to a local yaw of 180 and
 * starts waiting again.
 */
using UnityEngine;
using System.Collections;

public class TalismanController : MonoBehaviour {
	
	public IEnumerator Start () {
		Transform theTransform = null;
		Vector3 thePosition = new Vector3();
		Vector3 theTargetDirection = new Vector3();
		float theTargetAngle = 0;
		
		theTransform = transform;
		thePosition = theTransform.position;
		while(true) {
			while((CameraViewController.itsViewPoint - thePosition).magnitude > 10) {
				yield return new WaitForSeconds(0.5f);
			}
			while((CameraViewController.itsViewPoint - thePosition).magnitude < 15) {
				// Negating the viewer's local position gives the direction away from it, and the
				// signed angle of its x,z part from forward is the yaw still left to turn.
				theTargetDirection = theTransform.InverseTransformPoint(CameraViewController.itsViewPoint) * (-1);
				theTargetAngle = Vector2.Angle(new Vector2(theTargetDirection.x,theTargetDirection.z), Vector2.up) 
					* Mathf.Sign(theTargetDirection.x);
				// The turn rate is the remaining angle per second, capped at 72 degrees per
				// second, so the turn slows as the gap shrinks.
				theTransform.Rotate(new Vector3(0, Mathf.Clamp(theTargetAngle,-72,72) * Time.deltaTime, 0));
				yield return null;
			}
			// Adding 360 and wrapping maps the yaw to 0..360 with 180 as rest; for example, 170
			// gives an error of 10.
			while(Mathf.Abs(Mathf.Repeat(theTransform.localEulerAngles.y + 360, 360) - 180) > 1) {
				theTargetAngle = 180 - Mathf.Repeat(theTransform.localEulerAngles.y + 360, 360);
				theTransform.Rotate(new Vector3 (0, Mathf.Clamp(theTargetAngle,-60,60) * Time.deltaTime,0));
				yield return null;
			}
		}
	}
}
