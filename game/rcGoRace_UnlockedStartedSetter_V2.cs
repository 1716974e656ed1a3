/*
 * Builds the face of a championship in progress. It shows the current position, the attempt
 * number, a continue button, a buy or preview label, and a row of blocks with one block per race.
 * The awake pass caches strings, the continue button, the pulse range and the hidden race-block
 * template. The other pass reads championship and player progress and rebuilds the blocks from
 * that template, so the awake pass must come first. The enabled and disabled states keep block
 * depths and rotation in step with the template and, while the previewed state is UnlockedStarted,
 * set up the tab sprites.
 */
using UnityEngine;

public class rcGoRace_UnlockedStartedSetter_V2 : rcGoRace_BaseSetter_Champs_V2
{

	/// <summary>
	/// Local x spacing between race blocks. Block i sits at the template's x plus i*0.065, so block
	/// 3 is offset by 0.195.
	/// </summary>
	private const float c_raceBlockOffset = 0.065f;	

	public UILabel m_ContinueLabel;
	private UILabel m_BuyLabel;
	public UILabel m_RaceLabel;
	public UILabel m_CurrentPosLabel;
	public UILabel m_RaceNumberLabel;
	public UISprite m_BlurSprite;
	public UISprite m_RaceBlockSprite;
	public UITexture m_CarTexture;
	public UITexture m_WreathTexture;
	public UILabel m_noCarLabel;

	/// <summary>
	/// Clones of the template, parented to this object. clearRaceBlocks destroys them before each
	/// rebuild.
	/// </summary>
	private GameObject[] m_raceBlocks;
	private GameObject m_raceBlockGO;

	/// <summary>
	/// Scale change per unit of zDT in pulseContinueLabel. With an initial scale of 1, going from
	/// 1.0 down to 0.9 takes 0.1/0.0008 = 125 units.
	/// </summary>
	private float m_pulseSpeed = 0.0008f;
	private bool m_pulseUp;
	private float m_maxPulse;
	private float m_minPulse;
	private float m_pulseAmount;
	private float m_initialsScale;
	private UIButton continueButton;
	private string m_localisedRace;
	private string m_localisedContinue;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			m_localisedRace = Localization.Get("TITLE_RACE");
			m_localisedContinue = Localization.Get("BUTTON_CONTINUE");

			m_CurrentPosLabel.color = m_primaryColour;
			m_RaceNumberLabel.color = m_primaryColour;

			m_RaceLabel.text = m_localisedRace;
			m_ContinueLabel.text = m_localisedContinue;
			m_raceBlockGO = m_RaceBlockSprite.gameObject;

			// The template stays hidden. Each clone is activated on its own.
			m_raceBlockGO.SetActive(false);

			m_initialsScale = m_ContinueLabel.transform.localScale.x;
			m_maxPulse = m_initialsScale * 1.1f;
			m_minPulse = m_initialsScale * 0.9f;

			// Needs a child named ContinueButton with a UIButton. The non-awake pass uses this
			// reference without a null check.
			continueButton = transform.Find("ContinueButton").gameObject.GetComponent<UIButton>();

			Transform buyLabelTransform = transform.Find("BuyButton/Label");
			if(buyLabelTransform != null)
			{
				m_BuyLabel = buyLabelTransform.GetComponent<UILabel>();
			}
		}
		else
		{
			m_CurrentPosLabel.text = m_Common.GetCurrentPosString(ChampionshipID);
			m_RaceNumberLabel.text = m_Common.GetAttemptNumber(ChampionshipID);
			if(m_BuyLabel != null)
			{
				m_BuyLabel.text = Localization.Get("TITLE_BUY_CARS");
			}

			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);

			if(m_carTexture != null)
			{
				m_CarTexture.gameObject.SetActive(true);
				m_CarTexture.mainTexture = m_carTexture;
				m_CarTexture.color = m_primaryColour;
				continueButton.defaultColor = Color.white;
				if(m_noCarLabel != null)
				{
					m_noCarLabel.gameObject.SetActive(false);
				}
			}
			else
			{
				m_CarTexture.gameObject.SetActive(false);
				// Without a car, the continue button is drawn in its disabled colour, and the
				// optional label explains that no car is available.
				continueButton.defaultColor = continueButton.disabledColor;
				if(m_noCarLabel != null)
				{
					m_noCarLabel.gameObject.SetActive(true);
					m_noCarLabel.text = string.Format(Localization.Get("MESSAGE_NO_CAR"), champ.LocalisedName);
					m_noCarLabel.color = m_primaryColour;
				}
			}

			if(!(champ.CanCarsBeBought()))
			{
				if(m_BuyLabel != null)
				{
					m_BuyLabel.text = Localization.Get("LABEL_PREVIEW");
				}
			}

			// Race blocks are built only when ChampionshipID + 1 is below MAX_CHAMPIONSHIPS, which
			// excludes the last ID.
			if((int)ChampionshipID+1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				createRaceBlocks();
			}			
			resetPulse();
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

		updateRaceBlockDepths();
		rcGoRace_ChampionshipButton champButton = this.transform.parent.GetComponent<rcGoRace_ChampionshipButton>();
		// m_Common must be a rcGoRace_CommonState_V2, or the cast below throws. When enabled, the
		// tab is placed above the button by the depth modifier and the right tab is hidden. When
		// disabled, the right tab is shown.
		if(champButton.m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
		{
			m_Common.m_TabSprite.gameObject.SetActive(true);
			m_Common.m_TabSprite.depth = m_Common.m_ButtonSprite.depth + m_Common.m_TabSprite.gameObject.GetComponent<rcGoRace_BtnWidgetDepthModifier>().m_DepthModifier;
			((rcGoRace_CommonState_V2)m_Common).m_tabRight.gameObject.SetActive(false);
		}
	}

	protected override void setDisabledState()
	{

		base.setDisabledState();

		updateRaceBlockDepths();
		rcGoRace_ChampionshipButton champButton = this.transform.parent.GetComponent<rcGoRace_ChampionshipButton>();
		if(champButton.m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
		{
			((rcGoRace_CommonState_V2)m_Common).m_tabRight.gameObject.SetActive(true);
			m_Common.m_TabSprite.gameObject.SetActive(true);
			m_Common.m_TabSprite.depth = m_Common.m_ButtonSprite.depth + m_Common.m_TabSprite.gameObject.GetComponent<rcGoRace_BtnWidgetDepthModifier>().m_DepthModifier;
		}

	}

	private void clearRaceBlocks()
	{
		if(m_raceBlocks == null)
		{
			return;
		}
		for(int i = 0; i < m_raceBlocks.Length; ++i)
		{
			Destroy(m_raceBlocks[i]);
		}
		m_raceBlocks = null;
	}

	/// <summary>
	/// Gives every clone the blur sprite's depth and the template's current local rotation. Both
	/// can change after the clones were made.
	/// </summary>
	private void updateRaceBlockDepths()
	{
		if(m_raceBlocks != null)
		{
			for(int i = 0; i < m_raceBlocks.Length; ++i)
			{
				m_raceBlocks[i].GetComponent<UIWidget>().depth = m_BlurSprite.depth;
				m_raceBlocks[i].gameObject.transform.localRotation = m_RaceBlockSprite.gameObject.transform.localRotation;
			}
		}
	}

	private void createRaceBlocks()
	{
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
		
		if(champ == null)
		{
			return;
		}
		
		// Indexes the player's per-championship progress by the championship ID. RaceNumber counts
		// from 1, so currentRace counts from 0.
		PlayerSettings.CarChampionshipInfo carChampInfo = rcObjectMgr.playerSettings.carChampionships[(int)ChampionshipID];
		
		int numRaces = champ.NumRaces;
		int currentRace = carChampInfo.RaceNumber - 1;
		
		Color col = m_primaryColour;

		// Destroys the previous set first so that repeated passes do not stack blocks.
		clearRaceBlocks();

		m_raceBlocks = new GameObject[numRaces];
		for(int i = 0; i < numRaces; ++i)
		{
			// col is never reset. Blocks before the current race use the primary colour, and the
			// current race and every block after it use the secondary colour. With 5 races and
			// RaceNumber 3, blocks 0 and 1 are primary and blocks 2–4 secondary. A RaceNumber of 0
			// makes every block primary.
			if(i == currentRace)
			{
				col = m_secondaryColour;
			}
			m_raceBlocks[i] = (GameObject)Instantiate(m_raceBlockGO);
			m_raceBlocks[i].SetActive(true);
			m_raceBlocks[i].transform.parent = this.transform;
			m_raceBlocks[i].transform.localScale = m_RaceBlockSprite.transform.localScale;
			// World rotation starts at identity. updateRaceBlockDepths later copies the template's
			// local rotation.
			m_raceBlocks[i].transform.rotation = Quaternion.identity;
			m_raceBlocks[i].transform.localPosition = 
				m_RaceBlockSprite.transform.localPosition 
					+ new Vector3 ((float)i * c_raceBlockOffset, 0.0f, 0.0f);
			m_raceBlocks[i].GetComponent<UIWidget>().color = col;
			m_raceBlocks[i].GetComponent<UIWidget>().depth = m_BlurSprite.depth;
		}
	}

	/// <summary>
	/// Moves the scale toward the current bound by zDT * m_pulseSpeed, clamps at 1.1x or 0.9x of
	/// the initial scale, and reverses direction there. The scale is applied uniformly on all three
	/// axes.
	/// </summary>
	private void pulseContinueLabel(float zDT)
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

	/// <summary>
	/// Restores the cached initial scale and sets the next pulse to move downward first.
	/// </summary>
	private void resetPulse()
	{
		m_pulseAmount = m_initialsScale;
		m_pulseUp = false;
		m_ContinueLabel.transform.localScale = new Vector3(m_initialsScale, m_initialsScale, m_initialsScale);
	}

	protected override void updateManual()
	{
		base.updateManual();
	}
}
