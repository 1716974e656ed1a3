/*
 * Converts a version-2 profile to version 3 by rebuilding per-championship data from the single
 * legacy highest-tier value. MigrateVersion creates a temporary GameObject holding an
 * rcVehicleFactory, runs four steps in order against rcObjectMgr.playerSettings, and then destroys
 * the object. The first step fills the unlocked and won championship lists, the staff XP and the
 * won attempts. The later steps mark championships as started and played, set the active
 * championship from the selected car and add default paint data. Throughout, tiers below the
 * clamped highest tier count as completed, and the highest tier counts only once its RaceNumber is
 * above 1.
 */
using UnityEngine;

public class rcMigrateFromV2ToV3 : rcIPlayerSettingsVersionMigrator
{
	/// <summary>
	/// Valid only while MigrateVersion runs; fillComboLists reads paint job counts from it.
	/// </summary>
	private rcVehicleFactory m_tempVehFatory;

	#region rcIPlayerSettingsVersionMigrator

	public void MigrateVersion()
	{
		GameObject tempGameObject = new GameObject("Migration Game Object");
		
		m_tempVehFatory = tempGameObject.AddComponent<rcVehicleFactory>();
		
		migrateBigSaveData();
		migrateCoreSaveData();
		migrateMiscSaveData();
		migrateUserSaveData();
		
		// Unity's Object.Destroy removes the object at the end of the frame, not immediately.
		UnityEngine.Object.Destroy(tempGameObject);
	}
	
	#endregion

	#region Migration
	
	private void migrateBigSaveData()
	{
		// Clamping keeps the legacy value usable as a tier index, e.g. 12 becomes 9 and -1 becomes
		// 0.
		int highestUnlockedTier = Mathf.Clamp(rcObjectMgr.playerSettings.LEGACY_HighestChampionshipTierUnlocked, 0, 9);
		
		// Every tier up to and including the highest is unlocked. For tiers strictly below it, the
		// championships listed in ChampsUnlocked are also unlocked, e.g. a highest tier of 2
		// unlocks 0, 1 and 2 plus the ChampsUnlocked of 0 and 1.
		for(int i = 0; i <= highestUnlockedTier; i++)
		{
			if(!rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(i))
			{
				rcObjectMgr.playerSettings.ChampionshipsUnlocked.Add(i);
			}
			
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, false);
			
			if(i < highestUnlockedTier)
			{
				foreach(int champIndex in champ.ChampsUnlocked)
				{
					if(!rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(champIndex))
					{
						rcObjectMgr.playerSettings.ChampionshipsUnlocked.Add(champIndex);
					}
				}
			}
		}
		
		// HasWon* settings migration
		{
			// Championships 1 to 9 each map to one old HasWon flag, counted as won only when that
			// flag equals 1; championship 0 has no flag.
			migrateWonChampionships(1, rcObjectMgr.playerSettings.HasWonCompactChamp == 1);
			migrateWonChampionships(2, rcObjectMgr.playerSettings.HasWonTouringChamp == 1);
			migrateWonChampionships(3, rcObjectMgr.playerSettings.HasWonGTChamp == 1);
			migrateWonChampionships(4, rcObjectMgr.playerSettings.HasWonEnduranceChamp == 1);
			migrateWonChampionships(5, rcObjectMgr.playerSettings.HasWonBMWChamp == 1);
			migrateWonChampionships(6, rcObjectMgr.playerSettings.HasWonMercedesChamp == 1);
			migrateWonChampionships(7, rcObjectMgr.playerSettings.HasWonFordChamp == 1);
			migrateWonChampionships(8, rcObjectMgr.playerSettings.HasWonLotusChamp == 1);
			migrateWonChampionships(9, rcObjectMgr.playerSettings.HasWonDorroTorChamp == 1);
		}
		
		// Champ staffXP migration
		for(int i = 0; i < (rtmChampionships.NUM_CHAMPIONSHIPS + 1); i++)
		{
			// Fixed mode keeps its default. Unlock mode takes the old table value if the
			// championship is unlocked, and Play mode takes it once RaceNumber is above 1, e.g.
			// championship 3 unlocked in Unlock mode gets 10. SetChampStaffXP runs for every
			// championship whichever branch was taken.
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, false);
			
			switch(champ.StaffXPMode)
			{
				case rtmChampionship.ChampStaffXPMode.Fixed:
					break;
				case rtmChampionship.ChampStaffXPMode.Unlock:
					if(rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(i))
					{
						int staffXPValue = getOldChampFixedStaffXP(i);
						
						if(staffXPValue != -1)
						{
							rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[i] = staffXPValue;
						}
					}
					
					break;
				case rtmChampionship.ChampStaffXPMode.Play:
					if(rcObjectMgr.playerSettings.carChampionships[i].RaceNumber > 1)
					{
						int staffXPValue = getOldChampFixedStaffXP(i);
						
						if(staffXPValue != -1)
						{
							rcObjectMgr.playerSettings.ActiveChampionshipStaffXP[i] = staffXPValue;
						}
					}
					
					break;
			}
			
			champ.SetChampStaffXP();
		}
		
		//Add a won attempt to all championships for the player
		for(int i = 0; i < highestUnlockedTier; i++)
		{
			// Each tier below the highest is recorded as a first-place attempt, and the highest
			// tier is added only if it has been started.
			addChampWonAttempt(i);
		}
		
		//current tier
		if(rcObjectMgr.playerSettings.carChampionships[highestUnlockedTier].RaceNumber > 1)
		{
			addChampWonAttempt(highestUnlockedTier);
		}
	}
	
	private void migrateCoreSaveData()
	{
		// The core-data step consists only of re-running the garage's car achievement check.
		rcModeGarage.CheckCarAchievements();
	}

	private void migrateMiscSaveData()
	{
		// Same clamp and same completed-tier rule as the other steps, so this step does not depend
		// on them.
		int highestUnlockedTier = Mathf.Clamp(rcObjectMgr.playerSettings.LEGACY_HighestChampionshipTierUnlocked, 0, 9);
		
		//lower tiers
		for(int i = 0; i < highestUnlockedTier; i++)
		{
			rcObjectMgr.playerSettings.ChampionshipsStarted[i] = true;
		}
		
		//current tier
		if(rcObjectMgr.playerSettings.carChampionships[highestUnlockedTier].RaceNumber > 1)
		{
			rcObjectMgr.playerSettings.ChampionshipsStarted[highestUnlockedTier] = true;
		}
	}
	
	private void migrateUserSaveData()
	{
		// The active championship becomes the highest one the selected car can race in.
		rtmCar userCurrentCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.userSelectedCarID);
		int highestChampCanRaceIn = userCurrentCar.GetHighestChampCanRaceIn();
		rcObjectMgr.playerSettings.activeChampionshipId = highestChampCanRaceIn;

		int highestUnlockedTier = Mathf.Clamp(rcObjectMgr.playerSettings.LEGACY_HighestChampionshipTierUnlocked, 0, 9);
		
		//lower tiers
		for(int i = 0; i < highestUnlockedTier; i++)
		{
			rcObjectMgr.playerSettings.hasPlayedChampionship[i] = true;
		}
		
		//current tier
		if(rcObjectMgr.playerSettings.carChampionships[highestUnlockedTier].RaceNumber > 1)
		{
			rcObjectMgr.playerSettings.hasPlayedChampionship[highestUnlockedTier] = true;
		}

		// Appends one entry per garage car, paint job 0 and an empty bought list, to whatever the
		// two lists already hold.
		for(int i = 0; i < rcObjectMgr.playerSettings.userGarage.Count; i++)
		{
			rcObjectMgr.playerSettings.userGaragePaintJobs.Add(0);
			rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.Add(new System.Collections.Generic.List<int>());
		}
	}
	
	#endregion

	#region Helper functions
	/// <summary>
	/// A won attempt is one with playerPosition 1.
	/// </summary>
	private void addChampWonAttempt(int zChampID)
	{	
		PlayerAttempts newAttempt = new PlayerAttempts();
		
		newAttempt.championshipID = zChampID;
		newAttempt.playerPosition = 1;
		
		rcObjectMgr.playerSettings.playerAttemptsList.Add(newAttempt);
	}

	/// <summary>
	/// Ids outside 0 to 9 return -1, which callers treat as leaving the current staff XP unchanged.
	/// </summary>
	private int getOldChampFixedStaffXP(int zChampID)
    {
        switch(zChampID)
        {
            case 0:
                return 0;
            case 1:
                return 0;
            case 2:
                return 5;
            case 3:
                return 10;
            case 4:
                return 15;
            case 5:
                return 16;
            case 6:
                return 17;
            case 7:
                return 18;
            case 8:
                return 19;
            case 9:
                return 20;
            default:
                return -1;
        }
    }

	/// <summary>
	/// Adds the index only when the flag is set and it is not already in ChampionshipsWon.
	/// </summary>
	private void migrateWonChampionships(int zChampIndex, bool zHasunlocked)
	{
		if(!zHasunlocked)
		{
			return;
		}
		
		if(!rcObjectMgr.playerSettings.ChampionshipsWon.Contains(zChampIndex))
		{
			rcObjectMgr.playerSettings.ChampionshipsWon.Add(zChampIndex);
		}
	}

	/// <summary>
	/// For each championship with a non-empty car list, draws one car and paint pair without
	/// replacement and appends its type, paint index and a random rival sponsor to three
	/// comma-separated strings. Elite is chosen when a roll from 0 to 99 is at most 100 - 10 * (i +
	/// 1), e.g. 90 for i = 0 (91 of 100 rolls) and 0 for i = 9 (a roll of 0 still picks elite).
	/// </summary>
	private void migrateActiveChampProgressLists()
	{
		var possibleEliteCarPaintCombos = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int> >();
		var possibleNormalCarPaintCombos = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int> >();
		
		rtmChampionship highestUnlockedChampionship = rtmGameData.Instance.championships.GetChampionship(rtmGameData.Instance.user.currentCar.GetHighestChampCanRaceIn(), false);

		fillComboLists(highestUnlockedChampionship, possibleEliteCarPaintCombos, possibleNormalCarPaintCombos);
		
		for(int i = 0; i < (rtmChampionships.NUM_CHAMPIONSHIPS + 1); i++)
		{
			// Don't worry if we have more lists than the progress lists, we can skip them for now as this can be fixed up later
			if(rcObjectMgr.playerSettings.ActiveChampionshipCars[i] == string.Empty)
			{
				continue;
			}

			// Once both lists are used up they are refilled from the same championship, so pairs
			// can repeat after that.
			if(possibleEliteCarPaintCombos.Count == 0 && possibleNormalCarPaintCombos.Count == 0)
			{
				fillComboLists(highestUnlockedChampionship, possibleEliteCarPaintCombos, possibleNormalCarPaintCombos);
			}
			
			rcVehicleFactory.eCarType championshipCarType;
			int championshipCarPaintCombo;
			System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int> > comboToUse = null;
			
			int percentChanceToUseElite = i < 10 ? 100 - 10 * (i + 1) : 0;
			
			// Select from the combo lists
			if(UnityEngine.Random.Range(0, 100) <= percentChanceToUseElite && possibleEliteCarPaintCombos.Count > 0)
			{
				// Use the early progress elite list
				comboToUse = possibleEliteCarPaintCombos;
			}
			else if(possibleNormalCarPaintCombos.Count > 0)
			{
				// We are running out of elite combos, use the normal list
				comboToUse = possibleNormalCarPaintCombos;
			}
			else
			{
				// The elite list is all that is left
				comboToUse = possibleEliteCarPaintCombos;
			}
			
			// Range(int, int) excludes its upper bound, so the index falls within the list.
			int indexOfCombo = UnityEngine.Random.Range(0, comboToUse.Count);
			System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int> newCarPaintCombo = comboToUse[indexOfCombo];
			championshipCarType = newCarPaintCombo.Key;
			championshipCarPaintCombo = newCarPaintCombo.Value;
			comboToUse.RemoveAt(indexOfCombo);
			
			// Get a random sponsor from the rival sponsors
			int randomRivalSponsor = highestUnlockedChampionship.RivalSponsors[UnityEngine.Random.Range(0, highestUnlockedChampionship.RivalSponsors.Count)];
			
			// No comma is added when i is the last index of ActiveChampionshipCarTypes.
			string seperationStr = i == rcObjectMgr.playerSettings.ActiveChampionshipCarTypes.Count - 1 ? string.Empty : ",";
			
			rcObjectMgr.playerSettings.ActiveChampionshipCarTypes[i] += (int)championshipCarType + seperationStr;
			rcObjectMgr.playerSettings.ActiveChampionshipPaintIndicies[i] += championshipCarPaintCombo.ToString() + seperationStr;
			rcObjectMgr.playerSettings.ActiveChampionshipSponsorIndicies[i] += randomRivalSponsor.ToString() + seperationStr;
		}
	}

	/// <summary>
	/// Lists every (car type, paint index) pair for the championship's elite cars and, separately,
	/// its normal cars. Tier1_5 types and the exact pair on the user's current car are skipped,
	/// e.g. a user car of that type with paint 2 and four paint jobs leaves 0, 1 and 3.
	/// </summary>
	private void fillComboLists(rtmChampionship championship, 
	                            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int> > possibleEliteCarPaintCombos,
	                            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int> > possibleNormalCarPaintCombos)
	{
		rcVehicleFactory.eCarType userCarType = rtmGameData.Instance.user.currentCar.factoryCarType;
		int userPaintJob = rtmGameData.Instance.user.currentCar.userPaintJob;
		
		for(int i = 0; i < championship.ChampionshipEliteCars.Count; i++)
		{
			rtmCar champCar = championship.ChampionshipEliteCars[i];
			int numPaintJobs = m_tempVehFatory.GetNumPaintJobs(champCar.factoryCarType);
			
			for(int paintJob = 0; paintJob < numPaintJobs; paintJob++)
			{
				if(champCar.factoryCarType != rcVehicleFactory.eCarType.Tier1_5 &&
					(champCar.factoryCarType != userCarType ||
					 paintJob != userPaintJob))
				{
					possibleEliteCarPaintCombos.Add(new System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int>(champCar.factoryCarType, paintJob));
				}
			}
		}
		
		for(int i = 0; i < championship.ChampionshipNormalCars.Count; i++)
		{
			rtmCar tierCar = championship.ChampionshipNormalCars[i];
			int numPaintJobs = m_tempVehFatory.GetNumPaintJobs(tierCar.factoryCarType);
			
			for(int paintJob = 0; paintJob < numPaintJobs; paintJob++)
			{
				if(tierCar.factoryCarType != rcVehicleFactory.eCarType.Tier1_5 &&
					(tierCar.factoryCarType != userCarType ||
					 paintJob != userPaintJob))
				{
					possibleNormalCarPaintCombos.Add(new System.Collections.Generic.KeyValuePair<rcVehicleFactory.eCarType, int>(tierCar.factoryCarType, paintJob));
				}
			}
		}
	}

	#endregion
}
