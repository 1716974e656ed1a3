/*
 * Sets up the panel for a championship the player has completed. The second initialise pass picks
 * a cup sprite for both sidebar markers when ChampionshipID is in the player's won list, and a dot
 * otherwise. It then tints the markers and both titles with m_primaryColour. Both titles are shown
 * after each pass. The enabled state hides the right title and right marker, and the disabled
 * state shows them again.
 */
using UnityEngine;
using System;


public class rcGoRace_UnlockedCompleted_MEvent_V2 : rcGoRace_BaseSetter_MEvent_V2
{
	public UISprite m_LeftSidebarStatusMarker;
	public UISprite m_RightSidebarStatusMarker;


	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if (zDoAwake)
		{
		}
		else
		{
			// The cast is needed because ChampionshipsWon stores plain ints.
			if (rcObjectMgr.playerSettings.ChampionshipsWon.Contains((int)ChampionshipID))
			{
				m_LeftSidebarStatusMarker.spriteName = "side_cup";
				m_RightSidebarStatusMarker.spriteName = "side_cup";
			}
			else
			{
				m_LeftSidebarStatusMarker.spriteName = "side_dot";
				m_RightSidebarStatusMarker.spriteName = "side_dot";
			}
			
			m_LeftSidebarStatusMarker.color = m_primaryColour;
			m_RightSidebarStatusMarker.color = m_primaryColour;
			
			m_Common.m_TitleLeftLabel.color = m_primaryColour;
			m_Common.m_TitleRightLabel.color = m_primaryColour;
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
