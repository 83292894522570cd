// Stand-in for the Unity engine (objects, game objects, components), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    internal bool destroyed;
    public virtual string name { get; set; }

    // A destroyed object counts as null.
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object b && this == b;
    public override int GetHashCode() => base.GetHashCode();

    public static Object Instantiate(Object original) => copy(original, false, default, default);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => copy(original, true, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)copy(original, false, default, default);

    // The object goes at the end of the frame or host event (Engine.endEvent).
    public static void Destroy(Object o) { if (o) Engine.doomed.Add(o); }

    public static void DontDestroyOnLoad(Object o) {
      if (o is Component c) o = c.gameObject;
      if (o is GameObject g) g.kept = true;
    }

    // A GameObject is copied with its children: each component is made anew and gets the original's
    // public fields; references into the copied hierarchy (also in arrays and lists) point at the copies.
    static Object copy(Object o, bool place, Vector3 p, Quaternion r) {
      if (o is not GameObject src) {
        Object c = (Object)o.MemberwiseClone();
        c.name = o.name + "(Clone)";
        return c;
      }
      var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
      var originals = new List<Component>();
      GameObject g = copyTree(src, null, map, originals);
      g.name = src.name + "(Clone)";
      g.transform.lp = place ? p : src.transform.position;
      g.transform.lr = place ? r : src.transform.rotation;
      foreach (Component c in originals) {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
          if (!f.IsInitOnly) f.SetValue(map[c], remap(f.GetValue(c), map));
        }
      }
      foreach (Component c in originals) {
        if (map[c] is MonoBehaviour b) Engine.awake(b);
      }
      return g;
    }

    static GameObject copyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> originals) {
      GameObject g = new GameObject(src.name) { tag = src.tag, active = src.active };
      if (src.transform is RectTransform) g.AddComponent<RectTransform>();
      Transform s = src.transform, t = g.transform;
      t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
      if (parent is not null) t.SetParent(parent, false);
      map[src] = g;
      foreach (Component c in src.comps) {
        map[c] = c is Transform ? t : g.add((Component)Activator.CreateInstance(c.GetType()));
        originals.Add(c);
      }
      foreach (Transform k in s.kids) copyTree(k.gameObject, t, map, originals);
      return g;
    }

    static object remap(object v, Dictionary<object, object> map) {
      if (v is null) return null;
      if (map.TryGetValue(v, out object n)) return n;
      if (v is Array a && a.Rank == 1) {
        Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) b.SetValue(remap(a.GetValue(i), map), i);
        return b;
      }
      if (v is IList l && v.GetType().IsGenericType) {
        IList b = (IList)Activator.CreateInstance(v.GetType());
        foreach (object e in l) b.Add(remap(e, map));
        return b;
      }
      return v;
    }
  }

  public sealed class GameObject : Object {
    internal List<Component> comps = new List<Component>();
    internal bool active = true, asset, kept;
    public string tag = "Untagged";
    public Transform transform { get; private set; }

    public GameObject() : this("New Game Object") { }

    public GameObject(string name) {
      this.name = name;
      transform = (Transform)add(new Transform());
      Engine.objects.Add(this);
    }

    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.par is null || transform.par.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;

    public static GameObject Find(string name) => Engine.live().FirstOrDefault(g => g.name == name);
    public static GameObject FindWithTag(string tag) => Engine.live().FirstOrDefault(g => g.tag == tag);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.live().Where(g => g.tag == tag).ToArray();

    public T GetComponent<T>() {
      foreach (Component c in comps) if (c is T t) return t;
      return default;
    }
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

    internal Component add(Component c) {
      c.gameObject = this;
      comps.Add(c);
      if (c is MonoBehaviour b) Engine.behaviours.Add(b);
      return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // Adding a RectTransform replaces the object's Transform (its place, parent and children), as in Unity.
    // Awake: at once when a script adds a component to a scene object; a component the host adds (outside
    // any engine call, or in a scene builder) gets Awake at the start of the next frame or host event,
    // unless its object has become a registered prefab by then.
    public Component AddComponent(Type type) {
      Component c = (Component)Activator.CreateInstance(type);
      if (c is Transform t) {
        Transform o = transform;
        t.lp = o.lp; t.lr = o.lr; t.ls = o.ls; t.par = o.par; t.kids = o.kids;
        foreach (Transform k in t.kids) k.par = t;
        if (o.par is not null) o.par.kids[o.par.kids.IndexOf(o)] = t;
        t.gameObject = this;
        comps[0] = t;
        return transform = t;
      }
      add(c);
      if (c is MonoBehaviour b && Engine.inScene(this)) {
        if (Engine.depth > 0) Engine.awake(b); else Engine.pendingAwake.Add(b);
      }
      return c;
    }

    // Calls the method on every script of the object that has it (a 0-parameter method ignores the value).
    public void SendMessage(string method) => SendMessage(method, null);
    public void SendMessage(string method, object value) {
      foreach (Component c in comps.ToArray()) if (c is MonoBehaviour b) Engine.call(b, method, value, true);
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
  }

  public class Behaviour : Component {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour {
    internal bool awoken, started;
  }
}
