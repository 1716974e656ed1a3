// Stand-in for the Prime31 Etcetera (Android device plug-in) event hub (headless stand-in): an alert is only ever cancelled, by a test; no button is pressed.
using System;

public class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	internal static void RaiseAlertCancelled()
	{
		if (alertCancelledEvent != null)
		{
			alertCancelledEvent();
		}
	}
}
