// Part of the Unity engine stand-in (no Unity counterpart): the lifecycle of components as Unity runs it.
// Awake then OnEnable when a component comes alive (inside AddComponent/Instantiate, or on the first activation
// of its object); Start once before its first Update; Update, LateUpdate and OnGUI each frame; OnDisable on
// deactivation; OnDestroy on destruction, which Destroy defers to the end of the frame. Messages are found by
// name on the component's type and its bases, private ones included; a thrown exception is logged and the
// frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal sealed class Messages
		{
			internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
		}

		struct PendingDestroy
		{
			internal Object target;
			internal float time;
		}

		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		// Components with FixedUpdate, Update, LateUpdate or OnGUI that have woken, in waking order.
		static readonly List<Component> s_Updating = new List<Component>();
		static readonly List<Component> s_StartQueue = new List<Component>();
		static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();
		internal static int s_AssetScope;

		// An object of the scene that is active: its components receive messages.
		internal static bool IsLive(GameObject go)
		{
			return !go.m_IsAsset && !go.m_Destroyed && !go.m_Dying && go.activeInHierarchy;
		}

		// A component or object of the type, with its constructor run when it has a parameterless one.
		internal static object Create(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		internal static Messages MessagesOf(Type type)
		{
			Messages m;
			if (!s_Messages.TryGetValue(type, out m))
			{
				m = new Messages
				{
					Awake = Find(type, "Awake"),
					OnEnable = Find(type, "OnEnable"),
					Start = Find(type, "Start"),
					FixedUpdate = Find(type, "FixedUpdate"),
					Update = Find(type, "Update"),
					LateUpdate = Find(type, "LateUpdate"),
					OnGUI = Find(type, "OnGUI"),
					OnDisable = Find(type, "OnDisable"),
					OnDestroy = Find(type, "OnDestroy"),
				};
				s_Messages[type] = m;
			}
			return m;
		}

		// The most derived parameterless instance method of that name, below the engine's own base classes.
		static MethodInfo Find(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length == 0)
						return m;
				}
			}
			return null;
		}

		// Calls a message; an IEnumerator one (Start) runs as a coroutine. Exceptions are logged.
		internal static void Call(Component c, MethodInfo method)
		{
			if (method == null)
				return;
			try
			{
				if (typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
				{
					IEnumerator routine = ((Func<IEnumerator>)method.CreateDelegate(typeof(Func<IEnumerator>), c))();
					MonoBehaviour mb = c as MonoBehaviour;
					if (routine != null && mb != null)
						mb.StartCoroutine(routine);
				}
				else if (method.ReturnType == typeof(void))
					((Action)method.CreateDelegate(typeof(Action), c))();
				else
					Invoke(c, method, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e, c);
			}
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// Awake, then OnEnable if the component is enabled and its object still active.
		internal static void Awaken(Component c)
		{
			if (c.m_Awoken || c is Transform || c.m_Destroyed)
				return;
			c.m_Awoken = true;
			c.m_Messages = MessagesOf(c.GetType());
			if (c.m_Messages.FixedUpdate != null || c.m_Messages.Update != null || c.m_Messages.LateUpdate != null || c.m_Messages.OnGUI != null)
				s_Updating.Add(c);
			Call(c, c.m_Messages.Awake);
			if (c.IsEnabled && !c.m_Destroyed && IsLive(c.m_GameObject))
				Enable(c);
		}

		static void Enable(Component c)
		{
			c.m_EnableCalled = true;
			if (!c.m_Started)
			{
				if (c.m_Messages.Start == null)
					c.m_Started = true;
				else if (!c.m_StartQueued)
				{
					c.m_StartQueued = true;
					s_StartQueue.Add(c);
				}
			}
			Call(c, c.m_Messages.OnEnable);
		}

		static void Disable(Component c)
		{
			c.m_EnableCalled = false;
			Call(c, c.m_Messages.OnDisable);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.m_Awoken || b.m_Destroyed || !IsLive(b.m_GameObject))
				return;
			if (b.IsEnabled && !b.m_EnableCalled)
				Enable(b);
			else if (!b.IsEnabled && b.m_EnableCalled)
				Disable(b);
		}

		// The object became active (or inactive) in the hierarchy.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (active)
				Activate(go);
			else
				Deactivate(go);
		}

		// Object by object from the top, component by component: Awake and OnEnable, or OnEnable.
		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!IsLive(go))
					return;
				if (c.m_Destroyed)
					continue;
				if (!c.m_Awoken)
					Awaken(c);
				else if (c.IsEnabled && !c.m_EnableCalled)
					Enable(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (IsLive(child.m_GameObject))
					Activate(child.m_GameObject);
			}
		}

		// OnDisable for what was enabled, and the coroutines of every behaviour stop.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_EnableCalled)
					Disable(c);
				if (c is MonoBehaviour)
					CoroutineRunner.StopAll((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject);
			}
		}

		// Wakes a newly cloned object (Instantiate) when it is active in the scene.
		internal static void Instantiated(GameObject go)
		{
			if (IsLive(go))
				Activate(go);
		}

		internal static void ScheduleDestroy(Object target, float delay)
		{
			if (Object.IsNullOrDestroyed(target))
				return;
			s_PendingDestroy.Add(new PendingDestroy { target = target, time = Time.time + delay });
		}

		// At the end of the frame: the destroys that are due, including those their OnDestroy asks for.
		internal static void DestroyDue()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Object> due = new List<Object>();
				s_PendingDestroy.RemoveAll(p =>
				{
					if (p.time > Time.time)
						return false;
					due.Add(p.target);
					return true;
				});
				if (due.Count == 0)
					break;
				foreach (Object target in due)
					DestroyNow(target);
			}
			s_Updating.RemoveAll(c => c.m_Destroyed);
		}

		internal static void DestroyNow(Object target)
		{
			if (Object.IsNullOrDestroyed(target))
				return;
			GameObject go = target as GameObject;
			if (go != null)
			{
				if (go.m_Dying)
					return;
				bool live = IsLive(go);
				go.m_Dying = true;
				if (live)
					Deactivate(go);
				DestroyTree(go);
				go.transform.Link(null);
			}
			else if (target is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.", target);
			else if (target is Component)
			{
				Component c = (Component)target;
				if (c.m_GameObject == null || c.m_GameObject.m_Dying)
					return;
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
				target.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			go.m_Dying = true;
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
			go.m_Destroyed = true;
			GameObject.s_All.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c.m_EnableCalled)
				Disable(c);
			if (c is MonoBehaviour)
				CoroutineRunner.StopAll((MonoBehaviour)c);
			if (c.m_Awoken)
				Call(c, c.m_Messages.OnDestroy);
			c.m_Destroyed = true;
		}

		// Start for the components enabled since, before their first Update or LateUpdate.
		internal static void RunStarts()
		{
			for (int pass = 0; pass < 100 && s_StartQueue.Count > 0; pass++)
			{
				Component[] batch = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (Component c in batch)
				{
					c.m_StartQueued = false;
					if (c.m_Destroyed || c.m_Started || !c.m_EnableCalled)
						continue;
					c.m_Started = true;
					Call(c, c.m_Messages.Start);
				}
			}
		}

		internal static void RunFixedUpdates()
		{
			RunUpdates(c => c.m_Messages.FixedUpdate);
		}

		internal static void RunUpdates(bool late)
		{
			RunUpdates(c => late ? c.m_Messages.LateUpdate : c.m_Messages.Update);
		}

		// The GUI pass: OnGUI of each active, enabled behaviour.
		internal static void RunGUI()
		{
			RunUpdates(c => c.m_Messages.OnGUI);
			GUILayout.EndPass();
		}

		static void RunUpdates(Func<Component, MethodInfo> message)
		{
			foreach (Component c in s_Updating.ToArray())
			{
				MethodInfo m = message(c);
				if (m != null && c.m_Started && c.m_EnableCalled && !c.m_Destroyed)
					Call(c, m);
			}
		}

		// Destroys every object now, with its messages, (or only the scene's objects that are neither
		// DontDestroyOnLoad nor assets).
		internal static void DestroyAll(bool sceneOnly)
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (GameObject go in GameObject.s_All.ToArray())
				{
					if (go.transform.m_Parent != null || go.m_Destroyed)
						continue;
					if (sceneOnly && (go.m_IsAsset || go.m_DontDestroyOnLoad))
						continue;
					any = true;
					DestroyNow(go);
				}
				if (!any)
					break;
			}
			if (!sceneOnly)
			{
				GameObject.s_All.Clear();
				s_Updating.Clear();
				s_StartQueue.Clear();
				s_PendingDestroy.Clear();
			}
			s_Updating.RemoveAll(c => c.m_Destroyed);
		}

		// SendMessage to one component: the method of that name taking no argument or the value.
		internal static bool SendMessage(Component c, string methodName, object value)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.ContainsGenericParameters)
						continue;
					ParameterInfo[] parameters = m.GetParameters();
					object[] args;
					if (parameters.Length == 0)
						args = null;
					else if (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
						args = new object[] { value };
					else
						continue;
					try
					{
						Invoke(c, m, args);
					}
					catch (Exception e)
					{
						Debug.LogException(e, c);
					}
					return true;
				}
			}
			return false;
		}
	}
}
