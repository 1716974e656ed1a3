// Stand-in for NGUI's UIInput (headless): a text field; nothing can be typed headless, so its label shows the default text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	string m_defaultText = "";

	/// <summary>
	/// The text shown while the field is empty (which it always is headless).
	/// </summary>
	public string defaultText
	{
		get { return m_defaultText; }
		set
		{
			m_defaultText = value;
			if (label != null)
			{
				label.text = value;
			}
		}
	}
}
