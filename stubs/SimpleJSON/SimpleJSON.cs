// Stand-in for the SimpleJSON library (JSONNode, JSONClass, JSONArray, JSONData): a thin wrapper over System.Text.Json.Nodes.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		protected readonly JsonNode node;
		// SimpleJSON writes non-ASCII text as it is.
		static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		protected JSONNode(JsonNode node)
		{
			this.node = node;
		}

		// Parses JSON text; malformed text throws.
		public static JSONNode Parse(string aJSON)
		{
			return Wrap(JsonNode.Parse(aJSON));
		}

		// A JSON null or a missing entry becomes null.
		static JSONNode Wrap(JsonNode n)
		{
			if (n == null)
				return null;
			if (n is JsonObject)
				return new JSONClass((JsonObject)n);
			if (n is JsonArray)
				return new JSONArray((JsonArray)n);
			return new JSONData(n);
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonObject o = node as JsonObject;
				JsonNode n;
				return o != null && o.TryGetPropertyValue(aKey, out n) ? Wrap(n) : null;
			}
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				JsonArray a = node as JsonArray;
				return a != null && aIndex >= 0 && aIndex < a.Count ? Wrap(a[aIndex]) : null;
			}
		}

		public int Count
		{
			get { return node is JsonObject ? ((JsonObject)node).Count : node is JsonArray ? ((JsonArray)node).Count : 0; }
		}

		// A string's value, or the JSON text of anything else (a number's digits).
		public string Value
		{
			get { return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString(Plain); }
		}

		public JSONClass AsObject { get { return this as JSONClass; } }

		public JSONArray AsArray { get { return this as JSONArray; } }

		public override string ToString()
		{
			return node.ToJsonString(Plain);
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}
	}

	public class JSONClass : JSONNode
	{
		internal JSONClass(JsonObject o) : base(o) { }
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JsonArray a) : base(a) { }
	}

	public class JSONData : JSONNode
	{
		internal JSONData(JsonNode v) : base(v) { }
	}
}
