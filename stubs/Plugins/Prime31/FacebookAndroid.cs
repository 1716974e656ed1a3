// Stand-in for the Prime31 Facebook (Android) plug-in's session and dialog calls (headless): no network; login completes as the local user and dialogs complete at once, with what they send kept in memory.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class FacebookAndroid
	{
		public static void init(bool zPrintDebug)
		{
			Debug.Log("[Facebook stand-in] init");
		}

		public static void setSessionLoginBehavior(FacebookSessionLoginBehavior zBehavior)
		{
			Debug.Log("[Facebook stand-in] login behaviour " + zBehavior);
		}

		public static void setAppVersion(string zVersion)
		{
			Debug.Log("[Facebook stand-in] graph version " + zVersion);
		}

		/// <summary>Logs the local user in with these permissions granted; sessionOpenedEvent follows at once.</summary>
		public static void loginWithReadPermissions(string[] zPermissions)
		{
			Facebook.instance.LogIn(zPermissions);
			Debug.Log("[Facebook stand-in] logged in as " + Facebook.LocalUserName);
			FacebookManager.RaiseSessionOpened();
		}

		/// <summary>Grants the extra permissions to the open session; fails when nobody is logged in.</summary>
		public static void reauthorizeWithPublishPermissions(string[] zPermissions, FacebookSessionDefaultAudience zAudience)
		{
			if (!Facebook.instance.IsLoggedIn)
			{
				FacebookManager.RaiseReauthorizationFailed(new P31Error("no open session"));
				return;
			}
			Facebook.instance.Grant(zPermissions);
			Debug.Log("[Facebook stand-in] granted " + string.Join(",", zPermissions));
			FacebookManager.RaiseReauthorizationSucceeded();
		}

		public static void logout()
		{
			Facebook.instance.LogOut();
			Debug.Log("[Facebook stand-in] logged out");
		}

		/// <summary>
		/// An "apprequests" dialog sends the request to every id in "to" and reports the request
		/// id and recipients in the completion URL; with no recipient it comes back cancelled.
		/// </summary>
		public static void showDialog(string zDialogType, Dictionary<string, string> zParameters)
		{
			if (!Facebook.instance.IsLoggedIn || zDialogType != "apprequests")
			{
				FacebookManager.RaiseDialogFailed(new P31Error(Facebook.instance.IsLoggedIn ? "unsupported dialog " + zDialogType : "no open session"));
				return;
			}
			string to;
			string data;
			string message;
			string title;
			zParameters.TryGetValue("to", out to);
			zParameters.TryGetValue("data", out data);
			zParameters.TryGetValue("message", out message);
			zParameters.TryGetValue("title", out title);
			List<string> recipients = new List<string>();
			if (!string.IsNullOrEmpty(to))
			{
				foreach (string id in to.Split(','))
				{
					if (id.Trim().Length > 0)
					{
						recipients.Add(id.Trim());
					}
				}
			}
			if (recipients.Count == 0)
			{
				Debug.Log("[Facebook stand-in] request dialog: nobody to send to, cancelled");
				FacebookManager.RaiseDialogCompletedWithUrl("fbconnect://success?error_code=4201&error_message=User+canceled+the+Dialog+flow");
				return;
			}
			string requestId = Facebook.instance.SendRequest(recipients, title, message, data);
			string url = "fbconnect://success?request=" + requestId;
			for (int i = 0; i < recipients.Count; i++)
			{
				url += "&to%5B" + i + "%5D=" + recipients[i];
			}
			Debug.Log("[Facebook stand-in] request " + requestId + " sent to " + string.Join(",", recipients) + ": " + data);
			FacebookManager.RaiseDialogCompletedWithUrl(url);
		}

		/// <summary>Shares the link as the local user; the post is kept in memory.</summary>
		public static void showFacebookShareDialog(Dictionary<string, object> zParameters)
		{
			string postId = Facebook.instance.Share(zParameters);
			Debug.Log("[Facebook stand-in] shared post " + postId);
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("postId", postId);
			FacebookManager.RaiseShareDialogSucceeded(result);
		}
	}
}
