/// <summary>
/// One finished championship attempt: which championship, and the place the player ended it in
/// (1 = won). PlayerSettings keeps the list in the profile.
/// </summary>
public class PlayerAttempts
{
	public int championshipID;
	public int playerPosition;
}
