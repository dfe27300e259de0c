// Part of the UniRx stand-in (third-party Unity library), with no UniRx counterpart: runs the frame-driven
// sources (EveryUpdate, EveryFixedUpdate, Timer, Interval, Delay) on the Unity stand-in's frame loop
// (PlayerLoopHost.OnUpdate / OnFixedUpdate) in scaled time, on the main thread. PlayerLoopHost.Reset drops them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	internal static class FrameLoop
	{
		sealed class Entry : IDisposable
		{
			internal Action m_Action;

			public void Dispose() { m_Action = null; }
		}

		static readonly List<Entry> s_Update = new List<Entry>();
		static readonly List<Entry> s_FixedUpdate = new List<Entry>();

		static FrameLoop()
		{
			PlayerLoopHost.OnUpdate += () => Run(s_Update);
			PlayerLoopHost.OnFixedUpdate += () => Run(s_FixedUpdate);
			PlayerLoopHost.OnReset += () =>
			{
				Clear(s_Update);
				Clear(s_FixedUpdate);
			};
		}

		// Calls the action once a frame (after the Update messages) until disposed.
		internal static IDisposable EveryUpdate(Action action) { return Add(s_Update, action); }

		// Calls the action on every fixed step until disposed.
		internal static IDisposable EveryFixedUpdate(Action action) { return Add(s_FixedUpdate, action); }

		// Calls the action each time another period of scaled time has passed, counted from the frame after
		// this call, at most once a frame; a period of zero calls it every frame.
		internal static IDisposable Every(TimeSpan period, Action action)
		{
			int startFrame = Time.frameCount;
			double elapsed = 0.0;
			return EveryUpdate(() =>
			{
				if (Time.frameCount == startFrame)
					return;
				elapsed += Time.deltaTime;
				if (elapsed + 1e-6 < period.TotalSeconds)
					return;
				elapsed = Math.Max(0.0, elapsed - period.TotalSeconds);
				action();
			});
		}

		// Calls the action once, when the scaled time given has passed.
		internal static IDisposable After(TimeSpan dueTime, Action action)
		{
			IDisposable entry = null;
			entry = Every(dueTime, () =>
			{
				entry.Dispose();
				action();
			});
			return entry;
		}

		static IDisposable Add(List<Entry> entries, Action action)
		{
			Entry entry = new Entry { m_Action = action };
			entries.Add(entry);
			return entry;
		}

		// An action that throws is logged and dropped, and the others still run.
		static void Run(List<Entry> entries)
		{
			foreach (Entry entry in entries.ToArray())
			{
				Action action = entry.m_Action;
				if (action == null)
					continue;
				try
				{
					action();
				}
				catch (Exception e)
				{
					entry.Dispose();
					Debug.LogException(e);
				}
			}
			entries.RemoveAll(e => e.m_Action == null);
		}

		static void Clear(List<Entry> entries)
		{
			foreach (Entry entry in entries)
				entry.Dispose();
			entries.Clear();
		}
	}
}
