/*
 * Animates one push button of a switch panel as a small state machine driven by itsPhase. The
 * owner starts the button with ButtonStart, snaps it to a position with ButtonHold or ButtonReset,
 * and is told through ButtonTrigger when the button bottoms out at y -0.03. A click within 3 units
 * of the camera view point can push the button while it is moving down or waiting. The trigger
 * passes on how much of the descent was left when the click came.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerStationSwButtonController : MonoBehaviour
{
  private const int PHASE_READY = 0;
  private const int PHASE_DOWNING_START = 1;
  private const int PHASE_DOWNING = 2;
  private const int PHASE_PUSHED = 3;
  private const int PHASE_UPING = 4;
  private const int PHASE_WAITING = 5;
  private const int PHASE_TRIGGERED = 7;
  /// <summary>
  /// Set in Awake, and not handled in Update or OnMouseDown, so the button stays idle until
  /// ButtonReset or ButtonHold gives it a phase.
  /// </summary>
  private const int PHASE_INIT = 9;
  private Transform itsTransform;
  private PowerStationSwController itsOwner;
  private int itsButtonId;
  private float itsButtonPosY = 0;
  private float itsRemainTime;
  private int itsPhase = PHASE_READY;
  public void Awake () {
    itsTransform = transform;
    itsButtonPosY = 0;
    itsPhase = PHASE_INIT;
  }
  public void Update () {
    switch(itsPhase) {
      case PHASE_READY:
        break;
      case PHASE_DOWNING_START:
        // Starting from the reset height of -0.033, the button rises at 0.1 per second and takes
        // about 0.33 s to reach 0.
        itsButtonPosY += 0.1f * Time.deltaTime;
        if(0 < itsButtonPosY) {
          itsButtonPosY = 0;
          itsPhase = PHASE_DOWNING;
        }
        var _position = itsTransform.localPosition;
        _position.y = itsButtonPosY;
        itsTransform.localPosition = _position;
        break;
      case PHASE_DOWNING:
        // An unpressed button sinks slowly, at 0.03 per second, so it takes 1 s to go from 0 to
        // -0.03. If it reaches the bottom this way, it triggers with the itsRemainTime of 0 set by
        // ButtonStart.
        itsButtonPosY -= 0.03f * Time.deltaTime;
        if((-3e-2f) > itsButtonPosY) {
          itsButtonPosY = -3e-2f;
          itsPhase = PHASE_TRIGGERED;
          itsOwner.ButtonTrigger(itsRemainTime);
        }
        _position = itsTransform.localPosition;
        _position.y = itsButtonPosY;
        itsTransform.localPosition = _position;
        break;
      case PHASE_PUSHED:
        // A pushed button drops quickly, at 0.5 per second, before triggering.
        itsButtonPosY -= 0.5f * Time.deltaTime;
        if((-3e-2f) > itsButtonPosY) {
          itsButtonPosY = -3e-2f;
          itsPhase = PHASE_TRIGGERED;
          itsOwner.ButtonTrigger(itsRemainTime);
        }
        _position = itsTransform.localPosition;
        _position.y = itsButtonPosY;
        itsTransform.localPosition = _position;
        break;
      case PHASE_UPING:
        itsButtonPosY += 0.1f * Time.deltaTime;
        if(0 < itsButtonPosY) {
          itsButtonPosY = 0;
          itsPhase = PHASE_WAITING;
        }
        _position = itsTransform.localPosition;
        _position.y = itsButtonPosY;
        itsTransform.localPosition = _position;
        break;
    }
  }
  public void OnMouseDown () {
    if((CameraViewController.itsViewPoint - itsTransform.position).magnitude < 3) {
      switch(itsPhase) {
        case PHASE_DOWNING:
          // The fraction of the slow descent still left. For example, a click at y -0.012 gives
          // (0.018 / 0.03) = 0.6, and a click right at the top gives 1.
          itsRemainTime = Mathf.Clamp01(((itsButtonPosY + 3e-2f) / 3e-2f));
          itsPhase = PHASE_PUSHED;
          break;
        case PHASE_WAITING:
          itsPhase = PHASE_PUSHED;
          break;
      }
    }
  }
  /// <summary>
  /// Ignored unless the button is ready. Counter mode rises and then sinks on its own. Otherwise
  /// the button rises and waits at the top for a click.
  /// </summary>
  public void ButtonStart (bool theCounterMode) {
    if(itsPhase == PHASE_READY) {
      itsRemainTime = 0;
      itsPhase = (theCounterMode)? PHASE_DOWNING_START: PHASE_UPING;
    }
  }
  public void ButtonHold () {
    itsButtonPosY = 0;
    var _position = itsTransform.localPosition;
    _position.y = itsButtonPosY;
    itsTransform.localPosition = _position;
    itsPhase = PHASE_WAITING;
  }
  public void ButtonReset () {
    // The reset height of -0.033 sits just below the -0.03 bottom of the travel.
    itsButtonPosY = -3.3e-2f;
    var _position = itsTransform.localPosition;
    _position.y = itsButtonPosY;
    itsTransform.localPosition = _position;
    itsPhase = PHASE_READY;
  }
  public void SetOwner (PowerStationSwController theOwner, int theButtonId) {
    itsOwner = theOwner;
    itsButtonId = theButtonId;
  }
}
