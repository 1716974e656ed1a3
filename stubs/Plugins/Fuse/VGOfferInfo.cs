// Stand-in for the Fuse plug-in's accepted virtual-goods offer (headless stand-in; no offers are ever made).
namespace FuseMisc
{
	public struct VGOfferInfo
	{
	}
}
