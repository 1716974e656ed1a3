/// <summary>
/// The outcome of one micro game, handed from the micro game mode to the race screen through the
/// game controller's cross data ("minigame_result") and read by the player's racer to move them
/// up or down the field.
/// </summary>
public class rcMicroGameResults
{
	/// <summary>
	/// How badly the player crashed. The racer counts any value above none as one crash, and only a
	/// major crash costs places. A micro game that ends with the player crashed reports Player,
	/// which is a major crash; None is the same as none.
	/// </summary>
	public enum CrashType
	{
		none = 0,
		major = 1,

		None = none,
		Player = major,
	}

	public bool success = false;
	public rtmRaceUtils.MiniGames minigameType = rtmRaceUtils.MiniGames.None;
	public CrashType nbCrash = CrashType.none;
	public bool crashedIntoBackMarker = false;
	public bool gravelHit = false;
	public bool playerCutCorner = false;
	public bool playerLeftTrack = false;
	public int nbCollisions = 0;
	public int nbCarsInvolved = 0;
	public int nbCarsOvertaken = 0;
	public int nbOvertakeOpportunities = 0;
	/// <summary>
	/// Seconds of game time the micro game ran.
	/// </summary>
	public float timeTaken = 0.0f;
	/// <summary>
	/// Seconds of wall-clock time spent in the micro game mode.
	/// </summary>
	public double nbTimeInMode = 0.0;
	/// <summary>
	/// Name of the micro game configuration that was played.
	/// </summary>
	public string configName = string.Empty;
	/// <summary>
	/// The end state the micro game reports to analytics.
	/// </summary>
	public string analyticsMessage = string.Empty;
}
