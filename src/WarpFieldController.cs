/*
 * Runs each warp field as a coroutine state machine driven by the camera view point. The field
 * stays hidden until the point comes within 10 units, then shows. When the point is within 0.25
 * horizontally, the field calls WarpIn on its linked field. WarpIn moves the camera root there and
 * broadcasts PlayerMoved. LateUpdate turns the visible field toward the view point and widens it
 * and spreads its side parts as the point nears.
 */
using UnityEngine;

[System.Serializable]
public class WarpFieldController : MonoBehaviour {
	public WarpFieldController itsWarpLink;
	/// <summary>
	/// Static, so all fields share one broadcast target. Whichever field's Start runs first sets
	/// it.
	/// </summary>
	static GameObject itsEnvironmentRoot;	// プレイヤーがワープを抜け、ステージ開始時に、
											// 放送（BroadcastMessage）する先（ステージの根元）
	
	Transform itsTransform;
	Transform itsTransformL;
	Transform itsTransformR;
	Renderer  itsRendererC;
	Renderer  itsRendererL;
	Renderer  itsRendererR;
	
	Vector3 itsPosition;		// ワープゾーンの位置
	
	Vector3 itsCameraPoint;		// カメラから見ている焦点の座標
	Vector3 itsCameraPointH;	// 焦点のワープゾーンと高さをそろえた座標
	float   itsCameraDistance;	// カメラ〜ワープゾーン
	float   itsCameraDistanceH;	// 上記水平距離
	int	    itsPhase;	// 0:ワープゾーン出現潜在中
						// 1:ワープゾーン出現定常中
						// 2:プレイヤーが入ってくる
						// 3:プレイヤが現れた後
	
	public System.Collections.IEnumerator Start () {
		if (!itsEnvironmentRoot)
			itsEnvironmentRoot = transform.root.gameObject;	// ----- WarpFeild のルートを得る
		
		itsTransform  = transform;	// ----------------------------- Transform の入手
		itsRendererC  = itsTransform.Find("WarpFieldC").GetComponent<Renderer>();
		itsTransformL = itsTransform.Find("WarpFieldL");
		itsRendererL  = itsTransformL.GetComponent<Renderer>();
		itsTransformR = itsTransform.Find("WarpFieldR");
		itsRendererR  = itsTransformR.GetComponent<Renderer>();
		
		itsPosition = itsTransform.position;	// ----------------- WarpFeild 位置の入手
		
		itsPhase = 0;

		//WarpFieldを消す
		itsRendererC.enabled = false;
		itsRendererL.enabled = false;
		itsRendererR.enabled = false;
		
		// For ten seconds after start, nothing is tested.
		yield return new WaitForSeconds(10.0f);

		for(;;) {
			// 定常潜状態（全体）	// --------------------------------------- 画面表示待ち
			while (itsPhase == 0){
				TestCameraPosition();	// 視線とワープゾーンの距離計測

				// Uses the straight-line distance, while entering uses the horizontal distance.
				if (itsCameraDistance < 10.0f){	// カメラ直下（近傍）
					itsPhase = 1;	// 定常現状態の開始
					itsRendererC.enabled = true;	// カメラが近づいたので描画待ち解除
					itsRendererL.enabled = true;	// カメラが近づいたので描画待ち解除
					itsRendererR.enabled = true;	// カメラが近づいたので描画待ち解除
				}

				yield return new WaitForSeconds(0.1f);
			}

			// ①何かの拍子に、定常現象状態中に強制出口に来ないで、定常状態を抜けた場合
			if (1 < itsPhase){
				yield return null;
				while (itsCameraDistanceH < 0.25f){
					yield return null;
					TestCameraPosition();	// 視線とワープゾーンの距離計測
				}
				yield return null;
				itsPhase = 1;
			}
			else {
				//②自然退去した場合
				yield return new WaitForSeconds(0.4f);	// たまったコマンドを捨てる
			}

			// Phase 2 still counts as active, so polling goes on after this field triggers a warp.
			while (0 < itsPhase){
				TestCameraPosition();	// 視線とワープゾーンの距離計測

				// Only the field the player walks into sets phase 2. The linked field receives
				// phase 3 through WarpIn.
				if (itsCameraDistanceH < 0.25f){
					itsPhase = 2;
					itsWarpLink.WarpIn();
				} else if (itsCameraDistance > 10.0f){
					itsPhase = 0;					
					//WarpFieldを消す
					itsRendererC.enabled = false;
					itsRendererL.enabled = false;
					itsRendererR.enabled = false;
					itsTransform.localScale    = Vector3.one;
					itsTransform.localRotation = Quaternion.identity;
				}

				yield return null;
			}

			yield return new WaitForSeconds(0.4f);	// たまったコマンドを捨てる
			
		}
	}
	
	public void LateUpdate () {
		float itsWarpScale = 0.0f;
		float itsWarpRotate = 0.0f;

		if (0 < itsPhase){
			// Skipped when the view point is almost above or below the centre, where the look
			// direction is undefined.
			if (itsCameraDistanceH > 0.01f)
				itsTransform.LookAt(itsCameraPointH);	// 画面に背を向けないように回転
	
			// The test uses the 3D distance, but the shape uses the horizontal one. At 0.25 the
			// scale is capped at 160 (4^4 is 256) and the sides turn 84.2 degrees. At 1.25 the
			// scale is 1 and the turn is 0.
			if (itsCameraDistance < 1.25f){
				itsWarpScale  = Mathf.Min(Mathf.Pow(4.0f, (1.25f - itsCameraDistanceH) * 4), 160.0f);
				itsWarpRotate = (Mathf.Cos(Mathf.Clamp01(itsCameraDistanceH - 0.25f) * Mathf.PI) + 1) * 42.1f;
			} else {
				itsWarpScale  = 1.0f;
				itsWarpRotate = 0.0f;
			}
			itsTransform.localScale = new Vector3(itsWarpScale, 1, itsWarpScale);
			itsTransformL.localEulerAngles = new Vector3(0, -itsWarpRotate, 0);
			itsTransformR.localEulerAngles = new Vector3(0,  itsWarpRotate, 0);
		}
	}
	

	void TestCameraPosition () {
		itsCameraPoint  = CameraViewController.itsViewPoint;
		itsCameraPointH = new Vector3(itsCameraPoint.x, itsPosition.y, itsCameraPoint.z);
		// These values are refreshed only when TestCameraPosition runs, so LateUpdate uses the
		// latest polled values.
		itsCameraDistance  = (itsCameraPoint  - itsPosition).magnitude;	// 何にも遮られない視線を想定
		itsCameraDistanceH = (itsCameraPointH - itsPosition).magnitude;
	}


	public void WarpIn () {
		// The guard ignores warps into a field that is already visible.
		if (itsPhase == 0){
			if (Application.isEditor) print ("Warp into " + itsTransform.name);

			itsPhase = 3;
			itsRendererC.enabled = true;
			itsRendererL.enabled = true;
			itsRendererR.enabled = true;

			// This keeps the player's small offset from the field they entered. A root 0.2 units
			// east of the link lands 0.2 east of this field, and an offset over 0.36 is dropped.
			Vector3 aditjust = CameraViewController.itsRootTransform.position - itsWarpLink.transform.position;
			if (aditjust.magnitude > 0.36f) {
				print("warp error " + aditjust.magnitude );
				aditjust = Vector3.zero;
			}
			
			CameraViewController.itsRootTransform.position = itsTransform.position + aditjust;
			CameraViewController.CameraMoved();
			// Refreshing here means LateUpdate and the phase 3 wait use distances from the new
			// position.
			TestCameraPosition();

			itsEnvironmentRoot.BroadcastMessage("PlayerMoved");	// プレイヤーが移動する（ステージが始まる）時の処理
		}
	}
}
