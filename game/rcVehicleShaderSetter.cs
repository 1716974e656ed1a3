using UnityEngine;

/// <summary>
/// Runs in the editor as well as in play mode, so Update keeps pushing the global shader values
/// while a scene is being edited.
/// </summary>
[ExecuteInEditMode]
public class rcVehicleShaderSetter : MonoBehaviour{
    public Cubemap m_CubeTexLowFreq;
    public Cubemap m_CubeTexHighFreq;
    public Texture2D m_DPFrontTexHighFreq;
    public Texture2D m_DPBackTexHighFreq;
    public Light m_DirectionLight;

    /// <summary>
    /// Static copy of m_FloorReflectionMul, refreshed on each SetConstants call so other code can
    /// read it without a reference to this component; with several instances, the last one to run
    /// sets it.
    /// </summary>
    public static float s_FloorReflectionMul;
    public float m_FloorReflectionMul = 1.0f;

    public rcDynamicEnvMap DynamicEnvMap { get; set; }
    public bool DynamicUpdate { get; set; }

    void Start()
    {
        DynamicUpdate = true;
        SetConstants();
    }

    void Update () {
	    // In a built player the globals are refreshed each frame only while DynamicUpdate is true,
	    // which Start sets.
	    if (Application.isEditor || DynamicUpdate)
            SetConstants();

        if(m_DirectionLight == null)
        {
            // Looks the light up by absolute hierarchy path; if nothing is found, the lookup
            // repeats next frame.
            GameObject lightObject = GameObject.Find("/Layer_Lighting/Directional light");
            if (lightObject != null)
                m_DirectionLight = lightObject.GetComponent<Light>();
        }

        if( m_DirectionLight )
        {
            Vector3 euler = m_DirectionLight.transform.eulerAngles;
            m_DirectionLight.transform.eulerAngles = euler;
        }
    }

    void SetConstants()
    {
        s_FloorReflectionMul = m_FloorReflectionMul;
        
        if (m_CubeTexLowFreq != null)
            Shader.SetGlobalTexture("vehCubeTexLowFreq", m_CubeTexLowFreq);

        // An assigned dynamic map takes priority, so the inspector textures are ignored even when
        // both of its modes are off.
        if(DynamicEnvMap != null)
        {
            if (DynamicEnvMap.EnableDualParaboloid)
            {
                Shader.SetGlobalTexture("vehDp1TexHighFreq", DynamicEnvMap.DP1Tex);
                Shader.SetGlobalTexture("vehDp2TexHighFreq", DynamicEnvMap.DP2Tex);
            }
            
            if (DynamicEnvMap.EnableCubemap)
                Shader.SetGlobalTexture("vehCubeTexHighFreq", DynamicEnvMap.CubemapTex);
        }
        else{
            // Null fields are skipped, so the matching global keeps whatever texture it held
            // before.
            if (m_CubeTexHighFreq != null)
                Shader.SetGlobalTexture("vehCubeTexHighFreq", m_CubeTexHighFreq);

            if (m_DPFrontTexHighFreq != null)
                Shader.SetGlobalTexture("vehDp1TexHighFreq", m_DPFrontTexHighFreq);

            if (m_DPBackTexHighFreq != null)
                Shader.SetGlobalTexture("vehDp2TexHighFreq", m_DPBackTexHighFreq);
        }

        // Shadow direction and softness are pushed only outside play mode.
        if( m_DirectionLight && !Application.isPlaying)
        {
            Shader.SetGlobalVector("VehShadow_shadowDir", m_DirectionLight.transform.forward);
            Shader.SetGlobalFloat("VehShadow_softness", 0.1f);
        }
    }
}
