/*
 * Shows a started manufacturer-event championship entry with the current position, attempt number,
 * a tinted car image and a row of blocks marking race progress. Awake-time initialisation caches
 * localized strings, colours and the race block template. Later non-awake initialisation fills in
 * player data and rebuilds the blocks. Enabled and disabled states keep the blocks' depth and
 * rotation in step with the template, and show the tab sprites only while the started state is
 * previewed.
 */
using System;
using UnityEngine;

public class rcGoRace_UnlockedStarted_MEvent_V2 : rcGoRace_BaseSetter_MEvent_V2
{
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			this.m_localisedRace = Localization.Get("TITLE_RACE");
			this.m_localisedContinue = Localization.Get("LABEL_START_SERIES");
			this.m_CurrentPosLabel.color = this.m_primaryColour;
			this.m_RaceNumberLabel.color = this.m_primaryColour;
			this.m_RaceLabel.text = this.m_localisedRace;
			this.m_ContinueLabel.text = this.m_localisedContinue;
			// The race block sprite stays hidden as a template that createRaceBlocks clones.
			this.m_raceBlockGO = this.m_RaceBlockSprite.gameObject;
			this.m_raceBlockGO.SetActive(false);
			// The label's initial x scale is recorded as the base size that resetPulse restores.
			this.m_initialsScale = this.m_ContinueLabel.transform.localScale.x;
			this.m_maxPulse = this.m_initialsScale * 1.1f;
			this.m_minPulse = this.m_initialsScale * 0.9f;
		}
		else
		{
			this.m_CurrentPosLabel.text = this.m_Common.GetCurrentPosString(this.ChampionshipID);
			this.m_RaceNumberLabel.text = this.m_Common.GetAttemptNumber(this.ChampionshipID);
			// Without a loaded car texture, one of m_carTextures is used, picked by the
			// championship's car order index.
			if (this.m_carTexture != null)
			{
				this.m_CarTexture.gameObject.SetActive(true);
				this.m_CarTexture.mainTexture = this.m_carTexture;
				this.m_CarTexture.color = this.m_primaryColour;
			}
			else
			{
				rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship((int)this.ChampionshipID, true);
				this.m_CarTexture.gameObject.SetActive(true);
				this.m_CarTexture.mainTexture = this.m_carTextures[championship.GetCarOrderIndexForMEvent()];
				this.m_CarTexture.color = this.m_primaryColour;
			}
			// IDs from MAX_CHAMPIONSHIPS - 1 upward get no race blocks.
			if ((int)this.ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				this.createRaceBlocks();
			}
			this.resetPulse();
		}
		// Whichever branch ran, only the two plain title labels are left visible.
		this.TurnOffAllTitles();
		this.m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		this.m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();
		this.updateRaceBlockDepths();
		((rcGoRace_CommonState_V2)this.m_Common).m_tabRight.gameObject.SetActive(false);
		if (base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
		{
			this.m_Common.m_TabSprite.gameObject.SetActive(true);
			// The tab is drawn at the button's depth plus a per-widget offset, keeping it layered
			// relative to the button.
			this.m_Common.m_TabSprite.depth = this.m_Common.m_ButtonSprite.depth + this.m_Common.m_TabSprite.gameObject.GetComponent<rcGoRace_BtnWidgetDepthModifier>().m_DepthModifier;
		}
	}

	protected override void setDisabledState()
	{
		base.setDisabledState();
		this.updateRaceBlockDepths();
		((rcGoRace_CommonState_V2)this.m_Common).m_tabRight.gameObject.SetActive(false);
		// In the disabled state the right tab also appears when the started state is previewed.
		if (base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
		{
			((rcGoRace_CommonState_V2)this.m_Common).m_tabRight.gameObject.SetActive(true);
			this.m_Common.m_TabSprite.gameObject.SetActive(true);
			this.m_Common.m_TabSprite.depth = this.m_Common.m_ButtonSprite.depth + this.m_Common.m_TabSprite.gameObject.GetComponent<rcGoRace_BtnWidgetDepthModifier>().m_DepthModifier;
		}
	}

	private void clearRaceBlocks()
	{
		if (this.m_raceBlocks == null)
		{
			return;
		}
		for (int i = 0; i < this.m_raceBlocks.Length; i++)
		{
			UnityEngine.Object.Destroy(this.m_raceBlocks[i]);
		}
		// Clearing to null makes updateRaceBlockDepths do nothing until the blocks are rebuilt.
		this.m_raceBlocks = null;
	}

	private void updateRaceBlockDepths()
	{
		if (this.m_raceBlocks == null)
		{
			return;
		}
		for (int i = 0; i < this.m_raceBlocks.Length; i++)
		{
			// Blocks take the blur sprite's depth and the template's rotation.
			this.m_raceBlocks[i].GetComponent<UIWidget>().depth = this.m_BlurSprite.depth;
			this.m_raceBlocks[i].gameObject.transform.localRotation = this.m_RaceBlockSprite.gameObject.transform.localRotation;
		}
	}

	private void createRaceBlocks()
	{
		rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship(this.ChampionshipID);
		if (championship == null)
		{
			return;
		}
		// RaceNumber is 1-based, so it is shifted down by one to match block indices.
		PlayerSettings.CarChampionshipInfo carChampionshipInfo = rcObjectMgr.playerSettings.carChampionships[(int)this.ChampionshipID];
		int numRaces = championship.NumRaces;
		int currentRaceIndex = carChampionshipInfo.RaceNumber - 1;
		Color raceBlockColour = this.m_primaryColour;
		// Old blocks are destroyed first so that repeated initialisation does not stack copies.
		this.clearRaceBlocks();
		this.m_raceBlocks = new GameObject[numRaces];
		for (int i = 0; i < numRaces; i++)
		{
			if (i == currentRaceIndex)
			{
				// Once the current race is reached the colour stays secondary: with 5 races at
				// race 3, blocks 0 and 1 are primary and blocks 2 to 4 are secondary.
				raceBlockColour = this.m_secondaryColour;
			}
			this.m_raceBlocks[i] = UnityEngine.Object.Instantiate<GameObject>(this.m_raceBlockGO);
			this.m_raceBlocks[i].SetActive(true);
			this.m_raceBlocks[i].transform.parent = base.transform;
			this.m_raceBlocks[i].transform.localScale = this.m_RaceBlockSprite.transform.localScale;
			this.m_raceBlocks[i].transform.rotation = Quaternion.identity;
			// Blocks are spaced 0.065 units apart along x from the template, so block 3 sits 0.195
			// to its right.
			this.m_raceBlocks[i].transform.localPosition = this.m_RaceBlockSprite.transform.localPosition + new Vector3((float)i * c_raceBlockOffset, 0f, 0f);
			this.m_raceBlocks[i].GetComponent<UIWidget>().color = raceBlockColour;
			this.m_raceBlocks[i].GetComponent<UIWidget>().depth = this.m_BlurSprite.depth;
		}
	}

	private void pulseContinueLabel(float zDT)
	{
		if (this.m_pulseUp)
		{
			this.m_pulseAmount += zDT * this.m_pulseSpeed;
			if (this.m_pulseAmount > this.m_maxPulse)
			{
				this.m_pulseAmount = this.m_maxPulse;
				this.m_pulseUp = false;
			}
		}
		else
		{
			this.m_pulseAmount -= zDT * this.m_pulseSpeed;
			if (this.m_pulseAmount < this.m_minPulse)
			{
				this.m_pulseAmount = this.m_minPulse;
				this.m_pulseUp = true;
			}
		}
		this.m_ContinueLabel.transform.localScale = new Vector3(this.m_pulseAmount, this.m_pulseAmount, this.m_pulseAmount);
	}

	private void resetPulse()
	{
		// The pulse restarts from the label's initial scale and moves downward first.
		this.m_pulseAmount = this.m_initialsScale;
		this.m_pulseUp = false;
		this.m_ContinueLabel.transform.localScale = new Vector3(this.m_initialsScale, this.m_initialsScale, this.m_initialsScale);
	}

	protected override void updateManual()
	{
		base.updateManual();
	}

	private const float c_raceBlockOffset = 0.065f;

	public UILabel m_ContinueLabel;

	public UILabel m_RaceLabel;

	public UILabel m_CurrentPosLabel;

	public UILabel m_RaceNumberLabel;

	public UISprite m_BlurSprite;

	public UISprite m_RaceBlockSprite;

	public UITexture m_CarTexture;

	private float m_pulseSpeed = 0.0008f;

	private GameObject[] m_raceBlocks;

	private GameObject m_raceBlockGO;

	private bool m_pulseUp;

	private float m_maxPulse;

	private float m_minPulse;

	private float m_pulseAmount;

	private float m_initialsScale;

	private string m_localisedRace;

	private string m_localisedContinue;
}
