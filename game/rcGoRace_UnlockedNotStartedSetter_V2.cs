/*
 * Builds the face of an unlocked championship that has not been started. It shows a coloured title
 * and the car picture when one is set. Like its sibling setters, it then shows the "new" title
 * set, with both titles in the disabled state and only the left one when enabled.
 */
using UnityEngine;

public class rcGoRace_UnlockedNotStartedSetter_V2 : rcGoRace_BaseSetter_Champs_V2
{

	public UILabel m_ChampTitleLabel;
	public UISprite m_ChampTitleBlurSprite;
	public UITexture m_CarTexture;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			m_ChampTitleLabel.color = m_primaryColour;
		}
		else
		{
			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, false);
			// Tests the base class's car texture. With none set, the UI texture widget is hidden
			// rather than left showing an old image.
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
		}

		if(m_usesWreath)
		{
			m_wreathTexture.SetTextureColour(m_primaryColour);
		}

		TurnOffAllTitles();	
		m_Common.m_leftNewSprite.gameObject.SetActive(true);
		m_Common.m_rightNewSprite.gameObject.SetActive(true);
		m_Common.m_leftTitleNew.gameObject.SetActive(true);
		m_Common.m_rightTitleNew.gameObject.SetActive(true);
	}

	protected override void setEnabledState()
	{
		
		base.setEnabledState();

		TurnOffAllTitles();
		// The focused button shows only the left title and sprite. setDisabledState sets and shows
		// both sides.
		m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_leftNewSprite.gameObject.SetActive(true);
		m_Common.m_leftTitleNew.gameObject.SetActive(true);

	}

	protected override void setDisabledState()
	{
		
		base.setDisabledState();
		
		TurnOffAllTitles();
		m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_rightTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_leftNewSprite.gameObject.SetActive(true);
		m_Common.m_rightNewSprite.gameObject.SetActive(true);
		m_Common.m_leftTitleNew.gameObject.SetActive(true);
		m_Common.m_rightTitleNew.gameObject.SetActive(true);
	}
}
