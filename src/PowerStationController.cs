/*
 * Raises and lowers a pole and fires its beam on command. itsPhase runs 0 (lowered), 1 (rising), 2
 * (raised), 3 (lowering), and back to 0. GoUp and GoDown only change the phase, and Update moves
 * the pole one frame at a time. Two base pieces are swapped at each end of the travel by moving
 * one of them 1000 units up and the other to y 0. SetStatus skips the motion and snaps the pole
 * straight to either end. While the pole is raised, the beam follows whatever value was last
 * passed to SetTerminalStatus.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerStationController : MonoBehaviour
{
  private Transform itsTransform;
  private Transform itsPoleTransform;
  private Transform itsBaseUpTransform;
  private Transform itsBaseDnTransform;
  private PowerStationBeamController itsBeamController;
  /// <summary>
  /// Pole height, kept between -10 (lowered) and 0 (raised) and written to the pole's local y.
  /// </summary>
  private float itsPolePosition;
  /// <summary>
  /// Tracks whether BeamOn was the last beam call, so that BeamOn and BeamOff are each sent only
  /// once per change.
  /// </summary>
  private bool itsBeamStatus = false;
  private bool itsTerminalStatus = false;
  private int itsPhase = 0;
  public void Awake () {
    itsTransform = transform;
    itsPolePosition = -10;
    itsBeamStatus = false;
    itsTerminalStatus = false;
    itsPhase = 0;
  }
  public void Start () {
    itsPoleTransform = itsTransform.Find("PowerStationPoleUp");
    itsBaseUpTransform = itsTransform.Find("PowerStationBaseUp");
    itsBaseDnTransform = itsTransform.Find("PowerStationBaseDn");
    // Start looks up the child objects by name, so it must run before Update or SetStatus touches
    // these transforms.
    itsBeamController = itsPoleTransform.Find("PowerStationHead").GetComponent<PowerStationBeamController>();
    var _position = itsPoleTransform.localPosition;
    _position.y = -10;
    itsPoleTransform.localPosition = _position;
    // BaseUp : Off
    _position = itsBaseUpTransform.localPosition;
    // Moving a base to y 1000 takes it out of the scene, which is how a base is hidden here.
    _position.y = 1000;
    itsBaseUpTransform.localPosition = _position;
    // BaseDn : On
    _position = itsBaseDnTransform.localPosition;
    _position.y = 0;
    itsBaseDnTransform.localPosition = _position;
  }
  public void Update () {
    Vector3 _position;
    switch(itsPhase) {
      case 0:
        break;
      case 1:
        // The pole climbs 1 unit per second, so a full climb from -10 to 0 takes 10 seconds of
        // frame time.
        itsPolePosition += Time.deltaTime;
        // Overshoot is clamped to 0, and the bases are swapped once, on the frame the top is
        // reached.
        if(0 < itsPolePosition) {
          itsPolePosition = 0;
          // BaseUp : On
          _position = itsBaseUpTransform.localPosition;
          _position.y = 0;
          itsBaseUpTransform.localPosition = _position;
          // BaseDn : Off
          _position = itsBaseDnTransform.localPosition;
          _position.y = 1000;
          itsBaseDnTransform.localPosition = _position;
          itsPhase = 2;
        }
        _position = itsPoleTransform.localPosition;
        _position.y = itsPolePosition;
        itsPoleTransform.localPosition = _position;
        break;
      case 2:
        // Each frame, the beam is matched to itsTerminalStatus. For example, a later
        // SetTerminalStatus(false) turns the beam off on the next frame.
        if(itsBeamStatus) {
          if(!itsTerminalStatus) {
            itsBeamController.BeamOff();
            itsBeamStatus = false;
          }
        }
        else {
          if(itsTerminalStatus) {
            itsBeamController.BeamOn();
            itsBeamStatus = true;
          }
        }
        break;
      case 3:
        // Lowering runs at the same 1 unit per second and is clamped at -10.
        itsPolePosition -= Time.deltaTime;
        if(itsPolePosition < -10) {
          itsPolePosition = -10;
          // BaseUp : Off
          _position = itsBaseUpTransform.localPosition;
          _position.y = 1000;
          itsBaseUpTransform.localPosition = _position;
          // BaseDn : On
          _position = itsBaseDnTransform.localPosition;
          _position.y = 0;
          itsBaseDnTransform.localPosition = _position;
          itsPhase = 0;
        }
        _position = itsPoleTransform.localPosition;
        _position.y = itsPolePosition;
        itsPoleTransform.localPosition = _position;
        break;
    }
  }
  public void GoUp () {
    // Ignored while rising or raised, so a call does not restart the climb; a pole still lowering
    // turns back up from where it is.
    if(itsPhase == 0 || itsPhase == 3) {
      itsPhase = 1;
    }
  }
  public void GoDown () {
    // A pole still rising turns back down from where it is.
    if(itsPhase == 1 || itsPhase == 2) {
      // BeamOff
      if(itsBeamStatus) {
        // The beam is cut at once rather than in Update, because phase 3 no longer checks the
        // beam.
        itsBeamController.BeamOff();
        itsBeamStatus = false;
      }
      itsPhase = 3;
    }
  }
  public void SetTerminalStatus (bool theValue) {
    itsTerminalStatus = theValue;
  }
  /// <summary>
  /// Restores a saved state without animation. Host true snaps to the raised state, and host false
  /// snaps to lowered and cuts the beam. The terminal flag is stored either way and takes effect in
  /// phase 2 on the next Update.
  /// </summary>
  public void SetStatus (bool theHostValue, bool theTerminalValue) {
    if(theHostValue) {
      if(itsPhase != 2) {
        itsPolePosition = 0;
        var _position = itsPoleTransform.localPosition;
        _position.y = 0;
        itsPoleTransform.localPosition = _position;
        // BaseUp : On
        _position = itsBaseUpTransform.localPosition;
        _position.y = 0;
        itsBaseUpTransform.localPosition = _position;
        // BaseDn : Off
        _position = itsBaseDnTransform.localPosition;
        _position.y = 1000;
        itsBaseDnTransform.localPosition = _position;
        itsPhase = 2;
      }
    } else {
      if(itsPhase != 0) {
        itsPolePosition = -10;
        var _position = itsPoleTransform.localPosition;
        _position.y = -10;
        itsPoleTransform.localPosition = _position;
        // BaseUp : Off
        _position = itsBaseUpTransform.localPosition;
        _position.y = 1000;
        itsBaseUpTransform.localPosition = _position;
        // BaseDn : On
        _position = itsBaseDnTransform.localPosition;
        _position.y = 0;
        itsBaseDnTransform.localPosition = _position;
        // BeamOff
        if(itsBeamStatus) {
          itsBeamController.BeamOff();
          itsBeamStatus = false;
        }
        itsPhase = 0;
      }
    }
    itsTerminalStatus = theTerminalValue;
  }
}
