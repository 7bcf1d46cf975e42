using UnityEngine;
using System.Collections;

/// <summary>
/// Placed on the field's root: brings the player in, back to a record point, or out of the game.
/// Occurrence 0 is the player's start point; occurrence n is itsOccurrencePoints[n - 1].
/// </summary>
[System.Serializable]
public class RespawnController : MonoBehaviour {
	public Transform itsPlayerTransform;
	public Transform[] itsOccurrencePoints;
	static RespawnController itsInstance;	// Singleton
	
	GamePlayerController itsPlayerController;
	int itsOccurrence;
	
	public void Awake () {
		if (!itsInstance){
			itsInstance = this;
		}
		itsOccurrence = 0;
	}
	
	public void Start () {
		itsPlayerController = itsPlayerTransform.GetComponent<GamePlayerController>();
	}
	
	/// <summary>
	/// Every field status is restored and the stage starts before the player is let go. Stamina
	/// starts empty, so the player first refills it on the ground.
	/// </summary>
	public static void EnterPlayer () {
		itsInstance.Broadcast("RevertStatus", false);
		itsInstance.Broadcast("PlayerMoved", null);
		itsInstance.itsPlayerController.RefreshVigor(false);
		itsInstance.itsPlayerController.ReleaseMove(false);
	}
	
	public static void RevertPlayer () {
		itsInstance.StartCoroutine(itsInstance.RespawnSequence());
	}
	
	public static int GetNextOccurrence () {
		return (itsInstance.itsOccurrence < itsInstance.itsOccurrencePoints.Length) ? itsInstance.itsOccurrence + 1 : 0;
	}
	
	public static void TeleportPlayer ( int theIndex ) {
		itsInstance.itsOccurrence = theIndex;
		RevertPlayer();
	}
	
	/// <summary>
	/// Every field records what changed; the player selection is not part of this program.
	/// </summary>
	public static void ExitPlayer () {
		itsInstance.itsPlayerController.HoldMove(true);
		itsInstance.Broadcast("RecordStatus", null);
		Application.Quit();
	}
	
	IEnumerator RespawnSequence () {
		itsPlayerController.HoldMove(true);
		Broadcast("FieldDeadend", null);
		// The player goes through the blind hold before it is moved.
		yield return null;
		if (itsOccurrence == 0){
			itsPlayerController.GoStartPoint();
		} else {
			itsPlayerTransform.root.position = itsOccurrencePoints[itsOccurrence - 1].position;
			itsPlayerTransform.root.rotation = itsOccurrencePoints[itsOccurrence - 1].rotation;
		}
		CameraViewController.CameraMoved();
		Broadcast("PlayerMoved", null);
		itsPlayerController.RefreshVigor(true);
		itsPlayerController.ReleaseMove(false);
	}
	
	void Broadcast ( string theMessage, object theValue ) {
		transform.root.gameObject.BroadcastMessage(theMessage, theValue, SendMessageOptions.DontRequireReceiver);
	}
}
