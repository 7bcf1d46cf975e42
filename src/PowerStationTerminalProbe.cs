/*
 * Relays calls for a terminal. The terminal status goes to the beam controller given through
 * SetOwner, and beam start and stop are sent as messages to the host object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerStationTerminalProbe : MonoBehaviour
{
  public GameObject itsHostObject;
  private PowerStationBeamController itsOwner;
  /// <summary>
  /// SetTerminalStatus calls through itsOwner, so SetOwner has to be called first.
  /// </summary>
  public void SetOwner (PowerStationBeamController theOwner) {
    itsOwner = theOwner;
  }
  public void SetTerminalStatus (bool theStatus) {
    itsOwner.SetTerminalStatus(theStatus);
  }
  public void BeamStart () {
    itsHostObject.SendMessage("PowerStationBeamStart");
  }
  public void BeamStop () {
    itsHostObject.SendMessage("PowerStationBeamStop");
  }
}
