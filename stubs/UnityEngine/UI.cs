// Stand-in for the Unity engine (UI and its events), written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
  public delegate void UnityAction<T0>(T0 arg0);

  public class UnityEvent<T0> {
    List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
    public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
    public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }
  }
}

namespace UnityEngine.EventSystems {
  public class BaseEventData { }
}

// A disabled Button or Toggle is one whose Behaviour.enabled is false.
namespace UnityEngine.UI {
  public class Text : MonoBehaviour {
    public string text = "";
    public Color color = Color.white;
  }

  public class Image : MonoBehaviour {
    public Sprite sprite;
    public void SetNativeSize() { }
  }

  public class Slider : MonoBehaviour {
    public float value;
  }

  public class Button : MonoBehaviour { }

  public class Toggle : MonoBehaviour {
    bool on;
    public ToggleGroup group;
    public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

    // A change turns the others of the group off (when on), then calls the listeners.
    public bool isOn {
      get => on;
      set {
        if (on == value) return;
        on = value;
        if (on && group) {
          foreach (Toggle t in group.toggles()) if (t != this) t.isOn = false;
        }
        onValueChanged.Invoke(on);
      }
    }
  }

  public class ToggleGroup : MonoBehaviour {
    internal List<Toggle> toggles() => Engine.all<Toggle>().Where(t => t.group == this).ToList();
    public IEnumerable<Toggle> ActiveToggles() => toggles().Where(t => t.isOn);
  }
}
