// Stand-in for the Fuse plug-in's accepted in-app-purchase offer (headless stand-in; no offers are ever made).
namespace FuseMisc
{
	public struct IAPOfferInfo
	{
		public string ProductId;
		public int ItemAmount;
	}
}
