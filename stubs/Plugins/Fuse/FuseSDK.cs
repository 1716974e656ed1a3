// Stand-in for the Fuse ads/analytics plug-in (headless): no ads are ever available, remote config has no values, events are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using FuseMisc;
using UnityEngine;

public class FuseSDK
{
	// Callbacks the game combines with Delegate.Combine/Remove, so they are plain static fields.
	public static Action SessionStartReceived;
	public static Action<bool, FuseError> AdAvailabilityResponse;
	public static Action<RewardedInfo> RewardedAdCompletedWithObject;
	public static Action AdFailedToDisplay;
	public static Action<int, int> AdDidShow;
	public static Action AdWillClose;
	public static Action<IAPOfferInfo> IAPOfferAcceptedWithObject;
	public static Action<VGOfferInfo> VirtualGoodsOfferAcceptedWithObject;
	public static Action GameConfigurationReceived;
	public static Action<int, string, string> PurchaseVerification;

	/// <summary>
	/// Opens the analytics session, as the plug-in's scene object does when the app starts:
	/// reports the session as started, then the remote config (which has no values). The host
	/// calls this once the game's Fuse handlers are wired.
	/// </summary>
	public static void StartSession()
	{
		Debug.Log("[Fuse stand-in] session started");
		if (SessionStartReceived != null)
		{
			SessionStartReceived();
		}
		Debug.Log("[Fuse stand-in] game configuration received (no values)");
		if (GameConfigurationReceived != null)
		{
			GameConfigurationReceived();
		}
	}

	/// <summary>Remote config is never delivered here, so every key reads as empty.</summary>
	public static string GetGameConfigurationValue(string zKey)
	{
		return string.Empty;
	}

	/// <summary>Asks for an ad; the answer is always that none is available.</summary>
	public static void PreloadAdForZoneID(string zZoneId)
	{
		Debug.Log("[Fuse stand-in] preload ad zone " + zZoneId + ": no ad available");
		if (AdAvailabilityResponse != null)
		{
			AdAvailabilityResponse(false, FuseError.NONE);
		}
	}

	/// <summary>No ad is ever loaded, so showing one fails at once.</summary>
	public static void ShowAdForZoneID(string zZoneId, Dictionary<string, string> zOptions)
	{
		Debug.Log("[Fuse stand-in] show ad zone " + zZoneId + ": nothing to show");
		if (AdFailedToDisplay != null)
		{
			AdFailedToDisplay();
		}
	}

	public static void DisplayNotifications()
	{
		Debug.Log("[Fuse stand-in] display notifications: none");
	}

	public static void RegisterCurrency(int zType, int zBalance)
	{
		Debug.Log("[Fuse stand-in] currency " + zType + " = " + zBalance);
	}

	public static void RegisterEvent(string zName, Dictionary<string, string> zParameters)
	{
		Debug.Log("[Fuse stand-in] event " + zName + Describe(zParameters));
	}

	public static void RegisterEvent(string zName, string zParamName, string zParamValue, Hashtable zVariables)
	{
		Debug.Log("[Fuse stand-in] event " + zName + " " + zParamName + "=" + zParamValue + Describe(zVariables));
	}

	public static void RegisterEvent(string zName, string zParamName, string zParamValue, string zVariableName, double zVariableValue)
	{
		Debug.Log("[Fuse stand-in] event " + zName + " " + zParamName + "=" + zParamValue + " " + zVariableName + "=" + zVariableValue);
	}

	private static string Describe(IDictionary zValues)
	{
		if (zValues == null || zValues.Count == 0)
		{
			return string.Empty;
		}
		List<string> parts = new List<string>();
		foreach (DictionaryEntry entry in zValues)
		{
			parts.Add(entry.Key + "=" + entry.Value);
		}
		parts.Sort(StringComparer.Ordinal);
		return " {" + string.Join(", ", parts) + "}";
	}
}
