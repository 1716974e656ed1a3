/*
 * Wraps one ParticleSystem to give it a soft stop. Stop zeroes the emission rate and marks the
 * effect as stopping. Update then deactivates its GameObject once no particles remain, and Play
 * during that fade only cancels the stop instead of restarting. The emission rate captured at
 * construction is restored on every Play and on every kill.
 */
using UnityEngine;

public class rcVehicleParticleSystem
{
	public rcVehicleParticleSystem(ParticleSystem zParticleSystem)
	{
		if (zParticleSystem != null)
		{
			m_particleSystem = zParticleSystem;
			c_initialEmissionRate = m_particleSystem.emissionRate;
			m_isPlaying = false;
			m_isStopping = false;
		}
	}
	
	#region Play/Stop.
	
	public void Play(float zSimulateTime)
	{
		m_particleSystem.emissionRate = c_initialEmissionRate;
		
		// If we were trying to stop, then just kill that action. Otherwise activate it.
		if (m_isStopping)
		{
			m_isStopping = false;
		}
		else if (!m_isPlaying)
		{
			// The particle system manager is only asked to play when the effect is idle. A
			// repeated Play while already playing just restores emission.
			rcObjectMgr.particleSystemMgr.Play(m_particleSystem, zSimulateTime, -1);
		}
		
		m_isPlaying = true;
	}
	
	public void Stop(bool zImmediate = false)
	{
		if (!zImmediate)
		{
			if (!m_isStopping)
			{
				m_particleSystem.emissionRate = 0.0f;
				m_isStopping = true;
			}
		}
		else
		{
			killParticleSystem();
		}
	}
	
	public void Update()
	{
		if (m_isStopping && m_particleSystem.particleCount == 0)
		{
			killParticleSystem();
		}
	}
	#endregion

	private void killParticleSystem()
	{
		m_particleSystem.gameObject.SetActive(false);
		m_particleSystem.emissionRate = c_initialEmissionRate;
		m_isStopping = false;
		m_isPlaying = false;
	}
	
	
	#region Member Variables.

	ParticleSystem m_particleSystem;
	bool m_isPlaying;
	bool m_isStopping;
	
	// Constant members.
	readonly float c_initialEmissionRate;
	#endregion
}
