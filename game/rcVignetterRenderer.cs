/*
 * Draws a vignette overlay after this camera renders, using a material built from the
 * "rc/Special/Vignette" shader. Awake creates the material and caches the camera. OnRenderObject
 * then draws either one full-screen quad or four border strips, with the colour and radii passed
 * in as shader constants.
 */
using UnityEngine;

public class rcVignetterRenderer : MonoBehaviour
{
    public Color m_VignetteColor = new Color(9.0f / 256.0f, 18.0f / 256.0f, 31.0f / 256.0f, 211.0f / 256.0f);

	public float m_VignetteRadiusA = 44.0f;
	public float m_VignetteRadiusB = 47.9f;
	public float m_VignetteEllispeFalloffDist = 26136.0f;

    public bool m_RenderAsFullscreenQuad = true;

    public float m_RenderPercentHorz = 20.0f;
    public float m_RenderPercentVert = 20.0f;

    private Camera thisCamera;
    private Material m_Material;

    #region UNITY FUNCTIONS

    private void OnRenderObject()
    {
        // OnRenderObject fires for every camera, so drawing is limited to this one and to the
        // quality setting.
        if (rcQualityController.UseVignetteIngame && Camera.current == thisCamera)
        {
            Render_OnRenderObject();
        }
    }

    private void Awake()
    {
        m_Material = new Material(Shader.Find("rc/Special/Vignette"));
        thisCamera = GetComponent<Camera>();
    }

    #endregion

    public void Render_OnRenderObject()
	{
		// The clamp writes back to the fields, so out-of-range inspector values are corrected in
		// place.
		m_RenderPercentHorz = Mathf.Clamp(m_RenderPercentHorz, 0, 100);
		m_RenderPercentVert = Mathf.Clamp(m_RenderPercentVert, 0, 100);

        m_Material.SetColor("vignetteColor", m_VignetteColor);
        
		// The radii are divided by 500, and the falloff is passed as a reciprocal: 44 becomes
		// 0.088, and 26136 becomes 1/52.272 ≈ 0.0191.
		m_Material.SetVector("vignetterConstants", new Vector4(m_VignetteRadiusA / 500.0f, m_VignetteRadiusB / 500.0f, 1.0f / (m_VignetteEllispeFalloffDist / 500.0f), 0));
        
        // The pass must be set before the immediate-mode drawing so the quads use this material.
        m_Material.SetPass(0);

        if (m_RenderAsFullscreenQuad)
		{
			rcGL.Begin(true, false);
			rcGL.Rect(Vector2.zero, Vector2.one, false);
			rcGL.End();
		}
		else
		{
		    // Half of each percentage as a fraction: 20% gives strips 0.1 thick on each side.
		    Vector2 pc = new Vector2((m_RenderPercentHorz * 0.01f) * 0.5f, (m_RenderPercentVert * 0.01f) * 0.5f); 

			rcGL.Begin(true, false);
			rcGL.Color(Color.red);

			// Top and bottom strips span the full width at height pc.y; the side strips cover the
			// middle height 1 − 2·pc.y at width pc.x, leaving the centre undrawn (0.8 tall at
			// 20%).
			rcGL.RectCustomUV(new Vector2((0.0f), (1 - pc.y)), new Vector2(1.0f, pc.y), false, new Vector2(0, pc.y), new Vector2(1, 0));
			rcGL.RectCustomUV(new Vector2((0.0f), (0.0f)), new Vector2(1.0f, pc.y), false, new Vector2(0, 0), new Vector2(1, pc.y));
			rcGL.RectCustomUV(new Vector2((0.0f), (pc.y)), new Vector2(pc.x, 1.0f - pc.y * 2.0f), false, new Vector2(0, pc.y), new Vector2(pc.x, 1.0f - pc.y));
			rcGL.RectCustomUV(new Vector2((1.0f - pc.x), (pc.y)), new Vector2(pc.x, 1.0f - pc.y * 2.0f), false, new Vector2(1.0f - pc.x, pc.y), new Vector2(1.0f, 1.0f - pc.y));

			rcGL.End();
		}
	}
}
