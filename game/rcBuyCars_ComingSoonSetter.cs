/*
 * Fills in the coming-soon view of a championship button. The awake pass sets the localized
 * coming-soon label in the primary colour, and the non-awake pass adds nothing.
 */
using UnityEngine;

public class rcBuyCars_ComingSoonSetter : rcBuyCars_BaseCarouselUISetter
{
	public UISprite	m_CarSprite;
	public UILabel	 m_ComingSoonLabel;
	private string m_localisedComingSoon;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);

		if(zDoAwake)
		{
			m_localisedComingSoon = Localization.Get("COMING_SOON");

			m_ComingSoonLabel.text = m_localisedComingSoon;

			m_ComingSoonLabel.color = m_primaryColour;
		}
		else
		{
		}
	}
}
