// Stand-in for the Fuse plug-in's rewarded-ad result (headless stand-in; no ads are ever shown).
namespace FuseMisc
{
	public struct RewardedInfo
	{
	}
}
