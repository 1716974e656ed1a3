using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-object motion blur on a micro game camera: each registered object is drawn again smeared
/// along its motion since the last frame. The drawing is the renderer's, which in this headless
/// build draws nothing; this keeps the set of objects, dropping any that have been destroyed.
/// </summary>
public class rcRtmMotionBlur : MonoBehaviour
{
	private List<rcRtmMotionBlurObject> m_Objects = new List<rcRtmMotionBlurObject>();

	public void AddObject(rcRtmMotionBlurObject zObject)
	{
		if (zObject != null && !m_Objects.Contains(zObject))
		{
			m_Objects.Add(zObject);
		}
	}

	public void ClearObjects()
	{
		m_Objects.Clear();
	}

	void LateUpdate()
	{
		// Cars are destroyed when a micro game ends, possibly before the list is cleared.
		m_Objects.RemoveAll(delegate(rcRtmMotionBlurObject zObject) { return zObject == null; });
	}
}
