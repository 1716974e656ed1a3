using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's code. Derives from MonoBehaviour only so that the engine's
/// static lookups (FindObjectOfType&lt;T&gt;) can be reached through it.
/// </summary>
public class rcUtils : MonoBehaviour
{
	/// <summary>
	/// Waits zSeconds of real time. It is run with StartCoroutine and keeps counting while the
	/// game is paused or time-scaled (Time.timeScale 0), where WaitForSeconds would never end.
	/// </summary>
	public static IEnumerator WaitForSecondsFrozen(float zSeconds)
	{
		float endTime = Time.realtimeSinceStartup + zSeconds;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Reads a comma-separated list of whole numbers, as the profile and the tables store them
	/// ("3,7,12"). Empty entries are skipped, so an empty string gives an empty list; an entry
	/// that is not a number throws.
	/// </summary>
	public static List<int> ListFromStr(string zList)
	{
		List<int> values = new List<int>();
		if (string.IsNullOrEmpty(zList))
		{
			return values;
		}

		string[] entries = zList.Split(',');
		for (int i = 0; i < entries.Length; i++)
		{
			string entry = entries[i].Trim();
			if (entry.Length > 0)
			{
				values.Add(Convert.ToInt32(entry));
			}
		}
		return values;
	}

	/// <summary>
	/// Puts zObject and every object below it on layer zLayer.
	/// </summary>
	public static void SetLayerRecursive(GameObject zObject, int zLayer)
	{
		zObject.layer = zLayer;
		foreach (Transform child in zObject.transform)
		{
			SetLayerRecursive(child.gameObject, zLayer);
		}
	}

	public static float SquaredDistance(Vector3 zA, Vector3 zB)
	{
		return (zA - zB).sqrMagnitude;
	}
}
