/*
 * Drives the player character. A phase machine in Update turns control on and off, moves the
 * CharacterController from input, and keeps a vigor level whose exhaustion reverts the player
 * through RespawnController. ReleaseMove and HoldMove are the outside entry points that change
 * phase. OnControllerColliderHit supplies the contact normal that Update reads for ground
 * handling. Damage and refresh requests are only flagged here and are applied later in Update.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GamePlayerController : MonoBehaviour {
  public GameObject itsGameMenu;
  public float itsMaxSpeed;
  public float itsMaxRotation;
  public GUIStyle itsPlayerNameStyle;
  public Texture2D itsPlayerStatus0Picture;
  public Texture2D itsPlayerStatus1Picture;
  public Texture2D itsPlayerStatus2Picture;
  public Texture2D itsPlayerStatus3Picture;
  public Texture2D itsVigorBasePicture;
  public Texture2D itsVigorLevelPicture;
  public AudioClip itsVigorAlartSoundClip;
  public float itsVigorAlartSoundLevel;
  public AudioClip itsVigorOutSoundClip;
  public float itsVigorOutSoundLevel;
  /// <summary>
  /// This field is static, so every reader shares the value set by the last instance to wake.
  /// </summary>
  public static float itsWalkSpeed;
  private Transform itsTransform;
  private CharacterController itsCharacterController;
  private OperationGuideManager itsOperationGuideManager;
  private CameraViewController itsCameraViewController;
  private AudioSource itsAudio;
  private string itsPlayerName;
  /// <summary>
  /// The level ranges from 0 to 1. Vigor phase 0 is normal, phase 1 is the warning band below 0.1,
  /// and phase 2 is exhausted.
  /// </summary>
  private float itsVigorLevel;
  private int itsVigorPhase;
  private bool itsDamageFlag;
  private ControllerColliderHit itsHitInfo;
  private float itsJumpLimit;
  private float itsLastSpeedR;
  private bool itsRefreshMode;
  private float itsGroundTime;
  /// <summary>
  /// 2 means grounded this frame, 1 means the ground was left within the last 0.17 s, and 0 means
  /// airborne for longer.
  /// </summary>
  private int itsGroundStatus;
  private Vector3 itsStartPosition;
  private Quaternion itsStartRotation;
  /// <summary>
  /// 0 halted, 1 entering control, 2 under control, 3 leaving control, 4 and 5 holding with
  /// recovery, 6 resuming from a hold.
  /// </summary>
  private int itsPhase;
  private Matrix4x4 itsGuiMatrix;
  public void Awake() {
    itsTransform = transform;
    itsCharacterController = GetComponent<CharacterController>();
    itsOperationGuideManager = GetComponent<OperationGuideManager>();
    itsCameraViewController = Camera.main.GetComponent<CameraViewController>();
    itsAudio = audio;
    itsPlayerName = UserPrefsManager.GetStringEntry("EntryName", "nameless");
    itsVigorLevel = 0;
    itsVigorPhase = 2;
    itsDamageFlag = false;
    itsHitInfo = null;
    itsJumpLimit = 0;
    itsLastSpeedR = 0;
    itsRefreshMode = false;
    itsGroundTime = 0;
    itsGroundStatus = 0;
    itsStartPosition = itsTransform.position;
    itsStartRotation = itsTransform.rotation;
    itsPhase = 0;
    itsWalkSpeed = itsMaxSpeed;
  }
  public IEnumerator Start() {
    itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1.0f, 0.0f);
    // Entry waits one frame, so it runs after the scene's first round of Start and Update calls.
    yield return null;
    RespawnController.EnterPlayer();
  }
  public void Update() {
    Vector3 myHitNormal;
    Vector3 mySideNormal;
    Vector3 myLocalNormal;
    if (itsCharacterController.isGrounded) {
      // OnControllerColliderHit fills itsHitInfo during the previous Move, and it is cleared
      // below, so each grounded frame reads the latest contact.
      myHitNormal = itsHitInfo.normal;
      // Removing the vertical part leaves the slope's horizontal push, which is 0 on flat ground
      // and near 1 against a wall.
      mySideNormal = myHitNormal - Vector3.up * myHitNormal.y;
      myLocalNormal = itsTransform.InverseTransformDirection(mySideNormal);
      itsGroundTime = Time.time;
      itsGroundStatus = 2;
    } else {
      myHitNormal = Vector3.zero;
      mySideNormal = Vector3.zero;
      myLocalNormal = Vector3.zero;
      switch (itsGroundStatus) {
      case 1:
        if (itsGroundTime + 0.17f < Time.time) itsGroundStatus = 0;
        break;
      case 2:
        itsGroundStatus = 1;
        break;
      }
    }
    itsHitInfo = null;
    switch (itsPhase) {
    case 1:
      Input.ResetInputAxes();
      itsLastSpeedR = 0;
      itsCharacterController.Move(Vector3.zero);
      itsCameraViewController.ViewEnable();
      itsOperationGuideManager.GuideEnable();
      itsPhase = 2;
      itsGroundTime = 0;
      break;
    case 2:
      // The menu opens only when Void is not pressed in the same frame.
      if (Input.GetButtonDown("Break") && !Input.GetButtonDown("Void")) Instantiate(itsGameMenu);
      float myWaterDepth = CameraViewController.itsWaterDepth;
      // While the jump window is open, the body rises 0.5 units per second and both input and
      // vigor changes are skipped.
      if (Time.time < itsJumpLimit) itsCharacterController.Move(Vector3.up * 0.5f * Time.deltaTime);
      else {
        // Refresh holds the player still on the ground and regains vigor at 2 per second until the
        // level passes 0.99. While airborne it lowers the player at 0.5 units per second.
        if (itsRefreshMode) {
          if (itsCharacterController.isGrounded) {
            itsCharacterController.Move(Vector3.zero);
            IncreaseVigor(2);
            if (0.99f < itsVigorLevel) itsRefreshMode = false;
          } else itsCharacterController.Move(Vector3.up * -0.5f * Time.deltaTime);
        } else {
          float mySpeedLR;
          float mySpeedFR;
          if (Input.GetButton("Void")) {
            mySpeedLR = 0;
            mySpeedFR = 0;
          } else {
            mySpeedLR = Input.GetAxis("Forward");
            mySpeedFR = Input.GetAxis("Turn");
          }
          float mySpeedL;
          float mySpeedF;
          Vector3 myMove;
          if (itsCharacterController.isGrounded) {
            // A water depth of 1 halves both walking speed and turning speed.
            float myWaterLimit = 1 - myWaterDepth * 0.5f;
            mySpeedL = mySpeedLR * itsMaxSpeed * myWaterLimit;
            mySpeedF = mySpeedFR * itsMaxRotation * myWaterLimit;
            // The turn rate is remembered, so turning continues at the same rate while airborne.
            itsLastSpeedR = mySpeedF;
            // A slope whose horizontal normal exceeds 0.5 pushes the player outward along that
            // normal. The push peaks at 0.75 with 0.251 * 15 ≈ 3.77 and falls to 0.015 at 0.5 or
            // 1.0.
            if (0.5f < mySideNormal.magnitude) myMove = mySideNormal.normalized * (0.251f - Mathf.Abs(mySideNormal.magnitude - 0.75f)) * 15;
            else myMove = Vector3.zero;
          } else {
            mySpeedL = 0;
            mySpeedF = itsLastSpeedR;
            // In the air the current velocity is kept and gravity is added.
            myMove = itsCharacterController.velocity - Vector3.up * 9.8f * Time.deltaTime;
          }
          itsTransform.Rotate(Vector3.up * mySpeedF * Time.deltaTime);
          itsCharacterController.Move((itsTransform.forward * mySpeedL + myMove) * Time.deltaTime);
          // When grounded, walking drains 0.025 per second, or 0.03 while also turning. Standing
          // regains vigor, faster at higher levels. After 0.17 s airborne the drain is 0.05 per
          // second, and grace status 1 does neither.
          if (itsGroundStatus == 2) {
            if (0 < Mathf.Abs(mySpeedLR)) DecreaseVigor(0 < Mathf.Abs(mySpeedFR) ? 0.03f : 0.025f);
            else IncreaseVigor((0 < Mathf.Abs(mySpeedFR) ? 0.015f : 0.03f) * (1 + itsVigorLevel));
          } else if (itsGroundStatus == 0) DecreaseVigor(0.05f);
        }
        // Water deeper than 0.3 adds a proportional drain; for example, depth 1 costs 0.15 per
        // second.
        if (0.3f < myWaterDepth) DecreaseVigor(0.15f * myWaterDepth);
      }
      if (itsDamageFlag) {
        // One damage request costs 0.1 times a single frame's delta, once per flag.
        DecreaseVigor(0.1f);
        itsDamageFlag = false;
      }
      break;
    case 3:
      itsCharacterController.Move(Vector3.zero);
      itsCameraViewController.ViewDisable();
      itsOperationGuideManager.GuideDisable();
      itsPhase = 0;
      break;
    case 4:
      itsCharacterController.Move(Vector3.zero);
      itsPhase = 5;
      break;
    case 5:
      IncreaseVigor(0.02f * (1 + itsVigorLevel)); // 毎秒 2 ポイント
      break;
    case 6:
      Input.ResetInputAxes();
      itsLastSpeedR = 0;
      itsCharacterController.Move(Vector3.zero);
      itsPhase = 2;
      itsGroundTime = 0;
      break;
    }
  }
  private void IncreaseVigor(float theValue) {
    // Nothing is added at full vigor. Leaving phase 1 or 2 requires passing 0.2, which is above
    // the 0.1 warning threshold, so the warning state lasts until the player has recovered well.
    if (itsVigorLevel < 1) {
      itsVigorLevel += theValue * Time.deltaTime;
      if (itsVigorPhase == 0) {
        if (1 < itsVigorLevel) itsVigorLevel = 1;
      } else {
        if (0.2f < itsVigorLevel) {
          itsVigorPhase = 0;
          if (1 < itsVigorLevel) itsVigorLevel = 1;
        } else itsVigorPhase = 1;
      }
    }
  }
  private void DecreaseVigor(float theValue) {
    int myPrevPhase = itsVigorPhase;
    itsVigorLevel -= theValue * Time.deltaTime;
    // For example, dropping from 0.12 to 0.08 plays the warning once. Falling below 0 from phase 0
    // or 1 zeroes the level, plays the out sound and reverts the player, and this happens only
    // once.
    itsVigorPhase = (0.1f <= itsVigorLevel ? 0 : (0 <= itsVigorLevel ? 1 : 2));
    switch (itsVigorPhase) {
    case 0:
      break;
    case 1:
      if (myPrevPhase == 0) itsAudio.PlayOneShot(itsVigorAlartSoundClip, itsVigorAlartSoundLevel);
      break;
    case 2:
      if (myPrevPhase <= 1) {
        itsVigorLevel = 0;
        itsAudio.PlayOneShot(itsVigorOutSoundClip, itsVigorOutSoundLevel);
        RespawnController.RevertPlayer();
      }
      break;
    }
  }
  public void ReleaseMove(bool theJumpMode) {
    switch (itsPhase) {
    case 0:
      // Jump mode opens a 0.1 s lift window for the coming control phase.
      if (theJumpMode) itsJumpLimit = Time.time + 0.1f;
      else itsJumpLimit = 0;
      itsPhase = 1;
      break;
    case 5:
      if (theJumpMode) itsJumpLimit = Time.time + 0.1f;
      else itsJumpLimit = 0;
      itsPhase = 6;
      break;
    }
  }
  public void HoldMove(bool theBlindMode) {
    switch (itsPhase) {
    case 2:
      // Blind mode leads to phase 3, which disables the view and the guide. Otherwise phase 4
      // holds the player still and then recovers vigor.
      itsPhase = (theBlindMode ? 3 : 4);
      break;
    case 5:
      // During a hold, only blind mode changes the phase.
      if (theBlindMode) itsPhase = 3;
      break;
    }
  }
  public void OnControllerColliderHit(ControllerColliderHit theHitInfo) {
    itsHitInfo = theHitInfo;
  }
  public void OnGUI() {
    // The HUD is drawn only under control (phase 2) or in phases 4 to 6.
    if (itsPhase == 2 || 4 <= itsPhase) {
      useGUILayout = false;
      GUI.matrix = itsGuiMatrix;
      if (itsPhase == 2) {
        if (itsRefreshMode) GUI.DrawTexture(new Rect(472, 576, 16, 16), itsPlayerStatus3Picture, ScaleMode.ScaleToFit);
        else if (0 < itsGroundStatus) GUI.DrawTexture(new Rect(472, 576, 16, 16), itsPlayerStatus2Picture, ScaleMode.ScaleToFit);
        else GUI.DrawTexture(new Rect(472, 576, 16, 16), itsPlayerStatus1Picture, ScaleMode.ScaleToFit);
      } else GUI.DrawTexture(new Rect(472, 576, 16, 16), itsPlayerStatus0Picture, ScaleMode.ScaleToFit);
      GUI.Label(new Rect(10, 5, 220, 16), itsPlayerName, itsPlayerNameStyle);
      GUI.DrawTexture(new Rect(32, 504, 64, 64), itsVigorBasePicture, ScaleMode.ScaleToFit);
      // The needle turns with vigor: a level of 0 gives -50 degrees and a level of 1 gives 50
      // degrees.
      GUI.matrix = ScreenManager.GetGuiMatrix(new Vector2(0.06666f, 0.91333f), 0.5f, itsVigorLevel * 100 - 50);
      GUI.DrawTexture(new Rect(-16, -64, 32, 80), itsVigorLevelPicture, ScaleMode.ScaleToFit);
    }
  }
  public void GoStartPoint() {
    itsTransform.position = itsStartPosition;
    itsTransform.rotation = itsStartRotation;
    // A 0.2 s upward move window follows the reset.
    itsJumpLimit = Time.time + 0.2f;
  }
  public void RefreshVigor(bool theImmediateMode) {
    if (theImmediateMode) {
      // Immediate mode jumps the level near full and clears the warning state, and refresh then
      // tops it up.
      itsVigorLevel = 0.98f;
      itsVigorPhase = 0;
    }
    itsRefreshMode = true;
  }
  public void AddDamage() {
    itsDamageFlag = true;
  }
  public void ChangeGuiMatrix(Matrix4x4 theGuiMatrix) {
    itsGuiMatrix = theGuiMatrix;
  }
}
