// A stand-in for the Unity engine: the frame loop that the engine runs, time, input, screen,
// application and PlayerPrefs. Engine is the stand-in's own host API, not Unity's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  /// <summary>
  /// The engine's part: the host builds objects as a scene would, then steps frames and hands in
  /// input, clicks and trigger contacts.
  /// </summary>
  public static class Engine {
    internal static readonly List<GameObject> itsObjects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> itsBehaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> itsRoutines = new List<Coroutine>();
    internal static readonly List<KeyValuePair<GameObject, float>> itsDestroys = new List<KeyValuePair<GameObject, float>>();
    /// <summary>Unscaled seconds a frame.</summary>
    public const float step = 0.02f;
    public static int frameCount { get; private set; }
    /// <summary>The height of the plain floor that CharacterController.Move stops on, and its normal.</summary>
    public static float floorHeight;
    public static Vector3 floorNormal = Vector3.up;
    public static bool quitRequested { get; internal set; }
    /// <summary>What OnGUI drew in the last frame, and what was played since the reset.</summary>
    public static readonly List<GuiRecord> drawn = new List<GuiRecord>();
    public static readonly List<AudioClip> played = new List<AudioClip>();

    /// <summary>Unloads the scene and clears time, input and what was drawn; PlayerPrefs are read again.</summary>
    public static void Reset() {
      foreach (GameObject myObject in itsObjects) myObject.itsDestroyed = true;
      itsObjects.Clear();
      itsBehaviours.Clear();
      itsRoutines.Clear();
      itsDestroys.Clear();
      frameCount = 0;
      Time.time = 0;
      Time.deltaTime = 0;
      Time.timeScale = 1;
      Input.Clear();
      GUI.matrix = Matrix4x4.identity;
      GUI.itsClick = null;
      drawn.Clear();
      played.Clear();
      quitRequested = false;
      floorHeight = 0;
      floorNormal = Vector3.up;
      Screen.width = 960;
      Screen.height = 600;
      PlayerPrefs.Reload();
    }

    /// <summary>Takes the object and its children out of the scene, as a prefab to instantiate.</summary>
    public static GameObject Prefab(GameObject theObject) {
      theObject.itsPrefab = true;
      foreach (Transform myChild in theObject.transform.itsChildren) Prefab(myChild.gameObject);
      return theObject;
    }

    /// <summary>
    /// One frame: Awake for new behaviours, then their Start, Update, coroutines, LateUpdate,
    /// OnGUI, and the destroys that are due.
    /// </summary>
    public static void Frame() {
      frameCount++;
      Time.deltaTime = step * Time.timeScale;
      Time.time += Time.deltaTime;
      Input.NextFrame();
      List<MonoBehaviour> myNew;
      while ((myNew = Live(b => !b.itsAwoken)).Count > 0)
        foreach (MonoBehaviour myBehaviour in myNew) {
          myBehaviour.itsAwoken = true;
          Call(myBehaviour, "Awake");
        }
      foreach (MonoBehaviour myBehaviour in Live(b => !b.itsStarted && b.enabled)) {
        myBehaviour.itsStarted = true;
        Call(myBehaviour, "Start");
      }
      foreach (MonoBehaviour myBehaviour in Live(b => b.itsStarted && b.enabled)) Call(myBehaviour, "Update");
      for (int i = 0; i < itsRoutines.Count; i++) if (itsRoutines[i].isReady) itsRoutines[i].Resume();
      itsRoutines.RemoveAll(r => r.itsDone);
      foreach (MonoBehaviour myBehaviour in Live(b => b.itsStarted && b.enabled)) Call(myBehaviour, "LateUpdate");
      drawn.Clear();
      foreach (MonoBehaviour myBehaviour in Live(b => b.itsStarted && b.enabled)) {
        GUI.matrix = Matrix4x4.identity;
        Call(myBehaviour, "OnGUI");
      }
      GUI.itsClick = null;
      foreach (KeyValuePair<GameObject, float> myDestroy in itsDestroys.Where(d => d.Value <= Time.time).ToList()) {
        itsDestroys.Remove(myDestroy);
        Unload(myDestroy.Key);
      }
      itsBehaviours.RemoveAll(b => b.gameObject.itsDestroyed);
    }
    /// <summary>Frames for that many unscaled seconds.</summary>
    public static void Run(float seconds) {
      for (int i = Mathf.RoundToInt(seconds / step); 0 < i; i--) Frame();
    }

    static List<MonoBehaviour> Live(Func<MonoBehaviour, bool> theTest) {
      return itsBehaviours.Where(b => b.gameObject.isLive && theTest(b)).ToList();
    }
    static void Call(MonoBehaviour theBehaviour, string theName) {
      if (theBehaviour.gameObject.isLive && theBehaviour.Method(theName, null) != null) theBehaviour.Receive(theName, null);
    }
    static void Unload(GameObject theObject) {
      theObject.itsDestroyed = true;
      theObject.transform.parent = null;
      itsObjects.Remove(theObject);
      foreach (Transform myChild in theObject.transform.itsChildren.ToArray()) Unload(myChild.gameObject);
    }

    public static void SetAxis(string axisName, float value) { Input.itsAxes[axisName] = value; }
    /// <summary>The button is down in the next frame only.</summary>
    public static void PressButton(string buttonName) { Input.itsPressed.Add(buttonName); }
    public static void HoldButton(string buttonName, bool held) {
      if (held) Input.itsHeld.Add(buttonName); else Input.itsHeld.Remove(buttonName);
    }
    public static void HoldKey(KeyCode key, bool held) {
      if (held) Input.itsKeys.Add(key); else Input.itsKeys.Remove(key);
    }
    /// <summary>A mouse click at a screen point (y down), seen by the GUI buttons of the next frame.</summary>
    public static void Click(float x, float y) { GUI.itsClick = new Vector2(x, y); }
    /// <summary>Sends OnMouseDown, OnMouseUp, OnMouseDrag or OnMouseExit to an object with an enabled collider.</summary>
    public static void Mouse(GameObject target, string message) {
      Collider myCollider = target.GetComponent<Collider>();
      if (myCollider && myCollider.enabled) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>Sends OnTriggerEnter or OnTriggerStay to a trigger whose collider is enabled.</summary>
    public static void Trigger(GameObject trigger, string message, Collider other) {
      Collider myCollider = trigger.GetComponent<Collider>();
      if (myCollider && myCollider.enabled && other.enabled) trigger.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
    }
    public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
  }

  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1;
  }

  public enum KeyCode { RightShift = 303, LeftShift = 304 }

  public static class Input {
    internal static readonly Dictionary<string, float> itsAxes = new Dictionary<string, float>();
    internal static readonly HashSet<string> itsHeld = new HashSet<string>();
    internal static readonly HashSet<string> itsPressed = new HashSet<string>();
    internal static readonly HashSet<KeyCode> itsKeys = new HashSet<KeyCode>();
    static readonly HashSet<string> itsDown = new HashSet<string>();
    static bool itsReset;

    internal static void NextFrame() {
      itsDown.Clear();
      itsDown.UnionWith(itsPressed);
      itsPressed.Clear();
      itsReset = false;
    }
    internal static void Clear() {
      itsAxes.Clear();
      itsHeld.Clear();
      itsPressed.Clear();
      itsKeys.Clear();
      NextFrame();
    }
    public static float GetAxis(string axisName) {
      float myValue;
      return !itsReset && itsAxes.TryGetValue(axisName, out myValue) ? myValue : 0;
    }
    public static bool GetButton(string buttonName) { return !itsReset && (itsHeld.Contains(buttonName) || itsDown.Contains(buttonName)); }
    public static bool GetButtonDown(string buttonName) { return !itsReset && itsDown.Contains(buttonName); }
    public static bool GetKey(KeyCode key) { return itsKeys.Contains(key); }
    /// <summary>Axes and buttons read 0 for the rest of this frame.</summary>
    public static void ResetInputAxes() { itsReset = true; }
  }

  public static class Screen {
    public static int width { get; internal set; } = 960;
    public static int height { get; internal set; } = 600;
  }

  public static class Application {
    public static bool isEditor { get { return false; } }
    /// <summary>Asks the host to end its run.</summary>
    public static void Quit() { Engine.quitRequested = true; }
  }

  /// <summary>
  /// Saved in a plain text file, one escaped key=value a line: the file named by the environment
  /// variable PLAYERPREFS_FILE, else playerprefs.txt in the working folder.
  /// </summary>
  public static class PlayerPrefs {
    static Dictionary<string, string> itsValues;

    static string path { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }
    static Dictionary<string, string> values {
      get {
        if (itsValues == null) {
          itsValues = new Dictionary<string, string>();
          if (File.Exists(path)) foreach (string myLine in File.ReadAllLines(path)) {
            string[] myPair = myLine.Split('=');
            itsValues[Uri.UnescapeDataString(myPair[0])] = Uri.UnescapeDataString(myPair[1]);
          }
        }
        return itsValues;
      }
    }
    internal static void Reload() { itsValues = null; }
    public static bool HasKey(string key) { return values.ContainsKey(key); }
    public static string GetString(string key, string defaultValue) {
      string myValue;
      return values.TryGetValue(key, out myValue) ? myValue : defaultValue;
    }
    public static void SetString(string key, string value) { values[key] = value; }
    public static void DeleteAll() { values.Clear(); }
    public static void Save() {
      File.WriteAllLines(path, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
    }
  }
}
