// Stand-in for UniRx.Triggers.ObservableDestroyTrigger (UniRx, third-party Unity library): a component whose
// stream emits once and ends when its GameObject is destroyed.
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		Subject<Unit> m_OnDestroy;
		bool m_Destroyed;

		void OnDestroy()
		{
			if (m_Destroyed)
				return;
			m_Destroyed = true;
			if (m_OnDestroy != null)
			{
				m_OnDestroy.OnNext(Unit.Default);
				m_OnDestroy.OnCompleted();
			}
		}

		// After the destruction it emits at once.
		public IObservable<Unit> OnDestroyAsObservable()
		{
			if (m_Destroyed || this == null)
				return Observable.Return(Unit.Default);
			if (m_OnDestroy == null)
				m_OnDestroy = new Subject<Unit>();
			return m_OnDestroy;
		}
	}
}
