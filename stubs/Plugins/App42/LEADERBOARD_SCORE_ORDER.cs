// Stand-in for the App42 leaderboard sort order (headless stand-in): ASCENDING ranks the lowest score first.
namespace com.shephertz.app42.paas.sdk.csharp.game
{
	public enum LEADERBOARD_SCORE_ORDER
	{
		DESCENDING,
		ASCENDING
	}
}
