// Stand-in for the Fuse ads/analytics plug-in's error code (headless stand-in).
namespace FuseMisc
{
	public enum FuseError
	{
		NONE
	}
}
