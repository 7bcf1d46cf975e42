using UnityEngine;

/// <summary>
/// The scene as the engine would load it: the player with its camera, the water plane, and the
/// field's root with one saved mechanism, a Gb6 switch and its door. Pictures, sounds and styles
/// are blank placeholders.
/// </summary>
public class ExampleScene {
  public GameObject itsPlayer;
  public GameObject itsCamera;
  public GameObject itsWaterPlane;
  public GameObject itsField;
  public GameObject itsRecordPoint;
  public GameObject itsSwitch;
  public GameObject itsDoor;
  public GameObject itsGameMenu;

  public static ExampleScene Build() {
    ExampleScene myScene = new ExampleScene();
    myScene.itsGameMenu = new GameObject("GameMenu");
    GameMenuManager myMenu = myScene.itsGameMenu.AddComponent<GameMenuManager>();
    myMenu.itsMenuButtonStyle = new GUIStyle();
    myMenu.itsMenuBackPicture = new Texture2D(1, 1);
    myScene.itsGameMenu.AddComponent<ScreenManagerGui>();
    Engine.Prefab(myScene.itsGameMenu);

    myScene.itsWaterPlane = new GameObject("WaterPlane");
    myScene.itsWaterPlane.AddComponent<WaterPlaneMotor>();
    Child(myScene.itsWaterPlane, "Daylight Simple Water N", Vector3.zero).AddComponent<Renderer>();
    Child(myScene.itsWaterPlane, "Daylight Simple Water R", Vector3.zero).AddComponent<Renderer>();

    myScene.itsPlayer = new GameObject("Player");
    myScene.itsPlayer.tag = "Player";
    myScene.itsPlayer.AddComponent<CharacterController>();
    myScene.itsPlayer.AddComponent<AudioSource>();
    GamePlayerController myPlayer = myScene.itsPlayer.AddComponent<GamePlayerController>();
    myPlayer.itsGameMenu = myScene.itsGameMenu;
    myPlayer.itsMaxSpeed = 4;
    myPlayer.itsMaxRotation = 90;
    myPlayer.itsPlayerNameStyle = new GUIStyle();
    myPlayer.itsPlayerStatus0Picture = new Texture2D(1, 1);
    myPlayer.itsPlayerStatus1Picture = new Texture2D(1, 1);
    myPlayer.itsPlayerStatus2Picture = new Texture2D(1, 1);
    myPlayer.itsPlayerStatus3Picture = new Texture2D(1, 1);
    myPlayer.itsVigorBasePicture = new Texture2D(1, 1);
    myPlayer.itsVigorLevelPicture = new Texture2D(1, 1);
    myPlayer.itsVigorAlartSoundClip = new AudioClip();
    myPlayer.itsVigorAlartSoundLevel = 1;
    myPlayer.itsVigorOutSoundClip = new AudioClip();
    myPlayer.itsVigorOutSoundLevel = 1;
    OperationGuideManager myGuide = myScene.itsPlayer.AddComponent<OperationGuideManager>();
    myGuide.itsGuidePicture = new Texture2D(1, 1);
    myGuide.itsGuideStyle = new GUIStyle();
    myGuide.itsButtonStyle = new GUIStyle();
    myScene.itsPlayer.AddComponent<ScreenManagerGui>();

    myScene.itsCamera = Child(myScene.itsPlayer, "Main Camera", new Vector3(0, 1.6f, 0));
    myScene.itsCamera.tag = "MainCamera";
    myScene.itsCamera.AddComponent<Camera>();
    CameraViewController myView = myScene.itsCamera.AddComponent<CameraViewController>();
    myView.itsWaterPlane = myScene.itsWaterPlane.transform;
    myView.itsCompassBasePicture = new Texture2D(1, 1);
    myView.itsCompassNorthPicture = new Texture2D(1, 1);
    myView.itsCompassAltitudePicture = new Texture2D(1, 1);
    myView.itsCompassAltitudeOutPicture = new Texture2D(1, 1);
    myScene.itsCamera.AddComponent<ScreenManagerCamera>();
    myScene.itsCamera.AddComponent<ScreenManagerGui>();
    Child(myScene.itsCamera, "WaterMaskPlane", Vector3.zero).AddComponent<Renderer>();
    Child(myScene.itsCamera, "ViewMaskPlane", Vector3.zero).AddComponent<Renderer>();

    myScene.itsField = new GameObject("Field");
    myScene.itsRecordPoint = Child(myScene.itsField, "RecordPoint1", new Vector3(20, 0, 0));
    RespawnController myRespawn = myScene.itsField.AddComponent<RespawnController>();
    myRespawn.itsPlayerTransform = myScene.itsPlayer.transform;
    myRespawn.itsOccurrencePoints = new Transform[] { myScene.itsRecordPoint.transform };
    myScene.itsField.AddComponent<ScreenManager>();
    PlayerMessageManager myMessages = myScene.itsField.AddComponent<PlayerMessageManager>();
    myMessages.itsMessageBasePicture = new Texture2D(1, 1);
    myMessages.itsMessageStyle = new GUIStyle();
    myScene.itsField.AddComponent<ScreenManagerGui>();

    myScene.itsDoor = Child(myScene.itsField, "GateGb6", new Vector3(0, 0, 3));
    myScene.itsDoor.AddComponent<Collider>();
    myScene.itsDoor.AddComponent<GateGb6Controller>();
    Child(myScene.itsDoor, "GateGb6CloseR", Vector3.zero).AddComponent<Renderer>();
    Child(myScene.itsDoor, "GateGb6CloseL", Vector3.zero).AddComponent<Renderer>();
    GameObject myTrigger = Child(myScene.itsDoor, "TriggerSphere", Vector3.zero);
    myTrigger.AddComponent<Collider>();
    myTrigger.AddComponent<GateGb6Trigger>().itsOwner = myScene.itsDoor.GetComponent<GateGb6Controller>();
    // The switch moves along its local y when pressed, so it stands on a base.
    myScene.itsSwitch = Child(Child(myScene.itsField, "GateGb6SwBase", new Vector3(0, 1.2f, 1)), "GateGb6Sw", Vector3.zero);
    myScene.itsSwitch.AddComponent<Collider>();
    FieldStatusManager myStatus = myScene.itsSwitch.AddComponent<FieldStatusManager>();
    myStatus.itsEntryKey = 1;
    myStatus.itsInitialTable = new int[] { 0 };
    myScene.itsSwitch.AddComponent<GateGb6SwButtonController>().itsGateControllers = new GateGb6Controller[] { myScene.itsDoor.GetComponent<GateGb6Controller>() };
    return myScene;
  }

  /// <summary>A new object under the parent, at that local position.</summary>
  public static GameObject Child(GameObject theParent, string theName, Vector3 theLocalPosition) {
    GameObject myChild = new GameObject(theName);
    myChild.transform.parent = theParent.transform;
    myChild.transform.localPosition = theLocalPosition;
    return myChild;
  }
}
