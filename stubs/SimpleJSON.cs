// Stand-in for the SimpleJSON library, written for this project: a small layer over System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
  public class JSONNode
  {
    internal JsonNode node;

    public JSONNode(JsonNode node) { this.node = node; }

    public JSONNode this[string key]
    {
      get { return new JSONNode(node[key]); }
      set { node[key] = value.node; }
    }

    public JSONNode this[int index] { get { return new JSONNode(node[index]); } }

    public int Count { get { return node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0; } }

    /// <summary>
    /// int.Parse throws on a missing key or on non-numeric text, where SimpleJSON's AsInt gives 0.
    /// </summary>
    public int AsInt { get { return int.Parse(this); } }

    public override string ToString() { return node == null ? "null" : node.ToJsonString(); }

    // A string value gives its text, a number its digits, a missing key null.
    public static implicit operator string(JSONNode n)
    {
      if (n == null || n.node == null) return null;
      return n.node is JsonValue v && v.TryGetValue(out string s) ? s : n.node.ToJsonString();
    }

    public static implicit operator JSONNode(string s) { return new JSONNode(JsonValue.Create(s)); }

    public static implicit operator JSONNode(int i) { return new JSONNode(JsonValue.Create(i)); }
  }

  public class JSONClass : JSONNode
  {
    public JSONClass() : base(new JsonObject()) { }
  }

  public class JSONArray : JSONNode
  {
    public JSONArray() : base(new JsonArray()) { }

    public void Add(JSONNode item) { node.AsArray().Add(item.node); }
  }

  public static class JSON
  {
    public static JSONNode Parse(string text) { return new JSONNode(JsonNode.Parse(text)); }
  }
}
