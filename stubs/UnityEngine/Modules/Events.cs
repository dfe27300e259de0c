// Stand-in for UnityEngine.Events (Unity module): UnityAction delegates and UnityEvent, UnityEvent<T0>. An
// event calls its listeners in the order they were added, over a snapshot taken when Invoke starts, so a
// listener may add or remove listeners (even all of them) while it runs. The listeners bound in a scene
// (persistent calls: a target and a method name, with a static argument) run first, and RemoveAllListeners
// leaves them, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract partial class UnityEventBase
	{
		// The listeners added at run time, kept outside the object so that an Instantiate copy starts without
		// them, as in Unity.
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		internal List<Delegate> m_Calls { get { return s_Calls.GetOrCreateValue(this); } }

		// The listeners bound in the scene (a layout's list of { "target", "methodName" } entries).
		[SerializeField]
		internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal void InvokePersistent()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				call.Invoke();
		}

		internal void Add(Delegate call) { m_Calls.Add(call); }

		// Every registration of that target and method.
		internal void Remove(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }

		public void RemoveAllListeners() { m_Calls.Clear(); }
	}

	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public abstract partial class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent();
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}

	// A listener bound in the scene: the target's public method of that name, with no parameter or one whose
	// value is the static argument of its type (int, float, string, bool or an object), as the inspector sets it.
	[Serializable]
	internal partial class PersistentCall
	{
		public Object target;
		public string methodName = "";
		public int intArgument;
		public float floatArgument;
		public string stringArgument = "";
		public bool boolArgument;
		public Object objectArgument;

		internal void Invoke()
		{
			if (target == null)
				return;
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
			if (method == null)
			{
				Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
				return;
			}
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = new object[parameters.Length];
			if (parameters.Length == 1)
				args[0] = Argument(parameters[0].ParameterType);
			Lifecycle.Invoke(target, method, args);
		}

		object Argument(Type type)
		{
			if (type == typeof(int))
				return intArgument;
			if (type == typeof(float))
				return floatArgument;
			if (type == typeof(string))
				return stringArgument;
			if (type == typeof(bool))
				return boolArgument;
			return objectArgument != null && type.IsInstanceOfType(objectArgument) ? objectArgument : null;
		}
	}
}
