/*
 * Runs a switch panel as a mini-game that can switch on a host object. Once the player's view
 * point comes within range, one random button after another starts sinking. Clicking a button
 * early adds more to a bar, and the bar drains over time. A full bar raises every button and sends
 * GoUp to the host. The next button trigger ends the on state and sends GoDown. A bar that drains
 * to 0 restarts the game. The coroutines and ButtonTrigger hand control to each other by reading
 * and writing itsPhase.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PowerStationSwController : MonoBehaviour
{
  private const int PHASE_READY = 0;
  private const int PHASE_SEQUENCE = 1;
  private const int PHASE_COUNTER = 2;
  private const int PHASE_COUNTER_TRIGGERED = 3;
  private const int PHASE_SWITCH_ON1 = 4;
  private const int PHASE_SWITCH_ON2 = 5;
  private const int PHASE_SWITCH_ON_END = 6;
  private const float PLAYER_RANGE = 7;
  /// <summary>
  /// Random.Range with ints excludes the upper bound, so counter mode picks indices 0 to 9 and
  /// never the last of the 11 buttons.
  /// </summary>
  private const int BUTTONS = 11;
  public GameObject itsHostObject;
  public PowerStationSwButtonController[] itsButtons;
  private Transform itsTransform;
  private Material itsBarMaterial;
  private float itsBarLevel = 0;
  private int itsPhase = PHASE_READY;
  public void Awake () {
    itsTransform = transform;
    itsBarLevel = 0;
    itsPhase = PHASE_READY;
  }
  public void Start () {
    // Start hands each button its owner and index before any sequence can use them.
    itsBarMaterial = transform.Find("PowerStationSwBar").renderer.material;
    // Reset
    for(var _i = 0; _i < itsButtons.Length; _i++) {
      itsButtons[_i].SetOwner(this, _i);
      itsButtons[_i].ButtonReset();
    }
  }
  public void Update () {
    switch(itsPhase) {
      case PHASE_READY:
        // Leaving the ready state at once keeps this case from starting a second sequence on the
        // next frame.
        itsPhase = PHASE_SEQUENCE;
        StartCoroutine(PlayerTestSwquence());
        break;
      case PHASE_COUNTER:
      case PHASE_COUNTER_TRIGGERED:
        if(0 < itsBarLevel) {
          // The bar drains 0.02 per second. The texture offset is (1 - level) * 0.5, so a full bar
          // gives 0 and an empty bar gives 0.5.
          itsBarLevel = Mathf.Max((itsBarLevel - (2e-2f / 1) * Time.deltaTime), 0);
          var _position = Mathf.Clamp01((1 - itsBarLevel)) * 0.5f;
          var _offset = itsBarMaterial.mainTextureOffset;
          _offset.x = _position;
          itsBarMaterial.mainTextureOffset = _offset;
        }
        break;
    }
  }
  private IEnumerator PlayerTestSwquence () {
    foreach(var _button in itsButtons) {
      _button.ButtonReset();
    }
    // The player's distance is checked only once every 5 seconds.
    while((CameraViewController.itsViewPoint - itsTransform.position).magnitude > PLAYER_RANGE) {
      yield return new WaitForSeconds(5);
    }
    itsPhase = PHASE_COUNTER;
    StartCoroutine(ButtonMoveSequence());
  }
  private IEnumerator ButtonMoveSequence () {
    int _active_button;
    // Reset...
    itsBarLevel = 0;
    var _position = default(Vector2);
    _position = itsBarMaterial.mainTextureOffset;
    _position.x = 0.5f;
    itsBarMaterial.mainTextureOffset = _position;
    while(true) {
      yield return new WaitForSeconds(2e-1f);
      _active_button = UnityEngine.Random.Range(0, (BUTTONS - 1 /* Excepting 'Switch' Button */));
      itsButtons[_active_button].ButtonStart(true);
      itsPhase = PHASE_COUNTER_TRIGGERED;
      // Waits until ButtonTrigger moves the phase back to PHASE_COUNTER.
      while(itsPhase == PHASE_COUNTER_TRIGGERED) {
        yield return null;
      }
      yield return new WaitForSeconds(1e-1f);
      itsButtons[_active_button].ButtonReset();
      // A full bar switches on, and an empty bar gives up. Any level in between goes round the
      // loop again with a new button.
      if(1 <= itsBarLevel) {
        // OK
        itsPhase = PHASE_SWITCH_ON1;
        StartCoroutine(ButtonHoldSequence());
        break;
      } else {
        if(itsBarLevel == 0) {
          // FAILED
          itsPhase = PHASE_READY;
          break;
        }
      }
    }
  }
  /// <summary>
  /// Keeps the host up until any button press ends PHASE_SWITCH_ON2 through ButtonTrigger. It then
  /// lowers the host and resets the buttons and the game.
  /// </summary>
  private IEnumerator ButtonHoldSequence () {
    foreach(var _button in itsButtons) {
      _button.ButtonStart(false);
    }
    itsPhase = PHASE_SWITCH_ON2;
    itsHostObject.SendMessage("GoUp");
    while(itsPhase == PHASE_SWITCH_ON2) {
      yield return null;
    }
    itsHostObject.SendMessage("GoDown");
    yield return new WaitForSeconds(1e-1f);
    foreach(var _button in itsButtons) {
      _button.ButtonReset();
    }
    yield return new WaitForSeconds(1e-1f);
    itsPhase = PHASE_READY;
  }
  /// <summary>
  /// Used when a saved on state is restored. The buttons are placed at the top at once, and no GoUp
  /// is sent.
  /// </summary>
  private IEnumerator ButtonHoldSequenceHalf () {
    foreach(var _button in itsButtons) {
      _button.ButtonHold();
    }
    itsPhase = PHASE_SWITCH_ON2;
    while(itsPhase == PHASE_SWITCH_ON2) {
      yield return null;
    }
    itsHostObject.SendMessage("GoDown");
    yield return new WaitForSeconds(1e-1f);
    foreach(var _button in itsButtons) {
      _button.ButtonReset();
    }
    yield return new WaitForSeconds(1e-1f);
    itsPhase = PHASE_READY;
  }
  public void ButtonTrigger (float theRemainTime) {
    switch(itsPhase) {
      case PHASE_COUNTER_TRIGGERED:
        // Each trigger adds a tenth of the remaining fraction. A click at 0.6 adds 0.06, and an
        // unclicked button adds nothing.
        itsBarLevel += (theRemainTime * (1e-1f * 1));
        var _position = Mathf.Clamp01((1 - itsBarLevel)) * 0.5f;
        var _offset = itsBarMaterial.mainTextureOffset;
        _offset.x = _position;
        itsBarMaterial.mainTextureOffset = _offset;
        itsPhase = PHASE_COUNTER;
        break;
      case PHASE_SWITCH_ON2:
        itsBarLevel = 0;
        _position = (1 * 0.5f);
        _offset = itsBarMaterial.mainTextureOffset;
        _offset.x = _position;
        itsBarMaterial.mainTextureOffset = _offset;
        itsPhase = PHASE_SWITCH_ON_END;
        break;
    }
  }
  public bool GetStatus () {
    // True only while the switch is on and waiting for a button press.
    return itsPhase == PHASE_SWITCH_ON2;
  }
  public void SetStatus (bool theValue) {
    if(theValue) {
      if(itsPhase != PHASE_SWITCH_ON2) {
        // Any running sequence is stopped, and the bar is set to full, before the panel jumps
        // straight into the on state.
        StopAllCoroutines();
        itsBarLevel = 1;
        var _position = default(Vector2);
        _position = itsBarMaterial.mainTextureOffset;
        _position.x = (1 * 0);
        itsBarMaterial.mainTextureOffset = _position;
        itsPhase = PHASE_SWITCH_ON1;
        StartCoroutine(ButtonHoldSequenceHalf());
      }
    } else {
      // A switch still waiting for the player is left as is; any other phase stops its sequence,
      // returns to ready and begins a new attempt.
      if(itsPhase != PHASE_SEQUENCE) {
        StopAllCoroutines();
        itsBarLevel = 0;
        var _position = (1 * 0.5f);
        var _offset = itsBarMaterial.mainTextureOffset;
        _offset.x = _position;
        itsBarMaterial.mainTextureOffset = _offset;
        itsPhase = PHASE_READY;
      }
    }
  }
}
