/// <summary>
/// rc VFX node.
/// =============================
/// 
/// Responsible for specifying an event type and an initially attached GameObject which is
/// then instantiated for use at runtime into the scene.	
/// 
/// A note: this should only be attached to a node in the architecture.
/// ie. Tanks/wheel_node_fr.
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists, per event, the prefabs to spawn at this node. RefreshEvents keeps one entry per VFXEvent
/// at the index of its enum value.
/// </summary>
public class rcVFXNode : MonoBehaviour 
{
	#region Events

	/// <summary>
	/// This class is simply used by the specific node to determine the array of events
	/// which are supported for that node.
	/// </summary>
	[System.Serializable]
	public class VFXNodeEventData
	{
		public rcVFXEvent.VFXEvent Event;
		public GameObject[] GOArray;

		public VFXNodeEventData(rcVFXEvent.VFXEvent zEvent, GameObject[] zGOArray)
		{
			Event = zEvent;
			GOArray = zGOArray;
		}
	}

	// The actual events array. This is serialized so that we can visually inspect it in the editor.
	public VFXNodeEventData[] m_VFXNodeArray;

	#region Methods

	/// <summary>
	/// Gets the node data preferred when dealing with a VFX event list.
	/// We use several lists and one big array to OPTIMISE the process of
	/// creating and instantiating VFX.
	/// </summary>
	/// <returns>The node data.</returns>
	public VFXEventData[] GetNodeData()
	{
		// Create our list to contain our calculated data.
		List<VFXEventData> retArray = new List<VFXEventData>();

		// Returns null rather than an empty array when the event array was never created.
		// rcVFXConfig then keeps its placeholder for this node.
		if (m_VFXNodeArray != null)
		{
			// for the sake of abstracting, I link our variable name of zEvent1 to the heading
			// given to it in the real VFX Node Event Data, and since we're iterating an array 
			// of different events each one is called zEvent{x}. I have done this to avoid 
			// conflicting variable names.
			
			// Iterate each event.
			foreach(rcVFXNode.VFXNodeEventData zEvent1 in m_VFXNodeArray) 			
			{
				// Iterate each GameObject associated with the event.
				// Append each new VFXEventData element to our list.
				foreach(GameObject zGO1 in zEvent1.GOArray)
				{
					// Create our new VFXEventData from the values of the event data.
					VFXEventData vfxEventData = new VFXEventData(zEvent1.Event, zGO1);
					// Then append it to our list.
					retArray.Add(vfxEventData);
				}
			}			
			// As the VFX Event constructor needs to know how many events there are in the array, 
			// we call it using the list's .ToArray function.
			return retArray.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Refreshes the events, populating if necessary.
	/// </summary>
	public void RefreshEvents()
	{
		// Create our array if it's null.
		if (m_VFXNodeArray == null)	
		{
			// A fresh array has MAX empty slots, which the loop below fills.
			m_VFXNodeArray = new VFXNodeEventData[(int) rcVFXEvent.VFXEvent.MAX];
		}
		else
		{
			// Or expand it if it's too small.
			if (m_VFXNodeArray.Length != (int) rcVFXEvent.VFXEvent.MAX)
			{
				// Existing entries keep their index and a longer array is cut to MAX. Inserting an
				// event mid-enum shifts serialized prefab lists onto the wrong event.
				VFXNodeEventData[] newVFXNodeArrayTemp = new VFXNodeEventData[(int) rcVFXEvent.VFXEvent.MAX];
				for (int i = 0; i < (int) rcVFXEvent.VFXEvent.MAX; ++i)
				{
					if (i < m_VFXNodeArray.Length)
					{
						newVFXNodeArrayTemp[i] = m_VFXNodeArray[i];
					}
				}
				m_VFXNodeArray = newVFXNodeArrayTemp;
			}
		}
		
		// Populate any holes that exist in our array.
		for (int i = 0; i < (int) rcVFXEvent.VFXEvent.MAX; ++i)
		{
			if (m_VFXNodeArray[i] == null)
			{		
				// Holes get an empty prefab array, so GetNodeData can walk GOArray without a null
				// check.
				VFXNodeEventData nodeEventData = new VFXNodeEventData((rcVFXEvent.VFXEvent) i, new GameObject[0]);
				m_VFXNodeArray[i] = nodeEventData;
			}
		}		
	}
	#endregion
	#endregion

	#region VFX Event Data

	/// <summary>
	/// This class is used by the rcVFXConfig to mass generate a bunch of VFX events
	/// at runtime.
	/// </summary>
	[System.Serializable]
	public class VFXEventData
	{
		/// <summary>
		/// One flattened event/prefab pair. A node with three Grass prefabs yields three Grass
		/// entries.
		/// </summary>
		public rcVFXEvent.VFXEvent Event;
		public GameObject VFXGameObject;
		
		public VFXEventData(rcVFXEvent.VFXEvent zEvent, GameObject zGO)
		{
			Event = zEvent;
			VFXGameObject = zGO;
		}
	}
	#endregion
}
