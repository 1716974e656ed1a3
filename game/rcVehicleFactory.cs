using UnityEngine;

using System;
using System.Collections.Generic;

using PrivoLor;


/// <summary>
/// A MonoBehaviour so Awake can build the paint lists and the shared physic material. The live
/// vehicle count, texture counts and paint lists belong to this factory component, while the
/// filename table and name lookups are static.
/// </summary>
public class rcVehicleFactory : MonoBehaviour
{
	/// <summary>
	/// When false, Create turns any VeryLow request into Low, so the BuiltPrefabsELQ models and
	/// CreateELQVehicle are then never used.
	/// </summary>
	public static bool TEST_ELQ_CARS = true;

	/// <summary>
	/// Each value's integer is an index into s_VehicleFilenames and MAX sizes that array (46
	/// entries here). MAX is also what the lookup methods return when nothing matches. The tiers
	/// hold 4, 7, 6, 6, 6, 4, 4, 4 and 5 entries in order.
	/// </summary>
	public enum eCarType
	{
		//NOTE: List these so that they are in the same order as the list s_VehicleFilenames

		Tier0_1,
		Tier0_2,
		Tier0_3,
		Tier0_4,
		
		Tier1_1,
		Tier1_2,
		Tier1_3,
		Tier1_4,
		Tier1_5,
		Tier1_6,
		Tier1_7,

		Tier2_1,
		Tier2_2,
		Tier2_3,
		Tier2_4,
		Tier2_5,
		Tier2_6,
		
		Tier3_1,
		Tier3_2,
		Tier3_3,
		Tier3_4,
		Tier3_5,
		Tier3_6,
		
		Tier4_1,
		Tier4_2,
		Tier4_3,
		Tier4_4,
		Tier4_5,
		Tier4_6,
		
		Tier5_1,
		Tier5_2,
		Tier5_3,
		Tier5_4,
		
		Tier6_1,
		Tier6_2,
		Tier6_3,
		Tier6_4,

		Tier7_1,
		Tier7_2,
		Tier7_3,
		Tier7_4,

		Tier8_1,
		Tier8_2,
		Tier8_3,
		Tier8_4,
		Tier8_5,


		MAX
	}
	
	//NOTE: Change the order of this list, change the enum eCarType
	public static string[] s_VehicleFilenames = new string[(int)eCarType.MAX]
	{
		"Dorrotor_P1",
		"Chevrolet_Corvette_C7R_2015",
		"Honda_HSV_010_GT",
		"Mazda_Furai",
		"BMW_125i_M_BTCC_2014",
		"Mercedes_A_Class_BTCC_2014",
		"VW_Golf_GTI_24",
		"Renault_Megane_RSTrophy2",
		"BMW_320",
		"Ford_Focus_ST",
		"Subaru_BRZ_AVO_Turboworld",
		"Ford_Mustang_Boss_302",
		"BMW_M3_GT2",
		"Mercedes_CLA45_AMG_Race",
		"Lotus_Exige",
		"Chevrolet_Camaro_Z28_2014",
		"Ford_Mustang_GT_2015",
		"Mercedes_SLS_AMG_GT3",
		"BMW_Z4_GT3",
		"Lotus_Evora_GT3",
		"Dorrotor_MP4-12C_GT3",
		"Chevrolet_Corvette_C7R_2015",
		"Dorrotor_650S_GT3_2015",
		"Ford_GT_GT3",
		"Honda_HSV_010_GT",
		"Mazda_Furai",
		"Dorrotor_P1",
		"Hennessy_Venom_GT",
		"Bugatti_VeyronSuperSport",
		"Stock_Truck1", //NOTE: All the different colours of the same model descriptions need to be the same eq. Stock_Truck1, ...2, ...3,...4
		"Stock_Truck1",
		"Stock_Truck1",
		"Stock_Truck1",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Stock_Car_Car",
		"Chevy_Camaro_z28_1967",
		"BMW_CSL_1975",
		"Ford_Escort_Mexico_Mk1",
		"Ford_Mustang_1967",
		"Ford_Shelby_Cobra",
	};
	
	/// <summary>
	/// Reads the type stored on the car rather than deriving it from any loaded resource.
	/// </summary>
	public static eCarType GetCarModel(rtmCar car)
	{
		return car.factoryCarType;
	 }
	

	//-----------------------------------------------
	//	Instance stuff...
	
	
	private int m_VehicleCount;
	
	//-----------------------------------------------

	public struct CarDescription
	{
		//Player defined
		public int id;
		/// <summary>
		/// Selects the model and particle resource names and the paint config list.
		/// </summary>
		public eCarType type;
		/// <summary>
		/// LOD of the model prefab; Create replaces VeryLow with Low unless TEST_ELQ_CARS is set.
		/// </summary>
		public eLOD lod;
		public rcVehicleShaderConfig.VehicleShaderLOD shaderLOD;
		/// <summary>
		/// Any integer; GetPaintConfigName wraps it modulo the number of paint configs for the
		/// type.
		/// </summary>
		public int configIndex;
		/// <summary>
		/// Also the root GameObject's name; a name containing "Player" makes the car the shadow
		/// controller's player target.
		/// </summary>
		public string name;
		/// <summary>
		/// Mapped to a decal texture only when customDecals is null or empty; a debug setting may
		/// overwrite it inside Create.
		/// </summary>
		public string sponsorName;
		public bool shadow;
		public bool collisionProng;
		public bool blurredWheels;
		/// <summary>
		/// Together with zOverrideWheelPositionsForPhysics this adds physics wheel nodes; on its
		/// own it raises the models and hubs slightly.
		/// </summary>
		public bool forPhysics;
		public bool slipStreamLightBeams;
		public bool particleSystems;
		/// <summary>
		/// Only generic VFX events found in this list get particle objects; null means none are
		/// added.
		/// </summary>
		public List<rcVFXEvent.VFXEvent> wantedEvents;
		/// <summary>
		/// When non-empty, used directly as the decal texture name instead of the sponsor
		/// conversion.
		/// </summary>
		public string customDecals;
		public int carNumber;
		public bool useGaragePaintShader;
		public bool allowShaderConstantsUpdate;
	}

	/// <summary>
	/// Handles that Create hands back. The four-element wheel arrays follow the order of
	/// rcVehicleBase.WheelNames and m_SharedWheelPosititons. wheelsPhysics, the light beams and the
	/// shadow fields stay null unless the matching CarDescription flags ask for them.
	/// </summary>
	public class Output
	{
		public GameObject go;
		/// <summary>
		/// Set only when CarDescription.shadow is true and the model has an rcVehicleShaderConfig.
		/// </summary>
		public GameObject shadowGO;
		public Material shadowMat;

		public Transform[] wheelsFixedHubs = new Transform[4];
		public Transform[] wheelsModel = new Transform[4];
		public Transform[] wheelsNormal = new Transform[4];
		public Transform[] wheelsBlurred = new Transform[4];
		/// <summary>
		/// The main body box; a prong box, when added, shares its GameObject but is not stored
		/// here.
		/// </summary>
		public BoxCollider boxCollider;
		public Transform[] wheelsPhysics;
		public rcRtmTrail leftLightBeam;
		public rcRtmTrail rightLightBeam;
	}
	
	/// <summary>
	/// Reference count for one texture shared between vehicles. count starts at 1 because an entry
	/// is only made on the first TrackTexture call for that texture.
	/// </summary>
	private class TexTracker
	{
		public Texture2D tex;
		public int count;
		
		public TexTracker(Texture2D zTex)
		{
			tex = zTex;
			count = 1;
		}
	}
	
	//-----------------------------------------------
	//Settings...
	
	private Vector3[] m_SharedWheelPosititons = new Vector3[4]
		{
			new Vector3(-0.8067226f,	0.3624999f,		1.28f),
			new Vector3(+0.8067226f,	0.3624999f,		1.28f),
			new Vector3(-0.7915254f,	0.3624999f,		-1.28f),
			new Vector3(+0.7915254f,	0.3624999f,		-1.28f)
		};
	
	/// <summary>
	/// Chooses the model prefab folder in GetResourceFilename; NotUsed gives no folder prefix, and
	/// it is what the particle lookup passes.
	/// </summary>
	public enum eLOD
	{
		NotUsed		= 0,
		VeryLow		= 1,
		Low			= 2,
		High		= 3,
	}
	
	/// <summary>
	/// Selects which kind of path GetResourceFilename builds for a car type.
	/// </summary>
	public enum eResource
	{
		Model,
		Particles,
		CarTexture,
	}
	
	
	//-----------------------------------------------
	//API
	
	private void Awake()
	{
		// Runs first so the paint config lists exist before any Create or paint lookup on this
		// component.
		BuildListOfVehicleConfigs();
		// A shared frictionless, non-bouncy material. With Average combine, a contact's friction
		// is half the other collider's value, e.g. 0.6 against it gives 0.3.
		VehPhysicMaterial = new PhysicMaterial();
		VehPhysicMaterial.dynamicFriction = 0f;
		VehPhysicMaterial.staticFriction = 0f;
		VehPhysicMaterial.bounciness = 0f;
		VehPhysicMaterial.frictionCombine = PhysicMaterialCombine.Average;
		VehPhysicMaterial.bounceCombine = PhysicMaterialCombine.Average;
		VehPhysicMaterial.frictionDirection2 = Vector3.zero;
		VehPhysicMaterial.dynamicFriction2 = 0;
		VehPhysicMaterial.staticFriction2 = 0;

		// Cached so Create can move the shadow plane onto this layer after the whole vehicle has
		// been set to Vehicle.
		shadowLayer = LayerMask.NameToLayer("Shadow");
	}
	
	/// <summary>
	/// Builds one vehicle under a new root named zDesc.name. zDesc is a struct copy, so the LOD and
	/// sponsor changes made here don't reach the caller. Each call raises the live count that
	/// Destroy lowers, so each created vehicle should go through Destroy once.
	/// </summary>
	public Output Create(CarDescription zDesc, bool zOverrideWheelPositionsForPhysics, bool zDynamicShadows, bool showShadows, bool allowScaledVehicles = false)
	{
		Output output = new Output();

		//Get root for prefab...
		
		GameObject go = new GameObject(zDesc.name);


		bool bCubeCarForced = rcQualityController.UseCubeVehicles;
		bool cheapWheels = rcQualityController.UseCheapWheels;
		if (zDesc.lod == eLOD.VeryLow && !TEST_ELQ_CARS)
		{
			zDesc.lod = eLOD.Low;
		}

		// The debug override applies to every vehicle created while it is set.
		if (PrivoLor.DebugSettings.forceUseSponsor)
		{
			zDesc.sponsorName =PrivoLor.DebugSettings.debugForcedSponsorName;
		}
		
		GameObject pModels = null;
		
		// The tracker lives on the root so Destroy can find the materials cloned for this vehicle.
		rcVehicleFactoryAssetTracker tracker = go.AddComponent<rcVehicleFactoryAssetTracker>();
		List<Material> cloneMaterials = tracker.ClonedMaterials;

		GameObject shadowPlaneGameObject = null;

		if ( !bCubeCarForced )
		{
			string resourceFilename = GetResourceFilename(zDesc.type, eResource.Model, zDesc.lod);
			// For example, Tier5_1 at Low gives "BuiltPrefabsLQ/Stock_Truck1". Resources.Load
			// returns null when nothing is at that path, which switches to the cube.
			GameObject prefab = Resources.Load(resourceFilename) as GameObject;
			if (prefab != null)
			{
				pModels = Instantiate(prefab) as GameObject;
				if (zDesc.lod == eLOD.VeryLow)
				{
					// The very-low model gets wheel and chassis nodes added so it matches the
					// hierarchy expected below.
					pModels = CreateELQVehicle(pModels);
				}
			}
			else
			{
				// if we couldn't find the actual the model, override it so that the rest of the code doesn't have to handle it
				bCubeCarForced = true;
			}
		}

		if ( bCubeCarForced )
		{
			pModels = CreateCubeVehicle();
		}

		
		// Renamed and placed at the root's origin so the prefab's own transform doesn't offset the
		// car.
		pModels.name = "Models";
		pModels.transform.parent = go.transform;
		pModels.transform.localPosition = Vector3.zero;
		pModels.transform.localRotation = Quaternion.identity;
		
		if (!bCubeCarForced)
		{
			//Prep shader...
			
			rcVehicleShaderConfig shaderConfig = pModels.GetComponentInChildren<rcVehicleShaderConfig>();
			if (shaderConfig != null)
			{
				shaderConfig.VehName = s_VehicleFilenames[(int)zDesc.type];
				// Cloned materials go into the tracker's list so Destroy can free them.
				shaderConfig.CloneMaterials(zDesc.shaderLOD, cloneMaterials, zDesc.useGaragePaintShader);

				shaderConfig.SetCanUpdateConstants(zDesc.allowShaderConstantsUpdate);

				// Paint config
				string paintConfigName = GetPaintConfigName(zDesc.configIndex, zDesc.type);
				// paintConfigName comes from GetPaintConfigName, which wraps the index:
				// configIndex 5 with 3 configs gives names[2]. It needs the lists built in Awake.
				shaderConfig.LoadPaintConfig(paintConfigName, false);

				// customDecals wins when non-empty. Otherwise the sponsor name is mapped to a
				// decal texture, avoiding variants listed in the paint's decal exclusions.
				string decalTexName = ( ( zDesc.customDecals != null ) && ( zDesc.customDecals != string.Empty ) ) ? zDesc.customDecals : ConvertSponsorNameToDecalTextureName( zDesc.sponsorName, shaderConfig.m_AllPaint.m_DecalExclusions );
				shaderConfig.LoadDecalConfig(decalTexName, zDesc.sponsorName);

				shaderConfig.LoadResources();
				
				//Handle shadows...
				shaderConfig.SetDynamicShadows(zDynamicShadows);
				shaderConfig.TurnOnShadows(showShadows);

				shaderConfig.SetNumberDecal(zDesc.carNumber);
				// Kept even when zDesc.shadow is false, so its layer can still be set after the
				// recursive layer pass.
				shadowPlaneGameObject = shaderConfig.ShadowGO;
				
				if (zDesc.shadow)
				{
					output.shadowGO = shaderConfig.ShadowGO;
					output.shadowMat = shaderConfig.MatShadow;
				}					
				
				// Each vehicle using a texture raises its count once. Destroy lowers it the same
				// way, and FreeTextureMemory unloads it only at zero.
				TrackTexture(shaderConfig.TexPattern);

				for (int index = 0; index < shaderConfig.m_AvailableDecalTextures.Count; index++)
				{
					TrackTexture(shaderConfig.m_AvailableDecalTextures[index]);
				}
			}
		}
		
		
		//Add BoxCollider to root...
		
		bool allowScaledBox = allowScaledVehicles && IsOversizedVehicle(zDesc.type);
		// The longer box is used only when the caller allows it and the type is one of the four
		// oversized ones.
		output.boxCollider = AddBoxCollider(go, zDesc.collisionProng, allowScaledBox);
		
		//Add particle systems to root...
		
		if (rcQualityController.UseInGameParticles)
		{
			if (zDesc.particleSystems)
			{
				if (!bCubeCarForced)
				{
					AddParticleSystems(go, ref zDesc, zDesc.wantedEvents);
				}
			}
		}

		
		output.go = go;
		
		// Physics wheel nodes sit at the shared positions directly under the root, not under
		// Models, so the height tweak applied below doesn't move them.
		if (zOverrideWheelPositionsForPhysics)
		{
			if (zDesc.forPhysics)
			{
				output.wheelsPhysics = new Transform[4];
				for (int a = 0; a < 4; a++)
				{
					Transform wheel = new GameObject("Physics_" + rcVehicleBase.WheelNames[a]).transform;
					wheel.parent = go.transform;
					wheel.localPosition = m_SharedWheelPosititons[a];
					wheel.localRotation = Quaternion.identity;
					output.wheelsPhysics[a] = wheel;
				}
			}
		}
		
		//Get the wheels and reset some stuff (which will get flattened)...
		
		Transform[] normalWheels = new Transform[4];
		Transform[] blurredWheels = new Transform[4];
		for (int a = 0; a < 4; a++)
		{
			// Transform.Find with a plain name searches only the direct children of Models, so
			// these centres must be at that level; the cube and very-low builders create them
			// there.
			normalWheels[a] = pModels.transform.Find("Centre_" + rcVehicleBase.WheelNames[a]);
			blurredWheels[a] = pModels.transform.Find("Centre_" + rcVehicleBase.WheelNames[a] + "_Blur");
			

			//Expensive tyre replacements...
			
			if (cheapWheels)
			{
				//NOTE: This was too slow for a (slow) android phone.
				
				foreach (Transform child in normalWheels[a])
				{
					// Only the normal wheels' direct children are converted. Each matching
					// material is replaced by a new one on the cheap shader variant, carrying over
					// _MainTex and _AOTex; any other material is kept as is.
					MeshRenderer mr = child.GetComponent<MeshRenderer>();
				    if (mr)
					{
						Material[] materials = mr.sharedMaterials;
						Material[] newMaterials = new Material[materials.Length];
						for (int i = 0; i < materials.Length; i++)
						{
							// Exact shader name match; any shader with another name is left alone.
							bool diffuse = materials[i].shader.name == "RtmVehicle/Diffuse_Reflect";
							bool alpha = materials[i].shader.name == "RtmVehicle/Diffuse_ReflectMulAlpha";

							if (diffuse || alpha)
							{
								Texture t0 = materials[i].GetTexture("_MainTex");
								Texture t1 = materials[i].GetTexture("_AOTex");
								
								Shader newShader = Shader.Find(diffuse ? "RtmVehicle/Cheap/Diffuse_Reflect" : "RtmVehicle/Cheap/Diffuse_ReflectMulAlpha");
								newMaterials[i] = new Material(newShader);
								newMaterials[i].SetTexture("_MainTex", t0);
								newMaterials[i].SetTexture("_AOTex", t1);
							}
							else
							{
								newMaterials[i] = materials[i];
							}
						}
						// The whole array is assigned back because sharedMaterials returns a copy,
						// so editing its elements would not change the renderer.
						mr.sharedMaterials = newMaterials;
					}
				}
			}
		}
		
		//Fix wheel hierarchy...
		
		for (int a = 0; a < 4; a++)
		{
			Transform fixedWheelHub = normalWheels[a];
			fixedWheelHub.name = "FixedWheelHub_" + rcVehicleBase.WheelNames[a];
			output.wheelsFixedHubs[a] = fixedWheelHub;
		}
		for (int a = 0; a < 4; a++)
		{
			// Takes each centre's first child as the wheel mesh node, as the cube and very-low
			// builders create it.
			Transform wheelNormal = output.wheelsFixedHubs[a].GetChild(0);
			Transform wheelBlurred = blurredWheels[a].GetChild(0);
			
			// A new Model node under the hub now holds both the normal and blurred meshes, so the
			// blurred mesh leaves its own centre and moves under the hub.
			Transform wheelModel = new GameObject("Model").transform;
			wheelModel.parent = output.wheelsFixedHubs[a];
			wheelModel.localPosition = Vector3.zero;
			wheelModel.localRotation = Quaternion.identity;
			output.wheelsModel[a] = wheelModel;
			
			wheelNormal.parent = wheelModel;
			output.wheelsNormal[a] = wheelNormal;
			wheelNormal.name = "Normal";
			
			wheelBlurred.parent = wheelModel;
			output.wheelsBlurred[a] = wheelBlurred;
			wheelBlurred.name = "Blurred";
			// Exactly one of the two meshes is active, chosen by blurredWheels.
			wheelNormal.gameObject.SetActive(!zDesc.blurredWheels);
			wheelBlurred.gameObject.SetActive(zDesc.blurredWheels);
		}
		//Delete the blurred wheels...
		
		foreach (Transform wheel in blurredWheels)
		{
			// The blurred meshes were moved out above, so they survive while their centre nodes
			// and anything left in them go. DestroyImmediate removes them now, not at the end of
			// the frame, so they are gone before the layer pass below.
			DestroyImmediate(wheel.gameObject);
		}


		// Hubs are children of Models, so each hub ends up 0.02 + 0.055 = 0.075 higher relative to
		// the root than the prefab placed it.
		if (zDesc.forPhysics)
		{
			// Physics based cars get a small height adjustment so that the wheels stay on the road
			pModels.transform.localPosition += Vector3.up * 0.02f;
			for (int a = 0; a < 4; a++)
			{
				output.wheelsFixedHubs[a].localPosition += Vector3.up * 0.055f;
			}
		}
		
		if (zDesc.slipStreamLightBeams)
		{
			Transform lbLeft = new GameObject("LightBeam_Left").transform;
			lbLeft.parent = go.transform;
			// Destroy later finds these rcRtmTrail components and calls Cleanup on them.
			output.leftLightBeam = lbLeft.gameObject.AddComponent<rcRtmTrail>();
			
			Transform lbRight = new GameObject("LightBeam_Right").transform;
			lbRight.parent = go.transform;
			output.rightLightBeam = lbRight.gameObject.AddComponent<rcRtmTrail>();
			
			// These are default positions. The rear light particle nodes replace them when both
			// are present.
			lbLeft.localPosition	= new Vector3(-0.6f, 0.7f, -2.0f);
			lbRight.localPosition	= new Vector3(+0.6f, 0.7f, -2.0f);
			
			// rcVehicleParticlesConfig comes from the particle prefab, so it is only found when
			// AddParticleSystems ran for this vehicle.
			rcVehicleParticlesConfig pData = go.GetComponentInChildren<rcVehicleParticlesConfig>();
			if (pData)
			{
				var nodeLeft  = pData.m_NodeData[(int)rcVFXConfig.VFXNodeType.RearLightL];
				var nodeRight = pData.m_NodeData[(int)rcVFXConfig.VFXNodeType.RearLightR];

				if ( nodeLeft != null && nodeRight != null )
				{
					lbLeft.localPosition = nodeLeft.NodeTransform.localPosition;
					lbRight.localPosition = nodeRight.NodeTransform.localPosition;
				}
			}
		}
		
		//NOTE: This now needs calling AFTER all the modifications to the vehicle, which unfortunately means that, rather than just getting the layers of the newly created objects, ALL objects inside the vehicle will be set to 'Vehicle', strictly this breaks the convention of each prefab choosing its own layer based on the defaults of the inspector, but shouldn't have any major impact...
		rcUtils.SetLayerRecursive(go, LayerMask.NameToLayer("Vehicle"));
		// Must follow the recursive layer pass, which would otherwise overwrite the shadow plane's
		// layer.
		if ( shadowPlaneGameObject != null && rcObjectMgr.playerSettings.useSurfaceShadows )
		{
			shadowPlaneGameObject.layer = shadowLayer;
		}

		// A player car is registered with the shadow controller whatever showShadows says; other
		// cars only when showShadows is true.
		if (zDesc.name.Contains("Player"))
		{
			rcObjectMgr.shadowController.playerTarget = output.go;
			rcObjectMgr.shadowController.allTargets.Add(output.go);
		}
		else if (showShadows)
		{
			rcObjectMgr.shadowController.allTargets.Add(output.go);
		}
		
		// Destroy's unload of unused assets depends on this count returning to zero.
		m_VehicleCount++;
		return output;
	}
	
	/// <summary>
	/// Expects a root made by Create; the asset tracker component must be on it.
	/// </summary>
	public void Destroy(GameObject zVehicleGO, bool zForceFreeMem = false)
	{
		rcVehicleFactoryAssetTracker tracker;
		tracker = zVehicleGO.GetComponent<rcVehicleFactoryAssetTracker>();
		List<Material> clonedMaterials = tracker.ClonedMaterials;

		//Decrement the texture counter...
		
		rcVehicleShaderConfig shaderConfig = zVehicleGO.GetComponentInChildren<rcVehicleShaderConfig>();
		if (shaderConfig)
		{
			ReleaseTexture(shaderConfig.TexPattern);
			for (int index = 0; index < shaderConfig.m_AvailableDecalTextures.Count; index++)
			{
				ReleaseTexture(shaderConfig.m_AvailableDecalTextures[index]);
			}
		}
		
		//Cleanup trails...
		
		rcRtmTrail[] trails = zVehicleGO.GetComponentsInChildren<rcRtmTrail>();
		foreach (rcRtmTrail trail in trails)
		{
			trail.Cleanup();
		}
		
		//Destroy car...
		
		UnityEngine.Object.Destroy(zVehicleGO);
		
		//Destroy cloned materials non-main textures...
		
		foreach (Material mat in clonedMaterials)
		{
			// The vehicle root above is destroyed through an explicit UnityEngine.Object
			// qualifier, because an unqualified call with a GameObject would bind to this class's
			// own Destroy. A Material doesn't fit that overload, so this unqualified call reaches
			// Object.Destroy.
			Destroy(mat);
		}
		
		// Runs after the releases above, so textures whose count just reached zero are unloaded
		// now.
		FreeTextureMemory();
		
		m_VehicleCount--;
		
		// Example: after creating two vehicles and destroying one, the count is 1, so the full
		// unload waits for the second Destroy unless zForceFreeMem is set.
		if (m_VehicleCount == 0 || zForceFreeMem)
		{
			Resources.UnloadUnusedAssets();			
		}
	}
	
	//-----------------------------------------------
	
	
	private GameObject CreateCubeVehicle()
	{
		// Builds the same names the prefab path provides (Centre_<wheel> and Centre_<wheel>_Blur,
		// each with one child), so the wheel code in Create needs no special case.
		Transform ModelsGO      = new GameObject("CubeVehicle").transform;
		Transform ChassisGO     = new GameObject("Chassis").transform;
		for (int wheel = 0; wheel < 4; wheel++)
		{
			Transform wheelNormal = new GameObject("Centre_" + rcVehicleBase.WheelNames[wheel]).transform;
			Transform wheelBlurred = new GameObject("Centre_" + rcVehicleBase.WheelNames[wheel] + "_Blur").transform;
			for (int context = 0; context < 2; context++)
			{
				// A Unity cylinder is 2 high and 1 wide, so after the 90° roll and this scale each
				// tyre is 0.9 across and 0.3 wide along the axle.
				Transform tyre = GameObject.CreatePrimitive(PrimitiveType.Cylinder).transform;
				tyre.name = "mesh";
				tyre.localEulerAngles = new Vector3(0, 0, 90);
				tyre.localScale = new Vector3(0.9f, 0.15f, 0.9f);
				tyre.parent = (context == 0) ? wheelNormal : wheelBlurred;

				// Primitive colliders are removed at once so only the box colliders Create adds to
				// the root collide.
				DestroyImmediate(tyre.GetComponent<CapsuleCollider>());
			}
			
			wheelNormal.parent = ModelsGO;
			wheelNormal.localPosition = m_SharedWheelPosititons[wheel];
			wheelNormal.localRotation = Quaternion.identity;

			wheelBlurred.parent = ModelsGO;
			wheelBlurred.localPosition = m_SharedWheelPosititons[wheel];
			wheelBlurred.localRotation = Quaternion.identity;
		}
		
		//Chassis...
		
		Transform chassisMesh = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
		chassisMesh.name = "mesh";
		// The cube is 1.6 wide, 0.5 high and 3 long. Raised 0.4 below, its underside sits at 0.15
		// and its top at 0.65.
		chassisMesh.localScale = new Vector3(1.6f, 0.5f, 3f);
		chassisMesh.parent = ChassisGO;
		
		DestroyImmediate(chassisMesh.GetComponent<BoxCollider>());
		
		ChassisGO.parent = ModelsGO;
		ChassisGO.localPosition = new Vector3(0f, 0.4f, 0f);
		
		return ModelsGO.gameObject;
	}
	
	/// <summary>
	/// Adds the centre and wheel hierarchy Create expects to an instantiated very-low model and
	/// returns that same object. The wheel "mesh" nodes are empty GameObjects with no renderer, so
	/// these cars show no wheel geometry; the model's mesh is moved under a new Chassis node.
	/// </summary>
	private GameObject CreateELQVehicle( GameObject zELQGameObject )
	{
		Transform modelsGO      = zELQGameObject.transform;
		Transform chassisGO     = new GameObject("Chassis").transform;
		for (int wheel = 0; wheel < 4; wheel++)
		{
			Transform wheelNormal = new GameObject("Centre_" + rcVehicleBase.WheelNames[wheel]).transform;
			Transform wheelBlurred = new GameObject("Centre_" + rcVehicleBase.WheelNames[wheel] + "_Blur").transform;
			
			for (int context = 0; context < 2; context++)
			{
				GameObject wheelCapsule = new GameObject();

				wheelCapsule.name = "mesh";
				wheelCapsule.transform.localEulerAngles = new Vector3(0, 0, 90);
				wheelCapsule.transform.localScale = new Vector3(0.9f, 0.15f, 0.9f);
				wheelCapsule.transform.parent = (context == 0) ? wheelNormal : wheelBlurred;

				DestroyImmediate(wheelCapsule.GetComponent<CapsuleCollider>());
			}
			
			wheelNormal.parent = modelsGO;
			wheelNormal.localPosition = m_SharedWheelPosititons[wheel];
			wheelNormal.localRotation = Quaternion.identity;
			
			wheelBlurred.parent = modelsGO;
			wheelBlurred.localPosition = m_SharedWheelPosititons[wheel];
			wheelBlurred.localRotation = Quaternion.identity;
		}

		//Chassis...

		GameObject chassisMeshGO = zELQGameObject.GetComponentInChildren<MeshRenderer>().gameObject;
		// GetComponentInChildren runs after the wheel nodes are added, but those carry no
		// MeshRenderer, so it finds the model's own mesh.
		chassisMeshGO.name = "mesh";
		chassisMeshGO.transform.parent = chassisGO;
		
		chassisGO.parent = modelsGO;
		// Unlike the cube, the chassis keeps the model's own height.
		chassisGO.localPosition = new Vector3(0f, 0, 0f);
		
		return modelsGO.gameObject;
	}
	
	/// <summary>
	/// Linear search over tracked entries by texture reference: a new texture gets count 1 and a
	/// repeat adds one. Null or destroyed textures are ignored through Unity's bool conversion.
	/// </summary>
	private void TrackTexture(Texture2D zTex)
	{
		if (!zTex)
		{
			return;
		}
		
		int index = m_TexTracking.FindIndex(a => a.tex == zTex);
		
		if (index == -1)
		{
			m_TexTracking.Add(new TexTracker(zTex));
		}
		else
		{
			m_TexTracking[index].count++;
		}
	}
	
	/// <summary>
	/// Releasing a texture that was never tracked changes nothing. Removal waits for
	/// FreeTextureMemory.
	/// </summary>
	private void ReleaseTexture(Texture2D zTex)
	{
		if (!zTex)
		{
			return;
		}
		
		int index = m_TexTracking.FindIndex(a => a.tex == zTex);
		
		if (index != -1)
		{
			m_TexTracking[index].count--;
		}
	}
	
	/// <summary>
	/// Rebuilds the list, keeping only entries with a non-zero count; zero-count textures are
	/// unloaded with Resources.UnloadAsset and dropped. Example: counts 0, 2 and 1 unload the first
	/// texture and keep two entries.
	/// </summary>
	private void FreeTextureMemory()
	{
		//We cant destroy these after they get used by a car - we might use the car again - so track its count - and then free unused memory on a second Create...
		
		List<TexTracker> livingTextures = new List<TexTracker>();
		
		foreach (TexTracker tracker in m_TexTracking)
		{
			if (tracker.count == 0)
			{
				if (tracker.tex != null)
				{
					Resources.UnloadAsset(tracker.tex);
				}
			}
			else
			{
				livingTextures.Add(tracker);
			}
		}
		
		m_TexTracking = livingTextures;
	}
	
	/// <summary>
	/// Shared by every vehicle this factory builds.
	/// </summary>
	private List<TexTracker> m_TexTracking = new List<TexTracker>();
	
	/// <summary>
	/// Loads the per-car particle prefab, which supplies the node layout, and the generic VFX
	/// config, then copies only the wanted events into the car. zDesc is passed by ref but only
	/// read.
	/// </summary>
	private void AddParticleSystems(GameObject zVehicleGO, ref CarDescription zDesc, List<rcVFXEvent.VFXEvent> zWantedEvents)
	{
		//Add the basic vfx config gameobject...

		GameObject prefab = Resources.Load(GetResourceFilename(zDesc.type, eResource.Particles, eLOD.NotUsed)) as GameObject;
		// Instantiate throws on a null prefab, so each car type used with particles needs a
		// VehicleVFX/<filename> prefab.
		GameObject particleSystemsGameObject  = Instantiate(prefab) as GameObject;
		particleSystemsGameObject.name = "Particle Systems GO";
		particleSystemsGameObject.transform.parent = zVehicleGO.transform;
		particleSystemsGameObject.transform.localPosition = Vector3.zero;
		particleSystemsGameObject.transform.localRotation = Quaternion.identity;
		
		//Load in our generic, always on particle systems...

		GameObject generictVFXPrefab = Resources.Load("VehicleVFX/GeneralVFXConfig") as GameObject;
		GameObject genericParticleSystemGO = Instantiate(generictVFXPrefab) as GameObject;
        rcVFXConfig generalVFXConfig = genericParticleSystemGO.GetComponent<rcVFXConfig>();

		rcVehicleParticlesConfig vehicleParticlesConfig = particleSystemsGameObject.GetComponent<rcVehicleParticlesConfig>();

		//Add the vehicle particle system manager script...

		rcVehicleParticleMgr particleMgr = particleSystemsGameObject.AddComponent<rcVehicleParticleMgr>();
		// Initialised here by hand, before any AddParticleSystem call on it.
		particleMgr.AwakeManual();

		// The list index doubles as the VFXNodeType and as the index into the car's m_NodeData, so
		// both must use the same order.
		List<rcVFXNode.VFXEventData[]> eventConfigList = generalVFXConfig.GetVFXEventList();
		for (int vfxEventIndex = 0; vfxEventIndex < eventConfigList.Count; vfxEventIndex++)
		{
			rcVFXNode.VFXEventData[] vfxEvents = eventConfigList[vfxEventIndex];
			foreach (rcVFXNode.VFXEventData eventData in vfxEvents)
			{
				// Events not in zWantedEvents are skipped; a null list skips them all.
				if (zWantedEvents != null && zWantedEvents.Contains(eventData.Event))
				{
		            rcVFXConfig.VFXNodeType vfxNodeType = (rcVFXConfig.VFXNodeType)vfxEventIndex;

                    GameObject particleSystemGO = Instantiate(eventData.VFXGameObject) as GameObject;
					ParticleSystem particleSystem = particleSystemGO.GetComponent<ParticleSystem>();
					// Objects without a ParticleSystem are still parented to the node but are not
					// registered with the manager.
					if ( particleSystem )
					{
						particleMgr.AddParticleSystem(vfxNodeType, eventData.Event, particleSystem);
					}

					// Setting parent keeps the world pose, so the prefab's local offset is saved
					// and then reapplied relative to the node.
					Vector3 pos = particleSystemGO.transform.localPosition;
					Quaternion rot = particleSystemGO.transform.localRotation;

					particleSystemGO.transform.parent = vehicleParticlesConfig.m_NodeData[vfxEventIndex].NodeTransform;
					particleSystemGO.transform.localPosition = pos;
					particleSystemGO.transform.localRotation = rot;
				}
			}
		}

		// Every registered system starts disabled.
		particleMgr.DisableAllParticles();
		// Only the generic config instance is destroyed; the particle objects cloned from its
		// entries are separate instances already under the car.
		DestroyImmediate( genericParticleSystemGO );
	}
	
	/// <summary>
	/// Adds a child BoxCollider object at the root's origin. The scaled box is 5.28 long with its
	/// centre 0.14 back, so it spans z -2.78 to 2.5 instead of -2 to 2.
	/// </summary>
	private BoxCollider AddBoxCollider(GameObject zVehicleGO, bool zCollisionProng, bool zDoScaledBox)
	{
		GameObject newObject = new GameObject("BoxCollider");
		newObject.transform.parent = zVehicleGO.transform;
		newObject.transform.localPosition = Vector3.zero;
		newObject.transform.localRotation = Quaternion.identity;

		BoxCollider boxCollider = newObject.AddComponent<BoxCollider>();
		if (!zDoScaledBox)
		{
			boxCollider.center = new Vector3 (0, 0.7f, 0);
			boxCollider.size = new Vector3 (2.0f, 0.9f, 4.0f);
		}
		else
		{
			boxCollider.center = new Vector3(0, 0.7f, -0.14f);
			boxCollider.size = new Vector3(2, 0.9f, 5.28f);
		}

		// The prong is a second, thin box on the same object, offset to +x and reaching forward
		// from z 1.6 to 2.8; only the main box is returned.
		if (zCollisionProng)
		{
			BoxCollider prongCollider = newObject.AddComponent<BoxCollider>();
			prongCollider.center = new Vector3(0.29f, 0.434f, 2.20f);
			prongCollider.size = new Vector3(0.2f, 0.2f, 1.2f);
		}

		return boxCollider;
	}
	
	//-----

	public static string GetResourceFilename(eCarType zType, eResource zResource, eLOD zLOD)
	{
		// Model paths choose a folder by LOD: High gives "BuiltPrefabs/", Low "BuiltPrefabsLQ/",
		// VeryLow "BuiltPrefabsELQ/" and NotUsed no folder. Tier5_2 at High gives
		// "BuiltPrefabs/Stock_Truck1". Particle paths are under "VehicleVFX/", and CarTexture is
		// the bare filename.
		int index = (int)zType;
		
		if (zResource == eResource.Model)
		{
			string path = string.Empty;
			
			if (zLOD == eLOD.High)
			{
				path = "BuiltPrefabs/";
			}
			else if (zLOD == eLOD.Low)
			{
				path = "BuiltPrefabsLQ/";
			}
			else if (zLOD == eLOD.VeryLow)
			{
				path = "BuiltPrefabsELQ/";
			}
			
			path += s_VehicleFilenames[index];
			
			return path;
		}
		else if (zResource == eResource.Particles)
		{
			return "VehicleVFX/" + s_VehicleFilenames[index];
		}
		else if (zResource == eResource.CarTexture)
		{
			return s_VehicleFilenames[index];
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Same result as the CarTexture path; types that share a filename give the same name.
	/// </summary>
	public static string GetResourceName(eCarType zType)
	{
		int index = (int)zType;
		return s_VehicleFilenames[index];
	}
	
	/// <summary>
	/// Only particle lookups are resolved, and anything else returns MAX. The search starts at
	/// index 4, so Tier0 is never returned and shared names give the first later match. For
	/// example, "Dorrotor_P1" gives Tier4_4 and "Stock_Truck1" gives Tier5_1.
	/// </summary>
	public static eCarType GetResourceCarType(string zResourceFilename, eResource zResource)
	{
		if (zResource == eResource.Particles)
		{
			for (int index = 4; index < s_VehicleFilenames.Length; index++)
			{
				if (s_VehicleFilenames[index] == zResourceFilename)
				{
					return (eCarType)index;
				}
			}
		}
		return eCarType.MAX;
	}
	
	/// <summary>
	/// Maps each Tier0 type to a fixed Tier4 type (0_1 to 4_2, 0_2 to 4_3, 0_3 to 4_1, 0_4 to 4_4).
	/// Any other type gives MAX, which callers have to check for.
	/// </summary>
	public static eCarType GetCarTypeForTutorialCar(eCarType zCarType)
	{
		if (zCarType == eCarType.Tier0_1)
		{
			return eCarType.Tier4_2;
		}
		if (zCarType == eCarType.Tier0_2)
		{
			return eCarType.Tier4_3;
		}
		if (zCarType == eCarType.Tier0_3)
		{
			return eCarType.Tier4_1;
		}
		if (zCarType == eCarType.Tier0_4)
		{
			return eCarType.Tier4_4;
		}
		
		return eCarType.MAX;
	}
	
	/// <summary>
	/// Case-sensitive comparisons against a fixed sponsor list. Single-decal sponsors map straight
	/// to one texture name, and unknown names come back unchanged. zDecalExclusions is only read
	/// for sponsors with two variants, where it must be non-null.
	/// </summary>
	public static string ConvertSponsorNameToDecalTextureName(string zSponsorName, List<string> zDecalExclusions)
	{
		           if (@"alpinestars"		  == zSponsorName)	{	return "alpinestars_1";
		} else if (@"autoglym"				  == zSponsorName)	{	return "autoglym_2";
		} else if (@"avoturbo"				  == zSponsorName)	{	return "avoturbo";
		} else if (@"bp"					  == zSponsorName)	{	return "bp";
		} else if (@"brembo"				  == zSponsorName)
		{
			// Two-variant pattern: excluding one variant yields the other. If both are excluded
			// the first check wins, and if neither is, getRandomSponsorChoice decides.
			if (zDecalExclusions.Contains("brembo"))
			{
				return "brembo_white";
			}
			if (zDecalExclusions.Contains("brembo_white"))
			{
				return "brembo";
			}
			return getRandomSponsorChoice( zSponsorName, "brembo_white", "brembo" );
		}
		else if (@"bridgestone"				  == zSponsorName)	{	return "bridgestone";
		} else if (@"castrol"				  == zSponsorName)	{	return "castrol";
		} else if (@"dread"					  == zSponsorName)	{	return "dread";
		} else if (@"ee"					  == zSponsorName)	{	return "ee";
		} else if (@"eibach"				  == zSponsorName)	{	return "eibach";
		} else if (@"freestyle"				  == zSponsorName)	{	return "freestyle";
		} else if (@"hella"					  == zSponsorName)
		{
			if (zDecalExclusions.Contains("HELLA_Blue"))
			{
				return "HELLA_white";
			}
			if (zDecalExclusions.Contains("HELLA_white"))
			{
				return "HELLA_Blue";
			}
			return getRandomSponsorChoice( zSponsorName, "HELLA_white", "HELLA_Blue" );
		}
		else if (@"jvc"						  == zSponsorName)	{	return "JVC";
		} else if (@"kappa"					  == zSponsorName)	{	return "kappa";
		} else if (@"momo"					  == zSponsorName)
		{
			if (zDecalExclusions.Contains("momo"))
			{
				return "momo_red_italy";
			}
			if (zDecalExclusions.Contains("momo_red_italy"))
			{
				return "momo";
			}
			return getRandomSponsorChoice( zSponsorName, "momo", "momo_red_italy" );
		}
		else if (@"oakley"					  == zSponsorName)
		{
			if (zDecalExclusions.Contains("oakley_black"))
			{
				return "oakley_white";
			}
			if (zDecalExclusions.Contains("oakley_white"))
			{
				return "oakley_black";
			}
			return getRandomSponsorChoice( zSponsorName, "oakley_white", "oakley_black" );
		}
		else if (@"piaa"					  == zSponsorName)	{	return "piaa";
		} else if (@"pioneer"				  == zSponsorName)
		{
			if (zDecalExclusions.Contains("pioneer_red"))
			{
				return "pioneer_white";
			}
			if (zDecalExclusions.Contains("pioneer_white"))
			{
				return "pioneer_red";
			}
			return getRandomSponsorChoice( zSponsorName, "pioneer_white", "pioneer_red" );
		}
		else if (@"rockoil"					  == zSponsorName)	{	return "rockoil";
		}
		
		return zSponsorName;
	}
	
	/// <summary>
	/// Reverse of ConvertSponsorNameToDecalTextureName: both variants of a two-decal sponsor map
	/// back to the same sponsor name. Unlike the forward mapping, an unknown name gives
	/// string.Empty rather than the input.
	/// </summary>
	public static string ConvertDecalTextureNameToSponsorName(string zDecalTextureName, List<string> zDecalExclusions)
	{
		           if (@"alpinestars_1"		  == zDecalTextureName)	{	return "alpinestars";
		} else if (@"autoglym_2"		  == zDecalTextureName)	{	return "autoglym";
		} else if (@"avoturbo"			  == zDecalTextureName)	{	return "avoturbo";
		} else if (@"bp"				  == zDecalTextureName)	{	return "bp";
		} else if (@"brembo_white"		  == zDecalTextureName || @"brembo" == zDecalTextureName)	{	return "brembo";
		} else if (@"bridgestone"		  == zDecalTextureName)	{	return "bridgestone";
		} else if (@"castrol"			  == zDecalTextureName)	{	return "castrol";
		} else if (@"dread"				  == zDecalTextureName)	{	return "dread";
		} else if (@"ee"				  == zDecalTextureName)	{	return "ee";
		} else if (@"eibach"			  == zDecalTextureName)	{	return "eibach";
		} else if (@"freestyle"			  == zDecalTextureName)	{	return "freestyle";
		} else if (@"HELLA_Blue"		  == zDecalTextureName || @"HELLA_white" == zDecalTextureName)	{	return "hella";
		} else if (@"JVC"				  == zDecalTextureName)	{	return "jvc";
		} else if (@"kappa"				  == zDecalTextureName)	{	return "kappa";
		} else if (@"momo_red_italy"	  == zDecalTextureName || @"momo" == zDecalTextureName)	{	return "momo";
		} else if (@"oakley_black"		  == zDecalTextureName || @"oakley_white" == zDecalTextureName)	{	return "oakley";
		} else if (@"piaa"				  == zDecalTextureName)	{	return "piaa";
		} else if (@"pioneer_red"		  == zDecalTextureName || @"pioneer_white" == zDecalTextureName)	{	return "pioneer";
		} else if (@"rockoil"			  == zDecalTextureName)	{	return "rockoil";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Returns zPossibleStrings[0], so the result is always the option the caller lists first.
	/// </summary>
	private static string getRandomSponsorChoice(string zOriginalString, params string[] zPossibleStrings)
	{
		return zPossibleStrings[ 0 ];
	}

	
	//-----

	private class VehConfigNames
	{
		/// <summary>
		/// Paint config asset names for one car type, in the order Resources.LoadAll returned them;
		/// the public paint methods use positions in this list as paint config indices.
		/// </summary>
		public List<string> names = new List<string>();

		int m_PaintIndex = 0;

		public int PaintIndex
		{
			get { return m_PaintIndex; }
		}

		public void PaintIndexCycle()
		{
			// Wraps back to 0: with 3 names, index 2 cycles to 0.
			m_PaintIndex = (++m_PaintIndex) % names.Count;
		}
	}

	/// <summary>
	/// Filled for every type by BuildListOfVehicleConfigs; types that share a filename get separate
	/// entries built from the same folder.
	/// </summary>
	private Dictionary<eCarType, VehConfigNames> m_PaintConfigsByVehicle = new Dictionary<eCarType, VehConfigNames>();

	/// <summary>
	/// Loads every TextAsset under VehiclePaintConfigs/&lt;filename&gt; for each type, records its
	/// name and unloads the asset at once, so only the names stay in memory. Calling it again
	/// replaces each type's list and resets its paint index.
	/// </summary>
	public void BuildListOfVehicleConfigs()
	{
		for (int carIndex = 0; carIndex < (int)eCarType.MAX; ++carIndex)
		{
			var vehicleConfigs = new VehConfigNames();
			string prefabName = s_VehicleFilenames[carIndex];
			string addr = "VehiclePaintConfigs/" + prefabName;

			eCarType carType = (eCarType)carIndex;

			bool isOversized = IsOversizedVehicle(carType);
			// Of the four oversized types, Tier5_4 and Tier6_4 keep only configs whose names
			// contain "_V2", while Tier5_3 and Tier6_3 keep only those without it; all other types
			// keep every config.
			bool isBigFreight = isOversized && (carType == eCarType.Tier5_4 || carType == eCarType.Tier6_4);

			var configs = Resources.LoadAll<TextAsset>(addr);
			foreach (var config in configs)
			{
				bool accept = true;

				if (isOversized)
				{
					if ((isBigFreight && !config.name.Contains("_V2")) ||
						(!isBigFreight && config.name.Contains("_V2")))
					{
						accept = false;
					}
				}

				if (accept)
				{
					vehicleConfigs.names.Add(config.name);
				}

				Resources.UnloadAsset(config);
			}

			m_PaintConfigsByVehicle[carType] = vehicleConfigs;
		}
	}

	public string GetPaintConfigName(int zIndex, eCarType zCarType)
	{
		// The dictionary indexer throws if the lists were never built. The index wraps, e.g.
		// zIndex 7 with 3 names returns names[1].
		VehConfigNames _cars = m_PaintConfigsByVehicle[zCarType];
		zIndex = zIndex % _cars.names.Count;
		return _cars.names[zIndex];
	}

	public int GetDefaultPaintConfigIndex(eCarType zCarType)
	{
		VehConfigNames _cars = m_PaintConfigsByVehicle[zCarType];
		// First name containing "Default" (case-sensitive); 0 when none does.
		int index = _cars.names.FindIndex(a => a.Contains("Default"));
		if (index == -1)
		{
			index = 0;
		}
		return index;
	}

	public int GetZalneRenPaintConfigIndex(eCarType zCarType)
	{
		VehConfigNames _cars = m_PaintConfigsByVehicle[zCarType];
		// Case-insensitive match on either substring; falls back to 0.
		int index = _cars.names.FindIndex(a => (a.ToLower().Contains("britcar") || a.ToLower().Contains("zalneren")));
		if (index == -1)
		{
			index = 0;
		}
		return index;
	}


	/// <summary>
	/// The player's paint job is avoided only when the opponent drives the same type; otherwise
	/// userPaintJob becomes -1, which Range never returns. With 3 configs and userPaintJob 1, draws
	/// repeat until 0 or 2 comes up. With one config or none the answer is 0.
	/// </summary>
	public int GetOpponentRandomPaintConfigIndex(eCarType zOpponentCarType, eCarType zUserCarType, int userPaintJob)
	{
		if (zOpponentCarType != zUserCarType)
		{
			userPaintJob = -1;
		}
		VehConfigNames _cars = m_PaintConfigsByVehicle[zOpponentCarType];
		if (_cars.names.Count <= 1)
		{
			return 0;
		}
		int index = -1;
		do
		{
			index = UnityEngine.Random.Range(0, _cars.names.Count);
		} while (index == userPaintJob);

		return index;
	}
	
	public int GetNumPaintJobs(eCarType zCarType)
	{
		VehConfigNames _cars = m_PaintConfigsByVehicle[zCarType];
		return _cars.names.Count;
	}

	/// <summary>
	/// Same lookup as GetResourceName.
	/// </summary>
	public static string GetCarFileName(eCarType carType)
	{
		return s_VehicleFilenames[(int)carType];
	}

	/// <summary>
	/// Tier5_3 and Tier5_4 share the Stock_Truck1 model and Tier6_3 and Tier6_4 share
	/// Stock_Car_Car. These four types get the longer collision box when allowed and the "_V2"
	/// paint filter.
	/// </summary>
	public static bool IsOversizedVehicle(eCarType zCarType)
	{
		switch (zCarType)
		{
			case eCarType.Tier5_3:
			case eCarType.Tier5_4:
			case eCarType.Tier6_3:
			case eCarType.Tier6_4:
						return true;
		}

		return false;
	}

	/// <summary>
	/// Created in Awake and null before that; every vehicle can share this one instance.
	/// </summary>
	public PhysicMaterial VehPhysicMaterial	{	get; private set;	}
	
	private int shadowLayer;
}
