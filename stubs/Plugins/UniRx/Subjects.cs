// Stand-in for UniRx (third-party Unity library): Subject, ReplaySubject and ReactiveProperty, on the main thread.
using System;
using System.Collections.Generic;

namespace UniRx
{
	// Passes each value to the observers subscribed at that moment; after the end (or an error) new observers
	// get the end at once.
	public class Subject<T> : IObservable<T>, IObserver<T>
	{
		readonly List<IObserver<T>> m_Observers = new List<IObserver<T>>();
		bool m_Completed;
		Exception m_Error;

		public void OnNext(T value)
		{
			if (m_Completed || m_Error != null)
				return;
			foreach (IObserver<T> observer in m_Observers.ToArray())
				observer.OnNext(value);
		}

		public void OnError(Exception error)
		{
			if (m_Completed || m_Error != null)
				return;
			m_Error = error;
			IObserver<T>[] observers = m_Observers.ToArray();
			m_Observers.Clear();
			foreach (IObserver<T> observer in observers)
				observer.OnError(error);
		}

		public void OnCompleted()
		{
			if (m_Completed || m_Error != null)
				return;
			m_Completed = true;
			IObserver<T>[] observers = m_Observers.ToArray();
			m_Observers.Clear();
			foreach (IObserver<T> observer in observers)
				observer.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (m_Error != null)
				observer.OnError(m_Error);
			else if (m_Completed)
				observer.OnCompleted();
			else
				m_Observers.Add(observer);
			return new Subscription(() => m_Observers.Remove(observer));
		}
	}

	// A Subject that replays every value and the end (or the error) to observers that come late.
	public class ReplaySubject<T> : IObservable<T>, IObserver<T>
	{
		readonly List<T> m_Values = new List<T>();
		readonly Subject<T> m_Subject = new Subject<T>();
		bool m_Stopped;

		public void OnNext(T value)
		{
			if (m_Stopped)
				return;
			m_Values.Add(value);
			m_Subject.OnNext(value);
		}

		public void OnError(Exception error)
		{
			m_Stopped = true;
			m_Subject.OnError(error);
		}

		public void OnCompleted()
		{
			m_Stopped = true;
			m_Subject.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			foreach (T value in m_Values.ToArray())
				observer.OnNext(value);
			return m_Subject.Subscribe(observer);
		}
	}

	// A value that tells its observers when it changes: a new observer gets the current value at once, then
	// each assignment of a different value (an equal one is not sent again).
	public class ReactiveProperty<T> : IObservable<T>
	{
		readonly Subject<T> m_Changed = new Subject<T>();
		T m_Value;

		public ReactiveProperty() : this(default(T)) { }

		public ReactiveProperty(T initialValue) { m_Value = initialValue; }

		public T Value
		{
			get { return m_Value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(m_Value, value))
					return;
				m_Value = value;
				m_Changed.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			IDisposable subscription = m_Changed.Subscribe(observer);
			observer.OnNext(m_Value);
			return subscription;
		}

		public override string ToString() { return m_Value == null ? "(null)" : m_Value.ToString(); }
	}

	internal sealed class Subscription : IDisposable
	{
		Action m_Unsubscribe;

		internal Subscription(Action unsubscribe) { m_Unsubscribe = unsubscribe; }

		public void Dispose()
		{
			Action unsubscribe = m_Unsubscribe;
			m_Unsubscribe = null;
			if (unsubscribe != null)
				unsubscribe();
		}
	}
}
