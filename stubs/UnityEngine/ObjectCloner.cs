// Part of the Unity engine stand-in (no Unity counterpart): Instantiate's copy. A GameObject is cloned with all
// its components and children; each component gets the values of the fields Unity serializes (public ones and
// [SerializeField] private ones, of serializable types: lists, arrays and [Serializable] classes are copied
// deep); a reference to an object inside the cloned hierarchy is pointed at its clone. The engine's own
// component kinds (declared in this assembly) are copied whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNullOrDestroyed(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if (source == null)
			{
				Object copy = (Object)Lifecycle.Create(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			GameObject clone = CloneTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map, 0);
			}
			clone.name = source.name + "(Clone)";
			Transform from = source.transform, to = clone.transform;
			to.Link(parent);
			if (position.HasValue)
			{
				to.position = position.Value;
				to.rotation = rotation.Value;
			}
			else if (parent == null || worldSpace)
			{
				to.position = from.position;
				to.rotation = from.rotation;
			}
			Lifecycle.Instantiated(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			Transform from = source.transform;
			GameObject clone = new GameObject(source.name, from.GetType());
			clone.m_ActiveSelf = source.m_ActiveSelf;
			clone.tag = source.tag;
			clone.layer = source.layer;
			Transform to = clone.transform;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			map[source] = clone;
			map[from] = to;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = (Component)Lifecycle.Create(c.GetType());
				copy.m_GameObject = clone;
				if (c is Behaviour)
					((Behaviour)copy).m_Disabled = ((Behaviour)c).m_Disabled;
				clone.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.m_Children)
				CloneTree(child.m_GameObject, map).transform.Link(to);
			return clone;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object);
		}

		// Copies the fields declared below the engine's base classes.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(DeclaredFields))
				{
					if (!engine && !IsSerialized(field))
						continue;
					object value = CopyValue(field.GetValue(from), field.FieldType, engine, map, depth);
					if (value != Skip)
						field.SetValue(to, value);
				}
			}
		}

		static bool IsSerialized(FieldInfo field)
		{
			if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
		}

		static bool IsSerializable(Type t)
		{
			// Every value type passes here, while Unity serializes only built-in structs and
			// [Serializable] structs of the game's own.
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
		}

		// The clone's value: Skip when Unity would not serialize it (the clone keeps its constructor's value).
		static object CopyValue(object value, Type type, bool engine, Dictionary<Object, Object> map, int depth)
		{
			if (!IsSerializable(type))
				return engine ? value : Skip;
			// A struct is copied as it stands, so Object references inside it are not pointed at
			// their clones, where Unity copies a serialized struct field by field and remaps them.
			if (value == null || value is string || type.IsValueType)
				return value;
			Object unityObject = value as Object;
			if (!ReferenceEquals(unityObject, null))
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : value;
			}
			if (depth >= 10)
				return null;
			Type actual = value.GetType();
			if (actual.IsArray)
			{
				Array source = (Array)value;
				Type element = actual.GetElementType();
				Array copy = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), element, true, map, depth + 1), i);
				return copy;
			}
			if (value is IList && actual.IsGenericType)
			{
				Type element = actual.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(actual);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, element, true, map, depth + 1));
				return copy;
			}
			object clone = Lifecycle.Create(actual);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}
	}
}
