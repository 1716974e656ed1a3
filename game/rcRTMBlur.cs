/*
 * Shows a texture through a UITexture with a blur material built from its RTMBlurSettings.
 * Initialise caches the UITexture, packs the five 2D blend offsets into three shader vectors and
 * builds the material. UpdateUITExture swaps in m_MainTex and rebuilds the material. FixedUpdate
 * rebuilds the material again while the dirty flag is set. After DestroyReferences, rebuilds only
 * detach the material, and no shown path clears that state.
 */
using System;
using UnityEngine;


[Serializable]
[ExecuteInEditMode]
public class rcRTMBlur : MonoBehaviour
{
    private UITexture m_uITexture;
    public Texture m_MainTex;
    public RTMBlurSettings m_BlurSettings;

    private Material m_material;

    private bool m_initialised;
    /// <summary>
    /// Set only by DestroyReferences. Initialise runs its body only once, so once this is set,
    /// later rebuilds leave the UITexture without a material.
    /// </summary>
    private bool m_destroyMaterial;

    /// <summary>
    /// Tells FixedUpdate to rebuild the material once on its next step. FixedUpdate runs only while
    /// the component is enabled.
    /// </summary>
    private bool m_isMaterialDirty = false;
    
    /// <summary>
    /// Five offsets in three Vector4s: x,y hold one offset and z,w the next, and the fifth offset
    /// is padded with zeros.
    /// </summary>
    private Vector4 m_blendOffset12;
    private Vector4 m_blendOffset34;
    private Vector4 m_blendOffset5X;


    [Serializable]
    public class RTMBlurSettings
    {
        public Shader m_BlurShader;
        public bool m_InitOnAwake;
        public bool m_DestroyOnDisable;        

        public Color m_TintColour;
        public Vector2 m_BlendOffset1;
        public Vector2 m_BlendOffset2;
        public Vector2 m_BlendOffset3;
        public Vector2 m_BlendOffset4;
        public Vector2 m_BlendOffset5;  
    }

    /// <summary>
    /// Must run before UpdateUITExture or DestroyReferences, because m_uITexture is set only here.
    /// m_BlurSettings must be assigned first.
    /// </summary>
    public void Initialise()
    {
        if( !m_initialised )
        {
            m_destroyMaterial = false;
            m_uITexture = gameObject.GetComponent<UITexture>();

            m_blendOffset12 = new Vector4(m_BlurSettings.m_BlendOffset1.x, m_BlurSettings.m_BlendOffset1.y,  m_BlurSettings.m_BlendOffset2.x, m_BlurSettings.m_BlendOffset2.y);
            m_blendOffset34 = new Vector4(m_BlurSettings.m_BlendOffset3.x, m_BlurSettings.m_BlendOffset3.y,  m_BlurSettings.m_BlendOffset4.x, m_BlurSettings.m_BlendOffset4.y);
            m_blendOffset5X = new Vector4(m_BlurSettings.m_BlendOffset5.x, m_BlurSettings.m_BlendOffset5.y,  0,0);

            setDynamicMaterial();
            m_isMaterialDirty = true;

            m_initialised = true;
        }
    }
    public void UpdateUITExture()
    {
        // The UITexture is resized to the texture's pixel size, so m_MainTex must be non-null.
        m_uITexture.mainTexture = m_MainTex;
        m_uITexture.width = m_MainTex.width;
        m_uITexture.height = m_MainTex.height;
        setDynamicMaterial();
        m_isMaterialDirty = true;
    }

    void Awake() 
    {
        if( m_BlurSettings != null )
        { 
            if( m_BlurSettings.m_InitOnAwake )
                Initialise();
        }
    }

    void OnDisable()
    {
    }

    public void DestroyReferences()
    {
        m_uITexture.mainTexture = null;
        m_material = null;

        m_isMaterialDirty = true;
        m_destroyMaterial = true;
        
        // Called directly so the material is detached at once instead of on the next physics step.
        FixedUpdate();   // ask to update our references this frame   

    }
    
    void FixedUpdate()
    {
        // material not dirty, do nothing.
        if (m_isMaterialDirty == false)
            return;

        setDynamicMaterial();
        m_isMaterialDirty = false;
    }

    /// <summary>
    /// Destroys the previous material before it creates a new one, so repeated rebuilds do not pile
    /// up material instances. The new material reads the UITexture's current texture, so the
    /// texture must be assigned first.
    /// </summary>
    void setDynamicMaterial()
    {
        if( !m_destroyMaterial )
        { 
            if( m_material != null )
            {
                Destroy (m_material); // an old material exists, get rid of it.
            }

            m_material = new Material( m_BlurSettings.m_BlurShader );
            m_material.mainTexture = m_uITexture.mainTexture;        
            m_material.SetColor("_Tint", m_BlurSettings.m_TintColour);
		    m_material.SetVector( "_BlendOffset12", m_blendOffset12 );
		    m_material.SetVector( "_BlendOffset34", m_blendOffset34 );
		    m_material.SetVector( "_BlendOffset5X", m_blendOffset5X );

            m_uITexture.material = m_material;
        }
        else
        {
            m_material = null;
            m_uITexture.material = null;
        }

    }

}
