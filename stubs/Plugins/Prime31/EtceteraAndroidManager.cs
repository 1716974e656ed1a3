// Stand-in for the Prime31 Etcetera (Android device plug-in) event hub (headless stand-in): no alert is ever answered, so its events never fire.
using System;

public class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
}
