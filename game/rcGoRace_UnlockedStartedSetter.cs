/*
 * Shows the championship-in-progress card: the current position, the attempt number, the wreath
 * and car textures, a row of race blocks, and the next tier's unlock details. The awake pass
 * caches localised text, colours and the continue label's base scale. The later pass refreshes the
 * labels, rebuilds the blocks and resets the pulse. Enabling or disabling sets m_enabled and
 * re-layers the blocks. updateManual then pulses the continue label while enabled and holds it at
 * base scale otherwise. The final tier gets no blocks, and its unlock texts are blanked.
 */
using UnityEngine;

public class rcGoRace_UnlockedStartedSetter : rcGoRace_BaseSetter_Standard
{
	/// <summary>
	/// Local-space horizontal gap between race blocks; block i sits i * 0.065 right of the
	/// template, so block 3 is offset by 0.195.
	/// </summary>
	const float c_raceBlockOffset = 0.065f;
	
	public UILabel m_UnlockAtPosLabel;
	public UILabel m_ContinueLabel;
	public UILabel m_RaceLabel;
	public UILabel m_CurrentPosLabel;
	public UILabel m_NextChampLabel;
	public UILabel m_RaceNumberLabel;
	public UILabel m_UnlocksLabel;
	public UISprite m_BlurSprite;
	public UISprite m_RaceBlockSprite;
	public UITexture m_WreathTexture;
	public UITexture m_CarTexture;
	
	/// <summary>
	/// Clones of the template block, one per race; null when none exist, which both clearRaceBlocks
	/// and updateRaceBlockDepths check.
	/// </summary>
	GameObject[] m_raceBlocks = null;
	GameObject m_raceBlockGO = null;
	
	bool 	m_enabled;
	bool	m_pulseUp;
	// Pulse limit variables for continue label
	float 	m_maxPulse;
	float	m_minPulse;
	float	m_pulseAmount;
	float	m_initialsScale;
	
	private string m_localisedRace;
	private string m_localisedContinue;
	private string m_localisedUnlocks;
	
	// Pulse speed for continue label
	float 	m_pulseSpeed = 0.0008f;
	
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if(zDoAwake)
		{
			m_localisedRace = Localization.Get("TITLE_RACE");
			m_localisedContinue = Localization.Get("BUTTON_CONTINUE");
			m_localisedUnlocks = Localization.Get("TITLE_UNLOCKS");
			
			m_CurrentPosLabel.color = m_primaryColour;
			m_RaceNumberLabel.color = m_primaryColour;
			m_UnlockAtPosLabel.color = m_primaryColour;
			
			// Again, Completed Siler won't use this, so just 0-9 catered for.
			// Set the secondary colours up for the next championship tier - useful during transition states.
			if((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
			{
				m_NextChampLabel.color = m_colourPicker.GetPrimaryColours()[(int)ChampionshipID];
			}
			
			m_RaceLabel.text = m_localisedRace;
			m_ContinueLabel.text = m_localisedContinue;
			
			// The race block sprite stays inactive and serves only as the template that
			// createRaceBlocks clones.
			m_raceBlockGO = m_RaceBlockSprite.gameObject;
			m_raceBlockGO.SetActive(false);
			m_initialsScale = m_ContinueLabel.transform.localScale.x; //x,y and z all use the same size, so just take x, applying proportional scaling to all
			// With a base scale of 1, the label pulses between 0.9 and 1.1.
			m_maxPulse = m_initialsScale * 1.1f; //Max pulse out of continue label scale
			m_minPulse = m_initialsScale * 0.9f; //Min pulse out of continue label scale
		}
		else
		{
			m_CurrentPosLabel.text 		= ((rcGoRace_CommonState)m_Common).GetCurrentPosString(ChampionshipID);
			m_RaceNumberLabel.text		= ((rcGoRace_CommonState)m_Common).GetAttemptNumber(ChampionshipID);
			m_WreathTexture.mainTexture = m_wreathTexture;
			m_CarTexture.mainTexture 	= m_carTexture;
			m_WreathTexture.color		= m_primaryColour;
			m_CarTexture.color			= m_primaryColour;
			
			m_UnlocksLabel.color		= m_primaryColour; // Done here in case 'send to back' has revealed them after onLoad

			
			// Again, Completed Siler won't use this, so just 0-9 catered for.
			if((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
			{
				createRaceBlocks();
			}
			
			if((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
			{
				m_NextChampLabel.text 		= ((rcGoRace_CommonState)m_Common).GetChampName(ChampionshipID + 1, false);	
				m_UnlockAtPosLabel.text 	= ((rcGoRace_CommonState)m_Common).GetUnlockPosString(ChampionshipID);
				m_UnlocksLabel.text			= m_localisedUnlocks;
			}
			else
			{
				m_NextChampLabel.text 		= string.Empty;	
				m_UnlockAtPosLabel.text 	= string.Empty;
				m_UnlocksLabel.text			= string.Empty;
			}
			
			// Restarts the pulse from base scale on each refresh, so the label never resumes
			// mid-swing.
			resetPulse();
		}
	}
	
	protected override void setEnabledState()
	{
		base.setEnabledState();
		
		// updateManual reads this flag every call to choose between pulsing and resetting.
		m_enabled = true;
		updateRaceBlockDepths();
	}
	
	protected override void setDisabledState()
	{
		base.setDisabledState();
		
		m_enabled = false;
		updateRaceBlockDepths();
	}
	
	#region Blocks and Texture Handling
	
	void clearRaceBlocks()
	{
		if(m_raceBlocks == null)
			return;
		
		for( int i = 0; i < m_raceBlocks.Length; ++i )
		{
			GameObject.Destroy(m_raceBlocks[i]);
		}
		
		m_raceBlocks = null;
	}
	
	void updateRaceBlockDepths()
	{
		if(m_raceBlocks != null)
		{
			for( int i = 0; i < m_raceBlocks.Length; ++i )
			{
				// Blocks copy the blur sprite's depth and the template's rotation, so they keep
				// the card's layering and tilt after each state change.
				m_raceBlocks[i].GetComponent<UIWidget>().depth = m_BlurSprite.depth;
				m_raceBlocks[i].gameObject.transform.localRotation = m_RaceBlockSprite.gameObject.transform.localRotation;
			}
		}
		else
		{
			// Out of tiers, maybe SS7 Completed Silver, so nothing to do.
		}
	}
	
	void createRaceBlocks()
	{
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
		
		if(champ == null)
			return;
		
		PlayerSettings.CarChampionshipInfo champInfo = rcObjectMgr.playerSettings.carChampionships[(int)ChampionshipID];
		
		int raceCount = champ.NumRaces;
		// RaceNumber is treated as 1-based: blocks before the current race keep the primary
		// colour, and from the current race on they take the secondary colour. For example,
		// RaceNumber 3 of 5 leaves blocks 0 and 1 primary and makes blocks 2 to 4 secondary.
		int blocksToTint = champInfo.RaceNumber - 1;
		Color tint = m_primaryColour;
		
		// Old clones are destroyed before the array is replaced, so repeated refreshes do not pile
		// up blocks.
		clearRaceBlocks();
		m_raceBlocks = new GameObject[raceCount];
		
		// Needed to keep positioning correct in this.
		for( int i = 0; i < raceCount; ++i )
		{
			if(i == blocksToTint)
			{
				tint = m_secondaryColour;
			}
			
			m_raceBlocks[i] = (GameObject)GameObject.Instantiate(m_raceBlockGO);
			m_raceBlocks[i].SetActive(true);
			// Each clone is parented under this setter and placed relative to the template's local
			// position, so the row lines up with the template.
			m_raceBlocks[i].transform.parent = this.transform;
			m_raceBlocks[i].transform.localScale = m_RaceBlockSprite.transform.localScale;
			m_raceBlocks[i].transform.rotation = Quaternion.identity;
			m_raceBlocks[i].transform.localPosition = m_RaceBlockSprite.transform.localPosition + new Vector3(i * c_raceBlockOffset, 0, 0);
			m_raceBlocks[i].GetComponent<UIWidget>().color = tint;
			m_raceBlocks[i].GetComponent<UIWidget>().depth = m_BlurSprite.depth;
		}
	}
	#endregion
	
	#region Pulse Continue Label
	/// <summary>
	/// Moves the scale by zDT * 0.0008 toward the current limit, clamps at that limit and reverses
	/// direction. For example, zDT 0.02 gives a step of 0.000016.
	/// </summary>
	void pulseContinueLabel(float zDT)
	{
		if(m_pulseUp)
		{
			m_pulseAmount += zDT * m_pulseSpeed;
			if(m_pulseAmount > m_maxPulse)
			{
				m_pulseAmount = m_maxPulse;
				m_pulseUp = false;
			}
		}
		else
		{
			m_pulseAmount -= zDT * m_pulseSpeed;
			if(m_pulseAmount < m_minPulse)
			{
				m_pulseAmount = m_minPulse;
				m_pulseUp = true;
			}
		}
		m_ContinueLabel.transform.localScale = new Vector3(m_pulseAmount, m_pulseAmount, m_pulseAmount);
	}
	
	void resetPulse()
	{
		m_pulseAmount = m_initialsScale;
		// Starting downward means the first swing shrinks the label from its base scale.
		m_pulseUp = false;
		m_ContinueLabel.transform.localScale = new Vector3(m_initialsScale, m_initialsScale, m_initialsScale);
	}
	#endregion
	
	protected override void updateManual()
	{
		base.updateManual();
		
		if(m_enabled)
		{
			pulseContinueLabel(Time.deltaTime);
		}
		else
		{
			// While disabled the scale is reset on every call, so the label is at base scale when
			// it is enabled again.
			resetPulse();
		}
	}
}
