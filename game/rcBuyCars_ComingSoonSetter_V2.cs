/*
 * On its awake pass, the coming-soon state writes the localised coming-soon text into its label
 * and tints it in the championship's primary colour.
 */
using UnityEngine;

public class rcBuyCars_ComingSoonSetter_V2 : rcBuyCars_BaseCarouselUISetter_V2 {

  string m_localisedComingSoon;
	
	public UISprite m_CarSprite;
	public UILabel m_ComingSoonLabel;
	
	protected  override void initialise( bool zDoAwake )
	{
		base.initialise(zDoAwake);
		if(zDoAwake)
		{
      m_localisedComingSoon = Localization.Get("COMING_SOON");
      
			m_ComingSoonLabel.text = m_localisedComingSoon;
			m_ComingSoonLabel.color = m_primaryColour;
		}
	}

}
