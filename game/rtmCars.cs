/*
 * Holds the car roster loaded from the "Cars" data set and a separate table of upgrade prices
 * loaded from "CarUpgradesPrices". rtmCars.Load builds one rtmCar per data row, then attaches
 * starting stats from "StartUpgradeStats" by car ID, so that data set's IDs must match cars loaded
 * just before; LoadUpgrades is a separate later pass over the same list. Static helpers classify
 * car IDs and types and build fixed car lists through the shared rtmGameData.Instance.cars roster,
 * so they work only once that roster is loaded. Most lookups are linear scans in load order, so
 * the first match wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class rtmCars
{
	public rtmCars()
	{
	}

	/// <summary>
	/// Roster in data load order; it stays null until Load runs, so every instance method that
	/// reads it needs Load called first.
	/// </summary>
	private List<rtmCar> cars;

	public const int ZALNEREN_BRIT_CAR_ID = 40;
	public const int ZALNEREN_LOTUS_EXIGE_CAR_ID = 8;
	public const int ZALNEREN_DORROTOR_MP4_CAR_ID = 12;
	public const int ZALNEREN_BUGATTI_VEYRON_CAR_ID = 45;
	/// <summary>
	/// True only for the four ID constants above; any other ID, including one not in the roster,
	/// gives false.
	/// </summary>
	public static bool IsZalneRenCar (int zCarID)
	{
		if (zCarID == ZALNEREN_BRIT_CAR_ID || zCarID == ZALNEREN_LOTUS_EXIGE_CAR_ID || zCarID == ZALNEREN_DORROTOR_MP4_CAR_ID || zCarID == ZALNEREN_BUGATTI_VEYRON_CAR_ID)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Type-based counterpart that checks the four listed eCarType tiers only; it does not consult
	/// the ID constants.
	/// </summary>
	public static bool IsZalneRenCar (rcVehicleFactory.eCarType zCarType)
	{
		if (zCarType == rcVehicleFactory.eCarType.Tier1_5 ||
			zCarType == rcVehicleFactory.eCarType.Tier2_4 ||
			zCarType == rcVehicleFactory.eCarType.Tier3_4 ||
			zCarType == rcVehicleFactory.eCarType.Tier4_6)
		{
			return true;
		}
		return false;
	}

	public static bool IsSpeedwayCar (int zCarID)
	{
		switch (zCarID)
		{
		case 25:
		case 26:
		case 29:
		case 30:
			return true;
			
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns one entry per ZalneRen ID constant, in the order listed; an ID missing from the
	/// roster yields a null entry, since GetCarWithID returns null.
	/// </summary>
	public static List<rtmCar> GetZalneRenCars ()
	{
		int[] carIDs = {ZALNEREN_BRIT_CAR_ID, ZALNEREN_LOTUS_EXIGE_CAR_ID, ZALNEREN_DORROTOR_MP4_CAR_ID, ZALNEREN_BUGATTI_VEYRON_CAR_ID};
		List<rtmCar> cars = new List<rtmCar>();
		foreach(int cID in carIDs)
		{
			cars.Add (rtmGameData.Instance.cars.GetCarWithID(cID));
		}
		return cars;
	}

	/// <summary>
	/// Same pattern with a fixed ID list, so a missing ID also adds null rather than being skipped.
	/// </summary>
	public static List<rtmCar> GetBMWCars ()
	{
		int[] carIDs = { 1, 6, 10, 36};
		List<rtmCar> cars = new List<rtmCar>();
		foreach (int cID in carIDs)
		{
			cars.Add(rtmGameData.Instance.cars.GetCarWithID(cID));
		}
		return cars;
	}

	/// <summary>
	/// Replaces the roster on each call, so cars from an earlier load are dropped. Each
	/// StartUpgradeStats row packs its nine columns into stats in the fixed order BHP,
	/// Acceleration, Speed, Weight, Fuel, Tyre, Downforce, Grip, Stability, and SetStartStats
	/// receives that index order.
	/// </summary>
	public void Load()
	{
		cars = new List<rtmCar>();
		DataManager dataManager = DataManager.Instance();
		rcGenericDataLoader loader =  dataManager.GetDataForKey("Cars");
		foreach (rcGenericDataLoader.DataCluster data in loader.DataLoaded)
		{
			rtmCar car = new rtmCar(data);
			cars.Add(car);
		}

		loader = dataManager.GetDataForKey("StartUpgradeStats");
		foreach (rcGenericDataLoader.DataCluster data in loader.DataLoaded)
		{
			int[] stats = new int[9];
			// Numeric columns go through Convert.ToInt32 with "0" passed as the fallback, so a
			// non-numeric value throws FormatException.
			int carID = System.Convert.ToInt32(data.GetValueForKey("CarID", "0"));
			stats[0] = System.Convert.ToInt32(data.GetValueForKey("BHP", "0"));
			stats[1] = System.Convert.ToInt32(data.GetValueForKey("Acceleration", "0"));
			stats[2] = System.Convert.ToInt32(data.GetValueForKey("Speed", "0"));
			stats[3] = System.Convert.ToInt32(data.GetValueForKey("Weight", "0"));
			stats[4] = System.Convert.ToInt32(data.GetValueForKey("Fuel", "0"));
			stats[5] = System.Convert.ToInt32(data.GetValueForKey("Tyre", "0"));
			stats[6] = System.Convert.ToInt32(data.GetValueForKey("Downforce", "0"));
			stats[7] = System.Convert.ToInt32(data.GetValueForKey("Grip", "0"));
			stats[8] = System.Convert.ToInt32(data.GetValueForKey("Stability", "0"));
			// Depends on the Cars pass above having created a car with this ID.
			rtmCar car = GetCarWithID(carID);
			car.SetStartStats(stats);
		}
	}

	public void LoadUpgrades()
	{
		foreach (rtmCar car in cars)
		{
			car.LoadUpgrades();
		}
	}

	/// <summary>
	/// Walks the whole roster in order and adds each car to the user's garage through
	/// AddCarToGarage.
	/// </summary>
	public void BuyAllCars()
	{
		for (int i = 0; i < cars.Count; i++)
		{
			{
				rtmGameData.Instance.user.AddCarToGarage(cars[i], 0); 
			}
		}
	}

	public void RemoveCar(rtmCar c)
	{
		cars.Remove(c);
	}

	/// <summary>
	/// Takes the largest of MaxPower, MaxHandling and MaxEfficiency across all cars, so one shared
	/// ceiling covers all three; starting at 0 means an empty roster or all-negative values return
	/// 0. Example: maxima (120, 90, 60) and (100, 140, 80) give 140.
	/// </summary>
	public float GetMaxScaledUpgradeValue()
	{
		float maxValue = 0.0f;
		for (int i=0; i<cars.Count; i++)
		{
			rtmCar car = cars[i];
			if (car.MaxPower() > maxValue)
			{
				maxValue = car.MaxPower();
			}
			if (car.MaxHandling() > maxValue)
			{
				maxValue = car.MaxHandling();
			}
			if (car.MaxEfficiency() > maxValue)
			{
				maxValue = car.MaxEfficiency();
			}
		}
		return maxValue ;
	}

	/// <summary>
	/// Linear scan returning the first car with that ID, or null when none matches.
	/// </summary>
	public rtmCar GetCarWithID(int carID)
	{
		foreach (rtmCar car in cars)
		{
			if (car.carID == carID) 
			{
				return car;
			}
		}
		return null;
	}

	public List<rtmCar> GetCarList()
	{
		// Shallow copy: callers may add or remove entries without changing the roster, but the
		// rtmCar objects are shared.
		List<rtmCar> returnVal = new List<rtmCar>(cars);
		return returnVal;
	}

	/// <summary>
	/// Cache for GetValidCarsList; it is filled on first use and never cleared here, so later
	/// roster changes do not reach it.
	/// </summary>
	List<rtmCar> possibleCars = new List<rtmCar>();

	public List<rtmCar> GetValidCarsList()
	{
		// An empty cache counts as unbuilt, so if championship 1 yields no cars the walk repeats
		// on every call. The result is ordered by carID, e.g. IDs 12, 3, 8 become 3, 8, 12, and
		// the cached list itself is returned, so callers share it.
		if (possibleCars.Count == 0){
			AddCarsFromChamp(1,possibleCars);
			possibleCars.Sort( delegate(rtmCar c1, rtmCar c2) { return c1.carID.CompareTo(c2.carID);});
		}
		return possibleCars;
	}

	/// <summary>
	/// Depth-first walk that adds championship champId's cars, skipping any already present, then
	/// recurses into each championship it unlocks. A null championship adds nothing.
	/// </summary>
	private void AddCarsFromChamp(int champId, List<rtmCar> carList)
	{
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(champId, true);
		if (champ != null)
		{
			for (int i = 0; i < champ.ChampionshipCars.Count; i++)
			{
				rtmCar car = champ.ChampionshipCars[i];
				if (!carList.Contains(car))
				{
					carList.Add(car);
				}
			}
			for (int i = 0; i < champ.ChampsUnlocked.Count; i++)
			{
				AddCarsFromChamp(champ.ChampsUnlocked[i], carList);
			}
		}
	}
	
	public List<rtmCar> GetCarListForType(rtmCar.CarTypes type)
	{
		List<rtmCar> returnVal = new List<rtmCar>();
		for (int i = 0; i < cars.Count; i++)
		{
			rtmCar c = cars[i];
			if (c.carType == type)
			{
				returnVal.Add(c);
			}
		}	
		return returnVal;
	}
	
	/// <summary>
	/// Considers cars of this type that have a premium price or are IAP cars and have a non-empty
	/// IAP product ID. The last one whose priorityInRegion equals region wins; if none matches, the
	/// first such car is kept. Example: eligible A (other region), B (region), C (region) returns
	/// C.
	/// </summary>
	public rtmCar GetEliteCarForTypeAndRegion(rtmCar.CarTypes type, string region)
	{
		rtmCar returnVal = null;
		List<rtmCar> carList = GetCarListForType(type);
		for (int i = 0; i < carList.Count; i++)
		{
			rtmCar d = carList[i];
			if (d.carPricePremium > 0 || d.isCarIap)
			{
				if (d.priorityInRegion == region || returnVal == null)
				{
					if (!string.IsNullOrEmpty(rcObjectMgr.iapManager.GetProductIdForCar(d.carID, false)))
					{
						returnVal = d;
					}
				}
			}
		}
		return returnVal;
	}
}

/// <summary>
/// Flat table of upgrade price rows; Load must run before any lookup, since the list is null until
/// then. Lookups match on carType plus name or upgradeType and return the first row in data order.
/// </summary>
public class rtmCarsUpgradesPrices
{
	public class CarUpgradePrices
	{
		public string name;
		public int sportCost;
		public int sportPCCost;
		public int raceCost;
		public int racePCCost;
		public int carType;
		public int delivertyTime;
		public int upgradeType;

		public CarUpgradePrices()
		{

		}

		/// <summary>
		/// Reads one row; the numeric fields throw FormatException on non-numeric text.
		/// </summary>
		public void Load (rcGenericDataLoader.DataCluster data)
		{
			name = System.Convert.ToString (data.GetValueForKey ("name", "0"));
			sportCost = System.Convert.ToInt32 (data.GetValueForKey ("sportCost", "0"));
			sportPCCost = System.Convert.ToInt32 (data.GetValueForKey ("sportPCCost", "0"));
			raceCost = System.Convert.ToInt32 (data.GetValueForKey ("raceCost", "0"));
			racePCCost = System.Convert.ToInt32 (data.GetValueForKey ("racePCCost", "0"));
			carType = System.Convert.ToInt32 (data.GetValueForKey ("carType", "0"));
			delivertyTime = System.Convert.ToInt32 (data.GetValueForKey ("delivertyTime", "0"));
			upgradeType = System.Convert.ToInt32 (data.GetValueForKey ("upgradeType", "0"));
		}
	}

	public enum CarsUpgradesPricesTypes
	{
		sport,
		sportPC,
		race,
		racePC
	}

	private List<CarUpgradePrices> allCarUpdatesPrices; 

	public rtmCarsUpgradesPrices()
	{

	}

	public void Load()
	{
		allCarUpdatesPrices = new List<CarUpgradePrices> ();
		DataManager dataManager = DataManager.Instance();
		rcGenericDataLoader loader =  dataManager.GetDataForKey("CarUpgradesPrices");
		foreach (rcGenericDataLoader.DataCluster data in loader.DataLoaded)
		{
			CarUpgradePrices carUpgradePrices = new CarUpgradePrices();
			carUpgradePrices.Load(data);
			allCarUpdatesPrices.Add(carUpgradePrices);
		}
	}

	/// <summary>
	/// Returns every row for that carType in data order, or an empty list when none match.
	/// </summary>
	public List<CarUpgradePrices> GetPricesForCarType(int carType)
	{
		List<CarUpgradePrices> returnList = new List<CarUpgradePrices> ();

		foreach (CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType)
			{
				returnList.Add(cup);
			}
		}

		return returnList;
	}

	/// <summary>
	/// First row matching both carType and name, or null.
	/// </summary>
	public CarUpgradePrices GetPricesForCarTypeUpgrade(int carType, string upgradeName)
	{
		foreach (CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if (cup.carType == carType && cup.name == upgradeName)
			{
				return cup;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns 0 when no row matches.
	/// </summary>
	public int GetDeliveryTimeForCarTypeUpgrade(int carType, string upgradeName)
	{
		foreach(CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType && cup.name == upgradeName)
			{
				return cup.delivertyTime;
			}
		}
		return 0;
	}

	/// <summary>
	/// The four price getters share this scan and return -1 when no row matches, which keeps a
	/// missing row apart from a zero price.
	/// </summary>
	public int GetSportPriceForCarTypeUpgrade(int carType, string upgradeName)
	{
		foreach(CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType && cup.name == upgradeName)
			{
				return cup.sportCost;
			}
		}
		return -1;
	}

	public int GetSportPCPriceForCarTypeUpgrade(int carType, string upgradeName)
	{
		foreach(CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType && cup.name == upgradeName)
			{
				return cup.sportPCCost;
			}
		}
		return -1;
	}

	public int GetRacePriceForCarTypeUpgrade(int carType, string upgradeName)
	{
		foreach(CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType && cup.name == upgradeName)
			{
				return cup.raceCost;
			}
		}
		return -1;
	}

	public int GetRacePCPriceForCarTypeUpgrade(int carType, string upgradeName)
	{
		foreach(CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType && cup.name == upgradeName)
			{
				return cup.racePCCost;
			}
		}
		return -1;
	}

	/// <summary>
	/// Matches on upgradeType instead of name; for the first matching row the result is raceCost,
	/// and -1 when nothing matches.
	/// </summary>
	public int GetPriceForCarTypeUpgrade(int carType, int upgradeType, int upgradeLevel)
	{
		foreach(CarUpgradePrices cup in allCarUpdatesPrices)
		{
			if(cup.carType == carType && cup.upgradeType == upgradeType)
			{
				if(upgradeLevel == 1)
				{
					return cup.raceCost;
				}
				else
				{
					return cup.raceCost;
				}
			}
		}
		return -1;
	}
}
