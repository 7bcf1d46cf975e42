/*
 * Tests for gates, fences and a panel-driven fountain. Each test builds a small rig of named
 * children under the example field, attaches the controllers and steps the engine in timed runs.
 * Most constructors run 1.5 s, so start-up is over before a test begins. Movement is read back
 * from the local positions and Euler angles of named parts. Saved state goes through
 * FieldStatusManager entries or UserPrefsManager tables that survive Engine.Reset. Input is
 * simulated with mouse presses, trigger entries, Stand placements and broadcast messages such as
 * RecordStatus and PlayerMoved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FenceGb6Tests : EngineTest {
  readonly Transform itsBody;
  readonly GameObject itsTrigger;

  public FenceGb6Tests() {
    GameObject myFence = Put(itsScene.itsField, "FenceGb6", 10);
    itsBody = Put(Put(myFence, "FenceGb6Guide"), "FenceGb6Body").transform;
    // The trigger is wired through itsOwner to the controller on the fence root.
    FenceGb6Trigger myTrigger = Add<FenceGb6Trigger>(myFence, "FenceGb6Trigger");
    myTrigger.itsOwner = myFence.AddComponent<FenceGb6Controller>();
    itsTrigger = myTrigger.gameObject;
    Engine.Run(1.5f);
    // Each test starts with the player 2 from the fence at x 10.
    Stand(8, 0);
  }
  /// <summary>
  /// Height of the fence body: 0 when raised and -0.98 when fully lowered, according to the
  /// asserts.
  /// </summary>
  float Y { get { return itsBody.localPosition.y; } }
  void Enter(GameObject theOther) { Engine.Trigger(itsTrigger, "OnTriggerEnter", theOther.GetComponent<Collider>()); }

  [Fact]
  public void FenceGb6() {
    // Entering lowers the body to -0.98 within 2.1 s, and it holds there while the player stays at
    // x 8. At x 15 it starts rising gradually, first still below -0.9, and it is back at 0 within
    // another 1.1 s.
    Enter(itsScene.itsPlayer);
    Engine.Run(2.1f);
    Assert.Equal(-0.98f, Y, 4);
    Engine.Run(3);
    Assert.Equal(-0.98f, Y, 4);
    Stand(15, 0);
    Assert.True(RunUntil(() => Y > -0.98f, 1.1f));
    Assert.True(Y < -0.9f);
    Assert.True(RunUntil(() => Y == 0, 1.1f));
  }

  [Fact]
  public void FenceGb6IgnoresOthersAndReentriesAndJumpsUpForAFarPlayer() {
    // A crate's collider does not start the fence. A second player entry 1 s into lowering does
    // not restart it, so 1.5 s in the body is between -0.8 and -0.7.
    GameObject myCrate = Put(itsScene.itsField, "Crate");
    myCrate.AddComponent<Collider>();
    Enter(myCrate);
    Engine.Run(1);
    Assert.Equal(0, Y);
    Enter(itsScene.itsPlayer);
    Engine.Run(1);
    Enter(itsScene.itsPlayer);
    Engine.Run(0.5f);
    Assert.InRange(Y, -0.8f, -0.7f);
    Engine.Run(1);
    // From x 30, the first change away from -0.98 is a jump straight to 0 rather than a gradual
    // rise.
    Stand(30, 0);
    Assert.True(RunUntil(() => Y > -0.98f, 1.1f));
    Assert.Equal(0, Y);
  }
}

public class TerracePanelTests : EngineTest {
  readonly ParticleEmitter[] itsJets = new ParticleEmitter[7];
  readonly GameObject[] itsKnobs = new GameObject[7];
  readonly GameObject itsButton;
  readonly Transform itsGate;
  /// <summary>
  /// Mirrors which of the seven knobs the test has turned, one bit per knob index.
  /// </summary>
  int itsPattern;

  public TerracePanelTests() {
    GameObject myPanel = Put(itsScene.itsField, "TerraceSw", 0, 0, 20);
    TerraceSwController mySw = Add<TerraceSwController>(Put(myPanel, "TerraceSwBase"), "TerraceSwButton");
    itsButton = mySw.gameObject;
    mySw.itsFountainController = Put(itsScene.itsField, "Fountain", 0, 0, 30).AddComponent<FountainController>();
    for (int i = 0; i < 7; i++) {
      // The knobs sit 0.1 apart at height 1.3 on the panel at z 20. Knob i is registered with the
      // switch by index and paired with jet i of the fountain.
      TerraceSwTrigger myKnob = Add<TerraceSwTrigger>(myPanel, "Knob" + i, i * 0.1f, 1.3f);
      myKnob.itsOwner = mySw;
      myKnob.itsIndex = i;
      itsKnobs[i] = myKnob.gameObject;
      mySw.itsKnobTransform[i] = myKnob.transform;
      mySw.itsFountainController.itsEmitter[i] = itsJets[i] = Put(mySw.itsFountainController.gameObject, "Jet" + i).AddComponent<ParticleEmitter>();
    }
    itsGate = Put(itsScene.itsField, "TerraceGate", 0, 0, 25).transform;
    Put(itsGate.gameObject, "TerraceFenceOp");
    mySw.itsGateController = itsGate.gameObject.AddComponent<TerraceGateController>();
    Engine.Run(1.5f);
    // The player stands 1 in front of the panel, a spot the clicks are accepted from.
    Stand(0, 19);
  }
  /// <summary>
  /// Which jets are emitting, by index.
  /// </summary>
  bool[] Jets { get { return itsJets.Select(j => j.emit).ToArray(); } }

  /// <summary>Turns the knobs to the pattern, presses the button and waits for the fountain.</summary>
  void Fire(int thePattern) {
    // Only knobs whose bit differs between the new and the current pattern are clicked. Worked
    // case: going from 62 (0111110) to 38 (0100110), 62 ^ 38 = 24, so only knobs 3 and 4 are
    // clicked.
    for (int i = 0; i < 7; i++) if (((thePattern ^ itsPattern) >> i & 1) != 0) Engine.Mouse(itsKnobs[i], "OnMouseDown");
    itsPattern = thePattern;
    // There are 0.6 s for the knobs before the button press, and the fountain is checked 0.3 s
    // after it.
    Engine.Run(0.6f);
    Engine.Mouse(itsButton, "OnMouseDown");
    Engine.Run(0.3f);
  }

  [Fact]
  public void TerracePanel() {
    // 62 sets bits 1 to 5, so exactly jets 1 to 5 emit; 5 s later no jet emits.
    Fire(62);
    Assert.Equal(new[] { false, true, true, true, true, true, false }, Jets);
    Engine.Run(5);
    Assert.DoesNotContain(true, Jets);
    Engine.Run(3.5f);
    // The run 62, 38, 112, 53, with pauses between patterns, lowers the gate to -1000 within 1.5 s
    // of the last press. Standing at z 70 brings it back to 0 with yaw 12.5.
    foreach (int myPattern in new[] { 38, 112 }) {
      Fire(myPattern);
      Engine.Run(8.5f);
    }
    Fire(53);
    Assert.True(RunUntil(() => itsGate.localPosition.y == -1000, 1.5f));
    Stand(0, 70);
    Assert.True(RunUntil(() => itsGate.localPosition.y == 0 && itsGate.localEulerAngles.y == 12.5f, 2));
  }

  [Fact]
  public void TerracePanelTakesClicksFromNearBehindOnlyAndRestartsTheKeyOnAWrongPattern() {
    // Clicks from 0.4 or 1.8 in front of the panel at z 20 are ignored, unlike clicks from 1 in
    // front.
    foreach (float myZ in new[] { 19.6f, 18.2f }) {
      Stand(0, myZ);
      Fire(62);
      Assert.DoesNotContain(true, Jets);
    }
    Stand(0, 19);
    // Every pattern still fires jets, but the wrong 7 inside the run restarts the key, so the gate
    // stays at 0.
    foreach (int myPattern in new[] { 62, 38, 7, 112, 53 }) {
      Fire(myPattern);
      Assert.Contains(true, Jets);
      Engine.Run(8.5f);
    }
    Assert.Equal(0, itsGate.localPosition.y);
  }

  [Fact]
  public void TerracePanelMoveEndsTheHoldOfThePressBefore() {
    Fire(62);
    Engine.Run(1);
    // PlayerMoved arrives 1 s into the first press's hold. The test then counts all knobs as at
    // zero, so Fire(38) clicks knobs 1, 2 and 5. The button is expected at 0.01 seven seconds
    // after the second press.
    Tell("PlayerMoved");
    itsPattern = 0;
    Fire(38);
    Engine.Run(7);
    Assert.Equal(0.01f, itsButton.transform.localPosition.z);
  }
}

public class GateB2Tests : EngineTest {
  readonly GateB2Controller itsGate;
  readonly Transform itsFence;

  public GateB2Tests() {
    // The gate root sits at (40, 3) with the fence under GateB2Cl. The constructor runs no
    // start-up time, so each test steps the engine itself.
    GameObject myGate = Put(itsScene.itsField, "GateB2", 40, 3);
    itsFence = Put(Put(myGate, "GateB2Cl"), "GateB2Fence").transform;
    itsGate = myGate.AddComponent<GateB2Controller>();
  }
  float GateY { get { return itsGate.transform.localPosition.y; } }
  float FenceY { get { return itsFence.localPosition.y; } }

  [Fact]
  public void GateB2() {
    // 0.5 s after OpenGate the fence is about half way down while the gate is still at 0. Once
    // RefPhase reports 2, the gate is at -1000 and the fence at -0.85. CloseGate puts the gate
    // back to 0 at once, and the fence reaches 0 by phase 0.
    Engine.Run(0.1f);
    Assert.Equal(0, GateY);
    itsGate.OpenGate();
    Engine.Run(0.5f);
    Assert.InRange(FenceY, -0.6f, -0.4f);
    Assert.Equal(0, GateY);
    Assert.True(RunUntil(() => itsGate.RefPhase() == 2, 0.5f));
    Assert.Equal(-1000, GateY);
    Assert.Equal(-0.85f, FenceY, 4);
    itsGate.CloseGate();
    Assert.Equal(0, GateY);
    Assert.True(RunUntil(() => itsGate.RefPhase() == 0, 1));
    Assert.Equal(0, FenceY);

    // One frame lets the initiator fill table A100001 with 210 distinct entries. Padded to seven
    // digits, each holds three or four 1s.
    GateB2SwInitiator myStates = Put(itsScene.itsField, "GateB2Sw").AddComponent<GateB2SwInitiator>();
    Engine.Frame();
    int[] myTable = UserPrefsManager.GetIntTable("A100001");
    Assert.Equal(210, myTable.Distinct().Count());
    Assert.All(myTable, s => Assert.InRange(s.ToString("D7").Count(c => c == '1'), 3, 4));
    // 5000 draws, each with its digits joined back into an int, are expected to hit exactly the
    // set of table entries.
    int[] myDrawn = Enumerable.Range(0, 5000).Select(i => int.Parse(string.Concat(myStates.GetInitialState()))).Distinct().ToArray();
    Assert.Equal(myTable.OrderBy(s => s), myDrawn.OrderBy(s => s));
  }

  [Fact]
  public void GateB2SnapsIgnoresAnEarlyCloseAndKeepsOnlyAFullStateTable() {
    Engine.Frame();
    // A close asked 0.2 s into opening is ignored, since 0.2 s later the fence is still going down
    // near -0.4. The immediate calls snap the fence and the phase, and OpenGateImmediate overrides
    // a close already running.
    itsGate.OpenGate();
    Engine.Run(0.2f);
    itsGate.CloseGate();
    Engine.Run(0.2f);
    Assert.InRange(FenceY, -0.45f, -0.35f);
    itsGate.CloseGateImmediate();
    Assert.Equal(0, FenceY);
    Assert.Equal(0, itsGate.RefPhase());
    itsGate.OpenGateImmediate();
    itsGate.CloseGate();
    Engine.Run(0.2f);
    itsGate.OpenGateImmediate();
    Engine.Run(0.2f);
    Assert.Equal(-0.85f, FenceY);
    Assert.Equal(-1000, GateY);

    // A two-entry table is replaced by a full 210-entry one. A 210-entry table is kept unchanged
    // even though most entries are 0, and the state drawn from it here is the digits of 1111222.
    UserPrefsManager.SetIntTable("A100001", new[] { 1111222, 1112222 });
    Put(itsScene.itsField, "GateB2SwA").AddComponent<GateB2SwInitiator>();
    Engine.Frame();
    Assert.Equal(210, UserPrefsManager.GetIntTable("A100001").Length);
    int[] myKept = new int[210];
    myKept[0] = 1111222;
    UserPrefsManager.SetIntTable("A100001", myKept);
    GateB2SwInitiator myStates = Put(itsScene.itsField, "GateB2SwB").AddComponent<GateB2SwInitiator>();
    Engine.Frame();
    Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 2 }, myStates.GetInitialState());
    Assert.Equal(myKept, UserPrefsManager.GetIntTable("A100001"));
  }
}

public class GateGb3RingPuzzleTests : EngineTest {
  /// <summary>
  /// The lamps are compared with these materials by reference; the asserts name them by index 0 to
  /// 2.
  /// </summary>
  readonly Material[] itsLooks = { new Material(), new Material(), new Material() };
  readonly GameObject[] itsButtons = new GameObject[3];
  readonly Transform[] itsRings = new Transform[3];
  readonly Renderer[] itsLamps = new Renderer[3];
  /// <summary>
  /// Reassigned by each Build, so they point into the latest rebuilt scene.
  /// </summary>
  Transform itsDoor1, itsDoor2;

  public GateGb3RingPuzzleTests() { Build(itsScene); }

  /// <summary>
  /// Rebuilds the puzzle into a given scene so that state restored after Engine.Reset can be
  /// checked. Entry key 3 pairs with the stored table B000003 used in the second test.
  /// </summary>
  void Build(ExampleScene theScene) {
    GameObject myGate = Put(theScene.itsField, "GateGb3", -20);
    itsDoor1 = Put(myGate, "GateGb3Door1").transform;
    itsDoor2 = Put(myGate, "GateGb3Door2", 2).transform;
    GameObject myPanel = Put(theScene.itsField, "GateGb3Sw", -10);
    FieldStatusManager myStatus = myPanel.AddComponent<FieldStatusManager>();
    myStatus.itsEntryKey = 3;
    // Three zeroed initial status values for the panel.
    myStatus.itsInitialTable = new int[3];
    GateGb3SwController mySw = myPanel.AddComponent<GateGb3SwController>();
    mySw.itsGateController = myGate.AddComponent<GateGb3Controller>();
    mySw.itsPointMaterial = itsLooks;
    mySw.itsRings = new GateGb3SwControllerR[3];
    mySw.itsButtons = new GateGb3SwControllerB[3];
    mySw.itsPointRenderers = itsLamps;
    for (int i = 0; i < 3; i++) {
      mySw.itsRings[i] = Put(myPanel, "Ring" + i, 0, 1 + i).AddComponent<GateGb3SwControllerR>();
      mySw.itsRings[i].itsRingIndex = i;
      itsRings[i] = mySw.itsRings[i].transform;
      itsLamps[i] = Put(myPanel, "Lamp" + i, 0, 1 + i, 1).AddComponent<Renderer>();
      // The buttons stand at x 1 beside the rings, 0.2 apart in height.
      mySw.itsButtons[i] = Add<GateGb3SwControllerB>(myPanel, "Button" + i, 1, 1.4f + 0.2f * i);
      mySw.itsButtons[i].itsButtonIndex = i;
      itsButtons[i] = mySw.itsButtons[i].gameObject;
    }
    // The player stands at the panel's x of -10. The frame and the 1.5 s run finish start-up
    // before any press.
    theScene.itsPlayer.transform.position = new Vector3(-10, 0, 0);
    Engine.Frame();
    Engine.Run(1.5f);
  }
  /// <summary>
  /// Yaws are compared to two decimal places.
  /// </summary>
  void AssertRings(params float[] theYaws) {
    for (int i = 0; i < 3; i++) Assert.Equal(theYaws[i], itsRings[i].localEulerAngles.y, 2);
  }
  void AssertLamps(params int[] theLooks) {
    // Assert.Same requires the very material instance, not an equal copy.
    for (int i = 0; i < 3; i++) Assert.Same(itsLooks[theLooks[i]], itsLamps[i].material);
  }

  [Fact]
  public void GateGb3RingPuzzle() {
    // At the start door 1 is at 0, door 2 is lowered at -1, and all lamps show look 2. Pressing
    // button 0 sets the lamps to 0, 0, 2, raises door 2 to 0 and leaves the rings at 0, 306 and
    // 270.
    Assert.Equal(0, itsDoor1.localPosition.y);
    Assert.Equal(-1, itsDoor2.localPosition.y);
    AssertLamps(2, 2, 2);
    Engine.Mouse(itsButtons[0], "OnMouseDown");
    Engine.Frame();
    AssertLamps(0, 0, 2);
    Assert.True(RunUntil(() => itsDoor2.localPosition.y > -1, 1.2f));
    Assert.True(RunUntil(() => itsDoor2.localPosition.y == 0, 1.1f));
    Assert.Equal(0, itsDoor1.localPosition.y);
    AssertRings(0, 306, 270);
    // After a record, a reset and a rebuild, the rings, lamps and door 2 come back without the
    // turn being replayed.
    Tell("RecordStatus");
    Engine.Reset();
    Build(ExampleScene.Build());
    AssertRings(0, 306, 270);
    AssertLamps(0, 0, 2);
    Assert.Equal(0, itsDoor2.localPosition.y);
  }

  [Fact]
  public void GateGb3RefusesPressesFromThePlusXSideOrWhileTurningAndOpensDoor1AtHalfTurn() {
    // From x -8, on the plus side of the panel at -10, the press is ignored and every ring stays
    // at 270.
    Stand(-8, 0);
    Engine.Mouse(itsButtons[1], "OnMouseDown");
    Engine.Run(1.5f);
    AssertRings(270, 270, 270);
    Stand(-10, 0);
    Engine.Mouse(itsButtons[0], "OnMouseDown");
    Engine.Run(0.5f);
    // Button 2, pressed 0.5 s into button 0's turn, turns no ring and does not stay pushed in.
    Engine.Mouse(itsButtons[2], "OnMouseDown");
    Engine.Run(2);
    AssertRings(0, 306, 270);
    Assert.Equal(0, itsButtons[2].transform.localPosition.z);

    // With these stored values the rebuilt panel shows look 1 on every lamp, with door 1 at -1 and
    // door 2 at 0.
    UserPrefsManager.SetIntTable("B000003", new[] { 0, 4, 5, 6 });
    Engine.Reset();
    Build(ExampleScene.Build());
    AssertLamps(1, 1, 1);
    Assert.Equal(-1, itsDoor1.localPosition.y);
    Assert.Equal(0, itsDoor2.localPosition.y);
  }

  [Fact]
  public void GateGb3RevertEndsAPressInProgressAndLetsItsButtonUp() {
    Engine.Mouse(itsButtons[0], "OnMouseDown");
    Engine.Run(0.3f);
    // EnterPlayer 0.3 s into button 0's press ends that press, so button 2 is accepted. The rings
    // end at 270, 306 and 330, and button 0 is back at 0.
    RespawnController.EnterPlayer();
    Engine.Mouse(itsButtons[2], "OnMouseDown");
    Engine.Run(2.5f);
    AssertRings(270, 306, 330);
    Assert.Equal(0, itsButtons[0].transform.localPosition.z);
    // Reverted while the press winds down, its end must not free the panel for a third press.
    Engine.Mouse(itsButtons[0], "OnMouseDown");
    Engine.Run(1.2f);
    Assert.True(RunUntil(() => itsButtons[0].transform.localPosition.z == 0, 0.3f));
    // This second revert comes as button 0 returns to 0. After the presses of button 2 and then
    // button 1, the final yaws must match those of the first round.
    RespawnController.EnterPlayer();
    Engine.Mouse(itsButtons[2], "OnMouseDown");
    Engine.Run(0.15f);
    Engine.Mouse(itsButtons[1], "OnMouseDown");
    Engine.Run(2);
    AssertRings(270, 306, 330);
  }
}

public class GateGb6Tests : EngineTest {
  /// <summary>
  /// Uses the scene's own door and switch; the 1.5 s run lets start-up finish.
  /// </summary>
  public GateGb6Tests() { Engine.Run(1.5f); }

  /// <summary>
  /// Locked means the door's collider, the renderers of both closed halves and the trigger sphere's
  /// collider are all enabled; unlocked means all four are off.
  /// </summary>
  static void AssertLocked(ExampleScene theScene, bool theLocked) {
    Transform myDoor = theScene.itsDoor.transform;
    Assert.Equal(theLocked, myDoor.GetComponent<Collider>().enabled);
    Assert.Equal(theLocked, myDoor.Find("GateGb6CloseR").renderer.enabled);
    Assert.Equal(theLocked, myDoor.Find("GateGb6CloseL").renderer.enabled);
    Assert.Equal(theLocked, myDoor.Find("TriggerSphere").collider.enabled);
  }

  void Touch(GameObject theOther) {
    // Sends OnTriggerEnter to the door's TriggerSphere as if the other object's collider touched
    // it.
    Engine.Trigger(itsScene.itsDoor.transform.Find("TriggerSphere").gameObject, "OnTriggerEnter", theOther.GetComponent<Collider>());
  }

  [Fact]
  public void GateGb6() {
    Transform myHalf = itsScene.itsDoor.transform.Find("GateGb6CloseR");
    // The touch slides the right half to x 0.3 to 0.5 within 0.3 s, and 3 s later the halves are
    // hidden and the door's collider is off. From (0, -3) the halves show again within 0.3 s, and
    // the collider returns within 0.6 s more.
    Touch(itsScene.itsPlayer);
    Engine.Run(0.3f);
    Assert.InRange(myHalf.localPosition.x, 0.3f, 0.5f);
    Engine.Run(3);
    Assert.False(myHalf.renderer.enabled);
    Assert.False(itsScene.itsDoor.GetComponent<Collider>().enabled);
    Stand(0, -3);
    Assert.True(RunUntil(() => myHalf.renderer.enabled, 0.3f));
    Assert.True(RunUntil(() => itsScene.itsDoor.GetComponent<Collider>().enabled, 0.6f));
    Assert.Equal(0, myHalf.localPosition.x);
    Stand(0, 0);
    // A switch press from the origin unlocks the door and records "0,2". After the reset, the
    // rebuilt door is unlocked and the switch is lowered within 0.06 s.
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.4f);
    AssertLocked(itsScene, false);
    Tell("RecordStatus");
    Assert.Equal("0,2", PlayerPrefs.GetString("B000001", ""));
    Engine.Reset();
    ExampleScene myScene = ExampleScene.Build();
    Engine.Run(0.06f);
    AssertLocked(myScene, false);
    Assert.Equal(-0.068f, myScene.itsSwitch.transform.localPosition.y, 4);
  }

  [Fact]
  public void GateGb6TakesNearClicksRelocksAndOpensOnlyForThePlayer() {
    // From (0, -2) the press is ignored. From the origin, two presses unlock and then relock,
    // which records "0,0".
    Stand(0, -2);
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.4f);
    AssertLocked(itsScene, true);
    Stand(0, 0);
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.4f);
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.4f);
    AssertLocked(itsScene, true);
    Tell("RecordStatus");
    Assert.Equal("0,0", PlayerPrefs.GetString("B000001", ""));

    // A crate's touch leaves the half closed at x 0.
    GameObject myCrate = Put(itsScene.itsField, "Crate");
    myCrate.AddComponent<Collider>();
    Touch(myCrate);
    Engine.Run(0.3f);
    Assert.Equal(0, itsScene.itsDoor.transform.Find("GateGb6CloseR").localPosition.x);

    // Unlocked while open for the player, the door stays open once they leave.
    Touch(itsScene.itsPlayer);
    Engine.Run(1);
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.4f);
    Stand(0, -10);
    Engine.Run(1);
    AssertLocked(itsScene, false);
  }
}
