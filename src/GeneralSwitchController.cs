using UnityEngine;

/// <summary>
/// Toggle switch that tells its host the new state by message; off at the start.
/// </summary>
[System.Serializable]
public class GeneralSwitchController : MonoBehaviour
{
	private Transform	itsTransform;
	
	private GameObject	itsHost;
	private string		itsMessage;
	private bool		itsStatus;
	
	
	void Awake()
	{
		itsTransform	= transform;
		itsStatus		= false;
	}
	
	
	void OnMouseDown()
	{
		// Only reacts when the viewpoint is within 1.5 units of the switch.
		if ((CameraViewController.itsViewPoint - itsTransform.position).magnitude < 1.5f) {
			itsStatus = !itsStatus;
			itsHost.SendMessage(itsMessage, itsStatus);
		}
	}
	
	
	public void SetHost(GameObject theHost, string theMessage)
	{
		itsHost		= theHost;
		itsMessage	= theMessage;
	}
}
