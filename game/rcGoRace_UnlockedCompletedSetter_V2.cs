/*
 * Builds the face of an unlocked championship button for a finished championship. It shows a cup
 * and cup markers if the player won it and dots if not, the car picture if one is set, and a buy
 * label that becomes a preview label when the championship's cars cannot be bought. The awake pass
 * looks up the optional buy label, which the other pass then fills, so the awake pass must come
 * first. The enabled and disabled states differ only in whether the right title and the right
 * sidebar marker are shown.
 */
using UnityEngine;

public class rcGoRace_UnlockedCompletedSetter_V2 : rcGoRace_BaseSetter_Champs_V2
{
	public UILabel m_ChampTitleLabel;
	public UISprite m_CupSprite;
	public UITexture m_CarTexture;

	public UISprite m_LeftSidebarStatusMarker;
	public UISprite m_RightSidebarStatusMarker;

	private UILabel m_BuyLabel;

	protected override void initialise(bool zDoAwake)
	{

		base.initialise(zDoAwake);

		if (zDoAwake)
		{
			m_ChampTitleLabel.color = m_primaryColour;

			m_CupSprite.color = m_primaryColour;

			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, false);
			// The buy label is optional. Every later use checks it for null.
			Transform buyLabelTransform = transform.Find("BuyButton/Label");
			if(buyLabelTransform != null)
			{
				m_BuyLabel = buyLabelTransform.GetComponent<UILabel>();
			}
		}
		else
		{
			if(m_BuyLabel != null)
			{
				// Reset to the buy text on every pass, so a preview text from an earlier pass does
				// not persist when cars become buyable.
				m_BuyLabel.text = Localization.Get("TITLE_BUY_CARS");
			}
			if (rcObjectMgr.playerSettings.ChampionshipsWon.Contains((int)ChampionshipID))
			{
				m_CupSprite.gameObject.SetActive(true);
				m_LeftSidebarStatusMarker.spriteName = "side_cup";
				m_RightSidebarStatusMarker.spriteName = "side_cup";
			}
			else
			{
				m_CupSprite.gameObject.SetActive(false);
				m_LeftSidebarStatusMarker.spriteName = "side_dot";
				m_RightSidebarStatusMarker.spriteName = "side_dot";
			}

			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
			if(!(champ.CanCarsBeBought()))
			{
				if(m_BuyLabel != null)
				{
					m_BuyLabel.text = Localization.Get("LABEL_PREVIEW");
				}
			}

			// Replaces the title set in the awake pass with the other variant of GetChampName,
			// selected by passing true.
			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, true);
			// Checks the base class's car texture, with a lower-case name, and shows or hides the
			// UI texture widget to match.
			if(m_carTexture != null)
			{
				m_CarTexture.gameObject.SetActive(true);
				m_CarTexture.mainTexture = m_carTexture;
				m_CarTexture.color = m_primaryColour;
			}
			else
			{
				m_CarTexture.gameObject.SetActive(false);
			}


			m_LeftSidebarStatusMarker.color = m_primaryColour;
			m_RightSidebarStatusMarker.color = m_primaryColour;

			m_Common.m_TitleLeftLabel.color = m_primaryColour;
			m_Common.m_TitleRightLabel.color = m_primaryColour;

		}

		if(m_usesWreath)
		{
			m_wreathTexture.SetTextureColour(m_primaryColour);
		}

		TurnOffAllTitles();
		m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	}
	
	protected override void setEnabledState()
	{
		
		base.setEnabledState();
		
		TurnOffAllTitles();
		m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		// The focused button shows one title and hides the right-hand marker. setDisabledState
		// turns both back on.
		m_Common.m_TitleRightLabel.gameObject.SetActive(false);
		m_RightSidebarStatusMarker.gameObject.SetActive(false);
	}
	
	protected override void setDisabledState()
	{
		
		base.setDisabledState();
		
		TurnOffAllTitles();
		m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		m_Common.m_TitleRightLabel.gameObject.SetActive(true);
		m_RightSidebarStatusMarker.gameObject.SetActive(true);
	}
}
