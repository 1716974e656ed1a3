/// <summary>
/// rc VFX config.
/// =============================
/// 
/// Responsible for listing mapping the nodes and points to which the effects should be bound.
/// ie. "Exhaust point" or "Front left tyre" etc.
/// 
/// A note: for the in-game event system rcVFXConfig should only be used when binding effects 
/// to a transform or gameobject for each node at the time of the cars creation.
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one VFXNodeData per VFXNodeType, indexed by enum value. After RefreshNodes, slot i always
/// describes node type i.
/// </summary>
public class rcVFXConfig : MonoBehaviour 
{
	#region Public - Enums.

	/// <summary>
	/// The VFX node type used by gameplay code to determine which point a VFX system 
	/// should be instantiated at.
	/// </summary>
	[SerializeField] public enum VFXNodeType
	{
		/// <summary>
		/// NONE is -1 so the first real node sits at index 0. MAX equals the number of real nodes
		/// and sizes every per-node array.
		/// </summary>
		NONE = -1,
		FrontWheelL,
		FrontWheelR,
		RearWheelL,
		RearWheelR,
		FrontLightL,
		FrontLightR,
		RearLightL,
		RearLightR,
				
		Centre,

		Exhaust_1,
		Exhaust_2,

		/// <summary>
		/// New node types must go before MAX, or they fall outside every array sized by it.
		/// </summary>
		MAX,
	};

	#endregion

	/// <summary>
	/// Defines a relation between a node type and a transform with which that node
	/// type will be associated.
	/// ie. VFXNodeType.Exhaust_1 -> Tanks/Exhaust_pipe/vfx_position_exhaust_tip_01
	/// </summary>
	[System.Serializable]
	public class VFXNodeData
	{
		public VFXNodeType NodeType;
		public Transform NodeTransform;

		public VFXNodeData(VFXNodeType ztype, Transform zTransform)
		{
			NodeType = ztype;
			NodeTransform = zTransform;
		}
	}

	// Node lookup.
	public VFXNodeData[] m_NodeData;

	/// <summary>
	/// Refreshes the nodes, populating if necessary.
	/// </summary>
	public void RefreshNodes()
	{
		// Create our array if it's null.
		if (m_NodeData == null)	
		{
			m_NodeData = new VFXNodeData[(int) VFXNodeType.MAX];
		}
		else
		{
			// Or expand it if it's too small.
			if (m_NodeData.Length != (int) VFXNodeType.MAX)
			{
				// Resizing keeps entries by index and cuts a longer array down to MAX. Reordering
				// the enum would move serialized transforms onto other node types.
				VFXNodeData[] nodeDataTemp = new VFXNodeData[(int) VFXNodeType.MAX];
				for (int i = 0; i < (int) VFXNodeType.MAX; ++i)
				{
					if (i < m_NodeData.Length)
					{
						nodeDataTemp[i] = m_NodeData[i];
					}
				}
				m_NodeData = nodeDataTemp;
			}
		}

		// Populate any holes that exist in our array.
		for (int i = 0; i < (int) VFXNodeType.MAX; ++i)
		{
			if (m_NodeData[i] == null)
			{		
				// Holes get the matching node type and no transform until one is assigned in the
				// editor.
				VFXNodeData data = new VFXNodeData((VFXNodeType) i, null);
				m_NodeData[i] = data;
			}
		}		
	}


	/// <summary>
	/// The actual VFX event list that is generated.
	/// </summary>
	/// <returns>The VFX event list.</returns>
	public List<rcVFXNode.VFXEventData[]> GetVFXEventList()
	{
		// Create our empty list of arrays.
		List<rcVFXNode.VFXEventData[]> retArray = new List<rcVFXNode.VFXEventData[]>();
		
		
		// The list gets one entry per slot, in node-type order. Slots without an rcVFXNode, or
		// whose node returns null, keep a placeholder array of null entries.
		for (int i = 0; i < m_NodeData.Length; ++i)
		{
			// Push a new event array onto the array. We must do this first so that the array is guaranteed to be added.
			retArray.Add(new rcVFXNode.VFXEventData[m_NodeData.Length]);

			int currentElement = 0;
			// Every slot needs a NodeTransform here. Slots created by RefreshNodes have none until
			// one is assigned.
			rcVFXNode script = m_NodeData[i].NodeTransform.gameObject.GetComponent<rcVFXNode>();
			if (script)
			{
				// Receive our event data into an array.
				rcVFXNode.VFXEventData[] eventData = script.GetNodeData();
				// Make sure to check it isn't null.
				if (eventData != null)
				{				
					// Make our value for VFX events the size of the array we have just received.
					retArray[i] = new rcVFXNode.VFXEventData[eventData.Length];

					// Increment the current element to the new index at which data should be inserted.
					currentElement += eventData.Length;
					
					// Then iterate each element and push it into our return array.
					for(int j = 0; j < eventData.Length; j++)
					{
						retArray[i][j] = eventData[j];
					}
				}
			}
		}
		
		// Finally return our useable event array, this array contains VFXEventData elements, each
		// of which holds a GameObject. We will Instantiate these elements at runtime to create
		// an instance of the prefab in the scene.
		return retArray;
	}
}
