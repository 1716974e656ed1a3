/*
 * Models one championship: its configuration parsed from a data row by Load, the cars it uses, and
 * the staff XP target the rivals play to, while race-by-race state lives in a separate
 * rtmChampionshipProgress. Load needs the car roster in rtmGameData.Instance.cars already loaded,
 * because car IDs are resolved there. LoadProgress creates and reloads the progress object, and
 * GetChampionshipProgress calls it on every use; StartChampionship, CompleteRace and the standings
 * methods delegate to that object. Staff XP is computed from the team's average level and written
 * into playerSettings.ActiveChampionshipStaffXP, and SetChampStaffXP restores it from there on the
 * next load.
 */
using UnityEngine;
using System.Collections.Generic;


public class rtmChampionship 
{
	public rtmChampionship() 
	{

	}

	/// <summary>
	/// Copies only the ID and the progress object, and reading other's progress runs its
	/// LoadProgress. Every configuration field here stays at its default until Load runs.
	/// </summary>
	public rtmChampionship(rtmChampionship other) 
	{
		m_championshipID = other.m_championshipID;
		m_championshipProgress = other.GetChampionshipProgress();
	}

	/// <summary>
	/// Holds 10 only until Load overwrites it with the numRaces column.
	/// </summary>
	private int m_numRaces = 10;
	public int NumRaces { get{ return m_numRaces; } }

	/// <summary>
	/// Null until LoadProgress runs with a game controller present or SetChampionshipProgress
	/// supplies one; the methods that delegate to it need it set.
	/// </summary>
	private rtmChampionshipProgress m_championshipProgress;

	private int m_championshipID;
	public int ChampionshipID { get{ return m_championshipID; } }

	private string m_localisedTitle;
	public string LocalisedTitle { get{ return m_localisedTitle; } }

	private string m_localisedTitle2;
	public string LocalisedTitle2 { get { return m_localisedTitle2; } }

	private string m_localisedName;
	public string LocalisedName { get{ return m_localisedName; } }

	private string m_localisedCarName;
	public string LocalisedCarName { get{ return m_localisedCarName; } }

	public string LocalisedUnlockedName { get; private set; }

	public enum ChampionshipEventType { Standard, ManufacEvent }
	public ChampionshipEventType EventType { get; private set; }

	public List<int> ChampsUnlocked { get; private set; }
	public int UnlockNextPos { get; private set; }
	public int UnlockReward { get; private set; }
	
	public List<rtmCar> ChampionshipCars { get; private set; }
	public List<rtmCar> ChampionshipEliteCars { get; private set; }
	public List<rtmCar> ChampionshipNormalCars { get; private set; }
		
	public int QualifyingGridId { get; private set; }
	public int ChampStaffXPDiff { get; private set; }
	public int ChampStaffXP { get; private set; }
	
	
	public rcTrackFactory.eTrackType ChampionshipTrack { get; private set; }
	public int NumLapsPerRace { get; private set; }

	public int OfferLoanCarFirstTime { get; private set; }

	public bool HasCar(int carID)
	{
		foreach(rtmCar car in ChampionshipCars)
		{
			if (car.carID == carID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Iterates from the end so RemoveAt does not shift entries not yet visited. Each excluded car
	/// is also taken out of the elite and normal lists so the three lists stay consistent.
	/// </summary>
	public void RemoveExcludedCars()
	{
		for (int i = ChampionshipCars.Count - 1; i >= 0; i--)
		{
			rtmCar car = ChampionshipCars[i];
			if (car.IsExcluded)
			{
				ChampionshipCars.RemoveAt(i);
				ChampionshipEliteCars.Remove(car);
				ChampionshipNormalCars.Remove(car);
			}
		}
	}

	public int RivalNamesIndex { get; private set; }
	public int ChampionshipCollisionDifficulty { get; private set; }
	public int ChicanePercentChange { get; private set; }

	public enum ChampStaffXPMode
	{
		Unlock,
		Play,
		Fixed
	}
	public ChampStaffXPMode StaffXPMode { get; private set; }

	/// <summary>
	/// Pads the index to two digits, so index 3 gives SAMPLE_TEAM_03 and 12 gives SAMPLE_TEAM_12.
	/// </summary>
	public string GetTeamNamePrefix()
	{
		return "SAMPLE_TEAM_" + RivalNamesIndex.ToString("00");
	}

	public List<int> RivalSponsors { get; private set; }
	public rcRTMSponsorPayout.SponsorPayoutType SponsorPayoutType { get; private set; }

	/// <summary>
	/// True only for championship IDs 2, 3 and 4.
	/// </summary>
	public bool HasChicanes()
	{
		return ChampionshipID > 1 && ChampionshipID <= 4;
	}

	/// <summary>
	/// Maps the ID to one bit, so ID 3 gives 2^3 = 8. Mathf.Pow works in float, and the cast
	/// truncates the result.
	/// </summary>
	public rcMicroGameConfigurations.ChampionshipType GetChampType()
	{
		return (rcMicroGameConfigurations.ChampionshipType)Mathf.Pow(2, ChampionshipID);
	}

	public rtmChampionships.Championship GetChampEnum()
	{
		return (rtmChampionships.Championship)ChampionshipID;
	}

	/// <summary>
	/// In a manufacturer event an opponent's type must equal the model of the car for the current
	/// race; in a standard event every type passes.
	/// </summary>
	public bool IsOppVehicleTypeCorrect(rcVehicleFactory.eCarType carType)
	{

		if (EventType == ChampionshipEventType.ManufacEvent)
		{
			rcVehicleFactory.eCarType type = rcVehicleFactory.GetCarModel(GetCarForMEvent());
			return type == carType;
		}
		return true;
	}

	/// <summary>
	/// Uses the first car's championship unlock state as the answer for the whole list; an empty
	/// list gives false.
	/// </summary>
	public bool CanCarsBeBought()
	{
		if (ChampionshipCars.Count == 0)
		{
			return false;
		}
		rtmCar testCar = ChampionshipCars[0];
		return testCar.IsCarChampionshipUnlocked();
	}

	/// <summary>
	/// Standard events pick uniformly among ChampionshipCars, since Unity's int Random.Range
	/// excludes the upper bound, so the list must not be empty. For championships 1 and 12 the draw
	/// repeats until the model is not Tier1_5.
	/// </summary>
	public rcVehicleFactory.eCarType GetRandomOpponentVehicle()
	{
		if (EventType == ChampionshipEventType.ManufacEvent)
		{
			return rcVehicleFactory.GetCarModel(GetCarForMEvent());
		}
		else
		{
			rcVehicleFactory.eCarType rType =  rcVehicleFactory.GetCarModel(ChampionshipCars[Random.Range(0, ChampionshipCars.Count)]);
			if (m_championshipID == 1 || m_championshipID == 12)
			{
				while (rType == rcVehicleFactory.eCarType.Tier1_5)
				{
					rType = rcVehicleFactory.GetCarModel(ChampionshipCars[Random.Range(0, ChampionshipCars.Count)]);
				}
			}
			return rType;
		}
	}

	/// <summary>
	/// Valid only when GetCarOrderIndexForMEvent is not -1, that is, in a manufacturer event with
	/// two or three cars.
	/// </summary>
	public rtmCar GetCarForMEvent()
	{
		return ChampionshipCars[GetCarOrderIndexForMEvent()];
	}

	/// <summary>
	/// Splits the race number across the cars. With two cars, races up to 5 use index 0 and later
	/// ones index 1; with three cars, races 1-3, 4-6 and 7 onward use 0, 1 and 2. Example: race 5
	/// of a three-car event gives 1. Any other car count gives -1.
	/// </summary>
	public int GetCarOrderIndexForMEvent()
	{
		if (EventType != ChampionshipEventType.ManufacEvent)
		{
			return -1;
		}
		int raceNum = rcObjectMgr.playerSettings.carChampionships[m_championshipID].RaceNumber;
		if (ChampionshipCars.Count == 2)
		{
			if (raceNum <= 5)
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}
		else if (ChampionshipCars.Count == 3)
		{
			if (raceNum <= 3)
			{
				return 0;
			}
			else if (raceNum <=6)
			{
				return 1;
			}
			else 
			{
				return 2;
			}
		}
		return -1;
	}

	/// <summary>
	/// True when every championship car's ID is in the garage, including when the list is empty.
	/// </summary>
	public bool DoesUserHaveAllCarsForMEvent()
	{
		foreach (rtmCar car in ChampionshipCars)
		{
			if (!rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Parses every column of one championship row. Enum columns go through Enum.Parse, so an
	/// unknown name throws ArgumentException, and numeric columns throw FormatException on
	/// non-numeric text.
	/// </summary>
	public void Load(rcGenericDataLoader.DataCluster data)
	{
		m_championshipID = System.Convert.ToInt32(data.GetValueForKey("id", "0"));
		string titleID = System.Convert.ToString(data.GetValueForKey("titleID", "0"));
		m_localisedTitle = Localization.Get(titleID);
		// The second title uses the title key with _2 appended.
		m_localisedTitle2 = Localization.Get(titleID + "_2");
		string nameID = System.Convert.ToString(data.GetValueForKey("nameID", "0"));
		m_localisedName = Localization.Get(nameID);
		string unlockedNameID = System.Convert.ToString(data.GetValueForKey("unlockedName", "0"));
		LocalisedUnlockedName = Localization.Get(unlockedNameID);
		string carNameID = System.Convert.ToString(data.GetValueForKey("carNameID", "0"));
		m_localisedCarName = Localization.Get(carNameID);
		m_numRaces = System.Convert.ToInt32(data.GetValueForKey("numRaces", "0"));
		string type = System.Convert.ToString(data.GetValueForKey("champType", "0"));
		EventType = (ChampionshipEventType)System.Enum.Parse(typeof(ChampionshipEventType), type);

		//This may be an "ALL" this special case is handled for zalneren!
		ChampionshipCars = new List<rtmCar>();
		string carString = data.GetValueForKey("carsInChamp", "0");
		if (carString == "ALL")
		{
			foreach (rtmCar car in rtmGameData.Instance.cars.GetCarList())
			{
				ChampionshipCars.Add(car);
			}
		}
		else
		{
			// Otherwise the column is a pipe-separated ID list such as 3|7|12; IDs not found in
			// the roster are dropped.
			string[] cars = carString.Split('|');
			rtmCars cRep = rtmGameData.Instance.cars;
			foreach (string car in cars)
			{
				rtmCar c = cRep.GetCarWithID(System.Convert.ToInt32(car));
				if (c != null)
				{
					ChampionshipCars.Add(c);
				}
			}
		}
		ChampsUnlocked = new List<int>();
		string champsUnlocked = data.GetValueForKey("champsUnlocked", "0");
		// A value of -1 means this championship unlocks nothing. MAX stores the MAX_CHAMPIONSHIPS
		// value as the single entry; any other value is a pipe-separated ID list.
		if (champsUnlocked != "-1")
		{
			if (champsUnlocked == "MAX")
			{
				ChampsUnlocked.Add((int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS);
			}
			else
			{
				string[] champs = champsUnlocked.Split('|');
				foreach (string champ in champs)
				{
					ChampsUnlocked.Add(System.Convert.ToInt32(champ));
				}
			}
		}
		UnlockNextPos = System.Convert.ToInt32(data.GetValueForKey("unlockNextPos", "0"));
		UnlockReward = System.Convert.ToInt32(data.GetValueForKey("unlockReward", "0"));
		ChampionshipEliteCars = new List<rtmCar>();
		ChampionshipNormalCars = new List<rtmCar>();
		// A car with any premium price goes to the elite list and every other car to the normal
		// list, so together the two lists partition ChampionshipCars.
		for (int j = 0; j < ChampionshipCars.Count; j++)
		{
			rtmCar car = ChampionshipCars[j];
			if (car.carPricePremium > 0)
			{
				ChampionshipEliteCars.Add(car);
			}
			else
			{
				ChampionshipNormalCars.Add(car);
			}
		}

		QualifyingGridId = System.Convert.ToInt32(data.GetValueForKey("qualifyingGridId", "0"));
		ChampStaffXPDiff = System.Convert.ToInt32(data.GetValueForKey("avgStaffXPDiff", "0"));
		StaffXPMode = (ChampStaffXPMode)System.Enum.Parse(typeof(ChampStaffXPMode), data.GetValueForKey("avgStaffXPMode", "0"));
		// In Fixed mode the diff column is the absolute XP. Other modes leave -1 until
		// UnlockChampionship, StartChampionship or SetChampStaffXP supplies a value.
		if (StaffXPMode == ChampStaffXPMode.Fixed)
			ChampStaffXP = ChampStaffXPDiff;
		else 
			ChampStaffXP = -1;


		string trackName = System.Convert.ToString(data.GetValueForKey("track", "0"));
		ChampionshipTrack = (rcTrackFactory.eTrackType)System.Enum.Parse(typeof(rcTrackFactory.eTrackType), trackName);
		NumLapsPerRace = System.Convert.ToInt32(data.GetValueForKey("lapsPerRace", "0"));

		OfferLoanCarFirstTime = System.Convert.ToInt32(data.GetValueForKey("offerLoanCarFirstTime", "0"));

		RivalNamesIndex = System.Convert.ToInt32(data.GetValueForKey("rivalNamesIndex", "0"));

		ChampionshipCollisionDifficulty = System.Convert.ToInt32(data.GetValueForKey("collisionDifficulty", "0"));
		ChicanePercentChange = System.Convert.ToInt32(data.GetValueForKey("chicaneChance", "0"));

		RivalSponsors = new List<int>();
		string rivalSponsorsString = data.GetValueForKey("rivalSponsors", "0");
		// A value of -1 means no sponsors. Otherwise each listed sponsor is decremented by one, so
		// 3|7 is stored as 2 and 6.
		if (rivalSponsorsString != "-1")
		{
			string[] sponsors = rivalSponsorsString.Split('|');
			foreach (string sponsor in sponsors)
			{
				RivalSponsors.Add(System.Convert.ToInt32(sponsor) - 1);
			}
		}
		SponsorPayoutType = (rcRTMSponsorPayout.SponsorPayoutType)System.Enum.Parse(typeof(rcRTMSponsorPayout.SponsorPayoutType), data.GetValueForKey("sponsorPayoutType", "0"));
	}

	public void CheckOppCars()
	{
		m_championshipProgress.CheckOppCars(this );
	}

	/// <summary>
	/// Numbers handed to AI racers by StartChampionship. It has 19 entries, which bounds how many
	/// distinct numbers can be drawn from it.
	/// </summary>
	public static int[] s_RacerNumbersPool = new int[] {1, 5, 6, 14, 18, 20, 23, 26, 31, 35, 40, 42, 45, 60, 69, 74, 79, 88, 92};

	/// <summary>
	/// Does nothing while rcObjectMgr.gameController is null. Otherwise it creates the progress
	/// object on first use, restores the stored staff XP, then reloads progress for this
	/// championship ID.
	/// </summary>
	public void LoadProgress()
	{
		if (rcObjectMgr.gameController != null)
		{
			if (m_championshipProgress == null)
			{
				m_championshipProgress = new rtmChampionshipProgress();
			}
			SetChampStaffXP();
			m_championshipProgress.Load(m_championshipID);
		}
	}

	/// <summary>
	/// A stored value of -1 means nothing was saved, and in that case the current ChampStaffXP is
	/// kept.
	/// </summary>
	public void SetChampStaffXP()
	{
		//make sure it's using the right value
		if (rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[ChampionshipID] != -1)
		{
			ChampStaffXP = rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[ChampionshipID];
		}
	}

	/// <summary>
	/// Replaces the progress object and saves it straight away.
	/// </summary>
	public void SetChampionshipProgress(rtmChampionshipProgress progress)
	{
		m_championshipProgress = progress;
		m_championshipProgress.SaveProgress();
	}

	/// <summary>
	/// Only race 1 recomputes. An already won championship uses the team average level, and any
	/// unwon championship other than IDs 1-4 uses the average plus ChampStaffXPDiff, e.g. 12 + 3 =
	/// 15. IDs 1-4 and every later race use ChampStaffXP.
	/// </summary>
	public int GetChampStaffPar()
	{
		if (rtmGameData.Instance.GetCarChampionshipInfo(ChampionshipID).RaceNumber == 1)
		{
			if (rcObjectMgr.playerSettings.ChampionshipsWon.Contains(ChampionshipID))
				return rtmGameData.Instance.user.userTeam.GetTeamAvgLevel();
			else if (ChampionshipID != 1
			         && ChampionshipID != 2
			         && ChampionshipID != 3
			         && ChampionshipID != 4)
				return rtmGameData.Instance.user.userTeam.GetTeamAvgLevel () + ChampStaffXPDiff;
			return ChampStaffXP;
		}
		return ChampStaffXP;
	}

	/// <summary>
	/// Acts only in Unlock mode: it fixes the XP from the team average at unlock time and stores it
	/// per championship so later loads restore it.
	/// </summary>
	public void UnlockChampionship()
	{
		if (StaffXPMode == ChampStaffXPMode.Unlock)
		{
			ChampStaffXP = rtmGameData.Instance.user.userTeam.GetTeamAvgLevel () + ChampStaffXPDiff;
			rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[ChampionshipID] = ChampStaffXP;
		}
	}

	/// <summary>
	/// A rerun of a won championship targets the plain team average, and a first run in Play mode
	/// adds ChampStaffXPDiff. Fixed and Unlock values are left as they were set earlier.
	/// </summary>
	public void StartChampionship()
	{
		if (rcObjectMgr.playerSettings.ChampionshipsWon.Contains(ChampionshipID))
		{
			ChampStaffXP = rtmGameData.Instance.user.userTeam.GetTeamAvgLevel ();
			rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[ChampionshipID] = ChampStaffXP;
		}
		else if (this.StaffXPMode == ChampStaffXPMode.Play)
		{
			ChampStaffXP = rtmGameData.Instance.user.userTeam.GetTeamAvgLevel() + ChampStaffXPDiff;
			rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[ChampionshipID] = ChampStaffXP;
		}

		// The user's car number and rival number come first. Distinct random pool numbers are then
		// drawn, retrying on repeats, until numberOfRacersInRace entries exist.
		List<int> racerNumbers = new List<int>();
		racerNumbers.Add(rtmGameData.Instance.user.userCarNumber);
		racerNumbers.Add(rtmGameData.Instance.user.userRivalNumber);
		while (racerNumbers.Count < rtmGameData.Instance.gameValues.numberOfRacersInRace)
		{
			int possibleNumber;
			do
			{
				int randomIndex = Random.Range(0, s_RacerNumbersPool.Length);
				possibleNumber = s_RacerNumbersPool[randomIndex];
			}
			while (racerNumbers.Contains(possibleNumber));
			racerNumbers.Add(possibleNumber);
		}
		// Clears the per-championship elite car offer flag and raises the started event, then
		// hands the numbers to the progress object, which must already be loaded.
		rcObjectMgr.playerSettings.OfferedCashEliteCarThisChampionship[m_championshipID] = false;
		rcObjectMgr.eventHub.StartedAChampionship((rtmChampionships.Championship)(m_championshipID));
		m_championshipProgress.StartChampionship(racerNumbers, this );
	}

	public void CompleteRace(List<rcRTMRacer> racers)
	{
		m_championshipProgress.UpdateChampionship(racers, this );
	}

	public int GetNextRaceIDForCurrentCar()
	{
		return rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber;
	}

	public int GetRacePI(int raceID)
	{
		return 0;
	}

	public int GetChampionshipPosition(int rNumber)
	{
		return m_championshipProgress.PositionForNumber(rNumber);
	}

	/// <summary>
	/// Scans the standings for the racer number and returns 0 when it is absent.
	/// </summary>
	public int GetChampionshipPoints(int rNumber)
	{
		for (int i = 0; i < m_championshipProgress.standings.Count; i++)
		{
			if (m_championshipProgress.standings[i].car == rNumber)
			{
				return m_championshipProgress.standings[i].points;
			}
		}
		return 0;
	}

	/// <summary>
	/// Copies each standing into a StandingData. When progressRaceNumber is 1 the stored order is
	/// kept; otherwise the list is sorted by points ascending and reversed, so the highest comes
	/// first. Positions are then the 0-based index, so points 10, 25, 18 become 25, 18, 10 at
	/// positions 0, 1, 2. List.Sort is unstable, so tied racers may come out in either order.
	/// </summary>
	public List<StandingData> GetStandings()
	{
		List<StandingData> returnVal = new List<StandingData>();
		for (int i = 0; i < m_championshipProgress.standings.Count; i++)
		{
			StandingData sdata = new StandingData(m_championshipProgress.standings[i].car);
			sdata.teamName = m_championshipProgress.standings[i].teamName;
			sdata.points = m_championshipProgress.standings[i].points;
			sdata.carType = (rcVehicleFactory.eCarType)m_championshipProgress.standings[i].carType;
			sdata.paintConfigIndex = m_championshipProgress.standings[i].paintConfigIndex;
			sdata.sponsorName = m_championshipProgress.standings[i].sponsorName;
			returnVal.Add(sdata);
		}
		if (GetChampionshipProgress().progressRaceNumber != 1)
		{
			returnVal.Sort(delegate(StandingData  x, StandingData y)
			               { return x.points.CompareTo(y.points); });
			returnVal.Reverse();
		}
		for (int i = 0; i < returnVal.Count; i++)
		{
			returnVal[i].position = i;
		}
		return returnVal;
	}

	/// <summary>
	/// Reloads through LoadProgress on every call, so the returned object reflects saved state.
	/// Without a game controller it returns whatever object is held, which may be null.
	/// </summary>
	public rtmChampionshipProgress GetChampionshipProgress()
	{
		LoadProgress();
		return m_championshipProgress;
	}

	/// <summary>
	/// Moves the shared race number, then reloads progress so this object sees the change.
	/// </summary>
	public void Debug_SetRaceNumber(int raceNumber)
	{
		rtmGameData.Instance.Debug_SetCurrentRace(raceNumber);
		LoadProgress();
	}

	/// <summary>
	/// Standard events return the user's current car if it is in the list. Otherwise they return
	/// the owned car with the highest TotalScore, or the first list car when none is owned and
	/// ownership is not required. Manufacturer events return the first car when ownership is not
	/// required; otherwise they return the current race's car, but only if the championship is
	/// unlocked and every car is owned.
	/// </summary>
	public rtmCar GetBestCarForChamp(bool ownershipRequired, bool zCheckForZalneRenCars = false)
	{
		if (EventType == ChampionshipEventType.Standard)
		{
			rtmCar userCar = rtmGameData.Instance.GetUserCurrentCar();
			List<rtmCar> carList;

			// For ZalneRen championships the list comes from the garage, so every entry is owned.
			// A garage ID missing from the roster adds null.
			if(zCheckForZalneRenCars && rtmChampionships.IsZalneRenChampionship(ChampionshipID))
			{
				carList = new List<rtmCar>();
				foreach (int carID in rcObjectMgr.playerSettings.userGarage)
				{
					if (rtmCars.IsZalneRenCar(carID))
					{
						carList.Add(rtmGameData.Instance.cars.GetCarWithID(carID));
					}
				}
			}
			else
			{
				carList = ChampionshipCars;
			}

			if (carList.Contains(userCar))
			{
				return userCar;
			}
			// maxScore starts at 0, so an owned car scoring 0 still qualifies, and >= lets a later
			// equal score replace an earlier one.
			rtmCar returnVal = null;
			int maxScore = 0;
			foreach (rtmCar gameDataCar in carList)
			{
				if (rcObjectMgr.playerSettings.userGarage.Contains(gameDataCar.carID) && gameDataCar.TotalScore() >= maxScore)
				{
					returnVal = gameDataCar;
					maxScore = gameDataCar.TotalScore();
				}
			}
			if (returnVal == null && !ownershipRequired)
			{
				if (carList.Count > 0)
				{
					return carList[0];
				}
			}
			return returnVal;
		}
		else if (EventType == ChampionshipEventType.ManufacEvent)
		{
			if (!ownershipRequired)
			{
				return ChampionshipCars[0];
			}
			else if (rcObjectMgr.playerSettings.IsChampionshipUnlocked(ChampionshipID) && DoesUserHaveAllCarsForMEvent())
			{
				return GetCarForMEvent();
			}
			else
			{
				return null;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns true as soon as any listed car's ID is in the garage.
	/// </summary>
	public bool IsCarFromChampOwned(bool zCheckForZalneRenCars = false)
	{
		List<rtmCar> carList;
		if(zCheckForZalneRenCars && rtmChampionships.IsZalneRenChampionship(ChampionshipID))
		{
			carList = new List<rtmCar>();
			foreach (int carID in rcObjectMgr.playerSettings.userGarage)
			{
				if (rtmCars.IsZalneRenCar(carID))
				{
					carList.Add(rtmGameData.Instance.cars.GetCarWithID(carID));
				}
			}
		}
		else
		{
			carList = ChampionshipCars;
		}

		for (int i = 0; i < carList.Count; i++)
		{
			rtmCar car = carList[i];
			if (rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
			{
				return true;
			}
		}
		return false;
	}
}
