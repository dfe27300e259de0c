// Stand-in for UniRx (third-party Unity library): its own IObservable, Unit, the static sources the game uses
// (EveryUpdate, EveryFixedUpdate, Timer, Interval on the frame loop; Return at once) and the operators it
// chains (Where, DistinctUntilChanged, SelectMany, Delay, AsObservable). Everything runs on the main thread.
using System;
using System.Collections.Generic;

namespace UniRx
{
	// UniRx's own observable; the game names it (UniRx.IObservable<Unit>). Extension methods of the stand-in are
	// declared on it, so they never clash with others on System.IObservable<T>.
	public interface IObservable<out T> : System.IObservable<T>
	{
	}

	// The value of a stream that only tells that something happened.
	[Serializable]
	public struct Unit
	{
		public static readonly Unit Default = default(Unit);
	}

	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> m_Subscribe;

		internal AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { m_Subscribe = subscribe; }

		public IDisposable Subscribe(IObserver<T> observer) { return m_Subscribe(observer); }
	}

	// An observer built from callbacks. It stops at the first OnError or OnCompleted and when disposed (which
	// also disposes its subscription); an error with no onError callback is thrown.
	internal sealed class Observer<T> : IObserver<T>, IDisposable
	{
		readonly Action<T> m_OnNext;
		readonly Action<Exception> m_OnError;
		readonly Action m_OnCompleted;
		IDisposable m_Upstream;
		bool m_Stopped;

		internal Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			m_OnNext = onNext;
			m_OnError = onError;
			m_OnCompleted = onCompleted;
		}

		internal IDisposable SubscribeTo(System.IObservable<T> source)
		{
			IDisposable upstream = source.Subscribe(this);
			if (m_Stopped)
				upstream.Dispose();
			else
				m_Upstream = upstream;
			return this;
		}

		public void OnNext(T value)
		{
			if (!m_Stopped)
				m_OnNext(value);
		}

		public void OnError(Exception error)
		{
			if (m_Stopped)
				return;
			Dispose();
			if (m_OnError == null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
			m_OnError(error);
		}

		public void OnCompleted()
		{
			if (m_Stopped)
				return;
			Dispose();
			if (m_OnCompleted != null)
				m_OnCompleted();
		}

		public void Dispose()
		{
			m_Stopped = true;
			if (m_Upstream != null)
				m_Upstream.Dispose();
			m_Upstream = null;
		}
	}

	public static class Observable
	{
		// Once a frame, after the Update messages, the number of frames since the first (from 0).
		public static IObservable<long> EveryUpdate()
		{
			return new AnonymousObservable<long>(observer =>
			{
				long count = 0;
				return FrameLoop.EveryUpdate(() => observer.OnNext(count++));
			});
		}

		// On each fixed step, the number of steps since the first (from 0).
		public static IObservable<long> EveryFixedUpdate()
		{
			return new AnonymousObservable<long>(observer =>
			{
				long count = 0;
				return FrameLoop.EveryFixedUpdate(() => observer.OnNext(count++));
			});
		}

		// 0 once the scaled time has passed, then the end.
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return new AnonymousObservable<long>(observer => FrameLoop.After(dueTime, () =>
			{
				observer.OnNext(0L);
				observer.OnCompleted();
			}));
		}

		// 0, 1, 2, ... each time the period of scaled time has passed.
		public static IObservable<long> Interval(TimeSpan period)
		{
			return new AnonymousObservable<long>(observer =>
			{
				long count = 0;
				return FrameLoop.Every(period, () => observer.OnNext(count++));
			});
		}

		// The value and the end, at once on subscription.
		public static IObservable<T> Return<T>(T value)
		{
			return new AnonymousObservable<T>(observer =>
			{
				observer.OnNext(value);
				observer.OnCompleted();
				return new Subscription(null);
			});
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new AnonymousObservable<T>(observer => source.Subscribe(new Observer<T>(x =>
			{
				if (predicate(x))
					observer.OnNext(x);
			}, observer.OnError, observer.OnCompleted)));
		}

		// Drops each value equal to the one before it.
		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
		{
			return new AnonymousObservable<T>(observer =>
			{
				bool hasLast = false;
				T last = default(T);
				return source.Subscribe(new Observer<T>(x =>
				{
					if (hasLast && EqualityComparer<T>.Default.Equals(last, x))
						return;
					hasLast = true;
					last = x;
					observer.OnNext(x);
				}, observer.OnError, observer.OnCompleted));
			});
		}

		// Subscribes to the stream each value maps to and merges their values; ends when the source and every
		// inner stream have ended; the first error ends it all.
		public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector)
		{
			return new AnonymousObservable<TResult>(observer =>
			{
				CompositeDisposable subscriptions = new CompositeDisposable();
				int running = 1;
				Action<Exception> onError = e =>
				{
					subscriptions.Dispose();
					observer.OnError(e);
				};
				Action onCompleted = () =>
				{
					if (--running == 0)
						observer.OnCompleted();
				};
				subscriptions.Add(source.Subscribe(new Observer<T>(x =>
				{
					running++;
					subscriptions.Add(selector(x).Subscribe(new Observer<TResult>(observer.OnNext, onError, onCompleted)));
				}, onError, onCompleted)));
				return subscriptions;
			});
		}

		// Each value and the end come after the scaled time given, on the frame loop; an error at once.
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return new AnonymousObservable<T>(observer =>
			{
				CompositeDisposable subscriptions = new CompositeDisposable();
				subscriptions.Add(source.Subscribe(new Observer<T>(
					x => subscriptions.Add(FrameLoop.After(dueTime, () => observer.OnNext(x))),
					e =>
					{
						subscriptions.Dispose();
						observer.OnError(e);
					},
					() => subscriptions.Add(FrameLoop.After(dueTime, observer.OnCompleted)))));
				return subscriptions;
			});
		}

		// Hides the subject behind a plain observable.
		public static IObservable<T> AsObservable<T>(this IObservable<T> source)
		{
			return new AnonymousObservable<T>(source.Subscribe);
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return new Observer<T>(onNext, null, null).SubscribeTo(source);
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return new Observer<T>(onNext, onError, null).SubscribeTo(source);
		}
	}
}
