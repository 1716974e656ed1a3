/*
 * Groups a vehicle's particle systems by VFX node and event. Gameplay code can then start or stop
 * all effects for one node/event pair, or for one event across every node. AwakeManual must run
 * first: it builds a table with one empty list per node/event cell. AddParticleSystem wraps each
 * ParticleSystem and files the wrapper both in its cell and in a flat list. UpdateManual walks the
 * flat list each frame so that fading wrappers can finish. DisableAllParticles uses the same list
 * to stop everything at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcVehicleParticleMgr : rcMonoBehaviourManual
{
	#region Members.
	
	/// <summary>
	/// Indexed as [(int)node][(int)event] in an 11 by 8 table. For example, Exhaust_1 (9) with
	/// ExhaustSmoke (7) is [9][7]. Neither NONE value (-1) has a slot, so passing one throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private List<List<List<rcVehicleParticleSystem>>> m_psEventDictionary = new List<List<List<rcVehicleParticleSystem>>>();
	/// <summary>
	/// Every wrapper appears here once per AddParticleSystem call and also in exactly one table
	/// cell, so both views share the same wrapper objects.
	/// </summary>
	private List<rcVehicleParticleSystem> m_psList = new List<rcVehicleParticleSystem>();
	
	#endregion

	#region Override.
	
	public override void AwakeManual()
	{
		base.AwakeManual();
		
		// Populate our lists.
		for(int n = 0; n < (int) rcVFXConfig.VFXNodeType.MAX; ++n)
		{
			// Create a new list for each node.
			List<List<rcVehicleParticleSystem>> eventList = new List<List<rcVehicleParticleSystem>>();
			m_psEventDictionary.Add(eventList);
			
			// Then add new lists for each event to the node.
			for(int i = 0; i < (int) rcVFXEvent.VFXEvent.MAX; ++i)
			{
				List<rcVehicleParticleSystem> ps = new List<rcVehicleParticleSystem>();
				eventList.Add(ps);
			}
		}
	}
	
	#endregion
	
	#region Add.
	
	public void AddParticleSystem(rcVFXConfig.VFXNodeType zNode, rcVFXEvent.VFXEvent zEvent, ParticleSystem zPS)
	{
		// Create a wrapper for the inbound particle system, so that we can intercept stop and play and bypass Unity's lack of control.
		rcVehicleParticleSystem psWrapper = new rcVehicleParticleSystem(zPS);
		// No duplicate check is made. Adding the same ParticleSystem twice creates two wrappers
		// that each play and stop it.
		m_psEventDictionary[(int) zNode][(int) zEvent].Add(psWrapper);
		
		// Add to a list of all particle systems to keep them up-to-date.
		m_psList.Add(psWrapper);
	}
	
	#endregion
	
	#region Updates.
	
	/// <summary>
	/// This drives each wrapper's Update, which is how a soft Stop eventually deactivates its
	/// GameObject.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT)
	{
		for(int i = 0; i < m_psList.Count; ++i)
		{
			m_psList[i].Update();
		}
	}

	/// <summary>
	/// Passing true deactivates every system at once instead of letting existing particles fade
	/// out.
	/// </summary>
	public void DisableAllParticles()
	{
		for(int i = 0; i < m_psList.Count; ++i)
		{
			m_psList[i].Stop(true);
		}
	}
	
	#endregion
	
	#region Utility.
	
	public void PlayEffectForEvent(rcVFXConfig.VFXNodeType zNodeType, rcVFXEvent.VFXEvent zEvent, float zSimulateTime = 0.0f)
	{
		List<rcVehicleParticleSystem> eventList = m_psEventDictionary[(int) zNodeType][(int) zEvent];
		for(int i = 0; i < eventList.Count; ++i)
		{
			eventList[i].Play(zSimulateTime);
		}
	}
	
	/// <summary>
	/// Each listed event is played with the default simulate time of 0, because no time is
	/// forwarded.
	/// </summary>
	public void PlayEffectForEvents(rcVFXConfig.VFXNodeType zNodeType, List<rcVFXEvent.VFXEvent> zEvents)
	{
		for(int i = 0; i < zEvents.Count; ++i)
		{
			PlayEffectForEvent(zNodeType, zEvents[i]);
		}
	}
	
	/// <summary>
	/// The same event index is applied to every node's list. Nodes with nothing registered for that
	/// event are skipped harmlessly because their lists are empty.
	/// </summary>
	public void PlayEffectForEventForAllNodes(rcVFXEvent.VFXEvent zEvent, float zSimulateTime = 0.0f)
	{
		for(int nodeIter = 0; nodeIter < m_psEventDictionary.Count; ++nodeIter)
		{
			List<rcVehicleParticleSystem> eventList = m_psEventDictionary[nodeIter][(int) zEvent];
			for(int i = 0; i < eventList.Count; ++i)
			{
				eventList[i].Play(zSimulateTime);
			}
		}
	}
	
	public void PlayEffectsForEventForAllNodes(List<rcVFXEvent.VFXEvent> zEvents)
	{
		for(int i = 0; i < zEvents.Count; ++i)
		{
			PlayEffectForEventForAllNodes(zEvents[i]);
		}
	}
	
	public void StopEffectForEvent(rcVFXConfig.VFXNodeType zNodeType, rcVFXEvent.VFXEvent zEvent, bool zImmediate = false)
	{
		List<rcVehicleParticleSystem> eventList = m_psEventDictionary[(int) zNodeType][(int) zEvent];
		for(int i = 0; i < eventList.Count; ++i)
		{
			eventList[i].Stop(zImmediate);
		}
	}
	
	public void StopEffectForEvents(rcVFXConfig.VFXNodeType zNodeType, List<rcVFXEvent.VFXEvent> zEvents, bool zImmediate = false)
	{
		for(int i = 0; i < zEvents.Count; ++i)
		{
			StopEffectForEvent(zNodeType, zEvents[i], zImmediate);
		}
	}
	
	public void StopEffectForEventForAllNodes(rcVFXEvent.VFXEvent zEvent, bool zImmediate = false)
	{
		for(int i = 0; i < m_psEventDictionary.Count; ++i)
		{
			List<rcVehicleParticleSystem> eventList = m_psEventDictionary[i][(int) zEvent];
			for(int j = 0; j < eventList.Count; ++j)
			{
				eventList[j].Stop(zImmediate);
			}
		}
	}
	
	public void StopEffectsForEventForAllNodes(List<rcVFXEvent.VFXEvent> zEvents, bool zImmediate = false)
	{
		for(int i = 0; i < zEvents.Count; ++i)
		{
			StopEffectForEventForAllNodes(zEvents[i], zImmediate);
		}
	}
	
	#endregion
}
