using System.Collections.Generic;

/// <summary>
/// A manufacturer's car bundle offer: its cars (with the paint each is shown in), the store product
/// that sells it, and whether it is worth offering to the player now.
/// </summary>
public interface rcIManufacBundleInfo
{
	bool ShouldShowBundle();
	List<rtmCar> GetCarsForBundle();
	List<int> GetCarPaintJobs();
	string GetIAPName();
}
