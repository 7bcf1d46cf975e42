/*
 * Builds a power station, a chandelier and two switch panels of eleven buttons each under the
 * example field, and checks how the panels, pole, beam and chandelier respond to one another.
 * Panel 0 belongs to the station and panel 1 to the chandelier; Press clicks all of a panel's
 * buttons in one frame, and SwitchOn repeats that until each listed panel's last button rises. The
 * Facts read the pole height, chandelier height, each panel's gauge and whether both beam lines
 * are on. Two Facts record status, reset the engine and Build again to check what is restored.
 */
using UnityEngine;
using Xunit;

public class PowerStationTests : EngineTest {
  /// <summary>
  /// The scene Build last used; Panel puts its objects in this scene's field, so Build sets it
  /// first.
  /// </summary>
  ExampleScene itsWorld;
  GameObject itsPole, itsHead, itsChandelier;
  /// <summary>
  /// Per panel, eleven buttons from x -0.5 to 0.5 in steps of 0.1.
  /// </summary>
  readonly PowerStationSwButtonController[][] itsButtons = new PowerStationSwButtonController[2][];
  readonly Renderer[] itsBars = new Renderer[2];

  public PowerStationTests() { Build(itsScene); }

  /// <summary>
  /// The station under the field: host with pole, head and bases, the chandelier with its terminal,
  /// the host panel at (0, 1.6, 5) and the terminal panel at (2, 1.6, 5); the player stands between.
  /// </summary>
  void Build(ExampleScene theScene) {
    itsWorld = theScene;
    GameObject myField = theScene.itsField;
    GameObject myHost = ExampleScene.Child(myField, "PowerStation", new Vector3(0, 0, 20));
    itsPole = ExampleScene.Child(myHost, "PowerStationPoleUp", Vector3.zero);
    itsHead = ExampleScene.Child(itsPole, "PowerStationHead", Vector3.up);
    ExampleScene.Child(myHost, "PowerStationBaseUp", Vector3.zero);
    ExampleScene.Child(myHost, "PowerStationBaseDn", Vector3.zero);
    itsChandelier = ExampleScene.Child(myField, "Chandelier", new Vector3(0, 2, 40));
    itsChandelier.AddComponent<ChandelierMotor>();
    GameObject myTerminal = ExampleScene.Child(itsChandelier, "PowerStationTerminal", Vector3.zero);
    myTerminal.AddComponent<PowerStationTerminalProbe>().itsHostObject = itsChandelier;
    ChandelierController myChandelier = itsChandelier.AddComponent<ChandelierController>();
    myChandelier.itsTerminalProbe = myTerminal.GetComponent<PowerStationTerminalProbe>();
    PowerStationBeamController myBeam = itsHead.AddComponent<PowerStationBeamController>();
    myBeam.itsHostObject = myHost;
    myBeam.itsTerminal = myTerminal.transform;
    myBeam.itsBeamPoints = new[] { ExampleScene.Child(myField, "BeamPoint", new Vector3(0, 12, 30)).transform };
    ExampleScene.Child(itsHead, "PowerStationBeam0", Vector3.zero).AddComponent<LineRenderer>().enabled = false;
    myHost.AddComponent<PowerStationController>();
    // The station's status under entry key 22 starts as two zeros; a rebuilt scene reads what
    // RecordStatus stored under that key.
    FieldStatusManager myStatus = myHost.AddComponent<FieldStatusManager>();
    myStatus.itsEntryKey = 22;
    myStatus.itsInitialTable = new int[] { 0, 0 };
    PowerStationStatusManager myManager = myHost.AddComponent<PowerStationStatusManager>();
    myManager.itsTerminalController = myChandelier;
    // Index 0 is the station's panel at x 0, index 1 the chandelier's at x 2.
    myManager.itsSwitch = new[] { Panel(0, myHost), Panel(1, itsChandelier) };
    // At x 1 the player is one unit from each panel.
    theScene.itsPlayer.transform.position = new Vector3(1, 0, 5);
  }

  PowerStationSwController Panel(int theIndex, GameObject theHost) {
    GameObject myPanel = ExampleScene.Child(itsWorld.itsField, "PowerStationSw", new Vector3(2 * theIndex, 1.6f, 5));
    itsBars[theIndex] = ExampleScene.Child(myPanel, "PowerStationSwBar", Vector3.zero).AddComponent<Renderer>();
    itsButtons[theIndex] = new PowerStationSwButtonController[11];
    for (int i = 0; i < 11; i++) {
      GameObject myButton = ExampleScene.Child(myPanel, "PowerStationSwButton" + i, new Vector3(0.1f * i - 0.5f, 0, 0));
      myButton.AddComponent<Collider>();
      itsButtons[theIndex][i] = myButton.AddComponent<PowerStationSwButtonController>();
    }
    PowerStationSwController mySwitch = myPanel.AddComponent<PowerStationSwController>();
    mySwitch.itsHostObject = theHost;
    mySwitch.itsButtons = itsButtons[theIndex];
    return mySwitch;
  }

  float Pole { get { return itsPole.transform.localPosition.y; } }
  float Height { get { return itsChandelier.transform.position.y; } }
  /// <summary>
  /// The bar's texture offset along x: 0.5 after the start with the player near, near 0 once
  /// switched on, 0 with the player away.
  /// </summary>
  float Gauge(int thePanel) { return itsBars[thePanel].material.mainTextureOffset.x; }
  /// <summary>
  /// Build adds only PowerStationBeam0 under the head, so Beam reading true shows that a
  /// PowerStationBeam1 has appeared there and both lines are enabled.
  /// </summary>
  bool Beam {
    get { return itsHead.transform.Find("PowerStationBeam0").GetComponent<LineRenderer>().enabled
        && itsHead.transform.Find("PowerStationBeam1").GetComponent<LineRenderer>().enabled; }
  }
  void Press(int thePanel) {
    // All eleven buttons are clicked with no frame run between them.
    foreach (PowerStationSwButtonController myButton in itsButtons[thePanel]) Engine.Mouse(myButton.gameObject, "OnMouseDown");
  }
  /// <summary>Clicks every button of each panel every frame until its last button rises (switched on).</summary>
  void SwitchOn(params int[] thePanels) {
    Assert.True(RunUntil(() => {
      // Below -0.032 a last button is still down and its panel is pressed again this frame; the
      // check passes only when every listed panel is up at once.
      bool myOn = true;
      foreach (int myPanel in thePanels)
        if (itsButtons[myPanel][10].transform.localPosition.y < -0.032f) { myOn = false; Press(myPanel); }
      return myOn;
    }, 30));
  }

  [Fact]
  public void PowerStationAndChandelier() {
    // Both panels on: the pole rises from -10 to 0 within 10.5 s, the beam follows within 0.1 s,
    // and the chandelier climbs from 2 to 10 within 8 s.
    Engine.Run(1.5f);
    Assert.Equal(0.5f, Gauge(0));
    SwitchOn(0, 1);
    Assert.InRange(Gauge(0), 0, 0.01f);
    Assert.True(RunUntil(() => Pole == 0, 10.5f));
    Assert.True(RunUntil(() => Beam, 0.1f));
    Assert.True(RunUntil(() => Height == 10, 8));
    // Recorded status goes into a new scene: 0.1 s after Build the pole, chandelier and beam are
    // already on.
    itsScene.itsField.BroadcastMessage("RecordStatus");

    Engine.Reset();
    Build(ExampleScene.Build());
    Engine.Run(0.1f);
    Assert.True(Pole == 0 && Height == 10 && Beam);
    // Pressing the chandelier's panel alone drops the beam and the chandelier while the pole stays
    // up.
    Press(1);
    Assert.True(RunUntil(() => !Beam, 0.2f));
    Assert.True(RunUntil(() => Height == 2, 10));
    Assert.Equal(0, Pole);
  }

  [Fact]
  public void PowerStationPanelWaitsForANearPlayerAndCountsOnlyNearPresses() {
    // About 8.2 from the panel its gauge stays 0; at the origin it reaches 0.5, but 600 frames of
    // presses there leave the pole at -10.
    itsWorld.itsPlayer.transform.position = new Vector3(0, 0, -3);
    Engine.Run(2);
    Assert.Equal(0, Gauge(0));
    itsWorld.itsPlayer.transform.position = new Vector3(0, 0, 0);
    for (int i = 0; i < 600; i++) { Press(0); Engine.Frame(); }
    Assert.Equal(0.5f, Gauge(0));
    Assert.Equal(-10, Pole);
  }

  [Fact]
  public void PowerStationBeamWaitsForThePoleAndStopsWhenTheHostEnds() {
    Engine.Run(1.5f);
    // The chandelier's panel alone starts nothing: no beam, chandelier at 2, pole at -10.
    SwitchOn(1);
    Engine.Run(1);
    Assert.True(!Beam && Height == 2 && Pole == -10);
    // Once the station is on, the beam waits for the pole to finish its climb, some time after 9.5
    // s, and only then does the chandelier rise.
    SwitchOn(0);
    Engine.Run(9.5f);
    Assert.True(Pole < 0 && !Beam);
    Assert.True(RunUntil(() => Pole == 0, 1));
    Assert.True(RunUntil(() => Beam, 0.2f));
    Assert.True(RunUntil(() => Height == 10, 10));
    // Turning the station off ends the beam first, then the chandelier comes down and the pole
    // returns to -10.
    Press(0);
    Assert.True(RunUntil(() => !Beam, 0.2f));
    Assert.True(RunUntil(() => Height == 2, 8));
    Assert.True(RunUntil(() => Pole == -10, 10.5f));
  }

  [Fact]
  public void PowerStationPoleTurnsBackWhenTheSwitchTurnsWhileItMoves() {
    Engine.Run(1.5f);
    // Switched off 1 s into its climb the pole is back at -10 within 2 s; switched on it reaches
    // 0, and switched off and on again it still ends at 0.
    SwitchOn(0);
    Engine.Run(1);
    Press(0);
    Assert.True(RunUntil(() => Pole == -10, 2));
    SwitchOn(0);
    Assert.True(RunUntil(() => Pole == 0, 10.5f));
    Press(0);
    Engine.Run(1);
    SwitchOn(0);
    Assert.True(RunUntil(() => Pole == 0, 10.5f));
  }

  [Fact]
  public void PowerStationRestoredOffWhileCountingLightsOneButtonAtATime() {
    // The player starts near both panels, so they are counting when the field is restored.
    Engine.Frame();
    // For 3 s panel 0 is pressed every frame, and at no frame may more than one of its buttons be
    // above -0.033; RunUntil returning false means that never happened.
    Assert.False(RunUntil(() => {
      Press(0);
      return System.Array.FindAll(itsButtons[0], b => b.transform.localPosition.y > -0.033f).Length > 1;
    }, 3));
  }

  [Fact]
  public void PowerStationRestoresATerminalWithoutItsHostDown() {
    // Only the chandelier's panel is on when recorded; the rebuilt scene shows its last button up
    // at 0 but no beam, the chandelier at 2 and the pole at -10.
    Engine.Run(1.5f);
    SwitchOn(1);
    Engine.Run(0.5f);
    itsScene.itsField.BroadcastMessage("RecordStatus");
    Engine.Reset();
    Build(ExampleScene.Build());
    Engine.Run(0.5f);
    Assert.Equal(0, itsButtons[1][10].transform.localPosition.y);
    Assert.True(!Beam && Height == 2 && Pole == -10);
  }
}
