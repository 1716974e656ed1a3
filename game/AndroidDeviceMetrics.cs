using UnityEngine;

/// <summary>
/// The Android display's metrics. DensityDPI is the screen density in dots per inch; Android
/// sizes are given at 160 dpi, so a caller scales by DensityDPI / 160. When the screen does not
/// report a density it counts as that 160 dpi baseline.
/// </summary>
public static class AndroidDeviceMetrics
{
	private const float c_BaselineDPI = 160f;

	public static float DensityDPI
	{
		get
		{
			float dpi = Screen.dpi;
			return dpi > 0f ? dpi : c_BaselineDPI;
		}
	}
}
