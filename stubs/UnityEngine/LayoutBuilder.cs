// Part of the Unity engine stand-in (no Unity counterpart): the builder of layouts. There are no prefab or scene
// files; a layout is a data file in the game's Resources folder (extension .prefab, JSON) that holds just the
// objects that the code looks up in a prefab or a scene, their components and the values and references that the
// code implies. Resources.Load of a prefab path builds the layout at that path; the player stand-in builds a
// screen's layout onto the object it creates for it, and a scene's layout when it loads the scene.
//
// A node is either a list of components or an object with any of
//   "components": [ "TypeName", { "type": "TypeName", "field": value, ... } ],
//   "children":   { "Name": node, "Path/To/Name": node, ... }   (in order; "Name#2" is a second child "Name")
//   "tag", "layer", "active": false, "position": [x, y, z], "scale": [x, y, z] (local)
// A component named again on the same object (the root's own, say) gets the values, not a second copy; a component
// added whose type has a layout in Layouts/ (a screen's controller) brings that layout onto its object. A value is
// JSON for the field's type: numbers, strings, enums by name, [x, y(, z(, w))] for vectors and colours, lists, objects
// for [Serializable] classes; "@Path" is a reference to the object at that path in the layout ("@" the root; in a
// scene, the path begins with a root's name), or the component of the field's type on it ("@Path:TypeName" names the
// component); "res:Path" loads an asset through Resources. A class with no parameterless constructor (NGUI's
// EventDelegate: { "target": "@:PlayerSceneMainNew", "methodName": "OnTouch_Option" }) is made by the constructor
// whose parameters the keys name. A list for a UnityEvent (a uGUI Button's onClick, a Toggle's or Dropdown's
// onValueChanged) holds the calls bound in the scene: { "target": "@:scn_debug", "methodName": "onExecButtonPushed" },
// with "stringArgument", "intArgument", "floatArgument", "boolArgument" or "objectArgument" for a method's parameter.
// A scene layout is an object of root nodes by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class LayoutBuilder
	{
		// The layouts of a screen or manager, by the name of the component that the scene gives it.
		public const string LayoutsFolder = "Layouts/";
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		// Builds the layout at the path onto the object (its children, components and values); false when there is none.
		public static bool BuildOnto(string path, GameObject target)
		{
			string file = Resources.LayoutFile(path);
			if (file == null)
				return false;
			Build build = new Build();
			build.Layout(target, "", file);
			build.Resolve();
			return true;
		}

		// Builds the scene layout at the path: its root objects, each left inactive for the caller to wake, in order.
		public static List<GameObject> BuildScene(string path)
		{
			List<GameObject> roots = new List<GameObject>();
			string file = Resources.LayoutFile(path);
			if (file == null)
				return roots;
			using (JsonDocument document = Parse(file))
			{
				Build build = new Build();
				foreach (JsonProperty root in document.RootElement.EnumerateObject())
				{
					GameObject go = new GameObject(NameOf(root.Name));
					go.SetActive(false);
					roots.Add(go);
					build.Node(go, root.Name, root.Value);
				}
				build.Resolve();
			}
			return roots;
		}

		static JsonDocument Parse(string file)
		{
			return JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
		}

		static string NameOf(string key)
		{
			int hash = key.IndexOf('#');
			return hash < 0 ? key : key.Substring(0, hash);
		}

		// A component type by its full or plain name, from any loaded assembly.
		public static Type FindType(string name)
		{
			Type type;
			if (s_Types.TryGetValue(name, out type))
				return type;
			type = Search(name);
			if (type == null)
			{
				// A referenced assembly that nothing has used yet (the plugins') is not loaded: load them and look again.
				LoadReferences();
				type = Search(name);
			}
			if (type == null)
				throw new ArgumentException("Layout: no component type " + name);
			s_Types[name] = type;
			return type;
		}

		static Type Search(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				Type type = types.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
				if (type != null)
					return type;
			}
			return null;
		}

		static void LoadReferences()
		{
			Queue<Assembly> pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			HashSet<string> seen = new HashSet<string>(pending.Select(a => a.GetName().Name));
			while (pending.Count > 0)
			{
				foreach (AssemblyName reference in pending.Dequeue().GetReferencedAssemblies())
				{
					if (!seen.Add(reference.Name))
						continue;
					try { pending.Enqueue(Assembly.Load(reference)); }
					catch (Exception) { }
				}
			}
		}

		sealed class Build
		{
			readonly Dictionary<string, GameObject> m_Paths = new Dictionary<string, GameObject>();
			readonly List<Action> m_References = new List<Action>();
			// The path of the object whose layout is being built: its "@" references are relative to it.
			string m_Root = "";

			internal void Layout(GameObject go, string path, string file)
			{
				string outer = m_Root;
				m_Root = path;
				using (JsonDocument document = Parse(file))
					Node(go, path, document.RootElement);
				m_Root = outer;
			}

			internal void Node(GameObject go, string path, JsonElement node)
			{
				m_Paths[path] = go;
				if (node.ValueKind == JsonValueKind.Array)
				{
					Components(go, path, node);
					return;
				}
				JsonElement value;
				if (node.TryGetProperty("tag", out value))
					go.tag = value.GetString();
				if (node.TryGetProperty("layer", out value))
					go.layer = value.GetInt32();
				if (node.TryGetProperty("position", out value))
					go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3));
				if (node.TryGetProperty("scale", out value))
					go.transform.localScale = (Vector3)Convert(value, typeof(Vector3));
				if (node.TryGetProperty("children", out value))
				{
					foreach (JsonProperty child in value.EnumerateObject())
						Child(go, path, child.Name, child.Value);
				}
				if (node.TryGetProperty("components", out value))
					Components(go, path, value);
				if (node.TryGetProperty("active", out value) && !value.GetBoolean())
					go.SetActive(false);
			}

			// A child by name or by a path of names; the objects on the way, and the child, are made when missing.
			void Child(GameObject parent, string parentPath, string key, JsonElement node)
			{
				string[] names = key.Split('/');
				GameObject at = parent;
				string path = parentPath;
				for (int i = 0; i < names.Length; i++)
				{
					path = path.Length == 0 ? names[i] : path + "/" + names[i];
					GameObject next;
					if (!m_Paths.TryGetValue(path, out next))
					{
						next = new GameObject(NameOf(names[i]));
						next.transform.SetParent(at.transform, false);
						m_Paths[path] = next;
					}
					at = next;
				}
				Node(at, path, node);
			}

			void Components(GameObject go, string path, JsonElement list)
			{
				foreach (JsonElement spec in list.EnumerateArray())
				{
					string typeName = spec.ValueKind == JsonValueKind.String ? spec.GetString() : spec.GetProperty("type").GetString();
					Type type = FindType(typeName);
					Component component = go.GetComponents<Component>().FirstOrDefault(c => c.GetType() == type);
					if (component == null)
					{
						component = (Component)Resources.Deserialized(go.AddComponent(type));
						string layout = Resources.LayoutFile(LayoutsFolder + type.Name);
						if (layout != null)
							Layout(go, path, layout);
					}
					if (spec.ValueKind != JsonValueKind.Object)
						continue;
					foreach (JsonProperty field in spec.EnumerateObject())
					{
						if (field.Name != "type")
							Set(component, field.Name, field.Value);
					}
				}
			}

			void Set(object target, string name, JsonElement value)
			{
				FieldInfo field = null;
				PropertyInfo property = null;
				for (Type t = target.GetType(); t != null && field == null && property == null; t = t.BaseType)
				{
					field = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
					if (field == null)
						property = t.GetProperty(name, AnyInstance | BindingFlags.DeclaredOnly);
				}
				if (field == null && (property == null || !property.CanWrite))
					throw new ArgumentException("Layout: " + target.GetType().Name + " has no field " + name);
				Type type = field != null ? field.FieldType : property.PropertyType;
				Action<object> assign = v =>
				{
					if (field != null)
						field.SetValue(target, v);
					else
						property.SetValue(target, v);
				};
				Value(type, value, assign);
			}

			// Converts the value to the type and hands it to assign; a reference is handed on once all objects are built.
			void Value(Type type, JsonElement value, Action<object> assign)
			{
				if (value.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(type))
				{
					string text = value.GetString();
					if (text.StartsWith("res:", StringComparison.Ordinal))
					{
						assign(Resources.Load(text.Substring(4), type));
						return;
					}
					if (text.StartsWith("@", StringComparison.Ordinal))
					{
						string path = m_Root.Length == 0 ? text.Substring(1) : text.Length == 1 || text[1] == ':' ? m_Root + text.Substring(1) : m_Root + "/" + text.Substring(1);
						m_References.Add(() => assign(Reference(path, type)));
						return;
					}
				}
				if (value.ValueKind == JsonValueKind.Array && typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
				{
					UnityEventBase created = (UnityEventBase)Activator.CreateInstance(type, true);
					foreach (JsonElement item in value.EnumerateArray())
						Value(typeof(PersistentCall), item, v => created.m_PersistentCalls.Add((PersistentCall)v));
					assign(created);
					return;
				}
				if (value.ValueKind == JsonValueKind.Array && (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))))
				{
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					JsonElement[] items = value.EnumerateArray().ToArray();
					IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
					for (int i = 0; i < items.Length; i++)
					{
						int index = i;
						if (!type.IsArray)
							list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
						Value(element, items[i], v => list[index] = v);
					}
					assign(list);
					return;
				}
				if (value.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(type) && !type.IsValueType
					&& type.GetConstructor(AnyInstance, null, Type.EmptyTypes, null) == null)
				{
					Construct(type, value, assign);
					return;
				}
				if (value.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(type))
				{
					object created = Activator.CreateInstance(type, true);
					bool boxed = type.IsValueType;
					foreach (JsonProperty field in value.EnumerateObject())
						Set(created, field.Name, field.Value);
					if (!boxed)
						assign(created);
					else
						m_References.Add(() => assign(created));
					return;
				}
				assign(Convert(value, type));
			}

			// A class made by the constructor whose parameters the keys name (an inspector entry such as a
			// callback: target and method); it is made once the references among its arguments are resolved.
			void Construct(Type type, JsonElement value, Action<object> assign)
			{
				HashSet<string> keys = new HashSet<string>(value.EnumerateObject().Select(p => p.Name));
				ConstructorInfo constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == keys.Count && c.GetParameters().All(p => keys.Contains(p.Name)));
				if (constructor == null)
					throw new ArgumentException("Layout: no constructor of " + type.Name + " takes " + string.Join(", ", keys));
				ParameterInfo[] parameters = constructor.GetParameters();
				object[] args = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					int index = i;
					Value(parameters[i].ParameterType, value.GetProperty(parameters[i].Name), v => args[index] = v);
				}
				m_References.Add(() => assign(constructor.Invoke(args)));
			}

			// "@Path" or "@Path:TypeName": the object, or its component of the type asked or named.
			object Reference(string path, Type type)
			{
				int colon = path.IndexOf(':');
				if (colon >= 0)
				{
					type = FindType(path.Substring(colon + 1));
					path = path.Substring(0, colon);
				}
				GameObject go;
				if (!m_Paths.TryGetValue(path, out go))
					throw new ArgumentException("Layout: no object at @" + path);
				if (type == typeof(GameObject) || type == typeof(Object))
					return go;
				Component component = go.GetComponent(type);
				if (component == null)
					throw new ArgumentException("Layout: no " + type.Name + " on @" + path);
				return component;
			}

			internal void Resolve()
			{
				foreach (Action reference in m_References)
					reference();
			}
		}

		static object Convert(JsonElement value, Type type)
		{
			if (value.ValueKind == JsonValueKind.Null)
				return null;
			if (type.IsEnum)
				return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
			if (type == typeof(string))
				return value.GetString();
			if (type == typeof(bool))
				return value.GetBoolean();
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion))
			{
				float[] f = value.EnumerateArray().Select(e => e.GetSingle()).Concat(new float[4]).ToArray();
				if (type == typeof(Vector2))
					return new Vector2(f[0], f[1]);
				if (type == typeof(Vector3))
					return new Vector3(f[0], f[1], f[2]);
				if (type == typeof(Color))
					return new Color(f[0], f[1], f[2], value.GetArrayLength() > 3 ? f[3] : 1f);
				return new Quaternion(f[0], f[1], f[2], f[3]);
			}
			return System.Convert.ChangeType(value.GetDouble(), type, CultureInfo.InvariantCulture);
		}
	}
}
