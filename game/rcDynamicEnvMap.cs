/*
 * Renders reflection environment maps on demand for a Unity scene, either as a pair of
 * dual-paraboloid hemisphere textures, a cubemap, or both, using hidden child cameras.
 * CreateRenderTargets must run first: it builds the textures and disabled cameras and switches the
 * matching Enable flags on. Callers then set RenderThisFrame, and optionally RenderAll, and
 * LateUpdate performs the render and clears both requests. Around each render, global shader
 * keywords are switched to the map being drawn and then set back to the normal mode.
 */
using UnityEngine;

public class rcDynamicEnvMap : MonoBehaviour {

    private enum eShaderMode
    {
        Normal,
        Cube,
        DualParaboloid,
    }

    /// <summary>
    /// Both flags can only become true once their textures exist, because the property setters
    /// force false otherwise.
    /// </summary>
    protected bool m_EnableDualParaboloid = false;
    protected bool m_EnabledCubemap = false;

    protected RenderTexture m_DualParaboloidRt1;
    protected RenderTexture m_DualParaboloidRt2;
    protected Camera m_CameraDualParaboloid;
    /// <summary>
    /// Hemisphere to render next: 0 draws the forward view into the first texture, 1 draws the
    /// backward view into the second; it alternates after every render.
    /// </summary>
    protected int m_FaceDP;

    protected RenderTexture m_CubemapRt;
    protected Camera m_CameraCubemap;
    /// <summary>
    /// Index (0 to 5) of the next cube face for per-face rendering.
    /// </summary>
    protected int m_FaceCube;

    private int m_CubeRes = 128;
    private int m_DPRes = 128;

    /// <summary>
    /// These values reach shaders through dualParaboloidConstants; the dual-paraboloid camera
    /// itself culls at m_FarClipCulling (100), not m_FarClip.
    /// </summary>
    private float m_NearClip = 1.0f;        // Must be same as camera!
    private float m_FarClip = 20000f;       // Must be same as camera!
    private float m_FarClipCulling = 100f; 

    public bool EnableDualParaboloid { 
        get { return m_EnableDualParaboloid; }
        set {
            // Setting true before CreateRenderTargets has made the textures leaves the flag false.
            m_EnableDualParaboloid = m_DualParaboloidRt1!=null ? value : false;
        }
    }

    public bool EnableCubemap
    {
        get { return m_EnabledCubemap; }
        set
        {
            m_EnabledCubemap = m_CubemapRt != null ? value : false;
        }
    }

    public bool RenderThisFrame { get; set; }
    public bool RenderAll { get; set; }

    public bool IsFrontend { get; set; }

    public Texture DP1Tex { get { return m_DualParaboloidRt1; } }
    public Texture DP2Tex { get { return m_DualParaboloidRt2; } }
    public Texture CubemapTex { get { return m_CubemapRt; } }

    /// <summary>
    /// Sets two global keyword pairs, each with exactly one member on: per-vertex or per-pixel
    /// reflection, and dual-paraboloid or cube sampling.
    /// </summary>
    public static void SetShaderKeywords(bool zPerVertex, bool zDP)
    {
        if (zPerVertex)
        {
            Shader.EnableKeyword("PERVERTEX_REFLECTION");
            Shader.DisableKeyword("PERPIXEL_REFLECTION");
        }
        else
        {
            Shader.EnableKeyword("PERPIXEL_REFLECTION");
            Shader.DisableKeyword("PERVERTEX_REFLECTION");
        }

        if (zDP)
        {
            Shader.EnableKeyword("VEHICLEENVMAP_DP");
            Shader.DisableKeyword("VEHICLEENVMAP_CUBE");
        }
        else
        {
            Shader.EnableKeyword("VEHICLEENVMAP_CUBE");
            Shader.DisableKeyword("VEHICLEENVMAP_DP");
        }
    }

    public void CreateRenderTargets(bool zDualParaboloid, bool zCubemap)
    {
        // Each layer index becomes one bit; both cameras later invert this mask so UI and vehicle
        // layers never appear in the maps.
        int nguiLayers =
            1 << rcRTMHelper.layerNGUI_Screen |
            1 << rcRTMHelper.layerNGUI_MicroGame |
            1 << rcRTMHelper.layerNGUI_Spare1 |
            1 << rcRTMHelper.layerNGUI_Spare2 |
            1 << rcRTMHelper.layer3DNGUI;
        int vehiclemask = 1 << rcRTMHelper.layerVehicle;

        if (zDualParaboloid)
        {
            // Create dual paraboloid textures
            m_DualParaboloidRt1 = new RenderTexture(m_DPRes, m_DPRes, 16);
            m_DualParaboloidRt2 = new RenderTexture(m_DPRes, m_DPRes, 16);
            m_DualParaboloidRt1.wrapMode = TextureWrapMode.Clamp;
            m_DualParaboloidRt2.wrapMode = TextureWrapMode.Clamp;

            // Create dual paraboloid camera
            GameObject objCamDP = new GameObject("CamDualParaboloid");
            objCamDP.transform.parent = transform;
            m_CameraDualParaboloid = objCamDP.AddComponent<Camera>();
            // Disabled so the camera draws only through explicit Render or RenderToCubemap calls
            // from this component.
            m_CameraDualParaboloid.enabled = false;
            m_CameraDualParaboloid.cullingMask = ~(nguiLayers | vehiclemask);
            m_CameraDualParaboloid.clearFlags = CameraClearFlags.Skybox;
            m_CameraDualParaboloid.backgroundColor = Color.grey;
            m_CameraDualParaboloid.nearClipPlane = m_NearClip;
            m_CameraDualParaboloid.farClipPlane = m_FarClipCulling;
            m_CameraDualParaboloid.fieldOfView = 179.0f;    // As wide as possible

            // Set after the textures exist so the guarded setter accepts true.
            EnableDualParaboloid = true;
        }

        if (zCubemap)
        {
            // Create cubemap texture
            m_CubemapRt = new RenderTexture(m_CubeRes, m_CubeRes, 16);
            m_CubemapRt.isCubemap = true;

            // Create cubemap camera
            GameObject objCamCube = new GameObject("CamCubemap");
            objCamCube.transform.parent = transform;
            m_CameraCubemap = objCamCube.AddComponent<Camera>();
            m_CameraCubemap.enabled = false;
            m_CameraCubemap.cullingMask = ~(nguiLayers | vehiclemask);
            m_CameraCubemap.clearFlags = CameraClearFlags.Skybox;
            m_CameraCubemap.backgroundColor = Color.black;
            m_CameraCubemap.farClipPlane = m_FarClip;

            EnableCubemap = true;
        }
    }

    private void LateUpdate()
    {
        if (RenderThisFrame)
        {
            if (EnableDualParaboloid)
            {
                RenderDualParaboloid(RenderAll);
            }
            if (EnableCubemap)
            {
                RenderCubemap(RenderAll);
            }
            // A request lasts one frame; RenderAll must be set again alongside every full refresh.
            RenderThisFrame = false;
            RenderAll = false;
        }
    }

    private void RenderDualParaboloid(bool zRenderAll)  // @Performance
    {
        // Set shader parameters
        SetShaderMode(eShaderMode.DualParaboloid);

        // Cache forward so we can alter it
        Vector3 cameraForward = m_CameraDualParaboloid.transform.forward;

        // Render one or both sides
        int loops = zRenderAll ? 2 : 1;
        // Without RenderAll only one hemisphere is drawn per request: with m_FaceDP at 0, Rt1
        // renders and m_FaceDP becomes 1, so the next request renders Rt2.
        for (int i = 0; i < loops; ++i)
        { 
            // Set on which output textures to render
            if (m_FaceDP == 0)
            {
                m_CameraDualParaboloid.targetTexture = m_DualParaboloidRt1;
                m_CameraDualParaboloid.transform.forward = cameraForward;
            }
            else
            {
                m_CameraDualParaboloid.targetTexture = m_DualParaboloidRt2;
                // The second hemisphere renders looking backwards, face 0 sets the original
                // direction, and forward is restored after the loop.
                m_CameraDualParaboloid.transform.forward = -cameraForward;
            }
            m_CameraDualParaboloid.Render();
            m_FaceDP = (m_FaceDP + 1) % 2;
        }

        // Restore parameters
        m_CameraDualParaboloid.transform.forward = cameraForward;
        SetShaderMode(eShaderMode.Normal);
    }

    private void RenderCubemap(bool zRenderAll) // @Performance
    {
        // Set shader parameters
        SetShaderMode(eShaderMode.Cube);

        // Render
        bool allOk = true;
        if (zRenderAll)
        {
            // The mask 0b111111 (63) selects all six faces in a single call.
            m_CameraCubemap.RenderToCubemap(m_CubemapRt, (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3) | (1 << 4) | (1 << 5));
        }
        else
        {
            // Faces are drawn one call each, starting at m_FaceCube; after six steps modulo 6,
            // m_FaceCube returns to its starting value.
            int loops = 6;
            for (int i = 0; i < loops; ++i)
            {
                bool ok = m_CameraCubemap.RenderToCubemap(m_CubemapRt, (1 << m_FaceCube));
                if (!ok)
                {
                    allOk = ok;
                }
                m_FaceCube = (m_FaceCube + 1) % 6;
            }
        }

        // Restore parameters
        SetShaderMode(eShaderMode.Normal);
    }

    /// <summary>
    /// Enables exactly one of the three RENDERENVMAP keywords and disables the other two, so
    /// shaders know which projection is being drawn.
    /// </summary>
    private void SetShaderMode(eShaderMode zShaderMode)
    {
        bool normal = zShaderMode == eShaderMode.Normal;
        bool cube = zShaderMode == eShaderMode.Cube;
        bool dp = zShaderMode == eShaderMode.DualParaboloid;
        if (normal)
        {
            Shader.EnableKeyword("RENDERENVMAP_OFF");
        }
        else
        {
            Shader.DisableKeyword("RENDERENVMAP_OFF");
        }
        if (cube)
        {
            Shader.EnableKeyword("RENDERENVMAP_CUBE");
        }
        else
        {
            Shader.DisableKeyword("RENDERENVMAP_CUBE");
        }
        if (dp)
        {
            Shader.EnableKeyword("RENDERENVMAP_DP");
        }
        else
        {
            Shader.DisableKeyword("RENDERENVMAP_DP");
        }
        // x carries the near clip (1), y the far clip (20000); z and w are 0.
        Shader.SetGlobalVector("dualParaboloidConstants", new Vector4(m_NearClip, m_FarClip, 0f, 0f));
    }
}
