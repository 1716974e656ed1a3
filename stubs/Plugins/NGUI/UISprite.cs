// Stand-in for NGUI's UISprite (headless, with this game's hasAnchored): a widget showing one named sprite of an atlas; nothing is drawn.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	/// <summary>
	/// This game's addition: false until the sprite's anchors have been worked out for the first time.
	/// </summary>
	public bool hasAnchored = false;

	UIAtlas m_atlas;
	string m_spriteName;

	public UIAtlas atlas
	{
		get { return m_atlas; }
		set
		{
			if (m_atlas != value)
			{
				m_atlas = value;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return m_spriteName; }
		set
		{
			if (m_spriteName != value)
			{
				m_spriteName = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The atlas entry of the current sprite name, or null.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		return m_atlas != null ? m_atlas.GetSprite(m_spriteName) : null;
	}

	/// <summary>
	/// Sizes the widget to its sprite's size in the atlas (unchanged when the sprite is unknown).
	/// </summary>
	public void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp != null)
		{
			SetDimensions(sp.width, sp.height);
		}
	}

	protected override void OnAnchor()
	{
		base.OnAnchor();
		hasAnchored = true;
	}
}
