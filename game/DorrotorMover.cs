/*
 * Spawns effects from a shared VFX config prefab for a chosen set of events and attaches them to a
 * particle manager's nodes. It then moves the object forward each frame, with a and d starting and
 * stopping those effects. The keys only act on effects registered in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class DorrotorMover : MonoBehaviour 
{
    public rcVehicleParticleMgr m_ParticleManager;
    /// <summary>
    /// Events to spawn and play; when this is null, Start registers nothing.
    /// </summary>
    public List<rcVFXEvent.VFXEvent> m_WantedEvents = null; 

    void Start () 
    {
        GameObject testObject = Resources.Load("VehicleVFX/GeneralVFXConfig") as GameObject;

		GameObject vfxConfigGO = Instantiate(testObject);
		rcVFXConfig thisConfig = vfxConfigGO.GetComponent<rcVFXConfig>();
		
		// Get the node defaults which tell the vfxmanager which nodes these belong to
		rcVehicleParticlesConfig vpConfig = m_ParticleManager.GetComponent<rcVehicleParticlesConfig>();

		// The outer index i is used both as the node type and as the index into m_NodeData, so the
		// list order must match the node data order.
		List<rcVFXNode.VFXEventData[]> eventList = thisConfig.GetVFXEventList();
		for(int i = 0; i < eventList.Count; ++i)
		{
			foreach(rcVFXNode.VFXEventData eventEntry in eventList[i])
			{
				if(m_WantedEvents != null && m_WantedEvents.Contains(eventEntry.Event))
                { 
				    GameObject newParticlesObject = Instantiate (eventEntry.VFXGameObject);
					m_ParticleManager.AddParticleSystem((rcVFXConfig.VFXNodeType)i, eventEntry.Event, newParticlesObject.GetComponent<ParticleSystem>());
				    // Setting parent keeps the world pose and rewrites the local values, so the
				    // prefab's local offset is saved here and restored after reparenting.
				    Vector3 initPos = newParticlesObject.transform.localPosition;
					Quaternion initRot = newParticlesObject.transform.localRotation;
				    newParticlesObject.transform.parent = vpConfig.m_NodeData[i].NodeTransform;
				    newParticlesObject.transform.localPosition = initPos;
					newParticlesObject.transform.localRotation = initRot;
                }
			}   
		}
    }
	
    // Update is called once per frame
    void Update () 
    {
        // Moves 25 units per second along world z, e.g. 0.5 units in a 0.02 s frame.
        this.transform.position += (new Vector3(0, 0, 25.0f * Time.deltaTime));
        m_ParticleManager.UpdateManual(0.0f, 0.0f);

        if(Input.GetKeyDown("a"))
        {
            playVFX();
        }
        if(Input.GetKeyDown("d"))
        {
            stopVFX();
        }
    }

    void playVFX()
    {
        m_ParticleManager.PlayEffectsForEventForAllNodes(m_WantedEvents);
    }

    void stopVFX()
    {
        m_ParticleManager.StopEffectsForEventForAllNodes(m_WantedEvents, false);	
    }
}
