/*
 * Validates the distance-fog and height-fog settings and publishes them as global shader vectors
 * and colours. The fog type is encoded in the w component, from 1 for OFF up to 4 for Linear.
 * Awake enables the simple-off keyword. Start clears DynamicUpdate, so SetConstants runs every
 * frame only after something later sets DynamicUpdate to true; otherwise it runs only when called
 * from outside. Each call also registers this component as the player's current fog settings.
 */
using UnityEngine;

[ExecuteInEditMode]
public class rcFogSetter : MonoBehaviour {

	public enum FogType{
		OFF,
		Exp,
		Exp2,
		Linear
	};

	public FogType distanceType = FogType.Exp2;
	public float distanceDensity = 4.0f;
	public float distanceStart = 100.0f;
	public float distanceEnd = 300.0f;

	public Color32 distanaceColor = Color.cyan;

	public FogType heightType = FogType.Exp2;
	public float heightDensity = 60.0f;
	public float heightStart = -60.0f;
	public float heightEnd = 40.0f;

	public Color32 heightColor = Color.white;

	public bool DynamicUpdate { get; set; }

	void Awake () {
		Shader.EnableKeyword("RC_SIMPLE_OFF");
		Shader.DisableKeyword("RC_SIMPLE_ON");
	}
	
	void Start () 
	{
		DynamicUpdate = false;
	}

	void Update () 
	{
		if(DynamicUpdate)	
		{
			SetConstants();
		}
	}

	public void SetConstants () 
	{
		// The start is clamped to zero or more, and the end is forced at least one unit past it.
		// For example, start 100 with end 50 becomes end 101.
		distanceDensity = Mathf.Clamp(distanceDensity, 0.01f, 1000.0f);
		distanceStart = Mathf.Max(0.0f, distanceStart);
		distanceEnd = Mathf.Max(distanceStart + 1.0f, distanceEnd);
        float distanceFogMode = 1.0f;
        if (distanceType == FogType.Exp)
		{
            distanceFogMode = 2.0f;
        }
		else if (distanceType == FogType.Exp2)
		{
            distanceFogMode = 3.0f;
        }
		else if (distanceType == FogType.Linear)
		{
            distanceFogMode = 4.0f;
        }
		// Density is scaled by 0.001, so the default 4.0 reaches shaders as 0.004.
		Shader.SetGlobalVector("fogSettings", new Vector4(distanceDensity * 0.001f, distanceStart, distanceEnd, distanceFogMode));
		Shader.SetGlobalColor("fogCol", distanaceColor);


        heightDensity = Mathf.Clamp(heightDensity, 0.01f, 1000.0f);
		// heightStart is not clamped to zero, so height fog can begin below zero, as with the
		// default of -60.
		heightEnd = Mathf.Max(heightStart + 1.0f, heightEnd);
        float heightFogMode = 1.0f;
		if (heightType == FogType.Exp)
		{
            heightFogMode = 2.0f;
        }
		else if (heightType == FogType.Exp2)
		{
            heightFogMode = 3.0f;
        }
		else if (heightType == FogType.Linear)
		{
            heightFogMode = 4.0f;
        }
        Shader.SetGlobalVector("fogHeightSettings", new Vector4(heightDensity * 0.001f, heightStart, heightEnd, heightFogMode));
		Shader.SetGlobalColor("fogHeightCol", heightColor);

		rcObjectMgr.playerSettings.currentFogSettings = this;
	}
}
