/*
 * Lets this object's camera render for five seconds, then disables it.
 */
using UnityEngine;

[System.Serializable]
public class SkyCameraController : MonoBehaviour {
	public System.Collections.IEnumerator Start () {
		yield return new WaitForSeconds(5);
		camera.enabled = false;
	}
	
}
