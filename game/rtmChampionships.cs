/*
 * Holds every championship definition loaded from the "Championships" data set and offers lookups
 * by enum position or by ChampionshipID. Load builds the list and then gives it to each car so
 * cars know which championships they can enter; lookups need Load to have run first, since the
 * list is null until then. The static helpers resolve a championship through rtmGameData.Instance
 * and forward to that championship's own methods.
 */
using UnityEngine;
using System.Collections.Generic;
public class rtmChampionships {

	public enum Championship
	{
		Tutorial = 0,
		Champ1_Compact,
		Champ2_Touring,
		Champ3_GT,
		Champ4_Hyper,
		Champ5_BMW,
		Champ6_Mercedes,
		Champ7_Ford,
		Champ8_Lotus,
		Champ9_DorroTor,
		Champ10_ZalneRenCompactRace,
		Champ11_OvalStockTrucks,
		Champ12_Classic_ME,
		Champ13_Classic_EURO,
		Champ14_Classic_US,
		Champ15_OvalStockCars,
		Champ16_OvalStockClassics,
		Champ17_ZalneRenTouringRace,
		Champ18_ZalneRenGTRace,
		Champ19_ZalneRenHyperRace,
		Champ20_Chevrolet,
		MAX_CHAMPIONSHIPS
	}
	
	public static int NUM_CHAMPIONSHIPS
	{
		get
		{
			return 20;
		}
	}
	
	public static bool IsZalneRenChampionship(int zChampID)
	{
		// True only for the four ZalneRen race IDs 10, 17, 18 and 19.
		if( (zChampID == (int)Championship.Champ10_ZalneRenCompactRace) || (zChampID == (int)Championship.Champ17_ZalneRenTouringRace) ||
			(zChampID == (int)Championship.Champ18_ZalneRenGTRace) || (zChampID == (int)Championship.Champ19_ZalneRenHyperRace)
		)
		{
			return true;	
		}
		return false;
	}
	public static bool IsZalneRenChampionship(Championship zChamp)
	{
		return IsZalneRenChampionship((int)zChamp);
	}
	
	public rtmChampionship GetChampionship(Championship zChamp)
	{
		// Indexes the list by position, so it relies on data rows loading in enum order; values
		// from MAX_CHAMPIONSHIPS up give null, and unlike the int overload no LoadProgress is
		// done.
		if((int)zChamp < (int)Championship.MAX_CHAMPIONSHIPS)
		{
			return championships[((int)zChamp)];
		}
		return null;
	}
	
	public static rtmCar GetBestCarForChamp(rtmChampionship zChampionship, bool zOwnershipRequired, bool zCheckForZalneRenCars = false)
	{
		return zChampionship.GetBestCarForChamp(zOwnershipRequired, zCheckForZalneRenCars);
	}
	public static rtmCar GetBestCarForChamp(Championship zChampionship, bool zOwnershipRequired, bool zCheckForZalneRenCars = false)
	{
		rtmChampionship theChamp = rtmGameData.Instance.championships.GetChampionship(zChampionship);
		return GetBestCarForChamp(theChamp, zOwnershipRequired, zCheckForZalneRenCars);
	}
	
	public static bool IsCarFromChampOwned(Championship zChampionship, bool zCheckForZalneRenCars = false)
	{
		rtmChampionship theChamp = rtmGameData.Instance.championships.GetChampionship(zChampionship);
		return theChamp.IsCarFromChampOwned(zCheckForZalneRenCars);
	}
	
	private List<rtmChampionship> championships;
	
	public rtmChampionships()
	{
	}
		
	public void Load()
	{
		championships = new List<rtmChampionship>();
		
		DataManager dataManager = DataManager.Instance();
		rcGenericDataLoader dataLoader = dataManager.GetDataForKey("Championships");
		// A missing data set leaves the list empty, and the cars are still given that empty list.
		if(dataLoader != null)
		{
			foreach(rcGenericDataLoader.DataCluster data in dataLoader.DataLoaded)
			{
				rtmChampionship champ = new rtmChampionship();
				champ.Load(data);
				championships.Add(champ);
			}
		}
		
		//Makes sure the cars know what championships they can race in
		foreach (rtmCar rtmcar in rtmGameData.Instance.cars.GetCarList())
		{
			rtmcar.SetChampionshipsCanRaceIn(championships);
		}
	}
	
	/// <summary>
	/// Linear search by ChampionshipID rather than list position; by default the match reloads its
	/// saved progress before it is returned, and no match gives null.
	/// </summary>
	public rtmChampionship GetChampionship(int id, bool zLoadChamp = true)
	{
		foreach(rtmChampionship champion in championships)
		{
			if(champion.ChampionshipID == id)
			{
				//may need to force our championship stats from prefs to load if we get the championship.
				//if we do this here, then we ensure that we are always up to date, no matter where we get the championship from
				if(zLoadChamp)
				{
					champion.LoadProgress();
				}
				return champion;
			}
		}
		return null;
	}
}
