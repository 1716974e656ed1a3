/*
 * Decides device-dependent quality settings once and exposes them as static properties for the
 * rest of the game. Init reads the screen size, the OpenGL ES version, RAM and the maximum texture
 * size, then applies conservative defaults with extra cuts below 1024 MB. It then raises most
 * settings on devices that pass the capable-device test. Finally, it sets the RAM-based vehicle
 * limits and the global shader keywords. Init must run before consumers such as
 * rcMicroGameConfigManager read these values, because until then they hold their type defaults.
 */
using System;

using UnityEngine;

public class rcQualityController
{
    public rcQualityController()
    {
    }

    public static int CachedScreenWidth
    {
        get;
        private set;
    }

    public static int CachedScreenHeight
    {
        get;
        private set;
    }
    
    public static int RamInMB
    {
        get;
        private set;
    }
    
    public static bool Target60fpsFrontend
    {
        get;
        private set;
    }
    
    public static bool Target60fpsMicroGames
    {
        get;
        private set;
    }
    
    public static bool Target120hzPhysics
    {
        get;
        private set;
    }
    
    public static bool KeepTrackLoaded
    {
        get;
        private set;
    }
    
    public static bool UseHalfResTextures
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Reads Screen.width live rather than CachedScreenWidth, so it follows later resolution
    /// changes; for example, 1280 gives true and 1024 gives false.
    /// </summary>
    public static bool UseHDAssets
    {
        get { return Screen.width > 1024; }
    }
    
    public static bool UseAnisotropicFilteringFrontend
    {
        get;
        private set;
    }
    
    public static bool UseAnisotropicFilteringMicroGames
    {
        get;
        private set;
    }
    
    public static int AntiAliasingLevel
    {
        get;
        private set;
    }
    
    public static bool UseLowLODVehiclesInMicroGames
    {
        get;
        private set;
    }
    
    public static bool UseLowLODVehiclesInPitstop
    {
        get;
        private set;
    }

    public static bool UseLowQualityParticlesInFrontend
    {
        get;
        private set;
    }
    
    public static bool UseLowQualtiyInGameShaders
    {
        get;
        private set;
    }
    
    public static bool UseVignetteIngame
    {
        get;
        private set;
    }
    
    public static bool UseDynamicVehicleEnvMap
    {
        get;
        private set;
    }
    
    public static bool UpdateDynamicVehicleEnvMapContinuously
    {
        get;
        private set;
    }

    public static bool UseMicroGamePostProccessing
    {
        get;
        private set;
    }

    public static int SectorDrawAheadBehindCount
    {
        get;
        private set;
    }
    
    public static bool DoPartialSectorLoad
    {
        get;
        private set;
    }

    public static bool DoPartialSectorLoadUnloadAll
    {
        get;
        private set;
    }

    public static int SectorCreateAheadCount
    {
        get;
        private set;
    }
    
    public static bool UseCubeVehicles
    {
        get;
        private set;
    }
    
    public static bool UseDynamicSkidmarks
    {
        get;
        private set;
    }

    public static bool UseInGameParticles
    {
        get;
        private set;
    }

    public static AudioQuality AudioQuality
    {
        get;
        private set;
    }

    public static int MaxNumberCarTypesInMinigames
    {
        get;
        private set;
    }
    
    public static bool LoadOneCarInTierGarage
    {
        get;
        private set;
    }
    
    public static bool ShowVehicleShadowsInFrontEnd
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Unlike most settings here, this has a public setter, so other code can change it after Init.
    /// </summary>
    public static bool ShowVehicleShadowsInMicrogame
    {
        get;
        set;
    }
    
    public static bool ShowVehicleShadowsForHighPriorityFarCars
    {
        get;
        private set;
    }
    
    public static bool UseCheapWheels
    {
        get;
        private set;
    }
    
    public static bool MustUpgradeOS
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Caps how many player or near vehicles a micro-game config may contain before
    /// rcMicroGameConfigManager discards it.
    /// </summary>
    public static int MaxNumFullAIVehicles
    {
        get;
        private set;
    }

    public static rcPlaceable_Vehicle.eFarAwayLOD FarAwayLOD
    {
        get;
        private set;
    }
    
    public static bool UnloadAtlasesForMicroGames
    {
        get;
        private set;
    }
    
    public static bool IsMetalDevice
    {
        get;
        private set;
    }

    public static bool UseFullStartingGrid
    {
        get;
        set;
    }

    private static int m_OpenglMajorVersion;
    private static int m_OpenglMinorVersion;
    
    public static bool UseFixedSizeScaling()
    {
        return false;
    }
    
    public static void DEBUG_MENU_ToggleCubeCars()
    {
        UseCubeVehicles = !UseCubeVehicles;
    }
    
    /// <summary>
    /// Later assignments overwrite earlier ones, so the final value of each setting comes from the
    /// last block that sets it: defaults, then the capable-device overrides, then the RAM-only
    /// limits.
    /// </summary>
    public static void Init()
    {
        CachedScreenWidth = Screen.width;
        CachedScreenHeight = Screen.height;
        GetOpenGLVersion();
        RamInMB = SystemInfo.systemMemorySize;
        Target60fpsFrontend = true;
        Target60fpsMicroGames = false;
        Target120hzPhysics = false;
        KeepTrackLoaded = false;
        // The 1024 MB threshold drives several savings in this method: half-resolution textures, a
        // single garage car, partial sector loading, SD audio and atlas unloading.
        UseHalfResTextures = RamInMB < 1024;
        LoadOneCarInTierGarage = RamInMB < 1024;
        UseAnisotropicFilteringFrontend = true;
        UseAnisotropicFilteringMicroGames = false;
        AntiAliasingLevel = 0;
        UseLowLODVehiclesInMicroGames = true;
        UseLowLODVehiclesInPitstop = false;
        UseLowQualityParticlesInFrontend = true;
        UseLowQualtiyInGameShaders = true;
        UseVignetteIngame = false;
        UseDynamicVehicleEnvMap = false;
        UpdateDynamicVehicleEnvMapContinuously = false;
        UseMicroGamePostProccessing = false;
        SectorDrawAheadBehindCount = 2;
        DoPartialSectorLoad = RamInMB < 1024;
        DoPartialSectorLoadUnloadAll = false;
        SectorCreateAheadCount = 2;
        UseCubeVehicles = false;
        UseDynamicSkidmarks = false;
        UseInGameParticles = false;
        AudioQuality = global::AudioQuality.AudioQualityHD;
        if (RamInMB < 1024)
            AudioQuality = global::AudioQuality.AudioQualitySD;
        ShowVehicleShadowsInFrontEnd = true;
        ShowVehicleShadowsInMicrogame = true;
        ShowVehicleShadowsForHighPriorityFarCars = false;
        UseCheapWheels = SystemInfo.maxTextureSize < 4096;
        // MustUpgradeOS is only ever set to true, and only for this one pair of OS version and GPU
        // name; otherwise Init leaves it unchanged.
        if (SystemInfo.operatingSystem.Contains("4.2.2") && SystemInfo.graphicsDeviceName == "Adreno (TM) 305")
        {
            MustUpgradeOS = true;
        }
        UnloadAtlasesForMicroGames = RamInMB < 1024;

        bool isCapableDevice = true;

        // m_OpenglMajorVersion stays 0 when the graphics string does not start with OpenGL ES, so
        // such devices never take this branch. Because 1000 is below the 1024 threshold above, a
        // 1010 MB device first gets SD audio and then HD audio here, while its half-res textures
        // and partial loading stay on.
        if (isCapableDevice
            && SystemInfo.systemMemorySize > 1000 
            && m_OpenglMajorVersion >= 3 
            && SystemInfo.maxTextureSize > 4096)
        {
            Target60fpsFrontend = true;
            Target60fpsMicroGames = true;
            KeepTrackLoaded = false;
            UseAnisotropicFilteringFrontend = true;
            UseAnisotropicFilteringMicroGames = false;
            AntiAliasingLevel = 0;
            UseLowQualityParticlesInFrontend = false;
            UseLowQualtiyInGameShaders = false;
            UseVignetteIngame = true;
            UseDynamicVehicleEnvMap = true;
            UpdateDynamicVehicleEnvMapContinuously = true;
            UseMicroGamePostProccessing = false;
            SectorDrawAheadBehindCount = 4;
            UseCubeVehicles = false;
            UseDynamicSkidmarks = true;
            UseInGameParticles = true;
            AudioQuality = global::AudioQuality.AudioQualityHD;
            UseLowLODVehiclesInMicroGames = false;
            UseLowLODVehiclesInPitstop = false;
        }
        // New Quality check for mobile devices
        IsMetalDevice = false;
        // if there is not enough ram or device is obsolete disable the LOD
        // other devices should change the parameters freely in above set
        MaxNumberCarTypesInMinigames = (RamInMB >= 1024) ? 10 : 3;
        MaxNumFullAIVehicles = (RamInMB >= 1024) ? 10 : 4;
        FarAwayLOD = (RamInMB >= 1024) ? rcPlaceable_Vehicle.eFarAwayLOD.HighPriority : rcPlaceable_Vehicle.eFarAwayLOD.LowPriority;

        // shader keyword setup.
        rcDynamicEnvMap.SetShaderKeywords(true, true);
        // The quality keywords are changed only on the low-quality path, so capable devices keep
        // whatever SHADER_QUALITY0 and SHADER_QUALITY1 states were already set.
        if (UseLowQualtiyInGameShaders)
        {
            Shader.EnableKeyword("SHADER_QUALITY0");
            Shader.DisableKeyword("SHADER_QUALITY1");
        }
        // Dynamic shadows are always off and precomputed shadows always on, whatever the device
        // tier.
        Shader.DisableKeyword("SHADOWS_DYNAMIC");
        Shader.EnableKeyword("SHADOWS_PRECOMPUTED");
    }

    /// <summary>
    /// For example, "OpenGL ES 3.1 build" splits on spaces into four parts; the third, "3.1",
    /// splits on the dot into major 3 and minor 1. Strings with no OpenGL ES prefix, fewer than
    /// three words or no dot leave both fields unchanged.
    /// </summary>
    private static void GetOpenGLVersion()
    {
        string deviceVersion = SystemInfo.graphicsDeviceVersion;
        if(deviceVersion.StartsWith("OpenGL ES"))
        {
            string[] splitVersion = deviceVersion.Split(new char[]{' '});
            if(splitVersion.Length > 2)
            {
                string version = splitVersion[2];
                string[] versions = version.Split(new char[]{'.'});
                if(versions.Length >= 2)
                {
                    try
                    {
                        m_OpenglMajorVersion = Convert.ToInt32(versions[0]);
                    }
                    catch(Exception)
                    {
                        //e.g. 2.regal_windows_5.11.0.0
                        m_OpenglMajorVersion = 3;
                    }
                    
                    try
                    {
                        m_OpenglMinorVersion = Convert.ToInt32(versions[1]);
                    }
                    catch(Exception)
                    {
                        //e.g. 1.8 OpenGL ES-CM
                        m_OpenglMinorVersion = 1;
                    }
                }
            }
        }
    }
 }
