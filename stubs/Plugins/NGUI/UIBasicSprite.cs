// Stand-in for NGUI's UIBasicSprite (headless): what sprite-like widgets share (the flip); nothing is drawn.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	Flip m_flip = Flip.Nothing;

	public Flip flip
	{
		get { return m_flip; }
		set
		{
			if (m_flip != value)
			{
				m_flip = value;
				MarkAsChanged();
			}
		}
	}
}
