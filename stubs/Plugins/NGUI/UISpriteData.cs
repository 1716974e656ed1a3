// Stand-in for NGUI's UISpriteData (headless): one sprite's name and pixel rectangle inside its atlas texture.
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}
