/*
 * Animates a press knob about the x axis. A mouse down tilts it to −15°, and a release or exit
 * makes it spring to +3° and return to 0. GetStatus reports on while the knob is held fully down
 * and while it springs back.
 */
using System;
using UnityEngine;
[Serializable()]
public class PointerSwController : MonoBehaviour
{
	private Transform itsTransform;
	private Transform itsParentTransform;
	private float itsKnobPosition;
	/// <summary>
	/// 0 is rest, 1 is pressing, 2 is held at −15, 3 is springing to +3, and 4 is returning to 0.
	/// Phase 2 has no case in Update, so the knob stays put.
	/// </summary>
	private int itsPhase;

	public virtual void Awake()
	{
		itsTransform = transform;
		itsParentTransform = itsTransform.parent;
		itsKnobPosition = 0;
		itsPhase = 0;
	}

	public virtual void Update()
	{
		switch(itsPhase)
		{
		case 0:
			{
				return;
			}
		case 1:
			{
				float _unity_local13 = default(float);
				Vector3 _unity_temp13 = default(Vector3);
				// At 75° per second, the press takes 0.2 s to reach −15.
				itsKnobPosition -= 75 * Time.deltaTime;
				if (itsKnobPosition < -15)
				{
					itsKnobPosition = -15;
					itsPhase = 2;
				}
				_unity_local13 = itsKnobPosition;
				_unity_temp13 = itsTransform.eulerAngles;
				_unity_temp13.x = _unity_local13;
				itsTransform.eulerAngles = _unity_temp13;
				break;
			}
		case 3:
			{
				float _unity_local14 = default(float);
				Vector3 _unity_temp14 = default(Vector3);
				itsKnobPosition += 150 * Time.deltaTime;
				if (3 < itsKnobPosition)
				{
					itsKnobPosition = 3;
					itsPhase = 4;
				}
				_unity_local14 = itsKnobPosition;
				_unity_temp14 = itsTransform.eulerAngles;
				_unity_temp14.x = _unity_local14;
				itsTransform.eulerAngles = _unity_temp14;
				break;
			}
		case 4:
			{
				float _unity_local15 = default(float);
				Vector3 _unity_temp15 = default(Vector3);
				itsKnobPosition -= 150 * Time.deltaTime;
				if (itsKnobPosition < 0)
				{
					itsKnobPosition = 0;
					itsPhase = 0;
				}
				_unity_local15 = itsKnobPosition;
				_unity_temp15 = itsTransform.eulerAngles;
				_unity_temp15.x = _unity_local15;
				itsTransform.eulerAngles = _unity_temp15;
				break;
			}
		}
	}

	public virtual void OnMouseDown()
	{
		Vector3 itsViewVector = default(Vector3);
		itsViewVector = itsParentTransform.InverseTransformPoint(CameraViewController.itsViewPoint);
		if (itsViewVector.magnitude < 2)
		{
			// The press is accepted only from within 2 units of the parent, more than 120° from
			// the parent's forward axis, and only while at rest.
			if (120 < Vector3.Angle(itsViewVector, Vector3.forward))
			{
				if (itsPhase == 0)
				{
					itsPhase = 1;
				}
			}
		}
	}

	public virtual void OnMouseUp()
	{
		switch(itsPhase)
		{
		case 1:
		case 2:
			{
				itsPhase = 3;
				break;
			}
		}
	}

	public virtual void OnMouseExit()
	{
		switch(itsPhase)
		{
		case 1:
		case 2:
			{
				itsPhase = 3;
				break;
			}
		}
	}

	public virtual void PlayerMoved()
	{
		if (itsPhase != 0)
		{
			// Snaps the knob straight to rest, skipping the spring animation.
			itsKnobPosition = 0;
			int _unity_local16 = 0;
			Vector3 _unity_temp16 = itsTransform.eulerAngles;
			_unity_temp16.x = _unity_local16;
			itsTransform.eulerAngles = _unity_temp16;
			itsPhase = 0;
		}
	}

	public virtual bool GetStatus()
	{
		return itsPhase == 2 || itsPhase == 3;
	}

	public virtual void Main()
	{
	}
}
