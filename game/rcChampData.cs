/// <summary>
/// Championship groups for texts that differ by group. The qualifying report names the
/// championship by its title for the series championships (Tutorial to Champ4_Hyper) and by its
/// name from the first manufacturer event (C22013, Champ5_BMW) on.
/// </summary>
public class rcChampData
{
	public enum eChamp
	{
		C22013 = (int)rtmChampionships.Championship.Champ5_BMW
	}
}
