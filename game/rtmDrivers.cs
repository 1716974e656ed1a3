/*
 * Builds the driver roster from the "Drivers" data set, plus one extra driver parsed from the
 * star-driver string in player settings when that string is non-empty. Lookups are linear scans of
 * that list, so Load must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class rtmDrivers
{
	private List<rtmDriver> drivers;
	
    public rtmDrivers()
	{
	}
	
	public void Load()
	{
		drivers = new List<rtmDriver>();
		
		DataManager dataManager = DataManager.Instance();
		rcGenericDataLoader dataLoader = dataManager.GetDataForKey("Drivers");
		foreach(rcGenericDataLoader.DataCluster data in dataLoader.DataLoaded)
		{
			rtmDriver driver = new rtmDriver();
			driver.Load(data);
			drivers.Add(driver);
		}
		
		string starDriverDef = rcObjectMgr.playerSettings.starDriver;
		if(string.IsNullOrEmpty(starDriverDef))
		{
			return;
		}
		
		// The star driver goes through the tab-separated string loader and is appended last.
		rtmDriver starDriver = new rtmDriver();
		starDriver.Load(starDriverDef);
		drivers.Add(starDriver);
	}
	
	public rtmDriver GetDriver(int id)
	{
		foreach(rtmDriver driver in drivers)
		{
			// Returns the first driver with a matching ID, or null.
			if(driver.ID == id)
			{
				return driver;
			}
		}
		return null;
	}
	
	public List<rtmDriver> GetDriversWithExperience(rtmDriver.ExperienceLevel experience)
	{
		// Each filter returns a new list, so callers can change it without touching the roster.
		List<rtmDriver> driversTmp = new List<rtmDriver>();
		foreach(rtmDriver driver in drivers)
		{
			if(driver.Experience == experience)
			{
				driversTmp.Add(driver);
			}
		}
		return driversTmp;
	}
	
	public List<rtmDriver> GetDriversNotWithExperience(rtmDriver.ExperienceLevel experience)
	{
		List<rtmDriver> driversTmp = new List<rtmDriver>();
		foreach(rtmDriver driver in drivers)
		{
			if(driver.Experience != experience)
			{
				driversTmp.Add(driver);
			}
			
		}
		return driversTmp;
	}
}
