using UnityEngine;

[ExecuteInEditMode]

/// <summary>
/// This script is attempting to get around the limitations of texture atlases with unit world scaling
/// It customises the shader for each atlased component by pointing the texture at the atlas and restricting its UV rect to the sprite
/// </summary>


public class rcAtlasCustomShader : MonoBehaviour {

	public UIAtlas m_Atlas;
	public Shader m_Shader;
	public string m_AtlasKey;

	// editor tweaks
	public bool m_InitOnAwake;
	public bool m_MaintainOriginalDimensions = false;

	// private members
	private UITexture	m_uiTexture;
	private Material	m_material;
	private bool		m_isMaterialDirty;
	private bool		m_initialised;

	private void Awake()
	{
		if(m_InitOnAwake)
		{
			Initialise();
		}
	}

	public void Initialise()
	{
		m_uiTexture = GetComponent<UITexture>();
		UISpriteData sprite = m_Atlas.GetSprite(m_AtlasKey);
		
		m_uiTexture.mainTexture = m_Atlas.texture; // set the atlas texture as opposed to a separate texture
		// NGUI sprite y counts down from the top, while UV y counts up from the bottom, so it is
		// flipped. For example, in a 1024-high atlas a sprite at y 0 that is 256 high gets UV y
		// 0.75 and height 0.25.
		m_uiTexture.uvRect = new Rect(sprite.x/(float)m_Atlas.texture.width, 1 - sprite.y/(float)m_Atlas.texture.height - sprite.height/(float)m_Atlas.texture.height, sprite.width/(float)m_Atlas.texture.width, sprite.height/(float)m_Atlas.texture.height);

		if( !m_MaintainOriginalDimensions)
		{
			m_uiTexture.width = sprite.width;
			m_uiTexture.height = sprite.height;
		}

		setDynamicMaterial();
		// Makes the first FixedUpdate after this build the material once more.
		m_isMaterialDirty = true;

		m_initialised = true;
	}

	
	public void FixedUpdate()
	{
		if(m_isMaterialDirty && m_initialised)
		{
			setDynamicMaterial();
			m_isMaterialDirty = false;
		}
	}

	private void setDynamicMaterial()
	{
		if( m_material != null)
		{
			// Destroys the previous instance so each rebuild does not leave an orphaned material
			// behind.
			Destroy(m_material);
		}
		
		m_material = new Material(m_Shader);
		m_material.mainTexture = m_uiTexture.mainTexture;
		m_uiTexture.material = m_material;
	}
}
