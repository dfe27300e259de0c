// Stand-in for DOTween (third-party Unity library, namespace DG.Tweening): tweens as value changes over scaled
// frame time, advanced on the Unity stand-in's frame loop (PlayerLoopHost.OnUpdate) from the frame after their
// creation. A tween plays at once (Play is harmless), eases (OutQuad unless set; an AnimationCurve maps the time
// to the progress), loops (Restart, Yoyo, Incremental; -1 forever), takes its start value when it first
// advances, and calls OnUpdate each step, then OnComplete after its last loop; a completed tween is killed
// (OnKill) unless SetAutoKill(false) kept it. A tween whose target object was destroyed is killed.
// PlayerLoopHost.Reset drops every tween without callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		OutQuad,
		InOutCubic
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public enum RotateMode
	{
		Fast
	}

	public abstract class Tween
	{
		internal object m_Target;
		internal object m_Id;
		internal TweenCallback m_OnComplete;
		internal TweenCallback m_OnKill;
		internal TweenCallback m_OnUpdate;
		internal int m_Loops = 1;
		internal LoopType m_LoopType = LoopType.Restart;
		internal bool m_AutoKill = true;
		internal bool m_Active = true;
		internal bool m_Playing = true;
		internal bool m_Complete;
		// Inside a sequence, which moves it; the frame loop doesn't.
		internal bool m_Sequenced;
		internal float m_Duration;
		internal float m_Position;
		readonly int m_CreatedFrame;

		internal Tween(float duration)
		{
			m_Duration = Math.Max(0f, duration);
			m_CreatedFrame = Time.frameCount;
			TweenManager.Add(this);
		}

		// The time of all loops; one loop's for endless ones.
		internal float FullDuration { get { return m_Loops < 0 ? m_Duration : m_Duration * m_Loops; } }

		internal bool TargetDestroyed { get { UnityEngine.Object target = m_Target as UnityEngine.Object; return !ReferenceEquals(target, null) && target == null; } }

		// The loop the position falls in and the part of it done (0 to 1).
		internal void Split(float position, out int loop, out float part)
		{
			if (m_Duration <= 0f)
			{
				loop = Math.Max(0, m_Loops - 1);
				part = 1f;
				return;
			}
			loop = (int)Math.Floor(position / m_Duration);
			part = (position - loop * m_Duration) / m_Duration;
			// A loop's end belongs to that loop.
			if (loop > 0 && part <= 0f || m_Loops >= 0 && loop >= m_Loops)
			{
				loop = m_Loops >= 0 ? Math.Min(loop, m_Loops) - 1 : loop - 1;
				part = 1f;
			}
		}

		// Moves to the position (seconds from the start, all loops counted), then OnUpdate, then OnComplete when
		// the end is reached (or when forced, for Kill(true)).
		internal void Goto(float position, bool complete)
		{
			// Within a tenth of a millisecond of the end (frame times add up in float) counts as the end.
			if (m_Loops >= 0 && position + 1e-4f >= FullDuration || complete)
				position = FullDuration;
			m_Position = position;
			Apply(position);
			if (!m_Active)
				return;
			if (m_OnUpdate != null)
				m_OnUpdate();
			if (!m_Complete && m_Active && (complete || m_Loops >= 0 && position >= FullDuration))
			{
				m_Complete = true;
				m_Playing = false;
				if (m_OnComplete != null)
					m_OnComplete();
			}
		}

		internal abstract void Apply(float position);

		// Back to the start values (of what has started), without callbacks.
		internal abstract void ResetToStart();

		// One frame of the frame loop.
		internal void Step(float deltaTime)
		{
			if (!m_Playing || m_Complete || m_CreatedFrame == Time.frameCount)
				return;
			if (TargetDestroyed)
			{
				Kill(false);
				return;
			}
			Goto(m_Position + deltaTime, false);
			if (m_Complete && m_AutoKill)
				Kill(false);
		}

		// With complete, it first goes to the end and calls OnComplete. OnKill is called once.
		internal void Kill(bool complete)
		{
			if (!m_Active)
				return;
			if (complete && !m_Complete)
				Goto(FullDuration, true);
			if (!m_Active)
				return;
			m_Active = false;
			m_Playing = false;
			if (m_OnKill != null)
				m_OnKill();
		}
	}

	// A tween of one value.
	public class Tweener : Tween
	{
		// Called when the tween first advances: takes the start value and gives the setter for a progress
		// (0 at the start value, 1 at the end value, n + p for the n-th incremental loop).
		readonly Func<Action<float>> m_Startup;
		Action<float> m_Set;
		internal Ease m_Ease = Ease.OutQuad;
		internal Func<float, float> m_Curve;

		internal Tweener(float duration, object target, Func<Action<float>> startup) : base(duration)
		{
			m_Target = target;
			m_Startup = startup;
		}

		internal override void Apply(float position)
		{
			if (m_Set == null)
				m_Set = m_Startup();
			int loop;
			float part;
			Split(position, out loop, out part);
			if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
				m_Set(Eased(1f - part));
			else if (m_LoopType == LoopType.Incremental)
				m_Set(loop + Eased(part));
			else
				m_Set(Eased(part));
		}

		internal override void ResetToStart()
		{
			m_Position = 0f;
			if (m_Set != null)
				m_Set(0f);
		}

		float Eased(float t)
		{
			if (m_Curve != null)
				return m_Curve(t);
			switch (m_Ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InOutCubic:
					return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
				default:
					return t * (2f - t);
			}
		}
	}

	// Tweens, intervals and callbacks on one timeline. Its loops restart from the beginning.
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			internal float m_Start;
			internal Tween m_Tween;
			internal TweenCallback m_Callback;
			internal bool m_Fired;
		}

		readonly List<Item> m_Items = new List<Item>();
		float m_LastStart;
		int m_Loop;

		internal Sequence() : base(0f) { }

		internal void Insert(float start, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				tween.m_Sequenced = true;
				m_Duration = Math.Max(m_Duration, start + tween.FullDuration);
			}
			m_Items.Add(new Item { m_Start = start, m_Tween = tween, m_Callback = callback });
			m_LastStart = start;
		}

		// Where Join puts a tween: beside the last tween, callback or interval added.
		internal float LastStart { get { return m_LastStart; } }

		internal void AddInterval(float interval)
		{
			m_LastStart = m_Duration;
			m_Duration += Math.Max(0f, interval);
		}

		internal override void Apply(float position)
		{
			int loop;
			float part;
			Split(position, out loop, out part);
			for (; m_Loop < loop && m_Active; m_Loop++)
			{
				RunTo(m_Duration);
				ResetItems();
			}
			if (m_Active)
				RunTo(part * m_Duration);
		}

		void RunTo(float time)
		{
			foreach (Item item in m_Items)
			{
				if (item.m_Tween == null)
				{
					if (!item.m_Fired && time >= item.m_Start)
					{
						item.m_Fired = true;
						item.m_Callback();
					}
				}
				else if (time >= item.m_Start)
				{
					if (item.m_Tween.TargetDestroyed)
						Kill(false);
					else
						item.m_Tween.Goto(Math.Min(time - item.m_Start, item.m_Tween.FullDuration), false);
				}
				if (!m_Active)
					return;
			}
		}

		void ResetItems()
		{
			for (int i = m_Items.Count - 1; i >= 0; i--)
			{
				Item item = m_Items[i];
				item.m_Fired = false;
				if (item.m_Tween != null)
				{
					item.m_Tween.ResetToStart();
					item.m_Tween.m_Complete = false;
				}
			}
		}

		internal override void ResetToStart()
		{
			m_Position = 0f;
			m_Loop = 0;
			ResetItems();
		}
	}

	// Advances the tweens on the frame loop.
	internal static class TweenManager
	{
		static readonly List<Tween> s_Tweens = new List<Tween>();

		static TweenManager()
		{
			PlayerLoopHost.OnUpdate += Update;
			PlayerLoopHost.OnReset += s_Tweens.Clear;
		}

		internal static void Add(Tween tween) { s_Tweens.Add(tween); }

		// The live tweens that aren't inside a sequence.
		internal static List<Tween> Live()
		{
			s_Tweens.RemoveAll(t => !t.m_Active || t.m_Sequenced);
			return new List<Tween>(s_Tweens);
		}

		// A tween whose callback throws is logged and killed; the others go on.
		static void Update()
		{
			foreach (Tween tween in Live())
			{
				if (!tween.m_Active || tween.m_Sequenced)
					continue;
				try
				{
					tween.Step(Time.deltaTime);
				}
				catch (Exception e)
				{
					tween.m_Active = false;
					Debug.LogException(e);
				}
			}
		}
	}
}
