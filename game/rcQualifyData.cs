/*
 * Builds the per-race qualifying figures that the qualifying screen shows. GetRaceData must run
 * first to fill raceData from the active championship's grid. GetQualifyData then combines the
 * player's performance position with the driver modifier into a clamped grid slot.
 * GetSponsorTrialQualifyData returns fixed figures and needs no race data.
 */
using UnityEngine;

//===========================================================================
public class rcQualifyData
{
    public int championshipID;
    public int raceID;
    public rtmSponsorTarget target;
    /// <summary>
    /// Null until GetRaceData runs, and GetQualifyData and GetNbRacers read it without a check.
    /// </summary>
    public rtmQualifyingGrid.RaceData raceData;

    public void GetRaceData()
    {
        // Looks up the grid by the active championship's ID together with raceID; the
        // championshipID field is not used here.
        raceData = rtmGameData.Instance.qualificationGrids.GetRaceGrid_NEW( rtmGameData.Instance.ActiveChampionship.ChampionshipID, raceID );
    }

    public struct QualifyData
    {
        public int CarPosition;
        public int DriverModifier;
        public int FinalGridPosition;
        public int RaceNumber;
        public int TotalRaces;
        public string SponsorObjective;
    }
	
	public QualifyData GetQualifyData()
    {
        QualifyData data;
        data = new QualifyData();
        
        data.CarPosition = raceData.GetPositionForPlayerPerformance(rtmGameData.Instance.GetPlayerPerformance());
        
        if (rcMicroGame_StartingGrid.CanRunStartingGridGame)
        {
            data.CarPosition++; // it is calculated at zero but the game will think it is at 1
        }

		// The user's driver modifier is negated, so a positive modifier moves the car toward slot
		// 0. Example: CarPosition 7 and a modifier of 2 give -2 and a final slot of 5. CarPosition
		// 1 and a modifier of 3 give -2, which is clamped to 0.
		data.DriverModifier = -rtmGameData.Instance.user.GetDriverModifier();
        data.FinalGridPosition = Mathf.Clamp(data.CarPosition + data.DriverModifier, 0, 19);
        data.RaceNumber = rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber;
        data.TotalRaces = rtmGameData.Instance.ActiveChampionship.NumRaces;

        // SponsorObjective stays null when there is no current race data or no sponsor target.
        if( LoadedGameData.Instance().CurrentRaceData != null &&
			LoadedGameData.Instance().CurrentRaceData.sponsorTarget != null)
        {
            data.SponsorObjective = LoadedGameData.Instance().CurrentRaceData.sponsorTarget.GetTargetString();
            
        }
        return data;
    }

	public QualifyData GetSponsorTrialQualifyData()
	{
		QualifyData data;
		data = new QualifyData();
        
		// Fixed tutorial figures: slot 4 with no modifier clamps to a final slot of 4, in race 2
		// of 2.
		data.CarPosition = 4;
        
		data.DriverModifier = 0;
		data.FinalGridPosition = Mathf.Clamp(data.CarPosition + data.DriverModifier, 0, 19);
		data.RaceNumber = 2;
		data.TotalRaces = 2;
        data.SponsorObjective = Localization.Get("TUT_SPONSOR_OBJECTIVE");

		return data;
	}

    public int GetNbRacers()
    {
        // Opponents plus the player, so eight opponents give nine racers.
        return raceData.OppositonDriverOrder.Count + 1;
    }
}
