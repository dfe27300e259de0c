// Stand-in for DOTween (third-party Unity library, namespace DG.Tweening): the entry points, the settings and
// controls chained on tweens, and the Transform shortcuts the game calls. See Tween.cs for how tweens run.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new Tweener(duration, null, () =>
			{
				float from = getter();
				return p => setter(from + (endValue - from) * p);
			});
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return new Tweener(duration, null, () =>
			{
				Color from = getter();
				return p => setter(new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p, from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p));
			});
		}

		// Kills the tweens (not those inside a sequence) whose target or id is the one given; with complete they
		// first go to their end. The number killed.
		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			foreach (Tween tween in TweenManager.Live())
			{
				if (!Equals(tween.m_Target, targetOrId) && !Equals(tween.m_Id, targetOrId))
					continue;
				tween.Kill(complete);
				count++;
			}
			return count;
		}
	}

	public static class TweenSettingsExtensions
	{
		// After what the sequence holds.
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Insert(s.m_Duration, t, null);
			return s;
		}

		// At the same time as the last thing added.
		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Insert(s.LastStart, t, null);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AddInterval(interval);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.Insert(s.m_Duration, null, callback);
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnComplete = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnKill = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnUpdate = action;
			return t;
		}

		// -1 loops forever; 0 counts as 1.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.m_Loops = loops == 0 ? 1 : loops;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_LoopType = loopType;
			return t.SetLoops(loops);
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			Tweener tweener = t as Tweener;
			if (tweener != null)
			{
				tweener.m_Ease = ease;
				tweener.m_Curve = null;
			}
			return t;
		}

		// The curve maps the time (0 to 1) to the progress.
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			Tweener tweener = t as Tweener;
			if (tweener != null)
				tweener.m_Curve = animCurve.Evaluate;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween
		{
			t.m_Id = id;
			return t;
		}

		// With false, a completed tween stays (for Rewind and Play) until killed.
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.m_AutoKill = autoKillOnCompletion;
			return t;
		}
	}

	public static class TweenExtensions
	{
		// Plays a paused or rewound tween; nothing for one that is complete or killed.
		public static T Play<T>(this T t) where T : Tween
		{
			if (t.m_Active && !t.m_Complete)
				t.m_Playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.m_Playing = false;
			return t;
		}

		public static bool IsPlaying(this Tween t)
		{
			return t.m_Active && t.m_Playing;
		}

		// Back to the start, paused.
		public static void Rewind(this Tween t)
		{
			if (!t.m_Active)
				return;
			t.m_Playing = false;
			t.m_Complete = false;
			t.ResetToStart();
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			t.Kill(complete);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(duration, target, () =>
			{
				Vector3 from = target.localScale;
				return p => target.localScale = from + (endValue - from) * p;
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(duration, target, () =>
			{
				float from = target.localPosition.y;
				return p =>
				{
					Vector3 position = target.localPosition;
					position.y = from + (endValue - from) * p;
					target.localPosition = position;
				};
			});
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
		{
			return new Tweener(duration, target, () =>
			{
				float from = target.localPosition.z;
				return p =>
				{
					Vector3 position = target.localPosition;
					position.z = from + (endValue - from) * p;
					target.localPosition = position;
				};
			});
		}

		// Fast: each angle the short way round.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(duration, target, () =>
			{
				Vector3 from = target.localEulerAngles;
				Vector3 change = new Vector3(DeltaAngle(from.x, endValue.x), DeltaAngle(from.y, endValue.y), DeltaAngle(from.z, endValue.z));
				return p => target.localEulerAngles = from + change * p;
			});
		}

		// Turns by the angles given on top of whatever else turns the transform meanwhile.
		public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(duration, target, () =>
			{
				float done = 0f;
				return p =>
				{
					target.localRotation = target.localRotation * Quaternion.Euler(byValue * (p - done));
					done = p;
				};
			});
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		static float DeltaAngle(float from, float to)
		{
			float delta = Mathf.Repeat(to - from, 360f);
			return delta > 180f ? delta - 360f : delta;
		}
	}
}
