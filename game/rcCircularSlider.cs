using UnityEngine;

/// <summary>
/// A dial: m_Value (0..1) turns the needle about its z axis from m_MinRotation to m_MaxRotation
/// degrees. The race screen's fuel and tyre gauges and the pit-stop fuel dial use it.
/// </summary>
public class rcCircularSlider : MonoBehaviour
{
	/// <summary>
	/// The needle; this object's transform when not set.
	/// </summary>
	public Transform m_Needle;

	public float m_MinRotation = 0.0f;
	public float m_MaxRotation = -180.0f;

	public float m_Value;

	private void Update()
	{
		Transform needle = (m_Needle != null) ? m_Needle : transform;
		needle.rotation = Quaternion.AngleAxis(Mathf.Lerp(m_MinRotation, m_MaxRotation, Mathf.Clamp01(m_Value)), Vector3.forward);
	}
}
