/*
 * Fills the buy-cars state. The awake pass writes the localised purchase label and tints it and
 * the wreath with the championship colour. The later pass assigns the wreath texture loaded by
 * LoadTextures.
 */
using UnityEngine;

public class rcBuyCars_BuyCarsSetter : rcBuyCars_BaseCarouselUISetter
{
	string m_localisedBuyCars;
	
	public UILabel m_BuyCarsLabel;
	
	public UITexture m_WreathTexture;
	
	protected override void initialise( bool zDoAwake ) 
	{
		base.initialise(zDoAwake);
		if(zDoAwake)
		{
			m_localisedBuyCars = Localization.Get("LABEL_PURCHASE");
			m_BuyCarsLabel.text = m_localisedBuyCars;
			m_BuyCarsLabel.color = m_primaryColour;
			m_WreathTexture.color = m_primaryColour;
		}
		else
		{
			m_WreathTexture.mainTexture = m_wreathTexture;
		}
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();
	}

	protected override void setDisabledState()
	{
		base.setDisabledState();
	}
}
