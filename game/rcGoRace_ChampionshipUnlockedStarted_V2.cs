/*
 * Shows a championship entry that waits on the championship named by requirement. Until that
 * championship counts as unlocked, and unless the entry is coming soon, a locked bar names the
 * required tier and the parent button blocks input; afterwards the enter button is shown. When the
 * player's doGoRaceUnlockAnimations setting is on, the entry waits for m_unlockAnimationComplete;
 * when it is off, the entry checks ChampionshipsUnlocked directly. RunChampionshipUnlockAnim grows
 * the padlock and a flare and then shrinks both to nothing. On completion it hides the bar, shows
 * the enter button and releases input.
 */
using System;
using System.Collections;
using UnityEngine;

public class rcGoRace_ChampionshipUnlockedStarted_V2 : rcGoRace_UnlockedSetter_Main
{
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		// The unlock check runs once; a championship already recorded as unlocked is treated as
		// having finished its animation, so the animation does not replay.
		if (!this.hasDoneUnlockCheck && !this.m_unlockAnimationRun)
		{
			this.m_unlockAnimationRun = rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains((int)this.ChampionshipID);
			this.m_unlockAnimationComplete = this.m_unlockAnimationRun;
			this.hasDoneUnlockCheck = true;
		}
		string requiredTierName;
		// The required tier name is a localized label chosen by the requirement; any other
		// requirement, including Tutorial, gives an empty name.
		switch (this.requirement)
		{
		case rtmChampionships.Championship.Champ2_Touring:
			requiredTierName = Localization.Get("COLOURED_COMPACT");
			break;
		case rtmChampionships.Championship.Champ3_GT:
			requiredTierName = Localization.Get("COLOURED_TOURING");
			break;
		case rtmChampionships.Championship.Champ4_Hyper:
			requiredTierName = Localization.Get("COLOURED_GT");
			break;
		default:
			requiredTierName = string.Empty;
			break;
		}
		if (!this.m_IsComingSoon && this.requirement != rtmChampionships.Championship.Tutorial)
		{
			string hexColour = rcGoRace_ChampionshipUnlockedStarted_V2.getHexColour(Color.white);
			// NGUI colour markup wraps the localized text in white; the tier name substituted for
			// the format placeholder is framed by [-] and a fresh white tag so it keeps its own
			// colour.
			this.requirementsString = string.Format("[" + hexColour + "]" + Localization.Get("INVITATION_UNLOCK_NEW") + "[-]", "[-]" + requiredTierName + "[" + hexColour + "]");
			this.m_lockedBarLabel.text = this.requirementsString;
			this.m_padlockInitialScale = this.m_LockedSprite.transform.localScale;
			// During the unlock animation the padlock peaks at 1.2 times its starting scale and
			// the flare at 1.8 times.
			this.m_padlockMaxScale = this.m_padlockInitialScale * 1.2f;
			this.m_FlareSprite.color = this.m_whiteNoAlpha;
			this.m_FlareSprite.gameObject.SetActive(false);
			this.m_flareInitialScale = this.m_FlareSprite.transform.localScale;
			this.m_flareMaxScale = this.m_flareInitialScale * 1.8f;
			base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().BlocksInput = true;
		}
		else
		{
			base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().BlocksInput = false;
		}
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();
		if (!this.m_IsComingSoon)
		{
			// Tutorial entries always show the enter button.
			bool active = (rcObjectMgr.playerSettings.doGoRaceUnlockAnimations && this.m_unlockAnimationComplete) || (!rcObjectMgr.playerSettings.doGoRaceUnlockAnimations && rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains((int)this.requirement)) || this.requirement == rtmChampionships.Championship.Tutorial;
			if (active)
			{
				this.m_enterButton.SetActive(true);
				this.m_enterButton.GetComponent<Collider>().enabled = true;
				this.m_lockedBar.SetActive(false);
				base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().BlocksInput = false;
			}
			else
			{
				this.m_enterButton.SetActive(false);
				this.m_lockedBar.SetActive(true);
				base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().BlocksInput = true;
			}
		}
	}

	protected override void setDisabledState()
	{
		base.setDisabledState();
		if (!this.m_IsComingSoon)
		{
			this.m_lockedBar.SetActive(false);
			bool active = (rcObjectMgr.playerSettings.doGoRaceUnlockAnimations && this.m_unlockAnimationComplete) || (!rcObjectMgr.playerSettings.doGoRaceUnlockAnimations && rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains((int)this.requirement));
			if (active)
			{
				this.m_lockedBar.SetActive(false);
			}
			else
			{
				this.m_lockedBar.SetActive(true);
			}
		}
	}

	public static string getHexColour(Color32 colour)
	{
		// Each channel becomes two uppercase hex digits, so Color.white gives FFFFFF.
		string red = colour.r.ToString("X2");
		string green = colour.g.ToString("X2");
		string blue = colour.b.ToString("X2");
		return red + green + blue;
	}

	public IEnumerator RunChampionshipUnlockAnim()
	{
		// Real time is used so the animation does not depend on the game's time scale. Because
		// factor is computed after each yield, every phase starts with one frame at factor 0.
		float startTime = Time.realtimeSinceStartup;
		float factor = 0f;
		this.m_FlareSprite.gameObject.SetActive(true);
		while (factor < 1f)
		{
			this.m_LockedSprite.transform.localScale = Vector3.Lerp(this.m_padlockInitialScale, this.m_padlockMaxScale, factor);
			this.m_FlareSprite.transform.localScale = Vector3.Lerp(this.m_flareInitialScale, this.m_flareMaxScale, factor);
			this.m_FlareSprite.color = Color.Lerp(this.m_whiteNoAlpha, Color.white, factor);
			yield return null;
			// Example: 0.1 seconds into the 0.2-second scale-up, factor is 0.5 and the padlock
			// sits at 1.1 times its initial scale.
			factor = (Time.realtimeSinceStartup - startTime) / this.m_padlockScaleUpAnimTime;
		}
		startTime = Time.realtimeSinceStartup;
		factor = 0f;
		while (factor < 1f)
		{
			this.m_LockedSprite.transform.localScale = Vector3.Lerp(this.m_padlockMaxScale, this.m_padlockMinScale, factor);
			this.m_FlareSprite.transform.localScale = Vector3.Lerp(this.m_flareMaxScale, this.m_flareMinScale, factor);
			this.m_FlareSprite.color = Color.Lerp(Color.white, this.m_whiteNoAlpha, factor);
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / this.m_padlockScaleDownAnimTime;
		}
		this.m_lockedBar.SetActive(false);
		this.m_FlareSprite.gameObject.SetActive(false);
		this.m_enterButton.SetActive(true);
		// The enter button is shown with its collider off; setEnabledState turns the collider back
		// on.
		this.m_enterButton.GetComponent<Collider>().enabled = false;
		base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().BlocksInput = false;
		this.m_unlockAnimationComplete = true;
		yield break;
	}

	public GameObject m_lockedBar;

	public UILabel m_lockedBarLabel;

	public UISprite m_LockedSprite;

	public UISprite m_FlareSprite;

	public rtmChampionships.Championship requirement;

	public string requirementsString;

	public bool m_unlockAnimationRun;

	public bool m_unlockAnimationComplete;

	public bool hasDoneUnlockCheck;

	public bool m_IsComingSoon;

	private Vector3 m_padlockInitialScale;

	private Vector3 m_padlockMaxScale;

	private Vector3 m_padlockMinScale = Vector3.zero;

	private float m_padlockScaleUpAnimTime = 0.2f;

	private float m_padlockScaleDownAnimTime = 0.3f;

	private Vector3 m_flareInitialScale;

	private Vector3 m_flareMaxScale;

	private Vector3 m_flareMinScale = Vector3.zero;

	private Color m_whiteNoAlpha = new Color(1f, 1f, 1f, 0f);
}
