/// <summary>
/// Converts a version-3 profile to version 4 by running six independent changes in a fixed order.
/// It multiplies premium currency by ten, shifts tutorial states above 3 up by one and rebuilds the
/// delivery time lists. It also sets three misc values, unlocks championship 11 for anyone with 10
/// unlocked, and puts the user's car number at the front of each active championship car list.
/// </summary>
public class rcMigrateFromV3ToV4 : rcIPlayerSettingsVersionMigrator
{
	#region rcIPlayerSettingsVersionMigrator
	
	public void MigrateVersion()
	{
		migrateGold();
		migrateTutorialData();
		migrateCoreData();
		migrateMiscData();
		migrateUnlockedChamps();
		migrateCarNumbers();
	}
	
	#endregion
	
	private void migrateGold()
	{
		int curGold = ProfileManager.Instance().purseManager.PlayerPremiumCurrency;
		// E.g. 25 premium currency becomes 250.
		int newGold = curGold * 10;
		ProfileManager.Instance().purseManager.SetPremiumCurrency(newGold);
	}

	private void migrateUnlockedChamps()
	{
		if (rcObjectMgr.playerSettings.IsChampionshipUnlocked(10))
		{
			rcObjectMgr.playerSettings.UnlockChampionship(11);
		}
	}

	private void migrateTutorialData()
	{
		// Fixup the tutorial states
		int intTutorialState =(int)rcTutorialController.Instance().CurrentTutorialState;
		int newTutorialState = intTutorialState;
		
		// A state of 4 becomes 5, while a state of 3 or below is left unchanged.
		if(newTutorialState > 3)
		{
			// Offset by 1 for the new tutorial item
			newTutorialState = newTutorialState + 1;
			
			rcTutorialController.Instance().ForceChangeTutorial( (rcTutorialController.TutorialState)newTutorialState );
		}
	}

	// We need to migrate the old class based old hard coded delivery times into the reward values list
	private void migrateCoreData()
	{
		rcObjectMgr.playerSettings.Stage1DeliveryTimes.Clear();
		rcObjectMgr.playerSettings.Stage2DeliveryTimes.Clear();
		
		// Builds nine entries, where slot i holds car type i + 1; e.g. COMPACT gets 5 * 60 and 15
		// * 60, and any type without a case keeps 40 * 60 and 120 * 60.
		for(int i = 0; i < 9; ++i)
		{
			int stage1DeliveryTime = 40 * 60;
			int stage2DeliveryTime = 120 * 60;

			rtmCar.CarTypes carType = (rtmCar.CarTypes)(i + 1);
		    switch (carType)
		    {
		        case rtmCar.CarTypes.COMPACT:
					stage1DeliveryTime = 5 * 60;
					stage2DeliveryTime = 15 * 60;
					break;
				case rtmCar.CarTypes.TOURING:
					stage1DeliveryTime = 10 * 60;
					stage2DeliveryTime = 30 * 60;
					break;
				case rtmCar.CarTypes.GT:
					stage1DeliveryTime = 20 * 60;
					stage2DeliveryTime = 60 * 60;
					break;
				case rtmCar.CarTypes.HYPER:
					stage1DeliveryTime = 40 * 60;
					stage2DeliveryTime = 120 * 60;
					break;
				case rtmCar.CarTypes.STOCK_TRUCKS:
					stage1DeliveryTime = 10 * 60;
					stage2DeliveryTime = 30 * 60;
					break;
				case rtmCar.CarTypes.STOCK_CARS:								
					stage1DeliveryTime = 10 * 60;
					stage2DeliveryTime = 30 * 60;
					break;
				case rtmCar.CarTypes.STOCK_CLASSICS:			
					stage1DeliveryTime = 10 * 60;
					stage2DeliveryTime = 30 * 60;
					break;
				case rtmCar.CarTypes.CLASSICS:					
					stage1DeliveryTime = 20 * 60;
					stage2DeliveryTime = 60 * 60;
					break;
				case rtmCar.CarTypes.ZALNEREN:					
					stage1DeliveryTime = 10 * 60;
					stage2DeliveryTime = 30 * 60;
					break;
			    default:
			        break;

			}
			
			rcObjectMgr.playerSettings.Stage1DeliveryTimes.Add(stage1DeliveryTime);
			rcObjectMgr.playerSettings.Stage2DeliveryTimes.Add(stage2DeliveryTime);
		}
	}

	private void migrateMiscData()
	{
		rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward = 10;
		rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward = 10;
		rcObjectMgr.playerSettings.whatsHotNumberChecked = 0;
	}

	private void migrateCarNumbers()
	{
		for (int i = 0; i < (rtmChampionships.NUM_CHAMPIONSHIPS + 1); i++)
		{
            if (!string.IsNullOrEmpty(rcObjectMgr.playerSettings.ActiveChampionshipCars[i]))
			{
				// Substring(1) drops only the first character, e.g. user number 7 turns "3,12,5"
				// into "7,12,5".
				rcObjectMgr.playerSettings.ActiveChampionshipCars[i] = rcObjectMgr.playerSettings.userCarNumber.ToString() + rcObjectMgr.playerSettings.ActiveChampionshipCars[i].Substring(1);
			}
		}
	}
}
