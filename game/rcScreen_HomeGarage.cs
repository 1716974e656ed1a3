using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class rcScreen_HomeGarage : rcModeGarage
{
	public UILabel m_CarTitleLabel;
	public GameObject m_EquipBtnContainer;
	public UIButton	m_EquipBtn;
	public UISprite m_EquipBtnBackground;
	public GameObject m_LeftBtn;
	public GameObject m_RightBtn;
	public UILabel m_LoadingLabel;
	 public rcRTMSlamIntro m_SlamIntro;
	 public UILabel m_EquipLabel;

	 public GameObject m_LeaderboardButton;
	 public GameObject m_InviteFriendsButton;

	private float m_minScale = 0.95f;
	private float m_maxScale = 1.05f;
	private float m_currentScale = 1.0f;

	private bool m_pulsingUp = true;
	private float m_pulseSpeed = 0.2f;
	
	private rtmCar m_selectedCar;
	private rcRTMStaminaBar serviceMeter;
	
	private bool m_displayingStartScreen;
	private bool m_displayedFirstTutorialPopup;
	private float m_commonTopSectionInitialPos;
	private float m_commonBottomSectionInitialPos;
	private bool m_runningTutorialSlamIntro;
	private GameObject m_placeHolderGO;
	private bool m_displayingStamina;
	
	private bool m_startedRaceDayTrackLoad;

	private bool initialisedGameServices;

	protected Vector3 hitLastUpdate = new Vector3(-1.0f, -1.0f);

	// Labels	
	private string m_localisedEquip;
	private string m_localisedEquipped;
	private string m_localisedIntroduction1;
	private string m_localisedIntroduction2;
	private string m_localisedService;
	private string m_localisedButtonOK;

	private string m_originalSponsorTrial;
	private string m_originalSponsorTrial2;
	private string localisedFinished;
	private string localised1st;
	private string localised2nd;
	private string localised3rd;
	private string localised4th;
	private string m_localisedSafeModeTitle;
	private string m_localisedSafeModeMessage;


	#region Audio Debug variables

	private bool displayDebugAudio;

	private EngineAudio engineAudioType = EngineAudio.Maserati;

	private rcCrossFadeEngineSFX m_crossFadeEngineSFX;

	private float targetLoad = 0.0f;
	private float targetSpeed = 0.0f;
	private float maxSpeedMultiplier = 1.0f;

	private float currentLoad = 0.0f;
	private float currentSpeed = 0.0f;

	private bool m_highDefAudio = true;
	private bool m_mixDownEngineAudio = false;

	private ReverbLevel reverbLevel = ReverbLevel.Reverb_Medium;

	#endregion Audio Debug variables

	#region rcModeGarage Overrides

	protected override rcModeBase.Mode GetMode()
	{	
		return rcModeBase.Mode.Screen_HomeGarage;
	}

	protected override string GetLayerName()
	{
		return "Layer_Screen_HomeGarage";
	}
	
	public override void AwakeManual()
	{
		hasCheckerBackground 	= false;
		hasTapToContinueButton 	= true;
		hasBackButton 			= false;

		m_EquipBtn.gameObject.SetActive(false);
		// NGUI resolves this delegate by method name, so renaming onEquipBtnClick unhooks the
		// equip button without any compile error.
		m_EquipBtn.onClick.Add(new EventDelegate(this, "onEquipBtnClick"));
		
		firstLoad = true;
		
		base.AwakeManual();
		
		serviceMeter = commonScreenUI.topSection.transform.FindChild("Stamina Display").
			GetComponent<rcRTMStaminaBar>();

		InitialiseDebugAudio();

		loadAllCars = false;
		this.useUserPaintJob = true;

		GameObject.DestroyImmediate(thisUI.uiRoot.Find("Anchor/Panel/Anchor Top/Button_Debug").gameObject);
	}
	
	public override void StartManual()
	{
		base.StartManual();
		m_SlamIntro.AwakeManual(commonScreenUI.uiCamera.GetComponent<Camera>());
	}	
	
	#endregion rcModeGarage Overrides
	
	/// <summary>
	/// Ping-pongs the loading label's scale between 0.95 and 1.05 at 0.2 per second, clamping at
	/// each end. Each sweep takes 0.5 s, a full cycle 1 s. Because it uses Time.deltaTime, it
	/// follows Time.timeScale.
	/// </summary>
	private void updateLoadLabelPulse()
	{
		if(m_pulsingUp == true)
		{
			m_currentScale += Time.deltaTime * m_pulseSpeed;
			if(m_currentScale > m_maxScale)
			{
				m_pulsingUp = false;
				m_currentScale = m_maxScale;
			}
		}
		else
		{
			m_currentScale -= Time.deltaTime * m_pulseSpeed;
			if(m_currentScale < m_minScale)
			{
				m_pulsingUp = true;
				m_currentScale = m_minScale;
			}
		}
		m_LoadingLabel.gameObject.transform.localScale = new Vector3(m_currentScale,m_currentScale,m_currentScale);
	}
	
	/// <summary>
	/// Slides a section from ±64 to 0 over 0.5 s of real time, so changes to the time scale do not
	/// affect it.
	/// </summary>
	private IEnumerator moveSectionOnScreen(GameObject zGO, bool zTop)
	{
		float timeToChange = 0.5f;
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		while(factor < 1.0f)
		{
			float newPos = Mathf.Lerp((zTop == true) ? 64 : -64, 0.0f, Easing.EaseInOut(factor, EasingType.Linear)); 
			zGO.transform.localPosition = new Vector3(0.0f,newPos,0.0f);
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime)/timeToChange;
		}
		// force complete
		zGO.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
		yield break;
	}
	
	/// <summary>
	/// Handed to the black screen as its wait function and polled until it returns true. The track
	/// load starts only on the first call of each visit, because Transition clears
	/// m_startedRaceDayTrackLoad when the screen is entered.
	/// </summary>
	private bool isTrackLoaded()
	{
		//need to start the process off
		if(m_startedRaceDayTrackLoad == false)
		{
			//load track
			gameController.LoadTrackForActiveChampionship();
			m_startedRaceDayTrackLoad = true;
		}
		
		//state funcs have to return false to signal their are not done. So this is reversed logic (AHHH!)
		return gameController.GetCurTrackLayoutLayer() != null;
	}
	
	/// <summary>
	/// All cross data must be added before StartAutoTrans. Screen_After_Black is only needed when
	/// the route goes through Screen_Black, which happens only when a microgame is loaded.
	/// </summary>
	private void tutorialTransitionToPlayRace()
	{
		//Only do the fade to black if we are doing the microgame black cross data to stop wihte flash as it transitions
		if(gameController.IsModeTypeLoaded(ModeType.Microgame))
		{
			gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_PlayRace);
		}
		gameController.AddCrossData("Black_Wait_Fn", new rcScreen_Black.WaitFinishedFn(this.isTrackLoaded));
		gameController.AddCrossData("ShowLoadingIcon", true);
		
		//check to see if we need to do the fade
		if(gameController.IsModeTypeLoaded(ModeType.Microgame))
		{
			StartAutoTrans(rcModeBase.Mode.Screen_Black, false, 0.5f);
		}
		else
		{
			//we move into the track loading screen as thats quicker as the white flash can obstruct the load calls
			StartAutoTrans(rcModeBase.Mode.Screen_PlayRace, false, 0.5f);
		}
	}
	
	
	private void OnShowCustomiseCar()
	{
		m_EquipBtnContainer.SetActive(false);
	}
	
	private void OnHideCustomiseCar()
	{
		m_EquipBtnContainer.SetActive(true);
	}
	
	public override void UpdateManual(float zRealDT, float zDT)
	{
		// The base receives real delta time scaled by gameplaySpeedAdjust; the incoming zDT is not
		// used.
		base.UpdateManual(zRealDT, zRealDT * gameplaySpeedAdjust);
		UpdateDebugAudio();

		if (this.FullyActive == true)
		{
			// Input is re-allowed every active frame; the first transition frame turns it off.
			rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(true);

			if (commonScreenUI.PopupWindowActive)
			{
				if (commonScreenUI.PopupWindowFullyActive && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

					// sponsor trial popups start the tutorial race
					if (commonScreenUI.PopupWindowID == 10)
					{
						commonScreenUI.DismissPopupWindow();
						setupNewTutorialChampionship();
						tutorialTransitionToPlayRace();
					}
					else if (commonScreenUI.PopupWindowID == 11)
					{
						commonScreenUI.DismissPopupWindow();
						setupNewTutorialChampionship();
						tutorialTransitionToPlayRace();
					}
				}
			}
			else
			{
				// Make back key exit the game (hardware back key trigeres ESC)
				if(Input.GetKeyDown(KeyCode.Escape) && commonScreenUI.CustomiseCar.Showing == false && commonScreenUI.IAP.isActive==false && commonScreenUI.WhatsHot.isActive==false)
				{
	                Application.Quit();
				}
								
				if(m_runningTutorialSlamIntro == true)
				{
					// The slam intro plays until it reaches RTMLogoSwipe. It is then torn down and
					// the time scale, forced to 1 on entry, is restored.
					if(m_SlamIntro.CurrentAnimationState != rcRTMSlamIntro.AnimationState.RTMLogoSwipe)
					{
						m_SlamIntro.UpdateAnim();
					}
					else
					{
						m_SlamIntro.gameObject.SetActive(false);
						m_SlamIntro.EndAnim();
						m_LoadingLabel.gameObject.SetActive(true);
						
						//restore our time scale
						Time.timeScale = m_garageTimeScale;
						
						m_runningTutorialSlamIntro = false;
					}
				}
				else if(m_initialised == true)
				{
					//check to see if we need to display the sponsor trial 2 intro
					if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2))
					{
						//show the start screen popup if we have not yet
						if(m_displayingStartScreen == false && m_displayedFirstTutorialPopup == false)
						{
							doSponsorTrial2Popup();
							m_displayedFirstTutorialPopup = true;
						}
					}
					//check to see if we need to display the stamina popup explan
					else if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.ServiceExplanation) && m_displayingStamina == false)
					{
						doStaminaExplanation();
						m_displayingStamina = true;
					}				
					else if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.EnterPromoCode) && !commonScreenUI.PopupWindowActive)
					{
						doPromoCodeEnter();
					}
					else
					{
						//make sure it can always be clicked agian
						serviceMeter.blockPopup = false;
					}
					
					// testing reset button
					if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug))
					{
						commonScreenUI.CustomiseCar.DismissCustomiseCar(false, false);
						
						if (!gameController.IsModeTypeLoaded(ModeType.Microgame))
						{
							StartCoroutine(gameController.AdditivelyLoadNewGamePart(rcModeBase.Mode.MicroGame_PileUpAvoid));
						}
						
						StartAutoTrans(rcModeBase.Mode.Screen_Debug, true, 0.5f);
					}
					else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Common_Leaderboard))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

						commonScreenUI.CustomiseCar.DismissCustomiseCar(false, false);
						
						// Leaderboards need a Facebook login. Otherwise a login popup is opened,
						// or queued behind the current popup, and it continues to leaderboards
						// once login finishes.
						if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn){
							StartAutoTrans(rcModeBase.Mode.Screen_Leaderboards, true, 0.5f);
						}else{
							//launch popup
							rcRTMLoginFacebookPopupData leaderboardPopupData = new rcRTMLoginFacebookPopupData("MESSAGE_FACEBOOK_LEADERBOARDS", Localization.Get("FACEBOOK_LOGIN_LEADERBOARDS_MESSAGE"), Localization.Get("MESSAGE_FACEBOOK_CONNECT"), Localization.Get("BUTTON_CANCEL"), Localization.Get("MESSAGE_FACEBOOK_CONNECTING"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
							
							leaderboardPopupData.m_LoginFinished = delegate {
								commonScreenUI.DismissPopupWindow();
								StartAutoTrans(rcModeBase.Mode.Screen_Leaderboards, true, 0.5f);
							};
							
							leaderboardPopupData.m_NoButtonPressed = delegate {
								commonScreenUI.DismissPopupWindow();
							};
							//need to see if popup window is active
	        				if (!commonScreenUI.PopupWindowActive && !commonScreenUI.PopupWindowFullyActive)
							{
								commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.FacebookLogin, leaderboardPopupData, 475);
							}
							else
							{
								commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.FacebookLogin, leaderboardPopupData, 475));
							}
						}
					}
					else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Common_Invite_Friends))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

						commonScreenUI.CustomiseCar.DismissCustomiseCar(false, false);
						
						// Same login gate as leaderboards, continuing to invite friends.
						if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn){
							StartAutoTrans(rcModeBase.Mode.Screen_InviteFriends, true, 0.5f);
						}else{
							//launch popup
							rcRTMLoginFacebookPopupData leaderboardPopupData = new rcRTMLoginFacebookPopupData("MESSAGE_FACEBOOK_INVITE_FRIENDS", Localization.Get("FACEBOOK_LOGIN_INVITE_FRIENDS_MESSAGE"), Localization.Get("MESSAGE_FACEBOOK_CONNECT"), Localization.Get("BUTTON_CANCEL"), Localization.Get("MESSAGE_FACEBOOK_CONNECTING"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
							
							leaderboardPopupData.m_LoginFinished = delegate {
								commonScreenUI.DismissPopupWindow();
								StartAutoTrans(rcModeBase.Mode.Screen_InviteFriends, true, 0.5f);
							};
							
							leaderboardPopupData.m_NoButtonPressed = delegate {
								commonScreenUI.DismissPopupWindow();
							};
							//need to see if popup window is active
	        				if (!commonScreenUI.PopupWindowActive && !commonScreenUI.PopupWindowFullyActive)
							{
								commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.FacebookLogin, leaderboardPopupData, 475);
							}
							else
							{
								commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.FacebookLogin, leaderboardPopupData, 475));
							}
						}
					}
					else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Common_Challenges))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

						commonScreenUI.CustomiseCar.DismissCustomiseCar(false, false);
						StartAutoTrans(rcModeBase.Mode.Screen_Challenges, true, 0.5f);
					}
					
					if (m_displayingStartScreen == true)
					{
						updateLoadLabelPulse();
						
						if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue))
						{
									if(rcTutorialController.Instance().IsTutorialChampionshipComplete() == true)
									{
										bool showStartScreen = true;
										//patch for when we player the intro fro championship 0 and then go to microgame
										//which does not void the fuse stuff
										if(!rcTutorialController.Instance().IsTutorialComplete() && rcTutorialController.Instance().CurrentMode != rcModeBase.Mode.Screen_HomeGarage)
										{
											showStartScreen = false;
											StartAutoTrans(rcTutorialController.Instance().CurrentMode, true, 0.5f);
										}
										if(showStartScreen)
										{
											StartCoroutine(moveSectionOnScreen(commonScreenUI.topSection, true));
											StartCoroutine(moveSectionOnScreen(commonScreenUI.bottomSection, false));
											
											m_EquipLabel.gameObject.SetActive(true);

											m_LeaderboardButton.SetActive(true);
											m_InviteFriendsButton.SetActive(true);

											m_displayingStartScreen = false;
											m_LoadingLabel.gameObject.SetActive(false);
											commonScreenUI.ShowBuyCurrencyButton();

											// allow person to customise their car after championship complete
											if(rcTutorialController.Instance().IsTutorialChampionshipComplete() == true)
												commonScreenUI.CustomiseCar.DisplayOnOffButton(true);

											rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_TAP_TO_START");

											// The arrows appear only if there is a car on that
											// side: index 0 has no left arrow, the last index no
											// right arrow.
											if(m_selectedVehicleIndex > 0)
												m_LeftBtn.SetActive(true);

											if(m_selectedVehicleIndex < m_totalVehicleNumber - 1)
												m_RightBtn.SetActive(true);

											//check to see if we need to show the global whats hot
											commonScreenUI.WhatsHot.ActivateOverlay();
										}
									}
									else if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1))
									{//first time intro of sponsor trial 

										// setup the popup dialog just before we change mode
										rcObjectMgr.fuseManager.PostUserFunnelEvent("Pressed Start", false);
										rcRTMOKPopupData customPopupData = new rcRTMOKPopupData(m_originalSponsorTrial, m_localisedIntroduction1, m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic, 1);
										customPopupData.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
										//activate it
										commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, customPopupData, 10);
									}
									else if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2))
									{
										doSponsorTrial2Popup();
									}		
									else
									{
										StartAutoTrans(rcTutorialController.Instance().CurrentMode, true, 0.5f);
									}
						}
					}
					
					if (m_carChanged)
					{
						updateCarInfo();
					}
				}
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}
		
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

		// Positive direction is arriving at this screen; anything else is leaving.
		if(zDirection > 0)
		{
			if (zFirstFrame)
			{		
				//update the buy button incase they unlocked via footer button
				commonScreenUI.ShowBuyCurrencyButton();
				
				//update the enabled states for tutorial stuff
				if(rcTutorialController.Instance().IsTutorialComplete())
				{
					// Button 2 is disabled while the equipped car is on loan; onEquipBtnClick
					// applies the same rule.
					if (rcObjectMgr.playerSettings.IsCarLoaned(rtmGameData.Instance.user.userSelectedCarID))
					{
						commonScreenUI.mainButtonGrid.SetButtonEnabled(false, 2);
					}
					else
					{
						commonScreenUI.mainButtonGrid.SetButtonEnabled(true, 2);
					}
				}
				
				m_startedRaceDayTrackLoad = false;
				
				rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(false);
				
				rcObjectMgr.audioManager.StartMenuMusic();
				bool showStartScreen = false;
				m_displayedFirstTutorialPopup = false;
				m_runningTutorialSlamIntro = false;
				m_SlamIntro.gameObject.SetActive(false);
				m_displayingStamina = false;
				m_LoadingLabel.gameObject.SetActive(false);
				commonScreenUI.SetPageTitle(rcObjectMgr.playerSettings.teamName);
				commonScreenUI.mainButtonGrid.SelectButton(0);

				// Cleared at once so the flag is consumed a single time.
				if (gameController.GetCrossData("ShowStartScreen") != null)
				{
					showStartScreen = true;

					// Bit of a hack to share data between this screen and the debug screen
					gameController.AddCrossData("ShowStartScreen", null);
				}
				
				// Stamina explanation
				if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.ServiceExplanation))
				{					
					// clone service meter so it transitions fine
					m_placeHolderGO = GameObject.Instantiate(serviceMeter.gameObject);
					m_placeHolderGO.transform.parent = modeRoot;
					m_placeHolderGO.transform.localPosition = Vector3.zero;
					m_placeHolderGO.transform.position = serviceMeter.transform.position;
					//can only acivate full speed of the parent as child has the zoom stuff in it
					//which slows it down.
					Time.timeScale = 1.0f;
				}
				//check to see if we need to intro sponsor trial 2
				else if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2))
				{
					//set the lights and  anythign else we hide for the intro
					setSponsorTrial2ObjectsActive(false);
					
					//we do not change mode or do anythign so the next popup is automatically refreshed.
					
					//grab the data
					object objPos = gameController.GetCrossData("SponsorRacePosition");
					int pos;
					//check for null. Should not happen - but jsut in case when testing the screen direct without
					//being linked to the sponosore trial 2 race
					if(objPos != null)
					{
						// SponsorRacePosition is zero-based. A stored 0 shows "1" with the 1st
						// suffix. Any position of 4 or more gets the 4th suffix. When the value is
						// missing, the result shows as 1st.
						pos = (int)gameController.GetCrossData("SponsorRacePosition") + 1;
					}
					else
					{
						pos = 1;
					}
					
					//build the results string for the slam in
					string resultText = localisedFinished + "\n" + pos;
					
					//build the rest of the string
					if(pos == 1)
					{
						resultText += localised1st;
					}
					else if(pos == 2)
					{
						resultText += localised2nd;
					}
					else if(pos == 3)
					{
						resultText += localised3rd;
					}
					else
					{
						resultText += localised4th;
					}
					
					//show the popup - we shoudl tidy this into a function for reuse.
					m_SlamIntro.gameObject.SetActive(true);
					m_SlamIntro.InitaliseAnim(resultText);
					
					//signal that we want the slam intro to play out
					m_runningTutorialSlamIntro = true;
					
					// move the top and bottom section off screen
					commonScreenUI.topSection.transform.localPosition = new Vector3(0.0f, 64.0f, 0.0f);
					commonScreenUI.bottomSection.transform.localPosition = new Vector3(0.0f, -64.0f, 0.0f);

					//hide the equip panel for now
					m_EquipLabel.gameObject.SetActive(false);

					m_LeaderboardButton.SetActive(false);
					m_InviteFriendsButton.SetActive(false);

					m_displayingStartScreen = false;
					
					//speed up incase of zoom on this popup tier.
					Time.timeScale = 1.0f;
					
					// Make sure disabled if we reboot the garage
					showStartScreen = true;
				}
				
				if (zFromMode == rcModeBase.Mode.Screen_Loading || zFromMode == rcModeBase.Mode.Screen_Debug || showStartScreen)
				{
					// don't show these
					bool showLoadingCarsText = !rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2);
					
					m_LoadingLabel.gameObject.SetActive(showLoadingCarsText);

					if (zFromMode == rcModeBase.Mode.Screen_Debug)
					{
						bool hasReset = false;
						
						// These early returns skip the rest of the first-frame setup: the start
						// screen is not armed, the customise toggle is not shown, and the final
						// ClearCrossData does not run.
						object objHasReset = gameController.GetCrossData("HasResetProfile");
						if (objHasReset == null)
							return; // We haven't come from the debug screen (must be in normal game flow)
							
						hasReset = (bool) objHasReset;
						gameController.ClearCrossData();
						
						if (!hasReset)
							return; // The user chose not to reset their profile (user must have pressed cancel)
					}
					
					// move the top and bottom section up ready to be moved back into place
					commonScreenUI.topSection.transform.localPosition = new Vector3(0.0f, 64.0f, 0.0f);
					commonScreenUI.bottomSection.transform.localPosition = new Vector3(0.0f, -64.0f, 0.0f);

					// hide the equip text
					m_EquipLabel.gameObject.SetActive(false);
						
					m_LeaderboardButton.SetActive(false);
					m_InviteFriendsButton.SetActive(false);

					// A new profile moves on past the Start step here.
					if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.Start)
					{
						// user has created a new profile
						rcTutorialController.Instance().CompleteCurrentTutorial();
						rcTutorialController.Instance().HasSeenSlipstreamTutorial = false; // Want everyone to see this again
					}
					
					// Don't allow them to move off screen yet
					disableButton(false);
					disableButton(true);
					
					m_displayingStartScreen = true;
				}
				else
				{
					m_displayingStartScreen = false;

					m_EquipLabel.gameObject.SetActive(true);
					m_LeaderboardButton.SetActive(true);
					m_InviteFriendsButton.SetActive(true);
				}
				
				// While the start screen is up, the customise toggle is left to the tap handler.
				if(!m_displayingStartScreen)
					commonScreenUI.CustomiseCar.DisplayOnOffButton(true);
				
				// Clear cross data
				gameController.ClearCrossData();
			}
			
			if (zDone)
			{
				// Runs once per screen instance, on the first completed arrival. If game services
				// are not ready at that moment, the flag is already set and they are not tried
				// again.
				if(initialisedGameServices == false)
				{
					initialisedGameServices = true;
					
					if(rcObjectMgr.gameServicesManager.GameServices.IsReady())
					{
						rcObjectMgr.gameServicesManager.GameServices.Initialise();
						rcObjectMgr.gameServicesManager.GameServices.Login();
					}
				}
				//only show the tutorilal highlight if the championship is complete. Do not show for the 
				//pre-champion races as they are setup for you
				if(rcTutorialController.Instance().IsTutorialChampionshipComplete() && rcTutorialController.Instance().CurrentTutorialState >
						rcTutorialController.TutorialState.BuyCar &&
						rcTutorialController.Instance().IsTutorialComplete() == false &&
						rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.ServiceExplanation) == false)
				{
					//this will show the tutorail pulse if required
					rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, 5);
				}
				
				rcObjectMgr.fuseManager.DisplayNotifications();
				
				//Is we are in safe mode, let the player know and give them a chance to 
				//restore defaults
				if(PlayerSettings.IsInSafeMode == true)
				{
					string [] buttons = new string[1]{m_localisedButtonOK};
					rcObjectMgr.etceteraManager.ShowSystemMessage(m_localisedSafeModeTitle, m_localisedSafeModeMessage, buttons);
				}

				rcModeGarage.CheckCarAchievements();
			}
		}
		else
		{
			if(zFirstFrame == true)
				commonScreenUI.CustomiseCar.DisplayOnOffButton(false);

			if(zDone == true)
			{
				// make sure returns to original position
				commonScreenUI.topSection.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				commonScreenUI.bottomSection.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				
				//make sure we bring the objects back that we got rid of for the intro
				//show the lights etc. Buttons will be controlled by the backend UI so
				//no need to worry about those. left/right will be handled by show start screen
				if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race2))
				{
					setSponsorTrial2ObjectsActive(true);
				}
			}
		}
	}

	private void setSponsorTrial2ObjectsActive(bool zActive)
	{
		m_LeftBtn.SetActive(zActive);
		m_RightBtn.SetActive(zActive);
		screenWipe.gameObject.SetActive(zActive);
	}
	
	private void doSponsorTrial2Popup()
	{
		rcRTMOKPopupData customPopupBalancingData = new rcRTMOKPopupData(m_originalSponsorTrial2, m_localisedIntroduction2, m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic);
		customPopupBalancingData.m_OKButtonPressed = doSponsor2PopupExit;
		commonScreenUI.ActivatePopupWindow (BaseUI.ePopupWindowType.OK, customPopupBalancingData, 10);
		
		//signal that we have shown the popup
		m_displayedFirstTutorialPopup = true;
	}
	
	private void doSponsor2PopupExit()
	{
		StartCoroutine(doSponsor2PopupExit_Coroutine());
	}
	
	/// <summary>
	/// The next two calls add cross data. They run only once the window has gone, so the dismissal
	/// cannot clear what they add.
	/// </summary>
	IEnumerator doSponsor2PopupExit_Coroutine()
	{
		//turn off the popup window
		commonScreenUI.DismissPopupWindow ();
		//make sure its done so change x-data not cleared
		while(commonScreenUI.PopupWindowActive)
		{
			yield return null;
		}
		
		setupNewTutorialChampionship ();
		tutorialTransitionToPlayRace ();
	}
	
	private void doPromoCodeEnter()
	{
		rcRTMEnterPromoCodePopupData promoPopup = new rcRTMEnterPromoCodePopupData("PROMOCODE_DIALOG_TITLE", Localization.Get("PROMOCODE_DIALOG_MESSAGE"), Localization.Get("PROMOCODE_DIALOG_CONFIRM"), Localization.Get("PROMOCODE_DIALOG_SKIP"), rcRTMStaffTextureManager.StaffMember.Mechanic);
		promoPopup.m_SkipButtonPressed = doPromoCodeSkipPressed;
		promoPopup.m_ValidCodeEntered = doPromoCodeConfimPressed;
		commonScreenUI.ActivatePopupWindow (BaseUI.ePopupWindowType.EnterPromoCode, promoPopup);
	}
	
	private void doPromoCodeSkipPressed()
	{
		//turn off the popup window
		commonScreenUI.DismissPopupWindow ();
		
		rcTutorialController.Instance().CompleteCurrentTutorial();
	}
	
	private void doPromoCodeConfimPressed()
	{
		//turn off the popup window
		commonScreenUI.DismissPopupWindow ();
		
		rcObjectMgr.playerSettings.IsZalneRenUser = true;
		
		FuseSDK.RegisterCurrency(3, 1);
		
		rcTutorialController.Instance().CompleteCurrentTutorial();
	}
	
	//start up the stamina explanation popup and make it interactive etc
	private void doStaminaExplanation()
	{
		//make sure this is locked
		serviceMeter.blockPopup = true;
		
		//setup the popup
		string title = "TITLE_SERVICE";
		rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Service Explanation", false);
		// Queued rather than activated, so it waits behind any popup already showing. The
		// placeholder meter is what the popup highlights.
		rcRTMTutorialPopupData customPopupData = new rcRTMTutorialPopupData(title,
			m_localisedService,															
			Localization.Get("BUTTON_OK"), false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0,
			new GameObject[] { m_placeHolderGO }, null,
			false, false);
				customPopupData.startOffset = Vector3.down * 80;
		customPopupData.m_ActivateImmediate = false;
		customPopupData.m_DeactivateImmediate = true;
		customPopupData.invert = true;
		
		customPopupData.m_OKButtonPressed = endOfStamina;
		
		//queue it up as we will want to bring up some more things once we are done with it
		commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.Tutorial, customPopupData));
		
		//reduce to 80% so stamina is nicely highlighted when it refills
		//make sure tu only act upon the test car as its the only one we do tutorials for
		rtmGameData.Instance.user.currentCar.ReduceRepairState(0.8f);
		
		StartCoroutine(increaseRepair());
	}
	
	private void endOfStamina()
	{
		rcObjectMgr.fuseManager.PostUserFunnelEvent("Dismiss Service Explanation", false);
		//dismiss the current popup
		commonScreenUI.DismissPopupWindow();
		
		// Note that we don't complete the ServiceExplanation tutorial until the popup has finished
		
		//then start a coroutine to do the rest as this function seems to get called lots of 
		//time, so disable it instantly
		StartCoroutine(endOfStamina_Coroutine());
	}
	
	/// <summary>
	/// Order matters here. The popup must be fully closed before the tutorial step is completed and
	/// the placeholder destroyed. Clicks are cleared only after the short wait, so a press still in
	/// flight cannot act twice.
	/// </summary>
	private IEnumerator endOfStamina_Coroutine()
	{
		//wait for the popup to be done
		while(commonScreenUI.PopupWindowActive)
		{
			yield return null;
		}
		
		//start the rest of the tutorial bits
		m_SlamIntro.gameObject.SetActive(false);
		m_SlamIntro.EndAnim();
		m_SlamIntro.gameObject.SetActive(false);
		
		//restore our time scale
		Time.timeScale = m_garageTimeScale;

		//signal that we are done with this part so garage will be unlocked when we get back
		rcTutorialController.Instance().CompleteCurrentTutorial();
		
		//remove the place holder because its over now!.
		GameObject.Destroy(m_placeHolderGO);

		//give the popup a breif chance to disable its self
		yield return new WaitForSeconds(0.003f);
		
		//clear out the buttons so they can't double press
		commonScreenUI.OnClicks.Clear();
		
		m_runningTutorialSlamIntro = false;
		
		rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, 5);
	}
	
	/// <summary>
	/// Waits until the queued tutorial popup is the active control. It then refills repair at 0.2
	/// per second of scaled time, and only after that turns the popup's button on. This means the
	/// OK press that ends the explanation cannot come before the refill finishes.
	/// </summary>
	private IEnumerator increaseRepair()
	{
		while (!(commonScreenUI.PopupWindowControl is rcRTMTutorialPopup))
		{
			yield return null;
		}
		
		while (rtmGameData.Instance.user.currentCar.RepairState < 1.0f)
		{
			rtmGameData.Instance.user.currentCar.IncRepairState(Time.deltaTime * 0.2f);
			yield return null;
		}
		rcRTMTutorialPopup tutorial = commonScreenUI.PopupWindowControl as rcRTMTutorialPopup;
		tutorial.ToggleButton(true);
	}
	
	protected override void setupGarage()
	{
		m_totalVehicleNumber = rcObjectMgr.playerSettings.userGarage.Count;
		m_selectedVehicleIndex = 0;
	}
	
	/// <summary>
	/// Gathers unique car IDs across the listed championships, in list order, and keeps only those
	/// in the user's garage. m_vehicles gets a null slot per car so it stays index-aligned with
	/// m_carTypes. m_carsDictionary maps display index to car ID.
	/// </summary>
	protected override void loadCarTypes()
	{
		m_carTypes.Clear();
		m_vehicles.Clear();
		m_carsDictionary.Clear();

		List<int> ulChampionshipIDs = new List<int>() { 0, 1, 2, 3, 4, 11, 15, 12 };
		
		List<int> ulRTMChampionshipCarIDs = new List<int>();
		
		// GET ALL THE CARS FOR THIS USERS GARAGE
		for (int j = 0; j < ulChampionshipIDs.Count; j++)
		{
			int ulChampID = ulChampionshipIDs[j];
			
			rtmChampionship lChampionship = rtmGameData.Instance.championships.GetChampionship(ulChampID, true);
			
			for (int k = 0; k < lChampionship.ChampionshipCars.Count; k++)
			{
				int lCarAddID = lChampionship.ChampionshipCars[k].carID;
				
				if (!ulRTMChampionshipCarIDs.Contains(lCarAddID))
				{
					ulRTMChampionshipCarIDs.Add(lCarAddID);
				}
			}
		}

		// CAR SELECTION
		int lrSelectedCarID = rtmGameData.Instance.user.currentCar.carID;

		for (int i = 0; i < ulRTMChampionshipCarIDs.Count; ++i)
		{
			int lCarID = ulRTMChampionshipCarIDs[i];
			

			if (rcObjectMgr.playerSettings.userGarage.Contains(lCarID))
			{
				rtmCar lrRTMCar = rtmGameData.Instance.cars.GetCarWithID(lCarID);

				rcVehicleFactory.CarDescription lCarDescription = new rcVehicleFactory.CarDescription();
				
				lCarDescription.id            = lCarID;
				lCarDescription.type          = rcVehicleFactory.GetCarModel(lrRTMCar);
				lCarDescription.configIndex   = lrRTMCar.userPaintJob;
				lCarDescription.name          = rtmGameData.Instance.cars.GetCarWithID(lCarID).carName;
				lCarDescription.sponsorName   = rcRTMStaffTexture.GetCurrentSponsorFilename();
				lCarDescription.shadow        = true;
				lCarDescription.blurredWheels = true;
				lCarDescription.particleSystems = true;
				lCarDescription.lod           = rcVehicleFactory.eLOD.High;
				lCarDescription.allowShaderConstantsUpdate = true;
				
				List<rcVFXEvent.VFXEvent> vfxforCar = new List<rcVFXEvent.VFXEvent>();
				vfxforCar.Add(rcVFXEvent.VFXEvent.Garage);
				lCarDescription.wantedEvents = vfxforCar;
				
				lCarDescription.carNumber = rtmGameData.Instance.user.userCarNumber;
				
				lCarDescription.useGaragePaintShader = true;
				
				lCarDescription.shaderLOD = rcVehicleShaderConfig.VehicleShaderLOD.High;
				
				// this car has no sponsored championship car, so give it custom decals
				if(lCarID == 40) lCarDescription.customDecals = "britcar_larsens";
				
				m_carTypes.Add(lCarDescription);
				
				m_vehicles.Add(null);
				
				if (lCarID == lrSelectedCarID)
				{
					m_selectedVehicleIndex = i;
				}
			}
		}
		
		for (int n = 0; n < m_carTypes.Count; ++n)
		{
			m_carsDictionary.Add(n, m_carTypes[n].id);
		}
		
		m_totalVehicleNumber = rcObjectMgr.playerSettings.userGarage.Count;

		if (m_doAutoScroll)
		{
			if (m_autoScrollLeft)
			{
				m_selectedVehicleIndex = m_totalVehicleNumber - 1;
			}
			else
			{
				m_selectedVehicleIndex = 0;
			}
		}
		else
		{
			// Returns -1 if the current car is not among the loaded car types.
			m_selectedVehicleIndex = getCarIndexFromRTMCarID(rtmGameData.Instance.user.currentCar.carID);
			
			m_previousSelectedVehicleIndex = m_selectedVehicleIndex;
		}
	}
	
	protected override void disableButton(bool left)
	{
		if (left)
		{
			m_LeftBtn.SetActive(false);
		}
		else
		{
			m_RightBtn.SetActive(false);
		}
	}
	
	protected override void enableButton(bool left)
	{
		if (left)
		{
			m_LeftBtn.SetActive(true);
		}
		else
		{
			m_RightBtn.SetActive(true);
		}
	}	
	
	/// <summary>
	/// Always uses championship 0. The race data is built here because this flow skips the screen
	/// that normally creates it. The player starts from position 3.
	/// </summary>
	private void setupNewTutorialChampionship()
	{
		// the new championship id
		rtmGameData.Instance.SetActiveChampionship(0);
		//create the championship to create cars
		rtmGameData.Instance.ActiveChampionship.StartChampionship();
		
		//we need to create the race data for the tutorial championship, as we have nogt hit the 
		//prize money screen that normally does it

		LoadedGameData.Instance().CurrentRaceData = new rcRTMRaceData();
		LoadedGameData.Instance().CurrentRaceData.startingPos = 3;
	}
	
	private void onEquipBtnClick()
	{
		// Equip the currently selected car
		rtmGameData.Instance.user.SetCurrentCar_NEW(m_selectedCar, -1);
		
		m_carChanged = true;

		if(rcTutorialController.Instance().IsTutorialComplete())
		{
			// disable the cg5s button if on loan - done here as we know they have just confirmed it
			if (rcObjectMgr.playerSettings.IsCarLoaned(m_selectedCar.carID))
			{
				commonScreenUI.mainButtonGrid.SetButtonEnabled(false, 2);
			}
			else
			{
				commonScreenUI.mainButtonGrid.SetButtonEnabled(true, 2);
			}
		}
		
		// Move to the highest championship the user can race in
		if (!m_selectedCar.ChampionshipIDsCanRaceIn.Contains(rtmGameData.Instance.ActiveChampionship.ChampionshipID))
		{		
			int highestChampionshipID = m_selectedCar.GetHighestChampCanRaceIn();
			if(highestChampionshipID != -1)
			{
				rtmGameData.Instance.SetActiveChampionship(highestChampionshipID);
			}
		}

		//This is an important point to save. We need to save this data as apposed to when we return
		//to the garage screen because the race can exit straight back to the play race screen.
		ProfileManager.Instance().Save();
	}
	
	private void updateCarInfo()
	{
		if (m_carsDictionary.Count > 0)
		{
			int userSelectedCarID = m_carsDictionary[m_selectedVehicleIndex];
			
			m_selectedCar = rtmGameData.Instance.cars.GetCarWithID(userSelectedCarID);
			
			// Assumes the vehicle at this index has already been spawned into its m_vehicles slot;
			// the slot starts out null.
			rcVehicleSimple activeVehicle = m_vehicles[m_selectedVehicleIndex];
			rcVehicleShaderConfig shaderConfig = activeVehicle.GetComponentInChildren<rcVehicleShaderConfig>();
			
			commonScreenUI.CustomiseCar.PerpareCustomiseCar(gameController, shaderConfig, m_selectedCar, OnShowCustomiseCar, OnHideCustomiseCar, false);
			
			// Update Labels
			m_CarTitleLabel.text = Localization.Get(m_selectedCar.carName);
			
			// Change Equip Text
			if (m_selectedCar.carID == rtmGameData.Instance.user.currentCar.carID)
			{
				m_EquipLabel.text = m_localisedEquipped;
				m_EquipBtn.isEnabled = false;
				m_EquipBtnBackground.gameObject.SetActive(false);
			}
			else
			{
				m_EquipLabel.text = m_localisedEquip;
				m_EquipBtn.isEnabled = true;
				m_EquipBtnBackground.gameObject.SetActive(true);
			}
			
			// Cycles through the start positions. With 3 positions it runs 0, 1, 2, 0.
			cameraStartIndex++;
			if (cameraStartIndex >= cameraStartingPositions.Length)
			{
				cameraStartIndex = 0;
			}
			
			m_carChanged = false;
		}
		else
		{
			// Should never get here as when we have created a new profile we must already have loaded car types
			loadCarTypes();
		}
	}
	
	/// <summary>
	/// Linear search over display indices; returns -1 when the ID is absent.
	/// </summary>
	private int getCarIndexFromRTMCarID(int id)
	{
		foreach (KeyValuePair<int, int> item in m_carsDictionary)
		{
			if (item.Value == id)
			{
				return item.Key;
			}
		}
		return -1;
	}
	
	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		
		m_localisedEquip 		= Localization.Get("LABEL_EQUIP_CAR");
		m_localisedEquipped 	= Localization.Get("LABEL_CAR_EQUIPPED");
		m_localisedIntroduction1 = Localization.Get("TUT_INTRODUCTION1");
		m_localisedIntroduction2 = Localization.Get("TUT_INTRODUCTION2");
		m_localisedService			= Localization.Get("TUT_INTRODUCTION_SERVICE");
		m_localisedButtonOK 	= Localization.Get("BUTTON_OK");

		//titles that are overwriteable
		m_originalSponsorTrial = "TITLE_SPONSOR_TRIAL";
		m_originalSponsorTrial2 = "TITLE_SPONSOR_TRIAL2";
		
		localisedFinished = Localization.Get("MESSAGE_FINISHED");
		localised1st = Localization.Get("POSITION_1ST");
		localised2nd = Localization.Get("POSITION_2ND");
		localised3rd = Localization.Get("POSITION_3RD");
		localised4th = Localization.Get("POSITION_4TH");
		m_localisedSafeModeTitle = Localization.Get("TITLE_SAFE_MODE");
		m_localisedSafeModeMessage = Localization.Get("MESSAGE_SAFE_MODE");
	}
	 
	#region Audio debug functions
	
	//dynamic audio debug stuff
    void InitialiseDebugAudio()
    {
        StartCoroutine(DebugAudioCoroutine());
        if (displayDebugAudio == true)
        {
            InitialiseDebugEngine();
        }
    }

    /// <summary>
    /// Runs for the screen's whole life, even while the overlay is hidden, using unscaled time.
    /// Load moves at most 2 per second, so 0 to 1 takes 0.5 s. Speed moves at most
    /// maxSpeedMultiplier per second: 0.03 takes about 33 s from 0 to 1, and 0.3 takes about 3.3 s.
    /// </summary>
    IEnumerator DebugAudioCoroutine()
    {
        while (true)
        {
            // interpolate the note and volume
            float maxDeltaLoad = Time.unscaledDeltaTime * 2.0f;
            float deltaLoad = targetLoad - currentLoad;
            deltaLoad = Mathf.Max(deltaLoad, -maxDeltaLoad);
            deltaLoad = Mathf.Min(deltaLoad, maxDeltaLoad);
            currentLoad += deltaLoad;

            float maxDeltaSpeed = Time.unscaledDeltaTime * maxSpeedMultiplier;
            float deltaSpeed = targetSpeed - currentSpeed;
            deltaSpeed = Mathf.Max(deltaSpeed, -maxDeltaSpeed);
            deltaSpeed = Mathf.Min(deltaSpeed, maxDeltaSpeed);

            currentSpeed += deltaSpeed;
            yield return null;
        }
    }


    /// <summary>
    /// The previous engine is destroyed first, so only one debug engine plays at a time.
    /// </summary>
    void InitialiseDebugEngine()
    {
        rcObjectMgr.audioManager.DestroyEngine(m_crossFadeEngineSFX);

        m_crossFadeEngineSFX = rcObjectMgr.audioManager.LoadEngineAtQuality(engineAudioType, m_highDefAudio, m_mixDownEngineAudio);
    }

    void UpdateDebugAudio()
    {
        if (m_crossFadeEngineSFX != null)
        {
            // Needs the selected car's vehicle to exist, since the engine sound is positioned on
            // it.
            rcObjectMgr.audioManager.SetCarPosition(m_crossFadeEngineSFX, m_vehicles[m_selectedVehicleIndex].gameObject);
            m_crossFadeEngineSFX.UpdateManual(currentSpeed, currentLoad);
        }
    }

    void OnGUI()
    {
        if (displayDebugAudio == true)
        {
            DrawDebugMenu();
        }
    }

    /// <summary>
    /// AUDIO 
    /// </summary>
    public void DebugMenu_Toggle_Audio_Debug()
    {
        // Turning the overlay off also destroys the engine and nulls it, which stops
        // UpdateDebugAudio.
        displayDebugAudio = !displayDebugAudio;

		// make sure the engine is removed when audio debug turned off 
		if (displayDebugAudio == true)
        {
            InitialiseDebugEngine();
        }
        else{
			rcObjectMgr.audioManager.DestroyEngine(m_crossFadeEngineSFX);
			m_crossFadeEngineSFX = null;
		}

    }

    public Rect DrawMenuFrame(string title)
    {
        const int kMenuWidth = 150;
        const int kMenuHeight = 440;
        Rect menuRect = new Rect(
			0, 
			60, 
			kMenuWidth, 
			kMenuHeight
		);

        GUI.Box(menuRect, title);

        const int kPad = 5;
        Rect menuButtonRect = new Rect(
			menuRect.x + kPad, 
			menuRect.y + kPad,
			menuRect.width - 2 * kPad, 
			menuRect.height - 2 * kPad
		);

        // Leaves 32 units under the box title for its two lines of text.
        menuButtonRect.y += 32;
        menuButtonRect.height -= 32;

        return menuButtonRect;
    }

    void DrawDebugMenu()
    {
        string strTitle = engineAudioType.ToString();
        strTitle += "\n";
        const int kMultiplier = 200;
        const int kPercentage = 100;

        // Speed is shown ×200 and load as a percentage. For example, speed 0.15 shows "S 30" and
        // load 1 shows "L 100".
        strTitle += "S " + (int)(currentSpeed * kMultiplier);
        strTitle += " L " + (int)(currentLoad * kPercentage);

        Rect menuButtonRect = DrawMenuFrame(strTitle);
        GUILayout.BeginArea(menuButtonRect);

        string[] debugMenuStrings =
		{
			"Reverb",
			"Next Engine",
			"Previous Engine",
			"Idle State",
			"Accel Slow",
			"Brake Slow",
			"Accel Fast",
			"Brake Fast",
			"Steady RPM",
			"Toggle HD SD",
			"Toggle Mix Down",
			"Tg Extreme Eng Mix",
		};

        GUILayout.Label(reverbLevel.ToString());
        foreach (string debugMenuString in debugMenuStrings)
        {
            if (GUILayout.Button(debugMenuString, GUILayout.ExpandHeight(true)))
            {
                // Each button label becomes a method name by swapping spaces for underscores. For
                // example, "Next Engine" calls AudioDebugMenu_Next_Engine on this object and its
                // children. A label with no matching method does nothing, so renaming either side
                // silently breaks that button.
                string strMessage = "AudioDebugMenu_" + debugMenuString.Replace(' ', '_');
				gameObject.BroadcastMessage(strMessage, SendMessageOptions.DontRequireReceiver);
            }
        }
        string strQuality = "Quality: ";

        if (m_highDefAudio == true)
        {
            strQuality += "HD ";
        }
        else
        {
            strQuality += "SD ";
        }

        if (m_mixDownEngineAudio == true)
        {
            strQuality += "MixEng";
        }
        else
        {
            strQuality += "Eng & Exh ";
        }

        GUILayout.Label(strQuality);

        if (rcCrossFadeEngine.CarEngine.extremeEngineMix == false)
        {
            GUILayout.Label("Mix Normal");
        }
        else
        {
            GUILayout.Label("Mix Extreme");
        }
        GUILayout.EndArea();
    }

    public void AudioDebugMenu_Tg_Extreme_Eng_Mix()
    {
        rcCrossFadeEngine.CarEngine.extremeEngineMix = !rcCrossFadeEngine.CarEngine.extremeEngineMix;
    }

    public void AudioDebugMenu_Toggle_HD_SD()
    {
        m_highDefAudio = !m_highDefAudio;
        InitialiseDebugEngine();
    }
    public void AudioDebugMenu_Toggle_Mix_Down()
    {
        m_mixDownEngineAudio = !m_mixDownEngineAudio;
        InitialiseDebugEngine();
    }
    public void AudioDebugMenu_Reverb()
    {
		reverbLevel = rcObjectMgr.audioManager.DebugCycleReverbLevel(reverbLevel);
		rcObjectMgr.audioManager.SetReverbLevel(reverbLevel);
    }

    public void AudioDebugMenu_Next_Engine()
    {
        engineAudioType = rcObjectMgr.audioManager.DebugGetNextEngine(engineAudioType);

        InitialiseDebugEngine();
    }

    public void AudioDebugMenu_Previous_Engine()
    {
        engineAudioType = rcObjectMgr.audioManager.DebugGetPreviousEngine(engineAudioType);

        InitialiseDebugEngine();
    }

    public void AudioDebugMenu_Idle_State()
    {
        targetLoad = 0;
        targetSpeed = 0;
    }

    public void AudioDebugMenu_Accel_Slow()
    {
        targetLoad = 1;
        targetSpeed = 1;

        maxSpeedMultiplier = 0.03f;
    }

    public void AudioDebugMenu_Brake_Slow()
    {
        targetLoad = 0;
        targetSpeed = 0;

        maxSpeedMultiplier = 0.1f;
    }

    public void AudioDebugMenu_Accel_Fast()
    {
        targetLoad = 1;
        targetSpeed = 1;

        maxSpeedMultiplier = 0.3f;
    }

    public void AudioDebugMenu_Brake_Fast()
    {
        targetLoad = 0;
        targetSpeed = 0;

        maxSpeedMultiplier = 0.5f;
    }

    public void AudioDebugMenu_Steady_RPM()
    {
        targetLoad = 1;
        targetSpeed = 0.15f;

        maxSpeedMultiplier = 0.3f;
    }
	#endregion Audio debug functions

	public void DebugMenu_Reset_Challenge_Create_Time()
	{
		// Both times move back one day; the profile is saved at once.
		rcObjectMgr.playerSettings.lastDailyChallengeCreateTime = rcObjectMgr.playerSettings.lastDailyChallengeCreateTime - TimeSpan.FromDays(1);
		rcObjectMgr.playerSettings.lastDailyChallengeCheckTime = rcObjectMgr.playerSettings.lastDailyChallengeCheckTime - TimeSpan.FromDays(1);

		ProfileManager.Instance().Save();
	}

	public void DebugMenu_Reset_Challenge_Progress()
	{
		rcObjectMgr.playerSettings.ResetChallengeProgress();

		ProfileManager.Instance().Save();
	}
}
