/*
 * Switches a UITexture between three blur looks by putting three rcRTMBlur components on the same
 * object, one for each BlurType. Initialise loads the normal and blurred textures, sets up each
 * component with its settings and disables it, then calls SelectBlur. SelectBlur enables only the
 * chosen component and reapplies its texture and material to the shared UITexture.
 */
using UnityEngine;

public class rcRTMQualifyBlurController : MonoBehaviour
{
    public enum BlurType
    {
        NoBlur,
        SlowBlur,
        FastBlur,
        
        /// <summary>
        /// MAX is used only as the array size, and SelectBlur does nothing while m_CurrentBlur
        /// equals MAX.
        /// </summary>
        MAX,
    }

    public rcRTMBlur.RTMBlurSettings m_NoBlurSettings;
    public rcRTMBlur.RTMBlurSettings m_SlowBlurSettings;
    public rcRTMBlur.RTMBlurSettings m_FastBlurSettings;
    
    public string m_NormalTexPath;
    public string m_BlurredTexPath;
    public Vector2 m_TexScale = Vector2.one;
    public BlurType m_CurrentBlur;

    /// <summary>
    /// Indexed by BlurType: 0 NoBlur, 1 SlowBlur, 2 FastBlur.
    /// </summary>
    private rcRTMBlur[] m_blurs = null;

    public void Initialise()
    {
        m_blurs = new rcRTMBlur[(int)BlurType.MAX];

        m_blurs[0] = transform.gameObject.AddComponent<rcRTMBlur>();
        
        Texture normalTex = null;
        // An empty path falls back to the texture already on this object's UITexture.
        // Resources.Load with "as Texture" yields null if the asset is missing or is not a
        // texture.
        if( m_NormalTexPath != string.Empty )
        {
            normalTex = Resources.Load(m_NormalTexPath)as Texture;
        }
        else
        {
            normalTex = GetComponent<UITexture>().mainTexture;
        }
        m_blurs[0].m_MainTex = normalTex;        
        m_blurs[0].m_BlurSettings = m_NoBlurSettings;
        m_blurs[0].Initialise();
        m_blurs[0].enabled = false;

        m_blurs[1] = transform.gameObject.AddComponent<rcRTMBlur>();
        
        Texture blurredTex = null;
        if( m_BlurredTexPath != string.Empty )
        {
            blurredTex = Resources.Load(m_BlurredTexPath)as Texture;
        }
        else
        {
            // Without a blurred path, the slow and fast blurs use the normal texture and differ
            // only in their settings.
            blurredTex = normalTex; 
        }

        m_blurs[1].m_MainTex = blurredTex;        
        m_blurs[1].m_BlurSettings = m_SlowBlurSettings;
        // Each Initialise assigns its own material to the shared UITexture, so the last one wins
        // until SelectBlur reapplies the chosen component.
        m_blurs[1].Initialise();
        m_blurs[1].enabled = false;

        m_blurs[2] = transform.gameObject.AddComponent<rcRTMBlur>();

        m_blurs[2].m_MainTex = blurredTex;        
        m_blurs[2].m_BlurSettings = m_FastBlurSettings;
        m_blurs[2].Initialise();
        m_blurs[2].enabled = false;

        SelectBlur( m_CurrentBlur );
    }

    /// <summary>
    /// Needs Initialise first, because m_blurs is null until then. Example: from NoBlur,
    /// SelectBlur(FastBlur) disables entry 0, enables entry 2 and rebuilds its material.
    /// </summary>
    public void SelectBlur( BlurType zBlur )
    {
        if( m_CurrentBlur != BlurType.MAX )
        {
            m_blurs[(int)m_CurrentBlur].enabled = false;
            m_blurs[(int)zBlur].enabled = true;
            m_blurs[(int)zBlur].UpdateUITExture();
            m_CurrentBlur = zBlur;
        }
    }

}
