/*
 * Holds one vehicle's race settings and runtime state. It covers its role (player, master
 * opponent, backmarker), driving-line choice, far-away level of detail, and many Low/High tuning
 * pairs. The speed getters blend each pair with the shared static s_VehUpgradeMod and convert the
 * result from MPH to KPH. ConfigFor reads the runtime type of a micro-game config and sets the
 * read-only Is* and HasInput* flags and HasAI. GetMicrogGameType later turns those flags back into
 * one enum value. GetFarAwayLOD answers from either the legacy isFarAway bool or an explicitly
 * forced LOD, depending on useLegacyFarAway.
 */
using UnityEngine;

[ExecuteInEditMode]
public class rcPlaceable_Vehicle : MonoBehaviour
{
    public enum eDrivingLine
    {
        RacingLine,     // If left empty in a track layout then link with another line
        CentreLine,
        OutsideLine,
        InsideLine,
        ZalneRenRunway,
    }

    /// <summary>
    /// Because NONE is -1, the real levels are numbered from zero: LowPriority 0, MediumPriority 1,
    /// HighPriority 2.
    /// </summary>
    public enum eFarAwayLOD
    {
        NONE = -1, // Actual and dummy AI.

        LowPriority,    // Dummy AI.
        MediumPriority, // Actual or dummy AI.
        HighPriority,   // Actual AI only.
    }

    /// <summary>
    /// Static, so one value is shared by every vehicle. It is the t argument of each Mathf.Lerp
    /// below, and Mathf.Lerp clamps t to 0..1. So 0 yields the _Low values, 1 yields the _High
    /// values, and 0.25 with Low 40 and High 60 gives 45.
    /// </summary>
    public static float s_VehUpgradeMod = 0.0f;
    /// <summary>
    /// While true, GetFarAwayLOD ignores farAwayLOD and derives the level from isFarAway. Only
    /// ForceChangeFarAwayLOD sets this, and it only sets it to false. The value is serialized, so
    /// it persists with the object.
    /// </summary>
    [SerializeField]
    private bool useLegacyFarAway = true;

    // Unity Editor-Exposed Vars
    public bool UseRealAudioModel;
    /// <summary>
    /// isPlayer and isMasterOpponent feed SortValue; isPlayer is checked first.
    /// </summary>
    public bool isPlayer;
    public bool isCameraTarget;
    public bool isMasterOpponent;
    public bool isBackmarker;
    /// <summary>
    /// Read only while useLegacyFarAway is true; there, true maps to HighPriority.
    /// </summary>
    [HideInInspector]
    public bool isFarAway;
    public bool excludeFromXPCalcs;
    public eDrivingLine drivingLine;
    public bool snapToDrivingLine;
    public bool keepOffsetFromDrivingLine;
    public bool showTarget;
    public float forwardTargetOffset = 20.0f;
    public bool trackVehicleProximity;
    public float vehicleProximityRadius = 5.0f;
    /// <summary>
    /// Backing field for ZDistFromPlayer; this class only stores it and never computes it.
    /// </summary>
    private float zDistFromPlayer;

    /// <summary>
    /// Consulted only after ForceChangeFarAwayLOD has turned off legacy mode.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private eFarAwayLOD farAwayLOD = eFarAwayLOD.NONE;

    // Slip Streaming Vars.
    [HideInInspector]
    public float initialSpeedMPH_Low;
    [HideInInspector]
    public float targetSpeedMPH_Low;
    [HideInInspector]
    public float slipStreamSpeedMPH_Low;
    /// <summary>
    /// The _High members are the values reached at s_VehUpgradeMod 1. InitialSpeedKPH,
    /// TargetSpeedKPH_Legacy and SlipStreamSpeedKPH each blend one MPH pair.
    /// </summary>
    [HideInInspector]
    public float initialSpeedMPH_High;
    [HideInInspector]
    public float targetSpeedMPH_High;
    [HideInInspector]
    public float slipStreamSpeedMPH_High;

    [HideInInspector]
    public float cornerOvertakeFrontGripPercentOfRear_Low = 100.0f;
    [HideInInspector]
    public float cornerOvertakeFrontGripPercentOfRear_High = 100.0f;

    [HideInInspector]
    public float pileUpAvoidGripPercent_Low = 100.0f;
    [HideInInspector]
    public float pileUpAvoidGripPercent_High = 100.0f;

    [HideInInspector]
    public bool overtakeOnLeft; // Updated automatically.
    [HideInInspector]
    public bool killSteering;
    [HideInInspector]
    public float killSteeringTime;
    [HideInInspector]
    public bool blockDoDummyMovement;
    [HideInInspector]
    public bool cornerOvertakeEasyOvertake;


    // Pile Up
    [HideInInspector]
    public bool pileUpAvoidBrakingLockupLeft;
    [HideInInspector]
    public bool pileUpAvoidBrakingLockupRight;
    [HideInInspector]
    public bool pileUpAvoidUseTimeBasedBrakingLockup;
    [HideInInspector]
    public float pileupAvoidBrakingLockupAfterTime;
    [HideInInspector]
    public float pileUpAvoidBrakingLockupUntilMPH;

    [HideInInspector]
    public float pileupSlowTimeAtCrashSpeed_Low = 35.0f; // Bigger = faster time
    [HideInInspector]
    public float pileupSlowTimeAtCrashSpeed_High = 35.0f; // Bigger = faster time
    [HideInInspector]
    public float pileupMoveCamAtCrashSpeed_Low = 50.0f; // Bigger = faster zoom lag caused by damaged wheel
    [HideInInspector]
    public float pileupMoveCamAtCrashSpeed_High = 50.0f; // Bigger = faster zoom lag caused by damaged wheel

    // Gates
    [HideInInspector]
    public float gatesFrontGripPercentOfRear_Low = 100.0f;
    [HideInInspector]
    public float gatesFrontGripPercentOfRear_High = 100.0f;

    // Cached vars.
    [HideInInspector]
    public string teamName;
    [HideInInspector]
    public string racePositionStr;
    [HideInInspector]
    public rcVehicleFactory.eCarType carType;
    [HideInInspector]
    public int carPaintIndex;
    [HideInInspector]
    public string sponsorName;
    [HideInInspector]
    public int carNumber;
    [HideInInspector]
    public rcVehicle_HModel theVehicleModel;
    /// <summary>
    /// Written by ConfigFor. For a starting-grid config its earlier value is kept and decides
    /// HasInputStartingGrid.
    /// </summary>
    [HideInInspector]
    public bool HasAI;




    // Performance 

    // LOD - Visual
    public bool IsFarAway
    {
        // True for any level other than NONE, so all three priorities count as far away. In legacy
        // mode this simply mirrors isFarAway.
        get { return (GetFarAwayLOD() == eFarAwayLOD.NONE) == false; }
    }

    [HideInInspector]
    public bool UseSubLOD;

    // Vehicle Proximity
    public float ZDistFromPlayer
    {
        get { return zDistFromPlayer; }
        set { zDistFromPlayer = value; }
    }

    // LOD - Functional
    public eFarAwayLOD GetFarAwayLOD()
    {
        // Legacy mode yields only two states, HighPriority or NONE. LowPriority and MediumPriority
        // are therefore reachable only after ForceChangeFarAwayLOD.
        if(useLegacyFarAway)
        {
            if(isFarAway)
            {
                return eFarAwayLOD.HighPriority;
            }
            else
            {
                return eFarAwayLOD.NONE;
            }
        }
        else
        {
            return farAwayLOD;
        }
    }

    /// <summary>
    /// Stores the level and leaves legacy mode for good. From then on, changes to isFarAway no
    /// longer affect GetFarAwayLOD or IsFarAway, and passing NONE makes the vehicle count as near.
    /// </summary>
    public void ForceChangeFarAwayLOD(eFarAwayLOD zFarAwayLOD)
    {
        farAwayLOD = zFarAwayLOD;
        useLegacyFarAway = false;
    }

    [HideInInspector]
    public bool UseDynamicDrivingLines;
    [System.Serializable]
    public struct DynamicDriveLineInfo
    {
        public float ChangeToDriveLineAfterTime;
        public float TransitionSpeed;
        public eDrivingLine NewDrivingLine;
    }
    [HideInInspector]
    public DynamicDriveLineInfo[] DynamicDrivingLines;

    // Micro game configurations
    public void ConfigFor(rcMicroGameConfig zMicroGameConfig)
    {
        // Every input flag is cleared first, so flags from an earlier config never carry over.
        // hasInputGamepad is only ever cleared here.
        hasInputBlock = false;
        hasInputCornerOvertake = false;
        hasInputSlipStream = false;
        hasInputStartingGrid = false;
        hasInputPileUpAvoid = false;
        hasInputGates = false;
        hasInputGamepad = false;

        // Matching uses the runtime type, so a derived config type also matches its base. A null
        // config matches nothing: every Is* flag becomes false, HasAI becomes false, and
        // GetMicrogGameType then returns MAX.
        IsBlockMicroGame = zMicroGameConfig is rcMicroGameConfig_Block;
        IsCornerOvertakeMicroGame = zMicroGameConfig is rcMicroGameConfig_CornerOvertake;
        IsPileUpAvoidMicroGame = zMicroGameConfig is rcMicroGameConfig_PileUpAvoid;
        IsPitStopFuel = zMicroGameConfig is rcMicroGameConfig_PitStopFuel;
        IsPitStopTyres = zMicroGameConfig is rcMicroGameConfig_PitStopTyres;
        IsSlipStreamMicroGame = zMicroGameConfig is rcMicroGameConfig_SlipStream;
        IsStartingGridMicroGame = zMicroGameConfig is rcMicroGameConfig_StartingGrid;
        IsGatesMicroGame = zMicroGameConfig is rcMicroGameConfig_Gates;

        // HasAI is reset for everything except the starting grid, whose existing HasAI is left
        // untouched.
        if (!IsStartingGridMicroGame)
        {
            HasAI = false;
        }

        // Block, corner overtake, pile-up, slipstream and gates each force HasAI on and set their
        // own input flag. The two pit-stop configs set only their Is* flag, so HasAI stays false
        // for them.
        if (IsBlockMicroGame)
        {
            HasAI = true;
            hasInputBlock = true;
        }
        if (IsCornerOvertakeMicroGame)
        {
            HasAI = true;
            hasInputCornerOvertake = true;
        }
        if (IsPileUpAvoidMicroGame)
        {
            HasAI = true;
            hasInputPileUpAvoid = true;
        }
        if (IsSlipStreamMicroGame)
        {
            HasAI = true;
            hasInputSlipStream = true;
        }

        // Starting-grid input depends on the HasAI value held before the call. For example, HasAI
        // true gives HasInputStartingGrid true; HasAI false leaves it false.
        if (IsStartingGridMicroGame && HasAI)
        {
            hasInputStartingGrid = true;
        }

        if (IsGatesMicroGame)
        {
            HasAI = true;
            hasInputGates = true;
        }
    }

    /// <summary>
    /// The private fields behind the HasInput* getters are written only by ConfigFor, so they read
    /// false until it is first called.
    /// </summary>
    private bool hasInputBlock;
    public bool HasInputBlock
    {
        get { return hasInputBlock; }
    }

    private bool hasInputCornerOvertake;
    public bool HasInputCornerOvertake
    {
        get { return hasInputCornerOvertake; }
    }

    private bool hasInputSlipStream;
    public bool HasInputSlipStream
    {
        get { return hasInputSlipStream; }
    }

    private bool hasInputStartingGrid;
    public bool HasInputStartingGrid
    {
        get { return hasInputStartingGrid; }
    }

    private bool hasInputPileUpAvoid;
    public bool HasInputPileUpAvoid
    {
        get { return hasInputPileUpAvoid; }
    }

    private bool hasInputGamepad;
    public bool HasInputGamepad
    {
        get { return hasInputGamepad; }
    }

    private bool hasInputGates;
    public bool HasInputGates
    {
        get { return hasInputGates; }
    }

    /// <summary>
    /// Set only by ConfigFor; all are false before that call.
    /// </summary>
    public bool IsBlockMicroGame { get; private set; }
    public bool IsCornerOvertakeMicroGame { get; private set; }
    public bool IsPileUpAvoidMicroGame { get; private set; }
    public bool IsPitStopFuel { get; private set; }
    public bool IsPitStopTyres { get; private set; }
    public bool IsSlipStreamMicroGame { get; private set; }
    public bool IsStartingGridMicroGame { get; private set; }
    public bool IsGatesMicroGame { get; private set; }

    /// <summary>
    /// Tests the flags in a fixed order and returns the first match, so order matters only if
    /// several flags are true. Fuel maps to PitStopFuel and tyres map to PitStop. MAX means no flag
    /// is set, for example before ConfigFor or after a null config.
    /// </summary>
    public rcMicroGameConfigManager.MicroGameType GetMicrogGameType()
    {
        if (IsBlockMicroGame)
        {
            return rcMicroGameConfigManager.MicroGameType.Block;
        }
        else if (IsCornerOvertakeMicroGame)
        {
            return rcMicroGameConfigManager.MicroGameType.Overtake;
        }
        else if (IsSlipStreamMicroGame)
        {
            return rcMicroGameConfigManager.MicroGameType.Slipstream;
        }
        else if (IsStartingGridMicroGame)
        {
            return rcMicroGameConfigManager.MicroGameType.StartingGrid;
        }
        else if (IsPileUpAvoidMicroGame)
        {
            return rcMicroGameConfigManager.MicroGameType.PileUp;
        }
        else  if (IsGatesMicroGame)
        {
            return rcMicroGameConfigManager.MicroGameType.Gates;
        }
        else if (IsPitStopFuel)
        {
            return rcMicroGameConfigManager.MicroGameType.PitStopFuel;
        }
        else if (IsPitStopTyres)
        {
            return rcMicroGameConfigManager.MicroGameType.PitStop;
        }
        else
        {
            return rcMicroGameConfigManager.MicroGameType.MAX;
        }
    }

    public float InitialSpeedKPH
    {
        get 
        { 
            // Example: Low 40, High 60 and s_VehUpgradeMod 0.5 give 50 MPH, which is then
            // multiplied by cMPH_to_KPH.
            return PrivoLor.Phys.Math.cMPH_to_KPH * Mathf.Lerp(initialSpeedMPH_Low, initialSpeedMPH_High, s_VehUpgradeMod); 
        }
    }

    /// <summary>
    /// One Low/High MPH pair per entry of targetSpeedsMPH.
    /// </summary>
    [System.Serializable]
    public struct SpeedMPH
    {
        public float SpeedLow;
        public float SpeedHigh;
    }

    [HideInInspector]
    public SpeedMPH[] targetSpeedsMPH;

    /// <summary>
    /// Returns null, not an empty array, when there are no entries. Otherwise it builds a new array
    /// of the same length on each call, so callers can modify it freely. For example, entries
    /// {40,60} and {80,100} at mod 0.5 become 50 and 90 MPH, each then converted to KPH.
    /// </summary>
    public float[] GetTargetSpeedsKPH()
    {
        if(targetSpeedsMPH == null || targetSpeedsMPH.Length == 0)
        {
            return null;
        }

        float[] kmhArray = new float[targetSpeedsMPH.Length];

        for (int i = 0; i < kmhArray.Length; i++ )
        {
            kmhArray[i] = PrivoLor.Phys.Math.cMPH_to_KPH * 
                           Mathf.Lerp(targetSpeedsMPH[i].SpeedLow, targetSpeedsMPH[i].SpeedHigh, s_VehUpgradeMod); 
        }
        return kmhArray;
    }

    /// <summary>
    /// Blends the single targetSpeedMPH_Low/High pair rather than the targetSpeedsMPH array.
    /// </summary>
    public float TargetSpeedKPH_Legacy
    {
        get 
        {
            return PrivoLor.Phys.Math.cMPH_to_KPH * Mathf.Lerp(targetSpeedMPH_Low, targetSpeedMPH_High, s_VehUpgradeMod); 
        }
    }

    public float SlipStreamSpeedKPH
    {
        get 
        {
            return PrivoLor.Phys.Math.cMPH_to_KPH * Mathf.Lerp(slipStreamSpeedMPH_Low, slipStreamSpeedMPH_High, s_VehUpgradeMod); 
        }
    }

    // Assignment in rcVehicleFactory.cs
    // Generic helper function for sorting people by rank
    public int SortValue
    {
        // An ascending sort by this value puts the player first (-2), then the master opponent
        // (-1), then everyone else (0). A vehicle flagged as both player and master opponent sorts
        // as the player.
        get 
        {
            if (isPlayer)
            {
                return -2;
            }
            else if (isMasterOpponent)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    public bool debugJustThisVehicle;

    // PERFORMANCE - PARTICLE SYSTEMS FOR SMOKE/DUST
    [HideInInspector]
    public bool UseParticleSystems = true;
}
