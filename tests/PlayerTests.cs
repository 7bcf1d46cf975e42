/*
 * Tests walking, falling, stamina, the heads-up display and the break menu in the full example
 * scene. SceneTest gives the Facts shared reads: the player's controller and body, lookup of drawn
 * items by picture or text, clicks on drawn rectangles, a rectangle match within 0.01, and stamina
 * read back from where the needle was drawn. Each Fact sets axes, buttons, keys or positions, runs
 * the engine for set times and checks positions, angles, drawn rectangles, played sounds, time
 * scale or saved preferences. Most Facts run 1.5 s before acting or reading stamina.
 */
using UnityEngine;
using Xunit;

/// <summary>The example scene with what its player and GUI show.</summary>
public abstract class SceneTest : EngineTest {
  protected GamePlayerController Player { get { return itsScene.itsPlayer.GetComponent<GamePlayerController>(); } }
  protected Transform Body { get { return itsScene.itsPlayer.transform; } }

  /// <summary>
  /// Returns the first record in Engine.drawn with that picture or text, or null when none matches,
  /// so an item not drawn asserts as Null.
  /// </summary>
  protected static GuiRecord Drawn(Texture thePicture) { return Engine.drawn.Find(r => r.texture == thePicture); }
  protected static GuiRecord Drawn(string theText) { return Engine.drawn.Find(r => r.text == theText); }
  /// <summary>Clicks the centre of what was drawn; the GUI sees it in the next frame.</summary>
  protected static void Click(GuiRecord theRecord) {
    // For the name label at (10, 5, 220, 16) the click lands at (120, 13).
    Engine.Click(theRecord.screenRect.x + theRecord.screenRect.width / 2, theRecord.screenRect.y + theRecord.screenRect.height / 2);
  }
  protected static void Near(Rect theExpected, Rect theActual) {
    // Each of x, y, width and height must be within 0.01; the message shows both rectangles when
    // one is off.
    Assert.True(Mathf.Abs(theExpected.x - theActual.x) < 0.01f && Mathf.Abs(theExpected.y - theActual.y) < 0.01f
      && Mathf.Abs(theExpected.width - theActual.width) < 0.01f && Mathf.Abs(theExpected.height - theActual.height) < 0.01f,
      theExpected + " expected, seen " + theActual);
  }
  /// <summary>
  /// Stamina read from the drawn needle (960 x 600): turned by level * 100 - 50 degrees about its
  /// pivot, its centre lies 12 sin(angle) right of the pivot.
  /// </summary>
  protected float Vigor() {
    // 0.06666 * 960 is about 64, the pivot's x; a needle centre at 73.19 gives asin(9.19 / 12) =
    // 50 degrees and (50 + 50) / 100 = 1, while 54.81 gives 0.
    Rect myRect = Drawn(Player.itsVigorLevelPicture).screenRect;
    return (Mathf.Asin((myRect.x + myRect.width / 2 - 0.06666f * 960) / 12) * Mathf.Rad2Deg + 50) / 100;
  }
}

public class WalkAndTurnTests : SceneTest {
  [Fact]
  public void WalkAndTurn() {
    // After the start, one second of full Forward moves the body about 4 along z.
    Engine.Run(1.5f);
    Engine.SetAxis("Forward", 1);
    Engine.Run(1);
    Assert.InRange(Body.position.z, 3.85f, 4.01f);
    Engine.SetAxis("Forward", 0);
    // A second of full Turn yaws about 90 degrees, so the next walk goes along x.
    Engine.SetAxis("Turn", 1);
    Engine.Run(1);
    Assert.InRange(Body.eulerAngles.y, 88, 92);
    Engine.SetAxis("Turn", 0);
    Engine.SetAxis("Forward", 1);
    // Holding Void keeps the body exactly in place even with Forward held.
    Engine.HoldButton("Void", true);
    Vector3 myHeld = Body.position;
    Engine.Run(0.5f);
    Assert.Equal(myHeld, Body.position);
    Engine.HoldButton("Void", false);
    // Released, half a second moves about 2 along x, the same 4 a second as before.
    Engine.Run(0.5f);
    Assert.InRange(Body.position.x - myHeld.x, 1.9f, 2.01f);
  }

  [Fact]
  public void WaterSlowsWalkAndTurnByItsDepth() {
    // The camera 0.03 under the water plane: depth about 0.6, so 0.7 of full speed.
    Engine.floorHeight = -1.63f;
    Body.position = new Vector3(0, -1.63f, 0);
    Engine.Run(1.5f);
    Engine.SetAxis("Forward", 1);
    Engine.Run(1);
    // 2.6 to 2.85 along z and 61 to 65 degrees, against about 4 and 90 on dry ground, are both
    // about 0.7 of full.
    Assert.InRange(CameraViewController.itsWaterDepth, 0.55f, 0.65f);
    Assert.InRange(Body.position.z, 2.6f, 2.85f);
    Engine.SetAxis("Forward", 0);
    Engine.SetAxis("Turn", 1);
    Engine.Run(1);
    Assert.InRange(Body.eulerAngles.y, 61, 65);
  }

  [Fact]
  public void OnlyASteepSlopePushesDownhill() {
    Engine.Run(1.5f);
    // This normal tilts the floor about 23.6 degrees and leaves the body exactly at the origin.
    Engine.floorNormal = new Vector3(0, 0.9165f, -0.4f);
    Engine.Run(1);
    Assert.Equal(Vector3.zero, Body.position);
    // A side normal of 0.75 pushes hardest: 0.251 * 15 per second.
    Engine.floorNormal = new Vector3(0, 0.6614f, -0.75f);
    Engine.Run(1);
    Assert.InRange(Body.position.z, -3.77f, -3.6f);
  }

  [Fact]
  public void FallsWithGravityAndTires() {
    Engine.Run(1.5f);
    float myVigor = Vigor();
    // Lifted to 10 with Forward held, one second later the body is near 5.1, a drop of about 9.81
    // / 2, and has not moved along z.
    Body.position = new Vector3(0, 10, 0);
    Engine.Frame();
    Engine.SetAxis("Forward", 1);
    Engine.Run(1);
    Assert.InRange(Body.position.y, 4.6f, 5.2f);
    // Air time past 0.17 s costs (1 - 0.17) * 0.05 = 0.0415, inside the range the next assert
    // allows.
    Assert.Equal(0, Body.position.z);
    // A fall drains 0.05 a second once 0.17 s in the air have passed.
    Assert.InRange(myVigor - Vigor(), 0.038f, 0.045f);
  }
}

public class StaminaTests : SceneTest {
  [Fact]
  public void Stamina() {
    // Stamina is about 1 after the start.
    Engine.Run(1.5f);
    Assert.InRange(Vigor(), 0.99f, 1.001f);
    Engine.SetAxis("Forward", 1);
    // Two seconds of walking cost about 0.05, that is 0.025 a second.
    Engine.Run(2);
    float myTired = Vigor();
    Assert.InRange(myTired, 0.945f, 0.955f);
    Engine.SetAxis("Forward", 0);
    // A second of standing refills about 0.02 * (1 + 0.95) = 0.039, inside 0.02 to 0.06.
    Engine.Run(1);
    Assert.InRange(Vigor() - myTired, 0.02f, 0.06f);
    GameObject myDamage = new GameObject("DamageField");
    myDamage.AddComponent<Collider>();
    myDamage.AddComponent<DamageFieldTrigger>();
    Engine.SetAxis("Forward", 1);
    // Up to 500 frames of damage while walking, stopping once two sounds have played;
    // itsVigorAlartSoundClip then itsVigorOutSoundClip must be the only ones, in that order.
    for (int i = 0; i < 500 && Engine.played.Count < 2; i++) {
      Engine.Trigger(myDamage, "OnTriggerStay", itsScene.itsPlayer.GetComponent<CharacterController>());
      Engine.Frame();
    }
    Engine.Run(0.1f);
    Assert.Equal(new[] { Player.itsVigorAlartSoundClip, Player.itsVigorOutSoundClip }, Engine.played);
    // After running out the body is back within 0.01 of z 0 and stamina is at least 0.98.
    Assert.InRange(Body.position.z, -0.01f, 0.01f);
    Assert.InRange(Vigor(), 0.98f, 1.001f);
  }

  [Fact]
  public void DamageCountsOnceAFrame() {
    GameObject myDamage = new GameObject("DamageField");
    myDamage.AddComponent<Collider>();
    myDamage.AddComponent<DamageFieldTrigger>();
    Engine.Run(1.5f);
    float myVigor = Vigor();
    Engine.SetAxis("Forward", 1);
    // Two stays in each frame must drain as much as one, so the total matches a single field's
    // rate plus walking.
    for (int i = 0; i < 50; i++) {
      Engine.Trigger(myDamage, "OnTriggerStay", itsScene.itsPlayer.GetComponent<CharacterController>());
      Engine.Trigger(myDamage, "OnTriggerStay", itsScene.itsPlayer.GetComponent<CharacterController>());
      Engine.Frame();
    }
    Engine.Run(1);
    // 0.1 a second while in the field, and 0.025 a second for walking.
    Assert.InRange(myVigor - Vigor(), 0.145f, 0.155f);
  }

  [Fact]
  public void DeepWaterDrainsWhileStanding() {
    Engine.floorHeight = -2;
    // Standing at -2 on a floor at -2 gives depth 1; over 2 s the 0.3 drained less about 0.076
    // refilled leaves roughly 0.22.
    Body.position = new Vector3(0, -2, 0);
    Engine.Run(1.5f);
    float myVigor = Vigor();
    Engine.Run(2);
    // 0.15 a second at depth 1, less the standing refill.
    Assert.InRange(myVigor - Vigor(), 0.2f, 0.26f);
  }

  [Fact]
  public void RestRefillsAndHoldsStill() {
    Engine.Run(1.5f);
    // After 4 s of walking stamina is near 0.9; HoldMove(false) keeps the body in place for 2 s
    // with Forward still held, refilling about 2 * 0.02 * 1.9 = 0.076.
    Engine.SetAxis("Forward", 1);
    Engine.Run(4);
    float myVigor = Vigor();
    Vector3 myAt = Body.position;
    Player.HoldMove(false);
    Engine.Run(2);
    Assert.Equal(myAt, Body.position);
    // 0.02 * (1 + level) a second.
    Assert.InRange(Vigor() - myVigor, 0.072f, 0.08f);
  }
}

public class PlayerHudTests : SceneTest {
  [Fact]
  public void PlayerHud() {
    // A fresh scene built after EntryName is set, so the label shows that name rather than
    // nameless.
    Engine.Reset();
    PlayerPrefs.SetString("EntryName", "Alice");
    ExampleScene myScene = ExampleScene.Build();
    GamePlayerController myPlayer = myScene.itsPlayer.GetComponent<GamePlayerController>();
    // After 0.04 s no label is drawn yet; the next frame draws the name, status and gauge at these
    // 960 by 600 rectangles.
    Engine.Run(0.04f);
    Assert.Empty(Engine.drawn.FindAll(r => r.kind == "Label"));
    Engine.Frame();
    Near(new Rect(10, 5, 220, 16), Drawn("Alice").screenRect);
    Near(new Rect(472, 576, 16, 16), Drawn(myPlayer.itsPlayerStatus3Picture).screenRect);
    Near(new Rect(32, 504, 64, 64), Drawn(myPlayer.itsVigorBasePicture).screenRect);
    // Empty turns the needle to -50 degrees, full to +50.
    Rect myNeedle = Drawn(myPlayer.itsVigorLevelPicture).screenRect;
    // At the start stamina is 0: the needle centre is at 54.81.
    Assert.Equal(64 - 12 * Mathf.Sin(50 * Mathf.Deg2Rad), myNeedle.x + myNeedle.width / 2, 1);
    // After 1.5 s status picture 2 is drawn and the needle centre is at 73.19, full.
    Engine.Run(1.5f);
    Assert.NotNull(Drawn(myPlayer.itsPlayerStatus2Picture));
    myNeedle = Drawn(myPlayer.itsVigorLevelPicture).screenRect;
    Assert.Equal(64 + 12 * Mathf.Sin(50 * Mathf.Deg2Rad), myNeedle.x + myNeedle.width / 2, 1);
  }

  [Fact]
  public void HudShowsNamelessAndFollowsThePhase() {
    // With no EntryName set, the label reads nameless.
    Engine.Run(1.5f);
    Assert.NotNull(Drawn("nameless"));
    // Lifted to 10, the body is falling 0.3 s later and status picture 1 is drawn.
    Body.position = new Vector3(0, 10, 0);
    Engine.Run(0.3f);
    Assert.NotNull(Drawn(Player.itsPlayerStatus1Picture));
    // HoldMove(false) switches to status picture 0, and HoldMove(true) hides the gauge and the
    // name label.
    Player.HoldMove(false);
    Engine.Run(0.1f);
    Assert.NotNull(Drawn(Player.itsPlayerStatus0Picture));
    Player.HoldMove(true);
    Engine.Run(0.1f);
    Assert.Null(Drawn(Player.itsVigorBasePicture));
    Assert.Null(Drawn("nameless"));
  }
}

public class GameMenuTests : SceneTest {
  /// <summary>
  /// Presses Break and runs 0.04 s before the next step reads the menu.
  /// </summary>
  static void Break() {
    Engine.PressButton("Break");
    Engine.Run(0.04f);
  }

  [Fact]
  public void GameMenu() {
    Engine.Run(1.5f);
    // A second Break while the menu is open leaves one menu and one 何もしない label, and time runs at
    // 0.1 while it is open.
    Break();
    Break();
    Engine.Frame();
    Assert.Single(Object.FindObjectsOfType(typeof(GameMenuManager)));
    Assert.Single(Engine.drawn.FindAll(r => r.text == "何もしない"));
    Assert.Equal(0.1f, Time.timeScale);
    // Clicking that label closes the menu and restores time scale 1 within 0.5 s.
    Click(Drawn("何もしない"));
    Engine.Run(0.5f);
    Assert.Equal(1, Time.timeScale);
    Assert.Empty(Object.FindObjectsOfType(typeof(GameMenuManager)));
  }

  [Fact]
  public void RecordButtonRevertsOrWithShiftTeleports() {
    // After half a second of walking, the record button returns the body to the record point at z
    // 0.
    Engine.Run(1.5f);
    Engine.SetAxis("Forward", 1);
    Engine.Run(0.5f);
    Engine.SetAxis("Forward", 0);
    Break();
    Click(Drawn("直前の記録盤へ戻る"));
    Engine.Run(0.5f);
    Assert.InRange(Body.position.z, -0.01f, 0.01f);
    // With left shift held, the same button moves the body to the record point at (20, 0, 0);
    // shift stays held for the rest of the Fact.
    Engine.HoldKey(KeyCode.LeftShift, true);
    Break();
    Click(Drawn("直前の記録盤へ戻る"));
    Engine.Run(0.5f);
    Assert.Equal(new Vector3(20, 0, 0), Body.position);
    // No record point after the last: the shift click reverts to the current one.
    Body.position = new Vector3(20, 0, 5);
    Break();
    Click(Drawn("直前の記録盤へ戻る"));
    Engine.Run(0.5f);
    Assert.Equal(new Vector3(20, 0, 0), Body.position);
  }

  [Fact]
  public void LeaveButtonRecordsTheFieldAndQuits() {
    Engine.Run(1.5f);
    // After the switch click nothing is stored under B000001; the leave button stores 0,2 there
    // and asks the engine to quit.
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.5f);
    Break();
    Assert.False(PlayerPrefs.HasKey("B000001"));
    Click(Drawn("プレイヤー選択へ戻る"));
    Engine.Run(0.5f);
    Assert.Equal("0,2", PlayerPrefs.GetString("B000001", null));
    Assert.True(Engine.quitRequested);
  }

  [Fact]
  public void BreakOpensNothingWithVoidOrWhileHeld() {
    // Break before the start ends, Break right after Void, and Break after HoldMove(true) each
    // open no menu.
    Break();
    Engine.Run(1.5f);
    Engine.PressButton("Void");
    Break();
    Player.HoldMove(true);
    Engine.Frame();
    Break();
    Assert.Empty(Object.FindObjectsOfType(typeof(GameMenuManager)));
  }
}
