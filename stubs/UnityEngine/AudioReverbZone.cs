// Stand-in for the Unity engine's AudioReverbZone (headless): keeps its settings.
using System;

namespace UnityEngine
{
	public class AudioReverbZone : Behaviour
	{
		public float minDistance { get; set; } = 10f;
		public float maxDistance { get; set; } = 15f;
		public AudioReverbPreset reverbPreset { get; set; }
	}
}
