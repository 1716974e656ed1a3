// Stand-in for NGUI's UISlider (headless): a progress bar the user could drag; it keeps and reports its value like UIProgressBar.
public class UISlider : UIProgressBar
{
}
