using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine and empty PlayerPrefs, with the example's scene built.
/// </summary>
public abstract class EngineTest {
  protected readonly ExampleScene itsScene;

  protected EngineTest() {
    Engine.Reset();
    PlayerPrefs.DeleteAll();
    PlayerPrefs.Save();
    itsScene = ExampleScene.Build();
  }

  /// <summary>A new object under the parent, at that local position.</summary>
  protected static GameObject Put(GameObject theParent, string theName, float x = 0, float y = 0, float z = 0) {
    return ExampleScene.Child(theParent, theName, new Vector3(x, y, z));
  }
  /// <summary>The same with a Collider, and the component added to it.</summary>
  protected static T Add<T>(GameObject theParent, string theName, float x = 0, float y = 0, float z = 0) where T : Component, new() {
    GameObject myObject = Put(theParent, theName, x, y, z);
    myObject.AddComponent<Collider>();
    return myObject.AddComponent<T>();
  }
  /// <summary>Places the player on a floor there; the camera takes the view in the frame run.</summary>
  protected void Stand(float x, float z, float y = 0) {
    Engine.floorHeight = y;
    itsScene.itsPlayer.transform.position = new Vector3(x, y, z);
    Engine.Frame();
  }
  /// <summary>Broadcasts over the field as the game's scripts do, wanting no receiver.</summary>
  protected void Tell(string theMessage) {
    itsScene.itsField.BroadcastMessage(theMessage, null, SendMessageOptions.DontRequireReceiver);
  }

  /// <summary>Frames until the test holds, at most that many seconds; true when it held.</summary>
  protected static bool RunUntil(Func<bool> theTest, float theSeconds) {
    for (int i = Mathf.RoundToInt(theSeconds / Engine.step); 0 < i; i--) {
      if (theTest()) return true;
      Engine.Frame();
    }
    return theTest();
  }
}
