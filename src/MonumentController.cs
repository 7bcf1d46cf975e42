/*
 * Shows a message plane and swaps its material depending on where the viewpoint stands, and hides
 * the plane when the viewpoint is far away. Start reads the walk speed, starts the message loop
 * after 10 s, and starts the visibility loop 20.5 s after that. PlayerMoved shows a hidden plane
 * at once instead of waiting for the next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable()]
public class MonumentController : MonoBehaviour
{
	/// <summary>
	/// Needs at least two entries, because indices 0 and 1 are both used.
	/// </summary>
	public Material[] itsMessageMaterial;
	private Transform itsTransform;
	private Transform itsPlaneTransform;
	private Renderer itsPlaneRenderer;
	private float itsViewLimit;
	private float itsPlayerSpeed;
	private int itsMessageIndex;
	private bool isPlaneActive;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsPlaneTransform = itsTransform.Find("MonumentPlane");
		itsPlaneRenderer = itsPlaneTransform.renderer;
		itsViewLimit = 45;
		itsMessageIndex = 0;
		isPlaneActive = true;
	}

	public virtual IEnumerator Start()
	{
		itsPlayerSpeed = GamePlayerController.itsWalkSpeed;
		yield return new WaitForSeconds(10);
		StartCoroutine(SetMessageIndex());
		yield return new WaitForSeconds(20.5f);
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
				// Waits roughly as long as walking back into range would take. For example, 65
				// units away at speed 4 gives (65 − 45) / 4 = 5 s. The wait is clamped to 0.5–15
				// s.
				theWaitTime = Mathf.Clamp((theCameraDistance - itsViewLimit) / itsPlayerSpeed, 0.5f, 15);
			}
			else
			{
				if (isPlaneActive == false)
				{
					isPlaneActive = true;
					itsPlaneRenderer.enabled = true;
				}
				theWaitTime = 15;
			}
			yield return new WaitForSeconds(theWaitTime);
		}
	}

	private IEnumerator SetMessageIndex()
	{
		Vector3 theCameraLocal = default(Vector3);
		int theNewIndex = default(int);
		while (true)
		{
			theCameraLocal = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
			// Index 1 is chosen only inside a box 6 units deep, with local z from −6 to 0, and 4
			// units wide, with |x| < 2.
			if (Mathf.Abs(theCameraLocal.z + 3) < 3)
			{
				if (Mathf.Abs(theCameraLocal.x) < 2)
				{
					theNewIndex = 1;
				}
				else
				{
					theNewIndex = 0;
				}
			}
			else
			{
				theNewIndex = 0;
			}
			if (theNewIndex != itsMessageIndex)
			{
				// Yielding on the switch coroutine keeps two switches from overlapping, and
				// itsMessageIndex changes only partway through it.
				yield return StartCoroutine(SwitchMessageIndex(theNewIndex));
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return 0;
		}
	}

	private IEnumerator SwitchMessageIndex(int theNextIndex)
	{
		float theScaleY = default(float);
		theScaleY = 1;
		while (true)
		{
			// The y scale shrinks at 5 per second, from 1 to 0.1 in about 0.18 s, and the last
			// step is clamped to 0.1.
			yield return 0;
			theScaleY -= 5 * Time.deltaTime;
			if (theScaleY < 0.1f)
			{
				float _unity_local7 = 0.1f;
				Vector3 _unity_temp7 = itsPlaneTransform.localScale;
				_unity_temp7.y = _unity_local7;
				itsPlaneTransform.localScale = _unity_temp7;
				break;
			}
			else
			{
				float _unity_local8 = theScaleY;
				Vector3 _unity_temp8 = itsPlaneTransform.localScale;
				_unity_temp8.y = _unity_local8;
				itsPlaneTransform.localScale = _unity_temp8;
			}
		}
		itsMessageIndex = theNextIndex;
		// The material changes while the plane is flattened, then the plane grows back to a y
		// scale of 1 at the same rate.
		itsPlaneRenderer.material = itsMessageMaterial[itsMessageIndex];
		theScaleY = 0.1f;
		while (true)
		{
			yield return 0;
			theScaleY += 5 * Time.deltaTime;
			if (1 < theScaleY)
			{
				int _unity_local9 = 1;
				Vector3 _unity_temp9 = itsPlaneTransform.localScale;
				_unity_temp9.y = _unity_local9;
				itsPlaneTransform.localScale = _unity_temp9;
				break;
			}
			else
			{
				float _unity_local10 = theScaleY;
				Vector3 _unity_temp10 = itsPlaneTransform.localScale;
				_unity_temp10.y = _unity_local10;
				itsPlaneTransform.localScale = _unity_temp10;
			}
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
