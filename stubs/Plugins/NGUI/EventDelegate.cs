// Stand-in for NGUI's EventDelegate (NGUI-style widgets, third-party Unity library, global namespace): an entry of
// the callback lists that widgets run (UIButton.onClick, UIToggle.onChange). It holds a delegate, or a public method
// of a script found by name whose arguments are its parameters' values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	// An argument of a method bound by name.
	public class Parameter
	{
		public object value;
	}

	readonly Callback m_Callback;
	readonly MonoBehaviour m_Target;
	readonly MethodInfo m_Method;
	readonly Parameter[] m_Parameters;

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	// Binds the target's public method of that name, with one parameter per argument.
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_Method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
		if (m_Method == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
			m_Parameters = new Parameter[0];
			return;
		}
		ParameterInfo[] infos = m_Method.GetParameters();
		m_Parameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; i++)
			m_Parameters[i] = new Parameter();
	}

	public Parameter[] parameters { get { return m_Parameters; } }

	// Calls the delegate or method (a parameter with no value passes its type's default).
	void Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
			return;
		}
		if (m_Method == null || m_Target == null)
			return;
		ParameterInfo[] infos = m_Method.GetParameters();
		object[] args = new object[infos.Length];
		for (int i = 0; i < infos.Length; i++)
		{
			Type type = infos[i].ParameterType;
			object value = m_Parameters[i].value;
			args[i] = value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
		}
		try
		{
			m_Method.Invoke(m_Target, args);
		}
		catch (TargetInvocationException e) when (e.InnerException != null)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	// Runs the entries in order; one removed meanwhile doesn't run, one added does.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate entry = list[i];
			entry.Execute();
			if (i < list.Count && list[i] == entry)
				i++;
		}
	}

	// Appends the callback unless the list already holds it.
	public static void Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate entry = new EventDelegate(callback);
		if (!list.Contains(entry))
			list.Add(entry);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		EventDelegate entry = new EventDelegate(callback);
		return list.RemoveAll(entry.Equals) > 0;
	}

	// Entries are equal when they hold equal delegates, or the same method of the same script (whatever the
	// parameters' values): List.Remove and Contains find an entry by a new one made alike.
	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null)
			return false;
		if (m_Callback != null || other.m_Callback != null)
			return Equals(m_Callback, other.m_Callback);
		return m_Target == other.m_Target && m_Method == other.m_Method;
	}

	public override int GetHashCode()
	{
		return m_Callback != null ? m_Callback.GetHashCode() : m_Method == null ? 0 : m_Method.GetHashCode();
	}

	// The list holds only the callback.
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}
