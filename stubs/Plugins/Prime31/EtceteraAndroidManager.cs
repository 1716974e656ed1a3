// Stand-in for the Prime31 Etcetera (Android device plug-in) event hub (headless stand-in): alerts are answered only when the host or a test presses a button.
using System;

public class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	internal static void RaiseAlertButtonClicked(string zButton)
	{
		if (alertButtonClickedEvent != null)
		{
			alertButtonClickedEvent(zButton);
		}
	}

	internal static void RaiseAlertCancelled()
	{
		if (alertCancelledEvent != null)
		{
			alertCancelledEvent();
		}
	}
}
