/*
 * Swings the "Bridge1Act" child about its local z axis between -10 degrees (phase 0) and 0 degrees
 * (phase 2), with phases 1 and 3 as the moves between them. StartBascule must run first, because
 * it finds the child and snaps it to a resting state. Update touches that transform only in the
 * moving phases.
 */
using UnityEngine;

[System.Serializable]
public class Bridge1Controller : MonoBehaviour {
  private Transform itsTransform;
  private Transform itsBasculeTransform;
  private int itsBasculePhase;
  private float itsBasculePos;
  public void Awake() {
    itsTransform = transform;
  }
  public void Update() {
    Vector3 myAngles;
    switch (itsBasculePhase) {
    case 1:
      // Closing from -10 runs at 2 degrees per second up to -5, which takes 2.5 s, then at 10
      // degrees per second to 0, which takes 0.5 s.
      itsBasculePos += (itsBasculePos <= -5 ? 2 : 10) * Time.deltaTime;
      if (itsBasculePos < 0) {
        myAngles = itsBasculeTransform.localEulerAngles;
        myAngles.z = itsBasculePos;
        itsBasculeTransform.localEulerAngles = myAngles;
      } else {
        itsBasculePos = 0;
        myAngles = itsBasculeTransform.localEulerAngles;
        myAngles.z = itsBasculePos;
        itsBasculeTransform.localEulerAngles = myAngles;
        itsBasculePhase = 2;
      }
      break;
    case 3:
      // Opening from 0 to -10 takes 2 s at 5 degrees per second.
      itsBasculePos -= 5 * Time.deltaTime;
      if (itsBasculePos > -10) {
        myAngles = itsBasculeTransform.localEulerAngles;
        myAngles.z = itsBasculePos;
        itsBasculeTransform.localEulerAngles = myAngles;
      } else {
        itsBasculePos = -10;
        myAngles = itsBasculeTransform.localEulerAngles;
        myAngles.z = itsBasculePos;
        itsBasculeTransform.localEulerAngles = myAngles;
        itsBasculePhase = 0;
      }
      break;
    }
  }
  public void StartBascule(bool theStatus) {
    itsBasculeTransform = itsTransform.Find("Bridge1Act");
    if (theStatus) {
      itsBasculePhase = 2;
      itsBasculePos = 0;
    } else {
      itsBasculePhase = 0;
      itsBasculePos = -10;
    }
    Vector3 myAngles = itsBasculeTransform.localEulerAngles;
    myAngles.z = itsBasculePos;
    itsBasculeTransform.localEulerAngles = myAngles;
  }
  public void CloseBascule() {
    // A request is ignored unless the bridge rests in the opposite state, so a move is never
    // reversed halfway.
    if (itsBasculePhase == 0) itsBasculePhase = 1;
  }
  public void OpenBascule() {
    if (itsBasculePhase == 2) itsBasculePhase = 3;
  }
  public int RefPhase() {
    return itsBasculePhase;
  }
}
