/*
 * Spins this object about its local y axis while the linked switch reports on. If the object
 * coasts to a stop within 1° of zero, it enters an aim state for 180 s, shown by an alternate ring
 * material. Any further turning or the timeout clears that state. RecordFieldStatus and
 * RevertFieldStatus store and restore the angle and the remaining aim time in FieldStatusManager
 * slots 0 and 1.
 */
using System;
using UnityEngine;
[Serializable()]
public class PointerController : MonoBehaviour
{
	public PointerSwController itsSwitch;
	public Renderer itsRingRenderer;
	public Material itsAltMaterial;
	private Transform itsTransform;
	private FieldStatusManager itsFieldStatusManager;
	private float itsTurnSpeed;
	private bool itsAimStatus;
	private float itsAimLimit;
	private Material itsBaseMaterial;
	/// <summary>
	/// Becomes true once the pointer has been turned, so nothing is stored before that.
	/// </summary>
	private bool itsDirtyFlag;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsFieldStatusManager = GetComponent<FieldStatusManager>();
		itsTurnSpeed = 0;
		itsAimStatus = false;
		itsAimLimit = 0;
		itsBaseMaterial = itsRingRenderer.material;
		itsDirtyFlag = false;
	}

	public virtual void Update()
	{
		if (itsSwitch.GetStatus())
		{
			if (itsTurnSpeed < 72)
			{
				// Accelerates at 144°/s² up to 72°/s, taking 0.5 s from rest.
				itsTurnSpeed += 144 * Time.deltaTime;
				if (72 <= itsTurnSpeed)
				{
					itsTurnSpeed = 72;
				}
			}
			itsDirtyFlag = true;
		}
		else
		{
			if (0 < itsTurnSpeed)
			{
				// Slows at 72°/s², so stopping from full speed takes 1 s.
				itsTurnSpeed -= 72 * Time.deltaTime;
				if (itsTurnSpeed < 0)
				{
					itsTurnSpeed = 0;
					// localEulerAngles.y is reported in the 0–360 range, so only angles from 0 up
					// to 1 pass, not angles just below 360.
					if (Mathf.Abs(itsTransform.localEulerAngles.y) < 1)
					{
						itsAimStatus = true;
						itsAimLimit = Time.time + 180;
						itsRingRenderer.material = itsAltMaterial;
					}
				}
			}
		}
		if (0 < itsTurnSpeed)
		{
			itsTransform.Rotate(Vector3.up * itsTurnSpeed * Time.deltaTime);
			if (itsAimStatus)
			{
				itsAimStatus = false;
				itsAimLimit = 0;
				itsRingRenderer.material = itsBaseMaterial;
			}
		}
		else
		{
			if (itsAimStatus)
			{
				if (itsAimLimit < Time.time)
				{
					itsAimStatus = false;
					itsAimLimit = 0;
					itsRingRenderer.material = itsBaseMaterial;
				}
			}
		}
	}

	public virtual void RevertFieldStatus()
	{
		float i = default(float);
		itsTurnSpeed = 0;
		if ((itsFieldStatusManager))
		{
			// Stored values are tenths, so 1234 becomes 123.4°.
			float _unity_local11 = itsFieldStatusManager.GetData(0) * 0.1f;
			Vector3 _unity_temp11 = itsTransform.localEulerAngles;
			_unity_temp11.y = _unity_local11;
			itsTransform.localEulerAngles = _unity_temp11;
			i = itsFieldStatusManager.GetData(1) * 0.1f;
			if (itsAimStatus)
			{
				if (0 < i)
				{
					itsAimLimit = Time.time + i;
				}
				else
				{
					itsAimStatus = false;
					itsAimLimit = 0;
					itsRingRenderer.material = itsBaseMaterial;
				}
			}
			else
			{
				if (0 < i)
				{
					itsAimStatus = true;
					itsAimLimit = Time.time + i;
					itsRingRenderer.material = itsAltMaterial;
				}
			}
		}
		else
		{
			int _unity_local12 = 0;
			Vector3 _unity_temp12 = itsTransform.localEulerAngles;
			_unity_temp12.y = _unity_local12;
			itsTransform.localEulerAngles = _unity_temp12;
			if (itsAimStatus)
			{
				itsAimStatus = false;
				itsAimLimit = 0;
				itsRingRenderer.material = itsBaseMaterial;
			}
		}
		// A restored aim keeps being recorded even if the pointer never turns.
		itsDirtyFlag = itsAimStatus;
	}

	public virtual void RecordFieldStatus()
	{
		if (itsDirtyFlag)
		{
			itsFieldStatusManager.SetData(0, Mathf.FloorToInt(itsTransform.localEulerAngles.y * 10));
			// For example, 42.01 s left is stored as ceil(420.1) = 421.
			itsFieldStatusManager.SetData(1, itsAimStatus ? Mathf.CeilToInt((itsAimLimit - Time.time) * 10) : 0);
		}
	}

	public virtual bool RefAimStatus()
	{
		return itsAimStatus;
	}

	public virtual void Main()
	{
	}
}
