// Stand-in for UniRx (third-party Unity library): CompositeDisposable and the AddTo extensions that tie a
// subscription to one or to a GameObject's life.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	// Disposes everything added when it is disposed; what is added after that is disposed at once.
	public sealed class CompositeDisposable : IDisposable
	{
		readonly List<IDisposable> m_Items = new List<IDisposable>();
		bool m_Disposed;

		internal void Add(IDisposable item)
		{
			if (m_Disposed)
				item.Dispose();
			else
				m_Items.Add(item);
		}

		public void Dispose()
		{
			if (m_Disposed)
				return;
			m_Disposed = true;
			IDisposable[] items = m_Items.ToArray();
			m_Items.Clear();
			foreach (IDisposable item in items)
				item.Dispose();
		}
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		// Disposed when the GameObject is destroyed (at once if it already is).
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null)
				trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.OnDestroyAsObservable().Subscribe(_ => disposable.Dispose());
			return disposable;
		}
	}
}
