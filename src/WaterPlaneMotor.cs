/*
 * Bobs the object vertically around y 0 along a sine of time. After a 0.5 s delay, the wave height
 * ramps in steps of 0.0005 every 0.1 s up to about 0.025.
 */
using UnityEngine;

[System.Serializable]
public class WaterPlaneMotor : MonoBehaviour {
	Transform itsTransform;
	
	float itsWavwHight;	// 波高さ（水面表示高さに対する鏡面高さの比）

	public System.Collections.IEnumerator Start () {

		itsTransform = transform;
		
		itsWavwHight = 0f;
		yield return new WaitForSeconds(0.5f);

		while (itsWavwHight < 0.025f){
			itsWavwHight += 0.0005f;
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void Update () {
		float  dy  = Mathf.Sin(Time.time) * itsWavwHight;
		Vector3 pos = itsTransform.position;
		// Overwrites y each frame, so any starting height of the object is discarded.
		pos.y = dy;
		itsTransform.position = pos;
	}	
}
