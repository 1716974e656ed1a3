/*
 * Clamps the light-scattering settings and publishes them as global shader constants. In the
 * editor they are pushed on every Update; in a player they are pushed at Start and then only while
 * DynamicUpdate is true.
 */
using UnityEngine;

[ExecuteInEditMode]
public class rcLightScatteringSetter : MonoBehaviour {
	public float m_ExtinctionRate = 0.5f;
	public Color m_ExtinctionTone = Color.black;

	public float m_InscatteringRate = 2.0f;
	public float m_InscatteringIntensity = 0.5f;
	public float m_InscatteringFocus = 0.5f;
	public Color m_InscatteringColorTo = Color.yellow;
	public Color m_InscatteringColorFrom = Color.blue;

	public float m_StartDistance = 100.0f;
    public bool DynamicUpdate { get; set; }


	void Start () 
	{
		SetConstants();
	}

	void Update () 
	{
		if(Application.isEditor || DynamicUpdate)
		{
			SetConstants();
		}
	}

	void SetConstants () {
		// Focus is kept within [0, 0.999]. Intensity is kept within [0, 1]. Both rates are kept
		// non-negative, and the start distance is at least 1.
		m_InscatteringFocus = Mathf.Clamp(m_InscatteringFocus,0.0f,0.999f);
		m_ExtinctionRate = m_ExtinctionRate < 0.0f ? 0.0f : m_ExtinctionRate;
		m_InscatteringRate = m_InscatteringRate < 0.0f ? 0.0f : m_InscatteringRate;
		m_InscatteringIntensity = Mathf.Clamp01(m_InscatteringIntensity);
		m_StartDistance = m_StartDistance < 1.0f ? 1.0f : m_StartDistance;
		// Per-channel extinction is 1 - (1 - tone) * rate / 1000. With a black tone and rate 0.5,
		// each channel becomes 0.9995.
		Vector3 extinctionColor = new Vector3(1.0f-(1.0f-m_ExtinctionTone.r) * m_ExtinctionRate / 1000.0f, 1.0f-(1.0f-m_ExtinctionTone.g) * m_ExtinctionRate / 1000.0f, 1.0f-(1.0f-m_ExtinctionTone.b) * m_ExtinctionRate / 1000.0f);
		// x, y, z and w carry the rate divided by 1000, the intensity, the focus and the start
		// distance. The default rate of 2 becomes 0.002.
		Vector4 lightScattering = new Vector4(m_InscatteringRate/1000.0f, m_InscatteringIntensity, m_InscatteringFocus, m_StartDistance);

		Shader.SetGlobalVector("extinction_per_metre", extinctionColor);
		Shader.SetGlobalVector("ls_constants", lightScattering);

		Shader.SetGlobalColor("inscattering_color_to", m_InscatteringColorTo);
		Shader.SetGlobalColor("inscattering_color_from", m_InscatteringColorFrom);
	}
}
