using UnityEngine;

/// <summary>
/// What the game needs to know about the device it runs on.
/// </summary>
public static class rcDeviceName
{
	/// <summary>
	/// The device's model name as the system reports it.
	/// </summary>
	public static string GetDeviceName()
	{
		return SystemInfo.deviceModel;
	}

	/// <summary>
	/// The Android API level, read from the system description ("Android OS 4.4.2 / API-19
	/// (...)"); 0 when the description names none (not Android).
	/// </summary>
	public static int GetAndroidAPIVersion()
	{
		string system = SystemInfo.operatingSystem;
		if (string.IsNullOrEmpty(system))
		{
			return 0;
		}

		int start = system.IndexOf("API-");
		if (start < 0)
		{
			return 0;
		}
		start += 4;

		int end = start;
		while (end < system.Length && char.IsDigit(system[end]))
		{
			end++;
		}

		int level;
		if (end == start || !int.TryParse(system.Substring(start, end - start), out level))
		{
			return 0;
		}
		return level;
	}

	/// <summary>
	/// The id analytics knows the player by. The platform's advertising id needs a store
	/// service this build does not have, so the device's own unique id stands for it.
	/// </summary>
	public static string GetIDFA()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
