/*
 * Runs the game from one MonoBehaviour. Awake builds the input manager, the vehicle and track
 * factories and the common UI, and finds the mode objects placed in scene layers; Unity's update
 * callbacks then drive those modes. Modes sit in an array indexed by their enum, and a transition
 * hands control from currentMode to wantedMode over several frames, requested through
 * RunModeTransition and stepped by UpdateModeTransition. Tracks come from the track factory and
 * are then fixed up, their sectors are instantiated from Resources around a position, and their
 * configs and layout are loaded from additive scenes. The class also owns the game time scale,
 * pausing, a physics-settling phase, a queue of actions run each frame, a string-keyed store of
 * cross-mode data, and stamina regeneration measured in wall-clock time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public class rcGameController : MonoBehaviour
{
    #region public
    #region Properties

    public bool BuyCreditsButtonEnabled = true;
    public bool StaminaDisplayClickable = true;

    /// <summary>
    /// Reads currentMode directly, which stays null until the first transition completes, so this
    /// is only valid after that.
    /// </summary>
    public rcModeBase.Mode CurrentMode
    {
        get { return currentMode.ThisMode; }
    }


    public List<rcModeBase.Mode> ModeStack
    {
        get;
        private set;
    }


    public CommonScreenUI CommonScreenUI
    {
        get;
        private set;
    }

    public CommonMicroGameUI CommonMicroGameUI
    {
        get;
        private set;
    }

    /// <summary>
    /// The setter disables the previous camera before enabling the new one, so at most one camera
    /// assigned through this property is enabled at a time.
    /// </summary>
    public Camera GameCamera
    {
        get
        {
            return gameCamera;
        }

        set
        {
            if (gameCamera != null)
            {
                gameCamera.enabled = false;
            }

            gameCamera = value;
            gameCamera.enabled = true;
        }
    }

    public rcInputManager InputManager
    {
        get;
        private set;
    }

    public rcVehicleFactory VehicleFactory
    {
        get;
        private set;
    }

    public rcTrackFactory TrackFactory
    {
        get;
        private set;
    }

    /// <summary>
    /// True from the moment _TrackFixups stores a track until UnloadTrack clears it; CurTrackLayout
    /// and CurTrackType below both read m_CurTrack and need it set.
    /// </summary>
    public bool IsTrackLoaded
    {
        get
        {
            return m_CurTrack != null;
        }
    }

    public rcTrackLayout.eLayout CurTrackLayout
    {
        get
        {
            return m_CurTrack.layout;
        }
    }

    public rcTrackFactory.eTrackType CurTrackType
    {
        get
        {
            return m_CurTrack.type;
        }
    }

    /// <summary>
    /// Returns the layout found by SetTrackLayout, which is null until config loading finishes and
    /// again after DestroyOldTrackConfigs.
    /// </summary>
    public rcTrackLayout GetCurTrackLayoutLayer()
    {
        return m_TrackLayout;
    }

    public static bool EditorTweak_MicroGameShowHoldingScreen
    {
        get { return editorTweak_MicroGameShowHoldingScreen; }
    }

    public bool EditorTweak_MicroGameNoEndGame
    {
        get { return editorTweak_MicroGameNoEndGame; }
    }

    public bool EditorTweak_MicroGameTopDownCamera
    {
        get { return editorTweak_MicroGameEnableTopDownCamera; }
    }

    public bool EditorTweak_MicroGameUseGamepadForGyro
    {
        get { return editorTweak_MicroGameUseGamepadForGyro; }
    }

    public static bool EditorTweak_MicroGameVehiclesNoDrive
    {
        get { return editorTweak_MicroGameVehiclesNoDrive; }
    }

    public Light ShadowLight
    {
        get;
        private set;
    }

    public rcVehicleShaderSetter VehicleShaderSetter
    {
        get;
        private set;
    }

    public rcDynamicEnvMap VehicleDynamicEnvMap
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns the forward direction of the track's shadow light once one has been found, and
    /// otherwise a fixed unit vector.
    /// </summary>
    public Vector3 ShadowLightDir
    {
        get
        {
            Vector3 dir = new Vector3(-0.2293677f, -0.5926561f, -0.772107f);
            if (ShadowLight != null)
            {
                dir = ShadowLight.transform.forward;
            }
            return dir;
        }
    }

    public rcSkidmarks SkidMarks
    {
        get;
        private set;
    }

    public rcTrackFactory.TrackDesc TrackGarage
    {
        get
        {
            return m_GarageTrack;
        }
    }

    public rcModeBase CurrentActiveMode
    {
        get
        {
            return currentMode;
        }
    }

    /// <summary>
    /// Maps a mode type to the baked scene that holds its layers; every other type, Essential
    /// included, gets an empty string.
    /// </summary>
    private static string modeTypeToGameLevel(rcModeBase.ModeType zModeType)
    {
        switch (zModeType)
        {
            case rcModeBase.ModeType.PreRaceDay:
                return "TheGame_PreRaceDay_Baked";
            case rcModeBase.ModeType.PostRaceDay:
                return "TheGame_PostRaceDay_Baked";
            case rcModeBase.ModeType.Microgame:
                return "TheGame_RaceDay_Baked";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// MAX is the end-of-enum sentinel and returns null; any other mode indexes modes, whose slot
    /// stays null until findAndInitModeLayersForMode finds that mode's layer.
    /// </summary>
    public rcModeBase GetMode(rcModeBase.Mode zMode)
    {
        if (zMode == rcModeBase.Mode.MAX)
        {
            return null;
        }
        return modes[(int)zMode];
    }

    /// <summary>
    /// Coroutine that loads the scene for the mode's type additively and yields a frame before
    /// searching it for mode layers. It then yields again before calling StartManual on the modes
    /// it found, so each mode's awake, post-awake and reset work runs a frame before its start.
    /// Audio listeners are searched for last, because the new scene may add some.
    /// </summary>
    public IEnumerator AdditivelyLoadNewGamePart(rcModeBase.Mode zMode)
    {

        rcModeBase.ModeType modeType = rcModeBase.ModeToModeType(zMode);
        string levelToLoad = modeTypeToGameLevel(modeType);
        Application.LoadLevelAdditive(levelToLoad);
        yield return null;
        rcModeBase[] modesToStart = findAndInitModeLayersForMode(rcModeBase.ModeToModeType(zMode));
        yield return null;

        foreach (rcModeBase modeToStart in modesToStart)
        {
            modeToStart.StartManual();
        }

        rcObjectMgr.audioManager.FindListenersInScene(false);
    }

    /// <summary>
    /// For each mode of the requested type whose layer has not been found yet, looks up a
    /// GameObject named "Layer_" plus the mode's enum name and activates its "ModeContainer" child
    /// and that child's "Mode" object. It then runs AwakeManual, PostAwake and Reset and stores the
    /// mode at its ModeIndex. Layers found earlier are skipped, so a repeat call for the same type
    /// returns an empty array. A missing layer is skipped and looked up again on the next call. A
    /// found layer must contain both children, or the chained Find calls throw.
    /// </summary>
    private rcModeBase[] findAndInitModeLayersForMode(rcModeBase.ModeType zModeType)
    {
        List<rcModeBase> foundModes = new List<rcModeBase>();
        for (int i = 0; i < (int)rcModeBase.Mode.MAX; i++)
        {
            if (modeLayers[i] == null)
            {
                rcModeBase.Mode mode = (rcModeBase.Mode)i;
                rcModeBase.ModeType modeType = rcModeBase.ModeToModeType(mode);
                if (modeType == zModeType && modeType != rcModeBase.ModeType.DEPRECATED)
                {
                    modeLayers[i] = GameObject.Find("Layer_" + mode.ToString());
                    if (modeLayers[i] == null)
                    {
                        continue;
                    }

                    Transform container = modeLayers[i].transform.Find("ModeContainer");
                    container.gameObject.SetActive(true);
                    rcModeBase foundMode = container.Find("Mode").GetComponent<rcModeBase>();
                    foundMode.gameObject.SetActive(true);
                    foundMode.AwakeManual();
                    foundMode.PostAwake();
                    foundMode.Reset();
                    modes[foundMode.ModeIndex] = foundMode;
                    foundModes.Add(foundMode);
                }
            }
        }
        // Set whether or not any layer was found.
        loadedModedTypes[(int)zModeType] = true;
        return foundModes.ToArray();
    }

    /// <summary>
    /// The track comes from a debug override when one is forced; otherwise it comes from the active
    /// championship, except that championship ID 0 with region "USA" uses Harbour. SwitchTrack
    /// builds the track at once, while LoadTrackConfigs only starts a coroutine, so the layout and
    /// configs become available on later frames.
    /// </summary>
    public void LoadTrackForActiveChampionship()
    {
        rcTrackFactory.eTrackType trackType;
        if (PrivoLor.DebugSettings.forceUseSelectedTrack)
        {
            trackType = PrivoLor.DebugSettings.debugCurrentTrackType;
        }
        else
        {
            rtmChampionship champ = rtmGameData.Instance.ActiveChampionship;
            if (champ.ChampionshipID == 0 && rcObjectMgr.playerSettings.Region == "USA")
            {
                trackType = rcTrackFactory.eTrackType.Harbour;
            }
            else
            {
                trackType = champ.ChampionshipTrack;
            }
        }
        SwitchTrack(trackType);
        LoadTrackConfigs(trackType);
    }

    public bool IsModeTypeLoaded(rcModeBase.ModeType zModeType)
    {
        return loadedModedTypes[(int)zModeType];
    }
    #endregion

    #region Mono
    private void Awake()
    {
        rcObjectMgr.ForceCreate();
        // Gives 1/120 s (about 0.0083) or 1/60 s (about 0.0167) per physics step. maximumDeltaTime
        // is four steps (about 0.067 s at 60 Hz), which caps how much physics time one frame can
        // advance.
        Time.fixedDeltaTime = 1 / (rcQualityController.Target120hzPhysics ? 120.0f : 60.0f);
        Time.maximumDeltaTime = Time.fixedDeltaTime * 4;

        Time.timeScale = 1.0f;
        RenderSettings.skybox = null;

        // Maps the tweak linearly: 0 gives 0.5 and 1 gives 1.0.
        rcPlaceable_Vehicle.s_VehUpgradeMod = (editorTweak_MicroGameVehicleUpgradeValue * 0.5f) + 0.5f;

        // The input manager must exist and be awake before ConfigureInput registers buttons on it
        // near the end of Awake.
        InputManager = gameObject.AddComponent<rcInputManager>();
        InputManager.AwakeManual();
        InputManager.ShowInputRects = editorTweak_ShowInputRects;
        VehicleFactory = gameObject.AddComponent<rcVehicleFactory>();
        TrackFactory = gameObject.AddComponent<rcTrackFactory>();
        SkidMarks = GameObject.FindObjectOfType<rcSkidmarks>();

        ModeStack = new List<rcModeBase.Mode>();

        // The scene must contain "Layer_Screen_COMMON" with a "UIRoot" child, or these lookups
        // throw.
        Transform commonScreenRoot = GameObject.Find("Layer_Screen_COMMON").transform.Find("UIRoot");

        // Each widget's Update and each anchor's StartManual are run once here, ahead of Unity's
        // own callbacks, before CommonScreenUI is built from this root.
        UIWidget[] widgets = commonScreenRoot.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.Update();
        }
        UIAnchor[] anchors = commonScreenRoot.GetComponentsInChildren<UIAnchor>();
        foreach (UIAnchor anchor in anchors)
        {
            anchor.StartManual();
        }

        CommonScreenUI = new CommonScreenUI(commonScreenRoot);

        Transform commonMicroGameRoot = GameObject.Find("Layer_MicroGame_COMMON").transform.Find("UIRoot");
        CommonMicroGameUI = new CommonMicroGameUI(commonMicroGameRoot);
        CommonMicroGameUI.SetActive(false);

        // The tutorial controller gets the common screen before the essential modes are
        // initialised.
        rcTutorialController.Instance().SetupCommonScreen(CommonScreenUI);

        // The essential modes are awakened now but only started in Start, so all Awake work in the
        // scene has finished before any of them starts.
        essentialLayersToStart = findAndInitModeLayersForMode(rcModeBase.ModeType.Essential);

        CommonScreenUI.SetActive(false);

        // The scene's own root geometry joins trackGeometryRoots so ShowTrack can toggle it;
        // SwitchTrack later clears the list.
        GameObject geomRoot = GameObject.Find("Layer_Geometry/RootGeometry");
        if (geomRoot)
        {
            trackGeometryRoots.Add(geomRoot);
        }

        // When the quality setting turns this off, VehicleDynamicEnvMap stays null, and
        // _TrackFixups passes that null to the vehicle shader setter.
        if (rcQualityController.UseDynamicVehicleEnvMap)
        {
            GameObject go = new GameObject("DynamicVehicleEnvMap");
            VehicleDynamicEnvMap = go.AddComponent<rcDynamicEnvMap>();
            VehicleDynamicEnvMap.CreateRenderTargets(true, false);
            rcObjectMgr.SetDynamicGameObject(go);
        }

        ConfigureInput();

        // Seeds the real-time clock that Update uses to measure each frame's delta.
        lastTime = Time.realtimeSinceStartup;

        if (rcObjectMgr.playerSettings.firstPlay)
        {
            rcObjectMgr.playerSettings.firstPlay = false;
        }


        if (rcObjectMgr.playerSettings.loggedIntoFacebook)
        {
            rcObjectMgr.facebookManager.FacebookManager.StartLogin(false);
        }
    }

    private void loadPreRaceScreens()
    {
    }
    private void loadPostRaceScreens()
    {
    }
    private void loadMicrogameScreens()
    {
    }

    /// <summary>
    /// Starts the essential modes gathered in Awake and clears each entry and then the array, so
    /// each mode is started only once. After that it creates the achievement, leaderboard and
    /// notifications managers.
    /// </summary>
    private void Start()
    {
        if (essentialLayersToStart != null)
        {
            for (int i = 0; i < essentialLayersToStart.Length; i++)
            {
                essentialLayersToStart[i].StartManual();
                essentialLayersToStart[i] = null;
            }
        }
        essentialLayersToStart = null;

        rcObjectMgr.CreateAchievementManager();
        rcObjectMgr.CreateLeaderboardManager();
        rcObjectMgr.CreateNotificationsManager();
    }

    /// <summary>
    /// The garage track is kept apart from m_CurTrack, so SwitchTrack and UnloadTrack never touch
    /// it.
    /// </summary>
    public void LoadUnloadTrackGarage(bool zLoad)
    {
        if (zLoad)
        {
            m_GarageTrack = TrackFactory.Create(rcTrackFactory.eTrackType.Garage);
        }
        else
        {
            TrackFactory.Destroy(m_GarageTrack);
            m_GarageTrack = null;
        }
    }

    /// <summary>
    /// Removes the config layer of every microgame type and the current layout layer.
    /// DestroyImmediate is used so that a later GameObject.Find in SetTrackLayout cannot find the
    /// old objects, which Destroy would leave alive until the end of the frame. The layout name
    /// comes from the currently loaded track, so after SwitchTrack it targets the new track's
    /// layout, and with no track loaded CurTrackLayout throws.
    /// </summary>
    public void DestroyOldTrackConfigs()
    {
        for (int i = 0; i < (int)rcMicroGameConfigManager.MicroGameType.MAX; i++)
        {
            string configsLayer = string.Format("Layer_Configs_{0}", ((rcMicroGameConfigManager.MicroGameType)i).ToString());
            GameObject go = GameObject.Find(configsLayer);
            if (go != null)
            {
                DestroyImmediate(go);
            }
        }
        string layoutString = string.Format("Layer_TrackLayout_{0}", this.CurTrackLayout.ToString());
        GameObject layoutGo = GameObject.Find(layoutString);
        if (layoutGo != null)
        {
            DestroyImmediate(layoutGo);
        }
        m_TrackLayout = null;

    }

    /// <summary>
    /// Expects a scene object named "Layer_TrackLayout_" plus the layout name, with a "root" child
    /// carrying rcTrackLayout; a missing object makes these lookups throw.
    /// </summary>
    public void SetTrackLayout(rcTrackLayout.eLayout zLayout)
    {
        string layoutString = string.Format("Layer_TrackLayout_{0}", zLayout.ToString());

        GameObject layoutLayer = GameObject.Find(layoutString);
        GameObject root = layoutLayer.transform.Find("root").gameObject; 

        m_TrackLayout = root.GetComponent<rcTrackLayout>();
        m_TrackLayout.AwakeManual();
    }

    public void LoadTrackConfigs(rcTrackFactory.eTrackType zTrackType)
    {
        StartCoroutine(LoadTrackConfigsAsync(zTrackType));
    }

    /// <summary>
    /// The track enum indexes s_TrackToLayout to pick the layout, and the
    /// "Configs_&lt;layout&gt;_Baked" scene is loaded additively. The coroutine polls until loading
    /// is done and waits one more frame. Only then does it search for the layout layer and
    /// initialise the microgame config manager.
    /// </summary>
    private IEnumerator LoadTrackConfigsAsync(rcTrackFactory.eTrackType zTrackType)
    {
        rcTrackLayout.eLayout layout = rcTrackFactory.s_TrackToLayout[(int)zTrackType];

        string sceneName = string.Format("Configs_{0}_Baked", layout.ToString());
        AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneName);

        while (!async.isDone)
        {
            yield return 0;
        }
        yield return null;

        SetTrackLayout(layout);
        rcMicroGameConfigManager.Instance().Initialise();
    }

    /// <summary>
    /// Asking again for the track already loaded returns true at once and keeps its loaded sectors.
    /// Any other request clears the geometry roots, including the scene root added in Awake, and
    /// unloads the current track before the new one is created. On failure m_CurTrack stays null
    /// and false is returned.
    /// </summary>
    public bool SwitchTrack(rcTrackFactory.eTrackType zTrackType)
    {
        if ((m_CurTrack != null) && (m_CurTrack.type == zTrackType))
        {
            return true;
        }

        trackGeometryRoots.Clear();

        if (m_CurTrack != null)
        {
            UnloadTrack();
        }
        m_trackSectorParent = null;

        rcTrackFactory.TrackDesc track = TrackFactory.Create(zTrackType);

        if (track.ok)
        {
            _TrackFixups(track);
        }

        return track.ok;
    }

    /// <summary>
    /// Only forgets the sector entries, so the next CreateSectorsForPosition treats every sector as
    /// unloaded.
    /// </summary>
    public void UnloadTrack()
    {
        loadedSectors.Clear();
        TrackFactory.Destroy(m_CurTrack);
        m_hasLoadedTrackSectors = false;
        m_CurTrack = null;
    }

    /// <summary>
    /// Registers the track's root as the only geometry root and hides all of them until ShowTrack
    /// is called. It takes the shadow light and the vehicle shader setter from the track's lighting
    /// object, so both must exist beneath it. It also configures sector drawing and looks up, by
    /// track enum, whether wheels use the floor-plane raycast and whether surface shadows are on.
    /// </summary>
    void _TrackFixups(rcTrackFactory.TrackDesc track)
    {
        trackGeometryRoots.Add(track.goRoot);

        m_CurTrack = track;

        m_trackSectorParent = track.goTrack;

        ShadowLight = track.goLighting.GetComponentInChildren<Light>();
        ShadowLight.transform.forward = ShadowLightDir;
        VehicleShaderSetter = track.goLighting.GetComponentInChildren<rcVehicleShaderSetter>();
        VehicleShaderSetter.DynamicEnvMap = VehicleDynamicEnvMap;

        foreach (GameObject go in trackGeometryRoots)
        {
            go.SetActive(false);
        }

        m_TrackSectors = track.sectorsInfo;
        m_TrackSectors.SectorDrawAheadBehindCount = rcQualityController.SectorDrawAheadBehindCount;
        PrivoLor.Phys.Vehicle.rcWheel.s_useFloorPlaneRaycast = rcTrackFactory.s_TrackToFloorPlanePhysics[(int)track.type];

        rcObjectMgr.playerSettings.useSurfaceShadows = rcTrackFactory.s_TrackToUseSurfaceShadows[(int)track.type];
    }

    /// <summary>
    /// With full loading the whole sector set is loaded once, and later calls do nothing until
    /// UnloadTrack or DestroySectors reset the flag; with partial loading the set is recomputed
    /// from the position on every call. Loaded sectors missing from the new set are destroyed, and
    /// then only the missing ones are loaded. If the set comes back empty, every loaded sector is
    /// removed and the flag is still set.
    /// </summary>
    public void CreateSectorsForPosition(Vector3 zPosition)
    {
        int[] sectorsToLoad = null;

        if (!rcQualityController.DoPartialSectorLoad)
        {
            if (!m_hasLoadedTrackSectors)
            {
                sectorsToLoad = m_TrackSectors.GetAllSectorsToLoad();
            }
        }
        else
        {
            sectorsToLoad = m_TrackSectors.GetSectorsToLoadForPosition(zPosition);
        }

        if (sectorsToLoad != null)
        {
            // The indices are collected first because a Dictionary cannot be changed while its
            // keys are being enumerated.
            List<int> forUnloading = new List<int>();
            foreach (int loadedSectorIndex in loadedSectors.Keys)
            {
                bool unload = true;
                for (int j = 0; j < sectorsToLoad.Length; j++)
                {
                    int sectorIndex = sectorsToLoad[j];
                    if (sectorIndex == loadedSectorIndex)
                    {
                        unload = false;
                        break;
                    }
                }
                if (unload)
                {
                    forUnloading.Add(loadedSectorIndex);
                }
            }

            for (int j = 0; j < forUnloading.Count; j++)
            {
                DestroyImmediate(loadedSectors[forUnloading[j]]);
                loadedSectors.Remove(forUnloading[j]);
            }

            // Runs after the DestroyImmediate calls, so the assets of the removed sectors are no
            // longer referenced by them.
            Resources.UnloadUnusedAssets();

            string loadPath = "Tracks/" + this.CurTrackType.ToString() + "/Sectors/";
            for (int i = 0; i < sectorsToLoad.Length; i++)
            {
                int sectorIndex = sectorsToLoad[i];
                // Checked for each entry, so an index repeated in sectorsToLoad is still loaded
                // once.
                if (!loadedSectors.ContainsKey(sectorIndex))
                {
                    // Pads the index to two digits: 7 gives "Sector_07" and 12 gives "Sector_12",
                    // loaded from "Tracks/<track type>/Sectors/".
                    string sectorName = "Sector_" + (sectorIndex >= 10 ? sectorIndex.ToString() : ("0" + sectorIndex.ToString()));
                    UnityEngine.Object resource = Resources.Load(loadPath + sectorName);
                    GameObject go = (GameObject)Instantiate(resource);
                    go.name = sectorName;
                    // Sectors are created inactive under the track object; sector drawing is set
                    // up again by ReInit and then updated from the camera in LateUpdate.
                    go.SetActive(false);
                    rcTrackFactory.SectorSurfaceShadowsFixup(this.CurTrackType, go);
                    go.transform.parent = m_trackSectorParent.transform;
                    loadedSectors.Add(sectorIndex, go);
                }
            }

            m_TrackSectors.ReInit();
            m_hasLoadedTrackSectors = true;
        }

    }


    /// <summary>
    /// Deletes every child of the sector parent whose name contains "Sector_". Destroy is deferred,
    /// so these objects still exist until the end of the frame, and a reload started in the same
    /// frame overlaps with them.
    /// </summary>
    public void DestroySectors()
    {
        loadedSectors.Clear();
        foreach (Transform childTransform in m_trackSectorParent.transform)
        {
            if (childTransform.name.Contains("Sector_"))
            {
                Destroy(childTransform.gameObject);
            }
        }
        m_hasLoadedTrackSectors = false;
    }


    /// <summary>
    /// Registers nine debug buttons on keys '1' to '9': (i + 1) as a string gives "1" for i = 0 and
    /// "9" for i = 8. The array length is 9, so a two-digit string never occurs. The first button
    /// is also bound to the pad's Back button.
    /// </summary>
    private void ConfigureInput()
    {
        for (int i = 0; i < dbgButtonVehToggle.Length; i++)
        {
            rcInputManager.Button button = InputManager.RegButton();
            button.EnableKey((i + 1).ToString().ToCharArray()[0]);
            dbgButtonVehToggle[i] = button;
        }
        dbgButtonVehToggle[0].EnablePad(-1, rcInputManager.PadButtons.Back);

        //////////////////////////////////////////////////////////////////////////
        buttonNext = InputManager.RegButton();
        buttonNext.EnablePad(-1, rcInputManager.PadButtons.Start);
        buttonNext.EnableKey('t');

        // Contextual buttons for debug.

        buttonResetDebug = InputManager.RegButton();
        buttonResetDebug.EnablePad(-1, rcInputManager.PadButtons.TrgL);
        buttonResetDebug.EnableKey('r');

    }


    public void ShowTrack(bool zShow)
    {
        foreach (GameObject go in trackGeometryRoots)
        {
            go.SetActive(zShow);
        }
    }

    /// <summary>
    /// Both wipe coroutines run on currentMode, and a caller that yields on them waits until the
    /// mode's wipe finishes.
    /// </summary>
    public IEnumerator WipeItemsOffCurrentScreen()
    {
        yield return StartCoroutine(currentMode.OnScreenWipeOff());
    }

    public IEnumerator WipeItemsOnCurrentScreen()
    {
        yield return StartCoroutine(currentMode.OnScreenWipeOn());
    }

    public void SetTargetFrameRate(bool zForMicroGames)
    {
        bool zHigh = zForMicroGames ? rcQualityController.Target60fpsMicroGames : rcQualityController.Target60fpsFrontend;
        // High quality gives 60 fps with vSync every blank; otherwise 30 fps with vSync every
        // second blank, which is 30 Hz on a 60 Hz display.
        Application.targetFrameRate = zHigh ? 60 : 30;
        QualitySettings.vSyncCount = zHigh ? 1 : 2;
    }

    public void SetTargetPhysicsRate(bool zForMicroGames, rcModeBase.Mode zMode)
    {
        // 120 Hz physics was for an RtmGame microgame mode this build lacks, so it stays 60 Hz. Awake picks its rate from the
        // quality setting instead.
        bool zHigh = false;
        Time.fixedDeltaTime = 1 / (zHigh ? 120.0f : 60.0f);
    }

    public void SetTextureFilteringQuality(bool zForMicroGames)
    {
        bool zHigh = zForMicroGames ? rcQualityController.UseAnisotropicFilteringMicroGames : rcQualityController.UseAnisotropicFilteringFrontend;
        // ForceEnable applies anisotropic filtering to all textures, while Enable leaves it to
        // each texture's own setting.
        QualitySettings.anisotropicFiltering = zHigh ? AnisotropicFiltering.ForceEnable : AnisotropicFiltering.Enable;
    }

    /// <summary>
    /// The two shadow keywords are always set as a pair, so exactly one of them is globally
    /// enabled.
    /// </summary>
    public void SetShaders(bool zForMicroGames)
    {
        if (zForMicroGames)
        {
            Shader.EnableKeyword("SHADOWS_DYNAMIC");
            Shader.DisableKeyword("SHADOWS_PRECOMPUTED");
        }
        else
        {
            Shader.DisableKeyword("SHADOWS_DYNAMIC");
            Shader.EnableKeyword("SHADOWS_PRECOMPUTED");
        }
    }

    /// <summary>
    /// Saves the current step settings and switches to 0.0001 s physics steps, with
    /// maximumDeltaTime at 0. FixedUpdate counts zInterations calls down and ends the phase only
    /// when the count reaches exactly zero, so the count must be at least 1. With zAutoPause false
    /// the time scale is restored at the end from m_TimeScale, the last value set by
    /// SetGameTimeScale_Instant.
    /// </summary>
    public void StartPhysicsSettling(bool zAutoPause, int zInterations = 1)
    {
        physicsSettling = true;
        physicsSettlingAutoPause = zAutoPause;
        physicsSettlingCount = zInterations;
        physicsSettlingDebugCount = 0;

        preFixedDeltaTime = Time.fixedDeltaTime;
        preMaxiumDeltaTime = Time.maximumDeltaTime;

        Time.fixedDeltaTime = 0.0001f;
        Time.maximumDeltaTime = 0f;
    }

    void FixedUpdate()
    {
        if (physicsSettling)
        {
            physicsSettlingCount--;
            if (physicsSettlingCount == 0)
            {
                if (!physicsSettlingAutoPause)
                {
                    Time.timeScale = m_TimeScale;
                }

                // Calls currentMode without a null check, so settling must only start once a mode
                // is current.
                currentMode.PhysicsSettlingDone();

                Time.fixedDeltaTime = preFixedDeltaTime;
                Time.maximumDeltaTime = preMaxiumDeltaTime;
                physicsSettling = false;
            }
            physicsSettlingDebugCount++;
        }

        // During a transition both the outgoing and the incoming mode get the manual fixed update.
        // Every loaded mode then also gets FixedUpdateAlways, including those two.
        if (currentMode != null)
        {
            currentMode.FixedUpdateManual();
        }
        if (wantedMode != null)
        {
            wantedMode.FixedUpdateManual();
        }
        foreach (rcModeBase mode in modes)
        {
            if (mode)
            {
                mode.FixedUpdateAlways();
            }
        }
    }

    /// <summary>
    /// True only in the frame in which the delay timer drops below zero; each unpaused
    /// UpdateTimeScale resets it to false first.
    /// </summary>
    public bool TimeScaleTriggerAtDst
    {
        get { return m_TimeScale_Changed; }
    }
    public float DbgTimeScale_DelayTimer
    {
        get { return m_TimeScale_DelayTimer; }
    }

    /// <summary>
    /// The clamped real frame delta, stored before the pause zeroes it, so it keeps advancing while
    /// the game is paused.
    /// </summary>
    public static float TimeRealDT
    {
        get;
        private set;
    }
    public void SetGameTimeScale_Instant(float zTimeScale)
    {
        Time.timeScale = zTimeScale;
        m_TimeScale = zTimeScale;
    }
    /// <summary>
    /// Does not change m_TimeScale. For example, blending from 1 to 0.25 over 0.5 s gives, after
    /// 0.25 s, progress 0.5 and a scale of 0.625. Without blending, the scale jumps to the target
    /// once the timer passes zero. A delay of zero or less is never counted down, so the target is
    /// not applied.
    /// </summary>
    public void SetGameTimeScale_Target(float zTimeScale, float zDelayTime, bool zBlendOverTime)
    {
        m_TimeScale_Src = Time.timeScale;
        m_TimeScale_Dst = zTimeScale;
        m_TimeScale_BlendOverTime = zBlendOverTime;
        m_TimeScale_DelayTimer = zDelayTime;
        m_TimeScale_DelayTime = zDelayTime;
    }
    /// <summary>
    /// Returns early while paused, which keeps a pending blend's timer frozen until the game
    /// resumes.
    /// </summary>
    void UpdateTimeScale(float zRealDT)
    {
        if (m_IsPaused)
        {
            return;
        }

        m_TimeScale_Changed = false;

        if (m_TimeScale_DelayTimer > 0)
        {
            m_TimeScale_DelayTimer -= zRealDT;
            if (m_TimeScale_BlendOverTime)
            {
                float lProgress = Mathf.Clamp01(m_TimeScale_DelayTimer / m_TimeScale_DelayTime);
                Time.timeScale = Mathf.Lerp(m_TimeScale_Src, m_TimeScale_Dst, 1.0f - lProgress);
                if (m_TimeScale_DelayTimer < 0)
                {
                    m_TimeScale_Changed = true;
                }
            }
            else if (m_TimeScale_DelayTimer < 0)
            {
                Time.timeScale = m_TimeScale_Dst;
                m_TimeScale_Changed = true;
            }
        }
    }
    private bool m_IsPaused;
    public bool IsPaused
    {
        get { return m_IsPaused; }
    }

    /// <summary>
    /// Does nothing when already in the requested state. Pausing sets the scale to 0 at once, which
    /// also sets m_TimeScale. Resuming with zBlend blends from the current scale up to 1 over 0.5
    /// s; with zBlend false the time scale is not changed here.
    /// </summary>
    public void Pause(bool zPause, bool zBlend = true, AudioPauseStyle audioPauseStyle = AudioPauseStyle.Silence)
    {
        if (zPause == m_IsPaused)
        {
            return;
        }

        if (zPause)
        {
            SetGameTimeScale_Instant(0.0f);
            rcObjectMgr.audioManager.Pause(audioPauseStyle);
        }
        else
        {
            rcObjectMgr.audioManager.Resume();
            if (zBlend)
            {
                SetGameTimeScale_Target(1.0f, 0.5f, true);
            }
        }

        m_IsPaused = zPause;
    }

    void Update()
    {
        // The real delta comes from realtimeSinceStartup and is clamped so that a negative value
        // or one above 0.1 s becomes 0.1: a 0.25 s hitch counts as 0.1. Slow transitions then
        // scale it by 0.2, so 0.1 becomes 0.02.
        float lRealTime = Time.realtimeSinceStartup;
        float lRealDT = lRealTime - lastTime;
        float lRealMax = (0.1f);

        if ((lRealDT < 0.0f) || (lRealDT > lRealMax))
        {
            lRealDT = lRealMax;
        }
        lastTime = lRealTime;

        if (editorTweak_SlowScreenTransitions)
        {
            lRealDT *= 0.2f;
        }

        // Busy-waits until 1/20 s (0.05 s) has passed since this frame's time was read, which
        // holds the frame rate at or below 20 fps.
        if (editorTweak_EmulateBadFrameRate)
        {
            float fakeFps = 20.0f;
            float minFps = 1.0f / fakeFps;

            while ((Time.realtimeSinceStartup - lRealTime) < minFps)
            {
            }
        }

        TimeRealDT = lRealDT;

        if (m_IsPaused)
        {
            lRealDT = 0;
        }

        // While paused, the time scale logic, transitions, input, game data and modes below all
        // receive a real delta of zero.
        UpdateTimeScale(lRealDT);

        // With no current mode, a completed transition to the loading screen is requested;
        // UpdateModeTransition below carries it out in this same frame if that mode is loaded.
        if (currentMode == null)
        {
            RunModeTransition(rcModeBase.Mode.Screen_Loading, 1.0f, true);
        }

        UpdateModeTransition(lRealDT);

        InputManager.UpdateManual(lRealDT, lRealDT);
        rtmGameData.Instance.UpdateManual(lRealDT, lRealDT);

        // Escape becomes a Back click when the current mode has a back button, and a Right click
        // on the common screen otherwise. This only happens when no ad, popup, purchase window or
        // screen wipe is active. The Pause click is queued regardless of those conditions.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!rcObjectMgr.fuseManager.WaitingToShowAd
		        && !CommonScreenUI.PopupWindowActive
				&& !CommonScreenUI.IAP.isActive
                && !CommonScreenUI.ScreenWiper.AnimsInProgress
            )
            {
                if (currentMode.HasBackButton)
                {
                    CommonScreenUI.OnClicks.Add(rcRTMButton.eButton.Back);
                    currentMode.ScreenUI.OnClicks.Add(rcRTMButton.eButton.Back);
                }
                else
                {
                    CommonScreenUI.OnClicks.Add(rcRTMButton.eButton.Right);
                }
            }
            if (currentMode.HasPauseButton && Input.GetKeyDown(KeyCode.Escape))
            {
                currentMode.ScreenUI.OnClicks.Add(rcRTMButton.eButton.Pause);
            }
        }

        if (currentMode != null)
        {
            // Modes get the real delta and Unity's scaled delta, so code that must ignore the time
            // scale can use the first.
            currentMode.UpdateManual(lRealDT, Time.deltaTime);
        }
        if (wantedMode != null)
        {
            wantedMode.UpdateManual(lRealDT, Time.deltaTime);
        }

        for (int i = 0; i < modes.Length; i++)
        {
            rcModeBase mode = modes[i];
            if (mode)
            {
                mode.UpdateAlways(lRealDT);
            }
        }

        // Drains the queue fully, and because Count is checked on every pass, an action that
        // enqueues another action also has it run this frame.
        while (m_ActionsToExecuteOnMainThread.Count > 0)
        {
            m_ActionsToExecuteOnMainThread.Dequeue().Invoke();
        }

        frameCount++;

        //Stamina solution

        if (!currentMode.modeBlocksStaminaRegen)
        {
            float repairDelay = rtmGameData.Instance.GetCarRepairDelay();

            if (staminaLastRegen.AddSeconds(1) < DateTime.Now)
            {
                TimeSpan staminaEarned = DateTime.Now.Subtract(staminaLastRegen);
                double secondsEarned = staminaEarned.TotalSeconds;
                double regenSteps = secondsEarned / repairDelay;
                double regenIncrease = regenSteps *
                                       rtmGameData.Instance.GetServiceRegenerationRate();
                rtmGameData.Instance.user.currentCar.IncRepairState((float)regenIncrease);
                staminaLastRegen = DateTime.Now;
            }
        }
    }

    //works out how much time until the user has a workshop health level of zPercent
    public float TimeUntilStaminaFullWithPercent(float zPercent)
    {
        float timeTillFull = 0;
        float needed = rtmGameData.Instance.user.currentCar.RepairState - zPercent;

        if (needed < 0.0f)
        {
            float stepsTillFull = -needed / rtmGameData.Instance.GetServiceRegenerationRate();
            timeTillFull = stepsTillFull * rtmGameData.Instance.GetCarRepairDelay();
        }

        return timeTillFull;
    }

    void LateUpdate()
    {
        InputManager.LateUpdateManual();

        if (currentMode != null)
        {
            currentMode.PostUpdateManual();
        }
        if (wantedMode != null)
        {
            wantedMode.PostUpdateManual();
        }

        // Sector streaming follows the game camera, and only once a track's sectors are loaded.
        if (GameCamera && m_TrackSectors && m_hasLoadedTrackSectors)
        {
            m_TrackSectors.UpdateForPosition(GameCamera.transform.position);
        }
    }

    /// <summary>
    /// UpdateModeTransition resets the flag every frame, so this is true only between a
    /// RunModeTransition call and the next transition step in Update.
    /// </summary>
    public bool IsTransitionInProgress()
    {
        return modeTranisitionDo;
    }

    /// <summary>
    /// Only records the request; a transition moves forward only in frames in which this is called.
    /// Progress is clamped, so 1.4 becomes 1.
    /// </summary>
    public void RunModeTransition(rcModeBase.Mode zMode, float zProgress, bool zDone)
    {
        modeTranisitionDo = true;
        modeTransitionMode = zMode;
        modeTransitionProgress = Mathf.Clamp01(zProgress);
        modeTransitionDone = zDone;
    }

    /// <summary>
    /// A request made this frame steps the transition forward. If requests stop before it is done,
    /// the transition runs backward by the real delta each frame: from 0.25 with 0.1 s frames it
    /// goes 0.15, 0.05, -0.05, and is marked done on the third frame.
    /// </summary>
    private void UpdateModeTransition(float zDT)
    {
        if (modeTranisitionDo)
        {
            _ModeTransition(1, modeTransitionMode,
                       modeTransitionProgress, modeTransitionDone);
        }
        else if (modeTransitionProgress > 0 && !modeTransitionDone)
        {
            modeTransitionProgress -= zDT;
            if (modeTransitionProgress < 0)
            {
                modeTransitionDone = true;
            }
            _ModeTransition(-1, modeTransitionMode,
                       modeTransitionProgress, modeTransitionDone);
        }

		modeTranisitionDo = false;

        // Debug tally of fully active modes; the loop stops at the first empty slot, so modes
        // stored after a gap are not counted.
        dbgFullyActiveCount = 0;
        dbgFullyActive = rcModeBase.Mode.NONE;
        for (int i = 0; i < (int)rcModeBase.Mode.MAX; i++)
        {
            if (modes[i] == null)
            {
                break;
            }
            if (modes[i].FullyActive)
            {
                dbgFullyActiveCount++;
                dbgFullyActive = modes[i].ThisMode;
            }
        }

    }

    /// <summary>
    /// When no mode is pending, the mode for zMode becomes the wanted one and is reset, and
    /// wantedIsNew is true only on that call. While a wanted mode is pending, a different zMode
    /// does not replace it but is still passed to Transition. The current mode moves the opposite
    /// way with 1 - progress: forward progress 0.3 gives it -1 and 0.7, and with no current mode
    /// fromMode is MAX. On completion a forward transition makes the wanted mode current, while a
    /// backward one drops it and keeps the current mode.
    /// </summary>
    private void _ModeTransition(int zDirection,
                                rcModeBase.Mode zMode, float zProgress, bool zDone)
    {
        dbgDirection = zDirection;

        bool wantedIsNew = false;
        if (wantedMode == null)
        {
            wantedMode = modes[(int)zMode];
            if (wantedMode != null)
            {
                wantedMode.Reset();
                wantedIsNew = true;
            }
        }

        if (wantedMode)
        {
            rcModeBase.Mode fromMode = rcModeBase.Mode.MAX;

            if (currentMode != null)
            {
                fromMode = currentMode.ThisMode;
                int direction = zDirection == 1 ? -1 : 1;
                currentMode.Transition(direction, 1 - zProgress, wantedIsNew, zDone, zMode, fromMode);
            }

            wantedMode.Transition(zDirection, zProgress, wantedIsNew, zDone, zMode, fromMode);

            if (zDone)
            {
                if (zDirection == 1)
                {
                    currentMode = wantedMode;
                }
                wantedMode = null;
            }
        }
    }

    public void DebugLog(string zStr)
    {
    }
    public void DebugLogTrans(string zStr)
    {
    }

    /// <summary>
    /// Inserts the value or overwrites an existing one, so each key holds only the latest value.
    /// </summary>
    public void AddCrossData(string key, object value)
    {
        if (!dataBuffer.ContainsKey(key))
        {
            dataBuffer.Add(key, value);
        }
        else
        {
            dataBuffer[key] = value;
        }
    }

    /// <summary>
    /// Returns null both for a missing key and for a stored null, and the two cannot be told apart.
    /// </summary>
    public object GetCrossData(string key)
    {
        object ret = null;
        dataBuffer.TryGetValue(key, out ret);
        return ret;
    }

    public void ClearCrossData()
    {
        dataBuffer.Clear();
    }

    #region Debug Menu

    // Dialog
    public void DebugMenu_Show_Dialog()
    {
        rcObjectMgr.etceteraManager.ShowSystemMessage("Title", "Message", new string[] { "OK" });
    }

    //Keyboard
    public void DebugMenu_Show_Keyboard()
    {
        TouchScreenKeyboard.Open("Test");
    }

    public void DebugMenu_Show_Ad()
    {
        rcObjectMgr.fuseManager.ShowDebugAd();
    }

    public void DebugMenu_Show_Test_Zone()
    {
        rcObjectMgr.fuseManager.ShowTestZone();
    }

    public void DebugMenu_Show_Standard_Zone()
    {
        rcObjectMgr.fuseManager.ShowStandardAd(true);
    }

    public void DebugMenu_Toggle_Shadows()
    {
        rcQualityController.ShowVehicleShadowsInMicrogame = !rcQualityController.ShowVehicleShadowsInMicrogame;
    }

    public void DebugMenu_Reset_ZalneRen_Day_Plays()
    {
        rcObjectMgr.playerSettings.initialZalneRenGateEvents = 0;
        rcObjectMgr.playerSettings.numZalneRenFastestLapEventsRemaining = 0;
    }

    /// <summary>
    /// Championships 2 to 4 map to zero-based indices 1 to 3; each locked one unlocks every
    /// championship in its ChampsUnlocked list. Championships 1 and 15 are marked won without
    /// duplicates, every car of every championship is added to the garage, and the result is saved.
    /// </summary>
    public void DebugMenu_Buy_All_Cars()
    {
        for (int i = 2; i <= 4; i++)
        {
            if (!rcObjectMgr.playerSettings.IsChampionshipUnlocked(i))
            {
                rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i - 1, true); //GetChampionship is 0 based
                for (int j = 0; j < champ.ChampsUnlocked.Count; j++)
                {
                    rcObjectMgr.playerSettings.UnlockChampionship(champ.ChampsUnlocked[j]);
                }
            }
        }

        if (!rcObjectMgr.playerSettings.ChampionshipsWon.Contains(1))
        {
            rcObjectMgr.playerSettings.ChampionshipsWon.Add(1);
        }

        if (!rcObjectMgr.playerSettings.ChampionshipsWon.Contains(15))
        {
            rcObjectMgr.playerSettings.ChampionshipsWon.Add(15);
        }

        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS; ++i)
        {
            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, true);
            for (int j = 0; j < champ.ChampionshipCars.Count; j++)
            {
                rtmCar car = champ.ChampionshipCars[j];
                {
                    rtmGameData.Instance.user.AddCarToGarage(champ.ChampionshipCars[j], 0);
                }
            }
        }

        rcObjectMgr.playerSettings.DoFullRaceSaveData();
    }

    #endregion //Debug Menu
    #endregion

    #region private
    #region private: Variables

    private Camera gameCamera;

    /// <summary>
    /// Both arrays are indexed by the Mode enum and sized up to MAX; a slot stays null until its
    /// layer is found.
    /// </summary>
    private GameObject[] modeLayers = new GameObject[(int)rcModeBase.Mode.MAX];
    private rcModeBase[] modes = new rcModeBase[(int)rcModeBase.Mode.MAX];
    private rcModeBase currentMode;
    private rcModeBase wantedMode;
    private rcModeBase[] essentialLayersToStart;
    /// <summary>
    /// Indexed by ModeType; an entry is set once findAndInitModeLayersForMode has run for that
    /// type.
    /// </summary>
    private bool[] loadedModedTypes = new bool[(int)rcModeBase.ModeType.MAX];

    public rcInputManager.Button buttonNext;
    public rcInputManager.Button[] dbgButtonVehToggle = new rcInputManager.Button[9];

    public rcInputManager.Button buttonResetDebug;

    private rcTrackFactory.TrackDesc m_CurTrack;
    private rcTrackFactory.TrackDesc m_GarageTrack;

    private rcRtmSectorsInfo m_TrackSectors;
    private bool m_hasLoadedTrackSectors;
    /// <summary>
    /// Maps a sector index to its instantiated sector object; CreateSectorsForPosition keeps it in
    /// step with the scene.
    /// </summary>
    private Dictionary<int, GameObject> loadedSectors = new Dictionary<int, GameObject>();
    private rcTrackLayout m_TrackLayout;

    /// <summary>
    /// Drained completely near the end of each Update.
    /// </summary>
    public readonly Queue<Action> m_ActionsToExecuteOnMainThread = new Queue<Action>();

    /// <summary>
    /// The GameObjects that ShowTrack toggles, meaning the scene root from Awake or the current
    /// track's root.
    /// </summary>
    private List<GameObject> trackGeometryRoots = new List<GameObject>();

    private int frameCount;


    private float initialProgress;
    private float lastTime;

    private bool editorTweak_ShowInputRects;
    private bool editorTweak_SlowScreenTransitions;
    private bool editorTweak_EmulateBadFrameRate;
    private float editorTweak_MicroGameVehicleUpgradeValue;
    private static bool editorTweak_MicroGameShowHoldingScreen = false;
    private bool editorTweak_MicroGameNoEndGame;
    private bool editorTweak_MicroGameEnableTopDownCamera;
    private bool editorTweak_MicroGameUseGamepadForGyro;
    private static bool editorTweak_MicroGameVehiclesNoDrive;

    #region Debug

    public int dbgDirection;
    public int dbgFullyActiveCount;
    public rcModeBase.Mode dbgFullyActive;

    #endregion
    #endregion

    private GameObject m_trackSectorParent;

    /// <summary>
    /// Static, so it is shared by all instances and readable from other classes while settling
    /// runs.
    /// </summary>
    public static bool physicsSettling;
    private bool physicsSettlingAutoPause;
    private int physicsSettlingCount;
    private int physicsSettlingDebugCount;
    private float preFixedDeltaTime;
    private float preMaxiumDeltaTime;

    /// <summary>
    /// The last scale set by SetGameTimeScale_Instant, restored when physics settling ends without
    /// auto-pause.
    /// </summary>
    float m_TimeScale;
    float m_TimeScale_Src;
    float m_TimeScale_Dst;
    bool m_TimeScale_BlendOverTime;
    float m_TimeScale_DelayTime;
    float m_TimeScale_DelayTimer;
    bool m_TimeScale_Changed;

    /// <summary>
    /// The pending transition request that RunModeTransition writes and UpdateModeTransition
    /// consumes.
    /// </summary>
    bool modeTranisitionDo = false;
    rcModeBase.Mode modeTransitionMode;
    float modeTransitionProgress;
    bool modeTransitionDone;

    private Dictionary<string, object> dataBuffer = new Dictionary<string, object>();

    /// <summary>
    /// Reads and writes player settings directly, so the regeneration timestamp persists with them.
    /// </summary>
    private System.DateTime staminaLastRegen
    {
        get { return rcObjectMgr.playerSettings.userStaminaLastRegen; }
        set { rcObjectMgr.playerSettings.userStaminaLastRegen = value; }
    }
    #endregion
    #endregion
}
