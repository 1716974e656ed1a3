// Stand-in for the Unity engine's AudioSource (headless): keeps its settings and whether it is playing; no sound is made.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float time { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float spread { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

		/// <summary>The stand-in's clips hold no samples, so a one-shot play ends at once; a looping one plays until Stop.</summary>
		public bool isPlaying { get { return m_Playing && loop; } }

		public void Play()
		{
			m_Playing = clip != null;
			time = 0f;
		}

		public void Stop()
		{
			m_Playing = false;
			time = 0f;
		}
	}
}
