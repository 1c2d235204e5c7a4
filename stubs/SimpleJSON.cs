// Stand-in for SimpleJSON (a community JSON script, not served by any registry): the members IAPHelper
// calls, over System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		protected JsonNode node;

		public static JSONNode Parse(string json) { return new JSONValue(JsonNode.Parse(json)); }

		/// <summary>A missing key gives an empty node: AsInt 0 and ToString "".</summary>
		public JSONNode this[string key] { get { return new JSONValue(node is JsonObject o ? o[key] : null); } }

		public int AsInt
		{
			get
			{
				if (node is JsonValue v && v.TryGetValue(out double d))
					return (int)d;
				return node is JsonValue s && s.TryGetValue(out string text) && int.TryParse(text, out int i) ? i : 0;
			}
		}

		/// <summary>
		/// A repeated key throws here. SimpleJSON replaces the old value.
		/// </summary>
		public void Add(string key, JSONNode value) { ((JsonObject)node).Add(key, value.node); }

		public static implicit operator JSONNode(string value) { return new JSONValue(JsonValue.Create(value)); }

		public override string ToString() { return node == null ? "" : node.ToJsonString(); }
	}

	class JSONValue : JSONNode
	{
		public JSONValue(JsonNode node) { this.node = node; }
	}

	public class JSONObject : JSONNode
	{
		public JSONObject() { node = new JsonObject(); }
	}

	public class JSONNumber : JSONNode
	{
		public JSONNumber(string value) { node = JsonValue.Create(double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)); }
	}
}
