/// <summary>
/// A change counter for a block of data: whoever changes the data bumps verNum, and an
/// rcVersionCheck tracking this object sees the new number and reports a change.
/// </summary>
public class rcVersion
{
	public int verNum;
}
