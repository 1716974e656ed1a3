// Stand-in for the Prime31 Twitter (Android) plug-in (headless): no network; login completes as a local user and a post completes at once (nothing is kept).
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class TwitterAndroid
	{
		/// <summary>Screen name the local login reports.</summary>
		public const string LocalUserName = "local_user";

		private static bool s_Initialised;
		private static bool s_LoggedIn;
		private static int s_NextPostId = 1;

		/// <summary>
		/// The consumer key, secret and callback scheme are ignored here; the real plug-in uses
		/// them to sign in with Twitter.
		/// </summary>
		public static void init(string zConsumerKey, string zConsumerSecret, string zCallbackScheme)
		{
			s_Initialised = true;
			Debug.Log("[Twitter stand-in] init");
		}

		public static bool isLoggedIn()
		{
			return s_LoggedIn;
		}

		public static void showLoginDialog(bool zUseExternalBrowser)
		{
			if (!s_Initialised)
			{
				TwitterManager.RaiseLoginFailed("not initialised");
				return;
			}
			s_LoggedIn = true;
			Debug.Log("[Twitter stand-in] logged in as " + LocalUserName);
			TwitterManager.RaiseLoginSucceeded(LocalUserName);
		}

		public static void postStatusUpdate(string zStatus)
		{
			Post(zStatus, null);
		}

		public static void postStatusUpdate(string zStatus, byte[] zImage)
		{
			Post(zStatus, zImage);
		}

		private static void Post(string zStatus, byte[] zImage)
		{
			if (!s_LoggedIn)
			{
				TwitterManager.RaiseRequestDidFail("not logged in");
				return;
			}
			string id = (s_NextPostId++).ToString();
			Debug.Log("[Twitter stand-in] posted " + id + ": " + zStatus + (zImage != null ? " (image " + zImage.Length + " bytes)" : string.Empty));
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("id_str", id);
			result.Add("text", zStatus);
			TwitterManager.RaiseRequestDidFinish(result);
		}
	}
}
