/*
 * Switches the bridge shadow renderers by camera distance in an endless coroutine. Beyond 40 units
 * both renderers are hidden and the distance is rechecked every 10 s. Between 20 and 40 units only
 * the Dn shadow shows at a fixed height, rechecked every second. Within 20 units the Dn or Up
 * shadow is chosen from the bridge's z angle, and the height follows the water plane every 0.1 s.
 * PlayerMoved restarts the loop, so a warp takes effect at once instead of after a long wait.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bridge1ShadowMotor : MonoBehaviour {
  public Transform itsWaterPlaneTransform;
  public Transform itsBridge1ActTransform;
  private Transform itsTransform;
  private Renderer itsRendererDn;
  private Renderer itsRendererUp;
  public void Start() {
    itsTransform = transform;
    itsRendererDn = itsTransform.Find("Bridge1ShadowDn").renderer;
    itsRendererUp = itsTransform.Find("Bridge1ShadowUp").renderer;
    StartCoroutine(MainSequence());
  }
  private IEnumerator MainSequence() {
    Vector3 myPosition;
    while (true) {
      if (40 < (CameraViewController.itsViewPoint - itsTransform.position).magnitude) {
	itsRendererDn.enabled = false;
	itsRendererUp.enabled = false;
	while (40 < (CameraViewController.itsViewPoint - itsTransform.position).magnitude) yield return new WaitForSeconds(10);
      }
      yield return null;
      if (20 < (CameraViewController.itsViewPoint - itsTransform.position).magnitude) {
	myPosition = itsTransform.localPosition;
	myPosition.y = 0.05f;
	itsTransform.localPosition = myPosition;
	itsRendererDn.enabled = true;
	itsRendererUp.enabled = false;
	while (20 < (CameraViewController.itsViewPoint - itsTransform.position).magnitude) {
	  yield return new WaitForSeconds(1);
	  // This exits early when the camera jumps past 40 units, so the loop falls through to the
	  // hide band on its next pass.
	  if (40 < (CameraViewController.itsViewPoint - itsTransform.position).magnitude) break;
	}
      }
      yield return null;
      if ((CameraViewController.itsViewPoint - itsTransform.position).magnitude < 20) {
	myPosition = itsTransform.localPosition;
	myPosition.y = 0.002f;
	itsTransform.localPosition = myPosition;
	while ((CameraViewController.itsViewPoint - itsTransform.position).magnitude < 20) {
	  // The comparison is exact, so any nonzero angle shows the Up shadow.
	  if (itsBridge1ActTransform.localEulerAngles.z == 0) {
	    itsRendererDn.enabled = true;
	    itsRendererUp.enabled = false;
	  } else {
	    itsRendererDn.enabled = false;
	    itsRendererUp.enabled = true;
	  }
	  myPosition = itsTransform.localPosition;
	  myPosition.y = itsWaterPlaneTransform.position.y;
	  itsTransform.localPosition = myPosition;
	  yield return new WaitForSeconds(0.1f);
	}
      }
      yield return null;
    }
  }
  public void PlayerMoved() {
    StopAllCoroutines();
    StartCoroutine(MainSequence());
  }
}
