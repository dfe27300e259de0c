// Stand-in for UnityEngine.Animator, RuntimeAnimatorController, StateMachineBehaviour and AnimatorStateInfo
// (Unity engine core). There are no animation clips: the animator keeps its parameters, and plays one state
// of a fixed length (StateLength seconds of game time) each time it is enabled or cross-faded; when that
// state ends, its state machine behaviours get OnStateExit. GetBehaviour<T> gives this animator's behaviour
// of that type, made on first request as the controller would hold it.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class RuntimeAnimatorController : Object
	{
	}

	public partial struct AnimatorStateInfo
	{
	}

	public abstract partial class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public partial class Animator : Behaviour
	{
		const float StateLength = 1f;

		// Kept per animator (not in a field) so that an Instantiate clone gets its own behaviours.
		static readonly ConditionalWeakTable<Animator, List<StateMachineBehaviour>> s_Behaviours = new ConditionalWeakTable<Animator, List<StateMachineBehaviour>>();

		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		bool m_InState;
		float m_StateStart;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			List<StateMachineBehaviour> behaviours = s_Behaviours.GetOrCreateValue(this);
			foreach (StateMachineBehaviour b in behaviours)
			{
				if (b is T)
					return (T)b;
			}
			T created = (T)Lifecycle.Create(typeof(T));
			behaviours.Add(created);
			return created;
		}

		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }

		public bool GetBool(string name)
		{
			object value;
			return m_Parameters.TryGetValue(name, out value) && value is bool && (bool)value;
		}

		// Goes to the named state at once (the state playing ends first).
		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			if (m_InState)
				ExitState();
			EnterState();
		}

		void OnEnable() { EnterState(); }

		void OnDisable() { m_InState = false; }

		void Update()
		{
			if (m_InState && Time.time - m_StateStart >= StateLength)
				ExitState();
		}

		void EnterState()
		{
			m_InState = true;
			m_StateStart = Time.time;
			Notify(true);
		}

		void ExitState()
		{
			m_InState = false;
			Notify(false);
		}

		void Notify(bool enter)
		{
			List<StateMachineBehaviour> behaviours;
			if (!s_Behaviours.TryGetValue(this, out behaviours))
				return;
			foreach (StateMachineBehaviour b in behaviours.ToArray())
			{
				try
				{
					if (enter)
						b.OnStateEnter(this, new AnimatorStateInfo(), 0);
					else
						b.OnStateExit(this, new AnimatorStateInfo(), 0);
				}
				catch (Exception e)
				{
					Debug.LogException(e, this);
				}
			}
		}
	}
}
