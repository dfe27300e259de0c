// Stand-in for UnityEngine.Events (Unity module): UnityAction delegates and UnityEvent, UnityEvent<T0>. An
// event calls its persistent calls (those the inspector sets: a layout's "m_PersistentCalls", e.g.
// [{ "target": "@:DebugSettingsMain", "methodName": "OnTouch_Back" }], with an optional argument
// objectArgument, intArgument, floatArgument, stringArgument or boolArgument; with none, a method taking
// one parameter gets the event's own argument), then its listeners in the order they were added, over a
// snapshot taken when Invoke starts, so a listener may add or remove listeners (even all of them) while it
// runs.
using System;
using System.Collections.Generic;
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

		internal void Add(Delegate call) { m_Calls.Add(call); }

		// Every registration of that target and method.
		internal void Remove(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }

		public void RemoveAllListeners() { m_Calls.Clear(); }

		// The calls set in the inspector (kept by Instantiate; RemoveAllListeners leaves them).
		[SerializeField]
		List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		// The event's own arguments: none, or its one.
		internal void InvokePersistent(params object[] eventArgs)
		{
			if (m_PersistentCalls == null)
				return;
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
				call.Invoke(eventArgs);
		}
	}

	// A call set in the inspector: a method of the target, by name, with no argument, a fixed one, or the event's.
	[Serializable]
	public sealed partial class PersistentCall
	{
		[SerializeField]
		Object m_Target;
		[SerializeField]
		string m_MethodName;
		[SerializeField]
		bool m_HasArgument;
		[SerializeField]
		Object m_ObjectArgument;
		[SerializeField]
		int m_IntArgument;
		[SerializeField]
		float m_FloatArgument;
		[SerializeField]
		string m_StringArgument;
		[SerializeField]
		bool m_BoolArgument;
		[SerializeField]
		int m_Mode;

		public PersistentCall(Object target, string methodName)
		{
			m_Target = target;
			m_MethodName = methodName;
		}

		public PersistentCall(Object target, string methodName, Object objectArgument) : this(target, methodName) { Fixed(1); m_ObjectArgument = objectArgument; }
		public PersistentCall(Object target, string methodName, int intArgument) : this(target, methodName) { Fixed(2); m_IntArgument = intArgument; }
		public PersistentCall(Object target, string methodName, float floatArgument) : this(target, methodName) { Fixed(3); m_FloatArgument = floatArgument; }
		public PersistentCall(Object target, string methodName, string stringArgument) : this(target, methodName) { Fixed(4); m_StringArgument = stringArgument; }
		public PersistentCall(Object target, string methodName, bool boolArgument) : this(target, methodName) { Fixed(5); m_BoolArgument = boolArgument; }

		void Fixed(int mode)
		{
			m_HasArgument = true;
			m_Mode = mode;
		}

		object Argument
		{
			get
			{
				switch (m_Mode)
				{
					case 1: return m_ObjectArgument;
					case 2: return m_IntArgument;
					case 3: return m_FloatArgument;
					case 4: return m_StringArgument;
					default: return m_BoolArgument;
				}
			}
		}

		// A call whose target is gone does nothing, as in Unity; one whose method is missing is logged.
		internal void Invoke(object[] eventArgs)
		{
			if (m_Target == null)
				return;
			object[] args = m_HasArgument ? new object[] { Argument } : eventArgs;
			MethodInfo method = Find(args);
			if (method == null && !m_HasArgument && args.Length > 0)
				method = Find(args = new object[0]);
			if (method == null)
			{
				Debug.LogError("UnityEvent: no method " + m_MethodName + " on " + m_Target.GetType().Name + " taking " + args.Length + " argument(s)");
				return;
			}
			try
			{
				method.Invoke(m_Target, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		MethodInfo Find(object[] args)
		{
			for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != m_MethodName)
						continue;
					ParameterInfo[] parameters = m.GetParameters();
					if (parameters.Length != args.Length)
						continue;
					if (args.Length == 0 || (args[0] == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(args[0])))
						return m;
				}
			}
			return null;
		}
	}

	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			InvokePersistent(new object[0]);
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
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}
