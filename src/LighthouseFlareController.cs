/*
 * Shows a flare only while the light is on and the viewpoint is almost straight behind this object
 * along its local z axis, and scales it with distance. LightOn and LightOff set the phase, and
 * Update then moves the flare between hidden and shown.
 */
using System;
using UnityEngine;
[Serializable()]
public class LighthouseFlareController : MonoBehaviour
{
	private Transform itsTransform;
	private Transform itsFlareTransform;
	private Renderer itsFlareRenderer;
	/// <summary>
	/// 0 means off, 1 means lit with the flare hidden, and 2 means lit with the flare shown.
	/// </summary>
	private int itsPhase;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsPhase = 0;
	}

	public virtual void Start()
	{
		itsFlareTransform = itsTransform.Find("LighthouseFlare");
		itsFlareRenderer = itsFlareTransform.renderer;
	}

	public virtual void Update()
	{
		Vector3 itsViewVector = default(Vector3);
		float itsViewAngle = default(float);
		if (0 < itsPhase)
		{
			itsViewVector = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
			if (itsViewVector.magnitude < 1500)
			{
				if (0 < itsViewVector.z)
				{
					// localEulerAngles.y is reported in the 0–360 range, so this gives 180 only
					// when y is 0 and gives 0 otherwise. That flips the yaw, which moves a
					// viewpoint in front onto the negative-z side before the angle is measured.
					int itsViewSign = 0 >= itsTransform.localEulerAngles.y ? 180 : 0;
					Vector3 itsEulerAngles = itsTransform.localEulerAngles;
					itsEulerAngles.y = itsViewSign;
					itsTransform.localEulerAngles = itsEulerAngles;
					itsViewVector = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
				}
				itsViewAngle = Vector3.Angle(itsViewVector, Vector3.forward);
			}
			else
			{
				// Beyond 1500 units the angle is forced to 0, so a shown flare is hidden.
				itsViewAngle = 0;
			}
			if (1 == itsPhase)
			{
				if (179 < itsViewAngle)
				{
					itsPhase = 2;
					itsFlareRenderer.enabled = true;
				}
			}
			else
			{
				if (itsViewAngle < 179)
				{
					itsPhase = 1;
					itsFlareRenderer.enabled = false;
				}
				else
				{
					// For example, at 1000 units the scale is 5 + 1000 × 0.02 = 25.
					itsFlareTransform.localScale = Vector3.one * (5 + itsViewVector.magnitude * 0.02f);
				}
			}
		}
	}

	public virtual void LightOn()
	{
		itsPhase = 1;
	}

	public virtual void LightOff()
	{
		// Only phase 2 has the renderer enabled.
		if (1 < itsPhase)
		{
			itsFlareRenderer.enabled = false;
		}
		itsPhase = 0;
	}

	public virtual void Main()
	{
	}
}
