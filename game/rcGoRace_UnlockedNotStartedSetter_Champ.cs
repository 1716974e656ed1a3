/// <summary>
/// Fills the card for a championship that is unlocked but not yet started. The awake pass caches
/// localized strings and sets label colours, and later passes fill the labels and textures. The
/// unlock-position, unlocks and next-championship labels are filled only when a next championship
/// exists, and are blanked otherwise. The enabled and disabled states add nothing of their own.
/// </summary>
public class rcGoRace_UnlockedNotStartedSetter_Champ : rcGoRace_BaseSetter_Champs 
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
		
		if (zDoAwake)
		{
			// The refresh pass reads these cached strings, so it relies on the awake pass having
			// run first. Before that, these fields are still null.
			m_localisedStart = Localization.Get("TITLE_START");
			m_localisedStartSeason = Localization.Get("TITLE_NEW_SEASON");		
			m_localisedUnlocks = Localization.Get("TITLE_UNLOCKS");	
			m_ChampTitleLabel.color = m_primaryColour;
			m_UnlocksLabel.color = m_primaryColour;			
			m_UnlocksAtPosLabel.color = m_primaryColour;
			// Next-championship fields are set only while ChampionshipID + 1 is below 21.
			if ((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				m_NextChampLabel.color = m_colourPicker.GetPrimaryColours()[(int)ChampionshipID];
			}
		}
		else
		{
			m_StartLabel.text = m_localisedStart;
			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, true);
			m_StartSeasonLabel.text = m_localisedStartSeason;	
			// The textures and their tint come from base-class fields, so the wreath and car
			// appear in the primary colour.
			m_WreathTexture.mainTexture = m_wreathTexture;
			m_CarTexture.mainTexture = m_carTexture;
			m_WreathTexture.color = m_primaryColour;
			m_CarTexture.color = m_primaryColour;
			
			if ((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				m_UnlocksAtPosLabel.text = m_Common.GetUnlockPosString(ChampionshipID);
				m_UnlocksLabel.text = m_localisedUnlocks;
				m_NextChampLabel.text = m_Common.GetChampName(ChampionshipID + 1, false);
			}
			else
			{	
				// With no next championship, the unlocks text is cleared along with the
				// next-championship text.
				m_UnlocksAtPosLabel.text = string.Empty;
				m_UnlocksLabel.text = string.Empty;
				m_NextChampLabel.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Both overrides only call the base class, which handles the enabled and disabled looks.
	/// </summary>
	protected override void setEnabledState()
	{
		base.setEnabledState();
	}
	
	protected override void setDisabledState()
	{
		base.setDisabledState();
	}
}
