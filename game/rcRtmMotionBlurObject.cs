using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an object (a car) for the micro game camera's motion blur and holds the materials of
/// all its renderers, which the blur pass draws again with the object's motion.
/// </summary>
public class rcRtmMotionBlurObject : MonoBehaviour
{
	private List<Material> m_Materials = new List<Material>();

	/// <summary>
	/// Collects the materials of every renderer on this object and below it, once each.
	/// </summary>
	public void GetAllMaterials()
	{
		m_Materials.Clear();
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			Material[] materials = renderers[i].sharedMaterials;
			if (materials == null)
			{
				continue;
			}
			for (int j = 0; j < materials.Length; j++)
			{
				if (materials[j] != null && !m_Materials.Contains(materials[j]))
				{
					m_Materials.Add(materials[j]);
				}
			}
		}
	}
}
