/*
 * Holds the lap-by-lap state shared by every racer type: position, fuel and tyre wear, microgame
 * scheduling and race statistics. Each lap, a subclass's RunNewLapLogic calls updateFuelTyres to
 * wear fuel and tyres at a rate set by the driving style and the efficiency multipliers. It then
 * calls checkShouldDoPitStop to spot an empty tank or worn tyres, and checkShouldRunEvent to space
 * microgames by the style's rate. The chosen game waits in m_microGameToPlay until
 * GetMicroGameToPlay hands it out and counts it, while the add methods accumulate results.
 */
using UnityEngine;

public abstract class rcRTMRacer
{
    #region MEMBERS

    #region CONSTANTS

    public enum DrivingStyle { Cautious, Normal, Aggressive }

    #endregion

    #region DELEGATES

    public delegate void PitDelegate();

    #endregion

    /// <summary>
    /// Every per-lap wear delta is this value times the style's rate times the efficiency
    /// multiplier: Normal style with a multiplier of 1 wears 6 × 0.9 = 5.4 points a lap.
    /// </summary>
    private const float c_mainDegredationRate = 6.0f;

    #endregion

    #region PUBLIC
    
    public PitDelegate OnPit;

    #endregion

    #region PROTECTED
    
    /// <summary>
    /// This constructor leaves this field and FuelEfficiencyMultiplier at zero, so a subclass must
    /// set both or fuel and tyres never wear.
    /// </summary>
    protected float m_tyreEfficiencyMultiplier;

    /// <summary>
    /// Defaults to Cautious, the enum's first value, until SetDrivingStyle is called. It indexes
    /// c_degredationRates and m_microgameRates, so both need three entries.
    /// </summary>
    protected DrivingStyle m_drivingStyle;

    protected float[] m_microgameRates;
    /// <summary>
    /// Raised by GetMicroGameToPlay for pit games as well as race events.
    /// </summary>
    protected int m_numberMicrogamesPlayed;
    
    protected rcModeBase.Mode m_microGameToPlay;

    /// <summary>
    /// Negative means gaining places, since position 0 is first.
    /// </summary>
    protected int m_wantedPositionChange;

    protected bool m_debugMe;

    #endregion

    #region PRIVATE

    protected readonly float[] c_degredationRates;

    /// <summary>
    /// Starts at 0, so the first event fires once the current lap reaches the event spacing.
    /// </summary>
    private int m_lastEventOnLap;

    #endregion

    #region PROPERTIES

    public int CurrentPosition { get; protected set; }
    public bool KickedOut { get; protected set; }

    public float FuelState { get; protected set; }
    public float TyreState { get; protected set; }
    public float FuelStateLaps { get; protected set; }
    public float TyreStateLaps { get; protected set; }

    public bool IsWaitingToRefreshFuelTyreState { get; protected set; }
    public bool IsWaitingToPlayMicroGame { get; protected set; }
    public bool HasMovedThisLap { get; protected set; }
    public bool HasPittedThisLap { get; protected set; }
    public bool ShouldDisplayPitIcon { get; protected set; }
    
    public rcVehicleFactory.eCarType CarType { get; protected set; }
    public int PaintConfigIndex { get; protected set; }
    public string SponsorName { get; protected set; }

    public int NumCollisions { get; protected set; }
    public int NumOvertakeOpportunities { get; protected set; }
    public int NumCrashes { get; protected set; }
    public virtual int NumCrashesAvoided { get; protected set; }
    public int NumCarsOvertaken { get; protected set; }
    public int NumOvertakesPlayed { get; protected set; }
    public int NumSuccessfulOvertakes { get; protected set; }

    public float FuelEfficiencyMultiplier { get; protected set; }
    public string TeamName { get; private set; }
    public int RacerNumber { get; private set; }
    public int StartPosition { get; private set; }
    public int RaceID { get; private set; }

    public DrivingStyle CurrentDrivingStyle { get { return m_drivingStyle; } }

    #endregion

    #region DEBUG
    
    protected int numTimesPitted { get; private set; }
    protected int totalNumlaps { get; private set; }

    #endregion

    #region CONSTRUCT

    public rcRTMRacer(int zStartPos, int zRaceID, int zRaceNumber, float[] zMicroGameRates, int zTotalLaps, string zTeamName)
    {
        RacerNumber = zRaceNumber;
        totalNumlaps = zTotalLaps;
        TeamName = zTeamName;
        RaceID = zRaceID;

        float timeDilationOn200LapRaces = 1.0f;
        // Races of 200 laps or more wear at a fifth of the normal rate: Normal style drops from
        // 5.4 to 1.08 points a lap.
        if (totalNumlaps >= 200.0f)
        {
            timeDilationOn200LapRaces = 0.2f;
        }
        c_degredationRates = new[]
                                {
                                    0.6f, 0.9f, 1.2f
                                };

        for (int i = 0; i < 3; i++)
        {
            c_degredationRates[i] = c_degredationRates[i] * timeDilationOn200LapRaces;
        }
        m_microgameRates = zMicroGameRates;

        StartPosition = zStartPos;
        SetPosition(StartPosition);

        m_numberMicrogamesPlayed = 0;
        numTimesPitted = 0;

        KickedOut = false;

        m_wantedPositionChange = 0;

        // Every racer starts on full fuel and tyres.
        ReplenishFuelTyres();
    }

    #endregion

    #region FUNCTIONALITY
	public abstract void RunNewLapLogic(int zCurrentLap);

    public abstract void RunEndLapLogic(int zCurrentLap);

    public virtual int GetNumCrashOpportunities() { return 0; }

    public void ResetWantedPositionChange()
    {
        m_wantedPositionChange = 0;
    }

    public void SetDrivingStyle(DrivingStyle zDrivingStyle)
    {
        m_drivingStyle = zDrivingStyle;
    }
	
    public void SetPosition(int zNewPosition)
    {
        CurrentPosition = zNewPosition;
    }
    
    public void NotifyRacerMoved()
    {
        HasMovedThisLap = true;
    }

    public int GetWantedPositionChange()
    {
        return m_wantedPositionChange;
    }

    //----------------------------------------------------

    public void ReplenishFuelTyres()
    {
        FuelState = TyreState = 100.0f;
    }

    public float GetLatestFuelStateDelta()
    {
        return c_mainDegredationRate * c_degredationRates[(int)m_drivingStyle] * FuelEfficiencyMultiplier;
    }

    public float GetLatestTyreStateDelta()
    {
        return c_mainDegredationRate * c_degredationRates[(int)m_drivingStyle] * m_tyreEfficiencyMultiplier;
    }

    /// <summary>
    /// Laps a full tank and fresh tyres last, using whichever of fuel or tyres runs out first
    /// at the current rates
    /// </summary>
    /// <returns></returns>
    public int GetLapsTillPitOnFullTankTyres()
    {
        float fuelDelta = GetLatestFuelStateDelta();
        float tyreDelta = GetLatestTyreStateDelta();

        // The resource that runs out first at the current states decides which delta is used, but
        // the laps are then counted from a full 100, and a tie picks tyres. Example: a delta of
        // 5.4 gives ceil(18.5) = 19 laps.
        float fuelLaps = FuelState / fuelDelta;
        float tyreLaps = TyreState / tyreDelta;

        float limitingDelta = (fuelLaps < tyreLaps) ? fuelDelta : tyreDelta;

        return (int)Mathf.Ceil(100.0f / limitingDelta);
    }

    protected void updateFuelTyres(bool zDebug = false)
    {
        float fuelDelta = GetLatestFuelStateDelta();
        float tyreDelta = GetLatestTyreStateDelta();

        FuelState -= fuelDelta;
        TyreState -= tyreDelta;

        // The added lap counts the lap being driven: 46 fuel left at 5.4 a lap reads as about 9.5
        // laps.
        FuelStateLaps = (FuelState/ (fuelDelta)) + 1.0f;
        TyreStateLaps = (TyreState/ (tyreDelta)) + 1.0f;

        IsWaitingToRefreshFuelTyreState = false;
    }

    protected bool checkShouldDoPitStop()
    {
        // Pits when either state is at or below zero after this lap's wear.
        return FuelState <= 0.0f || TyreState <= 0.0f;
    }

    protected bool checkShouldRunEvent(int zCurrentLap, int zTotalLaps)
    {
        float rand = 0;
        
        if (rcTutorialController.Instance().IsTutorialChampionshipComplete()){
            // After the tutorial, the rate is jittered by up to 0.005 either way, so the event
            // spacing can vary.
            rand = Random.Range(-0.005f, 0.005f);
        }

        float microGameRate = m_microgameRates[(int)m_drivingStyle] + rand;
        float numberOfEvents = zTotalLaps * microGameRate;
        // This reduces to 1 / rate laps, truncated below: a rate of 0.1 gives 10, and with jitter
        // a rate of 0.095 gives 10 and 0.105 gives 9.
        float frequencyInLaps = zTotalLaps / numberOfEvents;

        if ((zCurrentLap - m_lastEventOnLap) >= (int)frequencyInLaps)
        {
            // The lap is stored only when an event fires, so spacing counts from the last event
            // rather than from the last check.
            cacheEvent(zCurrentLap);

            return true;
        }

        return false;
    }
    
    protected void cacheEvent(int zCurrentLap)
    {
        m_lastEventOnLap = zCurrentLap;
    }

    public rcModeBase.Mode GetMicroGameToPlay()
    {
        // Consumes the queued game: the waiting flag clears and the counts rise on every call, so
        // callers that only want to look use PeekMicroGameToPlay.
        IsWaitingToPlayMicroGame = false;
        m_numberMicrogamesPlayed++;
        if (m_microGameToPlay == rcModeBase.Mode.MicroGame_PitStopTyres|| m_microGameToPlay == rcModeBase.Mode.MicroGame_PitStopFuel)
        {
            numTimesPitted++; 
        }
        return m_microGameToPlay;
    }

    public rcModeBase.Mode PeekMicroGameToPlay()
    {
        return m_microGameToPlay;
    }

    public string GetRacePositionString()
    {
        // CurrentPosition is 0-based, and every place from fourth on takes the fourth-place
        // suffix, so position 10 shows as 11 with that suffix.
        switch (CurrentPosition)
        {
            case 0: return "1" + Localization.Get("POSITION_1ST");
			case 1: return "2" + Localization.Get("POSITION_2ND");
            case 2: return "3" + Localization.Get("POSITION_3RD");
			default: return (CurrentPosition + 1) + Localization.Get("POSITION_4TH");
        }
    }

    public float GetFuelUsage(int zType)
    {
        // Returns only the style's scaled base rate, without c_mainDegredationRate or any
        // efficiency multiplier.
        return c_degredationRates[zType];
    }

    #endregion

    #region ADDERS

    protected void addCollision(int collisions)
    {
        // Any count of one or more adds a single collision, so this counts games that had
        // collisions rather than collisions.
        NumCollisions = NumCollisions + ((collisions >= 1) ? 1 : 0);
    }

    protected void addCrash(int crashes)
    {
        // Follows the same rule as addCollision: at most one crash per call.
        NumCrashes = NumCrashes + ((crashes >= 1) ? 1 : 0);
    }

    protected void addOvertakenOpponents(int overtaken)
    {
        // Unlike collisions and crashes, overtakes add their full count.
        NumCarsOvertaken += overtaken;
    }

    protected void addTotalOvertakeOpportunity(int opportunities)
    {
        NumOvertakeOpportunities += opportunities;
    }

    #endregion
}
