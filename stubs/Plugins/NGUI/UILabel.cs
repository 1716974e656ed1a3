// Stand-in for NGUI's UILabel (headless): a widget keeping its text and text settings; nothing is printed or measured.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	string m_text = "";
	NGUIText.Alignment m_alignment = NGUIText.Alignment.Automatic;
	Color m_effectColor = Color.black;
	Overflow m_overflow = Overflow.ShrinkContent;

	public string text
	{
		get { return m_text; }
		set
		{
			string v = value ?? "";
			if (m_text != v)
			{
				m_text = v;
				MarkAsChanged();
			}
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return m_alignment; }
		set
		{
			m_alignment = value;
			MarkAsChanged();
		}
	}

	/// <summary>
	/// The colour of the shadow or outline.
	/// </summary>
	public Color effectColor
	{
		get { return m_effectColor; }
		set
		{
			m_effectColor = value;
			MarkAsChanged();
		}
	}

	public Overflow overflowMethod
	{
		get { return m_overflow; }
		set
		{
			m_overflow = value;
			MarkAsChanged();
		}
	}
}
