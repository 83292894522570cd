// Stand-in for the Unity engine (time, screen, GUI, settings, application), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public static class Time {
    public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
  }

  public static class Screen {
    public static int width = 1280, height = 720;
  }

  public enum TextAnchor { UpperLeft }

  public class GUIStyleState {
    public Color textColor;
  }

  public class GUIStyle {
    public TextAnchor alignment;
    public int fontSize;
    public GUIStyleState normal = new GUIStyleState();
  }

  public static class GUI {
    // The label texts of this frame's OnGUI pass, for the host to print.
    public static List<string> labels = new List<string>();
    public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
  }

  public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
  }

  public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

  public static class Application {
    // Set by the host.
    public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
    public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
  }

  public static class QualitySettings {
    static int level;
    public static int GetQualityLevel() => level;
    public static void SetQualityLevel(int index) => level = index;
  }

  // Ints and strings, kept in PlayerPrefs.txt in the working folder (one "i|s TAB key TAB value" a line),
  // read at first use, written by Save.
  public static class PlayerPrefs {
    const string FILE = "PlayerPrefs.txt";
    static Dictionary<string, object> data;

    static Dictionary<string, object> prefs {
      get {
        if (data != null) return data;
        data = new Dictionary<string, object>();
        if (File.Exists(FILE)) {
          foreach (string[] p in File.ReadAllLines(FILE).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3)) {
            data[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[2];
          }
        }
        return data;
      }
    }

    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    public static void Save() => File.WriteAllLines(FILE, prefs.Select(p => (p.Value is int ? "i\t" : "s\t") + p.Key + "\t" + p.Value));

    public static void DeleteAll() {
      prefs.Clear();
      Save();
    }
  }
}
