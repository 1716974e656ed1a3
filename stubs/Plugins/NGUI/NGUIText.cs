// Stand-in for NGUI's NGUIText (headless): only the text alignment values the game sets on labels; nothing is printed.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}
