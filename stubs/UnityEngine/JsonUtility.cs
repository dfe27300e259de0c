// Stand-in for UnityEngine.JsonUtility and ISerializationCallbackReceiver (Unity engine core), with Unity's
// serialization rules: the fields of an object (base class first, each in declaration order) that are public
// or [SerializeField], not static, readonly or [NonSerialized], of a type Unity serializes: numbers, bool,
// string, enums (written as their numbers), the engine's structs (Vector3, Color...), [Serializable] classes
// and structs that are not generic, and arrays or Lists of those. Properties are not written, nor a field of
// a generic class type (a Dictionary-derived class is written through its own fields). A null nested object is
// written as a default one; engine object references are written as {"instanceID":n} and not read back.
// OnBeforeSerialize runs on each object before it is written, OnAfterDeserialize after its fields are read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static partial class JsonUtility
	{
		// Nested objects deeper than this are not written or read (Unity's limit).
		const int MaxDepth = 10;

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// Only the compact form is here; Unity also has ToJson(obj, prettyPrint) for indented
		/// output and FromJsonOverwrite for filling an existing object.
		/// </summary>
		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			StringBuilder sb = new StringBuilder();
			WriteObject(sb, obj, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json)
		{
			object value = FromJson(json, typeof(T));
			return value == null ? default(T) : (T)value;
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json))
				return null;
			JsonDocument document;
			try
			{
				document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			using (document)
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
					throw new ArgumentException("JSON must represent an object type.");
				// Lifecycle.Create builds the instance for any type, a MonoBehaviour or
				// ScriptableObject included, whereas Unity's FromJson refuses those types with an
				// ArgumentException and expects FromJsonOverwrite for them.
				return ReadObject(document.RootElement, Lifecycle.Create(type), 0);
			}
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out fields))
					return fields;
			}
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				chain.Insert(0, t);
			List<FieldInfo> found = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, false))
						found.Add(f);
				}
			}
			fields = found.ToArray();
			lock (s_Fields)
				s_Fields[type] = fields;
			return fields;
		}

		static bool IsSerializable(Type t, bool element)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return !element && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), true);
			if (t.IsGenericType)
				return !element && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0], true);
			if (t.Assembly == typeof(Object).Assembly)
				return t.IsValueType;
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
		}

		static bool IsNested(Type t)
		{
			return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !t.IsGenericType;
		}

		static void WriteObject(StringBuilder sb, object obj, int depth)
		{
			ISerializationCallbackReceiver receiver = obj as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnBeforeSerialize();
			sb.Append('{');
			bool first = true;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				if (depth >= MaxDepth && IsNested(f.FieldType))
					continue;
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType, depth);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object value, Type type, int depth)
		{
			if (type == typeof(string))
				WriteString(sb, (string)value ?? "");
			else if (type == typeof(bool))
				sb.Append((bool)value ? "true" : "false");
			else if (type.IsEnum)
				sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
			else if (type == typeof(float))
				sb.Append(FormatReal(((float)value).ToString("R", CultureInfo.InvariantCulture)));
			else if (type == typeof(double))
				sb.Append(FormatReal(((double)value).ToString("R", CultureInfo.InvariantCulture)));
			else if (type.IsPrimitive)
				sb.Append(Convert.ToString(type == typeof(char) ? (int)(char)value : value, CultureInfo.InvariantCulture));
			else if (typeof(Object).IsAssignableFrom(type))
				sb.Append("{\"instanceID\":").Append(Object.IsNullOrDestroyed((Object)value) ? 0 : ((Object)value).GetInstanceID()).Append('}');
			else if (type.IsArray || type.IsGenericType)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
					{
						if (!first)
							sb.Append(',');
						first = false;
						WriteValue(sb, item, element, depth);
					}
				}
				sb.Append(']');
			}
			else
				WriteObject(sb, value ?? Lifecycle.Create(type), depth + 1);
		}

		// Whole numbers keep a ".0", as Unity writes them.
		static string FormatReal(string text)
		{
			return text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? text + ".0" : text;
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// Fills the fields found in the JSON object; the others keep their values. Returns the target (boxed
		// for a struct).
		static object ReadObject(JsonElement json, object target, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				JsonElement value;
				if (depth >= MaxDepth && IsNested(f.FieldType) || !json.TryGetProperty(f.Name, out value))
					continue;
				object read;
				if (TryRead(value, f.FieldType, f.GetValue(target), depth, out read))
					f.SetValue(target, read);
			}
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
			return target;
		}

		static bool TryRead(JsonElement json, Type type, object current, int depth, out object result)
		{
			result = null;
			switch (json.ValueKind)
			{
				case JsonValueKind.String:
					if (type != typeof(string))
						return false;
					result = json.GetString();
					return true;
				case JsonValueKind.True:
				case JsonValueKind.False:
					if (type != typeof(bool))
						return false;
					result = json.GetBoolean();
					return true;
				case JsonValueKind.Number:
					long whole;
					if (type.IsEnum)
						result = Enum.ToObject(type, json.TryGetInt64(out whole) ? whole : (long)json.GetDouble());
					else if (type == typeof(float) || type == typeof(double))
						result = Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
					else if (type.IsPrimitive && type != typeof(bool) && type != typeof(char))
						result = Convert.ChangeType(json.TryGetInt64(out whole) ? whole : (long)json.GetDouble(), type, CultureInfo.InvariantCulture);
					else
						return false;
					return true;
				case JsonValueKind.Array:
					if (type.IsArray)
					{
						Type element = type.GetElementType();
						Array array = Array.CreateInstance(element, json.GetArrayLength());
						int i = 0;
						foreach (JsonElement item in json.EnumerateArray())
							array.SetValue(ReadElement(item, element, depth), i++);
						result = array;
						return true;
					}
					if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					{
						Type element = type.GetGenericArguments()[0];
						IList list = (IList)Activator.CreateInstance(type);
						foreach (JsonElement item in json.EnumerateArray())
							list.Add(ReadElement(item, element, depth));
						result = list;
						return true;
					}
					return false;
				case JsonValueKind.Object:
					if (!IsNested(type))
						return false;
					result = ReadObject(json, current ?? Lifecycle.Create(type), depth + 1);
					return true;
				default:
					return false;
			}
		}

		static object ReadElement(JsonElement json, Type type, int depth)
		{
			object value;
			if (TryRead(json, type, null, depth, out value))
				return value;
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
