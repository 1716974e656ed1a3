/*
 * Plays a championship-complete results sequence as a state machine that is stepped once per
 * frame. StartManual runs first: it stores the camera, records the resting positions of the wreath
 * and logo, and caches the localized strings. SetupAnimation then stores the result, builds the
 * position text, hides the labels and moves the wreath and logo off-screen. After that,
 * UpdateManual is called every frame and starts the coroutine for the current AnimState only while
 * m_animStarted is false; completeAnimation clears that flag and moves to the next state.
 * IsVideoFinished turns true when the sequence ends, and EndAnimation resets the state and
 * restores the flare fade speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcChampionshipCompleteAnim : MonoBehaviour
{
	/// <summary>
	/// Wiper that slides the wreath and logo off-screen and back on; it must be initialised through
	/// StartManual before SetupAnimation uses it.
	/// </summary>
	public rcScreenWiper 	m_ScreenWiper;

	/// <summary>
	/// Value written to RenderSettings.flareFadeSpeed for the duration of the sequence; the
	/// previous value is saved in m_startFlareSpeed.
	/// </summary>
	float 					m_animFlareSpeed = 1000;

	public GameObject		m_RewardContainer;
	public UISprite			m_ChampionshipRewardSprite;
	public UISprite			m_GoldRewardSprite;
	public GameObject		m_ChampionshipWreathTex;
	public GameObject		m_ManufacLogoSprite;
	public UILabel			m_ChampionshipNameLabel;
	public UILabel			m_ChampionshipPosLabel;
	public UILabel			m_ManufacPosLabel;
	public UILabel			m_ChampionshipRewardLabel;
	public UILabel			m_ChampionshipGoldRewardLabel;
	public UILabel			m_UnlockedChampionshipLabel;
	public UISprite			m_FlareSprite;

	/// <summary>
	/// Index into AnimState. completeAnimation adds one to it, so the order of the enum members is
	/// the order of the sequence.
	/// </summary>
	AnimState 				m_currentAnimState;

	/// <summary>
	/// Resting world x positions, captured in StartManual before SetupAnimation pushes the objects
	/// off-screen; runTexEnter wipes the objects back to these positions.
	/// </summary>
	float 					m_champTexInitialPos;
	float 					m_manufacLogoInitialPos;

	public float 			m_VideoDuration = 20.0f;
	
	/// <summary>
	/// Tuning values for the stages, in seconds except the Scale and Overscale factors.
	/// </summary>
	public float			Dbg_TexEnterDelay = 0.66f;
	public float			Dbg_TexEnterTime = 0.23f;
		
	public float			Dbg_ChampTextFadeTime = 0.53f;
	public float			Dbg_ChampTextDisplayTime = 2.0f;
	
	public float 			Dbg_ChampPosLabelStartScale = 0.5f;
	public float 			Dbg_ChampPosLabelFadeTime = 0.2f;
	public float 			Dbg_ChampPosLabelOverscale = 1.1f;
	
	public float 			Dbg_ChampRewardSpinTime = 1.0f;
	public float 			Dbg_ChampRewardStartScale = 0.5f;
	public float 			Dbg_ChampRewardScaleTime = 0.23f;
	
	/// <summary>
	/// True while a stage coroutine owns the current state. It stops UpdateManual from starting the
	/// same coroutine again on later frames.
	/// </summary>
	bool 					m_animStarted = false;

	int 					m_rewardCash;
	int 					m_rewardGold;

	int 					m_championshipPosition;
	string 					m_championshipPosString;

	/// <summary>
	/// Set by runVideos half a second after TexEnter begins; runTexEnter waits for it before doing
	/// anything visible.
	/// </summary>
	bool 					m_canStartAnim = false;

	float 					m_startFlareSpeed;

	/// <summary>
	/// When true, the reward stage continues into fadeInUnlockedLabels instead of finishing the
	/// sequence itself.
	/// </summary>
	bool					m_doUnlockAnim = false;

	/// <summary>
	/// Lets only one runFlare move the flare sprite at a time; a later flare waits frame by frame
	/// until this is cleared.
	/// </summary>
	bool					m_flareRunning = false;

	//Precached Variables
	Vector3					m_wreathPosInScreenSpace;
	Camera					m_commonCamera;

	string 					m_localisedPosition1st;
	string 					m_localisedPosition2nd;
	string 					m_localisedPosition3rd;
	string 					m_localisedPosition4th;

	string 					m_localisedUnlocked;

	Color 					m_whiteNoAlpha = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	bool					m_warmedUpFonts = false;

	//Public methods
	public bool IsVideoFinished { get; private set; }


	/// <summary>
	/// zRoot may be null, in which case the wiper is not initialised here. Must run before
	/// SetupAnimation, because the initial positions and localized strings it caches are read there
	/// and in the coroutines.
	/// </summary>
	public void StartManual(Camera zCamera, UIRoot zRoot)
	{
		m_commonCamera = zCamera;

		if(zRoot)
		{
			m_ScreenWiper.Initialise(m_commonCamera, zRoot);
		}
		else
		{
		}

		m_champTexInitialPos = m_ChampionshipWreathTex.transform.position.x;
		m_manufacLogoInitialPos = m_ManufacLogoSprite.transform.position.x;

		m_wreathPosInScreenSpace = m_commonCamera.WorldToScreenPoint(m_ChampionshipWreathTex.transform.position);

		cacheTranslatedStrings();
	}

	/// <summary>
	/// Prepares one playback. zIsSponsor and zController are not read here. Positions 1 to 3 get
	/// their own suffix, and any other value, including 0, gets the 4th suffix: position 2 gives
	/// "2" followed by the cached 2nd-place text.
	/// </summary>
	public void SetupAnimation(int zPosition, int zReward, int zGoldReward, bool zIsSponsor, rcGameController zController)
	{
		m_startFlareSpeed = RenderSettings.flareFadeSpeed;
		RenderSettings.flareFadeSpeed = m_animFlareSpeed;
		m_FlareSprite.gameObject.SetActive(false);

		IsVideoFinished = false;

		m_rewardCash = zReward;
		m_rewardGold = zGoldReward;

		m_championshipPosition = zPosition;

		// Reset so that runTexEnter waits for a fresh half-second delay from runVideos on every
		// playback.
		m_canStartAnim = false;

		string posSuffix = string.Empty;
		
		if(zPosition == 1)
		{
			posSuffix = m_localisedPosition1st;
		}
		else if(zPosition == 2)
		{
			posSuffix = m_localisedPosition2nd;
		}
		else if(zPosition == 3)
		{
			posSuffix = m_localisedPosition3rd;
		}
		else
		{
			posSuffix = m_localisedPosition4th;
		}

		m_championshipPosString = m_championshipPosition + posSuffix;

		m_doUnlockAnim = false;

		// The unlock text is only built when the flag is still set at this point, and it needs a
		// first entry in nextChampsUnlocked.
		if(rcObjectMgr.playerSettings.nextChampsUnlocked.Count > 0 && rcObjectMgr.playerSettings.nextChampsUnlocked[0] < 21)
		{
			m_doUnlockAnim = true;
		}
		else
		{
			m_doUnlockAnim = false;
		}

		m_doUnlockAnim = false;

		if(m_doUnlockAnim)
		{
			m_UnlockedChampionshipLabel.text = m_localisedUnlocked + "\n" + getNextChampionshipName();
		}

		// UITexture.width is an int, so width/2 truncates before CeilToInt. For example, a width
		// of 301 gives 150, and 150*3/2 gives 225 as the off-screen distance passed to the wiper.
		int texWidth = Mathf.CeilToInt(m_ChampionshipWreathTex.GetComponent<UITexture>().width/2) * 3/2;
		m_ScreenWiper.MoveOffScreenImmediateH(m_ChampionshipWreathTex.gameObject, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, texWidth);
		int texWidthB = Mathf.CeilToInt(m_ManufacLogoSprite.GetComponent<UISprite>().width/2);
		m_ScreenWiper.MoveOffScreenImmediateH(m_ManufacLogoSprite.gameObject, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, texWidthB);

		m_ChampionshipNameLabel.gameObject.SetActive(false);
		m_ChampionshipPosLabel.gameObject.SetActive(false);
		m_ManufacPosLabel.gameObject.SetActive(false);
		// Counters start at "0" so that the reward spin counts up from zero. This also overwrites
		// any text that WarmUpFonts put into the reward label.
		m_ChampionshipRewardLabel.text = "0";
		m_ChampionshipGoldRewardLabel.text = "0";
		m_RewardContainer.SetActive(false);
		m_UnlockedChampionshipLabel.gameObject.SetActive(false);
	}

	string getChampionshipName()
	{
		return rtmGameData.Instance.ActiveChampionship.LocalisedTitle;
	}

	string getNextChampionshipName()
	{
		int nextChampId = rcObjectMgr.playerSettings.nextChampsUnlocked[0];

		// Reads the first entry of nextChampsUnlocked, so callers must only reach here when that
		// list is non-empty.
		rtmChampionship nextChamp = rtmGameData.Instance.championships.GetChampionship(nextChampId, true);
		
		return nextChamp.LocalisedTitle;
	}

	/// <summary>
	/// Rewinds the state to TexEnter so that the next UpdateManual can replay the sequence, and
	/// gives back the flare fade speed saved in SetupAnimation.
	/// </summary>
	public void EndAnimation()
	{
		m_currentAnimState = AnimState.TexEnter;
		RenderSettings.flareFadeSpeed = m_startFlareSpeed;
	}

	/// <summary>
	/// Only the four active states start work. COMPLETE has no case, so once it is reached only the
	/// reward label placement keeps running.
	/// </summary>
	public void UpdateManual()
	{
		switch(m_currentAnimState)
		{
		case AnimState.TexEnter:
			{
				updateTexEnter();
				break;
			}
		case AnimState.FadeChampName:
			{
				updateChampNameFade();
				break;
			}
		case AnimState.FadeChampPos:
			{
				updateChampPosFade();
				break;
			}
		case AnimState.ChampRewardSpin:
			{
				updateChampRewardSpin();
				break;
			}
		}

		// Runs every frame in every state, including COMPLETE.
		updateRewardLabelPlacement();
	}

	void completeAnimation()
	{
		m_animStarted = false;
		// Relies on the enum order: TexEnter, then FadeChampName, then FadeChampPos, then
		// ChampRewardSpin, then COMPLETE.
		m_currentAnimState = m_currentAnimState + 1;
	}

	void updateTexEnter()
	{
		if(!m_animStarted)
		{
			// Both coroutines start in the same frame. StartCoroutine runs runTexEnter up to its
			// first yield at once, so m_animStarted is already true when this method returns and
			// neither coroutine is started twice.
			StartCoroutine(runVideos());

			StartCoroutine(runTexEnter());
		}
	}
	
	void updateChampNameFade()
	{
		if(!m_animStarted)
		{
			StartCoroutine(fadeOutNameText());
		}
	}
	
	void updateChampPosFade()
	{
		if(!m_animStarted)
		{
			//We need to do either championship or manufac depending on if this was a manufac championship
			if(rtmGameData.Instance.ActiveChampionship.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
			{
				StartCoroutine(fadeInPosLabel(m_ManufacPosLabel));
			}
			else
			{
				StartCoroutine(fadeInPosLabel(m_ChampionshipPosLabel));
			}
		}
	}
	
	void updateChampRewardSpin()
	{
		if(!m_animStarted)
		{
			StartCoroutine(runChampRewardSpin());
		}
	}
	
	IEnumerator runVideos()
	{
		yield return new WaitForSeconds(0.5f);

		m_canStartAnim = true;
	}
	
	//Anim coroutines
	IEnumerator runTexEnter()
	{
		// Set before the first yield, so the state is claimed synchronously.
		m_animStarted = true;
		
		while(!m_canStartAnim)
		{
			yield return null;
		}

		yield return new WaitForSeconds(Dbg_TexEnterDelay);

		m_ScreenWiper.WipeOnScreenHorizontal(m_ChampionshipWreathTex.gameObject, m_champTexInitialPos, Dbg_TexEnterTime, 0.0f, 0.0f);
		m_ScreenWiper.WipeOnScreenHorizontal(m_ManufacLogoSprite.gameObject, m_manufacLogoInitialPos, Dbg_TexEnterTime,  0.0f, 0.0f);
		
		// Waits for both wipes to finish before the name label is shown.
		while(m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}

		//Do the flare
		Vector3 leftPos = m_commonCamera.WorldToScreenPoint(m_ChampionshipNameLabel.gameObject.transform.position);
		Vector3 rightPos = m_commonCamera.WorldToScreenPoint(m_ChampionshipNameLabel.gameObject.transform.position);
		
		leftPos.x -= m_ChampionshipNameLabel.width/2;
		rightPos.x += m_ChampionshipNameLabel.width/2;
		
		Vector3 newLeftPos = m_commonCamera.ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = m_commonCamera.ScreenToWorldPoint(rightPos);

		StartCoroutine(runFlare(newLeftPos, newRightPos, 0.33f));

		m_ChampionshipNameLabel.gameObject.SetActive(true);
		m_ChampionshipNameLabel.text = getChampionshipName();
		m_ChampionshipNameLabel.color = Color.white;

		completeAnimation();
	}

	IEnumerator runFlare(Vector3 zStartPos, Vector3 zEndPos, float zTimeToChange)
	{
		for(;;)
		{
			//Self lock if a flare is already going
			if(m_flareRunning)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}

		m_flareRunning = true;
		m_FlareSprite.gameObject.SetActive(true);
		m_FlareSprite.gameObject.transform.position = zStartPos;

		float factor = 0.0f;
		float startTime = Time.realtimeSinceStartup;
		
		// The factor is updated after each yield, so the first frame draws at the start point. The
		// last drawn factor is below 1, which is why the end position is set explicitly
		// afterwards.
		while(factor < 1.0f)
		{
			m_FlareSprite.gameObject.transform.position = Vector3.Lerp(zStartPos, zEndPos, factor);
			yield return null;
			factor = ((Time.realtimeSinceStartup - startTime) / zTimeToChange);
		}

		m_FlareSprite.gameObject.transform.position = zEndPos;
		m_FlareSprite.gameObject.SetActive(false);
		m_flareRunning = false;
	}

	IEnumerator fadeOutNameText()
	{
		m_animStarted = true;
		
		// The name stays fully visible for Dbg_ChampTextDisplayTime seconds, then fades out over
		// Dbg_ChampTextFadeTime. With the defaults, that is 2 seconds, then a 0.53-second fade.
		yield return new WaitForSeconds(Dbg_ChampTextDisplayTime);
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		while(factor < 1.0f)
		{
			m_ChampionshipNameLabel.color = Color.Lerp(Color.white, m_whiteNoAlpha, Easing.EaseInOut(factor, EasingType.Linear));
			yield return null;
			factor = ((Time.realtimeSinceStartup - startTime) / Dbg_ChampTextFadeTime);
		}

		m_ChampionshipNameLabel.color = m_whiteNoAlpha;
		
		completeAnimation();
	}
	
	/// <summary>
	/// Two phases. First the label fades in while growing from the start scale to the overscale;
	/// then it shrinks back to scale one in a third of the fade time. With the defaults: 0.5 to 1.1
	/// over 0.2 seconds, then 1.1 to 1 over about 0.067 seconds.
	/// </summary>
	IEnumerator fadeInPosLabel(UILabel zLabel)
	{
		m_animStarted = true;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;

		Vector3 leftPos = m_commonCamera.WorldToScreenPoint(zLabel.gameObject.transform.position);
		Vector3 rightPos = m_commonCamera.WorldToScreenPoint(zLabel.gameObject.transform.position);
		
		leftPos.x -= zLabel.width/2;
		rightPos.x += zLabel.width/2;
		
		Vector3 newLeftPos = m_commonCamera.ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = m_commonCamera.ScreenToWorldPoint(rightPos);
		
		StartCoroutine(runFlare(newLeftPos, newRightPos, 0.33f));

		zLabel.gameObject.SetActive(true);
		zLabel.color = m_whiteNoAlpha;
		zLabel.text = m_championshipPosString;

		Vector3 startScale = new Vector3(Dbg_ChampPosLabelStartScale, Dbg_ChampPosLabelStartScale, Dbg_ChampPosLabelStartScale);

		Vector3 overScale = new Vector3(Dbg_ChampPosLabelOverscale, Dbg_ChampPosLabelOverscale, Dbg_ChampPosLabelOverscale);

		zLabel.gameObject.transform.localScale = startScale;
		
		while(factor < 1.0f)
		{
			zLabel.color = Color.Lerp(m_whiteNoAlpha, Color.white, Easing.EaseInOut(factor, EasingType.Linear));
			zLabel.gameObject.transform.localScale = Vector3.Lerp(startScale, overScale, Easing.EaseIn(factor, EasingType.Linear));
			
			yield return null;
			
			factor = ((Time.realtimeSinceStartup - startTime) / Dbg_ChampPosLabelFadeTime);
		}

		zLabel.color = Color.white;
		zLabel.gameObject.transform.localScale = overScale;

		startTime = Time.realtimeSinceStartup;
		factor = 0.0f;

		while(factor < 1.0f)
		{
			zLabel.gameObject.transform.localScale = Vector3.Lerp(overScale, Vector3.one, Easing.EaseInOut(factor, EasingType.Linear));
			
			yield return null;
			
			factor = ((Time.realtimeSinceStartup - startTime) / (Dbg_ChampPosLabelFadeTime/3.0f));
		}

		zLabel.gameObject.transform.localScale = Vector3.one;
		
		completeAnimation();
	}

	/// <summary>
	/// Same two-phase grow and settle as fadeInPosLabel, but with a half-second flare. It then
	/// holds for one second, marks the video finished and advances the state. It is started from
	/// runChampRewardSpin while that coroutine still holds m_animStarted, so the state advances
	/// only once.
	/// </summary>
	IEnumerator fadeInUnlockedLabels()
	{
		m_animStarted = true;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		Vector3 leftPos = m_commonCamera.WorldToScreenPoint(m_UnlockedChampionshipLabel.gameObject.transform.position);
		Vector3 rightPos = m_commonCamera.WorldToScreenPoint(m_UnlockedChampionshipLabel.gameObject.transform.position);
		
		leftPos.x -= m_UnlockedChampionshipLabel.width/2;
		rightPos.x += m_UnlockedChampionshipLabel.width/2;
		
		Vector3 newLeftPos = m_commonCamera.ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = m_commonCamera.ScreenToWorldPoint(rightPos);
		
		StartCoroutine(runFlare(newLeftPos, newRightPos, 0.5f));
		
		m_UnlockedChampionshipLabel.gameObject.SetActive(true);
		m_UnlockedChampionshipLabel.color = m_whiteNoAlpha;
		
		Vector3 startScale = new Vector3(Dbg_ChampPosLabelStartScale, Dbg_ChampPosLabelStartScale, Dbg_ChampPosLabelStartScale);
		
		Vector3 overScale = new Vector3(Dbg_ChampPosLabelOverscale, Dbg_ChampPosLabelOverscale, Dbg_ChampPosLabelOverscale);
		
		m_UnlockedChampionshipLabel.gameObject.transform.localScale = startScale;
		
		while(factor < 1.0f)
		{
			m_UnlockedChampionshipLabel.color = Color.Lerp(m_whiteNoAlpha, Color.white, Easing.EaseInOut(factor, EasingType.Linear));
			m_UnlockedChampionshipLabel.gameObject.transform.localScale = Vector3.Lerp(startScale, overScale, Easing.EaseIn(factor, EasingType.Linear));
			
			yield return null;
			
			factor = ((Time.realtimeSinceStartup - startTime) / Dbg_ChampPosLabelFadeTime);
		}
		
		m_UnlockedChampionshipLabel.color = Color.white;
		m_UnlockedChampionshipLabel.gameObject.transform.localScale = overScale;
		
		startTime = Time.realtimeSinceStartup;
		factor = 0.0f;
		
		while(factor < 1.0f)
		{
			m_UnlockedChampionshipLabel.gameObject.transform.localScale = Vector3.Lerp(overScale, Vector3.one, Easing.EaseInOut(factor, EasingType.Linear));
			
			yield return null;
			
			factor = ((Time.realtimeSinceStartup - startTime) / (Dbg_ChampPosLabelFadeTime/3.0f));
		}
		
		m_UnlockedChampionshipLabel.gameObject.transform.localScale = Vector3.one;

		yield return new WaitForSeconds(1.0f);

		IsVideoFinished = true;
		
		completeAnimation();
	}
	
	IEnumerator runChampRewardSpin()
	{
		m_animStarted = true;
		
		// This count-up uses the scaled Time.time, unlike the other timers here, which use
		// realtimeSinceStartup. A change to Time.timeScale therefore stretches or shrinks only
		// this phase.
		float startTime = Time.time;
		float factor = 0.0f;
		
		// The gold counter still ticks up while hidden; it is only shown, with its final value,
		// after the one-second wait further down.
		m_ChampionshipGoldRewardLabel.gameObject.SetActive(false);
		m_GoldRewardSprite.gameObject.SetActive(false);

		m_RewardContainer.SetActive(true);
		Vector3 startScale = new Vector3(Dbg_ChampRewardStartScale, Dbg_ChampRewardStartScale, Dbg_ChampRewardStartScale);
		m_RewardContainer.transform.localScale = startScale;
		
		m_ChampionshipRewardLabel.text = "0";
		m_ChampionshipGoldRewardLabel.text = "0";
		
		int cashTarget = m_rewardCash;

		while(factor < 1.0f)
		{
			// Truncates toward zero. For example, a 1000 cash reward at factor 0.25 shows 250.
			int cash = factor == 0.0f ? 0 : (int)((float)cashTarget*factor);
			int gold = factor == 0.0f ? 0 : (int)((float)m_rewardGold*factor);
			
			m_ChampionshipRewardLabel.text = cash.ToString();
			m_ChampionshipGoldRewardLabel.text = gold.ToString();
			
			yield return null;
			
			factor = ((Time.time - startTime) / Dbg_ChampRewardSpinTime);
		}
		
		// Only the cash label is set to its final value here; the gold label keeps its last
		// partial value unless gold is greater than zero.
		m_ChampionshipRewardLabel.text = cashTarget.ToString();

		startTime = Time.realtimeSinceStartup;
		factor = 0.0f;
		
		//Do the flare
		Vector3 leftPos = m_commonCamera.WorldToScreenPoint(m_ChampionshipRewardLabel.gameObject.transform.position);
		Vector3 rightPos = m_commonCamera.WorldToScreenPoint(m_ChampionshipRewardLabel.gameObject.transform.position);
		
		leftPos.x -= m_ChampionshipRewardLabel.width/2;
		rightPos.x += m_ChampionshipRewardLabel.width/2;
		
		Vector3 newLeftPos = m_commonCamera.ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = m_commonCamera.ScreenToWorldPoint(rightPos);
		
		StartCoroutine(runFlare(newLeftPos, newRightPos, 0.33f));

		while(factor < 1.0f)
		{
			m_RewardContainer.transform.localScale = Vector3.Lerp(startScale, Vector3.one, Easing.EaseIn(factor, EasingType.Linear));
			
			yield return null;
			
			factor = ((Time.realtimeSinceStartup - startTime) / Dbg_ChampRewardScaleTime);
		}
		
		m_RewardContainer.transform.localScale = Vector3.one;
		
		//Wait at least a second before we display the gold award
		if(m_rewardGold > 0)
		{
			yield return new WaitForSeconds(1.0f);

			m_ChampionshipGoldRewardLabel.gameObject.SetActive(true);
			m_GoldRewardSprite.gameObject.SetActive(true);
			m_ChampionshipGoldRewardLabel.text = m_rewardGold.ToString();
		}

		// Only one of these branches finishes the sequence: either fadeInUnlockedLabels or the
		// else branch sets IsVideoFinished and advances the state.
		if(m_doUnlockAnim)
		{
			StartCoroutine(fadeInUnlockedLabels());
		}
		else
		{
			yield return new WaitForSeconds(1.0f);

			IsVideoFinished = true;

			completeAnimation();
		}

		
	}

	/// <summary>
	/// Keeps the reward sprite at its current screen y but sets its screen x to half the sprite's
	/// width left of the wreath's cached resting x. The reward label is then snapped onto the
	/// sprite, so the two always move together.
	/// </summary>
	void updateRewardLabelPlacement()
	{
		Vector3 rewardSpriteInScreenSpace = m_commonCamera.WorldToScreenPoint(m_ChampionshipRewardSprite.transform.position);
		rewardSpriteInScreenSpace = new Vector3(m_wreathPosInScreenSpace.x - m_ChampionshipRewardSprite.width/2.0f, rewardSpriteInScreenSpace.y, rewardSpriteInScreenSpace.z); 
		m_ChampionshipRewardSprite.transform.position = m_commonCamera.ScreenToWorldPoint(rewardSpriteInScreenSpace);
		m_ChampionshipRewardLabel.transform.position = m_ChampionshipRewardSprite.transform.position;
	}

	void cacheTranslatedStrings()
	{
		m_localisedPosition1st = Localization.Get("POSITION_1ST");
		m_localisedPosition2nd = Localization.Get("POSITION_2ND");
		m_localisedPosition3rd = Localization.Get("POSITION_3RD");
		m_localisedPosition4th = Localization.Get("POSITION_4TH");

		m_localisedUnlocked = Localization.Get("LABEL_UNLOCKED");
	}

	/// <summary>
	/// Puts every digit and every string the sequence can show into the reward label at once, so
	/// their glyphs are laid out before the animation needs them. It reads the cached strings and
	/// m_doUnlockAnim, so it belongs after StartManual and SetupAnimation.
	/// </summary>
	public void WarmUpFonts()
	{
		string basicString = "0123456789";
		string allText = getChampionshipName() + m_localisedPosition1st + m_localisedPosition2nd + m_localisedPosition3rd + m_localisedPosition4th + m_localisedUnlocked;

		if(m_doUnlockAnim)
		{
			allText += getNextChampionshipName();
		}

		m_ChampionshipRewardLabel.text = basicString + allText;

		m_warmedUpFonts = false;
	}

	/// <summary>
	/// Clears the warm-up text only when the unlock animation is set; otherwise the reward label
	/// keeps that text until it is overwritten by the next SetupAnimation or the reward spin.
	/// </summary>
	public void FinishFontWarmup()
	{
		if(!m_warmedUpFonts)
		{
			if(m_doUnlockAnim)
			{
				m_ChampionshipRewardLabel.text = string.Empty;
			}

			m_warmedUpFonts = true;
		}
	}

	/// <summary>
	/// The order of these members is the playback order, because completeAnimation steps through
	/// them by adding one.
	/// </summary>
	public enum AnimState
	{
		TexEnter,

		FadeChampName,

		FadeChampPos,

		ChampRewardSpin,

		COMPLETE
	}

}
