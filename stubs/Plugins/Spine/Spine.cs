// Stand-in for the Spine runtime (third-party Unity library, namespaces Spine and Spine.Unity): a SkeletonAnimation
// plays named animations on tracks in scaled frame time and raises Complete at the end of each one (each loop of a
// looping one). Nothing is drawn. The skeleton data with the real lengths isn't here, so every animation lasts
// AnimationDuration unless its entry's AnimationEnd is changed.
using System.Collections.Generic;

namespace Spine
{
	public class TrackEntry
	{
		internal readonly string m_Name;
		internal readonly bool m_Loop;
		internal float m_TrackTime;
		internal bool m_Completed;

		internal TrackEntry(string name, bool loop)
		{
			m_Name = name;
			m_Loop = loop;
		}

		// The time, in seconds from the start, at which the animation ends (0: it ends at once).
		public float AnimationEnd { get; set; } = AnimationState.AnimationDuration;
	}

	public class AnimationState
	{
		public const float AnimationDuration = 1f;

		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		// An animation on any track reached its end.
		public event TrackEntryDelegate Complete;

		readonly SortedDictionary<int, TrackEntry> m_Tracks = new SortedDictionary<int, TrackEntry>();

		// Replaces what plays on the track; the new animation starts at its beginning.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(animationName, loop);
			m_Tracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTracks()
		{
			m_Tracks.Clear();
		}

		// Advances every track; a one-shot animation stops at its end, a looping one starts over.
		internal void Update(float delta)
		{
			foreach (TrackEntry entry in new List<TrackEntry>(m_Tracks.Values))
			{
				if (entry.m_Completed)
					continue;
				entry.m_TrackTime += delta;
				while (!entry.m_Completed && entry.m_TrackTime >= entry.AnimationEnd)
				{
					if (entry.m_Loop && entry.AnimationEnd > 0f)
						entry.m_TrackTime -= entry.AnimationEnd;
					else
						entry.m_Completed = true;
					if (Complete != null)
						Complete(entry);
				}
			}
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : UnityEngine.MonoBehaviour
	{
		AnimationState m_State;

		public AnimationState AnimationState { get { return m_State; } }
		public AnimationState state { get { return m_State; } }

		// Makes the animation state; with overwrite, a new one in place of the one there.
		public void Initialize(bool overwrite)
		{
			if (m_State == null || overwrite)
				m_State = new AnimationState();
		}

		void Awake()
		{
			Initialize(false);
		}

		void Update()
		{
			if (m_State != null)
				m_State.Update(UnityEngine.Time.deltaTime);
		}
	}
}
