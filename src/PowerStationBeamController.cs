/*
 * Draws a beam as a chain of line segments that runs from just above this object, through
 * itsBeamPoints in order, to the terminal. Awake builds the segments by cloning the first one.
 * BeamOn and BeamOff toggle every segment and notify the terminal's probe, which receives this
 * controller through SetOwner. SetTerminalStatus relays a status to the host object with
 * SendMessage.
 */
using System;
using UnityEngine;
[Serializable()]
public class PowerStationBeamController : MonoBehaviour
{
	public GameObject itsHostObject;
	public Transform itsTerminal;
	public Transform[] itsBeamPoints;
	private PowerStationTerminalProbe itsTerminalProbe;
	private LineRenderer[] itsRenderers;
	private int itsRendelerCount;
	private bool isActive;

	public virtual void Awake()
	{
		Transform itsTransform = null;
		GameObject itsParent = null;
		Vector3[] itsBeamVector = null;
		int i = default(int);
		itsTransform = transform;
		itsTerminalProbe = itsTerminal.GetComponent<PowerStationTerminalProbe>();
		itsTerminalProbe.SetOwner(this);
		// With N beam points this gives N + 2 positions and N + 1 segments. Segment i runs from
		// position i to position i + 1.
		itsBeamVector = new Vector3[itsBeamPoints.Length + 2];
		itsBeamVector[0] = itsTransform.position + Vector3.up * 0.05f;
		for (i = 0; i < itsBeamPoints.Length; i++)
		{
			itsBeamVector[i + 1] = itsBeamPoints[i].position;
		}
		itsBeamVector[itsBeamVector.Length - 1] = itsTerminal.position;
		itsRendelerCount = itsBeamPoints.Length + 1;
		itsRenderers = new LineRenderer[itsRendelerCount];
		itsParent = itsTransform.Find("PowerStationBeam0").gameObject;
		itsRenderers[0] = itsParent.GetComponent<LineRenderer>();
		itsRenderers[0].SetPosition(0, itsBeamVector[0]);
		itsRenderers[0].SetPosition(1, itsBeamVector[1]);
		for (i = 1; i < itsRendelerCount; i++)
		{
			// Each clone is reparented and named by its index, for example PowerStationBeam1. It
			// gets its own endpoints after being copied from the first segment.
			itsRenderers[i] = ((GameObject)UnityEngine.Object.Instantiate(itsParent)).GetComponent<LineRenderer>();
			itsRenderers[i].transform.parent = itsTransform;
			itsRenderers[i].name = "PowerStationBeam" + i;
			itsRenderers[i].SetPosition(0, itsBeamVector[i]);
			itsRenderers[i].SetPosition(1, itsBeamVector[i + 1]);
		}
		isActive = false;
	}

	public virtual void Update()
	{
		if (isActive)
		{
			// Only the last endpoint is refreshed, so the beam keeps following the terminal if the
			// terminal moves.
			itsRenderers[itsRendelerCount - 1].SetPosition(1, itsTerminal.position);
		}
	}

	public virtual void SetTerminalStatus(bool theStatus)
	{
		itsHostObject.SendMessage("SetTerminalStatus", theStatus);
	}

	public virtual void BeamOn()
	{
		LineRenderer itsRenderer = null;
		// Repeated calls do nothing until BeamOff runs, so the probe hears only one start.
		if (isActive == false)
		{
			isActive = true;
			itsRenderers[itsRendelerCount - 1].SetPosition(1, itsTerminal.position);
			foreach (LineRenderer itr_itsRenderer in itsRenderers)
			{
				itsRenderer = itr_itsRenderer;
				itsRenderer.renderer.enabled = true;
			}
			itsTerminalProbe.BeamStart();
		}
	}

	public virtual void BeamOff()
	{
		LineRenderer itsRenderer = null;
		if (isActive)
		{
			isActive = false;
			foreach (LineRenderer itr_itsRenderer in itsRenderers)
			{
				itsRenderer = itr_itsRenderer;
				itsRenderer.renderer.enabled = false;
			}
			itsTerminalProbe.BeamStop();
		}
	}

	public virtual void Main()
	{
	}
}
