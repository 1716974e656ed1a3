/*
 * Tracks particle systems started through Play and deactivates each one's game object once it and
 * all its child systems have stopped. Play caches a system's child systems, inactive ones
 * included, the first time it sees that system. It then activates them, pre-simulates, and plays
 * or emits before adding the system to the active list. LateUpdateVirtual polls that list every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;


public class rcParticleSystemMgr : rcMonoBehaviourBase
{
	private List<ParticleSystem> activeParticles = new List<ParticleSystem>();
	private Dictionary<ParticleSystem, ParticleSystem[]> activeParticlesWithChildren = new Dictionary<ParticleSystem, ParticleSystem[]>();
	
	protected override void AwakeVirtual()
	{
	}
	
	protected override void StartVirtual()
	{
	}

	protected override void UpdateVirtual()
	{
	}

	protected override void LateUpdateVirtual()
	{
		// The loop runs backwards so that RemoveAt does not skip the entry after a removed one.
		for (int particleNum = activeParticles.Count - 1; particleNum >= 0; particleNum--)
		{
			ParticleSystem particleSystem = activeParticles[particleNum];
			bool allDead = true;
			if(particleSystem != null)
			{
				// The cached array comes from GetComponentsInChildren, so it also contains the
				// root system itself.
				foreach(ParticleSystem childSystem in activeParticlesWithChildren[particleSystem])
				{
					if(childSystem.IsAlive())
					{
						allDead = false;
						break;
					}
				}
			}

			// A destroyed system compares equal to null under Unity's equality, so it is dropped
			// from the list without being deactivated.
			if (particleSystem == null || (!particleSystem.IsAlive() && allDead))
			{
				if (particleSystem != null)
				{
					particleSystem.gameObject.SetActive(false);
				}
				
				activeParticles.RemoveAt (particleNum);
			}
		}
	}
	
	public void ClearActiveParticles()
	{
		// This only empties the active list. The cached child arrays stay, so later Play calls
		// reuse them.
		activeParticles.Clear();
	}
	
	public void DisableAllParticles()
	{
		// This acts on the whole scene and deactivates any stopped system, including ones never
		// started through Play.
		foreach (ParticleSystem ps in UnityEngine.Object.FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[])
		{
			if (!ps.isPlaying)
			{
				ps.gameObject.SetActive(false);
			}
		}
	}
	
	// Same as particleSystem.Play(), but activates the game object.
	public void Play (ParticleSystem particleSystem, float simulateTime, int particleCount = -1)
	{
		ParticleSystem[] childrenParticleSystems;
		bool found = activeParticlesWithChildren.TryGetValue(particleSystem, out childrenParticleSystems);
		if(!found)
		{
			childrenParticleSystems = particleSystem.gameObject.GetComponentsInChildren<ParticleSystem>(true);
			activeParticlesWithChildren.Add(particleSystem, childrenParticleSystems);
		}
		for(int i=0; i<childrenParticleSystems.Length; i++)
		{
			ParticleSystem childParticleSystem = childrenParticleSystems[i];
			childParticleSystem.gameObject.SetActive(true);
		}

		particleSystem.Simulate(simulateTime);
		
		// A count of -1 starts normal playback; any other count emits that many particles at once.
		if (particleCount == -1)
		{
			particleSystem.Play();
		}
		else
		{
			particleSystem.Emit(particleCount);
		}
		
		// Playing the same system twice adds it twice. Each entry is removed separately once the
		// system dies.
		activeParticles.Add (particleSystem);
	}
	
}
