// Stand-in for NGUI's UIAtlas (headless): a named list of sprite rectangles over one texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	/// <summary>
	/// The atlas texture: the main texture of the atlas material, null without one.
	/// </summary>
	public Texture texture
	{
		get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; }
	}

	/// <summary>
	/// The sprite of that name, or null when the atlas has none.
	/// </summary>
	public UISpriteData GetSprite(string zName)
	{
		if (string.IsNullOrEmpty(zName))
		{
			return null;
		}
		for (int i = 0; i < spriteList.Count; i++)
		{
			UISpriteData sp = spriteList[i];
			if (sp != null && sp.name == zName)
			{
				return sp;
			}
		}
		return null;
	}
}
