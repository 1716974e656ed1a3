/*
 * Tracks a player's run through one championship as parallel per-slot lists (racer number, points,
 * car type, paint, sponsor, team name), where slot 0 is named PLAYER. StartChampionship or Load
 * fills the lists, UpdateChampionship adds points after each race, and SaveProgress writes them to
 * player settings as comma-separated strings keyed by championship ID. FillCarTypesAndPaintJobs
 * picks opponent liveries from the championship's elite and normal cars, and UpdateStandings
 * rebuilds the sorted standings that PositionForNumber reads. All lists must stay the same length,
 * because every method indexes them with one shared slot index.
 */
using UnityEngine;
using System.Collections.Generic;

// This class is meant to store information about the championships and what the players progress is on said championships.

public class rtmChampionshipProgress
{
	/// <summary>
	/// Key into the player-settings stores that SaveProgress writes and Load reads; only Load sets
	/// it.
	/// </summary>
	public int progressChampionshipID {get; private set;}
	/// <summary>
	/// Zero means no run is in progress; Load takes it from the stored championship info and
	/// UpdateChampionship reads it back after each race, so it is never part of the saved comma
	/// strings.
	/// </summary>
	public int progressRaceNumber {get; private set;}
	
	/// <summary>
	/// Racer number per slot; UpdateChampionship finds a racer's slot with IndexOf, so with a
	/// repeated number only the first matching slot gets points.
	/// </summary>
	public List<int> progressCars {get; private set;}
	
	public List<string> progressTeamNames {get; private set;}
	
	public List<int> progressPoints {get; private set;}
	
	/// <summary>
	/// Car type, paint index and sponsor index per slot, all regenerated together by
	/// FillCarTypesAndPaintJobs.
	/// </summary>
	public List<int> progressCarTypes {get; private set;}
	
	public List<int> progressPaintConfigIndicies {get; private set;}
	
	public List<int> progressSponsorIndicies {get; private set;}
	
	/// <summary>
	/// Rebuilt from the parallel lists by UpdateStandings, highest points first.
	/// </summary>
	public List<Standing> standings {get; private set;} //not saved
	
	public enum Properties
	{
		progress_id = 0,
		progress_championship_id = 1,
		progress_race = 2,
		progress_cars = 3,
		progress_points = 4,
		progress_complete = 5
	};
	
	/// <summary>
	/// Only standings is created here; the progress lists stay null until Load or the copy
	/// constructor assigns them, and StartChampionship clears them, so Load must run before it.
	/// </summary>
	public rtmChampionshipProgress()
	{
		standings = new List<Standing>();
	}
	
	/// <summary>
	/// Each list is copied into a new list, so later edits to one object's lists leave the other
	/// alone; the Standing objects inside standings are the same references in both.
	/// </summary>
	public rtmChampionshipProgress( rtmChampionshipProgress other )
	{
		progressChampionshipID = other.progressChampionshipID;
		progressRaceNumber = other.progressRaceNumber;
		progressCars = new List<int>( other.progressCars );
		progressPoints = new List<int>( other.progressPoints );
		progressTeamNames = new List<string>( other.progressTeamNames );
		progressCarTypes = new List<int>( other.progressCarTypes );
		progressPaintConfigIndicies = new List<int>( other.progressPaintConfigIndicies );
		progressSponsorIndicies = new List<int>( other.progressSponsorIndicies );
		standings = new List<Standing>( other.standings );
	}
	
	/// <summary>
	/// Reads the championship info of the current car, not of progressChampionshipID; an attempt
	/// count of 2 or more gives true, 0 or 1 gives false.
	/// </summary>
	public bool ChampionshipComplete()
	{		
		if(rtmGameData.Instance.GetCurrentCarChampionshipInfo().ChampionshipAttempt > 1)
		{
			return true;	
		}
		return false;
	}
	
	//Called manually when appropriate since this probably wont change mid-game
	public void SaveProgress()
	{			
		// Make string to save cars & points
		string carSave = string.Empty;
		string pointsSave = string.Empty;
		string carTypeSave = string.Empty;
		string paintSave = string.Empty;
		string sponsorSave = string.Empty;
		// All five lists are read at each index below progressCars.Count, so every one must be at
		// least that long.
		for(int i = 0; i < progressCars.Count; ++i)
		{
			carSave += progressCars[i].ToString() + ",";	
			pointsSave += progressPoints[i].ToString() + ",";
			carTypeSave += progressCarTypes[i].ToString() + ",";
			paintSave += progressPaintConfigIndicies[i].ToString() + ",";
			sponsorSave += progressSponsorIndicies[i].ToString() + ",";
		}
		// Trims the trailing comma: cars [7, 12, 3] build "7,12,3," and become "7,12,3", the form
		// Load later hands to rcUtils.ListFromStr.
		carSave = carSave.Remove(carSave.LastIndexOf(","));
		pointsSave = pointsSave.Remove(pointsSave.LastIndexOf(","));
		carTypeSave = carTypeSave.Remove(carTypeSave.LastIndexOf(","));
		paintSave = paintSave.Remove(paintSave.LastIndexOf(","));
		sponsorSave = sponsorSave.Remove(sponsorSave.LastIndexOf(","));
		
		// Save string in object
		PlayerSettings playerSettings = rcObjectMgr.playerSettings;
		// Each string goes into a player-settings store indexed by championship ID; no profile
		// save is made in this method.
		playerSettings.ActiveChampionshipCars[progressChampionshipID] = carSave;
		playerSettings.ActiveChampionshipPoints[progressChampionshipID] = pointsSave;
		playerSettings.ActiveChampionshipCarTypes[progressChampionshipID] = carTypeSave;
		playerSettings.ActiveChampionshipPaintIndicies[progressChampionshipID] = paintSave;
		playerSettings.ActiveChampionshipSponsorIndicies[progressChampionshipID] = sponsorSave;
	}
	
	public void Load(int championshipID)
	{
		// Only when the stored race number is above zero are the comma strings parsed and the
		// names and standings rebuilt.
		progressChampionshipID = championshipID;
		
		PlayerSettings playerSettings = rcObjectMgr.playerSettings;
		
		rtmGameData gameData = rtmGameData.Instance;
		PlayerSettings.CarChampionshipInfo userInfo = gameData.GetCarChampionshipInfo(championshipID);
		
		progressRaceNumber = userInfo.RaceNumber;
		
		if(progressRaceNumber > 0)
		{
			progressCars = rcUtils.ListFromStr(playerSettings.ActiveChampionshipCars[championshipID]);
			progressPoints = rcUtils.ListFromStr(playerSettings.ActiveChampionshipPoints[championshipID]);
			progressCarTypes = rcUtils.ListFromStr(playerSettings.ActiveChampionshipCarTypes[championshipID]);
			progressPaintConfigIndicies = rcUtils.ListFromStr(playerSettings.ActiveChampionshipPaintIndicies[championshipID]);
			progressSponsorIndicies = rcUtils.ListFromStr(playerSettings.ActiveChampionshipSponsorIndicies[championshipID]);
			
			// The enum overload of GetChampionship looks up by list position and does not call
			// LoadProgress; a null result returns at once, leaving team names and standings
			// unbuilt.
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship((rtmChampionships.Championship)championshipID);
			if(champ == null)
				return;
				
			// set the team names (opponent car #01 vs opponent car #02 etc)
			progressTeamNames = new List<string>(progressCars.Count);
			// Slot 0 is always the player; slots 1 onward get localization keys prefix_01,
			// prefix_02 and so on, so slot 5 uses prefix_05.
			progressTeamNames.Add("PLAYER");
			for(int index = 1; index < progressCars.Count; ++index)
			{
				progressTeamNames.Add(Localization.Get(champ.GetTeamNamePrefix() + "_" + index.ToString("00")));
			}
			// Appearance lists whose lengths differ from the car list are regenerated with fresh
			// sponsors and saved at once, so UpdateStandings can index every list by slot.
			if(progressCarTypes.Count != progressCars.Count || progressPaintConfigIndicies.Count != progressCars.Count || progressSponsorIndicies.Count != progressCars.Count)
			{
				FillCarTypesAndPaintJobs( progressCars.Count, champ, true );
				SaveProgress();	
			}
			UpdateStandings();
		}
		else
		{
			// A negative stored race number also lands here and becomes zero.
			progressRaceNumber = 0;
		}	
		
		// Any list still null becomes empty, so later Count and Clear calls work when no run is in
		// progress.
		if(progressCars == null) progressCars = new List<int>();
		if(progressPoints == null) progressPoints = new List<int>();
		if(progressCarTypes == null) progressCarTypes = new List<int>();
		if(progressPaintConfigIndicies == null) progressPaintConfigIndicies = new List<int>();
		if(progressSponsorIndicies == null) progressSponsorIndicies = new List<int>();
	}
	
	private void UpdateStandings()
	{
		// Clearing first gives exactly one Standing per slot on every call.
		standings.Clear();
		for(int i = 0; i < progressCars.Count; ++i)
		{
			standings.Add(new Standing( progressCars[i], progressPoints[i], progressTeamNames[i], 
				progressCarTypes[i], progressPaintConfigIndicies[i], progressSponsorIndicies[i] ));
		}
		// Sorting by points ascending and then reversing gives highest points first; List.Sort is
		// not stable, so tied slots may come out in any order.
		standings.Sort(delegate(Standing x, Standing y) 
        {
			return x.points.CompareTo(y.points);
		});
		standings.Reverse();
	}
	
	/// <summary>
	/// For each finisher, finds its slot by racer number and adds the race points that the game
	/// values give for its finishing position, e.g. slot 3's points grow by
	/// GetRacePoints(CurrentPosition).
	/// </summary>
	public void UpdateChampionship(List<rcRTMRacer> racers, rtmChampionship championship)
	{
		for(int i = 0; i < racers.Count; ++i)
		{
			int carInd = progressCars.IndexOf(racers[i].RacerNumber);	
			progressPoints[carInd] += rtmGameData.Instance.gameValues.GetRacePoints(racers[i].CurrentPosition);	
		}
		
		UpdateStandings();
		
		// CompleteCurrentRace advances the stored championship info, so the race number is read
		// back only after it, and then everything is saved.
		rtmGameData.Instance.CompleteCurrentRace();
		
		progressRaceNumber = rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber;
		SaveProgress();
	}
	
	public void CheckOppCars(rtmChampionship championship)
	{
		// Only the last slot's car type is tested; if the championship rejects it, car types and
		// paints are redrawn for every slot with sponsors kept, then saved. progressCarTypes must
		// not be empty.
		if(!championship.IsOppVehicleTypeCorrect((rcVehicleFactory.eCarType)progressCarTypes[progressCarTypes.Count-1]))
		{
			FillCarTypesAndPaintJobs(progressCarTypes.Count, championship, false);
			SaveProgress();
		}
	}
	
	//generate a list of possible combinations, based on the championship's allowed cars.
	//we need a list to be able to sort them into 'better' and 'worse' buckets
	private void FillComboLists( rtmChampionship championship, 
		List<KeyValuePair<rcVehicleFactory.eCarType, int> > possibleEliteCarPaintCombos, 
		List<KeyValuePair<rcVehicleFactory.eCarType, int> > possibleNormalCarPaintCombos )
	{
		// The player's current car type and paint pair is left out of both lists, so no opponent
		// gets the player's exact livery.
		rcVehicleFactory.eCarType playerCarType = rtmGameData.Instance.user.currentCar.factoryCarType;
		int playerPaintIndex = rtmGameData.Instance.user.currentCar.userPaintJob;
		
		// Pairs are appended without clearing, so a call adds to whatever the lists still hold.
		for(int eliteCarIdx =0; eliteCarIdx < championship.ChampionshipEliteCars.Count; ++eliteCarIdx)
		{
			rtmCar carTeam = championship.ChampionshipEliteCars[eliteCarIdx];
			// Tier1_5 cars are never offered as opponents.
			if(carTeam.factoryCarType == rcVehicleFactory.eCarType.Tier1_5)
				continue;
				
			List<int> carPaintIndicies = carTeam.paintItemsOrder;
			int numPaints = rcObjectMgr.gameController.VehicleFactory.GetNumPaintJobs(carTeam.factoryCarType);
			for(int paintIdx = 0; paintIdx < carPaintIndicies.Count-1; ++paintIdx)
			{
				// paintItemsOrder entries are treated as one-based: entry 3 becomes paint 2, and
				// it is kept only if below the factory's paint-job count for that car type.
				int paintItem = carTeam.paintItemsOrder[paintIdx] -1;
				if(paintItem < numPaints)
				{
					if(carTeam.factoryCarType == playerCarType && paintItem == playerPaintIndex)
						continue;
					possibleEliteCarPaintCombos.Add(new KeyValuePair<rcVehicleFactory.eCarType, int>(carTeam.factoryCarType, paintItem));
				}
			}
		}
		
		// Same filtering as the elite pass, feeding the normal list.
		for(int normalCarIdx =0; normalCarIdx < championship.ChampionshipNormalCars.Count; ++normalCarIdx)
		{
			rtmCar carTeam = championship.ChampionshipNormalCars[normalCarIdx];
			if(carTeam.factoryCarType == rcVehicleFactory.eCarType.Tier1_5)
				continue;
				
			List<int> carPaintIndicies = carTeam.paintItemsOrder;
			int numPaints = rcObjectMgr.gameController.VehicleFactory.GetNumPaintJobs(carTeam.factoryCarType);
			for(int paintIdx = 0; paintIdx < carPaintIndicies.Count-1; ++paintIdx)
			{
				int paintItem = carTeam.paintItemsOrder[paintIdx] -1;
				if(paintItem < numPaints)
				{
					if(carTeam.factoryCarType == playerCarType && paintItem == playerPaintIndex)
						continue;
					possibleNormalCarPaintCombos.Add(new KeyValuePair<rcVehicleFactory.eCarType, int>(carTeam.factoryCarType, paintItem));
				}
			}
		}
	}
	
	/// <summary>
	/// Draws a (car type, paint) pair for each of numRacers slots without replacement from the
	/// combo lists; sponsors are redrawn only when doSponsorNames is true, otherwise the existing
	/// sponsor list is left unchanged.
	/// </summary>
	private void FillCarTypesAndPaintJobs(int numRacers, rtmChampionship championship, bool doSponsorNames)
	{
		progressCarTypes.Clear();
		progressPaintConfigIndicies.Clear();
		if(doSponsorNames)
		{
			progressSponsorIndicies.Clear();	
		}
		
		List<KeyValuePair<rcVehicleFactory.eCarType, int> > possibleEliteCarPaintCombos = new List<KeyValuePair<rcVehicleFactory.eCarType, int> >();
		List<KeyValuePair<rcVehicleFactory.eCarType, int> > possibleNormalCarPaintCombos = new List<KeyValuePair<rcVehicleFactory.eCarType, int> >();
		
		FillComboLists(championship, possibleEliteCarPaintCombos, possibleNormalCarPaintCombos);
		
		for(int carIdx = 0; carIdx < numRacers; ++carIdx)
		{			
			// Once both pools are used up they are refilled, so pairs repeat only after that
			// point.
			if(possibleEliteCarPaintCombos.Count == 0 && possibleNormalCarPaintCombos.Count == 0)
			{
				FillComboLists(championship, possibleEliteCarPaintCombos, possibleNormalCarPaintCombos);
			}
			
			//now pick our combo for this car
			rcVehicleFactory.eCarType carType;
			int paintIdx;
			List<KeyValuePair<rcVehicleFactory.eCarType, int> > chosenList = null;
			// Elite chance falls by slot: slot 0 gets 90, slot 4 gets 50, slot 9 and later get 0.
			// Random.Range(0, 100) yields 0 to 99, so the test passes 91 times in 100 for slot 0
			// and once in 100 at a chance of 0.
			int chanceForEliteCar = (carIdx < 10)? (100 - ((carIdx+1) * 10)) : 0;
			if(Random.Range(0, 100) <= chanceForEliteCar && possibleEliteCarPaintCombos.Count > 0)
			{
				chosenList = possibleEliteCarPaintCombos;
			}
			else if (possibleNormalCarPaintCombos.Count > 0)
			{
				chosenList = possibleNormalCarPaintCombos;
			}
			else
			{
				// Reached when the normal pool is empty, whatever the roll was.
				chosenList = possibleEliteCarPaintCombos;
			}
			
			int rand = Random.Range(0, chosenList.Count);
			carType = chosenList[rand].Key;
			paintIdx = chosenList[rand].Value;
			// Removing the pick stops two slots drawing the same pair until a refill.
			chosenList.RemoveAt(rand);
			int sponsorIdx;
			if(doSponsorNames)
			{
				// A random entry of the championship's RivalSponsors, so two slots can share a
				// sponsor.
				sponsorIdx = championship.RivalSponsors[ Random.Range(0, championship.RivalSponsors.Count)];	
			}
			else
			{
				sponsorIdx = progressSponsorIndicies[carIdx];
			}
			
			progressCarTypes.Add((int)carType);
			progressPaintConfigIndicies.Add(paintIdx);
			if(doSponsorNames)
				progressSponsorIndicies.Add(sponsorIdx);
		}
	}
	
	/// <summary>
	/// Starts a fresh run with one slot per racer number in the given order, all on zero points,
	/// and slot 0 named PLAYER.
	/// </summary>
	public void StartChampionship(List<int> racerNumbers, rtmChampionship championship)
	{	
		progressCars.Clear();
		progressPoints.Clear();		
		for(int i = 0; i < racerNumbers.Count; ++i)
		{
			progressCars.Add(racerNumbers[i]);
			progressPoints.Add(0);
		}
		
		// set the team names (opponent car #01 vs opponent car #02 etc)
		progressTeamNames = new List<string>(progressCars.Count);
		progressTeamNames.Add("PLAYER");
		for(int index = 1; index < progressCars.Count; ++index)
		{
			progressTeamNames.Add(Localization.Get(championship.GetTeamNamePrefix() + "_" + index.ToString("00")));
		}
		FillCarTypesAndPaintJobs( racerNumbers.Count, championship, true );
		
		// Saved before progressRaceNumber becomes 1; the race number is not among the saved
		// strings.
		SaveProgress();
		
		progressRaceNumber = 1;
		
		UpdateStandings();
	}
	
	/// <summary>
	/// Returns the zero-based standings index for a racer number.
	/// </summary>
	public int PositionForNumber( int rNumber )
	{
		// Stays -1 when the number is absent; the tie walk then starts at -2 and does not run, so
		// -1 is returned.
		int thisVal = -1;
		int thisCarsPoints = -1;
		for(int i = 0; i < standings.Count; ++i)
		{
			if(standings[i].car == rNumber)
			{
				thisVal = i;
				thisCarsPoints = standings[i].points;
				break;
			}
		}
		
		//if it lands on the player, make sure there isn't a "better" one tied with him
		for(int i = thisVal-1; i >= 0; --i)
		{
			// With points [30, 20, 20, 20] and the car at index 3, the walk stops at index 1 and
			// returns 1, so tied cars share the best place among them.
			if(standings[i].points == thisCarsPoints)
			{
				thisVal = i;
			}
			else
			{
				break;
			}
		}
		
		return thisVal;
	}
	
	/// <summary>
	/// One row of the standings table, built by UpdateStandings from a single slot.
	/// </summary>
	public class Standing
	{
		public int car;
		public int points;
		public string teamName = string.Empty;
		public int carType = -1;
		public int paintConfigIndex = -1;
		public string sponsorName = string.Empty;
		
		public Standing(int _car, int _pts, string _name, int _carType, int _paintConfigIndex, int _sponsorIndex)
		{
			car = _car;
			points = _pts;
			teamName = _name;
			carType = _carType;
			paintConfigIndex = _paintConfigIndex;
			// The sponsor index is turned into a texture alias name, so it must be a valid index
			// into SponsorTextureAliases.
			sponsorName = rcRTMStaffTexture.SponsorTextureAliases[_sponsorIndex];
		}
	}
}
