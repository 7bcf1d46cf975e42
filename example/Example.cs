using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the example scene from typed commands, one a line: forward V, turn V, break, void,
/// shift on|off, click X Y (a screen point), click NAME (an object), touch NAME (the player enters
/// its trigger), show NAME (prints the object and all below it), wait SECONDS, quit. After each
/// command but show it prints the player's position and what the GUI drew in the last frame.
/// </summary>
public static class Example {
  public static void Main() {
    Engine.Reset();
    ExampleScene myScene = ExampleScene.Build();
    Play(0.2f, myScene);
    string myLine;
    while (!Engine.quitRequested && (myLine = Console.ReadLine()) != null) {
      string[] myWords = myLine.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
      if (myWords.Length == 0) continue;
      string myArgument = myWords.Length > 1 ? myWords[1] : "";
      GameObject myObject = GameObject.Find(myArgument);
      float myWait = 0.2f;
      switch (myWords[0]) {
      case "forward": Engine.SetAxis("Forward", Number(myArgument)); break;
      case "turn": Engine.SetAxis("Turn", Number(myArgument)); break;
      case "break": Engine.PressButton("Break"); break;
      case "void": Engine.PressButton("Void"); break;
      case "shift": Engine.HoldKey(KeyCode.LeftShift, myArgument == "on"); break;
      case "click":
        string[] myPoint = myArgument.Split(' ');
        float myX, myY;
        if (myPoint.Length == 2 && float.TryParse(myPoint[0], NumberStyles.Float, CultureInfo.InvariantCulture, out myX)
            && float.TryParse(myPoint[1], NumberStyles.Float, CultureInfo.InvariantCulture, out myY)) Engine.Click(myX, myY);
        else if (myObject) Engine.Mouse(myObject, "OnMouseDown");
        else Console.WriteLine("no object " + myArgument);
        break;
      case "touch":
        if (myObject) Engine.Trigger(myObject, "OnTriggerEnter", myScene.itsPlayer.GetComponent<Collider>());
        else Console.WriteLine("no object " + myArgument);
        break;
      case "show":
        if (myObject) Show(myObject.transform, "  ");
        else Console.WriteLine("no object " + myArgument);
        continue;
      case "wait": myWait = Number(myArgument); break;
      case "quit": return;
      default: Console.WriteLine("unknown command " + myWords[0]); continue;
      }
      Play(myWait, myScene);
    }
  }

  static float Number(string theText) {
    float myValue;
    return float.TryParse(theText, NumberStyles.Float, CultureInfo.InvariantCulture, out myValue) ? myValue : 0;
  }

  /// <summary>
  /// What a screen would show of the object and all below it, a line each: where it is, how it is
  /// turned, and whether it is drawn and solid.
  /// </summary>
  static void Show(Transform theObject, string theIndent) {
    Renderer myRenderer = theObject.renderer;
    Collider myCollider = theObject.collider;
    Console.WriteLine(theIndent + theObject.name + " " + theObject.position + " euler " + theObject.localEulerAngles
      + (myRenderer ? " renderer " + (myRenderer.enabled ? "on" : "off") : "")
      + (myCollider ? " collider " + (myCollider.enabled ? "on" : "off") : ""));
    foreach (Transform myChild in theObject) Show(myChild, theIndent + "  ");
  }

  /// <summary>Runs frames for that many seconds, or until the game asks to quit, then prints what is seen.</summary>
  static void Play(float theSeconds, ExampleScene theScene) {
    for (int i = Math.Max(1, Mathf.RoundToInt(theSeconds / Engine.step)); 0 < i && !Engine.quitRequested; i--) Engine.Frame();
    Console.WriteLine("player " + theScene.itsPlayer.transform.position + (Engine.quitRequested ? " quit" : ""));
    foreach (GuiRecord myRecord in Engine.drawn) if (myRecord.kind != "Texture") Console.WriteLine("  " + myRecord);
  }
}
