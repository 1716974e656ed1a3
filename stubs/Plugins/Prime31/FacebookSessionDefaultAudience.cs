// Stand-in for the Prime31 Facebook plug-in's audience for published posts (headless stand-in).
namespace Prime31
{
	public enum FacebookSessionDefaultAudience
	{
		Friends
	}
}
