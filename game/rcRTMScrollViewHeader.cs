using UnityEngine;

/// <summary>
/// A section heading placed between the rows of a scroll view (e.g. "Power" in the upgrades list).
/// The screen sets its text through m_Label.
/// </summary>
public class rcRTMScrollViewHeader : MonoBehaviour
{
	public UILabel m_Label;

	private void Awake()
	{
		if (m_Label == null)
		{
			m_Label = GetComponentInChildren<UILabel>();
		}
	}
}
