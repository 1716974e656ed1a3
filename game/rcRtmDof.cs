using UnityEngine;

/// <summary>
/// Depth of field on a micro game camera: objects away from the focus are blurred, up to
/// m_MaxBlurSize, more strongly the wider the aperture. The focus is either the world point
/// m_FocalPoint or the camera's own focus distance. The blur itself is drawn by the renderer,
/// which in this headless build draws nothing; enabling the component turns the effect on.
/// </summary>
public class rcRtmDof : MonoBehaviour
{
	public bool m_UseFocalPoint = false;
	public Vector3 m_FocalPoint = Vector3.zero;
	/// <summary>
	/// Size of the sharp region around the focus, in metres.
	/// </summary>
	public float m_Aperture = 1.0f;
	/// <summary>
	/// Largest blur radius, in pixels of the low resolution blur buffer.
	/// </summary>
	public float m_MaxBlurSize = 2.0f;
	/// <summary>
	/// Blurs at full instead of half resolution.
	/// </summary>
	public bool m_HighResMode = false;
}
