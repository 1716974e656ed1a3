/*
 * Drives the player's car through a race lap by lap. Each new lap wears fuel, tyres and the car's
 * repair state, then queues either a pit-stop microgame or, on an event lap, a race microgame
 * taken from the race plan or picked at random. Outside code takes the queued game with
 * GetMicroGameToPlay and hands its outcome back through SetMicroGameResults.
 * ProcessMicroGameResults then turns that outcome into a wanted position change, and
 * RunEndLapLogic clears it for the next lap. Wear rates come from the car's efficiency against the
 * championship requirement, and the block, overtake and pile-up counts feed the crash statistics.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class rcRTMPlayerRacer : rcRTMRacer
{
    #region MEMBERS

    private const float c_serviceToWarnPlayerAt = 0.3f;
        
    /// <summary>
    /// Set by DoPitStop and consumed by the next RunNewLapLogic that gets past the kicked-out
    /// check, which forces a pit stop that lap even with fuel and tyres left.
    /// </summary>
    private bool m_hasPitStopBeenRequested;
    /// <summary>
    /// Must be set through SetRacePlan before the first event lap, since RunNewLapLogic reads its
    /// events without a null check.
    /// </summary>
    private rcRacePlan m_racePlan;
    /// <summary>
    /// Non-null only from SetMicroGameResults until RunEndLapLogic; HasRaceResults and
    /// ProcessMicroGameResults depend on that window.
    /// </summary>
    private rcMicroGameResults m_microgameResults;
    /// <summary>
    /// Looked up once at construction; ProcessMicroGameResults reads PositionsJustLost from these
    /// two pit-stop games.
    /// </summary>
    private rcMicroGame_PitStopFuel m_cachedMicroGameFuel;
    private rcMicroGame_PitStopTyres m_cachedMicroGameTyres;
    private rcScreen_PlayRace_NEW m_playRaceScreen;
    /// <summary>
    /// Repair wear per lap, indexed by DrivingStyle, so it needs an entry for each of the three
    /// styles.
    /// </summary>
    private float[] m_serviceRates;
    #endregion

    #region PROPERTIES

    public rcRTMSponsorTarget CurrentSponsorTarget { get; private set; }
    public bool HasRaceResults { get { return(m_microgameResults != null); } }
    /// <summary>
    /// Pit stops are not counted as opportunities. NumCrashes rises by at most one per processed
    /// result, so this counts games played without a crash.
    /// </summary>
    public override int NumCrashesAvoided { get { return (GetNumCrashOpportunities() - NumCrashes);} }
    #endregion

    #region STATS

    /// <summary>
    /// numBlocks, numOvertakes and numPileUps are raised once per processed result of that type and
    /// summed by GetNumCrashOpportunities.
    /// </summary>
    private int numBlocks;
    private int numOvertakes;
    private int numPitStops;
    private int numPileUps;

    #endregion

    #region CONSTRUCTION

    //-------------------------------------------------------------

    public rcRTMPlayerRacer(int zStartPos, int zRaceID, int zRacerNumber, rcRTMSponsorTarget zSponsorTarget, 
        float[] zMicroGameRates, float[] zServiceRates, int zTotalNumLaps) :
        base(zStartPos, zRaceID, zRacerNumber, zMicroGameRates, zTotalNumLaps, rcObjectMgr.playerSettings.teamName)
    {
        m_hasPitStopBeenRequested = false;
        m_microgameResults = null;
        CurrentSponsorTarget = zSponsorTarget;

        m_serviceRates = zServiceRates;

        // Efficiency below the championship requirement raises wear by 5% per point, and
        // efficiency above it lowers wear: a requirement of 10 and an effective efficiency of 8
        // gives 1 + 0.05 × 2 = 1.1. Both multipliers are set here because the base constructor
        // leaves them at zero.
        FuelEfficiencyMultiplier = 1 + 0.05f * (rcObjectMgr.playerSettings.baseChampionshipEfficiencyRequirement - rtmGameData.Instance.user.currentCar.EffectiveFuelEfficiency());
        m_tyreEfficiencyMultiplier = 1 + 0.05f * (rcObjectMgr.playerSettings.baseChampionshipEfficiencyRequirement - rtmGameData.Instance.user.currentCar.EffectiveTyreEfficiency());

        m_cachedMicroGameFuel = rcObjectMgr.FindObjectOfType<rcMicroGame_PitStopFuel>();
        m_cachedMicroGameTyres = rcObjectMgr.FindObjectOfType<rcMicroGame_PitStopTyres>();
        
        // May find nothing here; ProcessMicroGameResults retries the lookup before using it.
        m_playRaceScreen = UnityEngine.Object.FindObjectOfType<rcScreen_PlayRace_NEW>();
    }

    //-------------------------------------------------------------

    #endregion

    #region METHODS

    //-------------------------------------------------------------

    void updateCarService()
    {
        // The service rate for the current style comes off the car's repair state every lap.
        // Reaching zero or below retires the racer, and RunNewLapLogic then stops queueing
        // anything.
        rtmGameData.Instance.user.currentCar.ReduceRepairState(m_serviceRates[(int)CurrentDrivingStyle]);
        float CurrentRepairState = rtmGameData.Instance.user.currentCar.RepairState;
        if (CurrentRepairState <= 0.0f && !KickedOut)
        {
            KickedOut = true;
        }
    }

    //-------------------------------------------------------------

    public override void RunNewLapLogic(int zCurrentLap)
    {
        // Cleared each lap so the pit icon shows only on a lap where a stop is queued.
        ShouldDisplayPitIcon = false;
        // Wear runs before the checks, so a lap that empties fuel or tyres pits in the same call.
        // updateFuelTyres also clears IsWaitingToRefreshFuelTyreState, which the pit branch sets
        // again.
        updateFuelTyres();
        updateCarService();

        // Once retired, the car still wears fuel, tyres and repair each lap, but no pit stop or
        // event is queued.
        if (KickedOut) return;

        if (m_hasPitStopBeenRequested || checkShouldDoPitStop())
        {
            m_hasPitStopBeenRequested = false;
            IsWaitingToPlayMicroGame = true;
            IsWaitingToRefreshFuelTyreState = true;
            // The fuel pit game is offered only after championship 1 is won and the setting is on;
            // otherwise every pit stop plays the tyre game.
            if (rcObjectMgr.playerSettings.ChampionshipsWon.Contains(1) &&
                rcObjectMgr.playerSettings.IsPitStopFuelGameEnabled)
            {
                // The lower of the two states picks the game. On an exact tie, draws of 75 or
                // less, about three in four, go to tyres.
                if (TyreState < FuelState)
                {
                    m_microGameToPlay = rcModeBase.Mode.MicroGame_PitStopTyres;
                }
                else if (FuelState < TyreState)
                {
                    m_microGameToPlay = rcModeBase.Mode.MicroGame_PitStopFuel;
                }
                else
                {
                    float zRandomValue = UnityEngine.Random.Range(0.0f, 100.0f);
                    m_microGameToPlay = (zRandomValue <= 75f) ? rcModeBase.Mode.MicroGame_PitStopTyres : rcModeBase.Mode.MicroGame_PitStopFuel;
                }
            }
            else
            {
                m_microGameToPlay = rcModeBase.Mode.MicroGame_PitStopTyres;
            }
            
            ShouldDisplayPitIcon = true;

            // Log
            rcRaceLoggerUtil.Instance().WriteLog(string.Format("Player Racer {0} is waiting to pit", TeamName));
        }
        else if (checkShouldRunEvent(zCurrentLap, totalNumlaps))
        {
            IsWaitingToPlayMicroGame = true;

            // Pit stops also count as microgames played, so subtracting them gives the number of
            // race events already run, which is the index of the next race-plan event. Example: 5
            // played with 2 pits gives index 3. Once the plan is used up, a random game is chosen.
            int numOvertakeOpportunities = m_numberMicrogamesPlayed - numTimesPitted;
            if (numOvertakeOpportunities > m_racePlan.events.Length - 1)
            {
                m_microGameToPlay = getRandomMicroGame();
            }
            else
            {
                m_microGameToPlay = getMicroGameFromRacePlanEvent(m_racePlan.events[numOvertakeOpportunities]);
            }

            // Log
            rcRaceLoggerUtil.Instance().WriteLog(string.Format("Player Racer {0} is waiting for microgame {1}", TeamName, m_microGameToPlay.ToString()));
            // Runs after the choice is logged, so the log can name a game that this call then
            // swaps for a block.
            checkForCautiousBlocks();
        }
    }

    void checkForCautiousBlocks()
    {
        // Applies only after the tutorial championship, with the Cautious style and a queued game
        // other than the enum's zero value.
        if (rcTutorialController.Instance().IsTutorialChampionshipComplete() &&
            CurrentDrivingStyle == DrivingStyle.Cautious &&
            m_microGameToPlay != default(rcModeBase.Mode))
        {
            // The integer overload returns 0 to 9, so a block replaces the queued game one time in
            // ten.
            float rand = Random.Range(0, 10);
            if (rand == 0)
            {
                m_microGameToPlay = rcModeBase.Mode.MicroGame_Block;
            }
        }
    }
    //-------------------------------------------------------------

    public void ProcessMicroGameResults()
    {
        // Reset first so that a call with no stored results leaves no change behind from an
        // earlier game. Negative values move the car toward the front, since position 0 is first.
        m_wantedPositionChange = 0;

        if (m_microgameResults != null)
        {
            //+++++++++++++++++++++++++++++++++++++++++++++++++
            // Collision / Crash (all)
            //+++++++++++++++++++++++++++++++++++++++++++++++++
            addCollision(m_microgameResults.nbCollisions);
            // addCollision and addCrash raise their counts by at most one per result, however many
            // the game reports.
            addCrash((int)m_microgameResults.nbCrash);
            //+++++++++++++++++++++++++++++++++++++++++++++++++

            //+++++++++++++++++++++++++++++++++++++++++++++++++
            // OT successes
            //+++++++++++++++++++++++++++++++++++++++++++++++++
            addOvertakenOpponents(m_microgameResults.nbCarsOvertaken);
            addTotalOvertakeOpportunity(m_microgameResults.nbOvertakeOpportunities);
            //+++++++++++++++++++++++++++++++++++++++++++++++++

            switch (m_microgameResults.minigameType)
            {
                case rtmRaceUtils.MiniGames.Block:

                    if (m_microgameResults.success)
                    {
                        m_wantedPositionChange = 0;
                    }
                    else
                    {
                        // A failed block always costs exactly one place, and a successful one
                        // holds position.
                        m_wantedPositionChange = 1;
                    }
                    numBlocks++;

                    break;

                case rtmRaceUtils.MiniGames.CornerOvertake:

                    if (m_microgameResults.success)
                    {
                        // Success moves the car up by the number of cars passed; failure drops it
                        // back by getLostPlacesForFail.
                        m_wantedPositionChange = -m_microgameResults.nbCarsOvertaken;
                    }
                    else
                    {
                        m_wantedPositionChange = getLostPlacesForFail();
                    }
                    numOvertakes++;
                    break;

                case rtmRaceUtils.MiniGames.PileUpAvoid:

                    if (m_microgameResults.success)
                    {
                        m_wantedPositionChange = -m_microgameResults.nbCarsOvertaken;
                    }
                    else
                    {
                        m_wantedPositionChange = getLostPlacesForFail();
                    }
                    numPileUps++;
                    break;

                case rtmRaceUtils.MiniGames.PitStopFuel:

                    // Places lost in the pit come from the pit game objects found in the
                    // constructor, not from the results object.
                    m_wantedPositionChange = m_cachedMicroGameFuel.PositionsJustLost;

                    // The screen lookup in the constructor may have failed, so it is retried here;
                    // if the screen is still missing, the drive-style change is skipped.
                    if (m_playRaceScreen == null)
                    {
                        m_playRaceScreen = UnityEngine.Object.FindObjectOfType<rcScreen_PlayRace_NEW>();
                    }

                    if (m_playRaceScreen && m_playRaceScreen.m_PitDisplayManager)
                    {
                        m_playRaceScreen.m_PitDisplayManager.DoDriveStyleChange();
                    }
                    numPitStops++;
                        
                    break;

                case rtmRaceUtils.MiniGames.PitStopTyres:

                    m_wantedPositionChange = m_cachedMicroGameTyres.PositionsJustLost;
                    numPitStops++;

                    break;

                case rtmRaceUtils.MiniGames.StraightOvertake:

                    if (m_microgameResults.success)
                    {
                        m_wantedPositionChange = -m_microgameResults.nbCarsOvertaken;
                    }
                    else
                    {
                        m_wantedPositionChange = getLostPlacesForFail();
                    }
                    numOvertakes++;
                    break;

                case rtmRaceUtils.MiniGames.None:
                    break;
            }

            // Log
            rcRaceLoggerUtil.Instance().WriteLog(string.Format("Player Racer {0} finished microgame {1}, wants to move {2} places", TeamName, m_microGameToPlay.ToString(), m_wantedPositionChange.ToString()));
        }
    }

    //-------------------------------------------------------------

    public override void RunEndLapLogic(int zCurrentLap)
    {
        // Dropping the results ends the window in which HasRaceResults is true and
        // ProcessMicroGameResults does anything.
        m_microgameResults = null;
    }
    public override int GetNumCrashOpportunities()
    {
        return numBlocks + numOvertakes + numPileUps;
    }

    //-------------------------------------------------------------

    public void SetRacePlan(rcRacePlan zRacePlan)
    {
        m_racePlan = zRacePlan;
    }

    //-------------------------------------------------------------

    public void SetMicroGameResults(rcMicroGameResults zResults)
    {
        m_microgameResults = zResults;
        
        // zResults must not be null. Fuel and tyre states are refilled here, as soon as the
        // results arrive, rather than in ProcessMicroGameResults.
        if (m_microgameResults.minigameType == rtmRaceUtils.MiniGames.PitStopTyres)
        {
            ReplenishFuelTyres();
        }
        else if (m_microgameResults.minigameType == rtmRaceUtils.MiniGames.PitStopFuel)
        {
            // The fuel game fits fresh tyres but fills fuel only to the amount reached in that
            // game, looked up anew here instead of through the cached reference.
            TyreState = 100.0f;
            FuelState = UnityEngine.Object.FindObjectOfType<rcMicroGame_PitStopFuel>().m_currentFuelAmount;
        }
    }

    //-------------------------------------------------------------

    public void DoPitStop()
    {
        // Only flags the request; the stop is queued on the next RunNewLapLogic.
        m_hasPitStopBeenRequested = true;
    }

    //-------------------------------------------------------------

    int getLostPlacesForFail()
    {
        // Championship IDs of 1 or less count as the tutorial, where a failure costs no places.
        bool tutorialActive = (rtmGameData.Instance.ActiveChampionship.ChampionshipID <= 1);
        // crashing into a back marker shouldnt hurt as heavily.
        if (m_microgameResults.crashedIntoBackMarker || tutorialActive)
            return 0;

        // Only a major crash or a gravel hit costs places, and more near the front: with the
        // 0-based CurrentPosition 5 (sixth place), a gravel hit returns 2, and from position 17
        // back nothing is lost.
        if (m_microgameResults.nbCrash == rcMicroGameResults.CrashType.major || m_microgameResults.gravelHit)
        {
            //slowing you down more heavily at the start of the field
            if (CurrentPosition < 3)        // top three get hit most
                return 3;
            if (CurrentPosition < 10)        // top ten then get hit less

                return 2;
            if (CurrentPosition < 17)        // last two only lose 1

                return 1;
        }

        return 0;
    }

    //-------------------------------------------------------------

    rcModeBase.Mode getRandomMicroGame()
    {
        // The integer overload excludes the upper bound, giving 0 to 3 with an equal chance for
        // each of the four games.
        int randomMicroGame = Random.Range(0, 4);
        switch (randomMicroGame)
        {
            case 0:
                return rcModeBase.Mode.MicroGame_SlipStream;

            case 1:
                return rcModeBase.Mode.MicroGame_CornerOvertake;
            
            case 2:
                return rcModeBase.Mode.MicroGame_Block;

            case 3:
                return rcModeBase.Mode.MicroGame_PileUpAvoid;

            default:
                return rcModeBase.Mode.MicroGame_SlipStream;
        }
    }

    //-------------------------------------------------------------

    rcModeBase.Mode getMicroGameFromRacePlanEvent(rcRacePlan.RaceEvent zEvent)
    {
        // A straightOvertake event is played as the slipstream game.
        switch(zEvent)
        {
            case rcRacePlan.RaceEvent.block:            return rcModeBase.Mode.MicroGame_Block;
            case rcRacePlan.RaceEvent.cornerOvertake:   return rcModeBase.Mode.MicroGame_CornerOvertake;
            case rcRacePlan.RaceEvent.pileUp:           return rcModeBase.Mode.MicroGame_PileUpAvoid;
            case rcRacePlan.RaceEvent.straightOvertake: return rcModeBase.Mode.MicroGame_SlipStream;

            // no event for "empty", as the player has been involved in a high number of events this race
            case rcRacePlan.RaceEvent.empty:            return rcModeBase.Mode.MAX;
        }

        // default - shouldn't get here
        return rcModeBase.Mode.MicroGame_SlipStream;
    }
    #endregion
}
