public class rcMigrateFromV4ToV5 : rcIPlayerSettingsVersionMigrator
{
	#region rcIPlayerSettingsVersionMigrator
	
	public void MigrateVersion()
	{
		migrateChampionshipCarNumbers();
	}
	
	#endregion
	
	private void migrateChampionshipCarNumbers()
	{
		// Get a copy of the numbers pool before we begin editing it
		System.Collections.Generic.List<int> unusedNumbers = new System.Collections.Generic.List<int>();
		unusedNumbers.AddRange(rtmChampionship.s_RacerNumbersPool);

		for (int i = 0; i < rcObjectMgr.playerSettings.ActiveChampionshipCars.Count; i++)
		{
			if (rcObjectMgr.playerSettings.ActiveChampionshipCars[i] == string.Empty)
			{
				continue;
			}
			
			string[] racerNumberList = rcObjectMgr.playerSettings.ActiveChampionshipCars[i].Split(new string[] { "," }, System.StringSplitOptions.None);

			System.Collections.Generic.List<int> numberIndexesToFixup = new System.Collections.Generic.List<int>();
			System.Collections.Generic.List<int> dirtyNumbers = new System.Collections.Generic.List<int>();
			
			// Player gets their own number, valid or not
			racerNumberList[0] = rtmGameData.Instance.user.userCarNumber.ToString();
			dirtyNumbers.Add(System.Convert.ToInt32(racerNumberList[0]));
			
			// Checking the steps all over to ensure we have processed this first list correctly and only have 1 of each number, everything else is an AI
			for (int j = 1; j < racerNumberList.Length; j++)
			{
				int carNumber = System.Convert.ToInt32(racerNumberList[j]);

				if (carNumber == rtmGameData.Instance.user.userCarNumber || unusedNumbers.Contains(carNumber) == false)
				{
					numberIndexesToFixup.Add(j);
				}
				else
				{
					dirtyNumbers.Add(System.Convert.ToInt32(racerNumberList[j]));
				}
			}
			
			for (int j = 0; j < numberIndexesToFixup.Count; ++j)
			{
				int randomNumber = 0;
				
				do
				{
					int randomIndex = UnityEngine.Random.Range(0, unusedNumbers.Count);
					randomNumber = unusedNumbers[randomIndex];
				}
				while(dirtyNumbers.Contains(randomNumber));
				
				dirtyNumbers.Add(randomNumber);
				
				racerNumberList[numberIndexesToFixup[j]] = randomNumber.ToString();
			}
			
			// converting back to a string with comma seperated values
			string resultStr = string.Empty;
			
			for (int j = 0; j < racerNumberList.Length; j++)
			{
				resultStr += racerNumberList[j];
				
				if (j != racerNumberList.Length - 1)
				{
					resultStr += ",";
				}
			}
			
			rcObjectMgr.playerSettings.ActiveChampionshipCars[i] = resultStr;
		}
	}
}
