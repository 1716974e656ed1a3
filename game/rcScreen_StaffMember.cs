/*
 * Runs the staff member screen. On entry it reads which staff member to show from the controller's
 * cross data, then builds the matching info object, portrait, labels and progress bar and loads
 * the carousel. Each frame UpdateManual sends clicks to the open popup, or to the hire, sponsor,
 * challenges and training buttons when no popup is open. Buying training goes through a buy popup
 * whose yes callback sets m_justBoughtTraining. A later popup frame turns that into m_doTraining,
 * and the next frame without a popup calls doTraining, which grants XP, charges currency outside
 * the tutorial and starts the level-up animation.
 */
using UnityEngine;
using System.Collections;
using System;

public class rcScreen_StaffMember : rcModeBase
{
	#region Public Members
	public UILabel	 m_HireButtonLabel = null;
	public UILabel 	 m_TrainingButtonTopLabel;
	public UILabel 	 m_TrainingButtonBottomLabel;
	public UILabel  m_DescriptionLabel;
	public UISprite m_sponsorBorder;
	public UISprite m_FlareSprite;
	public UISprite m_TrainingBtnSprite;
	public UILabel  m_LevelUpLabel;
	
	public Transform m_TextureRoot;
	public UIWidget m_TextureReference;
	
	public UILabel m_StaffProgressLabel;
	public rcRTMProgressBar m_StaffProgressBar;

	public rcStaff_CarouselMgr carouselMgr;

	/// <summary>
	/// Objects shown only while this screen is in; AwakeManual and the outgoing transition hide
	/// them, and the incoming transition shows them.
	/// </summary>
	public GameObject[] screenSpecificGOs = null;
	public Camera cam;
	
	/// <summary>
	/// Seconds the training coroutine waits before it animates the progress bar.
	/// </summary>
	public float m_PauseBeforeTrainingAnimation = 1.0f;
	public float m_StaffTrainingAnimationDuration = 0.5f;
	#endregion
	
	#region Private Members
	/// <summary>
	/// Training button sprites: the v2 glow sprite marks the button during the staff tutorial, and
	/// the normal one is used otherwise.
	/// </summary>
	private string m_normalButtonSprite = "button_prompt_green";
	private string m_glowButtonSprite = "button_prompt_green_v2";
	
	private GameObject m_trainingLabelTweenGO;
	
	private rcRTMStaminaBar staminaBar;
	
	private UITexture	m_staffTexture = null;
	
	/// <summary>
	/// Info for the staff member being shown; it is replaced on entry when cross data names a staff
	/// member, and the label, texture and training methods read it.
	/// </summary>
	private StaffMemberInfo	m_staffMember = null;
	
	//Popup Variables
	private bool m_tutorialPopupShown = false;
	/// <summary>
	/// Marks which popup this screen opened, so a TutorialConfirm click is handled by the matching
	/// branch.
	/// </summary>
	private bool m_trainingPopupShown = false;
	
	/// <summary>
	/// Integer form of StaffMemberInfo.StaffMember taken from cross data; setProgressBar reads this
	/// value, not m_staffMember.
	/// </summary>
	private int		m_currentStaffMemberID;
	
	/// <summary>
	/// Two-step training hand-off: the buy popup's yes callback sets m_justBoughtTraining, the
	/// popup branch of UpdateManual dismisses the popup and sets m_doTraining, and the branch
	/// without a popup then calls doTraining, which clears m_doTraining.
	/// </summary>
	private bool	m_justBoughtTraining = false;
	private bool	m_doTraining = false;
	
	/// <summary>
	/// Set while runFlare is moving the flare, so a second runFlare waits instead of overlapping
	/// it.
	/// </summary>
	private bool	m_flareRunning = false;
	
	/// <summary>
	/// Scrolling UV child of the training button, shown to highlight the button during the
	/// tutorial.
	/// </summary>
	private GameObject 	m_glowHighlight;
	#endregion
	
	#region cached strings
	private string localisedButtonOK;
	private string localisedTrainingInstruction;
	private string localisedTrainingTitle;
	private string localisedPopupMessage;
	private string localisedContracts;
	private string localisedFree;
	#endregion
	
	protected override Mode	GetMode() { return Mode.Screen_StaffMember; }
	protected override string	GetLayerName() { return "Layer_Screen_StaffMember"; }
	
	public override void AwakeManual ()
	{
		base.AwakeManual ();
		
		if (screenSpecificGOs != null)
		{
			for (int i = 0; i < screenSpecificGOs.Length; i++)
			{
				screenSpecificGOs[i].SetActive(false);
			}
		}
		
		// Finds the glow through its rcScrollingUVs component and hides it until the tutorial
		// popup's tween ends.
		m_glowHighlight = m_TrainingBtnSprite.gameObject.GetComponentInChildren<rcScrollingUVs>().gameObject;
		m_glowHighlight.SetActive(false);
		
		// Finds the stamina bar by child name; it opens the service popup when the car's repair
		// state is too low to train.
		staminaBar = commonScreenUI.topSection.transform.FindChild("Stamina Display").GetComponent<rcRTMStaminaBar>();
		
		// Activates the carousel, initialises it with the controller and camera, then deactivates
		// it so it stays hidden until the screen transitions in.
		carouselMgr.Activate(false, 0);
		carouselMgr.Initialise(gameController, cam);
		carouselMgr.Deactivate(true);
	}
	
	public override void UpdateManual (float zRealDT, float zDT)
	{
		base.UpdateManual (zRealDT, zDT);
		
		// Input is read only once the screen is fully active; during a transition each frame
		// advances the automatic transition instead.
		if (FullyActive)
		{
			// While a popup is open, only popup clicks are handled, and only after the popup has
			// fully appeared.
			if (commonScreenUI.PopupWindowActive)
			{
				if (commonScreenUI.PopupWindowFullyActive)
				{
					if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						commonScreenUI.DismissPopupWindow();
					}
					if (m_tutorialPopupShown && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						commonScreenUI.DismissPopupWindow();
						StartAutoTrans(rcTutorialController.Instance().CurrentMode, true, 0.5f, false);
					}
					if (m_trainingPopupShown && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						commonScreenUI.DismissPopupWindow();
						doTraining();
					}
					// The training button also works while the tutorial popup is up: in the staff
					// tutorial it closes the popup, destroys the tweened label and trains without
					// spending currency.
					if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MicroGame_Driver))
					{
						if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.StaffExplanation || commonScreenUI.PopupWindowActive == false)
						{
							rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
							commonScreenUI.DismissPopupWindow();
							Destroy (m_trainingLabelTweenGO);
							rcTutorialController.Instance().HasDisplayedStaffTrainingMessage = true;
							rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, 5);
							doTraining();
						}
					}
				
					// Closing the popup here and handing off to m_doTraining lets training run on
					// a later frame, once no popup is active.
					if (m_justBoughtTraining)
					{
						commonScreenUI.DismissPopupWindow();
						m_doTraining = true;
						m_justBoughtTraining = false;
					}	
				}
			}
			else
			{
				DoCommonButtons();
				
				carouselMgr.UpdateManual(zRealDT, zDT);
				
				// Buttons are ignored while the buy-currency screen is showing.
				if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen == false)
				{
					if (m_doTraining)
						doTraining ();
					
					if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Sponsor_Select))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						// Sponsor selection always opens the hire screen for the sponsor,
						// whichever member is shown, while the hire button passes the current
						// member.
						gameController.AddCrossData("StaffMemberID", (int)StaffMemberInfo.StaffMember.Sponsor);
						StartAutoTrans(Mode.Screen_Hire_StaffMember, true, 0.5f, false);
					}
					else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Hire_StaffMember))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						gameController.AddCrossData("StaffMemberID", (int)m_staffMember.StaffID);
						StartAutoTrans(Mode.Screen_Hire_StaffMember, true, 0.5f, false);
					}
					
					else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MicroGame_Driver))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						// When the driver relationship has reached its maximum, an information
						// popup opens instead of a purchase.
						if (rtmGameData.Instance.GetDriverRelationship() >= rtmGameData.Instance.GetDriverMaxRelationship())
						{
							rcRTMTeamMemberPopupData popupData = new rcRTMTeamMemberPopupData(m_staffMember.OriginalPageTitle
								, localisedPopupMessage
								, localisedButtonOK
								, GetStaffTexture()
								, 0);
							commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.TeamMember, popupData, 0);	
						}
						else
						{
							// Soft currency is only checked here; doTraining spends it later.
							int price = rtmGameData.Instance.gameValues.trainingCost;
							
							if (ProfileManager.Instance().purseManager.PlayerSoftCurrency >= price)
							{	
								rcRTMBuyPopupData buyPopup = new rcRTMBuyPopupData(0, price, rcRTMEventHub.PurchaseType.staff, 
									m_staffMember.TrainingLabelType, "LABEL_PURCHASE", 
									Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"),
									"POPUP_TITLE_NEW_TRAINING", 
									Localization.Get("BUTTON_CANCEL"),
									GetStaffTexture());
								
								buyPopup.m_SoftButtonPressed = () =>
								{									
									m_justBoughtTraining = false;
									
									// Training needs the car's repair state to be above 0.05 and
									// takes 0.05 from it; for example, 0.30 drops to 0.25, while
									// 0.05 or less opens the service popup instead.
									if (rtmGameData.Instance.user.currentCar.RepairState > 0.05f)
									{
										rtmGameData.Instance.user.currentCar.ReduceRepairState(0.05f);
										m_justBoughtTraining = true;
										// Maps the screen's staff enum onto the team member type
										// used by the purchase event.
										rtmTeamMember.TeamMemberType type = rtmTeamMember.TeamMemberType.Driver;
										switch(m_staffMember.StaffID)
										{
										case StaffMemberInfo.StaffMember.Driver:
											type = rtmTeamMember.TeamMemberType.Driver;
											break;
										case StaffMemberInfo.StaffMember.Mechanic:
											type = rtmTeamMember.TeamMemberType.Mechanic;
											break;
										case StaffMemberInfo.StaffMember.Sponsor:
											type = rtmTeamMember.TeamMemberType.Sponsor;
											break;
										}

										rcObjectMgr.eventHub.AttemptedToBuyTraining(m_justBoughtTraining, true, type);
										
									}
									else
									{
										// The buy popup is set to close immediately before the
										// stamina bar's service popup is launched.
										commonScreenUI.PopupWindowControl.m_deactivateImmediate = true;
										commonScreenUI.DismissPopupWindow();
										staminaBar.LaunchServicePopup();
									}
								};
								
								buyPopup.m_NoButtonPressed = () =>
								{
									commonScreenUI.DismissPopupWindow();
								};
								
								commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Buy, buyPopup, 0);
							}
							else
							{
								// With too little soft currency, no popup opens here; only the
								// failed-purchase event fires, with the training type.
								rcObjectMgr.eventHub.FailedToBuy(rcRTMEventHub.PurchaseType.training, true, m_staffMember.TrainingLabelType);
							}
						}
					}
					
					else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Common_Challenges))
					{
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
						
						StartAutoTrans(Mode.Screen_Challenges, true, 0.5f, false);
					}
				}
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}
	
	/// <summary>
	/// Maps the screen's staff enum onto the texture manager's enum; Driver is also the fallback.
	/// </summary>
	private rcRTMStaffTextureManager.StaffMember GetStaffTexture()
	{
		rcRTMStaffTextureManager.StaffMember staffMem = rcRTMStaffTextureManager.StaffMember.Driver;
		
		if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Driver)
			staffMem = rcRTMStaffTextureManager.StaffMember.Driver;
		else if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Mechanic)
			staffMem = rcRTMStaffTextureManager.StaffMember.Mechanic;
		else if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Sponsor)
			staffMem = rcRTMStaffTextureManager.StaffMember.Sponsor;
		
		return staffMem;
	}
	
	/// <summary>
	/// Animates a training level-up after the pause, then refreshes the button labels so the price
	/// text is current.
	/// </summary>
	private IEnumerator doTraining_Coroutine()
	{
		//Wait for a moment for the player to come to terms with what is happening, then start progressBar moving
		yield return new WaitForSeconds(m_PauseBeforeTrainingAnimation);

		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_TRAINING_LEVEL_UP");
		
		rtmTeamMember teamMember = null;
		
		if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Driver)
			teamMember = rtmGameData.Instance.user.userTeam.Driver;
		else if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Mechanic)
			teamMember = rtmGameData.Instance.user.userTeam.Mechanic;
		else if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Sponsor)
			teamMember = rtmGameData.Instance.user.userTeam.Sponsor;
		
		if (teamMember != null)
		{
			float level = teamMember.GetActiveLevel();
			float levelPct = teamMember.GetActiveLevelAsPercentage();
			
			// Animates from the fraction within the current level, levelPct minus level; for
			// example, 3.4 and 3 pass 0.4.
			m_StaffProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, levelPct - level, m_StaffTrainingAnimationDuration, 0, 0, true, true);
			
			bool hasReset = false;
			
			float curProgVal = m_StaffProgressBar.m_MainProgressValue;
			
			// Polls the bar each frame. A drop in its value means it wrapped past full, so the
			// level label is updated and the flare runs once, which ends the loop.
			while (m_StaffProgressBar.IsAnimating && !hasReset)
			{
				float oldVal = curProgVal;
				
				curProgVal = m_StaffProgressBar.m_MainProgressValue;
				
				if (curProgVal < oldVal)
				{
					m_StaffProgressLabel.text = teamMember.GetActiveLevel().ToString();
					StartCoroutine(runFlare(0.4f));
					hasReset = true;	
				}
				else
				{
					yield return null;
				}
			}
		}
		
		setButtonLabels();
	}
	
	/// <summary>
	/// Sweeps the flare sprite across the level-up label over zTimeToChange seconds of real time,
	/// after any flare already running finishes.
	/// </summary>
	private IEnumerator runFlare(float zTimeToChange)
	{
		while (m_flareRunning)
		{
			yield return null;
		}
		
		// Converts the label centre to screen space, steps half the label width to each side, then
		// converts back to world space to get the sweep's end points.
		Vector3 leftPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_LevelUpLabel.transform.position);
		leftPos -= new Vector3(m_LevelUpLabel.width / 2, 0.0f, 0.0f);
		
		Vector3 rightPos = leftPos + new Vector3(m_LevelUpLabel.width, 0.0f, 0.0f);
		
		Vector3 newLeftPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);
		
		m_LevelUpLabel.gameObject.SetActive(true);
		
		m_flareRunning = true;
		
		m_FlareSprite.gameObject.SetActive(true);
		
		m_FlareSprite.gameObject.transform.position = newLeftPos;
		
		float factor = 0.0f;
		
		float startTime = Time.realtimeSinceStartup;
		
		while (factor < 1.0f)
		{
			m_FlareSprite.gameObject.transform.position = Vector3.Lerp(newLeftPos, newRightPos, factor);
			
			yield return null;
			
			// Uses real time, so the sweep does not depend on game time scale; with 0.4 seconds,
			// 0.2 seconds elapsed puts the flare halfway.
			factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange;
		}
		
		// The loop exits without placing the flare at a factor of 1 or more, so the end point is
		// set here.
		m_FlareSprite.gameObject.transform.position = newRightPos;
		
		m_FlareSprite.gameObject.SetActive(false);
		
		m_flareRunning = false;
		
		m_LevelUpLabel.gameObject.SetActive(false);
	}
	
	#region Tutorial
	/// <summary>
	/// Opens the training tutorial popup pointing at the training button's parent object, and marks
	/// it so a TutorialConfirm click runs training.
	/// </summary>
	private void displayTutorialTraining()
	{
		rcRTMTutorialPopupData tempPopupData;
		
		string tempText = localisedTrainingInstruction;
		
		rcRTMTutorialPopup.HitEndOfTween	delegateEnd = restoreTrainingBtn;
		
		tempPopupData = new rcRTMTutorialPopupData(string.Empty, tempText, localisedButtonOK, false, rcRTMStaffTextureManager.StaffMember.Mechanic, 1, new GameObject[]{m_TrainingButtonTopLabel.parent.gameObject}, delegateEnd, false, true);
		tempPopupData.invert = true;
		
		tempPopupData.m_TitleText = localisedTrainingTitle;
		
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, tempPopupData, 0);
		
		m_trainingPopupShown = true;
	}
	
	/// <summary>
	/// Called when the popup's tween ends; keeps the tweened object so it can be destroyed when
	/// training starts, shows the glow and prepares the popup to exit.
	/// </summary>
	private void restoreTrainingBtn(GameObject zGo)
	{
		m_trainingLabelTweenGO = zGo;
		m_glowHighlight.SetActive(true);
		commonScreenUI.PopupWindowControl.PrepExit();
	}
	#endregion
	
	/// <summary>
	/// Grants TrainingGamePrize XP to the shown staff member, passes 1 to that member's staff event
	/// target XP, then starts the animation.
	/// </summary>
	private void doTraining()
	{
		if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Driver)
		{
			rtmGameData.Instance.staffEvents.UpdateEventTargetXP("driver", 1f);
			rtmGameData.Instance.user.userTeam.Driver.IncrementActiveXP(rtmGameData.Instance.gameValues.TrainingGamePrize);
		}
		else if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Mechanic)
		{
			rtmGameData.Instance.staffEvents.UpdateEventTargetXP("mechanic", 1f);
			rtmGameData.Instance.user.userTeam.Mechanic.IncrementActiveXP(rtmGameData.Instance.gameValues.TrainingGamePrize);
		}
		else if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Sponsor)
		{
			rtmGameData.Instance.staffEvents.UpdateEventTargetXP("sponsor", 1f);
			rtmGameData.Instance.user.userTeam.Sponsor.IncrementActiveXP(rtmGameData.Instance.gameValues.TrainingGamePrize);
		}
		
		// In the staff tutorial, training is free and completes the tutorial; otherwise
		// trainingCost soft currency is spent, labelled with the staff enum name followed by "
		// Training".
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation))
		{
			rcTutorialController.Instance().UserSeenCurrentTutorial();
			rcTutorialController.Instance().CompleteCurrentTutorial();

			m_glowHighlight.SetActive(false);
			m_TrainingBtnSprite.spriteName = m_normalButtonSprite;
		}
		else
		{
			ProfileManager.Instance().purseManager.SpendSoftCurrency(rtmGameData.Instance.gameValues.trainingCost, m_staffMember.StaffID + " Training", true);
		}

		StartCoroutine(doTraining_Coroutine());

		// Cleared last so that the deferred training runs only once.
		m_doTraining = false;
	}
	
	public override void Transition (int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition (zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		if (zDirection > 0)
		{
			if (zFirstFrame)
			{				
				// Reset on every entry so no training or flare state carries over from an earlier
				// visit.
				m_justBoughtTraining = false;
				m_doTraining = false;
				
				m_flareRunning = false;
				
				m_LevelUpLabel.gameObject.SetActive(false);
				m_FlareSprite.gameObject.SetActive(false);
				
				// The camera renders only the NGUI_spare2 layer.
				cam.cullingMask = 1 << LayerMask.NameToLayer("NGUI_spare2");
				
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation))
				{
					m_TrainingBtnSprite.spriteName = m_glowButtonSprite;	
				}
				else
				{
					m_TrainingBtnSprite.spriteName = m_normalButtonSprite;	
				}
				
				if (screenSpecificGOs != null)
				{
					for (int i = 0; i < screenSpecificGOs.Length; i++)
					{
						screenSpecificGOs[i].SetActive(true);
					}
				}
				
				carouselMgr.Activate(true, 0);
				
				//Find out which staff member we are looking at
				if (gameController.GetCrossData("StaffMemberID") != null)
				{
					m_currentStaffMemberID = (int)gameController.GetCrossData("StaffMemberID");
					
					switch(m_currentStaffMemberID)
					{
					case (int)StaffMemberInfo.StaffMember.Driver:
						m_staffMember = new DriverInfo();
						break;
					case (int)StaffMemberInfo.StaffMember.Mechanic:
						m_staffMember = new MechanicInfo();
						break;
					case (int)StaffMemberInfo.StaffMember.Sponsor:
						m_staffMember = new SponsorInfo();
						break;
					default:
						
						break;
						
					}
					
					// Clears all cross data after the ID has been read.
					gameController.ClearCrossData();
				}
				
				setStaffTexture();
				
				//initialise the popups
				m_tutorialPopupShown = false;
				m_trainingPopupShown = false;
				
				// Must run before the labels, description and page title below, because they read
				// the strings cached here.
				m_staffMember.CacheTranslatedStrings();
				
				setButtonLabels();
				
				setStaffDescriptionLabel();
				
				setProgressBar();
				
				commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);

				commonScreenUI.SetPageTitle(m_staffMember.LocalisedPageTitle);
				
				carouselMgr.LoadStaffMember(m_staffMember);
			}
			
			// The tutorial popup opens only after the transition finishes.
			if (zDone)
			{
				cam.cullingMask = 1 << LayerMask.NameToLayer("NGUI_spare2");
				
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation))
				{
					displayTutorialTraining();
				}
			}
		}
		else
		{
			if (zFirstFrame)
			{
				if (screenSpecificGOs != null)
				{
					for (int i = 0; i < screenSpecificGOs.Length; i++)
					{
						screenSpecificGOs[i].SetActive(false);
					}
				}
				
				carouselMgr.Deactivate(false);
			}
			
			if (zDone)
			{
				// Hides the texture before its image is released.
				m_staffTexture.alpha = 0;
				releaseStaffTextures();
			}
		}
	}
	
	/// <summary>
	/// The price text reads as free during the staff tutorial, matching doTraining, which spends
	/// nothing there, and shows the training cost otherwise.
	/// </summary>
	private void setButtonLabels()
	{
		//Get the training points
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation))
		{
			m_TrainingButtonTopLabel.text = m_staffMember.LocalisedTrainingLabel;
			m_TrainingButtonBottomLabel.text = localisedFree;
		}
		else
		{
			int tempPrice = rtmGameData.Instance.gameValues.trainingCost;
			
			m_TrainingButtonTopLabel.text = m_staffMember.LocalisedTrainingLabel;
			m_TrainingButtonBottomLabel.text = tempPrice.ToString();
		}
		if (m_HireButtonLabel!= null)
		{
			m_HireButtonLabel.text  = localisedContracts;
		}
	}
	
	private void setProgressBar()
	{
		
		rtmStaffMember currentMember = null;
		float level = 0;
		float levelPct = 0;
		
		// Any ID other than Driver or Mechanic falls back to the sponsor's level.
		if (m_currentStaffMemberID == (int)StaffMemberInfo.StaffMember.Driver) currentMember = rtmGameData.Instance.user.userTeam.Driver;
		if (m_currentStaffMemberID == (int)StaffMemberInfo.StaffMember.Mechanic) currentMember = rtmGameData.Instance.user.userTeam.Mechanic;
		
		if (currentMember == null)
		{
			level = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevel();
			levelPct = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevelAsPercentage();
		}
		else
		{
			level = currentMember.GetActiveLevel();
			levelPct = currentMember.GetActiveLevelAsPercentage();
		}
		
		m_StaffProgressLabel.text = level.ToString();
		// The bar shows only the fraction within the current level; for example, 2.75 and 2 give
		// 0.75.
		m_StaffProgressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, levelPct - level, 0);
	}
	
	private void setStaffDescriptionLabel()
	{
		m_DescriptionLabel.text = m_staffMember.GetDescriptionText();
	}
	
	/// <summary>
	/// Replaces any previous texture object with a new UITexture under m_TextureRoot, copying its
	/// layout from the sponsor border or from the reference widget.
	/// </summary>
	private void createStaffTexture()
	{
		//create texture in attachment point
		if(m_staffTexture != null) Destroy(m_staffTexture.gameObject);
		
		GameObject tempGO = new GameObject();
		tempGO.name = "AvatarTexture";
		
		if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Sponsor)
		{
			m_sponsorBorder.gameObject.SetActive(true);
			
			m_staffTexture = tempGO.AddComponent<UITexture>();
			m_staffTexture.pivot = m_sponsorBorder.pivot;
			m_staffTexture.transform.parent = m_TextureRoot;
			m_staffTexture.transform.localPosition = m_sponsorBorder.transform.localPosition;
			m_staffTexture.transform.localScale = m_sponsorBorder.transform.localScale;
			
			// The sponsor image is 3 units smaller than its border and ends one depth below it.
			m_staffTexture.width = m_sponsorBorder.width - 3;
			m_staffTexture.height = m_sponsorBorder.height - 3;
			
			m_staffTexture.depth = m_sponsorBorder.depth;
			m_staffTexture.GetComponent<UIWidget>().depth = m_sponsorBorder.GetComponent<UIWidget>().depth - 1;
		}
		else
		{
			m_sponsorBorder.gameObject.SetActive(false);
			
			m_staffTexture = tempGO.AddComponent<UITexture>();
			m_staffTexture.pivot = m_TextureReference.pivot;
			m_staffTexture.transform.parent = m_TextureRoot;
			m_staffTexture.transform.localPosition = m_TextureReference.transform.localPosition;
			m_staffTexture.transform.localScale = m_TextureReference.transform.localScale;
			
			m_staffTexture.width = m_TextureReference.width;
			m_staffTexture.height = m_TextureReference.height;
			
			m_staffTexture.depth = m_TextureReference.depth;
			m_staffTexture.GetComponent<UIWidget>().depth = m_TextureReference.GetComponent<UIWidget>().depth;
		}
	}
	
	private void setStaffTexture()
	{
		createStaffTexture();
		
		m_staffMember.SetTexture(ref m_staffTexture);
		
		// Only sponsor portraits get the rounded-bottom material.
		if (m_staffMember.StaffID == StaffMemberInfo.StaffMember.Sponsor)
		{
			rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(m_staffTexture
				, 0.08f, 0.08f, 0.08f
				, 0.0f, 0.0f, 1.0f, -0.08f);
		}
	}
	
	private void releaseStaffTextures()
	{
		m_staffMember.ReleaseTexture(ref m_staffTexture);
	}
	
	//Localisation
	protected override void	cacheTranslatedStrings()
	{
		// Strings for this screen only; the staff-specific strings are cached by m_staffMember
		// during Transition.
		base.cacheTranslatedStrings();
		
		localisedButtonOK = Localization.Get("BUTTON_OK");
		localisedTrainingInstruction = Localization.Get("TRAINING_INSTRUCTION_GAME");
		localisedTrainingTitle = Localization.Get("POPUP_TITLE_NEW_TRAINING");
		localisedPopupMessage = Localization.Get("LABEL_POPUP_RELATIONSHIP_FULL");
		localisedContracts = Localization.Get("STAFF_CHANGE_BUTTON");
		localisedFree = Localization.Get("STAFF_FREE");
	}
}
