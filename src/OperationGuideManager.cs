/*
 * Runs a small guide panel as a phase machine. GuideEnable moves it from inactive (0) to idle (1),
 * where a small button sits at the top right. A click sets phase 2, and Update grows
 * itsDisplayScale to 1 to reach phase 3, where the full guide shows as a button. A click on that
 * sets phase 4, and the panel shrinks back to idle. OnGUI draws each phase, and Update animates
 * it.
 */
using UnityEngine;

[System.Serializable]
public class OperationGuideManager : MonoBehaviour {
	public Texture2D itsGuidePicture;
	public GUIStyle  itsGuideStyle;
	public GUIStyle  itsButtonStyle;
	
	int   itsPhase;
	float itsDisplayScale;
	
	Matrix4x4 itsGuiMatrix;
	
	public void Awake () {		// in (scene load)
		itsPhase        = 0;	// 0:inactive, 1:休止(inact), 2:開始中, 3:開いている, 4:終了中
		itsDisplayScale = 0;
	}
	
	public void Start () {		// first Update（）
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}
	
	public void Update () {
		switch (itsPhase){
		case 2:
			// Grows at 2.5 per second, so the panel opens in about 0.4 s. Clamping to exactly 1
			// makes the last frame land on the phase 3 rectangle.
			itsDisplayScale += 2.5f * Time.deltaTime;
			if (itsDisplayScale > 1){
				itsDisplayScale = 1;
				itsPhase = 3;	// Opened
			}
			break;

		case 4:
			itsDisplayScale -= 2.5f * Time.deltaTime;
			if (itsDisplayScale < 0){
				itsDisplayScale = 0;
				itsPhase = 1;	// idol 操作説明の呼び出しhプタン
			}
			break;
		
		case 0:
			break;
		}
	}
	
	public void OnGUI () {
		GUI.matrix = itsGuiMatrix;
		switch (itsPhase){
		case 1:
			// This rectangle equals the animated rectangle at scale 0, so the panel grows out of
			// the button.
			if (GUI.Button(new Rect(905, 0, 55, 19), string.Empty, itsButtonStyle))
				itsPhase = 2;	// Open the Guide
			break;
			
		case 3:
			if (GUI.Button(new Rect(288, 150, 383, 299), string.Empty, itsGuideStyle))
				itsPhase = 4;	// Close The Guide
			break;
			
		case 0:
			break;
		
		default:
			// This case covers phases 2 and 4, so no button exists mid-animation and clicks are
			// ignored. At scale 0.5 the rect is (596, 75, 219, 159).
			int itsX = (int)Mathf.Lerp( 905, 288,  itsDisplayScale);
			int itsY = (int)Mathf.Lerp(   0, 150,  itsDisplayScale);
			int itsW = (int)Mathf.Lerp(  55, 383,  itsDisplayScale);
			int itsH = (int)Mathf.Lerp(  19, 299,  itsDisplayScale);
			GUI.DrawTexture(new Rect(itsX, itsY, itsW, itsH), itsGuidePicture, ScaleMode.StretchToFill);
			break;
		}
	}
	
	public void GuideEnable () {
		// Only leaves phase 0, so calling it again while the guide is open does not reset it.
		if (itsPhase == 0)
			itsPhase = 1 ;
	}

	public void GuideDisable () {
		// Works from any phase, including mid-animation.
		itsPhase        = 0;	// 非アクティブ時は、itsPhase = 3(Started)で、少し下に小さなパネルが残る
		itsDisplayScale = 0;
	}
	
	public void ChangeGuiMatrix ( Matrix4x4 theGuiMatrix ) {
		itsGuiMatrix = theGuiMatrix;
	}
}
