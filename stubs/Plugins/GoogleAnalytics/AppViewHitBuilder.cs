// Stand-in for the Google Analytics v3 plug-in's screen-view hit builder (headless stand-in).
public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
	public AppViewHitBuilder SetScreenName(string zValue)
	{
		return Set("ScreenName", zValue);
	}
}
