// Stand-in for UnityEngine.AudioSource: playback state only, no sound; it logs what it plays.
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		float m_startedAt;
		bool m_playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>True from Play until Stop, or until the clip's length (unscaled time) has passed when not looping.</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_playing || clip == null) return false;
				if (loop) return true;
				if (Time.realtimeSinceStartup - m_startedAt >= clip.length) m_playing = false;
				return m_playing;
			}
		}

		public void Play()
		{
			if (clip != null && !mute) Console.WriteLine("[Audio] " + clip.name);
			m_playing = clip != null;
			m_startedAt = Time.realtimeSinceStartup;
		}

		public void Stop() { m_playing = false; }

		/// <summary>Overlapping one-shot sounds are not tracked: the call is only logged.</summary>
		public void PlayOneShot(AudioClip clip) { if (clip != null && !mute) Console.WriteLine("[Audio] " + clip.name); }
	}
}
