/*
 * Warps the player by a fixed world offset on trigger entry. It then notifies the camera and sends
 * a PlayerMoved message to every object under the environment root.
 */
using UnityEngine;

[System.Serializable]
public class LinkTrigger : MonoBehaviour {
  public Vector3 itsWarpDirection;
  /// <summary>
  /// This field is static, so the first instance to start sets the root for all instances.
  /// </summary>
  private static GameObject itsEnvironmentRoot;
  public void Start() {
    if (!itsEnvironmentRoot) itsEnvironmentRoot = transform.root.gameObject;
  }
  public void OnTriggerEnter(Collider theTarget) {
    Transform myPlayerTransform;
    if (theTarget.tag == "Player") {
      myPlayerTransform = theTarget.transform;
      myPlayerTransform.root.Translate(itsWarpDirection, Space.World);
      CameraViewController.CameraMoved();
      itsEnvironmentRoot.BroadcastMessage("PlayerMoved");
    }
  }
}
