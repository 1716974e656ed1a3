/// <summary>
/// Carousel item for an unlocked championship that is in progress. It shows the current position,
/// attempt number, wreath and car textures. When a next championship exists, it also shows that
/// championship's name, the position needed to unlock it, and a row of race blocks. Awake caches
/// the localised strings and colours, hides the template race block, and takes the Continue label's
/// base scale with a ±10% pulse range. While enabled, updateManual pulses the Continue label each
/// frame; while disabled, it holds the label at base scale.
/// </summary>
public class rcGoRace_UnlockedStartedSetter_Champ : rcGoRace_BaseSetter_Champs 
{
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
	private UnityEngine.GameObject[] m_raceBlocks;
	private const float c_raceBlockOffset = 0.065f;
	private UnityEngine.GameObject m_raceBlockGO;
	private bool m_enabled;
	private bool m_pulseUp;
	private float m_pulseSpeed = 0.0008f;
	private float m_maxPulse;
	private float m_minPulse;
	private float m_pulseAmount;
	private float m_initialsScale;	
	private string m_localisedRace;
	private string m_localisedContinue;
	private string m_localisedUnlocks;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if (zDoAwake)
		{
			m_localisedRace = Localization.Get("TITLE_RACE");
			m_localisedContinue = Localization.Get("BUTTON_CONTINUE");
			m_localisedUnlocks = Localization.Get("TITLE_UNLOCKS");
			m_CurrentPosLabel.color = m_primaryColour;
			m_RaceNumberLabel.color = m_primaryColour;
			m_UnlockAtPosLabel.color = m_primaryColour;
			// A next championship exists only while ID + 1 is below MAX_CHAMPIONSHIPS, so the
			// highest ID skips this colour.
			if ((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				m_NextChampLabel.color = m_colourPicker.GetPrimaryColours()[(int)ChampionshipID];
			}
			m_RaceLabel.text = m_localisedRace;
			m_ContinueLabel.text = m_localisedContinue;	
			// The template block stays hidden, and the visible blocks are clones laid out relative
			// to it.
			m_raceBlockGO = m_RaceBlockSprite.gameObject;
			m_raceBlockGO.SetActive(false);
			// The pulse range comes from the label's x scale, so a base of 1 pulses between 0.9
			// and 1.1.
			m_initialsScale = m_ContinueLabel.transform.localScale.x;
			m_maxPulse = m_initialsScale * 1.1f;
			m_minPulse = m_initialsScale * 0.9f;
		}
		else
		{
			m_CurrentPosLabel.text = m_Common.GetCurrentPosString(ChampionshipID);
			m_RaceNumberLabel.text = m_Common.GetAttemptNumber(ChampionshipID);
			
			m_WreathTexture.mainTexture = m_wreathTexture;
			m_CarTexture.mainTexture = m_carTexture;
			m_WreathTexture.color = m_primaryColour;
			m_CarTexture.color = m_primaryColour;
			m_UnlocksLabel.color = m_primaryColour;
			
			// The race blocks and unlock texts appear only when another championship follows this
			// one.
			if ((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				createRaceBlocks();
			}
			
			if ((int)ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				m_NextChampLabel.text = m_Common.GetChampName(ChampionshipID + 1, false);
				m_UnlockAtPosLabel.text = m_Common.GetUnlockPosString(ChampionshipID);
				m_UnlocksLabel.text = m_localisedUnlocks;
			}
			else
			{
				// Blanked for the last championship so that text from an earlier fill does not
				// remain.
				m_NextChampLabel.text = string.Empty;
				m_UnlockAtPosLabel.text = string.Empty;
				m_UnlocksLabel.text = string.Empty;
			}
			// Every refill starts at base scale and shrinks first, because m_pulseUp is false.
			resetPulse();
		}
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();
		m_enabled = true;
		updateRaceBlockDepths();
	}

	protected override void setDisabledState()
	{
		base.setDisabledState();
		m_enabled = false;
		updateRaceBlockDepths();
	}
	
	/// <summary>
	/// Destroys the clones made earlier so that repeated builds do not stack up, and null means
	/// there is nothing to destroy.
	/// </summary>
	private void clearRaceBlocks()
	{
		if (m_raceBlocks == null)
		{
			return;
		}
		for (int raceBlock = 0; raceBlock < m_raceBlocks.Length; raceBlock++)
		{
			UnityEngine.Object.Destroy(m_raceBlocks[raceBlock]);
		}
		m_raceBlocks = null;
	}
	
	private void updateRaceBlockDepths()
	{
		if (m_raceBlocks != null)
		{
			for (int raceBlock = 0; raceBlock < m_raceBlocks.Length; raceBlock++)
			{
				// Keeps every block in the blur sprite's layer and in the template's local
				// rotation.
				m_raceBlocks[raceBlock].GetComponent<UIWidget>().depth = m_BlurSprite.depth;
				m_raceBlocks[raceBlock].gameObject.transform.localRotation = m_RaceBlockSprite.gameObject.transform.localRotation;
			}
		}
	}
	
	private void createRaceBlocks()
	{
		// An unknown championship leaves the existing blocks untouched.
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
		if (champ == null)
		{
			return;
		}
		PlayerSettings.CarChampionshipInfo champInfo = rcObjectMgr.playerSettings.carChampionships[(int)ChampionshipID];
		int numRaces = champ.NumRaces;
		// RaceNumber counts from 1, so RaceNumber 3 means 2 races have been completed.
		int numCompletedRaces = champInfo.RaceNumber - 1;
		UnityEngine.Color raceBlockColour = m_primaryColour;
		clearRaceBlocks();
		m_raceBlocks = new UnityEngine.GameObject[numRaces];
		for (int raceBlock = 0; raceBlock < numRaces; raceBlock++)
		{
			// Blocks before numCompletedRaces stay primary and the rest turn secondary; 5 races at
			// RaceNumber 3 give 2 primary blocks then 3 secondary.
			if (raceBlock == numCompletedRaces)
			{
				raceBlockColour = m_secondaryColour;
			}
			m_raceBlocks[raceBlock] = UnityEngine.Object.Instantiate(m_raceBlockGO);
			m_raceBlocks[raceBlock].SetActive(true);
			m_raceBlocks[raceBlock].transform.parent = transform;
			m_raceBlocks[raceBlock].transform.localScale = m_RaceBlockSprite.transform.localScale;
			m_raceBlocks[raceBlock].transform.rotation = UnityEngine.Quaternion.identity;
			// Each block sits 0.065 further right in local x; block 3 is at the template's x +
			// 0.195.
			m_raceBlocks[raceBlock].transform.localPosition = m_RaceBlockSprite.transform.localPosition + new UnityEngine.Vector3(raceBlock * c_raceBlockOffset, 0f, 0f);
			m_raceBlocks[raceBlock].GetComponent<UIWidget>().color = raceBlockColour;
			m_raceBlocks[raceBlock].GetComponent<UIWidget>().depth = m_BlurSprite.depth;
		}
	}
	
	private void pulseContinueLabel(float zDT)
	{
		if (m_pulseUp)
		{
			// Moves the scale by zDT * 0.0008 towards the current bound, then clamps it and
			// reverses direction; a zDT of 0.02 moves it by 0.000016.
			m_pulseAmount += zDT * m_pulseSpeed;
			if (m_pulseAmount > m_maxPulse)
			{
				m_pulseAmount = m_maxPulse;
				m_pulseUp = false;
			}
		}	
		else
		{
			m_pulseAmount -= zDT * m_pulseSpeed;
			if (m_pulseAmount < m_minPulse)
			{
				m_pulseAmount = m_minPulse;
				m_pulseUp = true;
			}
		}
		m_ContinueLabel.transform.localScale = new UnityEngine.Vector3(m_pulseAmount, m_pulseAmount, m_pulseAmount);
	}
	
	private void resetPulse()
	{
		m_pulseAmount = m_initialsScale;
		m_pulseUp = false;
		m_ContinueLabel.transform.localScale = new UnityEngine.Vector3(m_initialsScale, m_initialsScale, m_initialsScale);
	}
	
	protected override void updateManual()
	{
		base.updateManual ();
		// m_enabled is set by the state setters, and a disabled item holds its base scale.
		if (m_enabled)
		{
			pulseContinueLabel(UnityEngine.Time.deltaTime);
		}
		else
		{
			resetPulse();
		}
	}	
}
