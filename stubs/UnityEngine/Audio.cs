// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioClip (Unity engine core): no audio device, so
// sounds play silently: a source plays its clip for the clip's length in game time (or until stopped, when
// it loops) and keeps the settings the game gives it.
namespace UnityEngine
{
	public sealed partial class AudioClip : Object
	{
		// Seconds; a blank placeholder clip lasts 0.
		public float length { get; internal set; }
	}

	public sealed partial class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_StartTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float spatialBlend { get; set; }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && (clip == null || time >= clip.length))
					m_Playing = false;
				return m_Playing;
			}
		}

		// Playback position in seconds.
		public float time
		{
			get
			{
				if (!m_Playing)
					return 0f;
				float t = Time.time - m_StartTime;
				return loop && clip != null && clip.length > 0f ? t % clip.length : t;
			}
			set { m_StartTime = Time.time - value; }
		}

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; }
	}
}
