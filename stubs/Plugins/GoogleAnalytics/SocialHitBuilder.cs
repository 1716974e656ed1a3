// Stand-in for the Google Analytics v3 plug-in's social-interaction hit builder (headless stand-in).
public class SocialHitBuilder : HitBuilder<SocialHitBuilder>
{
	public SocialHitBuilder SetSocialNetwork(string zValue)
	{
		return Set("SocialNetwork", zValue);
	}

	public SocialHitBuilder SetSocialAction(string zValue)
	{
		return Set("SocialAction", zValue);
	}

	public SocialHitBuilder SetSocialTarget(string zValue)
	{
		return Set("SocialTarget", zValue);
	}
}
