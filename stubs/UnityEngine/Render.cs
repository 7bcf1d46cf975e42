// A stand-in for the Unity engine: GUI, cameras, renderers, lights, particles, sound and the
// character controller, written from what the game's scripts call and Unity's documented
// behaviour. Nothing is drawn or heard: what the scripts ask for is kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine {
  public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
  public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

  public class Texture : Object {}
  /// <summary>A blank placeholder picture.</summary>
  public sealed class Texture2D : Texture {
    public Texture2D(int width, int height) {}
  }
  public sealed class GUIStyle {}
  public sealed class AudioClip : Object {}
  public sealed class Material : Object {
    public Color color = new Color(1, 1, 1, 1);
    public Vector2 mainTextureOffset;
  }

  /// <summary>One thing OnGUI drew: a Button, Label or Texture, with its rect on the screen.</summary>
  public sealed class GuiRecord {
    public string kind;
    public string text;
    public Texture texture;
    public Rect screenRect;
    public override string ToString() { return kind + " \"" + text + "\" " + screenRect; }
  }

  public static class GUI {
    public static Matrix4x4 matrix = Matrix4x4.identity;
    internal static Vector2? itsClick;

    /// <summary>True in the frame when the host's click falls inside the rect under GUI.matrix.</summary>
    public static bool Button(Rect position, string text, GUIStyle style) {
      Record("Button", text, null, position);
      if (itsClick == null) return false;
      Vector3 myPoint = matrix.inverse.MultiplyPoint3x4(new Vector3(itsClick.Value.x, itsClick.Value.y, 0));
      if (!position.Contains(new Vector2(myPoint.x, myPoint.y))) return false;
      itsClick = null;
      return true;
    }
    public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text, null, position); }
    public static void DrawTexture(Rect position, Texture image) { Record("Texture", null, image, position); }
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("Texture", null, image, position); }

    static void Record(string theKind, string theText, Texture theTexture, Rect thePosition) {
      float myMinX = float.MaxValue, myMinY = float.MaxValue, myMaxX = float.MinValue, myMaxY = float.MinValue;
      foreach (Vector2 myCorner in new[] { new Vector2(thePosition.x, thePosition.y), new Vector2(thePosition.x + thePosition.width, thePosition.y),
                                          new Vector2(thePosition.x, thePosition.y + thePosition.height), new Vector2(thePosition.x + thePosition.width, thePosition.y + thePosition.height) }) {
        Vector3 myPoint = matrix.MultiplyPoint3x4(new Vector3(myCorner.x, myCorner.y, 0));
        myMinX = Mathf.Min(myMinX, myPoint.x); myMinY = Mathf.Min(myMinY, myPoint.y);
        myMaxX = Mathf.Max(myMaxX, myPoint.x); myMaxY = Mathf.Max(myMaxY, myPoint.y);
      }
      Engine.drawn.Add(new GuiRecord { kind = theKind, text = theText, texture = theTexture, screenRect = new Rect(myMinX, myMinY, myMaxX - myMinX, myMaxY - myMinY) });
    }
  }

  public static class RenderSettings {
    public static Color fogColor;
    public static float fogDensity;
  }

  public sealed class Camera : Behaviour {
    public Rect rect = new Rect(0, 0, 1, 1);
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    /// <summary>The first enabled camera tagged MainCamera.</summary>
    public static Camera main {
      get {
        foreach (GameObject myObject in Engine.itsObjects) {
          Camera myCamera = myObject.GetComponent<Camera>();
          if (myObject.isLive && myObject.tag == "MainCamera" && myCamera && myCamera.enabled) return myCamera;
        }
        return null;
      }
    }
  }

  public class Renderer : Component {
    public bool enabled = true;
    Material itsMaterial;
    public Material material { get { return itsMaterial ?? (itsMaterial = new Material()); } set { itsMaterial = value; } }
  }

  public sealed class LineRenderer : Renderer {
    List<Vector3> itsPositions = new List<Vector3> { Vector3.zero, Vector3.zero };
    public float startWidth, endWidth;
    public Color startColor, endColor;
    public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    public void SetPosition(int index, Vector3 position) { itsPositions[index] = position; }
    public Vector3 GetPosition(int index) { return itsPositions[index]; }
    internal override Component Copy() {
      LineRenderer myCopy = (LineRenderer)base.Copy();
      myCopy.itsPositions = new List<Vector3>(itsPositions);
      return myCopy;
    }
  }

  public sealed class Light : Behaviour {}

  public sealed class ParticleEmitter : Component {
    public bool emit;
  }

  public sealed class AudioSource : Behaviour {
    /// <summary>Kept in Engine.played.</summary>
    public void PlayOneShot(AudioClip clip, float volumeScale) { Engine.played.Add(clip); }
  }

  public class Collider : Component {
    public bool enabled = true;
  }

  public sealed class ControllerColliderHit {
    public Vector3 normal { get; internal set; }
  }

  /// <summary>
  /// Moves its object. A move that ends on or below Engine's floor stands on it: grounded, with an
  /// OnControllerColliderHit whose normal is the floor's. A move of zero touches nothing.
  /// </summary>
  public sealed class CharacterController : Collider {
    public bool isGrounded { get; private set; }
    public Vector3 velocity { get; private set; }
    public void Move(Vector3 motion) {
      Vector3 myStart = transform.position;
      Vector3 myEnd = myStart + motion;
      isGrounded = 0 < motion.magnitude && myEnd.y <= Engine.floorHeight;
      if (isGrounded) myEnd.y = Engine.floorHeight;
      transform.position = myEnd;
      velocity = 0 < Time.deltaTime ? (myEnd - myStart) / Time.deltaTime : Vector3.zero;
      if (isGrounded) SendMessage("OnControllerColliderHit", new ControllerColliderHit { normal = Engine.floorNormal }, SendMessageOptions.DontRequireReceiver);
    }
  }
}
