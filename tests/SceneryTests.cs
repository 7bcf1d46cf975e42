/*
 * Checks field scenery one rig at a time: a statue eye and its button, a summit door, a trap door,
 * a placard and monument, and the seabed, sky camera, talisman, DummyObject cleaner and chandelier
 * shadow. FieldSceneryTest puts named objects under the field root and gives two reads, a local
 * height and the flat angle between an object's forward and the line from the camera to it. Each
 * Fact moves the viewer with Stand, runs the engine for set times and uses RunUntil to bound how
 * soon a change shows. Several Facts check that a state holds between an on distance and an off
 * distance.
 */
using UnityEngine;
using Xunit;

/// <summary>Puts things under the field root, and tells how they stand to the viewer.</summary>
public abstract class FieldSceneryTest : EngineTest {
  protected GameObject Put(string theName, float x, float y, float z) {
    return Put(itsScene.itsField, theName, x, y, z);
  }
  protected static float Y(Component c) { return c.transform.localPosition.y; }
  /// <summary>The flat angle between its forward and the way from the viewer to it.</summary>
  protected float BackAngle(Transform t) {
    // With both y parts zeroed only horizontal directions count: 0 means its forward points
    // straight away from the camera, 180 straight toward it.
    Vector3 f = t.forward, away = t.position - itsScene.itsCamera.transform.position;
    f.y = away.y = 0;
    return Vector3.Angle(f, away);
  }
}

public class StatueEyeTests : FieldSceneryTest {
  readonly StatueSwEyeController itsButton;
  readonly StatueEyeController itsEye;
  public StatueEyeTests() {
    // The eye stands 4 past the button base at z 8, and the player at z 9 is 1 from the base along
    // z.
    itsEye = Put("StatueEye", 0, 3, 12).AddComponent<StatueEyeController>();
    GameObject myButton = ExampleScene.Child(Put("StatueSwBase", 0, 1.6f, 8), "StatueSwEye", Vector3.zero);
    myButton.AddComponent<Collider>();
    itsButton = myButton.AddComponent<StatueSwEyeController>();
    itsButton.itsStatueEyeController = itsEye;
    Stand(0, 9);
    Engine.Run(1.5f);
  }
  float Yaw { get { return itsEye.transform.localEulerAngles.y; } }
  void Click() { Engine.Mouse(itsButton.gameObject, "OnMouseDown"); }

  [Fact]
  public void StatueEye() {
    // A click sinks the button to -0.02 and turns the eye: past 10 degrees at 0.8 s, at 90 within
    // a second more, and the button rises only after the eye stops.
    Click();
    Engine.Run(0.8f);
    Assert.Equal(-0.02f, Y(itsButton), 4);
    Assert.InRange(Yaw, 10, 80);
    Assert.True(RunUntil(() => Yaw > 89.9f, 1));
    Assert.Equal(-0.02f, Y(itsButton), 4);
    Assert.True(RunUntil(() => Y(itsButton) == 0, 1));
    Assert.InRange(Yaw, 89.9f, 90.1f);
  }

  [Fact]
  public void StatueEyeIgnoresFarClicksAndClicksBeforeTheButtonIsUp() {
    // From z 11, 3 from the base along z, a click moves neither button nor eye.
    Stand(0, 11);
    Click();
    Engine.Run(2);
    Assert.Equal(0, Y(itsButton));
    Assert.Equal(0, Yaw);
    Stand(0, 9);
    Click();
    Assert.True(RunUntil(() => Yaw > 89.9f, 2));
    // A click after the eye has turned but before the button is up is ignored: 3 s later the
    // button is up and the eye still at 90.
    Click();
    Engine.Run(3);
    Assert.Equal(0, Y(itsButton));
    Assert.InRange(Yaw, 89.9f, 90.1f);
  }

  [Fact]
  public void StatueButtonComesUpOnPlayerMoved() {
    Click();
    Engine.Run(0.3f);
    Assert.Equal(-0.02f, Y(itsButton), 4);
    // PlayerMoved lifts the button within the broadcast, before any frame runs.
    itsScene.itsField.BroadcastMessage("PlayerMoved");
    Assert.Equal(0, Y(itsButton));
  }
}

public class SummitDoorTests : FieldSceneryTest {
  readonly GameObject itsDoor;
  public SummitDoorTests() {
    // The door stands at z 20, and the viewer starts 20 away at the origin.
    itsDoor = Put("SummitDoor", 0, 0, 20);
    itsDoor.AddComponent<SummitDoorController>();
    Engine.Run(1.5f);
  }
  float Angle { get { return itsDoor.transform.localEulerAngles.y; } }

  [Fact]
  public void SummitDoor() {
    Assert.Equal(0, Angle);
    // From 4 away the door opens to 32 degrees within 1.5 s; from 9 away it closes within 2.5 s.
    Stand(0, 24);
    Assert.True(RunUntil(() => Angle == 32, 1.5f));
    Stand(0, 29);
    Assert.True(RunUntil(() => Angle == 0, 2.5f));
  }

  [Fact]
  public void SummitDoorKeepsItsStateBetweenOpenAndCloseRange() {
    // 6.5 away lies between the two ranges: a closed door stays closed there and an opened door
    // stays open.
    Stand(0, 26.5f);
    Engine.Run(2);
    Assert.Equal(0, Angle);
    Stand(0, 24);
    Engine.Run(1.5f);
    Stand(0, 26.5f);
    Engine.Run(2);
    Assert.Equal(32, Angle);
  }
}

public class TrapDoorTests : FieldSceneryTest {
  readonly GameObject itsShaft, itsTrigger;
  public TrapDoorTests() {
    // The trigger is a child at the door's origin, and the player starts on it.
    GameObject myDoor = Put("TrapDoor", 0, 0, 30);
    itsShaft = ExampleScene.Child(myDoor, "TrapDoorShaft", Vector3.zero);
    itsTrigger = ExampleScene.Child(myDoor, "TrapDoorTrigger", Vector3.zero);
    itsTrigger.AddComponent<Collider>();
    itsTrigger.AddComponent<TrapDoorTrigger>().itsOwner = myDoor.AddComponent<TrapDoorController>();
    Stand(0, 30);
    Engine.Run(1.5f);
  }
  /// <summary>
  /// The shaft's pitch: 0 closed and 268 open, as read from localEulerAngles.
  /// </summary>
  float Angle { get { return itsShaft.transform.localEulerAngles.x; } }
  void Enter(Collider c) { Engine.Trigger(itsTrigger, "OnTriggerEnter", c); }

  [Fact]
  public void TrapDoor() {
    // Entered by the player, the door is open 0.2 s later; from 4 away it stays open for 9.8 s in
    // all, then closes within 2.5 s more.
    Enter(itsScene.itsPlayer.GetComponent<CharacterController>());
    Engine.Run(0.2f);
    Assert.Equal(268, Angle, 3);
    Stand(0, 34);
    Engine.Run(9.6f);
    Assert.Equal(268, Angle, 3);
    Assert.True(RunUntil(() => Angle == 0, 2.5f));
  }

  [Fact]
  public void TrapDoorIgnoresOthersAndStaysOpenWhileThePlayerIsNear() {
    // An entry by another collider, here a rock, leaves the door shut.
    Enter(Put("Rock", 0, 0, 30).AddComponent<Collider>());
    Engine.Run(0.5f);
    Assert.Equal(0, Angle);
    // Standing at the door keeps it open through 13 s; 3.5 away it closes within 2.2 s.
    Enter(itsScene.itsPlayer.GetComponent<CharacterController>());
    Engine.Run(13);
    Assert.Equal(268, Angle, 3);
    Stand(0, 33.5f);
    Assert.True(RunUntil(() => Angle == 0, 2.2f));
  }
}

public class MonumentAndPlacardTests : FieldSceneryTest {
  readonly Renderer itsPlacard, itsMonument;
  readonly Material[] itsMessages = { new Material(), new Material() };
  public MonumentAndPlacardTests() {
    // The placard is 40 ahead of the origin and the monument 60 behind; the monument starts on
    // message 0.
    GameObject myPlacard = Put("Placard", 0, 0, 40);
    itsPlacard = ExampleScene.Child(myPlacard, "PlacardPlane", Vector3.zero).AddComponent<Renderer>();
    myPlacard.AddComponent<PlacardController>();
    GameObject myMonument = Put("Monument", 0, 0, -60);
    itsMonument = ExampleScene.Child(myMonument, "MonumentPlane", Vector3.zero).AddComponent<Renderer>();
    itsMonument.material = itsMessages[0];
    myMonument.AddComponent<MonumentController>().itsMessageMaterial = itsMessages;
  }

  [Fact]
  public void MonumentAndPlacard() {
    // The placard shows at 9.9 s and hides by 11.2 s.
    Engine.Run(9.9f);
    Assert.True(itsPlacard.enabled);
    Assert.True(RunUntil(() => !itsPlacard.enabled, 1.3f));
    // Runs up to 30.4 s of total time, since Time.time counts from the start of the Fact.
    Engine.Run(30.4f - Time.time);
    // The monument hides within 0.3 s after that, and PlayerMoved shows both again at once.
    Assert.True(itsMonument.enabled);
    Assert.True(RunUntil(() => !itsMonument.enabled, 0.3f));
    itsScene.itsField.BroadcastMessage("PlayerMoved");
    Assert.True(itsPlacard.enabled && itsMonument.enabled);
    // 3 past the monument, on the side away from the origin, message 1 appears within 0.6 s.
    Stand(0, -63);
    Assert.True(RunUntil(() => itsMonument.material == itsMessages[1], 0.6f));
  }

  [Fact]
  public void PlacardShowsAgainAtItsNextCheckWithinRange() {
    // Once hidden, the placard shows again within 4 s of the viewer standing 10 from it.
    Engine.Run(11.2f);
    Assert.False(itsPlacard.enabled);
    Stand(0, 30);
    Assert.True(RunUntil(() => itsPlacard.enabled, 4));
  }

  [Fact]
  public void MonumentShowsItsMessageOnlyInFront() {
    // At x 2.5 to the side, or 7 away at z -67, the monument keeps message 0; at z -63 it switches
    // to 1, and at z -57, on the other side, back to 0.
    Stand(2.5f, -63);
    Engine.Run(11);
    Assert.Same(itsMessages[0], itsMonument.material);
    Stand(0, -67);
    Engine.Run(0.5f);
    Assert.Same(itsMessages[0], itsMonument.material);
    Stand(0, -63);
    Assert.True(RunUntil(() => itsMonument.material == itsMessages[1], 0.6f));
    Stand(0, -57);
    Assert.True(RunUntil(() => itsMonument.material == itsMessages[0], 0.6f));
  }
}

public class SceneryTests : FieldSceneryTest {
  readonly Renderer itsSeabed, itsShadow;
  readonly Camera itsSky;
  readonly Transform itsTalisman, itsChandelier;
  public SceneryTests() {
    // The shadow starts under the chandelier at z 20 and its motor follows the chandelier as
    // target.
    itsSeabed = Put("SeabedPlane", 0, 0, 0).AddComponent<Renderer>();
    itsSeabed.gameObject.AddComponent<SeabedPlaneController>();
    itsSky = Put("SkyCamera", 0, 50, 0).AddComponent<Camera>();
    itsSky.gameObject.AddComponent<SkyCameraController>();
    itsTalisman = Put("Talisman", 0, 0, 5).transform;
    itsTalisman.localEulerAngles = new Vector3(0, 180, 0);
    itsTalisman.gameObject.AddComponent<TalismanController>();
    Put("DummyObject", 0, 0, 0).AddComponent<DummyObjectCleaner>();
    itsChandelier = Put("Chandelier", 0, 10, 20).transform;
    itsShadow = Put("ChandelierShadow", 0, 0, 20).AddComponent<Renderer>();
    itsShadow.gameObject.AddComponent<ChandelierShadowMotor>().itsTarget = itsChandelier;
  }
  float ShadowZ { get { return itsShadow.transform.position.z; } }

  [Fact]
  public void Scenery() {
    // DummyObject still exists at 0.18 s and is gone by 0.54 s; the water plane is at height 0 at
    // the start.
    Engine.Run(0.18f);
    Assert.NotNull(GameObject.Find("DummyObject"));
    Assert.Equal(0, itsScene.itsWaterPlane.transform.position.y);
    Engine.Run(0.36f);
    Assert.Null(GameObject.Find("DummyObject"));
    // The shadow lies 0.26 along z past the chandelier per unit of height: 20 + 0.26 * 10 = 22.6,
    // and with the chandelier at 5 it moves to 20 + 0.26 * 5 = 21.3 within 0.12 s.
    Engine.Run(0.2f);
    Assert.True(itsShadow.enabled);
    Assert.Equal(22.6f, ShadowZ, 3);
    itsChandelier.position = new Vector3(0, 5, 20);
    Engine.Run(0.12f);
    Assert.Equal(21.3f, ShadowZ, 3);
    // By about 4.86 s the seabed and sky camera are on and the talisman has its back to the
    // camera; 0.3 s later both are off.
    Engine.Run(4);
    Assert.True(itsSeabed.enabled && itsSky.enabled);
    Assert.InRange(BackAngle(itsTalisman), 0, 10);
    Engine.Run(0.3f);
    Assert.False(itsSeabed.enabled || itsSky.enabled);
    // With -1 as Stand's third argument the seabed is on again within 0.3 s.
    Stand(0, 0, -1);
    Assert.True(RunUntil(() => itsSeabed.enabled, 0.3f));
    Engine.Run(2);
    // Height over sin(Time.time) stays near 0.025, so the water plane moves as 0.025 * sin(time).
    Assert.InRange(itsScene.itsWaterPlane.transform.position.y / Mathf.Sin(Time.time), 0.0245f, 0.026f);
  }

  [Fact]
  public void SeabedKeepsItsStateBetweenThresholds() {
    // Starting at -0.7 the seabed is on after 5.5 s; -0.4 turns it off, back at -0.7 it stays off,
    // and -1 turns it on within 0.3 s.
    Stand(0, 0, -0.7f);
    Engine.Run(5.5f);
    Assert.True(itsSeabed.enabled);
    Stand(0, 0, -0.4f);
    Assert.True(RunUntil(() => !itsSeabed.enabled, 5));
    Stand(0, 0, -0.7f);
    Engine.Run(1);
    Assert.False(itsSeabed.enabled);
    Stand(0, 0, -1);
    Assert.True(RunUntil(() => itsSeabed.enabled, 0.3f));
  }

  [Fact]
  public void TalismanWaitsForANearViewerTracksItTillFifteenAndReturnsTo180() {
    // 11 from the talisman it keeps yaw 180 for 3 s; from 9 it starts turning within 0.6 s.
    Stand(0, -6);
    Engine.Run(3);
    Assert.Equal(180, itsTalisman.localEulerAngles.y);
    Stand(0, -4);
    Assert.True(RunUntil(() => itsTalisman.localEulerAngles.y != 180, 0.6f));
    // At (12, 5) it turns its back to the camera within 6 s; at x 40 it comes back to within 1
    // degree of 180 inside 8 s.
    Stand(12, 5);
    Engine.Run(6);
    Assert.InRange(BackAngle(itsTalisman), 0, 10);
    Stand(40, 5);
    Assert.True(RunUntil(() => Mathf.Abs(itsTalisman.localEulerAngles.y - 180) <= 1, 8));
  }

  [Fact]
  public void ChandelierShadowHidesBelowZeroAndWatchesAgainOnFieldDeadend() {
    Engine.Run(0.8f);
    // Below height 0 the shadow hides within 0.15 s and stays hidden; raised to 2 it shows within
    // 1.1 s at 20 + 0.26 * 2 = 20.52.
    itsChandelier.position = new Vector3(0, -1, 20);
    Assert.True(RunUntil(() => !itsShadow.enabled, 0.15f));
    Engine.Run(0.5f);
    Assert.False(itsShadow.enabled);
    itsChandelier.position = new Vector3(0, 2, 20);
    Assert.True(RunUntil(() => itsShadow.enabled, 1.1f));
    Assert.Equal(20.52f, ShadowZ, 3);
    // FieldDeadend hides it within 0.6 s, and it shows again within 0.06 s of that.
    itsScene.itsField.BroadcastMessage("FieldDeadend");
    Assert.True(RunUntil(() => !itsShadow.enabled, 0.6f));
    Assert.True(RunUntil(() => itsShadow.enabled, 0.06f));
  }
}
