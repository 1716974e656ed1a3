using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;


[ExecuteInEditMode]
public class rcVehicleShaderConfig : MonoBehaviour 
{
    public string m_VehName;
    public Material m_MatBody;
    public Material m_MatBonnet;
    public Material m_MatLeftDoor;
    public Material m_MatRightDoor;
    public Material m_MatRoof;
    public Material m_MatRearSpoiler;
    public Material m_MatChassis;
    public Material m_MatShadow;
    public GameObject m_ShadowGO;

    private bool useSwapShader;
    private bool constantsSet;
    private bool m_canUpdateConstants;

    public AllDecal_NEW m_AllDecal;
    public AllDecal_NEW m_AllDecal2;

    private string m_curFilename;

    public All m_AllPaint = new All();
    public All m_AllPaint2 = new All();

    public int m_MaxPaintPatterns = 3;

    public enum VehicleShaderLOD
    {
        High    = 300,
        Low     = 100
    }
    VehicleShaderLOD m_shaderLOD = VehicleShaderLOD.High;

    public const int MAX_SUPPORTED_TEXTURES = 2;

    public enum DecalType
    {
        Sponsor = 0,
        Number,
        Generic,
        MAX
    }

    public enum DecalZone
    {
        Bonnet = 0,
        LeftDoor,
        RightDoor,
        Roof,
        RearSpoiler,
        MAX
    }

    public enum NumberPatternType
    {
        RGB  = 0,
        RBG,
        FBG,
        BRG
    }

    [Serializable]
    public struct Col
    {
        public float r, g, b;
        public Col(ProtoBufDataModel.Col zCol)
        {
            r = zCol.R;
            g = zCol.G;
            b = zCol.B;
        }
        
        public Color value
        {
            get { return new Color(r, g, b); }
            set 
            {
                r = value.r;
                g = value.g;
                b = value.b;
            }
        }

        public ProtoBufDataModel.Col ToProtoBuf()
        {
            ProtoBufDataModel.Col output = new ProtoBufDataModel.Col();
            output.R = r;
            output.G = g;
            output.B = b;
            return output;
        }
    }

    [Serializable]
    public struct Vec3
    {
        public float x, y, z;

        public Vec3(ProtoBufDataModel.Vec3 zVec)
        {
            x = zVec.X; y = zVec.Y; z = zVec.Z;
        }
        
        public Vector3 value
        {
            get { return new Vector3(x, y, z); }
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
            }
        }

        public ProtoBufDataModel.Vec3 ToProtoBuf()
        {
            ProtoBufDataModel.Vec3 output = new ProtoBufDataModel.Vec3();
            output.X = x;
            output.Y = y;
            output.Z = z;
            return output;
        }
    }
    
    [Serializable]
    public struct Quat
    {
        public float x, y, z, w;
        
        public Quat(float zX, float zY, float zZ, float zW)
        {
            x = zX; y=zY; z=zZ; w=zW;
        }
        
        public Quat(ProtoBufDataModel.Quat zQuat)
        {
            x = zQuat.X; y = zQuat.Y; z = zQuat.Z; w = zQuat.W;
        }
        
        public Quaternion value
        {
            get { return new Quaternion(x, y, z, w); }
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
                w = value.w;
            }
        }

        public ProtoBufDataModel.Quat ToProtoBuf()
        {
            ProtoBufDataModel.Quat output = new ProtoBufDataModel.Quat();
            output.X = x;
            output.Y = y;
            output.Z = z;
            output.W = w;
            return output;
        }
    }

    [Serializable]
    public class DecalArea_NEW
    {
        public DecalArea_NEW(string zDefaultTexName)
        {
            for (int i = 0; i < (int)DecalType.MAX; i++)
                Decals[i] = new DecalInfo_NEW(zDefaultTexName, (DecalType)i);
            
            Decals[0].InUse = true;
        }

        public DecalArea_NEW(ProtoBufDataModel.DecalArea_NEW zArea)
        {
            for (int i = 0; i < zArea.Decals.Count; i++)
            {
                Decals[i] = new DecalInfo_NEW(zArea.Decals[i]);
            }
        }

        public DecalInfo_NEW[] Decals = new DecalInfo_NEW[(int)DecalType.MAX];
        
        public ProtoBufDataModel.DecalArea_NEW ToProtoBuf()
        {
            ProtoBufDataModel.DecalArea_NEW output = new ProtoBufDataModel.DecalArea_NEW();
            for (int i = 0; i < Decals.Length; i++)
                output.Decals.Add(Decals[i].ToProtoBuf());
            
            return output;
        }
    }
    
    [Serializable]
	public class DecalInfo_NEW
    {
        
        public bool InUse;

        private string m_decalTexName;
        public string DecalTexName { get { return m_decalTexName; } private set { m_decalTexName = value; } }

        private DecalType m_decalType;
        public DecalType DecalType{ get{ return m_decalType; } private set{ m_decalType = value; } }
        
        public Vec3 Offset = new Vec3();
		public Quat Rotation = new Quat(0f, 0f, 0f, 1f);
		public float Scale = 1.0f;

        [System.NonSerialized]
        public bool IsEditing = false;
        
        [System.NonSerialized]
        public bool IsFoldedOut = false;
        
        public DecalInfo_NEW(string zTexName, DecalType zType)
        {
            SetNewDecal(zTexName, zType);
            InUse = false;
        }
        
        public DecalInfo_NEW(ProtoBufDataModel.DecalInfo_NEW zInfo)
        {
            Offset = new Vec3();
            Rotation = new Quat(0f, 0f, 0f, 1f);
            Scale = 1.0f;
            InUse = zInfo.InUse;
            Offset = new Vec3(zInfo.Offset);
            Rotation = new Quat(zInfo.Rotation);
            Scale = zInfo.Scale;
            DecalTexName = zInfo.DecalTexName;
            DecalType = (DecalType)zInfo.DecalType;
        }
        
        public void SetNewDecal(string zNewTexName, DecalType zType)
        {
            DecalTexName = zNewTexName;
            DecalType = zType;
        }
        
        public ProtoBufDataModel.DecalInfo_NEW ToProtoBuf()
        {
            ProtoBufDataModel.DecalInfo_NEW output = new ProtoBufDataModel.DecalInfo_NEW();
            output.InUse = InUse;
            output.Offset = Offset.ToProtoBuf();
            output.Rotation = Rotation.ToProtoBuf();
            output.Scale = Scale;
            output.DecalTexName = DecalTexName;
            output.DecalType = (ProtoBufDataModel.DecalType)DecalType;
            
            return output;
        }
    }
    
    [Serializable]
    public class AllDecal_NEW
    {
        public List<string> DecalTexNames;
        [NonSerialized]
        public string ConfigName;
        
        public DecalArea_NEW[] DecalAreas = new DecalArea_NEW[(int)DecalZone.MAX];

        public AllDecal_NEW(string zDefaultTexName)
        {
            DecalTexNames = new List<string>();
            AddTexName(zDefaultTexName);
            
            for (int i = 0; i < DecalAreas.Length; i++)
                DecalAreas[i] = new DecalArea_NEW(zDefaultTexName);
        }
        
        public AllDecal_NEW(ProtoBufDataModel.AllDecal_NEW zAllDecal)
        {
            DecalTexNames = zAllDecal.DecalTexNames;
            for (int i = 0; i < zAllDecal.DecalAreas.Count; i++)
                DecalAreas[i] = new DecalArea_NEW(zAllDecal.DecalAreas[i]);
        }
        
        public void AddTexName(string zTexName)
        {
            DecalTexNames.Add(zTexName);
        }

        public void SwapTexName(int zID, string zNewTexName)
        {
            DecalTexNames[zID] = zNewTexName;
        }
        
        public void SwapTexName(string zOldTexName, string zNewTexName)
        {
            for (int i = 0; i < DecalTexNames.Count; i++)
            {
                if (DecalTexNames[i] == zOldTexName)
                {
                    DecalTexNames[i] = zNewTexName;
                    break;
                }
            }
        }
        
        public ProtoBufDataModel.AllDecal_NEW ToProtoBuf()
        {
            ProtoBufDataModel.AllDecal_NEW output = new ProtoBufDataModel.AllDecal_NEW();
            for(int i = 0; i < DecalAreas.Length; i++)
                output.DecalAreas.Add(DecalAreas[i].ToProtoBuf());
            for (int i = 0; i < DecalTexNames.Count; i++)
                output.DecalTexNames.Add(DecalTexNames[i]);
            
            return output;
        }
    };

    //
    // Public
    //

    #region DecalStuff
    [Serializable]
    public class PaintArea
    {

        public Col m_PatternColorBase;
        public Col m_PatternColorR;
        public Col m_PatternColorG;
        public Col m_PatternColorB;

        public bool m_InheritColorsFromBody = true;

        public float m_AOAmount = 1.0f;

        public float m_Reflection = 0.5f;
        public float m_RoughnessBase = 0.5f;
        public float m_EnvmapGlossBase = 1.5f;
        public float m_EnvmapShininessBase = 2.5f;

        public float m_Roughness = 0.5f;
        public float m_EnvmapGloss = 1.5f;
        public float m_EnvmapShininess = 2.5f;

        public float m_RoughnessG = 0.5f;
        public float m_EnvmapGlossG = 1.5f;
        public float m_EnvmapShininessG = 2.5f;

        public float m_RoughnessB = 0.5f;
        public float m_EnvmapGlossB = 1.5f;
        public float m_EnvmapShininessB = 2.5f;

        public PaintArea()
        {
            
        }
        
        public PaintArea(ProtoBufDataModel.PaintArea zArea)
        {
            m_InheritColorsFromBody = zArea.m_InheritColorsFromBody;
            m_AOAmount = zArea.m_AOAmount;
            m_Reflection = zArea.m_Reflection;
            m_PatternColorBase = new Col(zArea.m_PatternColorBase);
            m_RoughnessBase = zArea.m_RoughnessBase;
            m_EnvmapGlossBase = zArea.m_EnvmapGlossBase;
            m_EnvmapShininessBase = zArea.m_EnvmapShininessBase;
            m_PatternColorR = new Col(zArea.m_PatternColorR);
            m_Roughness = zArea.m_Roughness;
            m_EnvmapGloss = zArea.m_EnvmapGloss;
            m_EnvmapShininess = zArea.m_EnvmapShininess;
            m_PatternColorG = new Col(zArea.m_PatternColorG);
            m_RoughnessG = zArea.m_RoughnessG;
            m_EnvmapGlossG = zArea.m_EnvmapGlossG;
            m_EnvmapShininessG = zArea.m_EnvmapShininessG;
            m_PatternColorB = new Col(zArea.m_PatternColorB);
            m_RoughnessB = zArea.m_RoughnessB;
            m_EnvmapGlossB = zArea.m_EnvmapGlossB;
            m_EnvmapShininessB = zArea.m_EnvmapShininessB;
        }
        
        public ProtoBufDataModel.PaintArea ToProtoBuf()
        {
            ProtoBufDataModel.PaintArea output = new ProtoBufDataModel.PaintArea();
            output.m_InheritColorsFromBody = m_InheritColorsFromBody;
            output.m_AOAmount = m_AOAmount;
            output.m_Reflection = m_Reflection;
            output.m_PatternColorBase = m_PatternColorBase.ToProtoBuf();
            output.m_RoughnessBase = m_RoughnessBase;
            output.m_EnvmapGlossBase = m_EnvmapGlossBase;
            output.m_EnvmapShininessBase = m_EnvmapShininessBase;
            output.m_PatternColorR = m_PatternColorR.ToProtoBuf();
            output.m_Roughness = m_Roughness;
            output.m_EnvmapGloss = m_EnvmapGloss;
            output.m_EnvmapShininess = m_EnvmapShininess;
            output.m_PatternColorG = m_PatternColorG.ToProtoBuf();
            output.m_RoughnessG = m_RoughnessG;
            output.m_EnvmapGlossG = m_EnvmapGlossG;
            output.m_EnvmapShininessG = m_EnvmapShininessG;
            output.m_PatternColorB = m_PatternColorB.ToProtoBuf();
            output.m_RoughnessB = m_RoughnessB;
            output.m_EnvmapGlossB = m_EnvmapGlossB;
            output.m_EnvmapShininessB = m_EnvmapShininessB;
            return output;
        }
    }

	[Serializable]
	public class All
	{
		public string m_ConfigName;
		
		public int m_PaintPatternIndex;
        public NumberPatternType NumberPattern;
        
		public int m_MaxPaintPatterns = 3;

		public PaintArea m_PaintAreaBody = new PaintArea();
		public PaintArea m_PaintAreaBonnet = new PaintArea();
		public PaintArea m_PaintAreaLeftDoor = new PaintArea();
		public PaintArea m_PaintAreaRightDoor = new PaintArea();
		public PaintArea m_PaintAreaRoof = new PaintArea();
		public PaintArea m_PaintAreaRearSpoiler = new PaintArea();
        
		public List<string> m_DecalExclusions = new List<string>();

        public All()
        {
            
        }
        
        public All(ProtoBufDataModel.All zAll)
        {
			m_MaxPaintPatterns = 3;
            m_PaintAreaBody = new PaintArea();
            m_PaintAreaBonnet = new PaintArea();
            m_PaintAreaLeftDoor = new PaintArea();
            m_PaintAreaRightDoor = new PaintArea();
            m_PaintAreaRoof = new PaintArea();
            m_PaintAreaRearSpoiler = new PaintArea();
            m_DecalExclusions = new List<string>();

            m_ConfigName = zAll.m_ConfigName;
            m_PaintPatternIndex = zAll.m_PaintPatternIndex;
            m_MaxPaintPatterns = zAll.m_MaxPaintPatterns;
            m_PaintAreaBody = new PaintArea(zAll.m_PaintAreaBody);
            m_PaintAreaBonnet = new PaintArea(zAll.m_PaintAreaBonnet);
            m_PaintAreaLeftDoor = new PaintArea(zAll.m_PaintAreaLeftDoor);
            m_PaintAreaRightDoor = new PaintArea(zAll.m_PaintAreaRightDoor);
            m_PaintAreaRoof = new PaintArea(zAll.m_PaintAreaRoof);
            m_PaintAreaRearSpoiler = new PaintArea(zAll.m_PaintAreaRearSpoiler);
            m_DecalExclusions = zAll.m_DecalExclusions;
            NumberPattern = (NumberPatternType)zAll.NumberPattern;
        }

        public ProtoBufDataModel.All ToProtoBuf()
        {
			ProtoBufDataModel.All output = new ProtoBufDataModel.All();
			output.m_ConfigName = m_ConfigName;
			output.m_PaintPatternIndex = m_PaintPatternIndex;
			output.m_MaxPaintPatterns = m_MaxPaintPatterns;
			output.m_PaintAreaBody = m_PaintAreaBody.ToProtoBuf();
			output.m_PaintAreaBonnet = m_PaintAreaBonnet.ToProtoBuf();
			output.m_PaintAreaLeftDoor = m_PaintAreaLeftDoor.ToProtoBuf();
			output.m_PaintAreaRightDoor = m_PaintAreaRightDoor.ToProtoBuf();
			output.m_PaintAreaRoof = m_PaintAreaRoof.ToProtoBuf();
			output.m_PaintAreaRearSpoiler = m_PaintAreaRearSpoiler.ToProtoBuf();
			output.m_DecalExclusions = m_DecalExclusions;
			output.NumberPattern = (ProtoBufDataModel.NumberPatternType)NumberPattern;
            
			return output;
        }
	}

	
	#endregion

	
	
    //
    // Get/set
    //
    public string VehName
    {
        get { return m_VehName; }
        set { m_VehName = value; }
    }

    public Material MatBody
    {
        get	{ return m_MatBody; }
		set { m_MatBody = value; }
	}
	
	public Material MatBonnet
    {
        get { return m_MatBonnet; }
		set { m_MatBonnet = value; }
	}

	public Material MatLeftDoor
    {
        get	{ return m_MatLeftDoor; }
		set { m_MatLeftDoor = value; }
	}

	public Material MatRightDoor
    {
        get	{ return m_MatRightDoor; }
		set	{ m_MatRightDoor = value; }
	}
	
	public Material MatRoof
    {
        get	{ return m_MatRoof; }
		set	{ m_MatRoof = value; }
	}
	
	public Material MatRearSpoiler
    {
        get	{ return m_MatRearSpoiler; }
		set { m_MatRearSpoiler = value; }
	}
	
	public Material MatShadow
    {
        get { return m_MatShadow; }
		set	{ m_MatShadow = value; }
	}

	public GameObject ShadowGO
    {
        get { return m_ShadowGO; }
		set	{ m_ShadowGO = value; }
	}


    public void SetCanUpdateConstants( bool zAllowed )
    {
        m_canUpdateConstants = zAllowed;
    }
    
    void Awake()
    {
        m_AllDecal = null;
    }

    //
    // Functions
    //

    public void Update()
    {
        bool zSetPaint = false;
        bool zSetDecals = true;

        if ((useSwapShader) && (m_canUpdateConstants))
        {
            SetSwapShaderConstantsStart();
        }

        if (m_shaderLOD != VehicleShaderLOD.Low)
            SetShaderConstants(zSetPaint, zSetDecals);
    }

    void SetSwapShaderConstantsStart()
    {
        SetSwapShaderConstants(m_AllPaint, TexPattern, false, true);
    }

    void SetSwapShaderConstantsFinal()
    {
        SetSwapShaderConstants(m_AllPaint2, TexPattern2, true, true);
    }

    void SetSwapShaderConstants(All allPaint, Texture2D texPattern, bool finalConstants, bool zSetDecals)
    {
        PaintArea areaBody = allPaint.m_PaintAreaBody;

        if (MatBody != null)
            SetShaderConstants_Paint(MatBody, allPaint.m_PaintAreaBody, areaBody, texPattern, finalConstants);
        if (MatBonnet != null)
            SetShaderConstants_Paint(MatBonnet, allPaint.m_PaintAreaBonnet, areaBody, texPattern, finalConstants);
        if (MatLeftDoor != null)
            SetShaderConstants_Paint(MatLeftDoor, allPaint.m_PaintAreaLeftDoor, areaBody, texPattern, finalConstants);
        if (MatRightDoor != null)
            SetShaderConstants_Paint(MatRightDoor, allPaint.m_PaintAreaRightDoor, areaBody, texPattern, finalConstants);
        if (MatRoof != null)
            SetShaderConstants_Paint(MatRoof, allPaint.m_PaintAreaRoof, areaBody, texPattern, finalConstants);
        if (MatRearSpoiler != null)
            SetShaderConstants_Paint(MatRearSpoiler, allPaint.m_PaintAreaRearSpoiler, areaBody, texPattern, finalConstants);

        if (zSetDecals)
        {
            if (MatBonnet != null)
                SetShaderConstants_Decal(MatBonnet, DecalZone.Bonnet, finalConstants);
            if (MatLeftDoor != null)
                SetShaderConstants_Decal(MatLeftDoor, DecalZone.LeftDoor, finalConstants);
            if (MatRightDoor != null)
                SetShaderConstants_Decal(MatRightDoor, DecalZone.RightDoor, finalConstants);
            if (MatRoof != null)
                SetShaderConstants_Decal(MatRoof, DecalZone.Roof, finalConstants);
            if (MatRearSpoiler != null)
                SetShaderConstants_Decal(MatRearSpoiler, DecalZone.RearSpoiler, finalConstants);
        }
    }

    public void SetShaderConstants(bool zSetPaint, bool zSetDecals)
    {
        PaintArea areaBody = m_AllPaint.m_PaintAreaBody;
        
        if (zSetPaint)
        {
            if (MatBody != null)
                SetShaderConstants_Paint(MatBody, m_AllPaint.m_PaintAreaBody, areaBody, TexPattern, false);
            if (MatBonnet != null)
                SetShaderConstants_Paint(MatBonnet, m_AllPaint.m_PaintAreaBonnet, areaBody, TexPattern, false);
            if (MatLeftDoor != null)
                SetShaderConstants_Paint(MatLeftDoor, m_AllPaint.m_PaintAreaLeftDoor, areaBody, TexPattern, false);
            if (MatRightDoor != null)
                SetShaderConstants_Paint(MatRightDoor, m_AllPaint.m_PaintAreaRightDoor, areaBody, TexPattern, false);
            if (MatRoof != null)
                SetShaderConstants_Paint(MatRoof, m_AllPaint.m_PaintAreaRoof, areaBody, TexPattern, false);
            if (MatRearSpoiler != null)
                SetShaderConstants_Paint(MatRearSpoiler, m_AllPaint.m_PaintAreaRearSpoiler, areaBody, TexPattern, false);
        }

        if (zSetDecals)
        {
            if (MatBonnet != null)
                SetShaderConstants_Decal(MatBonnet, DecalZone.Bonnet, false);
            if (MatLeftDoor != null)
                SetShaderConstants_Decal(MatLeftDoor, DecalZone.LeftDoor, false);
            if (MatRightDoor != null)
                SetShaderConstants_Decal(MatRightDoor, DecalZone.RightDoor, false);
            if (MatRoof != null)
                SetShaderConstants_Decal(MatRoof, DecalZone.Roof, false);
            if (MatRearSpoiler != null)
                SetShaderConstants_Decal(MatRearSpoiler, DecalZone.RearSpoiler, false);
        }

        constantsSet = true;
    }

    public void SetSwapShaderStart(string paintConfigName)
    {
        SetPaintSwapShader();
        LoadPaintConfig(paintConfigName, false);
        LoadSwapTextureStart();
        SetSwapShaderConstantsStart();
    }

    public void SetSwapShaderFinal(string paintConfigName)
    {
        SetPaintSwapShader();
        LoadPaintConfigFinal(paintConfigName, false);
        LoadDecalConfigFinal();
        LoadSwapTextureFinal();
        SetSwapShaderConstantsFinal();
    }

    public void FinishPaintSwap()
    {
        m_AllPaint = m_AllPaint2;
        TexPattern = TexPattern2;
        m_AllDecal = m_AllDecal2;
        string zFilenameDecalTexture = "VehicleDecals/";
        LoadDecalResources(zFilenameDecalTexture);
        SetNumberDecal(m_number);
    }

    public string CurrentlyLoadedSponsor { get; private set; }

    public void DoPaintJobSwap(float waitTime, float progressTime)
    {
        StartCoroutine(DoSwapAsync(waitTime, progressTime));
    }

    IEnumerator DoSwapAsync(float waitTime, float progressTime)
    {
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(waitTime));
        float startTime = Time.time;

        float factor = 0;
        while (factor <= 1)
        {
            SetShaderPaintSliders(Mathf.Lerp(-1, 1, factor));
            
            yield return null;
            factor = (Time.time - startTime) / progressTime;
        }
        
        FinishPaintSwap();

        SetShaderPaintSliders(1);
    }

    public void SetPaintSwapShader()
    {
        useSwapShader = true;
    }

    private Shader setPaintShader(bool zUseGarageShader, VehicleShaderLOD zShaderLOD )
    {
        Shader shader = null;
        if (zUseGarageShader) {
			shader = Shader.Find ("RtmVehicle/PaintDecalGarage");
		} 
		else {
            shader = Shader.Find ("RtmVehicle/PaintDecal");
        }

        return shader;
    }

    public void CloneMaterials(VehicleShaderLOD zShaderLOD, List<Material> zCloned = null, bool zUseGarageShader = false)
    {
        m_shaderLOD = zShaderLOD;

        MeshRenderer[] allRenderers = transform.parent.gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in allRenderers)
        {
            Material[] sharedMat = renderer.sharedMaterials;
            for (int i = 0; i < sharedMat.Length; ++i)
            {
                if (sharedMat[i] == m_MatBody)
                {
                    sharedMat[i] = new Material(m_MatBody);
                    sharedMat[i].shader = setPaintShader(zUseGarageShader, zShaderLOD);
                    sharedMat[i].name = "VehCloned Body";
                    m_MatBody = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatBody );
                }
                else if (sharedMat[i] == m_MatBonnet)
                {
                    sharedMat[i] = new Material(m_MatBonnet);
                    sharedMat[i].shader = setPaintShader(zUseGarageShader, zShaderLOD);
                    sharedMat[i].name = "VehCloned Bonnet";
                    m_MatBonnet = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatBonnet );
                }
                else if (sharedMat[i] == m_MatLeftDoor)
                {
                    sharedMat[i] = new Material(m_MatLeftDoor);
                    sharedMat[i].shader = setPaintShader(zUseGarageShader, zShaderLOD);
                    sharedMat[i].name = "VehCloned Left Door";
                    m_MatLeftDoor = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatLeftDoor );
                }
                else if (sharedMat[i] == m_MatRightDoor)
                {
                    sharedMat[i] = new Material(m_MatRightDoor);
                    sharedMat[i].shader = setPaintShader(zUseGarageShader, zShaderLOD);
                    sharedMat[i].name = "VehCloned Right Door";
                    m_MatRightDoor = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatRightDoor );
                }
                else if (sharedMat[i] == m_MatRoof)
                {
                    sharedMat[i] = new Material(m_MatRoof);
                    sharedMat[i].shader = setPaintShader(zUseGarageShader, zShaderLOD);
                    sharedMat[i].name = "VehCloned Roof Door";
                    m_MatRoof = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatRoof );
                }
                else if (sharedMat[i] == m_MatRearSpoiler)
                {
                    sharedMat[i] = new Material(m_MatRearSpoiler);
                    sharedMat[i].shader = setPaintShader(zUseGarageShader, zShaderLOD);
                    sharedMat[i].name = "VehCloned Rear Spoiler Door";
                    m_MatRearSpoiler = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatRearSpoiler );
                }
                else if (sharedMat[i] == m_MatShadow)
                {
                    sharedMat[i] = new Material(m_MatShadow);
                    sharedMat[i].name = "VehCloned Shadow";
                    m_MatShadow = sharedMat[i];
                    if( null != zCloned )
                        zCloned.Add( m_MatShadow );
                }
                else
                {
                    sharedMat[i] = new Material(sharedMat[i]);
                    sharedMat[i].name = "VehCloned " + sharedMat[i].name;
                    if( null != zCloned )
                        zCloned.Add( sharedMat[i] );
                }
            }
            renderer.sharedMaterials = sharedMat;
        }
    }

    public void SetDynamicShadows(bool zUseDynamicShadows)
    {

        if (zUseDynamicShadows)
        {
            m_MatShadow.shader = Shader.Find("rc/rtm/VehicleShadow_Dynamic");
        }
        else
        {
            m_MatShadow.shader = Shader.Find("rc/rtm/VehicleShadow_Precomputed");
        }
    }

	public void LoadResources()
    {
        string patternTexFolder = "VehiclePatterns/" + VehName + "/Pattern_" + (m_AllPaint.m_PaintPatternIndex - 1).ToString("D2");

        if (m_AllPaint.m_PaintPatternIndex == 0)
        {
            patternTexFolder = "VehiclePatterns/" + VehName + "/Pattern_Off";
        }
        
        TexPattern = (Texture2D)Resources.Load(patternTexFolder);
		TexPattern.name = TexPattern.name;
		
		string zFilenameDecalTexture = "VehicleDecals/";
        LoadDecalResources(zFilenameDecalTexture);

        SetShaderConstants(true, true);
        SetSwapShaderStart(m_curFilename);
        SetShaderPaintSliders(-1);
    }

    public void LoadSwapTextureStart()
    {
        string patternTexFolder = "VehiclePatterns/" + VehName + "/Pattern_" + (m_AllPaint.m_PaintPatternIndex - 1).ToString("D2");

        if (m_AllPaint.m_PaintPatternIndex == 0)
        {
            patternTexFolder = "VehiclePatterns/" + VehName + "/Pattern_Off";
        }

        TexPattern = (Texture2D)Resources.Load(patternTexFolder);
        TexPattern.name = TexPattern.name;
    }

    public void LoadSwapTextureFinal()
    {
        string patternTexFolder = "VehiclePatterns/" + VehName + "/Pattern_" + (m_AllPaint2.m_PaintPatternIndex - 1).ToString("D2");

        if (m_AllPaint2.m_PaintPatternIndex == 0)
        {
            patternTexFolder = "VehiclePatterns/" + VehName + "/Pattern_Off";
        }

        TexPattern2 = (Texture2D)Resources.Load(patternTexFolder);
        TexPattern2.name = TexPattern2.name;
    }

    public void TurnOnShadows(bool val)
    {
        if (m_ShadowGO)
        {
            m_ShadowGO.SetActive(val);
        }
    }

    //  ###############################
    //  ############ STUFF ############
    //  ###############################

    public Texture2D TexPattern { get; set; }
    public Texture2D TexPattern2 { get; set; }

    public string PaintConfig_ResourcePath { get { return "VehiclePaintConfigs/" + VehName + "/"; } }

    public string DecalConfig_ResourcePath { get { return "VehicleDecalConfigs/" + VehName + "/"; } }
    public string DecalConfig_Path { get { return "VehicleDecals/"; } }
    public string DecalConfig_GenericPath { get { return DecalConfig_Path + "Generic/"; } }
    public string DecalConfig_NumbersPath { get { return DecalConfig_Path + "Numbers/"; } }
    public string DecalConfig_SponsorsPath { get { return DecalConfig_Path + "Sponsors/"; } }

    private Dictionary<int, string> decalEnabledStrings = new Dictionary<int, string>();
    private string GetDecalEnabledString(int i)
    {
        string output = string.Empty;

        if (decalEnabledStrings.TryGetValue(i, out output) == false)
        {
            output = "_DecalEnabled" + i;
            decalEnabledStrings.Add(i, output);
        }

        return output;
    }
    private Dictionary<int, string> decalStrings = new Dictionary<int, string>();
    private string GetDecalString(int i)
    {
        string output = string.Empty;

        if (decalStrings.TryGetValue(i, out output) == false)
        {
            output = "_Decal" + i;
            decalStrings.Add(i, output);
        }

        return output;
    }

    private Dictionary<int, string> decalTexStrings = new Dictionary<int, string>();
    private string GetDecalTexString(int i)
    {
        string output = string.Empty;

        if (decalTexStrings.TryGetValue(i, out output) == false)
        {
            output = "_DecalTex" + i;
            decalTexStrings.Add(i, output);
        }

        return output;
    }

    private void SetShaderConstants_Decal(Material zMat, DecalZone zDecalZone, bool swapDestinataion = false)
    {
        if (m_AllDecal == null ||
            m_AllDecal.DecalAreas == null ||
            m_AllDecal.DecalAreas.Length == 0)
            return;
        
        float scale = transform.parent.localScale.x;

        DecalArea_NEW area = m_AllDecal.DecalAreas[(int)zDecalZone];
        int size = area.Decals.Length;
        
        for (int i = 0; i < size; i++)
        {
            if (area.Decals[i].InUse == false)
            {
                zMat.SetFloat(GetDecalEnabledString(i), 0f);
                continue;
            }
            
            Vector3 position = transform.parent.position + (transform.parent.rotation * area.Decals[i].Offset.value * scale);
            Quaternion rotation = transform.parent.rotation * area.Decals[i].Rotation.value;

            if (area.Decals[i].IsEditing)
            {
                position = transform.position;
                rotation = transform.rotation;

                Vec3 v;
                v = new Vec3();
                v.value = transform.localPosition;
                area.Decals[i].Offset = v;
                Quat q;
                q = new Quat();
                q.value = transform.localRotation;
                area.Decals[i].Rotation = q;
            }
            
            float newScale = area.Decals[i].Scale * scale;
            
            Matrix4x4 trs = Matrix4x4.TRS(position, rotation, Vector3.one);
            trs = Matrix4x4.Inverse(trs).transpose;

            float near = 0.1f;
            float far = near + (newScale * 2);
            Matrix4x4 projection = rcMath.OrthoLH(newScale * 2, newScale * 2, near, far);

            Matrix4x4 transformTex = new Matrix4x4();

            Texture2D tex = GetAvailableTexture(area.Decals[i].DecalTexName);
            if (tex == null)
                return;
            
            float uvScaleDivisor = 1.0f;
            if (tex != null)
                uvScaleDivisor = (float)tex.height / (float)tex.width;
            
            transformTex.SetRow(0, new Vector4(0.5f * uvScaleDivisor, 0, 0, 0));
            transformTex.SetRow(1, new Vector4(0, 0.5f, 0, 0));
            transformTex.SetRow(2, new Vector4(0, 0, 1, 0));
            transformTex.SetRow(3, new Vector4(0.5f, 0.5f, 0, 1));

            Matrix4x4 res = trs * projection * transformTex;

            zMat.SetMatrix(GetDecalString(i), res);
            zMat.SetTexture(GetDecalTexString(i), tex);

            zMat.SetFloat(GetDecalEnabledString(i), 1f);
        }

        if (size < MAX_SUPPORTED_TEXTURES)
        {    
            for (int i = size; i < MAX_SUPPORTED_TEXTURES; i++)
            {
                zMat.SetFloat(GetDecalEnabledString(i), 0f);
            }
        }
    }

    private Vector4 getNumberPatternInput(NumberPatternType zPatternType)
    {
        int index = (int)zPatternType;
        if (index == (int)NumberPatternType.RGB)
            return new Vector4(1.0f, 0, 0, 0);
        else if (index == (int)NumberPatternType.RBG)
            return new Vector4(0, 1.0f, 0, 0);
        else if (index == (int)NumberPatternType.FBG)
            return new Vector4(0, 0, 1.0f, 0);
        
        return new Vector4(0, 0, 0, 1.0f);
    }

    private int m_number;
    public void SetNumberDecal(int zNumber)
	{
		m_number = zNumber;

        string tempFilename = "Numbers/number_" + zNumber;

        Texture2D newTex = Resources.Load<Texture2D>("VehicleDecals/" + tempFilename);
        
        if(newTex)
        {
            List<int> indices = new List<int>();
            for (int i = 0; i < m_AvailableDecalTextures.Count; i++)
            {
                if (m_AvailableDecalTextures[i].name.Contains("number_"))
                {
                    Resources.UnloadAsset(m_AvailableDecalTextures[i]);
                    indices.Add(i);
                }
            }

            foreach (int i in indices)
            {
                m_AvailableDecalTextures.RemoveAt(i);
                m_AvailableDecalTextureNames.RemoveAt(i);
            }
            
            newTex.name = "Numbers/number_" + zNumber;
            m_AvailableDecalTextures.Add(newTex);
            m_AvailableDecalTextureNames.Add(newTex.name);

            for (int i = 0; i < m_AllDecal.DecalAreas.Length; i++)
            {
                m_AllDecal.DecalAreas[i].Decals[(int)DecalType.Number].SetNewDecal(tempFilename, DecalType.Number);
            }
        }
    }

    public bool LoadDecalConfig(string zDecalName, string zSponsorNams)
    {
        string filename = DecalConfig_ResourcePath + zDecalName;
        CurrentlyLoadedSponsor = zSponsorNams;
        
        TextAsset t = Resources.Load(filename) as TextAsset;

        m_AllDecal = new AllDecal_NEW("Sponsors/" + zDecalName);
        if(null != t)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(t.bytes))
            {
                ProtoBufDataModel.AllDecal_NEW input = new ProtoBufDataModel.AllDecal_NEW();
                input = (ProtoBufDataModel.AllDecal_NEW)rcObjectMgr.rcSerialiser.Deserialize(ms, input, typeof(ProtoBufDataModel.AllDecal_NEW));

                m_AllDecal = new AllDecal_NEW(input);
            }

            m_AllDecal.ConfigName = zDecalName;
            
            return true;
        }

        return false;
    }

    public bool LoadDecalConfigFinal()
    {
        string decalConfigName = rcVehicleFactory.ConvertSponsorNameToDecalTextureName(CurrentlyLoadedSponsor, m_AllPaint2.m_DecalExclusions);
        string filenameDecals = DecalConfig_ResourcePath + decalConfigName;
        TextAsset t = Resources.Load(filenameDecals) as TextAsset;

        m_AllDecal2 = new AllDecal_NEW("Sponsors/" + decalConfigName);

        if(null != t)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(t.bytes))
            {
                ProtoBufDataModel.AllDecal_NEW input = new ProtoBufDataModel.AllDecal_NEW();
                input = (ProtoBufDataModel.AllDecal_NEW)rcObjectMgr.rcSerialiser.Deserialize(ms, input, typeof(ProtoBufDataModel.AllDecal_NEW));

                m_AllDecal2 = new AllDecal_NEW(input);
            }
            m_AllDecal2.ConfigName = decalConfigName;

            string gasCarTexName = m_AllDecal2.DecalAreas[0].Decals[0].DecalTexName;
            string filenameSwapTexture = "VehicleDecals/" + gasCarTexName;
            Texture2D gasCarTex = Resources.Load<Texture2D>(filenameSwapTexture);
            if (gasCarTex)
            {
                gasCarTex.name = gasCarTexName;
                m_swapDecalTexture = gasCarTex;
            }

            return true;
        }

        return false;
    }

    public Texture2D m_swapDecalTexture;
    public List<Texture2D> m_AvailableDecalTextures;
    public List<string> m_AvailableDecalTextureNames;
    public List<int>[] DecalAreaIndices;        // This list contains a mapping between each decal area, and the index of the available textures;
    public void LoadDecalResources(string zFilenameDecalTexture)
    {
        DecalAreaIndices = new List<int>[(int)DecalZone.MAX];
        
        Dictionary<string, string> TexturesToLoad = new Dictionary<string, string>();

        if (m_AvailableDecalTextures == null)
        {
            m_AvailableDecalTextures = new List<Texture2D>();
            m_AvailableDecalTextureNames = new List<string>();
        }

        m_AvailableDecalTextures.Clear();
        m_AvailableDecalTextureNames.Clear();
        
        for (int i = 0; i < m_AllDecal.DecalTexNames.Count; i++)
        {
            string tex = string.Empty;

            if (m_AllDecal != null && m_AllDecal.DecalTexNames[i] != string.Empty)
            {
                tex = m_AllDecal.DecalTexNames[i];
            }
            else
            {
                tex = "Sponsors/decal_off";
            }

            string key = zFilenameDecalTexture + tex;
            if (TexturesToLoad.ContainsKey(key) == false)
            {
                TexturesToLoad.Add(key, tex);
            }
        }

        for (int i = 0; i < m_AllDecal.DecalAreas.Length; i++)
        {
            List<int> indices = new List<int>();
            indices.Add(0);
            
            DecalAreaIndices[i] = indices;
        }

        // Load our local textures
        foreach (KeyValuePair<string, string> str in TexturesToLoad)
        {
            Texture2D tex = Resources.Load<Texture2D>(str.Key);

            if (tex && !m_AvailableDecalTextures.Contains(tex))
            {
                tex.name = str.Value;
                m_AvailableDecalTextures.Add(tex);
                m_AvailableDecalTextureNames.Add(tex.name);
            }
        }
    }

    public Texture2D GetAvailableTexture(string zTexName)
    {
        for (int i = 0; i < m_AvailableDecalTextures.Count; i++)
        {
            Texture2D tex = m_AvailableDecalTextures[i];
            string name = m_AvailableDecalTextureNames[i];
            if (tex != null && name == zTexName)
                return tex;
        }

        return null;
    }

    public void SetShaderPaintSliders(float sliderVal)
    {
        if (MatBody != null)
            MatBody.SetFloat("_Slider", sliderVal);
        if (MatBonnet != null)
            MatBonnet.SetFloat("_Slider", sliderVal);
        if (MatLeftDoor != null)
            MatLeftDoor.SetFloat("_Slider", sliderVal);
        if (MatRightDoor != null)
            MatRightDoor.SetFloat("_Slider", sliderVal);
        if (MatRoof != null)
            MatRoof.SetFloat("_Slider", sliderVal);
        if (MatRearSpoiler != null)
            MatRearSpoiler.SetFloat("_Slider", sliderVal);
    }

    private void SetShaderConstants_Paint(Material zMat, PaintArea zArea, PaintArea zAreaBody, Texture2D zPatternTex, bool swapDestinataion = false)
    {
        bool inheritFromBody = zArea.m_InheritColorsFromBody;

        Color Color1 = inheritFromBody ? zAreaBody.m_PatternColorR.value : zArea.m_PatternColorR.value;
        Color Color2 = inheritFromBody ? zAreaBody.m_PatternColorG.value : zArea.m_PatternColorG.value;
        Color Color3 = inheritFromBody ? zAreaBody.m_PatternColorB.value : zArea.m_PatternColorB.value;
        Color Color4 = inheritFromBody ? zAreaBody.m_PatternColorBase.value : zArea.m_PatternColorBase.value;

        if (swapDestinataion)
        {
            zMat.SetColor("_Color1_2", Color1);
            zMat.SetColor("_Color2_2", Color2);
            zMat.SetColor("_Color3_2", Color3);
            zMat.SetColor("_Color4_2", Color4);
        }
        else
        {
            zMat.SetColor("_Color1", Color1);
            zMat.SetColor("_Color2", Color2);
            zMat.SetColor("_Color3", Color3);
            zMat.SetColor("_Color4", Color4);
        }

        float aoAmount = inheritFromBody ? zAreaBody.m_AOAmount : zArea.m_AOAmount;

        Vector4 vehConstants0 = Vector4.zero;
        vehConstants0.x = aoAmount;

        if (constantsSet == false)
            zMat.SetVector("vehConstants0", vehConstants0);

        //// Red Paint
        float roughness = inheritFromBody ? zAreaBody.m_Roughness : zArea.m_Roughness;
        float envMapGloss = inheritFromBody ? zAreaBody.m_EnvmapGloss : zArea.m_EnvmapGloss;
        float envMapShininess = inheritFromBody ? zAreaBody.m_EnvmapShininess : zArea.m_EnvmapShininess;

        // Green Paint
        float roughnessG = inheritFromBody ? zAreaBody.m_RoughnessG : zArea.m_RoughnessG;
        float envMapGlossG = inheritFromBody ? zAreaBody.m_EnvmapGlossG : zArea.m_EnvmapGlossG;
        float envMapShininessG = inheritFromBody ? zAreaBody.m_EnvmapShininessG : zArea.m_EnvmapShininessG;

        // Blue Paint
        float roughnessB = inheritFromBody ? zAreaBody.m_RoughnessB : zArea.m_RoughnessB;
        float envMapGlossB = inheritFromBody ? zAreaBody.m_EnvmapGlossB : zArea.m_EnvmapGlossB;
        float envMapShininessB = inheritFromBody ? zAreaBody.m_EnvmapShininessB : zArea.m_EnvmapShininessB;

        // Base Paint
        float roughnessBase = inheritFromBody ? zAreaBody.m_RoughnessBase : zArea.m_RoughnessBase;
        float envMapGlossBase = inheritFromBody ? zAreaBody.m_EnvmapGlossBase : zArea.m_EnvmapGlossBase;
        float envMapShininessBase = inheritFromBody ? zAreaBody.m_EnvmapShininessBase : zArea.m_EnvmapShininessBase;

        if (swapDestinataion)
        {
            zMat.SetVector("vehConstantsR2", new Vector4(roughness, envMapGloss, envMapShininess, 0.0f));
            zMat.SetVector("vehConstantsG2", new Vector4(roughnessG, envMapGlossG, envMapShininessG, 0.0f));
            zMat.SetVector("vehConstantsB2", new Vector4(roughnessB, envMapGlossB, envMapShininessB, 0.0f));
            zMat.SetVector("vehConstantsBase2", new Vector4(roughnessBase, envMapGlossBase, envMapShininessBase, 0.0f));

        }
        else
        {
            zMat.SetVector("vehConstantsR", new Vector4(roughness, envMapGloss, envMapShininess, 0.0f));
            zMat.SetVector("vehConstantsG", new Vector4(roughnessG, envMapGlossG, envMapShininessG, 0.0f));
            zMat.SetVector("vehConstantsB", new Vector4(roughnessB, envMapGlossB, envMapShininessB, 0.0f));
            zMat.SetVector("vehConstantsBase", new Vector4(roughnessBase, envMapGlossBase, envMapShininessBase, 0.0f));
        }

        if (swapDestinataion)
        {
            zMat.SetTexture("_PatternTex_2", zPatternTex);
        }
        else
        {
            zMat.SetTexture("_PatternTex", zPatternTex);
        }

        if (swapDestinataion)
        {
            zMat.SetFloat("_Slider", -1f);
        }
        
        zMat.SetVector("_CarPosition", transform.position);
        zMat.SetFloat("_CarSize", 4.0f);

        Vector4 Number = getNumberPatternInput(m_AllPaint.NumberPattern);
        zMat.SetVector("_DecalNumberPattern", Number);

    }

	public void LoadPaintConfig(string zFilename, bool zInEditor) //For sponsors only
    {
        LoadPaintConfigInternal( out m_AllPaint, zFilename, zInEditor);
    }

    public void LoadPaintConfigFinal(string zFilename, bool zInEditor) //For sponsors only
    {
        LoadPaintConfigInternal(out m_AllPaint2, zFilename, zInEditor);
    }

    private void LoadPaintConfigInternal(out All allPaint, string zFilename, bool zInEditor) //For sponsors only
    {
        m_curFilename = zFilename;

        TextAsset t = Resources.Load(PaintConfig_ResourcePath + zFilename) as TextAsset;
        
        allPaint = new All();
        if (null != t)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(t.bytes))
            {
                ProtoBufDataModel.All input = new ProtoBufDataModel.All();
                
                if(zInEditor)
                    input = (ProtoBufDataModel.All)new rcSerialiser().Deserialize(ms, input, typeof(ProtoBufDataModel.All));
                else
                    input = (ProtoBufDataModel.All)rcObjectMgr.rcSerialiser.Deserialize(ms, input, typeof(ProtoBufDataModel.All));

                allPaint = new All(input);
            }
        }
        else
        {
            #if UNITY_EDITOR
            Debug.LogWarning("Failed at loading paint config!");
            #endif
        }

        if (allPaint.m_PaintAreaRoof == null)
            allPaint.m_PaintAreaRoof = new PaintArea();

        if (allPaint.m_PaintAreaRearSpoiler == null)
            allPaint.m_PaintAreaRearSpoiler = new PaintArea();

        if ( allPaint.m_DecalExclusions == null)
            allPaint.m_DecalExclusions = new List<string>();
    }
}
