/*
 * Hides a placard plane when the viewpoint is more than 25 units away and shows it again on
 * return, checking on a timer. PlayerMoved reshows it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable()]
public class PlacardController : MonoBehaviour
{
	private Transform itsTransform;
	private Renderer itsPlaneRenderer;
	private float itsViewLimit;
	private float itsPlayerSpeed;
	private bool isPlaneActive;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsPlaneRenderer = itsTransform.Find("PlacardPlane").renderer;
		itsViewLimit = 25;
		isPlaneActive = true;
	}

	public virtual IEnumerator Start()
	{
		itsPlayerSpeed = GamePlayerController.itsWalkSpeed;
		// A random delay of 10–11 s staggers the first check between instances.
		yield return new WaitForSeconds(UnityEngine.Random.Range(10.0f, 11.0f));
		StartCoroutine(TestPlayerPosition());
	}

	private IEnumerator TestPlayerPosition()
	{
		float theCameraDistance = default(float);
		float theWaitTime = default(float);
		while (true)
		{
			theCameraDistance = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint).magnitude;
			if (itsViewLimit < theCameraDistance)
			{
				if (isPlaneActive)
				{
					isPlaneActive = false;
					itsPlaneRenderer.enabled = false;
				}
				// The wait is how long walking back into range would take, clamped to 0.5–15 s.
				// For example, 35 units away at speed 2 gives 5 s.
				theWaitTime = Mathf.Clamp((theCameraDistance - itsViewLimit) / itsPlayerSpeed, 0.5f, 15);
			}
			else
			{
				if (isPlaneActive == false)
				{
					isPlaneActive = true;
					itsPlaneRenderer.enabled = true;
				}
				// Within range the plane is shown and rechecked every 15 s.
				theWaitTime = 15;
			}
			yield return new WaitForSeconds(theWaitTime);
		}
	}

	public virtual void PlayerMoved()
	{
		if (isPlaneActive == false)
		{
			isPlaneActive = true;
			itsPlaneRenderer.enabled = true;
		}
	}

	public virtual void Main()
	{
	}
}
