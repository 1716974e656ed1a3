using UnityEngine;

//Have this script as a component on all rcFacilityWipes
public class rcFacilityWipe : MonoBehaviour
{
	/// <summary>
	/// Extends the wipe range past the texture. With uv y = 0 and height = 1, hidden starts at -0.8
	/// and the upward wipe ends at 1.0. At 1.3 per second that 1.8 span takes about 1.4 s.
	/// </summary>
	private const float SHADER_OFFSET = 0.8f;
	private const float WIPE_SCALE = 1.5f;
	private const float WIPE_SPEED = 1.3f;

	private Material m_wipeMaterial;

	private const string TEX_RESOURCE_PATH = "FacilityTextures/MapTextures/";

	public UIAtlas m_Atlas;
	public Texture m_WipeTexture;
	public Shader m_WipeShader;
	public string m_TexName;

	private UITexture m_uiTexture;
	private float m_uvHeight;
	private float m_shaderMod1;
	private float m_shaderInitialMod1;

	private bool m_hasAnimated;
	private bool m_isMaterialDirty;
	private bool m_doAnimate;

	private float m_shaderBottomMod;
	private bool m_animateDown;
	private bool m_destroyMaterial;

	private bool m_hasBeenPositioned;

	public bool CompletedAnimationDown { get { return !m_animateDown && m_hasAnimated; } }

	/// <summary>
	/// The texture path is "FacilityTextures/MapTextures/" plus "SD/" or "HD/" plus m_TexName.
	/// </summary>
	public void Initialise( bool turnOnByDefault, bool zUseSD, bool keepOriginalSize = true )
	{	
		m_uiTexture = GetComponent<UITexture>();
		m_destroyMaterial = false;

		//Set main texture for which facility it is
		string path = TEX_RESOURCE_PATH;
		
		if ( zUseSD == true )
		{
			path += "SD/";
		}
		else
		{
			path += "HD/";
		}

		path += m_TexName;
		m_uiTexture.mainTexture = Resources.Load<Texture2D >( path );
		
		if ( m_hasBeenPositioned == false )
		{
			m_hasBeenPositioned = true;
		}

		//Set all the shader variables
		m_uvHeight = m_uiTexture.uvRect.height;
		m_shaderBottomMod = m_uiTexture.uvRect.y - SHADER_OFFSET;

		if ( turnOnByDefault == false )
		{
			//Initialise wipe so that it starts the bottom left hand corner with bad facilities
			m_shaderMod1 = m_shaderInitialMod1 = m_shaderBottomMod;
		}
		else
		{
			//Initialise wipe so that it starts in the bottom left hand corner with good facilities
			m_shaderMod1 = m_shaderInitialMod1 = m_uiTexture.uvRect.y + m_uvHeight;
			// Shown by default counts as already animated, so Update never wipes it up and
			// FinishedAnimating is true at once.
			m_hasAnimated = true;
		}

		setDynamicMaterial();
		m_isMaterialDirty = true;
	}

	/// <summary>
	/// Unloads the texture. m_destroyMaterial makes the forced FixedUpdate detach the material
	/// instead of rebuilding it, until Initialise runs again.
	/// </summary>
	public void Destroy()
	{
		Resources.UnloadAsset( m_uiTexture.mainTexture );
		m_uiTexture.mainTexture = null;
		m_wipeMaterial = null;

		m_isMaterialDirty = true;
		
		m_destroyMaterial = true;
		FixedUpdate();
	}

	public void Activate()
	{
		m_doAnimate = true;
	}

	/// <summary>
	/// Setting m_hasAnimated blocks the upward branch in Update, so the downward wipe runs instead.
	/// </summary>
	public void TurnOff()
	{
		m_hasAnimated = true;
		m_animateDown = true;
	}

	/// <summary>
	/// The material is rebuilt at most once per fixed step, even though Update moves the value
	/// every frame.
	/// </summary>
	void FixedUpdate()
	{
		if ( m_isMaterialDirty == true )
		{
			setDynamicMaterial();
			m_isMaterialDirty = false;
		}
	}

	public bool FinishedAnimating()
	{
		if ( !m_animateDown && m_hasAnimated )
		{
			return true;
		}

		return false;
	}

	void Update()
	{
		//Wipe from bottom to top
		if ( !m_hasAnimated && m_doAnimate )
		{
			if ( m_shaderMod1 < m_shaderInitialMod1 + m_uvHeight + SHADER_OFFSET )
			{
				// Scaled by deltaTime so speed is independent of frame rate. The last step can
				// overshoot the limit by one frame's movement.
				m_shaderMod1 += WIPE_SPEED * Time.deltaTime;
				m_isMaterialDirty = true;
			}
			else
			{
				m_hasAnimated = true;
			}
		}

		//Wipe from top to bottom
		else if ( m_animateDown )
		{
			if ( m_shaderMod1 > m_shaderBottomMod )
			{
				m_shaderMod1 -= WIPE_SPEED * Time.deltaTime;
				m_isMaterialDirty = true;
			}
			else
			{
				m_animateDown = false;
			}
		}
	}

	/// <summary>
	/// A new material is built for every change. The previous one is destroyed, since Unity does
	/// not free materials created with new.
	/// </summary>
	private void setDynamicMaterial()
	{
		if ( !m_destroyMaterial )
		{
			if ( m_wipeMaterial != null )
			{
				Object.Destroy( m_wipeMaterial );
			}

			m_wipeMaterial = new Material( m_WipeShader );

			//Set the shader float values and texture
			m_wipeMaterial.mainTexture = m_uiTexture.mainTexture;
			m_wipeMaterial.SetTexture( "_WipeTex", m_WipeTexture );
			m_wipeMaterial.SetFloat( "_WipeMod1", m_shaderMod1 );
			m_wipeMaterial.SetFloat( "_WipeMod2", WIPE_SCALE );

			m_uiTexture.material = m_wipeMaterial;
		}
		else
		{
			m_wipeMaterial = null;
			m_uiTexture.material = null;
		}
	}
}
