// Part of the Unity player stand-in: what a scene file would have set on its objects. There are no scene files;
// what the code looks up in a scene comes from its layouts (LayoutBuilder: the scene's roots, the main component's
// and each screen's layout, built onto the object made for it), and the game components they hold stand for their
// types. Each serialized field of a scene's game components that a scene would fill is given a blank of its type, as
// Unity's deserialization leaves it: a reference to a GameObject or a component gets a blank object of the scene
// (one per field; one component per game type in the scene, as a scene holds one of each controller and manager,
// whose own fields are filled the same way); art and other assets get a blank asset (Resources' placeholder);
// strings are empty; UnityEvents and other [Serializable] objects are created; a table keyed by an enum gets a
// blank row for each key, and other arrays and lists are empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PlayerStandIn
{
	internal sealed class ScenePlaceholders
	{
		const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 10;
		static readonly Assembly s_Game = typeof(GlobalData).Assembly;

		readonly Transform m_Root;
		readonly Dictionary<Type, Component> m_Shared = new Dictionary<Type, Component>();

		// Blanks become children of the scene's root, which stays inactive while they are made, so that they
		// wake (Awake, OnEnable) with the scene, their fields already set.
		// The game components of the scene's layout (its roots) stand for their types, and their fields not set
		// there are filled as the others.
		internal ScenePlaceholders(Transform root, List<GameObject> sceneObjects)
		{
			m_Root = root;
			Adopt(sceneObjects.SelectMany(go => go.GetComponentsInChildren<Component>(true)), 0);
		}

		// The scene's main component (on the root, unless the scene's layout holds it), with its layout.
		internal Component AddMain(Type type)
		{
			Component main;
			if (m_Shared.TryGetValue(type, out main))
				return main;
			main = m_Root.gameObject.AddComponent(type);
			m_Shared[type] = main;
			LayoutBuilder.BuildOnto(LayoutPath(type), m_Root.gameObject);
			Adopt(Below(m_Root.gameObject, main), 1);
			Fill(main, 0);
			return main;
		}

		// The game components that a layout built (a scene's roots, a screen in a scene's menu) stand for their
		// types as the scene's others do (the first of a type), and their fields not set there are filled as the
		// others, at that depth.
		void Adopt(IEnumerable<Component> built, int depth)
		{
			List<Component> adopted = built.Where(c => c.GetType().Assembly == s_Game).ToList();
			foreach (Component component in adopted)
			{
				if (!m_Shared.ContainsKey(component.GetType()))
					m_Shared[component.GetType()] = component;
			}
			if (depth <= MaxDepth)
			{
				foreach (Component component in adopted)
					Fill(component, depth);
			}
		}

		// The components on and under the object that its layout gave it, besides the one it was made for.
		static IEnumerable<Component> Below(GameObject go, Component owner)
		{
			return go.GetComponentsInChildren<Component>(true).Where(c => c != owner);
		}

		// A screen's or manager's layout is keyed by the component that the scene creates it for.
		static string LayoutPath(Type type)
		{
			return LayoutBuilder.LayoutsFolder + type.Name;
		}

		// The fields declared by the game's own classes (the engine's and plugins' components need none).
		void Fill(object target, int depth)
		{
			for (Type t = target.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(DeclaredFields))
				{
					if (!IsSerialized(field))
						continue;
					object value = field.GetValue(target);
					if (value != null && !(value is Object && !(Object)value) && !(value is ICollection && ((ICollection)value).Count == 0))
						continue;
					value = Blank(field.FieldType, field.Name, depth);
					if (value != null)
						field.SetValue(target, value);
				}
			}
		}

		static bool IsSerialized(FieldInfo field)
		{
			if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
		}

		object Blank(Type type, string name, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type == typeof(GameObject))
				return Child(name);
			if (type == typeof(Transform))
				return Child(name).transform;
			if (typeof(Component).IsAssignableFrom(type))
				return type.IsAbstract || type.ContainsGenericParameters ? null : Component(type, name, depth);
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object asset = type.IsAbstract ? null : Resources.Load("Placeholders/" + name, type);
				if (asset != null && type.Assembly == s_Game && depth < MaxDepth)
					Fill(asset, depth + 1);
				return asset;
			}
			if (type.IsArray)
			{
				List<object> rows = Table(type.GetElementType(), depth);
				Array array = Array.CreateInstance(type.GetElementType(), rows.Count);
				for (int i = 0; i < rows.Count; i++)
					array.SetValue(rows[i], i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object row in Table(type.GetGenericArguments()[0], depth))
					list.Add(row);
				return list;
			}
			if (IsSerializableObject(type) && depth < MaxDepth)
			{
				object created = Activator.CreateInstance(type, true);
				Fill(created, depth + 1);
				return created;
			}
			return null;
		}

		static bool IsSerializableObject(Type type)
		{
			return (type.IsClass || (type.IsValueType && !type.IsPrimitive && !type.IsEnum)) && !type.IsAbstract
				&& type.IsDefined(typeof(SerializableAttribute), false)
				&& (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
		}

		// A table keyed by an enum (rows of the game's whose first field is the enum, such as the ground, sound
		// and effect tables) gets a blank row for each key; any other list is empty.
		List<object> Table(Type row, int depth)
		{
			List<object> rows = new List<object>();
			if (row.Assembly != s_Game || !IsSerializableObject(row) || depth >= MaxDepth)
				return rows;
			FieldInfo key = Array.Find(row.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), IsSerialized);
			if (key == null || !key.FieldType.IsEnum)
				return rows;
			foreach (object value in new HashSet<object>(Enum.GetValues(key.FieldType).Cast<object>()))
			{
				object created = Activator.CreateInstance(row, true);
				key.SetValue(created, value);
				Fill(created, depth + 1);
				rows.Add(created);
			}
			return rows;
		}

		Component Component(Type type, string name, int depth)
		{
			Component shared;
			if (m_Shared.TryGetValue(type, out shared))
				return shared;
			Component created = Child(name).AddComponent(type);
			if (type.Assembly == s_Game)
			{
				m_Shared[type] = created;
				LayoutBuilder.BuildOnto(LayoutPath(type), created.gameObject);
				Adopt(Below(created.gameObject, created), depth + 2);
				if (depth < MaxDepth)
					Fill(created, depth + 1);
			}
			return created;
		}

		GameObject Child(string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(m_Root, false);
			return child;
		}
	}
}
