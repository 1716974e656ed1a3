/*
 * Runs the game's audio. It loads and caches engine sound prefabs per car and quality setting,
 * keeps a single AudioListener active with a reverb zone on it, and fades the music and ambience
 * loops. Start fills every lookup table, swaps the scene's listeners for a fallback listener on
 * this object, and starts a coroutine that advances the loop fades each frame. Cameras register
 * through UpdataActiveListener during a frame, and LateUpdate then picks the first one registered.
 * PreCacheEngineAudio must run before LoadEngine is asked for an Unset type, because those types
 * return the cached instances instead of loading new ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcAudioManager : MonoBehaviour
{
    //use this for storing the engine types we can be using
    private Dictionary<string, EngineAudio> engineCarMap = new Dictionary<string, EngineAudio>();
    private Dictionary<EngineAudio, EngineAudio> enginePlayerCpuMap1 = new Dictionary<EngineAudio, EngineAudio>();
    private Dictionary<EngineAudio, EngineAudio> enginePlayerCpuMap2 = new Dictionary<EngineAudio, EngineAudio>();

    //set up level for reverb - reverb setting is singular
    private Dictionary<ReverbLevel, ReverbLevel> reverbCycle = new Dictionary<ReverbLevel, ReverbLevel>();
    private Dictionary<ReverbLevel, AudioReverbPreset> reverbPresets = new Dictionary<ReverbLevel, AudioReverbPreset>();
    /// <summary>
    /// Reverb level per micro game; a value with no entry makes SetReverbForGameMode throw.
    /// </summary>
    private Dictionary<rcRtmVehicleBase.eMicroGame, ReverbLevel> reverbForGameMode = new Dictionary<rcRtmVehicleBase.eMicroGame, ReverbLevel>();

    //at max sample rate (as of 5/2/14) in engine audio at high quality is 265 >> 4 = 265/16 kb/s per engine = 2kb/s * 5 (total max engines) => 10kb/s for car.
    //out of 500kb assigned by platform for audio out put.  Plugin appears to eat up 25% of platform, so only 375 left.
    //so 10/375 => 2.6% cpu usage per sfx.
    private Dictionary<AudioQuality, EngineQualitySettings> engineQualityPlayer = new Dictionary<AudioQuality, EngineQualitySettings>();
    private Dictionary<AudioQuality, EngineQualitySettings> engineQualityCPU= new Dictionary<AudioQuality, EngineQualitySettings>();

    /// <summary>
    /// Caps the fade step so a long frame cannot jump a fade. A 0.5 s hitch advances fades by only
    /// 0.05 s, which is a 0.05 volume change with a 1 s attack time.
    /// </summary>
    private const float maxFadeDeltaTime = 0.05f;

    public ZalneRenAudioSettings m_zalneRenAudioSettings;
    public SpeedwayAudioSettings m_speedwayAudioSettings;
    /// <summary>
    /// Supplies each engine type's Resources path and the order the debug next/previous methods
    /// step through.
    /// </summary>
    public rcEngineAudioMapping engineMapping;
    /// <summary>
    /// This class only ever sets it to true, in PlayCarouselTick, so another tick plays only after
    /// a caller clears it.
    /// </summary>
    public bool tickAudioPlaying = false;

    public EngineAudio DebugGetNextEngine(EngineAudio engineType)
    {
        return engineMapping.DebugGetNextEngine(engineType);            
    }

    public EngineAudio DebugGetPreviousEngine(EngineAudio engineType)
    {
        return engineMapping.DebugGetPreviousEngine(engineType);
    }
    /// <summary>
    /// Destroys the whole engine GameObject immediately rather than at the end of the frame.
    /// PreCacheEngine relies on this so that Resources.UnloadUnusedAssets, called right after, can
    /// free the old clips.
    /// </summary>
    public void DestroyEngine(rcCrossFadeEngineSFX engine)
    {
        if(engine != null)
        {
            DestroyImmediate(engine.gameObject);
        }        
    }

    //hack to precache engines for level transition.
    PreCachedEngine cachedPlayerEngine = null;
    PreCachedEngine cachedCpuEngine1 = null;
    PreCachedEngine cachedCpuEngine2 = null;

    
    /**
       Should only ever be 1 precached per engine,
     
     **/
    private class PreCachedEngine
    {
        public rcCrossFadeEngineSFX crossFadeEngine;
        public EngineAudio engineType = EngineAudio.UnsetPlayer;

        /// <summary>
        /// Pairs a loaded engine instance with the type it was loaded as, so PreCacheEngine can
        /// tell whether the slot can be reused.
        /// </summary>
        public PreCachedEngine(EngineAudio type, rcCrossFadeEngineSFX sfx)
        {
            engineType = type;
            crossFadeEngine = sfx;
        }
    }

    /// <summary>
    /// Unknown car names fall back to a fixed default type, and both CPU types come from the player
    /// type. If the same car is cached twice in a row, every slot matches its type and nothing is
    /// reloaded.
    /// </summary>
    public void PreCacheEngineAudio(string playersCarName)
    {
        EngineAudio playerType = EngineAudio.Maserati;        
        if(engineCarMap.ContainsKey(playersCarName))
        {
            playerType = engineCarMap[playersCarName];
        }        
        PreCacheEngine(ref cachedPlayerEngine, playerType, true);
        PreCacheEngine(ref cachedCpuEngine1, enginePlayerCpuMap1[playerType], false);
        PreCacheEngine(ref cachedCpuEngine2, enginePlayerCpuMap2[playerType], false);        
    }

    /// <summary>
    /// Takes a ref so it can replace the caller's slot field. A slot holding a different type has
    /// its audio released, its object destroyed and unused assets unloaded before the new engine
    /// loads. A new wrapper is created even when the instance is reused.
    /// </summary>
    private void PreCacheEngine(ref PreCachedEngine preCached, EngineAudio engineType, bool isPlayer)
    {        
        rcCrossFadeEngineSFX myCopy = null;
        if (preCached != null)
        {
            //we already have a preCached engine here, if the correct type? Go with that, else release audio, destroy and reload
            if (preCached.engineType == engineType) myCopy = preCached.crossFadeEngine;
            else
            {
                preCached.crossFadeEngine.ReleaseAudio();
                DestroyEngine(preCached.crossFadeEngine);
                Resources.UnloadUnusedAssets();
            }
        }

        if (myCopy == null) myCopy = LoadEngine(engineType, isPlayer);
        preCached = new PreCachedEngine(engineType, myCopy);
    }

    /// <summary>
    /// The two flags handed to rcCrossFadeEngineSFX.InitializeEngine.
    /// </summary>
    private class EngineQualitySettings
    {
        public bool highDef = true;
        public bool mixDownEngine = false;                
    
        public EngineQualitySettings(bool highDef_In, bool mixDownEngine_In)
        {
            highDef = highDef_In;
            mixDownEngine = mixDownEngine_In;
        }
    }

    /// <summary>
    /// The Unset types do not load anything: they hand back the instance held in the matching cache
    /// slot, reinitialized. That same object stays referenced by the cache. Other types pick a
    /// quality entry and load a fresh copy. At AudioQualitySD the player gets highDef true and
    /// mixDown false, and a CPU engine gets both false.
    /// </summary>
    public rcCrossFadeEngineSFX LoadEngine(EngineAudio engineType, bool isPlayer)
    {
        //VITAL that pre cached is destroyed and we don't just return the reference
        //if unset player load the specific one ONLY if it's already loaded, set the cached value as the returnedVariable, and clear it, then reinit.
        if(engineType == EngineAudio.UnsetPlayer || engineType == EngineAudio.UnsetCpu1 ||engineType == EngineAudio.UnsetCpu2)
        {
            rcCrossFadeEngineSFX returnedVal = null;
            switch(engineType)
            {
                case EngineAudio.UnsetPlayer:
                    if(cachedPlayerEngine != null) returnedVal = cachedPlayerEngine.crossFadeEngine;
                    break;
                case EngineAudio.UnsetCpu1:
                    if (cachedCpuEngine1 != null) returnedVal = cachedCpuEngine1.crossFadeEngine;
                    break;
                case EngineAudio.UnsetCpu2:
                    if (cachedCpuEngine2 != null) returnedVal = cachedCpuEngine2.crossFadeEngine;
                    break;
            }
            returnedVal.ReInitializeEngine();
            return returnedVal;
        }
        

        // The CPU entry is read first and replaced by the player entry when isPlayer is true; both
        // tables are filled in Start, so this must not run before Start.
        EngineQualitySettings myQuality = engineQualityCPU[rcQualityController.AudioQuality];
        if(isPlayer)  myQuality = engineQualityPlayer[rcQualityController.AudioQuality];
        return LoadEngineAtQuality(engineType, myQuality.highDef, myQuality.mixDownEngine);            
    }

    /// <summary>
    /// Loads the prefab at the mapped path, instantiates it and parents it under this manager with
    /// zero local offset and rotation. InitializeEngine is called last, after the engine is placed.
    /// </summary>
    public rcCrossFadeEngineSFX LoadEngineAtQuality(EngineAudio engineType, bool highDef, bool mixDownEngine)
    {        
        rcCrossFadeEngineSFX crossFade = null;
        GameObject engineObject = null;
        string filePath = engineMapping.GetFilePath(engineType);

        engineObject = Instantiate(Resources.Load(filePath)) as GameObject;        
        crossFade = engineObject.gameObject.GetComponent<rcCrossFadeEngineSFX>();
        crossFade.transform.parent = transform;
        crossFade.transform.localPosition = Vector3.zero;
        crossFade.transform.localRotation = Quaternion.identity;
        // Passes this manager's own GameObject, so the engine's world pose ends up equal to the
        // manager's.
        SetCarPosition(crossFade, gameObject);        
        crossFade.InitializeEngine(highDef, mixDownEngine);
        return crossFade;
    }

    /// <summary>
    /// Copies the world position and rotation of carPos, or of this manager when carPos is null.
    /// </summary>
    public void SetCarPosition(rcCrossFadeEngineSFX engine, GameObject carPos)
    {
        if (carPos != null)
        {
            engine.transform.position = carPos.transform.position;
            engine.transform.rotation = carPos.transform.rotation;
        }
        else
        {
            engine.transform.position = transform.position;
            engine.transform.rotation = transform.rotation;
        }
    }

    /// <summary>
    /// Only returns the next level, for example Medium gives High; the caller must pass it to
    /// SetReverbLevel for it to take effect.
    /// </summary>
    public ReverbLevel DebugCycleReverbLevel(ReverbLevel levelIn)
    {
        return reverbCycle[levelIn];
    }

    //need to prepopulate dictionaries, don't need reverb presence here
    void Start()
    {
        // On low quality the player engine loses highDef, while CPU engines at low quality also
        // mix down; at HD both tables use highDef.
        engineQualityPlayer[AudioQuality.AudioQualityLow] = new EngineQualitySettings(false, false);
        engineQualityPlayer[AudioQuality.AudioQualitySD] = new EngineQualitySettings(true, false);
        engineQualityPlayer[AudioQuality.AudioQualityHD] = new EngineQualitySettings(true, false);

        engineQualityCPU[AudioQuality.AudioQualityLow] = new EngineQualitySettings(false, true);
        engineQualityCPU[AudioQuality.AudioQualitySD] = new EngineQualitySettings(false, false);
        engineQualityCPU[AudioQuality.AudioQualityHD] = new EngineQualitySettings(true, false);

        reverbCycle[ReverbLevel.Reverb_Off] = ReverbLevel.Reverb_Low;
        reverbCycle[ReverbLevel.Reverb_Low] = ReverbLevel.Reverb_Medium;
        reverbCycle[ReverbLevel.Reverb_Medium] = ReverbLevel.Reverb_High;
        reverbCycle[ReverbLevel.Reverb_High] = ReverbLevel.Reverb_Off;

        reverbPresets[ReverbLevel.Reverb_Off] = AudioReverbPreset.Off;
        reverbPresets[ReverbLevel.Reverb_Low] = AudioReverbPreset.Room;
        reverbPresets[ReverbLevel.Reverb_Medium] = AudioReverbPreset.Alley;
        reverbPresets[ReverbLevel.Reverb_High] = AudioReverbPreset.Hangar;

        //letting designers decide per biome the level of reverb they want, and it doesn't have to match hangar
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.Default] = ReverbLevel.Reverb_Medium;
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.Block] = ReverbLevel.Reverb_Medium;
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.CornerOvertake] = ReverbLevel.Reverb_Low;
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.PileUpAvoid] = ReverbLevel.Reverb_Medium;
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.PitStopFuel] = ReverbLevel.Reverb_High;
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.PitStopTyres] = ReverbLevel.Reverb_High;
        reverbForGameMode[rcRtmVehicleBase.eMicroGame.SlipStream] = ReverbLevel.Reverb_Medium;
            
        // Called with the default true, so a fallback AudioListener is added to this object and
        // made active.
        FindListenersInScene();

        //for looking up engines in ini files
        InitialiseEngineCarMap();

        //engine router sound call in the scene after car intro anim.
        StartCoroutine(AudioUpdateTick());        
    }

    /// <summary>
    /// Several car names share one engine type.
    /// </summary>
    void InitialiseEngineCarMap()
    {
        engineCarMap["BMW_125i_M_BTCC_2014"] = EngineAudio.MR2;
        engineCarMap["Mercedes_A_Class_BTCC_2014"] = EngineAudio.TVR;
        engineCarMap["VW_Golf_GTI_24"] = EngineAudio.TVR;
        engineCarMap["Renault_Megane_RSTrophy2"] = EngineAudio.MR2;
        engineCarMap["BMW_320"] = EngineAudio.Focus;
        engineCarMap["Ford_Focus_ST"] = EngineAudio.Focus;
        engineCarMap["Subaru_BRZ_AVO_Turboworld"] = EngineAudio.Subaru;
        engineCarMap["Ford_Mustang_Boss_302"] = EngineAudio.MR2;
        engineCarMap["BMW_M3_GT2"] = EngineAudio.Skyline;
        engineCarMap["Mercedes_CLA45_AMG_Race"] = EngineAudio.CorvetteC6;
        engineCarMap["Lotus_Exige"] = EngineAudio.AudiR8;
        engineCarMap["Chevrolet_Camaro_Z28_2014"] = EngineAudio.CorvetteC6;
        engineCarMap["Ford_Mustang_GT_2015"] = EngineAudio.Mustang;
        engineCarMap["Mercedes_SLS_AMG_GT3"] = EngineAudio.Monaro;
        engineCarMap["BMW_Z4_GT3"] = EngineAudio.Subaru;
        engineCarMap["Lotus_Evora_GT3"] = EngineAudio.AudiR8;
        engineCarMap["Dorrotor_MP4-12C_GT3"] = EngineAudio.Vantage;
        engineCarMap["Chevrolet_Corvette_C7R_2015"] = EngineAudio.CorvetteC6;
        engineCarMap["Dorrotor_650S_GT3_2015"] = EngineAudio.Vantage;
        engineCarMap["Ford_GT_GT3"] = EngineAudio.CorvetteOP;
        engineCarMap["Honda_HSV_010_GT"] = EngineAudio.AudiR8;
        engineCarMap["Mazda_Furai"] = EngineAudio.Vantage;
        engineCarMap["Dorrotor_P1"] = EngineAudio.Ferrari;
        engineCarMap["Hennessy_Venom_GT"] = EngineAudio.CorvetteC6;
        engineCarMap["Bugatti_VeyronSuperSport"] = EngineAudio.Maserati;
        engineCarMap["Stock_Truck1"] = EngineAudio.GtMustang;
        engineCarMap["Stock_Car_Car"] = EngineAudio.CorvetteStingray;
        engineCarMap["Stock_Car_Car_V2"] = EngineAudio.CorvetteStingray;
        engineCarMap["Chevy_Camaro_z28_1967"] = EngineAudio.CorvetteC6;
        engineCarMap["BMW_CSL_1975"] = EngineAudio.Skyline;
        engineCarMap["Ford_Escort_Mexico_Mk1"] = EngineAudio.Focus;
        engineCarMap["Ford_Mustang_1967"] = EngineAudio.Mustang;

        // Every type that engineCarMap or the fallback default can produce has an entry in both
        // maps, so the lookups in PreCacheEngineAudio succeed. A car newly mapped to a type
        // without entries would throw there. In each pair the two CPU types differ from each other
        // and from the player type.
        enginePlayerCpuMap1[EngineAudio.AudiR8] = EngineAudio.Mustang;
        enginePlayerCpuMap2[EngineAudio.AudiR8] = EngineAudio.CorvetteC6;
        enginePlayerCpuMap1[EngineAudio.CorvetteC6] = EngineAudio.Focus;
        enginePlayerCpuMap2[EngineAudio.CorvetteC6] = EngineAudio.AudiR8;
        enginePlayerCpuMap1[EngineAudio.CorvetteOP] = EngineAudio.Focus;
        enginePlayerCpuMap2[EngineAudio.CorvetteOP] = EngineAudio.MR2;
        enginePlayerCpuMap1[EngineAudio.Ferrari] = EngineAudio.MR2;
        enginePlayerCpuMap2[EngineAudio.Ferrari] = EngineAudio.Skyline;
        enginePlayerCpuMap1[EngineAudio.Focus] = EngineAudio.Mustang;
        enginePlayerCpuMap2[EngineAudio.Focus] = EngineAudio.CorvetteOP;
        enginePlayerCpuMap1[EngineAudio.Maserati] = EngineAudio.MR2;
        enginePlayerCpuMap2[EngineAudio.Maserati] = EngineAudio.Ferrari;
        enginePlayerCpuMap1[EngineAudio.Monaro] = EngineAudio.CorvetteC6;
        enginePlayerCpuMap2[EngineAudio.Monaro] = EngineAudio.AudiR8;
        enginePlayerCpuMap1[EngineAudio.MR2] = EngineAudio.Focus;
        enginePlayerCpuMap2[EngineAudio.MR2] = EngineAudio.Mustang;
        enginePlayerCpuMap1[EngineAudio.Mustang] = EngineAudio.Skyline;
        enginePlayerCpuMap2[EngineAudio.Mustang] = EngineAudio.Subaru;
        enginePlayerCpuMap1[EngineAudio.Skyline] = EngineAudio.Mustang;
        enginePlayerCpuMap2[EngineAudio.Skyline] = EngineAudio.TVR;
        enginePlayerCpuMap1[EngineAudio.Subaru] = EngineAudio.Skyline;
        enginePlayerCpuMap2[EngineAudio.Subaru] = EngineAudio.AudiR8;
        enginePlayerCpuMap1[EngineAudio.TVR] = EngineAudio.MR2;
        enginePlayerCpuMap2[EngineAudio.TVR] = EngineAudio.Mustang;
        enginePlayerCpuMap1[EngineAudio.Vantage] = EngineAudio.Ferrari;
        enginePlayerCpuMap2[EngineAudio.Vantage] = EngineAudio.Maserati;
        enginePlayerCpuMap1[EngineAudio.CorvetteStingray] = EngineAudio.GtMustang;
        enginePlayerCpuMap2[EngineAudio.CorvetteStingray] = EngineAudio.R32;
        enginePlayerCpuMap1[EngineAudio.GtMustang] = EngineAudio.R32;
        enginePlayerCpuMap2[EngineAudio.GtMustang] = EngineAudio.CorvetteStingray;
        enginePlayerCpuMap1[EngineAudio.MonaroCharged] = EngineAudio.GtMustang;
        enginePlayerCpuMap2[EngineAudio.MonaroCharged] = EngineAudio.R32;
        enginePlayerCpuMap1[EngineAudio.R32] = EngineAudio.MonaroCharged;
        enginePlayerCpuMap2[EngineAudio.R32] = EngineAudio.GtMustang;
    }

    public void SetReverbForGameMode(rcRtmVehicleBase.eMicroGame gameMode)
    {
        SetReverbLevel(reverbForGameMode[gameMode]);
    }

    //Before rendering, not physics
    void LateUpdate()
    {
        UpdateListenersInScene();
    }

    //we use to update them every frame
    IEnumerator AudioUpdateTick()
    {
        while (true)
        {
            float dt = 0;
            if (sampledTime)
            {
                dt = Time.realtimeSinceStartup - lastTime;
            }
            lastTime = Time.realtimeSinceStartup;
            sampledTime = true;

            UpdateMusicAndAmbience(dt);
            
            yield return null;
        }
    }

    #region Listeners
    //call when new camera added
    bool sampledTime = false;
    float lastTime;
    AudioListener tempListener;
    AudioListener[] myListeners;
    AudioListener activeListener;
    AudioReverbZone reverbZone;
    /// <summary>
    /// The starting level; SetReverbLevel only reacts to a different value.
    /// </summary>
    ReverbLevel currentReverb = ReverbLevel.Reverb_Medium;

    /// <summary>
    /// FindObjectsOfTypeAll also returns listeners on inactive objects. Listeners on camera objects
    /// get an rcAudioListener and are disabled, and listeners on any other object except this one
    /// are destroyed. On the first call a new fallback listener is added here and becomes active.
    /// On later calls, if no listener is active, the AudioListener already on this object is
    /// reused.
    /// </summary>
    public void FindListenersInScene(bool zFirstTime = true)
    {
        //find all listeners in the scene other than me to turn off
        myListeners = (AudioListener[])Resources.FindObjectsOfTypeAll(typeof(AudioListener));

        foreach (AudioListener listener in myListeners)
        {            
            //if the camera is on, give rcAudioListener for priority calcs - else destroy, if it's myself (for we made a temp one, do not destroy)
            Camera camera = listener.gameObject.GetComponent<Camera>();
            if (camera != null)
            {
                //has camera, for now add rcAudioListener, but later on modify camera directly
                if (listener.gameObject.GetComponent<rcAudioListener>() == null)
                {
                    listener.gameObject.AddComponent<rcAudioListener>();
                }
                // Disabled so that only the listener this manager picks is enabled; Unity expects
                // a single enabled AudioListener.
                listener.enabled = false; //note this might be on already, adding just in case
            }
            else if (listener.gameObject != gameObject)
            {
                Object.DestroyObject(listener);                
            }
         }

        if (zFirstTime == true)
        {
            myListeners = new AudioListener[0];
            tempListener = gameObject.AddComponent<AudioListener>();
            activeListener = tempListener;
            activeListener.enabled = true;
        }
        else if (activeListener == null)
        {
            //on no, scrugggo... just pray
            tempListener = gameObject.GetComponent<AudioListener>();
            activeListener = tempListener;
            activeListener.enabled = true;
        }
    }

    /// <summary>
    /// Registrations for the current frame only. UpdateListenersInScene clears the list, so a
    /// camera must register every frame to stay active.
    /// </summary>
    List<AudioListener> activeListeners = new List<AudioListener>();
    public void UpdataActiveListener(AudioListener listener)
    {
        //add the listener, in update will priotise based on default and set accordingly.
        activeListeners.Add(listener);
    }

    /// <summary>
    /// Falls back to the world origin when no listener is active.
    /// </summary>
    public Vector3 GetActiveListenerPos()
    {
        if (activeListener != null)
        {
            return activeListener.gameObject.transform.position;
        }
        return Vector3.zero; //this is what the tempListener would anyway
      
    }

    /// <summary>
    /// Straight-line distance; with the listener at (0,0,0) and the target at (3,4,0) it returns 5.
    /// </summary>
    public float DistanceToListener(GameObject target)
    {
        return (GetActiveListenerPos() - target.transform.position).magnitude;
    }

    /// <summary>
    /// The first listener registered this frame wins. On a switch, the old listener's reverb zone
    /// and the listener itself are disabled before the new one is enabled, so two are never on at
    /// once. The new listener gets a reverb zone added if it lacks one, set to the current level.
    /// With no registrations, control returns to the fallback listener.
    /// </summary>
    private void UpdateListenersInScene()
    {
        if (activeListeners.Count > 0)
        {
            //just pick the first
            if (activeListener != activeListeners[0])
            {
                reverbZone = activeListener.gameObject.GetComponent<AudioReverbZone>();
                if (reverbZone != null)
                {
                    reverbZone.enabled = false;                    
                }

                activeListener.enabled = false;
                activeListener = activeListeners[0];

                reverbZone = activeListener.gameObject.GetComponent<AudioReverbZone>();
                if(reverbZone == null)
                {
                    reverbZone = activeListener.gameObject.AddComponent<AudioReverbZone>();
                }
                SetReverbZone();

                activeListener.enabled = true;    
            }                
        }
        else
        {
            //if not already set, set-me!            
            if (activeListener != tempListener)
            {
                activeListener.enabled = false;
                activeListener = tempListener;
                activeListener.enabled = true;
            }
        }

        activeListeners.Clear();
    }

    //reverb must be OFF at the menus, or things will be funky
    private void SetReverbZone()
    {
        if(reverbZone != null)
        {
            //changing switching on/off causes choppy audio.
            reverbZone.reverbPreset = reverbPresets[currentReverb];
            reverbZone.minDistance = 100;
            reverbZone.maxDistance = 200;
            reverbZone.enabled = true;
        }
    }

    /// <summary>
    /// A change updates only the zone on the current listener. Later listener switches pick up the
    /// new level through SetReverbZone.
    /// </summary>
    public void SetReverbLevel(ReverbLevel newLevel)
    {
        if(newLevel != currentReverb)
        {
            currentReverb = newLevel;
            SetReverbZone();
        }
    }

    #endregion

    #region music/ambience

    /// <summary>
    /// Serializable so the public field m_zalneRenAudioSettings can be edited in the Unity
    /// inspector; the same holds for SpeedwayAudioSettings below.
    /// </summary>
    [System.Serializable]
    public class ZalneRenAudioSettings
    {
        public float m_speedScaler = 60.0f; // speed of car * scaler to give target speed                
        public bool m_fakeCarSpeed = true; // most game modes - we fake the speed          
        public float m_fakeSpeedDetect = 0.2f; // if under this speed, we fake the zalneren speed                    
        public float m_fakeSpeedAdder = 0.03f;  // the speed adder to push speed to 1.0 on pull aways                
        public float m_fakeSpeedMinClamp = -0.03f;  // clamp the min accel to speed (such that it isn't too much)                
        public float m_fakeSpeedMaxClamp = 0.1f;  // clamp the max accel to speed (such that it isn't too much)                        
    }

    [System.Serializable]
    public class SpeedwayAudioSettings
    {
        public float m_initialSpeedScale = 0.8f; // initial value on reset for speedway games        
        public float m_cornerSlowDownTimeOut = 4.0f; // time out at which we disable slowing down music in corners likely to be banking                        
        public float m_fakeAccel = 0.04f;
        public float m_fakeDecel = -0.15f;
        public bool m_doCornerSlowDown = true; // set to false to disable all corner slow down checks
    }

    /// <summary>
    /// maintain a reference to an open loop, but will catch when the close fails, and close it then    
    /// </summary>
    private class LoopFadeControl
    {
        /// <summary>
        /// Playing moves to Stopping while the sound fades out, then to Stopped once the volume
        /// reaches 0 or when no sound instance exists.
        /// </summary>
        enum LoopState
        {
            Playing,
            Stopping,
            Stopped,
        };
        LoopState loopState = LoopState.Stopped;
        rcActionList actionList;
        float playTime;
        float currentVolume;
        float targetVolume;
        float volumeAttackTime;
        float volumeDecayTime;
        string eventName;
        
        /// <summary>
        /// The attack and decay times are the seconds a full 0 to 1 or 1 to 0 fade takes.
        /// </summary>
        public LoopFadeControl(float attackTime, float decayTime, string sfxName)
        {
            eventName = sfxName;
            volumeAttackTime = attackTime;
            volumeDecayTime = decayTime;
        }

        public bool IsStopped()
        {
            return loopState == LoopState.Stopped;
        }

        /// <summary>
        /// Also returns true when the loop is fully stopped.
        /// </summary>
        public bool IsStopping()
        {
            return loopState == LoopState.Stopping || IsStopped();
        }

        /// <summary>
        /// With no live sound, the event is fired fresh at volume 0 and fades in over the attack
        /// time. If it is fading out, it flips back to Playing and fades up from its current
        /// volume. If it is already playing, only the target returns to 1, which replaces any lower
        /// SetVolume target. If Fire returns nothing, the state still becomes Playing, and Update
        /// does nothing until Stop marks it Stopped.
        /// </summary>
        public void Start()
        {
            targetVolume = 1;
            if (actionList == null)
            {
                loopState = LoopState.Playing;
                currentVolume = 0f;
                playTime = 0;
                actionList = rcObjectMgr.eventMgr.Fire(eventName);
                if (actionList)
                {
                    actionList.volume = currentVolume;
                }
            }
            else if (loopState == LoopState.Stopping)
            {
                loopState = LoopState.Playing;
            }
        }

        /// <summary>
        /// Sets the target to 0 so Update fades the sound out and stops it.
        /// </summary>
        public void Stop()
        {
            targetVolume = 0;
            if (loopState == LoopState.Playing)
            {
                loopState = LoopState.Stopping;
            }
            if (actionList == null)
            {
                // The looping sound may be destroyed (eg: video game). Detect that here
                loopState = LoopState.Stopped;
            }
        }

        /// <summary>
        /// Ignored unless Playing, so a volume change cannot cancel a fade-out in progress.
        /// </summary>
        public void SetVolume(float volume)
        {
            if (loopState == LoopState.Playing)
            {
                targetVolume = volume;
            }
        }

        /// <summary>
        /// Moves the volume toward the target by at most dt/attackTime upward or dt/decayTime
        /// downward. With 1 s times and the 0.05 dt cap, a fade from 0 to 1 takes 20 ticks, and
        /// ducking from 1 to 0.3 takes 14. playTime advances even when no sound is playing.
        /// </summary>
        public void Update(float dt)
        {
            playTime += dt;
            if (actionList != null && targetVolume != currentVolume)
            {
                float delta = targetVolume - currentVolume;
                if (delta > 0)
                {
                    delta = Mathf.Min(delta, dt / volumeAttackTime);
                }
                else
                {
                    delta = Mathf.Max(delta, -dt / volumeDecayTime);
                }
                currentVolume = Mathf.Clamp01(currentVolume + delta);
                actionList.volume = currentVolume;
                // When a stopping loop reaches silence, the sound is stopped and dropped, so the
                // next Start fires the event again.
                if (loopState == LoopState.Stopping && currentVolume == 0)
                {
                    loopState = LoopState.Stopped;
                    actionList.Stop();
                    actionList = null;
                }
            }
        }

        public float PlayTime()
        {
            return playTime;
        }
    }

    /// <summary>
    /// Set by StartRaceAmbience and cleared by StopRaceAmbience; it lets the starting-grid case
    /// switch to the race loop.
    /// </summary>
    bool runRaceAmbienceMusic; // set to true if starting grid is intro game
    private LoopFadeControl hyperRealLoop = new LoopFadeControl(1, 1, "ID_EVENT_SFX_PILE_UP_LOOP");
    private LoopFadeControl musicLoop = new LoopFadeControl(1.0f, 1.0f, "ID_EVENT_SFX_MENU_MUSIC");
    private LoopFadeControl raceIntro = new LoopFadeControl(1.0f, 1.0f, "ID_EVENT_RACE_AMBIENCE_INTRO");
    private LoopFadeControl raceLoop = new LoopFadeControl(1.0f, 1.0f, "ID_EVENT_RACE_AMBIENCE_LOOP");
    /// <summary>
    /// 1 normally and 0.3 while ducked; pushed to the music loop on every tick.
    /// </summary>
    float musicPauseVolume = 1;
    /// <summary>
    /// The Time.time before which PlayCarouselTick stays silent.
    /// </summary>
    float tickTimer = 0;
    AudioPauseStyle lastPauseStyle = AudioPauseStyle.NotPaused;

    public void StartMenuMusic()
    {
        musicLoop.Start();
    }

    public void StopMenuMusic()
    {
        musicLoop.Stop();
    }

    /// <summary>
    /// The intro plays only while menu music is not fully stopped and the starting-grid game cannot
    /// run. Otherwise the race loop starts at once and the flag is set.
    /// </summary>
    public void StartRaceAmbience()
    {
        if (!musicLoop.IsStopped() && !rcMicroGame_StartingGrid.CanRunStartingGridGame)
        {
            raceIntro.Start();
        }
        else
        {
            // If we already playing the menu music, start the game immediately.
            runRaceAmbienceMusic = true;
            raceLoop.Start();
        }
    }

    public void StopRaceAmbience()
    {
        runRaceAmbienceMusic = false;
        raceIntro.Stop();
        raceLoop.Stop();
    }

    /// <summary>
    /// With music disabled, the volume target is set near zero instead of stopping the loop, so it
    /// stays Playing. During a HyperReal pause the race intro and loop are not updated, so their
    /// fades and play times freeze. Start is called on every tick while the switch condition holds;
    /// on a loop already Playing that only sets its target back to 1.
    /// </summary>
    private void UpdateMusicAndAmbience(float dt)
    {
        dt = Mathf.Min(dt, maxFadeDeltaTime);
        hyperRealLoop.Update(dt);
        musicLoop.Update(dt);
        if (rcObjectMgr.playerSettings.enableMusic)
        {
            musicLoop.SetVolume(musicPauseVolume);
        }
        else
        {
            musicLoop.SetVolume(0.00001f);
        }
        if (lastPauseStyle != AudioPauseStyle.HyperReal)
        {
            bool bStartRaceLoop = false;
            // Ducking audio because of win/lose dialog. Mix in the race music
            // after some time has elapsed.
            if (!rcMicroGame_StartingGrid.CanRunStartingGridGame)
            {
                // playTime counts clamped tick time. At 60 fps the 6 s mark is about 6 real
                // seconds, but at 10 fps each tick adds only 0.05, so it takes 12 real seconds.
                if (!raceIntro.IsStopping() && raceIntro.PlayTime() > 6)
                {
                    bStartRaceLoop = true;
                }
            }
            else if (runRaceAmbienceMusic)
            {
                bStartRaceLoop = true; // Menu music has finished - mix in the race music
            }

            if (bStartRaceLoop)
            {
                raceLoop.Start();
                raceIntro.Stop();
            }
            raceIntro.Update(dt);
            raceLoop.Update(dt);
        }
    }

    #endregion


    /// <summary>
    /// will return up/down 1 semitone from 0.0f (i.e. 1.0), 2 = 2 semitones (i.e. 2.0), etc..
    /// </summary>
    public static float GetFrequencyRatio(float semiTones)
    {
        return (float)System.Math.Pow(2, semiTones / 12f); // octaves                    
    }

    /// <summary>
    /// DuckVolume pauses everything except the Music and Ambience types, so those keep playing at
    /// 0.3. Every other style pauses all audio. HyperReal fires its intro and starts the pile-up
    /// loop after the pause, so neither is paused.
    /// </summary>
    public void Pause(AudioPauseStyle pauseStyle)
    {
        lastPauseStyle = pauseStyle;
        if (pauseStyle == AudioPauseStyle.DuckVolume)
        {
            rcObjectMgr.eventMgr.PauseAllPlayingAudioExcept(rcAction.AudioType.Music, rcAction.AudioType.Ambience);
        }
        else
        {
            rcObjectMgr.eventMgr.PauseAllPlayingAudio();
        }
        switch (pauseStyle)
        {
            case AudioPauseStyle.HyperReal:
                rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PILE_UP_INTRO");
                hyperRealLoop.Start();
                break;
            case AudioPauseStyle.DuckVolume:
                musicPauseVolume = 0.3f;
                raceIntro.SetVolume(0.30f);
                raceLoop.SetVolume(0.3f);
                break;
        }
    }

    /// <summary>
    /// Undoes whatever the recorded style changed, then resets the style to NotPaused. A second
    /// Resume only resumes audio again.
    /// </summary>
    public void Resume()
    {
        rcObjectMgr.eventMgr.ResumeAllPlayingAudio();
        switch (lastPauseStyle)
        {
            case AudioPauseStyle.HyperReal:
                rcObjectMgr.eventMgr.Fire("ID_EVENT_SFX_PILE_UP_OUTRO");
                hyperRealLoop.Stop();
                break;
            case AudioPauseStyle.DuckVolume:
                musicPauseVolume = 1;
                raceIntro.SetVolume(1f);
                raceLoop.SetVolume(1f);
                break;
        }
        lastPauseStyle = AudioPauseStyle.NotPaused;
    }


    /// <summary>
    /// Plays at most one tick per 0.1 s of scaled Time.time, and only while tickAudioPlaying is
    /// false.
    /// </summary>
    public void PlayCarouselTick()
    {
        if(tickAudioPlaying == false && tickTimer < Time.time)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CAROUSEL_TICK");
            tickTimer = Time.time + 0.1f;
            tickAudioPlaying = true;
        }
    }
}
