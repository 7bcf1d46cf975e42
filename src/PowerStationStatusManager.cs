/*
 * Holds a power station's host flag and terminal flag and keeps them in step with the field status
 * store, whose slot 0 is the host and slot 1 the terminal. RevertFieldStatus reads the store and
 * pushes the values to both switches, the pole, the terminal and its motor. RecordFieldStatus
 * reads the two switches and writes back only the values that changed. The components are found in
 * Awake and Start, so both methods rely on those having run.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerStationStatusManager : MonoBehaviour
{
  public PowerStationSwController[] itsSwitch;
  public ChandelierController itsTerminalController;
  private PowerStationController itsHostController;
  private ChandelierMotor itsTerminalMotor;
  private FieldStatusManager itsFieldStatusManager;
  private bool itsHostStatus;
  private bool itsTerminalStatus;
  public void Awake () {
    itsHostController = GetComponent<PowerStationController>();
    itsFieldStatusManager = GetComponent<FieldStatusManager>();
    itsHostStatus = false;
    itsTerminalStatus = false;
  }
  public void Start () {
    itsTerminalMotor = itsTerminalController.GetComponent<ChandelierMotor>();
  }
  public void RevertFieldStatus () {
    itsHostStatus = (itsFieldStatusManager.GetData(0) != 0);
    itsTerminalStatus = (itsFieldStatusManager.GetData(1) != 0);
    itsSwitch[0].SetStatus(itsHostStatus);
    itsSwitch[1].SetStatus(itsTerminalStatus);
    itsHostController.SetStatus(itsHostStatus, itsTerminalStatus);
    itsTerminalController.SetStatus(itsTerminalStatus);
    // The terminal motor runs only when both flags are true.
    itsTerminalMotor.SetStatus(itsHostStatus && itsTerminalStatus);
  }
  public void RecordFieldStatus () {
    var _new_host_status = false;
    var _new_terminal_status = false;
    _new_host_status = itsSwitch[0].GetStatus();
    _new_terminal_status = itsSwitch[1].GetStatus();
    // The cached flags are compared with the switches first, so the store is written only on a
    // change.
    if(_new_host_status != itsHostStatus) {
      itsHostStatus = _new_host_status;
      itsFieldStatusManager.SetData(0, (itsHostStatus)? 1: 0);
    }
    if(_new_terminal_status != itsTerminalStatus) {
      itsTerminalStatus = _new_terminal_status;
      itsFieldStatusManager.SetData(1, (itsTerminalStatus)? 1: 0);
    }
  }
}
