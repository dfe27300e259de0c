// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine core): a curve of keys evaluated by
// Hermite interpolation with each key's tangents; before the first key and after the last the end values hold.
using System;

namespace UnityEngine
{
	public partial struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public partial class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
		}

		public AnimationCurve() : this(new Keyframe[0]) { }

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public int length { get { return m_Keys.Length; } }

		/// <summary>
		/// Outside the keys the end values always hold in this stub; Unity's curves can instead
		/// loop or ping-pong, set by their preWrapMode and postWrapMode.
		/// </summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
