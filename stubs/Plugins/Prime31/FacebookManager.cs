// Stand-in for the Prime31 Facebook (Android) plug-in's event hub (headless stand-in): the stand-in raises these as the local login, dialogs and permission requests complete.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		/// <summary>
		/// No method in this class raises loginFailedEvent or shareDialogFailedEvent, so they never
		/// fire in this stub; the plug-in raises them when a login or share fails.
		/// </summary>
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;
		public static event Action<P31Error> dialogFailedEvent;
		public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void RaiseSessionOpened()
		{
			if (sessionOpenedEvent != null)
			{
				sessionOpenedEvent();
			}
		}

		internal static void RaiseDialogCompletedWithUrl(string zArg)
		{
			if (dialogCompletedWithUrlEvent != null)
			{
				dialogCompletedWithUrlEvent(zArg);
			}
		}

		internal static void RaiseDialogFailed(P31Error zArg)
		{
			if (dialogFailedEvent != null)
			{
				dialogFailedEvent(zArg);
			}
		}

		internal static void RaiseShareDialogSucceeded(Dictionary<string, object> zArg)
		{
			if (shareDialogSucceededEvent != null)
			{
				shareDialogSucceededEvent(zArg);
			}
		}

		internal static void RaiseReauthorizationSucceeded()
		{
			if (reauthorizationSucceededEvent != null)
			{
				reauthorizationSucceededEvent();
			}
		}

		internal static void RaiseReauthorizationFailed(P31Error zArg)
		{
			if (reauthorizationFailedEvent != null)
			{
				reauthorizationFailedEvent(zArg);
			}
		}
	}
}
