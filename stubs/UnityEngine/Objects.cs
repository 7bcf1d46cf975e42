// A stand-in for the Unity engine: objects, components, behaviours, messages, coroutines and
// transforms, written from what the game's scripts call and Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
  public enum Space { World, Self }

  public class Object {
    string itsName;
    internal bool itsDestroyed;
    public virtual string name { get { return itsName; } set { itsName = value; } }
    /// <summary>A destroyed or null object is false, and so is a component of a destroyed game object.</summary>
    public static implicit operator bool(Object theObject) {
      Component myComponent = theObject as Component;
      return (object)theObject != null && !theObject.itsDestroyed && (myComponent == null || !myComponent.gameObject.itsDestroyed);
    }
    /// <summary>Copies a game object with its children and components into the scene.</summary>
    public static Object Instantiate(Object original) {
      // A component passed here fails the cast with an InvalidCastException, while Unity accepts
      // any object and, given a component, copies its whole game object and returns the copy's
      // component.
      return ((GameObject)original).Copy(null);
    }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      GameObject myCopy = ((GameObject)original).Copy(null);
      myCopy.transform.position = position;
      myCopy.transform.rotation = rotation;
      return myCopy;
    }
    /// <summary>Removes the game object at the end of this frame.</summary>
    public static void Destroy(Object obj) { Destroy(obj, 0); }
    /// <summary>
    /// Only game objects can be destroyed in this stub, because a component fails the cast; Unity
    /// removes just that component from its object.
    /// </summary>
    public static void Destroy(Object obj, float t) { Engine.itsDestroys.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t)); }
    public static Object[] FindObjectsOfType(Type type) {
      List<Object> myFound = new List<Object>();
      // Only components are gathered here, so typeof(GameObject) gives an empty array, while Unity
      // returns the active game objects for that type.
      foreach (GameObject myObject in Engine.itsObjects)
        if (myObject.isLive) foreach (Component myComponent in myObject.itsComponents)
          if (type.IsInstanceOfType(myComponent)) myFound.Add(myComponent);
      return myFound.ToArray();
    }
  }

  public sealed class GameObject : Object {
    public string tag = "Untagged";
    internal readonly List<Component> itsComponents = new List<Component>();
    internal bool itsPrefab;
    public Transform transform { get; private set; }

    public GameObject(string name) {
      this.name = name;
      transform = Attach(new Transform());
      Engine.itsObjects.Add(this);
    }
    internal bool isLive { get { return !itsDestroyed && !itsPrefab; } }
    /// <summary>The first live object in the scene with that name.</summary>
    public static GameObject Find(string name) {
      // Names are compared whole here. Unity also takes a path, with names joined by '/', and
      // walks the hierarchy; here a path matches only an object whose name is that exact string.
      foreach (GameObject myObject in Engine.itsObjects) if (myObject.isLive && myObject.name == name) return myObject;
      return null;
    }

    public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }
    T Attach<T>(T theComponent) where T : Component {
      theComponent.gameObject = this;
      itsComponents.Add(theComponent);
      if (theComponent is MonoBehaviour) Engine.itsBehaviours.Add(theComponent as MonoBehaviour);
      return theComponent;
    }
    public T GetComponent<T>() where T : Component {
      foreach (Component myComponent in itsComponents) if (myComponent is T) return (T)myComponent;
      return null;
    }

    /// <summary>The copy takes the original's field values; its behaviours wake in the next frame.</summary>
    internal GameObject Copy(Transform theParent) {
      GameObject myCopy = new GameObject(name + (theParent == null ? "(Clone)" : ""));
      myCopy.tag = tag;
      myCopy.transform.parent = theParent;
      myCopy.transform.localPosition = transform.localPosition;
      myCopy.transform.localRotation = transform.localRotation;
      myCopy.transform.localScale = transform.localScale;
      foreach (Component myComponent in itsComponents)
        if (!(myComponent is Transform)) myCopy.Attach(myComponent.Copy());
      foreach (Transform myChild in transform.itsChildren.ToArray()) myChild.gameObject.Copy(myCopy.transform);
      return myCopy;
    }

    public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    /// <summary>
    /// Calls the method of that name, whatever its access, on every behaviour of this object; one
    /// that returns IEnumerator starts as a coroutine. A missing required receiver is reported.
    /// </summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      if (!Receive(methodName, value, false) && options == SendMessageOptions.RequireReceiver)
        Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + name + ")");
    }
    public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    /// <summary>The same on this object and every one below it; a missing receiver is reported once, for the whole hierarchy.</summary>
    public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
      if (!Receive(methodName, value, true) && options == SendMessageOptions.RequireReceiver)
        Console.Error.WriteLine("BroadcastMessage " + methodName + " has no receiver!");
    }
    /// <summary>Hands the message to this object's behaviours, and with theChildren to all below it; true when one received it.</summary>
    bool Receive(string methodName, object value, bool theChildren) {
      bool myFound = false;
      foreach (Component myComponent in itsComponents.ToArray()) {
        MonoBehaviour myBehaviour = myComponent as MonoBehaviour;
        if (myBehaviour != null) myFound |= myBehaviour.Receive(methodName, value);
      }
      if (theChildren) foreach (Transform myChild in transform.itsChildren.ToArray()) myFound |= myChild.gameObject.Receive(methodName, value, true);
      return myFound;
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }
    public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
    public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
    public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
    /// <summary>
    /// MemberwiseClone copies every field as it stands. Lists and arrays stay shared with the
    /// original, and references into the original's hierarchy still point there. Unity deep-copies
    /// serialized fields and remaps such references to the clone.
    /// </summary>
    internal virtual Component Copy() { return (Component)MemberwiseClone(); }
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    static readonly Dictionary<(Type, string, Type), MethodInfo> itsMethods = new Dictionary<(Type, string, Type), MethodInfo>();
    public bool useGUILayout = true;
    internal bool itsAwoken;
    internal bool itsStarted;

    internal override Component Copy() {
      MonoBehaviour myCopy = (MonoBehaviour)base.Copy();
      myCopy.itsAwoken = false;
      myCopy.itsStarted = false;
      return myCopy;
    }
    /// <summary>
    /// This goes to standard output, while Unity's print logs through Debug.Log to its console.
    /// </summary>
    public static void print(object message) { Console.WriteLine(message); }

    /// <summary>Runs the routine at once up to its first yield, then once a frame as it asks.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
      Coroutine myRoutine = new Coroutine(this, routine);
      Engine.itsRoutines.Add(myRoutine);
      myRoutine.Resume();
      return myRoutine;
    }
    public void StopAllCoroutines() {
      foreach (Coroutine myRoutine in Engine.itsRoutines) if (myRoutine.itsOwner == this) myRoutine.itsDone = true;
    }

    internal MethodInfo Method(string theName, object theValue) {
      (Type, string, Type) myKey = (GetType(), theName, theValue == null ? null : theValue.GetType());
      MethodInfo myMethod;
      if (!itsMethods.TryGetValue(myKey, out myMethod)) {
        for (Type myType = GetType(); myMethod == null && myType != typeof(MonoBehaviour); myType = myType.BaseType)
          foreach (MethodInfo myCandidate in myType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            ParameterInfo[] myParameters = myCandidate.GetParameters();
            if (myCandidate.Name == theName && (myParameters.Length == 0 || (theValue != null && myParameters.Length == 1 && myParameters[0].ParameterType.IsInstanceOfType(theValue))))
              if (myMethod == null || myParameters.Length == 1) myMethod = myCandidate;
          }
        itsMethods[myKey] = myMethod;
      }
      return myMethod;
    }
    internal bool Receive(string theName, object theValue) {
      MethodInfo myMethod = Method(theName, theValue);
      if (myMethod == null) return false;
      object myResult = myMethod.Invoke(this, BindingFlags.DoNotWrapExceptions, null, myMethod.GetParameters().Length == 0 ? null : new object[] { theValue }, null);
      if (myResult is IEnumerator) StartCoroutine((IEnumerator)myResult);
      return true;
    }
  }

  public class YieldInstruction {}

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float itsSeconds;
    public WaitForSeconds(float seconds) { itsSeconds = seconds; }
  }

  /// <summary>
  /// A running routine. null or 0 waits a frame, WaitForSeconds waits scaled time, a Coroutine
  /// waits for that one to end.
  /// </summary>
  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour itsOwner;
    readonly IEnumerator itsRoutine;
    internal bool itsDone;
    int itsFrame;
    float itsUntil;
    Coroutine itsInner;

    internal Coroutine(MonoBehaviour theOwner, IEnumerator theRoutine) { itsOwner = theOwner; itsRoutine = theRoutine; }
    internal bool isReady {
      get { return Engine.frameCount > itsFrame && Time.time >= itsUntil && (itsInner == null || itsInner.itsDone); }
    }
    internal void Resume() {
      if (itsDone || !itsOwner.gameObject.isLive || !itsRoutine.MoveNext()) { itsDone = true; return; }
      object myYield = itsRoutine.Current;
      itsFrame = Engine.frameCount;
      itsUntil = myYield is WaitForSeconds ? Time.time + ((WaitForSeconds)myYield).itsSeconds : 0;
      itsInner = myYield as Coroutine;
    }
  }

  /// <summary>
  /// Position, rotation and scale under a parent. Euler angles read back in [0, 360); those set
  /// directly are read back as set.
  /// </summary>
  public sealed class Transform : Component, IEnumerable {
    Vector3 itsLocalPosition;
    Quaternion itsLocalRotation = Quaternion.identity;
    Vector3 itsLocalEuler;
    bool itsEulerSet = true;
    Transform itsParent;
    internal readonly List<Transform> itsChildren = new List<Transform>();

    public Vector3 localScale = Vector3.one;
    public Vector3 localPosition { get { return itsLocalPosition; } set { itsLocalPosition = value; } }
    public Quaternion localRotation {
      get { return itsLocalRotation; }
      set { itsLocalRotation = value; itsEulerSet = false; }
    }
    public Vector3 localEulerAngles {
      get { return itsEulerSet ? itsLocalEuler : itsLocalRotation.eulerAngles; }
      set {
        itsLocalRotation = Quaternion.Euler(value);
        itsLocalEuler = new Vector3(Quaternion.Wrap(value.x), Quaternion.Wrap(value.y), Quaternion.Wrap(value.z));
        itsEulerSet = true;
      }
    }
    public Vector3 position {
      get { return itsParent == null ? itsLocalPosition : itsParent.TransformPoint(itsLocalPosition); }
      set { itsLocalPosition = itsParent == null ? value : itsParent.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
      get { return itsParent == null ? itsLocalRotation : itsParent.rotation * itsLocalRotation; }
      set { localRotation = itsParent == null ? value : Quaternion.Inverse(itsParent.rotation) * value; }
    }
    public Vector3 eulerAngles {
      get { return itsParent == null ? localEulerAngles : rotation.eulerAngles; }
      set { if (itsParent == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
    }
    public Vector3 forward { get { return rotation * Vector3.forward; } }
    /// <summary>Setting the parent keeps the world position and rotation.</summary>
    public Transform parent {
      get { return itsParent; }
      set {
        Vector3 myPosition = position;
        Quaternion myRotation = rotation;
        if (itsParent != null) itsParent.itsChildren.Remove(this);
        itsParent = value;
        if (value != null) value.itsChildren.Add(this);
        position = myPosition;
        rotation = myRotation;
      }
    }
    public Transform root { get { return itsParent == null ? this : itsParent.root; } }
    /// <summary>The children, in the order they were added.</summary>
    public IEnumerator GetEnumerator() { return itsChildren.ToArray().GetEnumerator(); }
    public Transform Find(string name) {
      // Only direct children are searched here, by whole name. Unity's Transform.Find also follows
      // a '/'-separated path down through grandchildren.
      foreach (Transform myChild in itsChildren) if (myChild.name == name) return myChild;
      return null;
    }
    public void Rotate(Vector3 eulerAngles) { localRotation = itsLocalRotation * Quaternion.Euler(eulerAngles); }
    public void Translate(Vector3 translation, Space relativeTo) {
      position += relativeTo == Space.World ? translation : rotation * translation;
    }
    public void LookAt(Vector3 worldPosition) {
      Vector3 myDirection = worldPosition - position;
      float myFlat = Mathf.Sqrt(myDirection.x * myDirection.x + myDirection.z * myDirection.z);
      rotation = Quaternion.Euler(-Mathf.Atan2(myDirection.y, myFlat) * Mathf.Rad2Deg, Mathf.Atan2(myDirection.x, myDirection.z) * Mathf.Rad2Deg, 0);
    }
    public Vector3 TransformPoint(Vector3 position) {
      Vector3 myPoint = itsLocalPosition + itsLocalRotation * Vector3.Scale(localScale, position);
      return itsParent == null ? myPoint : itsParent.TransformPoint(myPoint);
    }
    public Vector3 InverseTransformPoint(Vector3 position) {
      Vector3 myPoint = Quaternion.Inverse(itsLocalRotation) * ((itsParent == null ? position : itsParent.InverseTransformPoint(position)) - itsLocalPosition);
      return new Vector3(myPoint.x / localScale.x, myPoint.y / localScale.y, myPoint.z / localScale.z);
    }
    public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
  }
}
