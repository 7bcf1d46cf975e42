/*
 * Builds small rigs of gondola, pointer and lighthouse parts under the example field and drives
 * them through the engine, checking positions, angles, materials and saved status. Each class's
 * constructor puts the objects, wires their controller fields to one another and runs the engine,
 * so every Fact starts from the same scene and time. The Facts act through Engine.Mouse,
 * Engine.Trigger, Stand and Tell, and step time with Engine.Run, Engine.Frame or RunUntil, in the
 * order their asserts depend on. The lighthouse Fact records status, resets the engine and calls
 * Build again on a new scene, so Build must work on a fresh scene.
 */
using UnityEngine;
using Xunit;

public class GondolaTests : EngineTest {
  /// <summary>
  /// Button objects in panel order, kept for Pressed and Engine.Mouse; index 0 is the one the
  /// trigger presses and index 2 the one the Facts click.
  /// </summary>
  readonly GameObject[] itsButtons = new GameObject[3];
  readonly Transform itsGuide, itsShaft;
  readonly GameObject itsTrigger;

  public GondolaTests() {
    // With the car at -14, the guide's starting 14 gives world height 0, and its 20 gives a rider
    // the height 6 the Facts check: -14 + 20 = 6.
    GameObject myCar = Put(itsScene.itsField, "Gondola", 30, -14);
    GondolaController myGondola = myCar.AddComponent<GondolaController>();
    myGondola.itsPlayerTransform = Player;
    itsGuide = Put(myCar, "GondolaGuide").transform;
    itsShaft = Put(itsGuide.gameObject, "GondolaShaft").transform;
    // The panel rides on the shaft, so it turns and rises with the car; its three buttons sit 0.1
    // apart along x.
    GondolaSwController myPanel = Put(itsShaft.gameObject, "GondolaSw", 0, 1.6f, 0.2f).AddComponent<GondolaSwController>();
    myPanel.itsGondola = myGondola;
    myPanel.itsButtons = new GondolaSwButtonController[3];
    for (int i = 0; i < 3; i++) {
      myPanel.itsButtons[i] = Add<GondolaSwButtonController>(myPanel.gameObject, "GondolaSwButton" + i, 0.1f * i);
      itsButtons[i] = myPanel.itsButtons[i].gameObject;
    }
    GondolaTrigger myTrigger = Add<GondolaTrigger>(itsScene.itsField, "GondolaTrigger", 30, 0, 5);
    myTrigger.itsGondola = myGondola;
    itsTrigger = myTrigger.gameObject;
    // The player starts 5 from the trigger, and every Fact begins 1.5 s into the run.
    Stand(30, 0);
    Engine.Run(1.5f);
  }
  Transform Player { get { return itsScene.itsPlayer.transform; } }
  void Enter() { Engine.Trigger(itsTrigger, "OnTriggerEnter", itsScene.itsPlayer.GetComponent<CharacterController>()); }
  /// <summary>
  /// Depth of a button along its local z: 0 when up and 0.03 when held in, as the Facts assert.
  /// </summary>
  float Pressed(int theButton) { return itsButtons[theButton].transform.localPosition.z; }

  [Fact]
  public void Gondola() {
    // At the start the guide sits at 14 and button 1 is already in, 0.03 deep.
    Assert.Equal(14, itsGuide.localPosition.y);
    Assert.Equal(0.03f, Pressed(1), 4);
    Engine.Mouse(itsButtons[2], "OnMouseDown");
    Engine.Run(1);
    // One second after the click the player is parented to the shaft, which is turning while the
    // guide has not yet moved, so the turn comes before the climb.
    Assert.Same(itsShaft, Player.parent);
    Assert.InRange(itsShaft.localEulerAngles.y, 40, 70);
    Assert.Equal(14, itsGuide.localPosition.y);
    // The climb ends at 20 within 6 s; within 3.5 s more the player is unparented and the shaft
    // turned back to 0, leaving the player at the same height.
    Assert.True(RunUntil(() => itsGuide.localPosition.y == 20, 6));
    Assert.Equal(6, Player.position.y, 3);
    Assert.True(RunUntil(() => Player.parent == null, 3.5f));
    Assert.Equal(0, itsShaft.localEulerAngles.y);
    Assert.Equal(6, Player.position.y, 3);
  }

  [Fact]
  public void GondolaRefusesFarPressesPressesDuringAMoveAndDisarmedTriggersAndGoesQuicklyWhenTriggered() {
    // From one unit farther back the click on button 2 is refused, and after FieldDeadend an entry
    // is ignored, so neither the button nor the guide moves.
    Stand(30, 1);
    Engine.Mouse(itsButtons[2], "OnMouseDown");
    Tell("FieldDeadend");
    Enter();
    Engine.Run(1);
    Assert.Equal(0, Pressed(2));
    Assert.Equal(14, itsGuide.localPosition.y);
    // PlayerMoved arms the trigger again, and the next entry presses button 0 at once.
    Tell("PlayerMoved");
    Enter();
    Assert.Equal(0.03f, Pressed(0), 4);
    Stand(30, 0);
    // A click on button 2 during that move is ignored; the move reaches 0 within 2.9 s without
    // carrying the player, and 3.5 s later the guide is still at 0.
    Engine.Mouse(itsButtons[2], "OnMouseDown");
    Assert.True(RunUntil(() => itsGuide.localPosition.y == 0, 2.9f));
    Assert.Null(Player.parent);
    Engine.Run(3.5f);
    Assert.Equal(0, Pressed(2));
    Assert.Equal(0, itsGuide.localPosition.y);
  }
}

public class LighthouseAndPointerTests : EngineTest {
  /// <summary>The pointer's starting yaw in tenths of a degree: one Spin from there stops near 0.</summary>
  const int theStartYaw = 2763;
  /// <summary>
  /// A material only these Facts own, so Assert.Same on the ring shows whether the pointer swapped
  /// to it.
  /// </summary>
  readonly Material itsAimLook = new Material();
  Renderer itsRing;
  Transform itsPointer, itsBeam;
  GameObject itsKnob, itsSwitch;

  public LighthouseAndPointerTests() { Build(itsScene); }

  void Build(ExampleScene theScene) {
    GameObject myField = theScene.itsField;
    itsKnob = Put(Put(myField, "PointerSwBase", 60, 1.6f, 51), "PointerSw");
    itsKnob.AddComponent<Collider>();
    GameObject myPointer = Put(myField, "Pointer", 60, 0, 55);
    itsPointer = myPointer.transform;
    // Pointer status under entry key 21 starts at the yaw in tenths of a degree and 0; the switch
    // below uses key 22 starting at 180.
    Saved(myPointer, 21, theStartYaw, 0);
    PointerController myAim = myPointer.AddComponent<PointerController>();
    myAim.itsSwitch = itsKnob.AddComponent<PointerSwController>();
    myAim.itsRingRenderer = itsRing = Put(myPointer, "PointerRing").AddComponent<Renderer>();
    myAim.itsAltMaterial = itsAimLook;

    GameObject myHouse = Put(myField, "Lighthouse", 60, 0, 200);
    itsBeam = Put(myHouse, "LighthouseBeam", 0, 30).transform;
    Put(itsBeam.gameObject, "LighthouseSpotlight").AddComponent<Light>().enabled = false;
    Put(itsBeam.gameObject, "LighthouseBeam0").AddComponent<LineRenderer>().enabled = false;
    GameObject myFlare = Put(itsBeam.gameObject, "LighthouseFlareLink");
    myFlare.AddComponent<LighthouseFlareController>();
    Put(myFlare, "LighthouseFlare").AddComponent<Renderer>().enabled = false;
    LighthouseController myLight = myHouse.AddComponent<LighthouseController>();
    myLight.itsPointerController = myAim;

    // The switch is half a unit past the pointer knob, both near the player placed at z 50.
    itsSwitch = Put(myField, "LighthouseSw", 60, 1.6f, 51.5f);
    itsSwitch.AddComponent<Collider>();
    itsSwitch.AddComponent<Renderer>();
    Saved(itsSwitch, 22, 180);
    itsSwitch.AddComponent<LighthouseSwController>().itsLighthouseController = myLight;
    theScene.itsPlayer.transform.position = new Vector3(60, 0, 50);
    // The Facts count their waits from here, so the switch's 20 s wake-up comes about 19 s after
    // the constructor.
    Engine.Frame();
    Engine.Run(1);
  }
  /// <summary>
  /// The params array becomes the initial table as it is, so each call site lists the values the
  /// manager starts from.
  /// </summary>
  static void Saved(GameObject theObject, int theKey, params int[] theInitial) {
    FieldStatusManager myStatus = theObject.AddComponent<FieldStatusManager>();
    myStatus.itsEntryKey = theKey;
    myStatus.itsInitialTable = theInitial;
  }
  /// <summary>
  /// Holds the knob down 1 s, releases it and waits 2 s, so each spin has finished before the next
  /// step.
  /// </summary>
  void Spin() {
    Engine.Mouse(itsKnob, "OnMouseDown");
    Engine.Run(1);
    Engine.Mouse(itsKnob, "OnMouseUp");
    Engine.Run(2);
  }
  void Drag(float theSeconds) {
    // One drag per engine step for the given time, rounded to whole frames: Drag(5.9f) sends
    // round(5.9 / Engine.step) drags.
    for (int i = Mathf.RoundToInt(theSeconds / Engine.step); 0 < i; i--) {
      Engine.Mouse(itsSwitch, "OnMouseDrag");
      Engine.Frame();
    }
  }
  /// <summary>
  /// Build adds only LighthouseBeam0 under the beam, so Lit reading true shows that a
  /// LighthouseBeam1 has appeared there and both are enabled.
  /// </summary>
  bool Lit { get { return itsBeam.Find("LighthouseBeam0").renderer.enabled && itsBeam.Find("LighthouseBeam1").renderer.enabled; } }

  [Fact]
  public void LighthouseAndPointer() {
    // One spin aims the ring; 17.5 s later the switch is awake, the 5.9 s drag turns it from 180
    // to 0, the beam lights, and 6 s on its yaw is about 50.7.
    Spin();
    Assert.Same(itsAimLook, itsRing.material);
    Engine.Run(17.5f);
    Drag(5.9f);
    Engine.Run(1);
    Assert.True(Lit);
    Assert.Equal(0, itsSwitch.transform.localEulerAngles.z);
    Engine.Run(6);
    Assert.InRange(itsBeam.localEulerAngles.y, 50.6f, 50.76f);
    // After RecordStatus and Engine.Reset, a new scene built with the same keys restores the aimed
    // ring, the lit beam at nearly the same yaw and the switch at 0.
    Tell("RecordStatus");
    Engine.Reset();
    Build(ExampleScene.Build());
    Assert.Same(itsAimLook, itsRing.material);
    Assert.True(Lit);
    Assert.InRange(itsBeam.localEulerAngles.y, 50.74f, 50.76f);
    Assert.Equal(0, itsSwitch.transform.localEulerAngles.z);
  }

  [Fact]
  public void LighthouseSwitchWakesAfter20SecondsOnlyNearAndTurningItAwayDarkens() {
    // About 19 s have run when this drag starts, so it ends before the wake-up and the switch
    // stays at 180.
    Engine.Run(18);
    Drag(1);
    Assert.Equal(180, itsSwitch.transform.localEulerAngles.z);
    Engine.Run(1);
    Drag(5.9f);
    Engine.Run(1);
    Assert.True(Lit);
    // One more second of dragging turns the switch away: beam and spotlight go dark and the record
    // under B000022 reads 0,330.
    Drag(1);
    Engine.Frame();
    Assert.False(Lit);
    Assert.False(itsBeam.Find("LighthouseSpotlight").GetComponent<Light>().enabled);
    Tell("RecordStatus");
    Assert.Equal("0,330", PlayerPrefs.GetString("B000022", ""));
    // About 21.5 from the switch, its collider is disabled within 10 s.
    Stand(60, 30);
    Assert.True(RunUntil(() => !itsSwitch.GetComponent<Collider>().enabled, 10));
  }

  [Fact]
  public void PointerTakesClicksFromNearBehindAndAimsOnlyNearZeroForThreeMinutes() {
    // Spins from z 52 and from z 48 leave the pointer at its starting 276.3 degrees.
    foreach (float myZ in new[] { 52f, 48f }) {
      Stand(60, myZ);
      Spin();
    }
    Assert.Equal(276.3f, itsPointer.localEulerAngles.y, 2);
    // From z 50 the ring keeps the aimed material for 178.5 s and loses it by 180 s; a spin after
    // that does not bring it back.
    Stand(60, 50);
    Spin();
    Assert.Same(itsAimLook, itsRing.material);
    Engine.Run(178.5f);
    Assert.Same(itsAimLook, itsRing.material);
    Engine.Run(1.5f);
    Assert.NotSame(itsAimLook, itsRing.material);
    Spin();
    Assert.NotSame(itsAimLook, itsRing.material);
  }
}
