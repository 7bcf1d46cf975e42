/*
 * Animates a push button that, when clicked from close in front, slides in along its local z axis,
 * lifts the dome after a short hold, and springs back. Update drives the press-in while itsPhase
 * is 1, and the ButtonHold coroutine owns phase 2. PlayerMoved aborts either phase and restores
 * the rest position.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Branch1SwController : MonoBehaviour {
  public DomeController itsDomeController;
  private Transform itsTransform;
  /// <summary>
  /// 0 is idle, 1 is moving in, and 2 is held by the coroutine.
  /// </summary>
  private int itsPhase;
  private float itsButtonPosition;
  public void Awake() {
    itsTransform = transform;
    itsPhase = 0;
    itsButtonPosition = 0;
  }
  public void Update() {
    if (itsPhase == 1) {
      // At 0.2 units per second, the 0.025 travel takes 0.125 s.
      itsButtonPosition += 0.2f * Time.deltaTime;
      if (0.025f < itsButtonPosition) {
        itsButtonPosition = 0.025f;
        itsPhase = 2;
        StartCoroutine(ButtonHold());
      }
      Vector3 myPosition = itsTransform.localPosition;
      myPosition.z = itsButtonPosition;
      itsTransform.localPosition = myPosition;
    }
  }
  private IEnumerator ButtonHold() {
    yield return new WaitForSeconds(0.2f);
    // The lift fires 0.2 s after a full press, and the button is released one second later.
    itsDomeController.LiftUp();
    yield return new WaitForSeconds(1);
    itsButtonPosition = 0;
    Vector3 myPosition = itsTransform.localPosition;
    myPosition.z = 0;
    itsTransform.localPosition = myPosition;
    itsPhase = 0;
  }
  public void OnMouseDown() {
    Vector3 myTargetPoint = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
    // A click counts only from within 1 unit and 30 degrees of the button's local -z face, and
    // only while the button is idle.
    if (myTargetPoint.magnitude < 1) {
      float myAngle = Vector3.Angle(myTargetPoint, -Vector3.forward);
      if (myAngle < 30 && itsPhase == 0) itsPhase = 1;
    }
  }
  /// <summary>
  /// A warp cancels a press in progress.
  /// </summary>
  public void PlayerMoved() {
    if (0 < itsPhase) {
      StopAllCoroutines();
      itsButtonPosition = 0;
      Vector3 myPosition = itsTransform.localPosition;
      myPosition.z = 0;
      itsTransform.localPosition = myPosition;
      itsPhase = 0;
    }
  }
}
