// Stand-in for NGUI's UITexture (headless): a widget showing a texture (or part of it, uvRect); nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	Texture m_texture;
	Material m_material;
	Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// The texture set on the widget, else its material's main texture.
	/// </summary>
	public Texture mainTexture
	{
		get
		{
			if (m_texture != null)
			{
				return m_texture;
			}
			return m_material != null ? m_material.mainTexture : null;
		}
		set
		{
			if (m_texture != value)
			{
				m_texture = value;
				MarkAsChanged();
			}
		}
	}

	public Material material
	{
		get { return m_material; }
		set
		{
			if (m_material != value)
			{
				m_material = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The part of the texture shown, in 0..1 texture coordinates.
	/// </summary>
	public Rect uvRect
	{
		get { return m_uvRect; }
		set
		{
			m_uvRect = value;
			MarkAsChanged();
		}
	}
}
