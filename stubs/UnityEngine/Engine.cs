// Stand-in for the Unity engine (the frame loop, scenes, resources), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  // The host's side: the start and the tests run frames and events through it.
  public static class Engine {
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static List<Object> doomed = new List<Object>();
    internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
    internal static int depth;
    static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    // One frame: time, pending Starts (also of components added by a Start), Update, OnGUI, then endEvent.
    public static void frame(float dt) {
      flushAwake();
      Time.deltaTime = dt * Time.timeScale;
      Time.time += Time.deltaTime;
      for (bool any = true; any;) {
        any = false;
        foreach (MonoBehaviour b in behaviours.ToArray()) {
          if (!b.started && runs(b)) { b.started = any = true; call(b, "Start"); }
        }
      }
      foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && runs(b)) call(b, "Update");
      GUI.labels.Clear();
      foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && runs(b)) call(b, "OnGUI");
      endEvent();
    }

    // After a frame or a host event: destroyed objects go, then a pending LoadScene is done.
    public static void endEvent() {
      flushAwake();
      flushDestroy();
      string scene = SceneManager.pending;
      if (scene == null) return;
      SceneManager.pending = null;
      foreach (GameObject g in roots()) if (!g.kept) doomed.Add(g);
      flushDestroy();
      SceneManager.scenes[scene]();
      flushAwake();
    }

    // For tests: every object goes; scenes, prefabs and time are forgotten.
    public static void reset() {
      doomed.AddRange(objects.Where(g => g.transform.par is null));
      flushDestroy();
      SceneManager.scenes.Clear();
      SceneManager.pending = null;
      Resources.clear();
      pendingAwake.Clear();
      GUI.labels.Clear();
      Time.time = Time.deltaTime = 0;
      Time.timeScale = 1;
    }

    // Root objects of the scene (not prefabs), active or not, in creation order.
    public static IEnumerable<GameObject> roots() => objects.Where(g => g.transform.par is null && !g.asset && !g.destroyed).ToList();

    internal static bool inScene(GameObject g) {
      Transform t = g.transform;
      while (t.par is not null) t = t.par;
      return !g.destroyed && !t.gameObject.asset;
    }
    internal static IEnumerable<GameObject> live() => objects.Where(g => g.activeInHierarchy && inScene(g));
    internal static IEnumerable<T> all<T>() => objects.Where(inScene).SelectMany(g => g.comps.OfType<T>());
    static bool runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && inScene(b.gameObject);

    internal static void awake(MonoBehaviour b) {
      if (b.awoken) return;
      b.awoken = true;
      call(b, "Awake");
    }

    static void flushAwake() {
      foreach (MonoBehaviour b in pendingAwake.ToArray()) if (inScene(b.gameObject)) awake(b);
      pendingAwake.Clear();
    }

    static void flushDestroy() {
      while (doomed.Count > 0) {
        Object o = doomed[0];
        doomed.RemoveAt(0);
        if (o.destroyed) continue;
        if (o is GameObject g) {
          g.transform.par?.kids.Remove(g.transform);
          kill(g);
        } else if (o is Component c) {
          kill(c);
        } else {
          o.destroyed = true;
        }
      }
      objects.RemoveAll(g => g.destroyed);
      behaviours.RemoveAll(b => b.destroyed);
    }

    static void kill(GameObject g) {
      foreach (Transform k in g.transform.kids.ToArray()) kill(k.gameObject);
      foreach (Component c in g.comps.ToArray()) kill(c);
      g.destroyed = true;
    }

    static void kill(Component c) {
      if (c is MonoBehaviour b && b.awoken) call(b, "OnDestroy");
      c.destroyed = true;
      c.gameObject.comps.Remove(c);
    }

    // A message method is looked up on the class, then its base classes, private or public.
    // An exception in a life-cycle method is printed and the frame goes on, as in Unity;
    // one in a method the host sends (SendMessage) reaches the host.
    internal static void call(MonoBehaviour b, string name, object value = null, bool rethrow = false) {
      Type type = b.GetType();
      if (!methods.TryGetValue((type, name), out MethodInfo m)) {
        for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
          m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
        }
        methods[(type, name)] = m;
      }
      if (m == null) return;
      depth++;
      try {
        m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
      } catch (Exception e) when (!rethrow) {
        Console.Error.WriteLine(type.Name + "." + name + ": " + e);
      } finally {
        depth--;
      }
    }
  }

  public static class Resources {
    static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();

    // The prefab (with its children) leaves the scene: no life cycle, not found by Find.
    public static void register(string path, GameObject prefab) {
      prefab.asset = true;
      prefabs[path] = prefab;
    }

    internal static void clear() {
      prefabs.Clear();
      assets.Clear();
    }

    public static Object Load(string path) => Load<Object>(path);

    // A registered prefab; a TextAsset from Resources/<path>.csv|.json|.txt beside the program;
    // otherwise a blank placeholder of the type, named after the path (the same one each time).
    public static T Load<T>(string path) where T : Object {
      if (prefabs.TryGetValue(path, out GameObject p) && p is T prefab) return prefab;
      if (assets.TryGetValue((path, typeof(T)), out Object a)) return (T)a;
      string file = new[] { ".csv", ".json", ".txt" }
        .Select(e => Path.Combine(AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
      Object o;
      if (file != null && typeof(T).IsAssignableFrom(typeof(TextAsset))) o = new TextAsset { text = File.ReadAllText(file) };
      else if (typeof(T) == typeof(GameObject)) o = new GameObject(path) { asset = true };
      else o = (Object)Activator.CreateInstance(typeof(T));
      o.name = path;
      assets[(path, typeof(T))] = o;
      return (T)o;
    }
  }

  public class TextAsset : Object {
    public string text;
  }
}

namespace UnityEngine.SceneManagement {
  public static class SceneManager {
    internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static string pending;

    // The builder the start registers for a scene name.
    public static void register(string name, Action build) => scenes[name] = build;

    // Done at the end of the frame or host event: every object not kept by DontDestroyOnLoad goes,
    // then the scene is built.
    public static void LoadScene(string name) => pending = name;
  }
}
