/*
 * Makes a switch that turns about its local z axis while dragged. Released within 10° of zero, it
 * eases onto exactly 0 and turns the lighthouse light on. Released anywhere else, it turns a lit
 * light off. Update runs a phase machine fed by a flag that OnMouseDrag sets each frame, and
 * stores the resting angle in slot 0 of FieldStatusManager, which RevertFieldStatus reads back.
 * Start separately shows the switch and its collider only when the viewpoint is close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable()]
public class LighthouseSwController : MonoBehaviour
{
	public LighthouseController itsLighthouseController;
	private Transform itsTransform;
	private Collider itsCollider;
	private Renderer itsRenderer;
	private FieldStatusManager itsFieldStatusManager;
	/// <summary>
	/// Set by OnMouseDrag and cleared at the end of every Update, so a single frame without a drag
	/// ends the turn.
	/// </summary>
	private bool itsRotationRequest;
	/// <summary>
	/// 0 is idle, 1 is turning while dragged, 2 is easing down to 0, and 3 is easing up to 0.
	/// </summary>
	private int itsPhase;
	private bool itsLightStatus;
	private float itsLocalEulerZ;
	private Vector3[] itsRotateVector;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsCollider = collider;
		itsRenderer = renderer;
		itsFieldStatusManager = GetComponent<FieldStatusManager>();
		itsRotationRequest = false;
		itsPhase = 0;
		itsLightStatus = false;
		// 180 is the far side from the lit angle of 0, so the switch starts out off.
		itsLocalEulerZ = 180;
		// Holds the rotation rates in degrees per second, indexed by phase. Entry 0 is never used
		// because rotation only happens while the phase is above 0.
		itsRotateVector = new Vector3[4];
		itsRotateVector[0] = Vector3.forward;
		itsRotateVector[1] = Vector3.forward * - 30;
		itsRotateVector[2] = Vector3.forward * - 10;
		itsRotateVector[3] = Vector3.forward * 10;
		{
			float _unity_local1 = itsLocalEulerZ;
			Vector3 _unity_temp1 = itsTransform.localEulerAngles;
			_unity_temp1.z = _unity_local1;
			itsTransform.localEulerAngles = _unity_temp1;
		}
	}

	public virtual IEnumerator Start()
	{
		bool isActive = default(bool);
		yield return 0;
		isActive = false;
		itsCollider.enabled = false;
		itsRenderer.enabled = false;
		// After the first frame the switch stays hidden for 20.5 s, then a proximity check runs
		// every 10 s.
		yield return new WaitForSeconds(20.5f);
		while (true)
		{
			if ((CameraViewController.itsViewPoint - itsTransform.position).magnitude < 17)
			{
				if (isActive == false)
				{
					isActive = true;
					itsCollider.enabled = true;
					itsRenderer.enabled = true;
				}
			}
			else
			{
				if (isActive)
				{
					isActive = false;
					itsCollider.enabled = false;
					itsRenderer.enabled = false;
				}
			}
			yield return new WaitForSeconds(10);
		}
	}

	public virtual void Update()
	{
		float itsRotateAngle = default(float);
		switch(itsPhase)
		{
		case 0:
			{
				if (itsRotationRequest)
				{
					itsPhase = 1;
				}
				break;
			}
		case 1:
			{
				if (itsRotationRequest == false)
				{
					// Maps the angle into −180..180. For example, 355 gives (895 % 360) − 180 =
					// −5, which goes to phase 3, and 5 gives 5, which goes to phase 2.
					itsRotateAngle = (itsLocalEulerZ + 540) % 360 - 180;
					if (Mathf.Abs(itsRotateAngle) < 10)
					{
						if (0 < itsRotateAngle)
						{
							itsPhase = 2;
						}
						else
						{
							itsPhase = 3;
						}
					}
					else
					{
						if (itsLightStatus)
						{
							itsLightStatus = false;
							itsLighthouseController.LightOff();
							// Saves where the switch now rests, so RevertFieldStatus later finds
							// it unlit.
							itsFieldStatusManager.SetData(0, Mathf.RoundToInt(itsLocalEulerZ));
						}
						itsPhase = 0;
					}
				}
				break;
			}
		case 2:
			{
				float _unity_local2 = default(float);
				Vector3 _unity_temp2 = default(Vector3);
				// Waits until the live angle crosses below zero, then snaps it to exactly 0. Case
				// 3 does the same from the other side.
				itsRotateAngle = (itsTransform.localEulerAngles.z + 540) % 360 - 180;
				if (itsRotateAngle < 0)
				{
					itsLocalEulerZ = 0;
					_unity_local2 = itsLocalEulerZ;
					_unity_temp2 = itsTransform.localEulerAngles;
					_unity_temp2.z = _unity_local2;
					itsTransform.localEulerAngles = _unity_temp2;
					if (itsLightStatus == false)
					{
						itsLightStatus = true;
						itsLighthouseController.LightOn(false);
						itsFieldStatusManager.SetData(0, Mathf.RoundToInt(itsLocalEulerZ));
					}
					itsPhase = 0;
				}
				break;
			}
		case 3:
			{
				float _unity_local4 = default(float);
				Vector3 _unity_temp4 = default(Vector3);
				itsRotateAngle = (itsTransform.localEulerAngles.z + 540) % 360 - 180;
				if (0 < itsRotateAngle)
				{
					itsLocalEulerZ = 0;
					_unity_local4 = itsLocalEulerZ;
					_unity_temp4 = itsTransform.localEulerAngles;
					_unity_temp4.z = _unity_local4;
					itsTransform.localEulerAngles = _unity_temp4;
					if (itsLightStatus == false)
					{
						itsLightStatus = true;
						itsLighthouseController.LightOn(false);
						itsFieldStatusManager.SetData(0, Mathf.RoundToInt(itsLocalEulerZ));
					}
					itsPhase = 0;
				}
				break;
			}
		}
		itsRotationRequest = false;
		if (0 < itsPhase)
		{
			// In phase 1 this turns at −30° per second, and in phases 2 and 3 at ∓10° per second.
			// The cached angle follows the transform.
			itsTransform.Rotate(itsRotateVector[itsPhase] * Time.deltaTime);
			itsLocalEulerZ = itsTransform.localEulerAngles.z;
		}
	}

	public virtual void OnMouseDrag()
	{
		Vector3 itsViewVector = default(Vector3);
		itsViewVector = itsTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
		// A drag counts only when the viewpoint is within 2 units and more than 135° from the
		// local forward axis.
		if (itsViewVector.magnitude < 2)
		{
			if (135 < Vector3.Angle(itsViewVector, Vector3.forward))
			{
				itsRotationRequest = true;
			}
		}
	}

	public virtual void RevertFieldStatus()
	{
		if ((itsFieldStatusManager))
		{
			itsLocalEulerZ = itsFieldStatusManager.GetData(0);
		}
		else
		{
			itsLocalEulerZ = 180;
		}
		{
			float _unity_local6 = itsLocalEulerZ;
			Vector3 _unity_temp6 = itsTransform.localEulerAngles;
			_unity_temp6.z = _unity_local6;
			itsTransform.localEulerAngles = _unity_temp6;
		}
		// Any stored angle within 5° of zero counts as lit. Without a manager the angle is 180, so
		// the light is off.
		if (Mathf.Abs((itsLocalEulerZ + 540) % 360 - 180) < 5)
		{
			itsLightStatus = true;
			itsLighthouseController.LightOn(true);
		}
		else
		{
			itsLightStatus = false;
			itsLighthouseController.LightOff();
		}
	}

	public virtual void Main()
	{
	}
}
