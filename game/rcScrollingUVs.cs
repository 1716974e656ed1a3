using UnityEngine;

/// <summary>
/// Scrolls the texture of this object at a steady speed, for moving glows and highlights: an
/// NGUI texture's UV rectangle, or else the main texture offset of the renderer's material. The
/// offset wraps at 1, so it never grows without bound.
/// </summary>
public class rcScrollingUVs : MonoBehaviour
{
	/// <summary>
	/// Texture widths (x) and heights (y) scrolled per second.
	/// </summary>
	public Vector2 m_ScrollSpeed = new Vector2(0.5f, 0.0f);

	private Vector2 m_Offset = Vector2.zero;
	private UITexture m_Texture;
	private Renderer m_Renderer;

	void Awake()
	{
		m_Texture = GetComponent<UITexture>();
		m_Renderer = GetComponent<Renderer>();
	}

	void Update()
	{
		// Real time, so the highlight keeps moving while the game is paused.
		float dt = Time.unscaledDeltaTime;
		m_Offset.x = Mathf.Repeat(m_Offset.x + m_ScrollSpeed.x * dt, 1.0f);
		m_Offset.y = Mathf.Repeat(m_Offset.y + m_ScrollSpeed.y * dt, 1.0f);

		if (m_Texture != null)
		{
			Rect uv = m_Texture.uvRect;
			m_Texture.uvRect = new Rect(m_Offset.x, m_Offset.y, uv.width, uv.height);
		}
		else if (m_Renderer != null && m_Renderer.material != null)
		{
			m_Renderer.material.SetTextureOffset("_MainTex", m_Offset);
		}
	}
}
