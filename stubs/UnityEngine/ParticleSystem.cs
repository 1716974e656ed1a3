// Stand-in for the Unity engine's ParticleSystem (headless): keeps its particles and play state; particles age only through Simulate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>One particle's state.</summary>
		public struct Particle
		{
			Vector3 m_Position;
			float m_Lifetime;

			public Vector3 position { get { return m_Position; } set { m_Position = value; } }

			/// <summary>Seconds the particle has left to live.</summary>
			public float lifetime { get { return m_Lifetime; } set { m_Lifetime = value; } }
		}

		/// <summary>The engine's default start lifetime, in seconds.</summary>
		const float c_StartLifetime = 5f;

		readonly List<Particle> m_Particles = new List<Particle>();
		bool m_Playing;

		public float emissionRate { get; set; } = 10f;
		public bool isPlaying { get { return m_Playing; } }
		public int particleCount { get { return m_Particles.Count; } }

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		public bool IsAlive()
		{
			return m_Playing || m_Particles.Count > 0;
		}

		/// <summary>Adds count particles at this object's position.</summary>
		public void Emit(int count)
		{
			Vector3 pos = transform != null ? transform.position : Vector3.zero;
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = pos;
				p.lifetime = c_StartLifetime;
				m_Particles.Add(p);
			}
		}

		/// <summary>Ages the particles by t seconds and drops those that die.</summary>
		public void Simulate(float t)
		{
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_Particles[i];
				p.lifetime -= t;
				if (p.lifetime <= 0f) m_Particles.RemoveAt(i);
				else m_Particles[i] = p;
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Particles.Count);
			for (int i = 0; i < n; i++) particles[i] = m_Particles[i];
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++)
			{
				if (particles[i].lifetime > 0f) m_Particles.Add(particles[i]);
			}
		}
	}
}
