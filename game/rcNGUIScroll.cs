/*
 * Displays one named sprite from an NGUI atlas through the UITexture on the same object.
 * Initialise runs from Awake, so m_Atlas and m_AtlasKey must be set before Awake. It points the
 * texture at the atlas image and sets the UV rectangle and pixel size to the sprite's region.
 * Update sets a dirty flag each frame while the texture exists, and FixedUpdate clears it.
 */
using UnityEngine;

public class rcNGUIScroll : MonoBehaviour {
	public UIAtlas m_Atlas;
	public Shader m_ScrollShader;
	public string m_AtlasKey;
	public float m_HorizontalScrollSpeed;
	public float m_VerticalScrollSpeed;
	
	UITexture	m_uiTexture;
	Material	m_shaderMaterial;
	
	bool m_isMaterialDirty;

	////////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		Initialise();
	}
	////////////////////////////////////////////////////////////////////////////////////////
	
	public void Initialise()
	{
		m_uiTexture = GetComponent<UITexture>();
		
		UISpriteData data = m_Atlas.GetSprite( m_AtlasKey );
		
		m_uiTexture.mainTexture = m_Atlas.texture;
		
		// NGUI measures sprite y from the top while UVs start at the bottom, hence 1 minus y and
		// height over texture height; a sprite at y 100, 200 tall, on a 1024-high texture gets v =
		// 1 - 0.098 - 0.195 = 0.707.
		m_uiTexture.uvRect = new Rect(	(float)data.x/(float)m_Atlas.texture.width,
									  	1.0f-((float)data.y/(float)m_Atlas.texture.height)-((float)data.height/(float)m_Atlas.texture.height),
									   	(float)data.width/(float)m_Atlas.texture.width,
									   	(float)data.height/(float)m_Atlas.texture.height );
		
		m_uiTexture.width = data.width;
		m_uiTexture.height = data.height;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	
	private float correctValue( float value)
	{
		if (value > 1.0f)
			value -= 1.0f;
		
		if (value < 0.0f)
			value = 1.0f - value;
		
		return value;
	}	
	
	////////////////////////////////////////////////////////////////////////////////////////
	
	void FixedUpdate()
	{
		if(m_isMaterialDirty)
		{
			m_isMaterialDirty = false;
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	
	void Update()
	{
		if(m_uiTexture)
		{
			m_isMaterialDirty = true;
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	
	void setDynamicMaterial()
	{
		m_shaderMaterial = new Material(m_ScrollShader);
		
		m_shaderMaterial.mainTexture = m_uiTexture.mainTexture;
		
		m_uiTexture.material = m_shaderMaterial;
	}
}
