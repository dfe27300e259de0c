// Stand-in for UnityEngine.Events (Unity module): UnityAction delegates and UnityEvent, UnityEvent<T0>. An
// event calls its listeners in the order they were added, over a snapshot taken when Invoke starts, so a
// listener may add or remove listeners (even all of them) while it runs.
using System;
using System.Collections.Generic;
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
	}

	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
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
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}
