// Stand-in for the Prime31 Facebook plug-in's login behaviour setting (headless stand-in; the local login ignores it).
namespace Prime31
{
	public enum FacebookSessionLoginBehavior
	{
		WithFallbackToDialogAuth,
		ForcingDialogAuth
	}
}
