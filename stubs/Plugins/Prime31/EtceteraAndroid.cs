// Stand-in for the Prime31 Etcetera Android device plug-in (headless): prints the alerts (only a test's cancel closes one), progress dialogs, review and web pages it would show; keeps scheduled notifications in memory.
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroid
{
	// Android layout gravity flags, combined with |.
	public const int GRAVITY_LEFT = 3;
	public const int GRAVITY_RIGHT = 5;
	public const int GRAVITY_CENTRE = 17;
	public const int GRAVITY_BOTTOM = 80;

	private static string[] s_AlertButtons;
	private static int s_NextNotificationId = 1;
	private static readonly Dictionary<int, string> s_Notifications = new Dictionary<int, string>();

	/// <summary>True while an alert is on screen waiting for a button.</summary>
	public static bool IsAlertShowing
	{
		get { return s_AlertButtons != null; }
	}

	/// <summary>Notifications scheduled and not cancelled, by id (text of each).</summary>
	public static Dictionary<int, string> ScheduledNotifications
	{
		get { return new Dictionary<int, string>(s_Notifications); }
	}

	/// <summary>Test call: dismisses the alert on screen without a button (back key).</summary>
	public static bool CancelAlert()
	{
		if (s_AlertButtons == null)
		{
			return false;
		}
		s_AlertButtons = null;
		Debug.Log("[Etcetera stand-in] alert cancelled");
		EtceteraAndroidManager.RaiseAlertCancelled();
		return true;
	}

	public static void setAlertDialogTheme(int zTheme)
	{
		Debug.Log("[Etcetera stand-in] alert theme " + zTheme);
	}

	public static void showAlert(string zTitle, string zMessage, string zPositiveButton)
	{
		ShowAlert(zTitle, zMessage, new string[] { zPositiveButton });
	}

	public static void showAlert(string zTitle, string zMessage, string zPositiveButton, string zNegativeButton)
	{
		ShowAlert(zTitle, zMessage, new string[] { zPositiveButton, zNegativeButton });
	}

	private static void ShowAlert(string zTitle, string zMessage, string[] zButtons)
	{
		s_AlertButtons = zButtons;
		Debug.Log("[Etcetera stand-in] alert \"" + zTitle + "\": " + zMessage + " [" + string.Join("] [", zButtons) + "]");
	}

	public static void showProgressDialog(string zTitle, string zMessage, int zGravity, int zTheme, int zWidth, int zHeight)
	{
		Debug.Log("[Etcetera stand-in] activity indicator \"" + zTitle + "\" " + zMessage + " (gravity " + zGravity + ", " + zWidth + "x" + zHeight + ")");
	}

	public static void hideProgressDialog()
	{
		Debug.Log("[Etcetera stand-in] activity indicator hidden");
	}

	public static void openReviewPageInPlayStore(bool zOpenStoreOnFailure)
	{
		Debug.Log("[Etcetera stand-in] review page in the store");
	}

	public static void showWebView(string zUrl)
	{
		Debug.Log("[Etcetera stand-in] web page " + zUrl);
	}

	/// <summary>Keeps the notification in memory (nothing is ever posted) and returns its id.</summary>
	public static int scheduleNotification(int zSecondsFromNow, string zTitle, string zText, string zTicker, string zSmallIcon, string zLargeIcon, string zExtraData, int zRequestCode)
	{
		int id = s_NextNotificationId++;
		s_Notifications[id] = zTitle + ": " + zText;
		Debug.Log("[Etcetera stand-in] notification " + id + " in " + zSecondsFromNow + " s: " + zTitle + ": " + zText);
		return id;
	}

	public static void cancelNotification(int zId)
	{
		s_Notifications.Remove(zId);
		Debug.Log("[Etcetera stand-in] notification " + zId + " cancelled");
	}
}
