/*
 * Tests that field status survives a recorded save followed by an engine reset, how stored status
 * tables merge with their initial values, and how the player is reverted, teleported and exited.
 * Each test drives the shared engine with timed runs, mouse presses and broadcast messages, then
 * rebuilds the scene after Engine.Reset and checks what was read back from PlayerPrefs. The
 * Manager and Table helpers set the new components' fields right after AddComponent, before any
 * frame runs.
 */
using UnityEngine;
using Xunit;

public class SavedFieldStateTests : EngineTest {
  [Fact]
  public void SavedFieldState() {
    // The press is stored through RecordStatus before the reset, so the rebuilt scene below sees
    // only what was read back from storage.
    Engine.Run(1.5f);
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.5f);
    itsScene.itsField.BroadcastMessage("RecordStatus");
    Engine.Reset();
    ExampleScene myScene = ExampleScene.Build();
    Engine.Run(0.1f);
    // 0.1 s into the rebuilt scene, the stored entry reads "0,2", the switch sits lowered at
    // -0.068 and the door's closed half is hidden.
    Assert.Equal("0,2", PlayerPrefs.GetString("B000001", ""));
    Assert.Equal(-0.068, myScene.itsSwitch.transform.localPosition.y, 3);
    Assert.False(myScene.itsDoor.transform.Find("GateGb6CloseR").GetComponent<Renderer>().enabled);
  }

  [Fact]
  public void StoredTableKeepsSharedValuesUnderItsAccessKeyAndIsWrittenOnlyWhenChanged() {
    // Each stored string starts with a value that is compared with access key 3: "3,9" matches it
    // and "2,9,9" does not.
    PlayerPrefs.SetString("B000007", "3,9");
    PlayerPrefs.SetString("B000008", "2,9,9");
    FieldStatusManager myShorter = Manager(7, 4, 5, 6);
    FieldStatusManager myOtherKey = Manager(8, 4, 5);
    Engine.Run(0.1f);
    // Worked case: key 7 has initial {4,5,6} and stored 3,9, so the stored 9 replaces the first
    // value and the rest stay initial, giving {9,5,6}. Key 8's stored line starts with 2, not 3,
    // so its initial {4,5} is used as is.
    Assert.Equal(new[] { 9, 5, 6 }, new[] { myShorter.GetData(0), myShorter.GetData(1), myShorter.GetData(2) });
    Assert.Equal(new[] { 4, 5 }, new[] { myOtherKey.GetData(0), myOtherKey.GetData(1) });
    // Index 2 lies past key 8's two-entry table, and the asserts expect neither stored string to
    // be rewritten by the record that follows.
    myOtherKey.SetData(2, 1);
    itsScene.itsField.BroadcastMessage("RecordStatus");
    Assert.Equal("3,9", PlayerPrefs.GetString("B000007", ""));
    Assert.Equal("2,9,9", PlayerPrefs.GetString("B000008", ""));
    // Once a value changes, the next record writes the access key followed by the whole table: 3,
    // then 9,7,6.
    myShorter.SetData(1, 7);
    itsScene.itsField.BroadcastMessage("RecordStatus");
    Assert.Equal("3,9,7,6", PlayerPrefs.GetString("B000007", ""));
  }

  [Fact]
  public void StatusTableOnlyGrows() {
    // T1's three stored values are fewer than its five initial ones, T2's are more than its two,
    // and T3 has nothing stored.
    PlayerPrefs.SetString("T1", "1,2,3");
    PlayerPrefs.SetString("T2", "1,2,3");
    Table("T1", 7, 8, 9, 10, 11);
    Table("T2", 7, 8);
    StatusTableManager myNew = Table("T3", 7, 8);
    Engine.Frame();
    // After one frame the new table has written its initial data.
    Assert.Equal("7,8", PlayerPrefs.GetString("T3", ""));
    // RevertData reloads the "5,5" set here, so the SaveData that follows writes it over the "0".
    PlayerPrefs.SetString("T3", "5,5");
    myNew.RevertData();
    PlayerPrefs.SetString("T3", "0");
    myNew.SaveData();
    Engine.Reset();
    // Worked case: T1 keeps its stored 1,2,3 and takes the initial tail 10,11; T2 keeps all three
    // stored values even though its initial data has only two.
    Assert.Equal("1,2,3,10,11", PlayerPrefs.GetString("T1", ""));
    Assert.Equal("1,2,3", PlayerPrefs.GetString("T2", ""));
    Assert.Equal("5,5", PlayerPrefs.GetString("T3", ""));
  }

  /// <summary>
  /// Adds a status manager under the field with access key 3.
  /// </summary>
  FieldStatusManager Manager(int theEntryKey, params int[] theTable) {
    FieldStatusManager myManager = ExampleScene.Child(itsScene.itsField, "Status", Vector3.zero).AddComponent<FieldStatusManager>();
    myManager.itsEntryKey = theEntryKey;
    myManager.itsAccessKey = 3;
    myManager.itsInitialTable = theTable;
    return myManager;
  }

  static StatusTableManager Table(string theKey, params int[] theData) {
    StatusTableManager myTable = new GameObject(theKey).AddComponent<StatusTableManager>();
    myTable.itsKeyString = theKey;
    myTable.itsInitialData = theData;
    return myTable;
  }
}

public class RespawnTests : EngineTest {
  [Fact]
  public void Respawn() {
    // With "0,2" already stored, the switch is expected to be lowered at -0.068 after 1.5 s.
    PlayerPrefs.SetString("B000001", "0,2");
    Engine.Run(1.5f);
    Assert.Equal(-0.068, itsScene.itsSwitch.transform.localPosition.y, 3);
    Assert.True(FreePlay());
    // Three seconds of walking forward must drain the vigor needle below 0.95.
    Engine.SetAxis("Forward", 1);
    Engine.Run(3);
    Engine.SetAxis("Forward", 0);
    Assert.True(Vigor() < 0.95f);
    // Within 1 s, RevertPlayer puts the player back at the origin with full vigor and free play.
    RespawnController.RevertPlayer();
    Engine.Run(1);
    Assert.Equal(Vector3.zero, itsScene.itsPlayer.transform.position);
    Assert.True(Vigor() > 0.99f && FreePlay());
    // The entry is expected to read "0,0" after this second press, the quit request and the reset.
    Engine.Mouse(itsScene.itsSwitch, "OnMouseDown");
    Engine.Run(0.5f);
    // The next occurrence teleported to here lies at (20, 0, 0).
    RespawnController.TeleportPlayer(RespawnController.GetNextOccurrence());
    Engine.Run(1);
    Assert.Equal(new Vector3(20, 0, 0), itsScene.itsPlayer.transform.position);
    RespawnController.ExitPlayer();
    Assert.True(Engine.quitRequested);
    Engine.Reset();
    Assert.Equal("0,0", PlayerPrefs.GetString("B000001", ""));
  }

  [Fact]
  public void RevertingReturnsToTheLastRecordPointAfterWhichTheStartComesNext() {
    Engine.Run(1.5f);
    // Teleporting makes (20, 0, 0) the last record point, so after the walk RevertPlayer returns
    // there, and the occurrence after it is 0, the start.
    RespawnController.TeleportPlayer(RespawnController.GetNextOccurrence());
    Engine.Run(1.5f);
    Engine.SetAxis("Forward", 1);
    Engine.Run(1);
    Engine.SetAxis("Forward", 0);
    RespawnController.RevertPlayer();
    Engine.Run(1);
    Assert.Equal(new Vector3(20, 0, 0), itsScene.itsPlayer.transform.position);
    Assert.Equal(0, RespawnController.GetNextOccurrence());
  }

  /// <summary>
  /// Free play means the camera's view mask plane is hidden and a button was drawn at screen x 905.
  /// </summary>
  bool FreePlay() {
    return !itsScene.itsCamera.transform.Find("ViewMaskPlane").GetComponent<Renderer>().enabled
      && Engine.drawn.Exists(d => d.kind == "Button" && d.screenRect.x == 905);
  }

  /// <summary>The level the HUD needle shows: it turns from -50 (empty) to 50 degrees (full).</summary>
  float Vigor() {
    // The needle rect's centre minus 0.06666 × 960 (about 64), divided by 12, is the sine of its
    // turn. Worked numbers: a centred needle gives asin(0) = 0°, so (0 + 50) / 100 = 0.5; an
    // offset of 12 × sin 50° ≈ 9.19 gives 1.
    Texture myNeedle = itsScene.itsPlayer.GetComponent<GamePlayerController>().itsVigorLevelPicture;
    Rect myRect = Engine.drawn.Find(d => d.texture == myNeedle).screenRect;
    return (Mathf.Asin((myRect.x + myRect.width / 2 - 0.06666f * 960) / 12) * Mathf.Rad2Deg + 50) / 100;
  }
}
