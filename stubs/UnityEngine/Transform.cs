// Stand-in for the Unity engine (transforms), written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  // World values come from the parents' position, rotation and scale.
  public class Transform : Component, IEnumerable {
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform par;
    internal List<Transform> kids = new List<Transform>();

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    /// <summary>
    /// Read-only in this stub, unlike Unity, where localEulerAngles can also be set.
    /// </summary>
    public Vector3 localEulerAngles => lr.eulerAngles;
    public Vector3 localScale { get => ls; set => ls = value; }
    public Transform parent { get => par; set => SetParent(value); }

    public Vector3 position {
      get => par is null ? lp : par.TransformPoint(lp);
      set => lp = par is null ? value : par.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => par is null ? lr : par.rotation * lr;
      set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
    }
    public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 v = lp + lr * Vector3.Scale(ls, p);
      return par is null ? v : par.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      if (par is not null) p = par.InverseTransformPoint(p);
      Vector3 v = Quaternion.Inverse(lr) * (p - lp);
      return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
    }

    // Local space, as Unity's Rotate(eulers).
    public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays) {
      Vector3 wp = position, ws = lossyScale;
      Quaternion wr = rotation;
      par?.kids.Remove(this);
      par = p;
      p?.kids.Add(this);
      if (worldPositionStays) {
        position = wp;
        rotation = wr;
        Vector3 s = p is null ? Vector3.one : p.lossyScale;
        ls = new Vector3(ws.x / s.x, ws.y / s.y, ws.z / s.z);
      }
    }

    // Direct children only.
    public Transform FindChild(string name) => kids.Find(k => k.name == name);
    /// <summary>
    /// Only direct children are matched by exact name here, unlike Unity's Transform.Find, which
    /// also follows slash-separated paths to deeper descendants.
    /// </summary>
    public Transform Find(string name) => FindChild(name);
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
  }

  // Made with go.AddComponent<RectTransform>(), which replaces go.transform.
  public class RectTransform : Transform {
    public Vector2 anchoredPosition, sizeDelta;
  }
}
