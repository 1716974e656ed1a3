// Stand-in for the Unity engine's legacy ParticleEmitter (headless): keeps its settings; emits nothing.
using System;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public float maxEnergy { get; set; } = 3f;

		public void ClearParticles()
		{
		}
	}
}
