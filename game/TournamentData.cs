/// <summary>
/// The tournament's races. TournamentHighScore keeps one finishing place per race, indexed by
/// these values.
/// </summary>
public class TournamentData
{
	public enum TournamentTracks
	{
		Race1 = 0,
		Race2,
		Race3,
		Race4,
		Race5,
		Race6,
		Race7,
		Race8,
		Race9,
		Race10
	}
}
