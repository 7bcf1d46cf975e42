/*
 * Shows one timed text message at a time over a background picture. Static calls reach the single
 * instance stored in Awake. OpenMessage returns an ID for the message it shows. OnGUI draws the
 * message until its time limit passes. A message can also end through CloseMessage with a matching
 * ID, or through ClearMessage unconditionally.
 */
using UnityEngine;

[System.Serializable]
public class PlayerMessageManager : MonoBehaviour {
	public Texture2D itsMessageBasePicture;
	public GUIStyle  itsMessageStyle;
	static PlayerMessageManager itsInstance;	// Singleton
	
	int    itsMessageCount;		// メッセージID（一回目=1、二回目=2...）
	string itsMessageString;	// どんなメッセージか
	float  itsMessageLimit;		// いつまで表示されるか
	bool   itsMessageFlag;		// メッセージオン（true）、メッセージ消えた（false)か
	
	Matrix4x4 itsGuiMatrix;

	public void Awake () {		// in (scene load)
		// Only the first instance to wake is kept. The static methods throw if none has woken yet.
		if (!itsInstance){
			itsInstance = this;
		}
	}
	
	public void Start () {		// first Update（）
		itsMessageCount = 0;
		itsMessageLimit = 0;
		itsMessageFlag  = false;

		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}
	
	public void OnGUI () {
		if (itsMessageFlag){
			// The timeout is checked only while drawing, so the flag stays set until the next
			// OnGUI after the limit.
			if (Time.time < itsMessageLimit){
				useGUILayout = false;		// ？？迷信か。
				GUI.matrix = itsGuiMatrix;
				GUI.DrawTexture(new Rect(240,  504,  480, 64), itsMessageBasePicture, ScaleMode.ScaleToFit);
				GUI.Label(new Rect(250, 513, 460, 56), itsMessageString, itsMessageStyle);
			} else {
				itsMessageFlag = false;	// タイムアウトによるメッセージ消だけはここで処理
			}
		}
	}
	
	public static int OpenMessage ( string theMessage,  float theTime ) {
		return itsInstance.SetMessage(theMessage, theTime);
	}
	
	/// <summary>
	/// A new message is refused while another is showing, and 0 is then returned. IDs start at 1,
	/// so 0 never matches a shown message.
	/// </summary>
	int SetMessage ( string theMessage,  float theTime ) {
		if (!itsMessageFlag){
			itsMessageString = theMessage;
			// A time of zero or less never expires. At Time.time 12 with theTime 3, the message
			// ends at 15.
			itsMessageLimit = (0 >= theTime) ? float.PositiveInfinity : Time.time + theTime;
			itsMessageCount++;
			itsMessageFlag = true;
			
			return itsMessageCount;
		}
		
		return 0;
	}
	
	public static void CloseMessage ( int theKey ) {
		itsInstance.ResetMessage(theKey);
	}
	
	void ResetMessage ( int theKey ) {
		// A stale ID from an earlier message cannot close a newer one.
		if (itsMessageFlag && (theKey == itsMessageCount))
			itsMessageFlag = false;
	}
	
	public static void ClearMessage () {
		itsInstance.ForceResetMessage();
	}

	void ForceResetMessage () {
		itsMessageFlag = false;
	}

	public void ChangeGuiMatrix ( Matrix4x4 theGuiMatrix ) {
		itsGuiMatrix = theGuiMatrix;
	}
}
