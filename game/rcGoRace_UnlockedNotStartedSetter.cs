using UnityEngine;

public class rcGoRace_UnlockedNotStartedSetter : rcGoRace_BaseSetter_Standard
{
	public UILabel m_UnlocksAtPosLabel;
	public UILabel m_StartLabel;
	public UILabel m_NextChampLabel;
	public UILabel m_ChampTitleLabel;
	public UILabel m_StartSeasonLabel;
	public UILabel m_UnlocksLabel;
	public UISprite m_ChampTitleBlurSprite;
	public UITexture m_WreathTexture;
	public UITexture m_CarTexture;
	
	private string m_localisedStart;
	private string m_localisedStartSeason;
	private string m_localisedUnlocks;
	
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if(zDoAwake)
		{
			m_localisedStart = Localization.Get("TITLE_START");
			m_localisedStartSeason = Localization.Get("TITLE_NEW_SEASON");
			m_localisedUnlocks = Localization.Get("TITLE_UNLOCKS");
			
			m_ChampTitleLabel.color = m_primaryColour;
			m_UnlocksLabel.color = m_primaryColour;
			m_UnlocksAtPosLabel.color = m_primaryColour;
			
			// Again, Completed Siler won't use this, so just 0-9 catered for.
			// Set the secondary colours up for the next championship tier - useful during transition states.
			if((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
			{
				// The index used here is this tier's own, not the next one's.
				m_NextChampLabel.color = m_colourPicker.GetPrimaryColours()[(int)ChampionshipID];
			}
		}
		else
		{
			// Need to do these local in case user changes language.
			m_StartLabel.text 			= m_localisedStart;	
			m_ChampTitleLabel.text 		= ((rcGoRace_CommonState)m_Common).GetChampName(ChampionshipID, true);
			m_StartSeasonLabel.text 	= m_localisedStartSeason;
			m_WreathTexture.mainTexture = m_wreathTexture;
			m_CarTexture.mainTexture 	= m_carTexture;
			m_WreathTexture.color		= m_primaryColour;
			m_CarTexture.color			= m_primaryColour;
			
			// The following will check for Completed Silver being in the state and preventing those causing invalid index loading errors
			if((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
			{
				m_UnlocksAtPosLabel.text 	= ((rcGoRace_CommonState)m_Common).GetUnlockPosString(ChampionshipID);
				m_UnlocksLabel.text			= m_localisedUnlocks;
				m_NextChampLabel.text 		= ((rcGoRace_CommonState)m_Common).GetChampName(ChampionshipID + 1, false);
			}
			else
			{
				// The final tier has no next championship, so its unlock texts are blanked rather
				// than left holding old values.
				m_UnlocksAtPosLabel.text 	= string.Empty;	
				m_UnlocksLabel.text			= string.Empty;
				m_NextChampLabel.text 		= string.Empty;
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
