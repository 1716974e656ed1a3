// Stand-in for NGUI's UIScrollBar (headless): a slider whose 0..1 value is a scroll position; it keeps and reports its value.
public class UIScrollBar : UISlider
{
}
