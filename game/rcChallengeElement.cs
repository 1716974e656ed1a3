/*
 * Shows one player challenge in the challenges list. Init fills the title, formatted description,
 * prize and progress, taking progress from the challenge's ShownValue. AnimateProgress is a
 * coroutine that rolls the bar from ShownValue up to CurrentValue and then stores CurrentValue
 * back as ShownValue, so the next display starts where the animation ended. Update refreshes the
 * time-left text every frame. Claiming and removing both mark the prize claimed, add the id to a
 * history capped at three entries, stop the claim particles, play the shared disappear clip and
 * log analytics; removal first asks for confirmation in a yes/no popup.
 */
using System;
using System.Collections;

using UnityEngine;


public class rcChallengeElement : rcChallengeElementBase
{
	/// <summary>
	/// Set by Init. Update and every handler dereference it, so Init must run before the first
	/// Update.
	/// </summary>
	private PlayerSettings.Challenge challenge = null;
	public UILabel challengeTitle;
	public UILabel desc;
	public UILabel timeRemaining;
	public UILabel prizeLabel;
	public UISprite prizeSprite;
	public UIProgressBar progressBar;
	public UIButton claimPrizeButton;
	public UIButton removeButton;
	public UILabel progressText;	
	public UnityEngine.Animation removeAnimation;
	public UISprite lensFlare;
	public ParticleSystem claimPrizeParticleSystem;
	/// <summary>
	/// Looked up once in Awake so GetTimeLeftString, which runs every frame, does no localisation
	/// lookups.
	/// </summary>
	private string m_challengeWonLocalisation;
	private string m_challengeExpiredLocalisation;
	/// <summary>
	/// Set by SkipProgress and polled by AnimateProgress each frame to end the roll-up early;
	/// AnimateProgress clears it on entry, so a skip requested before the coroutine starts is lost.
	/// </summary>
	private bool shouldSkip = false;
	
	private void Awake()
	{
		m_challengeWonLocalisation = Localization.Get("CHALLENGE_WON");
		m_challengeExpiredLocalisation =  Localization.Get("CHALLENGE_EXPIRED");
	}
	
	public rcChallengeElement()
	{
	}
	
	public void Init(PlayerSettings.Challenge zChallenge)
	{
		challenge = zChallenge;
		
		challengeTitle.text = challenge.Title;
		// The description is a format string whose first placeholder receives the target, e.g. a
		// {0} in the text shows 5 for a target of 5.
		desc.text = string.Format(challenge.Description, challenge.TargetValue);
		timeRemaining.text = GetTimeLeftString();
		
		// how much?
		progressBar.value = ((float)challenge.ShownValue/(float)challenge.TargetValue);
		
		// check if we've set the prize as claimed
		claimPrizeButton.gameObject.SetActive(challenge.IsComplete() && challenge.PrizeClaimed == false);
		
		// if it's soft cash or premium cash
		prizeLabel.text = zChallenge.PrizeGold > 0 ? zChallenge.PrizeGold.ToString() : zChallenge.PrizeCash.ToString();
		// Gold takes priority: a prize with both PrizeGold and PrizeCash set shows only the gold
		// amount, in premium yellow with the gold bar sprite.
		prizeLabel.color = zChallenge.PrizeGold > 0 ? rcObjectMgr.colourPicker.m_PremiumCurrencyYellow : rcObjectMgr.colourPicker.m_SoftCurrencyGreen;
		prizeSprite.spriteName = zChallenge.PrizeGold > 0 ? "gold_bar_Vsmall" : "dollar_Vsmall_green";
		
		// Uses ShownValue like the bar, e.g. 3/10 stays on screen until AnimateProgress moves it
		// toward CurrentValue.
		progressText.text = string.Format("{0}/{1}", challenge.ShownValue, challenge.TargetValue);
	
		// Particles start hidden; ShowHideClaimPrize switches them on when the claim button is
		// offered.
		claimPrizeParticleSystem.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Switches the claim effect and all its child particle systems on or off together, firing the
	/// challenge-passed menu event only when starting.
	/// </summary>
	private void StartStartClaimPrizeParticles(bool start)
	{
		if(start)
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CHALLENGE_PASSED");
		}
		
		claimPrizeParticleSystem.gameObject.SetActive(start);
		
		
		if(start)
		{
			claimPrizeParticleSystem.Play();
		}
		else
		{
			claimPrizeParticleSystem.Stop();
		}
		
		
		
		// the children are particle systems too
		ParticleSystem[] fx = claimPrizeParticleSystem.gameObject.GetComponentsInChildren<ParticleSystem>(true);
		
		// With true the search also finds inactive children, and it includes the root system
		// itself, so the root is switched a second time here.
		foreach (ParticleSystem ps in fx)
		{
			ps.gameObject.SetActive(start);
			
			
			
			
			if(start)
			{
				ps.Play();
			}
			else
			{
				ps.Stop();
			}
		}
	}
	
	public void ShowHideClaimPrize(bool show)
	{
		// Also requires ShownValue to have reached the target, so the claim button waits until
		// AnimateProgress has rolled the bar all the way up.
		if(show && challenge.IsComplete() && challenge.PrizeClaimed == false && challenge.ShownValue >= challenge.TargetValue)
		{
			claimPrizeButton.gameObject.SetActive(true);
			StartStartClaimPrizeParticles(true);
			
		}
		else
		{
			claimPrizeButton.gameObject.SetActive(false);
		}
	}
	public void ShowHideRemove(bool show)
	{
		removeButton.gameObject.SetActive(show);
		
	}
	
	public void SkipProgress()
	{
		shouldSkip = true;
	}
	
	/// <summary>
	/// timeToDo is in real seconds, so a changed time scale doesn't alter the pace; e.g. timeToDo 2
	/// after 1 s gives factor 0.5, halfway between the values. A timeToDo of zero ends the loop
	/// after one frame, since the float division gives infinity or NaN.
	/// </summary>
	public IEnumerator AnimateProgress(float timeToDo)
	{
		shouldSkip = false;
		float startValue = (float)challenge.ShownValue/(float)challenge.TargetValue;
		float endValue = (float)challenge.CurrentValue/(float)challenge.TargetValue;
		

		float startTime = Time.realtimeSinceStartup;
	
		// The returned action list is kept so it can be stopped if the roll-up is skipped.
		rcActionList rollUpAction = rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CURRENCY_REWARD");
		
		float factor = 0;
		while (!shouldSkip && factor <= 1.0f)
		{			
			progressBar.value = Mathf.Lerp (startValue, endValue, factor);
			
			// The int cast truncates, e.g. lerping 3 to 7 at factor 0.6 gives 5.4, shown as 5.
			progressText.text = string.Format("{0}/{1}", (int)Mathf.Lerp((float)challenge.ShownValue, (float)challenge.CurrentValue, factor), challenge.TargetValue);
			
			yield return null;
			
			factor = (Time.realtimeSinceStartup - startTime)/timeToDo;
		}
		
		if(shouldSkip)
		{
			rollUpAction.Stop();
		}
		
		// Snaps to the exact end so that a skip, or a factor that overshot 1, leaves the bar and
		// text exactly on CurrentValue.
		progressBar.value = endValue;
		progressText.text = string.Format("{0}/{1}", challenge.CurrentValue, challenge.TargetValue);
		
		// update this remembered value
		challenge.ShownValue = challenge.CurrentValue;
		
		
	}
	
	private void Update()
	{
		// Refreshed every frame so the countdown ticks while the element is shown.
		timeRemaining.text = GetTimeLeftString();
	}
	
	/// <summary>
	/// Empty when there is no end time. Otherwise completion is checked first, so a completed
	/// challenge past its end still reads as won rather than expired.
	/// </summary>
	private string GetTimeLeftString()
	{
		if (challenge.HasEndDateTime)
		{
			if (challenge.IsComplete())
			{
				return m_challengeWonLocalisation;
			}
			else if ((System.DateTime.Now > challenge.EndDateTime)
			|| challenge.HasExpired)
			{
				return m_challengeExpiredLocalisation;
			}
			
			System.TimeSpan remaining = challenge.EndDateTime  - System.DateTime.Now;
			
			return rcObjectMgr.playerSettings.GetTimeRemaining(remaining, string.Empty);
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Pays the prize in one currency (gold first, as Init displays it), adds sponsor XP, records
	/// the id in the history, animates and logs.
	/// </summary>
	public void ClaimPrizePressed()
	{
		challenge.PrizeClaimed = true;
		claimPrizeButton.gameObject.SetActive(false);
		
		if(challenge.PrizeGold > 0)
		{
			ProfileManager.Instance().purseManager.EarnPremiumCurrencyTemp(challenge.PrizeGold, true);  // because we do the rollup manually in the element.
		}
		else if (challenge.PrizeCash > 0)
		{
			ProfileManager.Instance().purseManager.EarnSoftCurrencyTemp(challenge.PrizeCash, true);
		}
		
		// XP Reward, check for VIP and increase if appropriate
		int points = challenge.SponsorXP;
		if (rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_VIP))
		{
			// The VIP multiplier is applied and then truncated, e.g. 15 XP with a 1.5 bonus gives
			// 22.5, stored as 22.
			points = (int)(points*rtmGameData.Instance.gameValues.facilityVipBonus);
		}
		
		rtmGameData.Instance.user.userTeam.AddSponsorRelationship(points, false);
		
		rcObjectMgr.playerSettings.dailyChallengeHistory.Add(challenge.Id);
		
		// Keeps only the three most recent ids; the oldest, at index 0, is dropped first.
		if(rcObjectMgr.playerSettings.dailyChallengeHistory.Count > 3)
		{
			rcObjectMgr.playerSettings.dailyChallengeHistory.RemoveAt(0);
		}
		
		// start anim
		PlayClaimAnimation();

		//FuseSDK events
		//Event triggered if user completes a challenge. Additional details include the number of races taken.
		FuseSDK.RegisterEvent("game", "ChallengesCompleted", 
			challenge.Id + " " + challenge.ChallengeLength, "RacesToDo",
			(double)(rcObjectMgr.playerSettings.numRacesCompleted - challenge.NumRacesStart) );
		
		// The value is the number of races run since the challenge started, with both counts cast
		// to long before subtracting.
		rcObjectMgr.googleAnalyticsManager.LogEvent("Race", 
			"ChallengesCompleted", challenge.Id + " " + challenge.ChallengeLength, (long)rcObjectMgr.playerSettings.numRacesCompleted - (long)challenge.NumRacesStart);
		
		StartStartClaimPrizeParticles(false);
	}
	
	/// <summary>
	/// Yes handler for removal: it marks the prize as claimed without paying anything, closes the
	/// popup and records the id in the same capped history as a claim.
	/// </summary>
	private void ReallyRemove()
	{
		challenge.PrizeClaimed = true;
		claimPrizeButton.gameObject.SetActive(false);
		
		rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
		
		rcObjectMgr.playerSettings.dailyChallengeHistory.Add(challenge.Id);
		
		if(rcObjectMgr.playerSettings.dailyChallengeHistory.Count > 3)
		{
			rcObjectMgr.playerSettings.dailyChallengeHistory.RemoveAt(0);
		}
		
		StartStartClaimPrizeParticles(false);
		
		PlayRemoveAnimation();
		
		//FuseSDK
		//Event triggered if user  removes a challenge. Additional details include the number of races before removal.
		FuseSDK.RegisterEvent("game", "ChallengesDismissed", 
			challenge.Id + " " + challenge.ChallengeLength, "RacesBeforeDismiss", 
			(double)(rcObjectMgr.playerSettings.numRacesCompleted - challenge.NumRacesStart) );
		rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChallengesDismissed", 
			challenge.Id + " " + challenge.ChallengeLength, (long)rcObjectMgr.playerSettings.numRacesCompleted - (long)challenge.NumRacesStart);
	
	}
	
	public void RemovePressed()
	{
		rcRTMYesNoPopupData info = new rcRTMYesNoPopupData(true,
			"DESCTRIPTION_ARE_YOU_SURE",
			"CHALLENGE_CANCEL_DESC",
			Localization.Get ("BUTTON_YES"),
			Localization.Get ("BUTTON_NO"),
			rcRTMStaffTextureManager.StaffMember.Mechanic,
			0);
		
		// ReallyRemove runs only on yes; no simply closes the popup.
		info.m_YesButtonPressed = ReallyRemove;
		info.m_NoButtonPressed = rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow;
		rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, info, 0);
	}
	
	public void PlayRemoveAnimation()
	{
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CHALLENGE_REMOVED");
		
		// perform the animation
		removeAnimation.enabled = true;
		// Rewinding first restarts the clip from its beginning even if it has played before.
		removeAnimation.Rewind("challenge_element_gone");
		removeAnimation.Play("challenge_element_gone");		
	}
	
	/// <summary>
	/// Uses the same clip as removal, plus the lens flare and a different menu event.
	/// </summary>
	public void PlayClaimAnimation()
	{
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CHALLENGE_CLAIMED");
		
		// perform the animation
		removeAnimation.enabled = true;
		removeAnimation.Rewind("challenge_element_gone");
		removeAnimation.Play("challenge_element_gone");	
		
		lensFlare.gameObject.SetActive(true);
		
	}
}
