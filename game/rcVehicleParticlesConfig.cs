using UnityEngine;

/// <summary>
/// Same slot-per-node layout as rcVFXConfig, reusing its VFXNodeData and node enum.
/// </summary>
public class rcVehicleParticlesConfig : rcMonoBehaviourManual
{
	// Node lookup.
	public rcVFXConfig.VFXNodeData[] m_NodeData;

	/// <summary>
	/// Refreshes the nodes, populating if necessary.
	/// </summary>
	public void RefreshNodes()
	{
		// Create our array if it's null.
		if (m_NodeData == null)	
		{
			m_NodeData = new rcVFXConfig.VFXNodeData[(int) rcVFXConfig.VFXNodeType.MAX];
		}
		else
		{
			// Or expand it if it's too small.
			if (m_NodeData.Length != (int) rcVFXConfig.VFXNodeType.MAX)
			{
				// Entries keep their index and a longer array is cut to MAX. Reordering
				// VFXNodeType moves serialized transforms onto other node types.
				rcVFXConfig.VFXNodeData[] nodeDataTemp = new rcVFXConfig.VFXNodeData[(int) rcVFXConfig.VFXNodeType.MAX];
				for (int i = 0; i < (int) rcVFXConfig.VFXNodeType.MAX; ++i)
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
		for (int i = 0; i < (int) rcVFXConfig.VFXNodeType.MAX; ++i)
		{
			if (m_NodeData[i] == null)
			{		
				// Holes get the matching node type and no transform.
				rcVFXConfig.VFXNodeData data = new rcVFXConfig.VFXNodeData((rcVFXConfig.VFXNodeType) i, null);
				m_NodeData[i] = data;
			}
		}		
	}	
}
