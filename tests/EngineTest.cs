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

  /// <summary>Frames until the test holds, at most that many seconds; true when it held.</summary>
  protected static bool RunUntil(Func<bool> theTest, float theSeconds) {
    for (int i = Mathf.RoundToInt(theSeconds / Engine.step); 0 < i; i--) {
      if (theTest()) return true;
      Engine.Frame();
    }
    return theTest();
  }
}
