// Stand-in for UnityEngine.MonoBehaviour (Unity engine core): the base of scripts. The frame loop calls its
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by name, private ones included,
// and runs its coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield, then on from the frame loop. Refused (null) when
		// the object is not active.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !Lifecycle.IsLive(m_GameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			return CoroutineRunner.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(routine); }
		public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, routine); }
		public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }

		// The tree never calls Invoke, so nothing is ever pending to cancel.
		public void CancelInvoke()
		{
		}
	}
}
