// Part of the Unity engine stand-in, with no Unity counterpart: the host API of the frame loop that the
// start (stubs/Player) and the tests call in place of the Unity player.
//
// A frame (StepFrame): time advances; work posted to the main-thread SynchronizationContext runs; Start for
// components enabled since; fixed steps (FixedUpdate, OnFixedUpdate); Update; OnUpdate; coroutines whose wait is over;
// Start again for what Update enabled; LateUpdate; OnGUI; coroutines waiting for the end of the frame; the
// destroys that are due. An exception thrown by any of these is logged (Debug.LogException) and the frame goes on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoopHost
	{
		public const float DefaultDeltaTime = 1f / 60f;

		static readonly MainThreadSynchronizationContext s_Context = new MainThreadSynchronizationContext();

		// Hooks for the other parts of the stand-ins: each fixed step (before Update), each frame after the
		// Update messages, and at Reset after every object is destroyed (to clear their own state).
		public static event Action OnFixedUpdate;
		public static event Action OnUpdate;
		public static event Action OnReset;

		// The main thread's context: work posted to it from any thread runs at the start of the next frame.
		public static SynchronizationContext MainThreadContext { get { return s_Context; } }

		// Makes the calling thread the main thread and installs the context on it. StepFrame and Reset do it.
		public static void InstallSynchronizationContext()
		{
			s_Context.m_MainThreadId = Thread.CurrentThread.ManagedThreadId;
			SynchronizationContext.SetSynchronizationContext(s_Context);
		}

		// Runs one frame in which deltaTime (unscaled) seconds pass.
		public static void StepFrame(float deltaTime = DefaultDeltaTime)
		{
			InstallSynchronizationContext();
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.s_Time += Time.deltaTime;
			Time.time = (float)Time.s_Time;
			s_Context.RunPosted();
			Lifecycle.RunStarts();
			while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Lifecycle.RunFixedUpdates();
				Raise(OnFixedUpdate);
			}
			Lifecycle.RunUpdates(false);
			Raise(OnUpdate);
			CoroutineRunner.ResumeFrame();
			Lifecycle.RunStarts();
			Lifecycle.RunUpdates(true);
			Lifecycle.RunGUI();
			CoroutineRunner.ResumeEndOfFrame();
			Lifecycle.DestroyDue();
		}

		public static void RunFrames(int count, float deltaTime = DefaultDeltaTime)
		{
			for (int i = 0; i < count; i++)
				StepFrame(deltaTime);
		}

		// Runs frames until the condition holds (checked after each frame), at most maxFrames; true if it held.
		// Between frames it sleeps a millisecond so that work on other threads (sockets, HTTP) can progress.
		public static bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime = DefaultDeltaTime)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				StepFrame(deltaTime);
				if (condition())
					return true;
				Thread.Sleep(1);
			}
			return false;
		}

		// Back to a fresh start (between tests): every object is destroyed now (OnDisable, OnDestroy), pending
		// coroutines, destroys and posted work are dropped, time is zero, then OnReset is raised.
		public static void Reset()
		{
			InstallSynchronizationContext();
			s_Context.Clear();
			Lifecycle.DestroyAll(false);
			CoroutineRunner.Clear();
			Time.frameCount = 0;
			Time.deltaTime = 0f;
			Time.time = 0f;
			Time.s_Time = 0.0;
			Time.s_FixedTime = 0.0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			GUILayout.s_Drawn.Clear();
			GUILayout.s_Pressed = null;
			Raise(OnReset);
		}

		// The buttons and labels that the last OnGUI pass drew, in order: (text, true for a button).
		public static IReadOnlyList<KeyValuePair<string, bool>> GUIDrawn { get { return GUILayout.s_Drawn; } }

		// A touch on the button of that text that the last OnGUI pass drew: its GUILayout.Button call returns true in
		// the next pass. False when the last pass drew no such button.
		public static bool PressGUIButton(string text)
		{
			if (!GUILayout.s_Drawn.Contains(new KeyValuePair<string, bool>(text, true)))
				return false;
			GUILayout.s_Pressed = text;
			return true;
		}

		// For a scene load: destroys now every object of the scene except DontDestroyOnLoad ones and assets.
		public static void DestroySceneObjects()
		{
			Lifecycle.DestroyAll(true);
		}

		// GameObjects created inside `using (PlayerLoopHost.CreatingAssets())` are assets such as prefabs: they
		// stay outside the scene (no messages, not found by Find or FindObjectOfType, kept by scene loads), and
		// Instantiate makes scene objects from them.
		public static IDisposable CreatingAssets()
		{
			Lifecycle.s_AssetScope++;
			return new AssetScope();
		}

		sealed class AssetScope : IDisposable
		{
			bool m_Disposed;

			public void Dispose()
			{
				if (!m_Disposed)
					Lifecycle.s_AssetScope--;
				m_Disposed = true;
			}
		}

		static void Raise(Action hooks)
		{
			if (hooks == null)
				return;
			foreach (Action hook in hooks.GetInvocationList())
			{
				try
				{
					hook();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		sealed class MainThreadSynchronizationContext : SynchronizationContext
		{
			readonly ConcurrentQueue<Tuple<SendOrPostCallback, object>> m_Queue = new ConcurrentQueue<Tuple<SendOrPostCallback, object>>();
			internal int m_MainThreadId;

			public override void Post(SendOrPostCallback d, object state)
			{
				m_Queue.Enqueue(Tuple.Create(d, state));
			}

			// On the main thread it runs at once; from another thread it waits until a frame has run it.
			public override void Send(SendOrPostCallback d, object state)
			{
				if (Thread.CurrentThread.ManagedThreadId == m_MainThreadId)
				{
					d(state);
					return;
				}
				using (ManualResetEventSlim done = new ManualResetEventSlim())
				{
					Post(s =>
					{
						try
						{
							d(s);
						}
						finally
						{
							done.Set();
						}
					}, state);
					done.Wait();
				}
			}

			public override SynchronizationContext CreateCopy() { return this; }

			// What was posted before this frame began; what it posts runs next frame.
			internal void RunPosted()
			{
				Tuple<SendOrPostCallback, object> work;
				for (int n = m_Queue.Count; n > 0 && m_Queue.TryDequeue(out work); n--)
				{
					try
					{
						work.Item1(work.Item2);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}

			internal void Clear()
			{
				Tuple<SendOrPostCallback, object> work;
				while (m_Queue.TryDequeue(out work))
				{
				}
			}
		}
	}
}
