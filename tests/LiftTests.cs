/*
 * Tests for things that move the player: a warp link and paired warp zones, a dome lift ridden
 * from a wall button, a bascule bridge with its shadow, and a two-sided elevator. Each class
 * builds its rig with ExampleScene.Child under the example field and wires the controllers' fields
 * to those objects and to the player's transform. It then drives the engine with timed runs,
 * single frames, mouse presses and trigger messages. Placard renderers from PlayerMoverTest show
 * whether a move sent PlayerMoved, because a hidden placard shows again. The asserts read
 * positions, scales, angles, renderer and collider flags, and RefPhase values.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Base for the player-moving tests. itsPlayer reads the scene player's transform again on each
/// use.
/// </summary>
public abstract class PlayerMoverTest : EngineTest {
  protected Transform itsPlayer { get { return itsScene.itsPlayer.transform; } }

  /// <summary>A placard's plane, which hides 10-11 s after the start when the view is over 25 away.</summary>
  protected Renderer Placard(Vector3 thePosition) {
    // Only the plane's renderer is returned; the controller sits on the placard root.
    GameObject myPlacard = ExampleScene.Child(itsScene.itsField, "Placard", thePosition);
    myPlacard.AddComponent<PlacardController>();
    return ExampleScene.Child(myPlacard, "PlacardPlane", Vector3.zero).AddComponent<Renderer>();
  }
}

public class WarpTests : PlayerMoverTest {
  [Fact]
  public void Warps() {
    // The placard 100 away has hidden by 12 s, and the zone 20 away has not shown.
    Renderer myPlane = Placard(new Vector3(0, 0, 100));
    GameObject myLink = Link();
    Transform myZone = Zones(new Vector3(0, 1, 20));
    Engine.Run(12);
    Assert.False(myPlane.enabled || Shown(myZone));
    // The link moves the player at once by its warp direction (0, 0, 12), and the placard shows
    // again.
    Engine.Trigger(myLink, "OnTriggerEnter", itsScene.itsPlayer.GetComponent<CharacterController>());
    Assert.Equal(new Vector3(0, 0, 12), itsPlayer.position);
    Assert.True(myPlane.enabled);
    // Now 8 from the zone, the player sees it show within 0.2 s.
    Engine.Run(0.2f);
    Assert.True(Shown(myZone));
    Engine.Run(0.5f);
    // At 0.5 from the zone centre, its x scale is 64 and its side parts turn to 71.9 and 288.1
    // (360 - 71.9), mirror images of each other.
    itsPlayer.position = new Vector3(0, 0, 19.5f);
    Engine.Frame();
    Assert.Equal(64, myZone.localScale.x, 1);
    Assert.Equal(71.9, myZone.Find("WarpFieldR").localEulerAngles.y, 1);
    Assert.Equal(288.1, myZone.Find("WarpFieldL").localEulerAngles.y, 1);
    // The placard hides again at its next check; the warp's PlayerMoved shows it.
    Assert.True(RunUntil(() => !myPlane.enabled, 16));
    // Stepping onto the zone point sends the player to the linked zone at (200, 1, 0) and shows
    // the placard.
    itsPlayer.position = new Vector3(0, 0, 20);
    Engine.Frame();
    Assert.Equal(new Vector3(200, 1, 0), itsPlayer.position);
    Assert.True(myPlane.enabled);
  }

  [Fact]
  public void ZoneShowsAfterItsWaitWithinTenAndHidesUnscaledBeyond() {
    // A zone 5 away is hidden at 9.8 s and shown by 10.2 s. Nearer, it scales up; 11 away it hides
    // with its scale back to one.
    Transform myZone = Zones(new Vector3(0, 1, 5));
    Engine.Run(9.8f);
    Assert.False(Shown(myZone));
    Engine.Run(0.4f);
    Assert.True(Shown(myZone));
    Engine.Run(0.5f);
    itsPlayer.position = new Vector3(0, 0, 4.5f);
    Engine.Frame();
    Assert.True(1 < myZone.localScale.x);
    itsPlayer.position = new Vector3(0, 0, -6);
    Engine.Frame();
    Assert.False(Shown(myZone));
    Assert.Equal(Vector3.one, myZone.localScale);
  }

  [Fact]
  public void ZoneKeepsASmallOffsetAndLinkTakesOnlyThePlayer() {
    GameObject myLink = Link();
    Zones(new Vector3(0, 0, 20));
    Engine.Run(10.5f);
    // A collider other than the player entering the link moves nobody.
    Engine.Trigger(myLink, "OnTriggerEnter", myLink.GetComponent<Collider>());
    Assert.Equal(Vector3.zero, itsPlayer.position);
    itsPlayer.position = new Vector3(0, 0, 12);
    Engine.Run(0.7f);
    // An x offset of 0.2 from the zone centre still warps, and the offset carries over to (200.2,
    // 0, 0).
    itsPlayer.position = new Vector3(0.2f, 0, 20);
    Engine.Frame();
    Assert.Equal(new Vector3(200.2f, 0, 0), itsPlayer.position);
  }

  /// <summary>
  /// A trigger at the origin that shifts the player by (0, 0, 12).
  /// </summary>
  GameObject Link() {
    GameObject myLink = ExampleScene.Child(itsScene.itsField, "Link", Vector3.zero);
    myLink.AddComponent<Collider>();
    myLink.AddComponent<LinkTrigger>().itsWarpDirection = new Vector3(0, 0, 12);
    return myLink;
  }

  /// <summary>A warp zone at that point linked with one at (200, its y, 0); the first is returned.</summary>
  Transform Zones(Vector3 thePosition) {
    // Each zone's itsWarpLink points at the other, so either zone can send the player across.
    WarpFieldController myZone = Zone(thePosition), myOther = Zone(new Vector3(200, thePosition.y, 0));
    myZone.itsWarpLink = myOther;
    myOther.itsWarpLink = myZone;
    return myZone.transform;
  }

  WarpFieldController Zone(Vector3 thePosition) {
    GameObject myZone = ExampleScene.Child(itsScene.itsField, "WarpField", thePosition);
    // Every zone has centre, left and right part renderers; Shown reads the centre one.
    foreach (string myName in new[] { "WarpFieldC", "WarpFieldL", "WarpFieldR" })
      ExampleScene.Child(myZone, myName, Vector3.zero).AddComponent<Renderer>();
    return myZone.AddComponent<WarpFieldController>();
  }

  static bool Shown(Transform theZone) {
    return theZone.Find("WarpFieldC").GetComponent<Renderer>().enabled;
  }
}

public class DomeLiftTests : PlayerMoverTest {
  readonly GameObject itsButton;
  readonly Transform itsLift;

  public DomeLiftTests() {
    // The lift sits under the dome at the origin. The button hangs under a base at (0, 1.6, 0.8)
    // near the player's start.
    GameObject myDome = ExampleScene.Child(itsScene.itsField, "Dome", Vector3.zero);
    itsLift = ExampleScene.Child(myDome, "Lift", Vector3.zero).transform;
    DomeController myController = myDome.AddComponent<DomeController>();
    myController.itsLiftTransform = itsLift;
    myController.itsPlayerTransform = itsPlayer;
    itsButton = ExampleScene.Child(ExampleScene.Child(itsScene.itsField, "Branch1SwBase", new Vector3(0, 1.6f, 0.8f)), "Branch1Sw", Vector3.zero);
    itsButton.AddComponent<Collider>();
    itsButton.AddComponent<Branch1SwController>().itsDomeController = myController;
  }

  [Fact]
  public void DomeLift() {
    // The placard 10000 away has hidden by 12 s; it shows again only when the ride moves the
    // player.
    Renderer myPlane = Placard(new Vector3(-10000, 0, 0));
    Engine.Run(12);
    Assert.False(myPlane.enabled);
    // The press pushes the button in to z 0.025. 1.7 s in, the lift is between -3.6 and -3.3 with
    // the player 4.1 above it. The player then ends up past x -9999, and the lift climbs back to
    // 0.
    Engine.Mouse(itsButton, "OnMouseDown");
    Engine.Run(0.2f);
    Assert.Equal(0.025, itsButton.transform.localPosition.z, 3);
    Engine.Run(1.5f);
    Assert.InRange(itsLift.localPosition.y, -3.6f, -3.3f);
    Assert.Equal(itsLift.localPosition.y + 4.1, itsPlayer.position.y, 3);
    Assert.True(RunUntil(() => itsPlayer.position.x < -9999, 2));
    Assert.True(myPlane.enabled);
    Assert.True(RunUntil(() => itsLift.localPosition.y == 0, 3));
    Engine.Run(1.5f);
    // Released: walking 10 away from where the ride ended resets the lift.
    Engine.SetAxis("Forward", 1);
    Assert.True(RunUntil(() => itsLift.localPosition.y < -4, 5));
  }

  [Fact]
  public void FieldDeadendStopsTheRideTheLiftResetsTwoAwayAndAWarpCancelsAPress() {
    // FieldDeadend mid-ride freezes the lift and keeps the player at x 0. Moving 3 away resets the
    // lift to -4.1.
    Engine.Run(1.5f);
    Engine.Mouse(itsButton, "OnMouseDown");
    Engine.Run(1.5f);
    itsScene.itsField.BroadcastMessage("FieldDeadend");
    float myStop = itsLift.localPosition.y;
    Engine.Run(4);
    Assert.Equal(myStop, itsLift.localPosition.y);
    Assert.Equal(0, itsPlayer.position.x);
    itsPlayer.position = new Vector3(3, 0, 0);
    Engine.Run(0.1f);
    Assert.Equal(-4.1, itsLift.localPosition.y, 3);
    itsPlayer.position = Vector3.zero;
    Engine.Frame();
    // A teleport right after a press cancels the ride, so the lift stays at -4.1 and the player
    // ends at x 20.
    Engine.Mouse(itsButton, "OnMouseDown");
    Engine.Run(0.2f);
    Assert.Equal(0.025, itsButton.transform.localPosition.z, 3);
    RespawnController.TeleportPlayer(1);
    Engine.Run(4);
    Assert.Equal(-4.1, itsLift.localPosition.y, 3);
    Assert.Equal(20, itsPlayer.position.x);
  }

  [Fact]
  public void ButtonTakesOnlyAPressFromNearItsFace() {
    Engine.Run(1.5f);
    // From behind the base or from its side, a press leaves the button out at z 0.
    foreach (Vector3 myPosition in new[] { new Vector3(0, 0, -0.5f), new Vector3(0.5f, 0, 0.3f) }) {
      itsPlayer.position = myPosition;
      Engine.Frame();
      Engine.Mouse(itsButton, "OnMouseDown");
      Engine.Run(0.3f);
      Assert.Equal(0, itsButton.transform.localPosition.z);
    }
  }
}

public class BridgeBasculeTests : EngineTest {
  readonly Bridge1Controller itsBridge;
  readonly Transform itsAct;
  readonly Renderer itsDown;
  readonly Renderer itsUp;

  public BridgeBasculeTests() {
    // The bridge and its shadow stand at z 10, 10 ahead of the player at the origin.
    GameObject myBridge = ExampleScene.Child(itsScene.itsField, "Bridge1", new Vector3(0, 0, 10));
    itsAct = ExampleScene.Child(myBridge, "Bridge1Act", Vector3.zero).transform;
    itsBridge = myBridge.AddComponent<Bridge1Controller>();
    GameObject myShadow = ExampleScene.Child(itsScene.itsField, "Bridge1Shadow", new Vector3(0, 0, 10));
    itsDown = ExampleScene.Child(myShadow, "Bridge1ShadowDn", Vector3.zero).AddComponent<Renderer>();
    itsUp = ExampleScene.Child(myShadow, "Bridge1ShadowUp", Vector3.zero).AddComponent<Renderer>();
    Bridge1ShadowMotor myMotor = myShadow.AddComponent<Bridge1ShadowMotor>();
    myMotor.itsWaterPlaneTransform = itsScene.itsWaterPlane.transform;
    myMotor.itsBridge1ActTransform = itsAct;
    // One frame passes before StartBascule(false), and 0.2 s later the Up shadow shows.
    Engine.Frame();
    itsBridge.StartBascule(false);
  }

  [Fact]
  public void BridgeBascule() {
    Engine.Run(0.2f);
    Assert.True(itsUp.enabled && !itsDown.enabled);
    // Closing turns the deck from -10° to 0°: it is about half way after 2.4 s and reaches phase 2
    // at 0° within 0.8 s more, and then the Dn shadow shows. Opening reverses this and ends back
    // at -10° in phase 0.
    itsBridge.CloseBascule();
    Engine.Run(2.4f);
    Assert.InRange(Angle(), -5.4f, -5);
    Assert.True(RunUntil(() => itsBridge.RefPhase() == 2, 0.8f));
    Assert.Equal(0, itsAct.localEulerAngles.z);
    Engine.Run(0.2f);
    Assert.True(itsDown.enabled && !itsUp.enabled);
    itsBridge.OpenBascule();
    Engine.Run(1);
    Assert.InRange(Angle(), -5.2f, -4.8f);
    Assert.True(RunUntil(() => itsBridge.RefPhase() == 0, 1.2f));
    Assert.Equal(-10, Angle(), 3);
  }

  [Fact]
  public void RequestWhileMovingIsIgnored() {
    // An open asked 1 s into closing is ignored, so the close completes at phase 2. A close asked
    // 0.5 s into opening is ignored in the same way.
    itsBridge.CloseBascule();
    Engine.Run(1);
    itsBridge.OpenBascule();
    Assert.True(RunUntil(() => itsBridge.RefPhase() == 2, 3));
    itsBridge.OpenBascule();
    Engine.Run(0.5f);
    itsBridge.CloseBascule();
    Assert.True(RunUntil(() => itsBridge.RefPhase() == 0, 2));
    Assert.Equal(-10, Angle(), 3);
  }

  [Fact]
  public void ShadowShowsByDistance() {
    // From 50 away neither shadow shows. From 30 away, after 10.2 s, the Dn plane shows; from 10
    // away the Up plane shows within 1.2 s.
    itsScene.itsPlayer.transform.position = new Vector3(0, 0, -40);
    Engine.Run(0.3f);
    Assert.False(itsDown.enabled || itsUp.enabled);
    itsScene.itsPlayer.transform.position = new Vector3(0, 0, -20);
    Engine.Run(10.2f);
    Assert.True(itsDown.enabled && !itsUp.enabled);
    itsScene.itsPlayer.transform.position = Vector3.zero;
    Engine.Run(1.2f);
    Assert.True(itsUp.enabled && !itsDown.enabled);
  }

  float Angle() {
    // Maps Euler z from 0 to 360 into -180 to 180: for example, 350 becomes -10, so the open deck
    // reads -10.
    float myAngle = itsAct.localEulerAngles.z;
    return 180 < myAngle ? myAngle - 360 : myAngle;
  }
}

public class ElevatorTests : EngineTest {
  readonly GameObject itsSwitch;
  readonly GameObject itsIn;
  readonly GameObject itsOut;
  readonly Transform itsFloor;
  readonly Renderer itsOutFloor;
  readonly Renderer itsRing;
  Transform itsPlayer { get { return itsScene.itsPlayer.transform; } }

  public ElevatorTests() {
    // The in side is at (10, 0, 0) and the out side is 10000 further on x and 6 lower.
    GameObject myIn = ExampleScene.Child(itsScene.itsField, "Elevator", new Vector3(10, 0, 0));
    GameObject myOut = ExampleScene.Child(itsScene.itsField, "ElevatorOut", new Vector3(10010, -6, 0));
    itsIn = Trigger(myIn);
    itsOut = Trigger(myOut);
    itsFloor = ExampleScene.Child(myIn, "ElevatorInFloor", Vector3.zero).transform;
    itsOutFloor = ExampleScene.Child(myOut, "ElevatorOutFloor", Vector3.zero).AddComponent<Renderer>();
    itsRing = ExampleScene.Child(myOut, "ElevatorOutRing", Vector3.zero).AddComponent<Renderer>();
    // The switch is 1 from the in centre at height 1.6.
    itsSwitch = ExampleScene.Child(itsScene.itsField, "ElevatorSw", new Vector3(11, 1.6f, 0));
    itsSwitch.AddComponent<Collider>();
    ElevatorController myElevator = myIn.AddComponent<ElevatorController>();
    myElevator.itsElevatorOut = myOut.transform;
    myElevator.itsSwitch = itsSwitch.AddComponent<GeneralSwitchController>();
    myElevator.itsPlayerTransform = itsPlayer;
    // The player starts on the in side's centre.
    itsPlayer.position = new Vector3(10, 0, 0);
    Engine.Run(1.5f);
  }

  [Fact]
  public void Elevator() {
    // The press turns the ring green (0, 0.6, 0) and enables both trigger spheres. Standing in the
    // in trigger carries the player to the out centre within 7 s, with the out floor shown.
    Engine.Mouse(itsSwitch, "OnMouseDown");
    Assert.Equal(new Color(0, 0.6f, 0), itsRing.material.color);
    Assert.True(itsIn.GetComponent<Collider>().enabled && itsOut.GetComponent<Collider>().enabled);
    Assert.True(Stand(() => itsOutFloor.enabled && 5000 < itsPlayer.position.x, 7));
    // Engine.floorHeight is kept at the level of the side the player is on: -6 here and 0 after
    // the return.
    Engine.floorHeight = -6;
    Assert.True((itsPlayer.position - new Vector3(10010, -6, 0)).magnitude < 0.01f);
    Assert.Equal(-6, itsFloor.localPosition.y);
    // Released: the player walks off the out side's centre, then steps back on.
    Engine.SetAxis("Forward", 1);
    Assert.True(Stand(() => 2.2f < itsPlayer.position.z, 1));
    Engine.SetAxis("Forward", 0);
    itsPlayer.position = new Vector3(10010, -6, 0);
    Assert.True(Stand(() => itsOutFloor.enabled && itsPlayer.position.x < 5000, 7));
    Engine.floorHeight = 0;
    Assert.True((itsPlayer.position - new Vector3(10, 0, 0)).magnitude < 0.01f);
    Assert.Equal(0, itsFloor.localPosition.y);
  }

  [Fact]
  public void SwitchTogglesOnlyFromNear() {
    // From 3 away on z the press is ignored. From the centre, the first press enables the
    // triggers, and the second turns the ring red (1, 0, 0) and disables both.
    itsPlayer.position = new Vector3(10, 0, -3);
    Engine.Frame();
    Engine.Mouse(itsSwitch, "OnMouseDown");
    Assert.False(itsIn.GetComponent<Collider>().enabled);
    itsPlayer.position = new Vector3(10, 0, 0);
    Engine.Frame();
    Engine.Mouse(itsSwitch, "OnMouseDown");
    Assert.True(itsIn.GetComponent<Collider>().enabled);
    Engine.Mouse(itsSwitch, "OnMouseDown");
    Assert.Equal(new Color(1, 0, 0), itsRing.material.color);
    Assert.False(itsIn.GetComponent<Collider>().enabled || itsOut.GetComponent<Collider>().enabled);
  }

  [Fact]
  public void LeavingCancelsARideNotBegunAndRaisesTheFloorAfterOne() {
    // After 0.1 s standing 1 off centre, and again after a short stand back on centre, the out
    // floor stays shown. A full stand then carries the player across, and the in floor is between
    // -3.5 and -2.5 three seconds later and at 0 after 6.5 s.
    Engine.Mouse(itsSwitch, "OnMouseDown");
    itsPlayer.position = new Vector3(10, 0, -1);
    Stand(() => false, 0.1f);
    Assert.True(itsOutFloor.enabled);
    Engine.Run(0.1f);
    itsPlayer.position = new Vector3(10, 0, 0);
    Stand(() => false, 0.02f);
    Assert.True(itsOutFloor.enabled);
    Assert.True(Stand(() => itsOutFloor.enabled && 5000 < itsPlayer.position.x, 7));
    Engine.Run(3);
    Assert.InRange(itsFloor.localPosition.y, -3.5f, -2.5f);
    Engine.Run(3.5f);
    Assert.Equal(0, itsFloor.localPosition.y);
  }

  /// <summary>Frames in which every trigger within 3.5 of the player reports it staying, until the test holds.</summary>
  bool Stand(Func<bool> theTest, float theSeconds) {
    // The loop runs seconds / Engine.step frames, rounded; at a 0.02 s step, 0.1 s would give 5
    // frames. It stops early once the test holds, and the last call reports the result. The 3.5
    // radius picks which trigger gets OnTriggerStay; the two sides are 10000 apart, so they never
    // both get it.
    for (int i = Mathf.RoundToInt(theSeconds / Engine.step); 0 < i && !theTest(); i--) {
      foreach (GameObject myTrigger in new[] { itsIn, itsOut })
        if ((itsPlayer.position - myTrigger.transform.position).magnitude < 3.5f)
          Engine.Trigger(myTrigger, "OnTriggerStay", itsScene.itsPlayer.GetComponent<CharacterController>());
      Engine.Frame();
    }
    return theTest();
  }

  /// <summary>
  /// The trigger's collider starts disabled, and the tests above show a switch press enabling it.
  /// </summary>
  static GameObject Trigger(GameObject theSide) {
    GameObject myTrigger = ExampleScene.Child(theSide, "TriggerSphere", Vector3.zero);
    myTrigger.AddComponent<Collider>().enabled = false;
    myTrigger.AddComponent<ElevatorTrigger>();
    return myTrigger;
  }
}
