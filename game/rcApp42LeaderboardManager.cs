using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

/// <summary>
/// The game's leaderboards on the App42 back-end, reached through its score-board service.
/// Players are keyed by their Facebook id. Every board this game posts to holds a time in
/// milliseconds (fastest lap, slalom course), so a lower score ranks higher: all boards are
/// ascending. Results come back through the App42 callback the caller passes.
/// </summary>
public class rcApp42LeaderboardManager
{
	private ScoreBoardService m_ScoreBoardService = new ScoreBoardService();

	public LEADERBOARD_SCORE_ORDER GetLeaderboardScoreOrder(string zLeaderboardName)
	{
		return LEADERBOARD_SCORE_ORDER.ASCENDING;
	}

	public void PostUserScore(string zLeaderboardName, string zUserName, long zScore, App42CallBack zCallback)
	{
		m_ScoreBoardService.SaveUserScore(zLeaderboardName, zUserName, zScore, zCallback);
	}

	/// <summary>
	/// The player's best score on the board, best in the board's order.
	/// </summary>
	public void GetUserBestScore(string zLeaderboardName, string zUserName, App42CallBack zCallback)
	{
		m_ScoreBoardService.GetHighestScoreByUser(zLeaderboardName, zUserName, GetLeaderboardScoreOrder(zLeaderboardName), zCallback);
	}

	/// <summary>
	/// Up to zCount best players from place zOffset on (0 is the top).
	/// </summary>
	public void GetTopNScores(string zLeaderboardName, int zOffset, int zCount, App42CallBack zCallback)
	{
		m_ScoreBoardService.GetTopNRankings(zLeaderboardName, zOffset, zCount, GetLeaderboardScoreOrder(zLeaderboardName), zCallback);
	}

	public void GetUserRanking(string zLeaderboardName, string zUserName, App42CallBack zCallback)
	{
		m_ScoreBoardService.GetUserRanking(zLeaderboardName, zUserName, GetLeaderboardScoreOrder(zLeaderboardName), zCallback);
	}
}
