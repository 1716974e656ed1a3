using UnityEngine;

/// <summary>
/// Scrolls the picture of a UITexture (a repeating background) by moving its UV rectangle, while
/// scroll is on. Speeds are in picture widths/heights per second of game time.
/// </summary>
public class rcNGUITextureScroll : MonoBehaviour
{
	public float m_HorizontalSpeed = 0.1f;
	public float m_VerticalSpeed = 0.0f;

	/// <summary>
	/// Off stops the picture where it is (the race screen turns it off while a popup is up).
	/// </summary>
	public bool scroll = true;

	private UITexture m_texture;

	private void Awake()
	{
		m_texture = GetComponent<UITexture>();
	}

	private void Update()
	{
		if (!scroll || m_texture == null)
		{
			return;
		}

		Rect uv = m_texture.uvRect;
		uv.x = Mathf.Repeat(uv.x + m_HorizontalSpeed * Time.deltaTime, 1.0f);
		uv.y = Mathf.Repeat(uv.y + m_VerticalSpeed * Time.deltaTime, 1.0f);
		m_texture.uvRect = uv;
	}
}
