// Stand-in for the Prime31 Twitter (Android) plug-in's event hub (headless stand-in).
using System;

namespace Prime31
{
	/// <summary>
	/// Static events; each internal Raise method passes its value to that event's handlers, if any
	/// are subscribed.
	/// </summary>
	public class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;
		public static event Action<bool> tweetSheetCompletedEvent;

		internal static void RaiseLoginSucceeded(string zUserName)
		{
			if (loginSucceededEvent != null)
			{
				loginSucceededEvent(zUserName);
			}
		}

		internal static void RaiseLoginFailed(string zError)
		{
			if (loginFailedEvent != null)
			{
				loginFailedEvent(zError);
			}
		}

		internal static void RaiseRequestDidFinish(object zResult)
		{
			if (requestDidFinishEvent != null)
			{
				requestDidFinishEvent(zResult);
			}
		}

		internal static void RaiseRequestDidFail(string zError)
		{
			if (requestDidFailEvent != null)
			{
				requestDidFailEvent(zError);
			}
		}
	}
}
