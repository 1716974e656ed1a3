using System;
using System.Collections.Generic;

/// <summary>
/// The bundle of one manufacturer's cars, sold as the store product "&lt;Manufacturer&gt; Car Bundle"
/// (as the ZalneRen bundle is "ZalneRen Car Bundle"). The BMW bundle is rtmCars.GetBMWCars; any
/// other manufacturer's bundle is every car of that manufacturer. It is worth offering while the
/// player is missing at least one of its cars.
/// </summary>
public class rcManufacBundleInfo : rcIManufacBundleInfo
{
	private rcManufacBundleDisplay.DisplayInfoManufacturer m_manufacturer;

	public rcManufacBundleInfo(rcManufacBundleDisplay.DisplayInfoManufacturer zManufacturer)
	{
		m_manufacturer = zManufacturer;
	}

	public bool ShouldShowBundle()
	{
		List<rtmCar> cars = GetCarsForBundle();
		if (cars.Count == 0)
		{
			return false;
		}
		foreach (rtmCar car in cars)
		{
			if (!rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
			{
				return true;
			}
		}
		return false;
	}

	public List<rtmCar> GetCarsForBundle()
	{
		List<rtmCar> cars = new List<rtmCar>();
		if (m_manufacturer == rcManufacBundleDisplay.DisplayInfoManufacturer.BMW)
		{
			foreach (rtmCar car in rtmCars.GetBMWCars())
			{
				// GetBMWCars leaves a null for an id missing from the roster.
				if (car != null)
				{
					cars.Add(car);
				}
			}
			return cars;
		}

		rtmCar.Manufacturer manufacturer = (rtmCar.Manufacturer)Enum.Parse(typeof(rtmCar.Manufacturer), m_manufacturer.ToString());
		foreach (rtmCar car in rtmGameData.Instance.cars.GetCarList())
		{
			if (car.manufacturer == manufacturer)
			{
				cars.Add(car);
			}
		}
		return cars;
	}

	/// <summary>
	/// One paint job per bundle car, in the same order: the paint the car has in the player's data.
	/// </summary>
	public List<int> GetCarPaintJobs()
	{
		List<int> paintJobs = new List<int>();
		foreach (rtmCar car in GetCarsForBundle())
		{
			paintJobs.Add(car.userPaintJob);
		}
		return paintJobs;
	}

	public string GetIAPName()
	{
		return m_manufacturer.ToString() + " Car Bundle";
	}
}
