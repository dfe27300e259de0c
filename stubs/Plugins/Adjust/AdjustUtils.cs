// Stand-in for the helpers of the attribution SDK (third-party Unity library, namespace com.adjust.sdk) that its
// session result classes in 001_UI/src/com/adjust/sdk use: the key names, map and JSON look-ups, and a small JSON
// tree (JSON.Parse, JSONNode) on .NET's System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.adjust.sdk
{
	public static class AdjustUtils
	{
		public const string KeyAdid = "adid";
		public const string KeyMessage = "message";
		public const string KeyTimestamp = "timestamp";
		public const string KeyJsonResponse = "jsonResponse";
		public const string KeyWillRetry = "willRetry";

		// The value under the key, or null.
		public static string TryGetValue(Dictionary<string, string> dictionary, string key)
		{
			string value;
			return dictionary.TryGetValue(key, out value) ? value : null;
		}

		// The text of the member under the key (a string as it is, other values as JSON), or null.
		public static string GetJsonString(JSONNode node, string key)
		{
			JSONNode member = node[key];
			return member == null ? null : member.Value;
		}

		// Copies the object's members into the dictionary: objects as nested dictionaries, other values as text.
		public static void WriteJsonResponseDictionary(JSONNode jsonObject, Dictionary<string, object> dictionary)
		{
			if (jsonObject == null)
				return;
			foreach (KeyValuePair<string, JsonNode> member in (JsonObject)jsonObject.m_Node)
			{
				JSONNode child = JSONNode.Wrap(member.Value);
				if (child == null)
					continue;
				if (child.AsObject != null)
				{
					Dictionary<string, object> nested = new Dictionary<string, object>();
					WriteJsonResponseDictionary(child.AsObject, nested);
					dictionary[member.Key] = nested;
				}
				else
				{
					dictionary[member.Key] = child.Value;
				}
			}
		}

		// The dictionary as compact JSON; empty for null.
		public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
		{
			return dictionary == null ? string.Empty : JsonSerializer.Serialize(dictionary);
		}
	}

	public static class JSON
	{
		// The tree of the JSON text, or null for null, empty or invalid text.
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				return JSONNode.Wrap(JsonNode.Parse(text));
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		internal readonly JsonNode m_Node;

		internal JSONNode(JsonNode node) { m_Node = node; }

		// null for JSON null.
		internal static JSONNode Wrap(JsonNode node)
		{
			if (node == null)
				return null;
			return new JSONNode(node);
		}

		// The member under the key, or null (also when this is not an object).
		public JSONNode this[string key]
		{
			get
			{
				JsonObject jsonObject = m_Node as JsonObject;
				JsonNode member;
				return jsonObject != null && jsonObject.TryGetPropertyValue(key, out member) ? Wrap(member) : null;
			}
		}

		// This node if it is an object, else null.
		public JSONNode AsObject { get { return m_Node is JsonObject ? this : null; } }

		internal string Value
		{
			get
			{
				JsonValue value = m_Node as JsonValue;
				string text;
				if (value != null && value.TryGetValue(out text))
					return text;
				return m_Node.ToJsonString();
			}
		}
	}
}
