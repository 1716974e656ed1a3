/*
 * Fills in the buy-more-cars view of a championship button. The awake pass sets the localized text
 * and tints the labels and textures with the primary colour. The non-awake pass assigns the wreath
 * and car textures held by the base setter.
 */
using UnityEngine;

public class rcBuyCars_BuyMoreCarsSetter : rcBuyCars_BaseCarouselUISetter
{
	public UILabel	 m_BuyMoreCarsLabel;
	public UILabel m_ChampNameLabel;
	public UITexture m_WreathTexture;
	public UITexture m_TopCarTexture;
	public UITexture m_BottomCarTexture;

	private string m_localisedBuyMoreCars;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);

		if(zDoAwake)
		{
			m_localisedBuyMoreCars = Localization.Get("LABEL_BUY_MORE");

			m_BuyMoreCarsLabel.text = m_localisedBuyMoreCars;
			m_ChampNameLabel.text = m_Common.GetChampName( m_champType );

			m_BuyMoreCarsLabel.color = m_primaryColour;
			m_ChampNameLabel.color = m_primaryColour;

			m_WreathTexture.color = m_primaryColour;
			m_TopCarTexture.color = m_primaryColour;
			m_BottomCarTexture.color = m_primaryColour;
		}
		else
		{
			m_WreathTexture.mainTexture = m_wreathTexture;
			m_TopCarTexture.mainTexture = m_carTopTexture;
			m_BottomCarTexture.mainTexture = m_carBottomTexture;

			// For these three championships the wreath is shown untinted at 259 by 100. This
			// overrides the primary-colour tint set in the awake pass.
			if( m_champType == rtmChampionships.Championship.Champ10_ZalneRenCompactRace ||
			    m_champType == rtmChampionships.Championship.Champ11_OvalStockTrucks ||
				m_champType == rtmChampionships.Championship.Champ12_Classic_ME )
			{
				m_WreathTexture.color = Color.white;
				m_WreathTexture.SetDimensions( 259, 100 );
			}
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
