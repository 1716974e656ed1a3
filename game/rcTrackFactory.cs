/*
 * Builds a track's scene objects from prefabs under Resources, hands them back in a TrackDesc, and
 * tears them down again. Create asks GetResourcePrefabFilename for up to five prefab paths per
 * track type and loads them all before it instantiates anything. It then either parents the
 * instances under one root object or, if any load fails, builds placeholder track, sector and
 * lighting objects. Per-track settings live in static tables indexed by the eTrackType value.
 * Awake fills a static shader map that SectorSurfaceShadowsFixup reads, so a factory must have
 * woken before that static method runs; Destroy removes the root and unloads assets nothing
 * references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcTrackFactory : MonoBehaviour {

    /// <summary>
    /// Selects which prefab GetResourcePrefabFilename builds a path for: Track and Backdrop apply
    /// to every type except Garage, Corner and Straight only to Garage, and Lighting to all.
    /// </summary>
    public enum eResource {
        Track   = 0,
        Backdrop,
        Lighting,
        Corner,
        Straight
    };

    /// <summary>
    /// The integer value of each type indexes s_TrackToLayout, s_TrackToFloorPlanePhysics,
    /// s_TrackToUseSurfaceShadows and s_TrackSteeringSensitivities, each holding 12 entries from
    /// England to NewMiddleEast, so adding or reordering a type means editing all four tables in
    /// the same order. ToString of the value also names the resource folder and prefabs, so
    /// renaming a member changes the paths Create loads. NUM_TRACK_TYPES is a count, and indexing a
    /// table with it is out of range.
    /// </summary>
    public enum eTrackType {
        England = 0,
        MiddleEast,
        Speedway,
        Test1ZalneRen,
        Test2,
        Test3,
        Test4,
        Test5,
        
        /// <summary>
        /// Garage is the only type loaded from Corner, Straight and Lighting prefabs with no Track
        /// or Backdrop, and its layout entry is NONE.
        /// </summary>
        Garage,   

        NewEngland,
        Harbour,
        NewMiddleEast,

        NUM_TRACK_TYPES
    };

    // These are in the order to the above enum
    public static rcTrackLayout.eLayout[] s_TrackToLayout = new rcTrackLayout.eLayout[] {
                                                                rcTrackLayout.eLayout.EnglandAndMiddleEast,
                                                                rcTrackLayout.eLayout.EnglandAndMiddleEast,
                                                                rcTrackLayout.eLayout.Speedway,
                                                                rcTrackLayout.eLayout.ZalneRen,
                                                                rcTrackLayout.eLayout.Test2,
                                                                rcTrackLayout.eLayout.Test3,
                                                                rcTrackLayout.eLayout.Test2,             //same as a test2 at the moment
                                                                rcTrackLayout.eLayout.Test3,             //same as a test3 at the moment
                                                                rcTrackLayout.eLayout.NONE,
                                                                rcTrackLayout.eLayout.NewEngland,
                                                                rcTrackLayout.eLayout.Harbour,
                                                                rcTrackLayout.eLayout.NewMiddleEast
                                                            };

    /// <summary>
    /// Indexed by (int)eTrackType like the other tables; only Speedway, Test2 and Test3 hold false.
    /// </summary>
    public static bool[] s_TrackToFloorPlanePhysics = {
                                                                true,    // England
                                                                true,    // MidEast
                                                                false,   // Speedway
                                                                true,    // ZalneRen
                                                                false,   // Test2
                                                                false,   // Test3
                                                                true,    // Test4
                                                                true,    // Test5
                                                                true,    // Garage
                                                                true,    // NewEngland
                                                                true,    // Harbour
                                                                true     // NewMiddleEast
                                                                };

    /// <summary>
    /// Read by SectorSurfaceShadowsFixup; only Speedway, Test2 and Test3 are true, so only those
    /// tracks get their materials' shaders swapped.
    /// </summary>
    public static bool[] s_TrackToUseSurfaceShadows = {
                                                        false,   // England
                                                        false,   // MidEast
                                                        true,    // Speedway
                                                        false,   // ZalneRen
                                                        true,    // Test2
                                                        true,    // Test3
                                                        false,   // Test4
                                                        false,   // Test5
                                                        false,   // Garage
                                                        false,   // NewEngland
                                                        false,   // Harbour
                                                        false    // NewMiddleEast
                                                        };
    
    // These make the cars more resposive on the very steep Zalneren track.
    public static float[] s_TrackSteeringSensitivities = {
                                                        0.5f,             // England
                                                        0.5f,             // MidEast
                                                        0.16f,            // Speedway
                                                        0.6f,             // ZalneRen
                                                        0.5f,             // Test2
                                                        0.5f,             // Test3
                                                        0.5f,             // Test4
                                                        0.5f,             // Test5
                                                        0.5f,             // Garage
                                                        0.5f,             // NewEngland
                                                        0.5f,             // Harbour
                                                        0.5f             // NewMiddleEast
                                                        };
    
    
    
    /// <summary>
    /// Result of Create: the root object plus whichever pieces were built for the type. Fields for
    /// pieces that were not built stay null, for example goBackdrop for Garage and goCorner for
    /// England.
    /// </summary>
    public class TrackDesc {
        public bool                         ok;
        public GameObject                   goRoot;
        public GameObject                   goTrack;
        public GameObject                   goBackdrop;
        public GameObject                   goCorner;
        public GameObject                   goStraight;
        public GameObject                   goLighting;
        /// <summary>
        /// Component on the track's SectorInfo child; null when no track object was made, as for
        /// Garage.
        /// </summary>
        public rcRtmSectorsInfo             sectorsInfo;
        public eTrackType                   type;
        public String                       name;
        /// <summary>
        /// Distinct material objects found on the corner renderers; empty on the Garage fallback
        /// path, null for types without corner prefabs.
        /// </summary>
        public List<Material>               cornerMats;
        public List <Material>              straightMats;
        public rcTrackLayout.eLayout        layout;

    };

    /// <summary>
    /// Maps a source shader to the shader SectorSurfaceShadowsFixup puts in its place; static, so
    /// every factory shares it and each Awake replaces it.
    /// </summary>
    private static Dictionary<Shader, Shader> s_shadowShaderMapping;
      
    private void Awake() {
        // Shader.Find returns null for an unknown name, and Dictionary.Add throws on a null or
        // repeated key, so both source shaders must exist and differ.
        s_shadowShaderMapping = new Dictionary<Shader, Shader>();
        s_shadowShaderMapping.Add(Shader.Find("RtmTrack/Dst/MTex"), Shader.Find("RtmTrack/Dst/MTexShadow"));
        s_shadowShaderMapping.Add(Shader.Find("RtmTrack/Dst/MTexTrackMulDetail"), Shader.Find("RtmTrack/Dst/MTexTrackMulDetailShadow"));
    }

    /// <summary>
    /// Every resource is loaded and checked before any instance is made, so a failed load leads to
    /// the placeholder branch before any prefab is instantiated.
    /// </summary>
    public TrackDesc Create(eTrackType zType) {
        TrackDesc desc = new TrackDesc();
        desc.type   = zType;
        desc.name   = desc.type.ToString();

        // The root is the parent of every piece built below, so destroying it in Destroy removes
        // the whole track.
        desc.goRoot = new GameObject("Track_" + desc.type.ToString());
        desc.ok     = true; 
        desc.layout = s_TrackToLayout[(int)desc.type];

        rcObjectMgr.SetDynamicGameObject(desc.goRoot);
        
        // LOAD PREFABS TO ACTIVATE RESOURCES
        // Check all prefabs first to make sure we can actually create the track.
        bool okToCreate                 = true;

        // Example for England: Track, Backdrop and Lighting resolve to
        // Tracks/England/Track_England, Tracks/England/Track_EnglandBackdrop and
        // Tracks/England/Track_EnglandLighting, while Corner and Straight come back empty and are
        // skipped.
        string  sTrackResourcePath      = GetResourcePrefabFilename(desc.type, eResource.Track);
        string  sBackdropResourcePath   = GetResourcePrefabFilename(desc.type, eResource.Backdrop);
        string  sLightingResourcePath   = GetResourcePrefabFilename(desc.type, eResource.Lighting);
        string  sCornerResourcePath     = GetResourcePrefabFilename(desc.type, eResource.Corner);
        string  sStraightResourcePath   = GetResourcePrefabFilename(desc.type, eResource.Straight);

        GameObject goTrackResource      = null;
        GameObject goBackdropResource   = null; 
        GameObject goLightingResource   = null; 
        GameObject goCornerResource     = null;
        GameObject goStraightResource   = null;

        // An empty path means the piece does not apply to this type and is not a failure; a
        // non-empty path that loads nothing clears okToCreate. The cast expects the asset at the
        // path to be a GameObject.
        if (sTrackResourcePath.Length != 0) {
            goTrackResource = (GameObject)Resources.Load(sTrackResourcePath);
            if (goTrackResource == null) {
                okToCreate = false;
            }
        }

        if (sBackdropResourcePath.Length != 0) { 
            goBackdropResource = (GameObject)Resources.Load(sBackdropResourcePath);
            if (goBackdropResource == null) {
                okToCreate = false;
            }
        }

        if (sLightingResourcePath.Length != 0) { 
            goLightingResource = (GameObject)Resources.Load(sLightingResourcePath);
            if (goLightingResource == null) {
                okToCreate = false;
            }
        }
        if (sCornerResourcePath.Length != 0) { 
            goCornerResource = (GameObject)Resources.Load(sCornerResourcePath);
            if (goCornerResource == null) {
                okToCreate = false;
            } 
        }

         if (sStraightResourcePath.Length != 0) { 
            goStraightResource = (GameObject)Resources.Load(sStraightResourcePath);
            if (goStraightResource == null) {
                okToCreate = false;
            } 
        }

        // .if any of the load fail we can't create the track

        // FALL BACK FOR DEFAULT LIGHTING
        if ( !okToCreate ) {
            // Only the types listed here get a bare track object with an empty SectorInfo, even
            // though nothing was loaded for them.
            bool isAsyncTrack = (desc.type == eTrackType.England) ||
                      (desc.type == eTrackType.MiddleEast) ||
                      (desc.type == eTrackType.Test1ZalneRen) ||
                      (desc.type == eTrackType.Test2) ||
                      (desc.type == eTrackType.Test3) ||
                      (desc.type == eTrackType.Test4) || 
                      (desc.type == eTrackType.Test5);
                
                
            // These tracks without lighting load ASYNC through this other mechanism so we need some of this.
            
            if (isAsyncTrack) {
                // Mirrors the hierarchy a track prefab would have, with SectorInfo as a direct
                // child of the track object.
                desc.goTrack                = new GameObject(desc.name);
                desc.goTrack.transform.parent = desc.goRoot.transform;

                GameObject goSectorInfo = new GameObject("SectorInfo");
                goSectorInfo.transform.parent = desc.goTrack.transform;
                desc.sectorsInfo = goSectorInfo.AddComponent<rcRtmSectorsInfo>();
                
                // BIG WARNING - IT LOOKS LIKE THIS CAN'T BE SET UP HERE FOR THESE TRACKS EITHER!!!
                desc.sectorsInfo.m_Centers = new Vector3[0];
                
                desc.sectorsInfo.Init();
            }
            
            

            // Placeholder lighting for every failed type: one directional light at a fixed angle,
            // plus a rcVehicleShaderSetter pointed at that light.
            desc.goLighting             = new GameObject(desc.name + "Lighting");   
            desc.goLighting.transform.parent = desc.goRoot.transform;

            GameObject goLight          = new GameObject("Directional light");
            goLight.transform.parent    = desc.goLighting.transform; 
            goLight.transform.eulerAngles = new Vector3(36.0f, -163.0f, -16.0f);
            Light light                 = goLight.AddComponent<Light>();
            light.type                  = LightType.Directional;

            // The GameObject constructor that takes component types adds rcVehicleShaderSetter at
            // creation, which is why GetComponent below finds it.
            GameObject goVehicleShaderSetter = new GameObject("VehicleShaderSetter", typeof(rcVehicleShaderSetter));
            goVehicleShaderSetter.transform.parent = desc.goLighting.transform;

            goVehicleShaderSetter.GetComponent<rcVehicleShaderSetter>().m_DirectionLight = light;

            // Garage gets empty corner and straight objects and empty material lists, so those
            // fields are non-null on this path.
            if (desc.type == eTrackType.Garage) {
                desc.goCorner               = new GameObject(desc.name + "Corner");
                desc.goCorner.transform.parent = desc.goRoot.transform;
                desc.cornerMats             = new List<Material>();

                desc.goStraight             = new GameObject(desc.name + "Straight");
                desc.goStraight.transform.parent = desc.goRoot.transform;
                desc.straightMats           = new List<Material>();
            }

            // For types outside the list above, such as Speedway or Harbour, goTrack and
            // sectorsInfo stay null.
            return desc;
        }

        // CREATE TRACK

        if (goTrackResource != null) {
            // Local position and rotation are reset so the piece sits exactly on the root; the
            // lighting instance below is only reparented, without this reset.
            desc.goTrack                    = (GameObject)Instantiate(goTrackResource);
            desc.goTrack.name               = desc.name;
            desc.goTrack.transform.parent   = desc.goRoot.transform;
            desc.goTrack.transform.localPosition    = Vector3.zero;
            desc.goTrack.transform.localRotation    = Quaternion.identity;
        }

        // CREATE BACKDROP
        if (goBackdropResource != null) {
            desc.goBackdrop                 = (GameObject)Instantiate(goBackdropResource);
            desc.goBackdrop.name            = desc.name + "Backdrop";
            desc.goBackdrop.transform.parent = desc.goRoot.transform;
            desc.goBackdrop.transform.localPosition = Vector3.zero;
            desc.goBackdrop.transform.localRotation = Quaternion.identity;
        }

        // CREATE LIGHTING   
        if (goLightingResource != null) {
            desc.goLighting                 = (GameObject)Instantiate(goLightingResource);
            desc.goLighting.name            = desc.name + "Lighting";
            desc.goLighting.transform.parent = desc.goRoot.transform;
        }

        // CREATE CORNER
        if (goCornerResource != null) {

            desc.goCorner                           = (GameObject)Instantiate(goCornerResource);
            desc.goCorner.name                      = desc.name + "Corner";
            desc.goCorner.transform.parent          = desc.goRoot.transform;
            desc.goCorner.transform.localPosition   = Vector3.zero;
            desc.goCorner.transform.localRotation   = Quaternion.identity;
            desc.cornerMats                         = new List<Material>();
            // Create list of unique materials for lights

            MeshRenderer[] rends = desc.goCorner.GetComponentsInChildren<MeshRenderer>();
            
            // The Exists check compares by reference, so a material object already in the list is
            // skipped and the list keeps distinct objects in the order first seen.
            foreach (MeshRenderer rend in rends) {
                Material[] mats = rend.materials;
                foreach (Material mat in mats) {
                    if (desc.cornerMats.Exists(delegate(Material a) {return a == mat;})) {
                        // Ignore
                    } else {
                        desc.cornerMats.Add(mat);
                    }
                }
            }
        }

        // CREATE STRAIGHT
        if (goStraightResource != null) {

            desc.goStraight                         = (GameObject)Instantiate(goStraightResource);
            desc.goStraight.name                    = desc.name + "Straight";
            desc.goStraight.transform.parent        = desc.goRoot.transform;
            desc.goStraight.transform.localPosition = Vector3.zero;
            desc.goStraight.transform.localRotation = Quaternion.identity;
            desc.straightMats                       = new List<Material>();
            // Create list of unique materials for lights

            MeshRenderer[] rends = desc.goStraight.GetComponentsInChildren<MeshRenderer>();
            // Same distinct-material gathering as for the corner, into straightMats.
            foreach (MeshRenderer rend in rends) {
                Material[] mats = rend.materials;
                foreach (Material mat in mats) {
                    if (desc.straightMats.Exists(delegate(Material a) {return a == mat;})) {
                        // Ignore
                    } else {
                        desc.straightMats.Add(mat);
                    }
                }
            }
        }

        // Runs only when a track prefab was instantiated, so Garage skips it. Transform.Find with
        // a plain name searches direct children only, so the prefab must carry a child named
        // SectorInfo directly under its root.
        if (desc.ok && desc.goTrack != null) {
            Transform tInfo     = desc.goTrack.transform.Find("SectorInfo");

            desc.sectorsInfo                = tInfo     != null ? tInfo.GetComponent<rcRtmSectorsInfo>()        : null;

            desc.sectorsInfo.Init();

            
        }

        return desc;
    }

    /// <summary>
    /// Walks every MeshRenderer under zParentGO, inactive ones included, and swaps each shared
    /// material's shader when the map built in Awake has an entry for it. Changing a shared
    /// material changes it for every renderer that uses it.
    /// </summary>
    public static void SectorSurfaceShadowsFixup(eTrackType zType, GameObject zParentGO) {
        if (s_TrackToUseSurfaceShadows[(int)zType]) {
            foreach (MeshRenderer rend in zParentGO.GetComponentsInChildren<MeshRenderer>(true)) {
                foreach (Material mat in rend.sharedMaterials) {
                    if (s_shadowShaderMapping.ContainsKey(mat.shader)) {
                        mat.shader = s_shadowShaderMapping[mat.shader];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a new material array per renderer in the same slot order. Matching slots get a new
    /// material on RtmTrack/Dst/MTex with the old one's properties copied, and other slots keep
    /// their material.
    /// </summary>
    void FixupSourceShaders(GameObject goTrack) {
        bool ok = true;
        if (ok) {
            // This code fixes up imported materials
            // that use the rtm diffuse shrader.
            // This is useful since the diffuse shader does not
            // handle multiple shadow cascades.
            //
            // Requirements:
            // .Rtm diffuse shader is mapped to
            // .a shader that handles multiple shadow
            // ..cascades (eg RtmTrack/Dst/MTex).
            //
            // NOT USED NOW - IMPORT CORRECTLY SET

            MeshRenderer[] rends = goTrack.GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer rend in rends) {
                List<Material> cMats = new List<Material>();

                foreach (Material mat in rend.sharedMaterials) {
                    if (mat.shader.name.Contains("RtmTrack/Diffuse")) {

                        Mesh mesh = rend.gameObject.GetComponent<MeshFilter>().sharedMesh;

                        Material cMat           = new Material(Shader.Find("RtmTrack/Dst/MTex")); 
                        cMat.CopyPropertiesFromMaterial(mat);
                        cMat.name               = "Fixup";
                        cMats.Add(cMat);
                    }
                    else {
                        cMats.Add(mat);
                    }
                }
                // A renderer with no materials keeps its original empty array.
                if (cMats.Count > 0) {
                    rend.sharedMaterials = cMats.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// This call resolves to Object.Destroy because the argument is a GameObject, not a TrackDesc,
    /// and removing the root takes every piece of the track with it.
    /// </summary>
    public void Destroy(TrackDesc zTrack) {
        Destroy(zTrack.goRoot);

        // Need to release assets of old track.
        Resources.UnloadUnusedAssets();
    }

    void OnApplicationQuit() {
    }

    /// <summary>
    /// Builds Tracks/&lt;type&gt;/Track_&lt;type&gt; plus a suffix for the resource. Example for
    /// Garage: Track and Backdrop give an empty string, Lighting gives
    /// Tracks/Garage/Track_GarageLighting and Corner gives Tracks/Garage/Track_GarageCorner. Corner
    /// and Straight give an empty string for every other type, and Create skips any piece whose
    /// path is empty.
    /// </summary>
    static string GetResourcePrefabFilename(eTrackType zTrack, eResource zResource) {
        string trackName = zTrack.ToString();
        string path = "Tracks/" + trackName + "/Track_" + trackName;
        if (zResource == eResource.Track && zTrack != eTrackType.Garage) {
            return path;
        }
        else if (zResource == eResource.Backdrop && zTrack != rcTrackFactory.eTrackType.Garage) {
            return path + "Backdrop";
        } else if (zResource == eResource.Lighting) {
            return path + "Lighting";
        } else if (zResource == eResource.Corner && zTrack == eTrackType.Garage) {
            return path + "Corner";
        } else if (zResource == eResource.Straight && zTrack == eTrackType.Garage) {
            return path + "Straight";
        }
        return string.Empty;
    }
}
