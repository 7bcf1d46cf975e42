/*
 * Tests that drive a scene frame by frame through Engine and check what the camera view, the
 * operation guide, player messages and screen fitting draw or set. Each test class derives from
 * SceneTest. A test usually runs the engine for 1.5 s first so the view is on, then moves the
 * player body, sends messages or changes the screen size. It then checks drawn rects, which
 * renderers are enabled, and RenderSettings fog. Much of what is checked is static, such as
 * CameraViewController.itsViewPoint and RenderSettings, so each assertion reads it right after the
 * frame that changed it.
 */
using UnityEngine;
using Xunit;

public class CameraViewTests : SceneTest {
  CameraViewController View { get { return itsScene.itsCamera.GetComponent<CameraViewController>(); } }
  Renderer Part(GameObject theParent, string theName) { return theParent.transform.Find(theName).renderer; }

  /// <summary>
  /// Sets the floor and the body 1.6 below the wanted height, then runs one frame so the camera
  /// lands at theY. For example, PutCamera(0, -0.4f) puts the body at -2.0, and the view point is
  /// then (0, -0.4, 0).
  /// </summary>
  void PutCamera(float theX, float theY) {
    Engine.floorHeight = theY - 1.6f;
    Body.position = new Vector3(theX, theY - 1.6f, 0);
    Engine.Frame();
  }

  [Fact]
  public void CameraView() {
    Engine.Run(1.5f);
    Assert.NotNull(Drawn(View.itsCompassBasePicture));
    PutCamera(0, -0.4f);
    Assert.Equal(new Vector3(0, -0.4f, 0), CameraViewController.itsViewPoint);
    Assert.Equal(1, CameraViewController.itsWaterDepth);
    Assert.Equal(-2.83f, CameraViewController.itsGroundAltitude, 3);
    Assert.True(Part(itsScene.itsCamera, "WaterMaskPlane").enabled);
    Assert.False(Part(itsScene.itsWaterPlane, "Daylight Simple Water N").enabled);
    Assert.True(Part(itsScene.itsWaterPlane, "Daylight Simple Water R").enabled);
    // Fog under water is 0.012 + 0.003 * depth, so a depth of 1 gives 0.015 against 0.012 in the
    // air.
    Assert.Equal(0.015f, RenderSettings.fogDensity);
    PutCamera(0, 1.6f);
    Assert.False(Part(itsScene.itsCamera, "WaterMaskPlane").enabled);
    Assert.True(Part(itsScene.itsWaterPlane, "Daylight Simple Water N").enabled);
    Assert.False(Part(itsScene.itsWaterPlane, "Daylight Simple Water R").enabled);
    Assert.Equal(0.012f, RenderSettings.fogDensity);
    // Underground the fog darkens over a second, and clears again over one.
    PutCamera(5000, 1.6f);
    Engine.Run(0.5f);
    // The fade from 0.012 to 0.025 is half done after 0.5 s, about 0.0185, so the range allows for
    // frame steps.
    Assert.InRange(RenderSettings.fogDensity, 0.018f, 0.0195f);
    Engine.Run(0.5f);
    Assert.Equal(0.025f, RenderSettings.fogDensity);
    Assert.Equal(Color.black, RenderSettings.fogColor);
    PutCamera(0, 1.6f);
    Engine.Run(0.5f);
    // The fade back from 0.025 to 0.012 also sits near 0.0185 at its midpoint.
    Assert.InRange(RenderSettings.fogDensity, 0.0175f, 0.019f);
    Engine.Run(0.5f);
    Assert.Equal(0.012f, RenderSettings.fogDensity);
  }

  [Fact]
  public void NearTheWaterPlaneFogBlendsAndTheMaskStaysUnderIt() {
    Engine.Run(1.5f);
    Transform myMask = itsScene.itsCamera.transform.Find("WaterMaskPlane");
    // Heights just either side of the water surface, where the depth is fractional. The camera
    // counts as under water once the depth reaches 0.5.
    foreach (float myHeight in new[] { -0.05f, 0.05f }) {
      PutCamera(0, myHeight);
      bool myUnder = 0.5f <= CameraViewController.itsWaterDepth;
      Assert.Equal(myUnder, myHeight < 0);
      Assert.True(myMask.renderer.enabled);
      Assert.Equal(!myUnder, Part(itsScene.itsWaterPlane, "Daylight Simple Water N").enabled);
      Assert.Equal(myUnder, Part(itsScene.itsWaterPlane, "Daylight Simple Water R").enabled);
      // Near the surface the mask is pinned 0.5 below the water plane whichever side the camera is
      // on.
      Assert.Equal(itsScene.itsWaterPlane.transform.position.y - 0.5f, myMask.position.y, 4);
      Assert.Equal(0.012f + 0.003f * CameraViewController.itsWaterDepth, RenderSettings.fogDensity, 5);
    }
    PutCamera(0, 1.6f);
    // Away from the water the mask returns to its resting local height.
    Assert.Equal(0, myMask.localPosition.y);
  }

  [Fact]
  public void FogClearHoldsUntilTheCameraMoves() {
    Engine.Run(1.5f);
    // FogClear true thins the fog to 0.0012 within 0.5 s and keeps it there while the camera stays
    // put.
    itsScene.itsCamera.SendMessage("FogClear", true);
    Engine.Run(0.5f);
    Assert.Equal(0.0012f, RenderSettings.fogDensity);
    Body.position = new Vector3(0, 0, 5);
    RespawnController.RevertPlayer();
    // The view follows the move in the frame it happens.
    Assert.True(RunUntil(() => Body.position.z == 0, 0.5f));
    Assert.Equal(itsScene.itsCamera.transform.position, CameraViewController.itsViewPoint);
    Assert.Equal(0.012f, RenderSettings.fogDensity);
  }

  [Fact]
  public void FogClearEndsOnTheSettledFogUnderWaterAndUnderground() {
    Engine.Run(1.5f);
    PutCamera(0, -0.4f);
    itsScene.itsCamera.SendMessage("FogClear", true);
    // Clearing and then un-clearing under water lands straight back on the settled 0.015, with no
    // fade.
    itsScene.itsCamera.SendMessage("FogClear", false);
    Assert.Equal(0.015f, RenderSettings.fogDensity);
    PutCamera(5000, 1.6f);
    Engine.Run(1);
    itsScene.itsCamera.SendMessage("FogClear", true);
    // Underground, a camera move also ends the clear, and the fog returns to 0.025 at once.
    CameraViewController.CameraMoved();
    Assert.Equal(0.025f, RenderSettings.fogDensity);
  }

  [Fact]
  public void CompassAndAltitudeOnlyWhileTheViewIsOn() {
    // After 0.04 s the view is not yet on, so no compass is drawn.
    Engine.Run(0.04f);
    Assert.Null(Drawn(View.itsCompassBasePicture));
    Engine.Run(1.5f);
    Assert.False(Part(itsScene.itsCamera, "ViewMaskPlane").enabled);
    // At the default 960x600 screen the compass sits at the bottom right, and a 1920x1200 screen
    // doubles every value of this rect.
    Near(new Rect(832, 504, 96, 64), Drawn(View.itsCompassBasePicture).screenRect);
    Assert.NotNull(Drawn(View.itsCompassNorthPicture));
    // Altitude is the height over the start, -0.83 there.
    Near(new Rect(834, 548.83f, 12, 6), Drawn(View.itsCompassAltitudePicture).screenRect);
    // At 50 m above the start the altitude mark leaves its scale, and a separate out-of-range
    // picture is drawn at the top instead.
    PutCamera(0, 51.6f);
    Assert.Null(Drawn(View.itsCompassAltitudePicture));
    Near(new Rect(834, 508, 12, 6), Drawn(View.itsCompassAltitudeOutPicture).screenRect);
    // Holding a move hides the compass and turns the view mask on.
    Player.HoldMove(true);
    Engine.Run(0.1f);
    Assert.Null(Drawn(View.itsCompassBasePicture));
    Assert.True(Part(itsScene.itsCamera, "ViewMaskPlane").enabled);
  }

  [Fact]
  public void ComingBackUndergroundDarkensAtOnce() {
    // The record point is moved into the underground region before the start, so the teleport
    // lands there.
    itsScene.itsRecordPoint.transform.position = new Vector3(6000, 0, 0);
    Engine.Run(1.5f);
    RespawnController.TeleportPlayer(1);
    Engine.Run(0.1f);
    // Within 0.1 s the fog is already at the full 0.025, with no one-second fade.
    Assert.Equal(0.025f, RenderSettings.fogDensity);
  }
}

public class OperationGuideTests : SceneTest {
  OperationGuideManager Guide { get { return itsScene.itsPlayer.GetComponent<OperationGuideManager>(); } }

  [Fact]
  public void OperationGuide() {
    Engine.Run(0.04f);
    Assert.Null(Drawn(""));
    Engine.Run(1.5f);
    // The closed guide is 55 wide, and opening it grows it to 383 wide.
    Near(new Rect(905, 0, 55, 19), Drawn("").screenRect);
    Click(Drawn(""));
    Engine.Run(0.2f);
    // Half way through the 0.4 s grow.
    Assert.InRange(Drawn(Guide.itsGuidePicture).screenRect.width, 190, 230);
    Engine.Run(0.24f);
    Near(new Rect(288, 150, 383, 299), Drawn("").screenRect);
    Click(Drawn(""));
    Engine.Run(0.2f);
    Assert.InRange(Drawn(Guide.itsGuidePicture).screenRect.width, 200, 240);
    Engine.Run(0.24f);
    Near(new Rect(905, 0, 55, 19), Drawn("").screenRect);
    Player.HoldMove(true);
    Engine.Run(0.1f);
    Assert.Null(Drawn(""));
  }

  [Fact]
  public void DisablingResetsTheGuideAndEnablingLeavesItOpen() {
    Engine.Run(1.5f);
    Click(Drawn(""));
    Engine.Run(0.5f);
    // Enabling an already open guide keeps it open at full size.
    Guide.GuideEnable();
    Engine.Frame();
    Near(new Rect(288, 150, 383, 299), Drawn("").screenRect);
    Player.HoldMove(true);
    Engine.Run(0.1f);
    // A hold and release disables and then re-enables the guide, which resets it to closed. The
    // next click therefore grows it from 55 again.
    Player.ReleaseMove(false);
    Engine.Run(0.1f);
    Click(Drawn(""));
    Engine.Run(0.04f);
    Assert.InRange(Drawn(Guide.itsGuidePicture).screenRect.width, 55, 90);
  }
}

public class PlayerMessagesTests : SceneTest {
  [Fact]
  public void PlayerMessages() {
    Engine.Frame();
    // OpenMessage returns an id. While "Hello" is shown, "Other" gets 0 and is not drawn.
    int myFirst = PlayerMessageManager.OpenMessage("Hello", 1);
    Assert.Equal(0, PlayerMessageManager.OpenMessage("Other", 0));
    Engine.Run(0.9f);
    Near(new Rect(250, 513, 460, 56), Drawn("Hello").screenRect);
    Assert.Null(Drawn("Other"));
    Engine.Run(0.2f);
    // "Hello" was opened with 1 and is gone after 1.1 s.
    Assert.Null(Drawn("Hello"));
    int mySecond = PlayerMessageManager.OpenMessage("World", 0);
    Assert.NotEqual(0, mySecond);
    // Closing the expired first id leaves "World" on screen.
    PlayerMessageManager.CloseMessage(myFirst);
    Engine.Run(2);
    Assert.NotNull(Drawn("World"));
    PlayerMessageManager.CloseMessage(mySecond);
    Engine.Frame();
    Assert.Null(Drawn("World"));
    // Opened with -1, "Again" stays up until ClearMessage.
    PlayerMessageManager.OpenMessage("Again", -1);
    Engine.Run(2);
    Assert.NotNull(Drawn("Again"));
    PlayerMessageManager.ClearMessage();
    Engine.Frame();
    Assert.Null(Drawn("Again"));
  }
}

public class ScreenFittingTests : SceneTest {
  Camera View { get { return itsScene.itsCamera.GetComponent<Camera>(); } }

  [Fact]
  public void ScreenFitting() {
    Engine.SetScreen(1280, 600);
    Engine.Run(1.5f);
    // A 1280x600 screen keeps a 960x600 area centred, leaving 160 px each side. The camera rect is
    // then 160/1280 = 0.125 across and 960/1280 = 0.75 wide.
    Near(new Rect(0.125f, 0, 0.75f, 1), View.rect);
    Matrix4x4 myFit = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
    Assert.Equal(new Vector3(160, 0, 0), myFit.MultiplyPoint3x4(Vector3.zero));
    Assert.Equal(new Vector3(1120, 600, 0), myFit.MultiplyPoint3x4(new Vector3(960, 600, 0)));
    Near(new Rect(170, 5, 220, 16), Drawn("nameless").screenRect);
    Rect myNeedle = Drawn(Player.itsVigorLevelPicture).screenRect;
    // The vigor needle's centre moves right by the same 160 px offset.
    Assert.Equal(160 + 64 + 12 * Mathf.Sin(50 * Mathf.Deg2Rad), myNeedle.x + myNeedle.width / 2, 1);
    Engine.SetScreen(960, 600);
    Engine.Frame();
    Near(new Rect(0, 0, 1, 1), View.rect);
    Near(new Rect(10, 5, 220, 16), Drawn("nameless").screenRect);
  }

  [Fact]
  public void CameraSubAreaFitsInsideTheLetterbox() {
    Engine.SetScreen(1280, 600);
    Engine.Run(0.1f);
    itsScene.itsCamera.GetComponent<ScreenManagerCamera>().ChangeRect(new Rect(0.25f, 0, 0.5f, 1));
    // The sub-rect is mapped into the letterbox: 0.125 + 0.25 * 0.75 = 0.3125, and 0.5 * 0.75 =
    // 0.375.
    Near(new Rect(0.3125f, 0, 0.375f, 1), View.rect);
    Engine.SetScreen(960, 800);
    Engine.Frame();
    // At 960x800 the bars are top and bottom, 100 px each, so y = 0.125 and the height is 0.75.
    Near(new Rect(0.25f, 0.125f, 0.5f, 0.75f), View.rect);
    Engine.SetScreen(960, 600);
    Engine.Frame();
    Near(new Rect(0.25f, 0, 0.5f, 1), View.rect);
  }

  [Fact]
  public void GuiMatrixScalesAndTurnsAboutThePivot() {
    Engine.SetScreen(960, 800);
    Assert.Equal(new Vector3(0, 100, 0), ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0).MultiplyPoint3x4(Vector3.zero));
    Engine.SetScreen(1920, 1200);
    // At 1920x1200 the fit scale is 2, so the 0.5 scale gives 1:1. A 90 degree turn moves the
    // point 10 px along x to 10 px below the centre.
    Matrix4x4 myTurned = ScreenManager.GetGuiMatrix(new Vector2(0.5f, 0.5f), 0.5f, 90);
    Assert.Equal(new Vector3(960, 610, 0), myTurned.MultiplyPoint3x4(new Vector3(10, 0, 0)));
  }

  [Fact]
  public void ASizeChangeReachesEveryGui() {
    Engine.Run(1.5f);
    PlayerMessageManager.OpenMessage("Hello", 0);
    Engine.SetScreen(1920, 1200);
    Engine.Frame();
    // Every rect is exactly double its 960x600 value, which shows the message, compass and guide
    // all took the new size.
    Near(new Rect(500, 1026, 920, 112), Drawn("Hello").screenRect);
    CameraViewController myView = itsScene.itsCamera.GetComponent<CameraViewController>();
    Near(new Rect(1664, 1008, 192, 128), Drawn(myView.itsCompassBasePicture).screenRect);
    Near(new Rect(1668, 1097.66f, 24, 12), Drawn(myView.itsCompassAltitudePicture).screenRect);
    Near(new Rect(1810, 0, 110, 38), Drawn("").screenRect);
  }
}
