// Stand-in for UnityEngine.GameObject (Unity engine core): an object of the scene with its components
// (the Transform first), active state cascading OnEnable/OnDisable, tag, layer, Find and SendMessage (with its SendMessageOptions).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		// Every GameObject not yet destroyed, scene objects and assets, in creation order.
		internal static readonly List<GameObject> s_All = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// Created inside PlayerLoopHost.CreatingAssets(): a prefab or asset, outside the scene (no messages,
		// not found by Find).
		internal readonly bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		// Set while its destruction runs.
		internal bool m_Dying;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform)) { }

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			m_IsAsset = Lifecycle.s_AssetScope > 0;
			m_Transform = (Transform)Lifecycle.Create(transformType);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			s_All.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.m_Parent;
				return m_ActiveSelf && (ReferenceEquals(parent, null) || parent.m_GameObject.activeInHierarchy);
			}
		}

		// Deactivating disables every behaviour below (OnDisable, coroutines stop); activating wakes and
		// enables those now active in the hierarchy (Awake on the first activation, then OnEnable).
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
				Lifecycle.ActiveChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			}
			Component component = (Component)Lifecycle.Create(componentType);
			component.m_GameObject = this;
			m_Components.Add(component);
			if (Lifecycle.IsLive(this))
				Lifecycle.Awaken(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T found)
					return found;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T t)
					found.Add(t);
			}
			return found.ToArray();
		}

		// Depth first, this object included; only active objects unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.m_Transform.m_Children)
				CollectInChildren(child.m_GameObject, includeInactive, found);
		}

		// This object, then its parents upwards; only active objects unless includeInactive.
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy)
					continue;
				T found = t.m_GameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		// Calls the method of that name on every script of this object (with the value, if it takes one).
		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_Destroyed)
					received |= Lifecycle.SendMessage(c, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
		}

		// Finds an active object of the scene by name, or by a path of names ("A/B/C"; "/A/B" from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			bool rooted = name.StartsWith("/", StringComparison.Ordinal);
			foreach (GameObject go in s_All.ToArray())
			{
				if (Lifecycle.IsLive(go) && MatchesPath(go.m_Transform, parts, rooted))
					return go;
			}
			return null;
		}

		static bool MatchesPath(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != parts[i])
					return false;
				t = t.m_Parent;
			}
			return !rooted || t == null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in s_All.ToArray())
			{
				if (Lifecycle.IsLive(go) && go.tag == tag)
					return go;
			}
			return null;
		}
	}

	// Whether a SendMessage that no script takes is an error.
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}
}
