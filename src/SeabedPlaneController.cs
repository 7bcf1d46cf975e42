/*
 * Hides this object's renderer while the camera view point is high and shows it again when the
 * point drops. It polls from a coroutine whose wait time depends on the state.
 */
using UnityEngine;

[System.Serializable]
public class SeabedPlaneController : MonoBehaviour {
	public System.Collections.IEnumerator Start () {
		// カメラが海底面より高い状態で海底面を消し、低くなったら再び表示する

		Renderer theRenderer = null;
		float theViewPointY;
		float theWaitTime;
		bool  isActive;
		
		theRenderer = renderer;
		isActive = true;

		yield return new WaitForSeconds(5);	// 一応 Main.Start の次に動きたい
		while (true){
			theViewPointY = CameraViewController.itsViewPoint.y;
			if (isActive){
				// The gap between hiding above 1 and showing below 0.75 keeps it from flickering
				// near a single threshold.
				if (theViewPointY > 1){
					isActive = false;
					theRenderer.enabled = false;
					theWaitTime = 0.15f;
				} else {
					theWaitTime = 5;
				}
			} else {
				if (theViewPointY < 0.75f){
					isActive = true;
					theRenderer.enabled = true;
					theWaitTime = 5;
				} else {
					// Polls faster when the view point is near the threshold. At y 1 the wait is
					// about 0.14 s, and at y 4.5 it is 0.4 s.
					theWaitTime = Mathf.Sqrt(Mathf.Max(theViewPointY-0.5f, 0.5f)) / 5f;
				}
			}
			yield return new WaitForSeconds(theWaitTime);
		}
	}
}
