/*
 * Drives the staff headquarters screen, which shows portraits and level bars for the team's
 * driver, mechanic and sponsor and runs the tutorial steps tied to them. On entry, Transition
 * picks a blank or real driver portrait, fills the slots through SetScreen and resets the popup
 * timer and flag. Each frame UpdateManual waits out a short delay and opens the matching tutorial
 * popup once. After that popup is confirmed, it calls doTutorialHighlight to dim the frames and
 * light one slot. On exit the frames are restored and each portrait texture is released the same
 * way it was obtained.
 */
using UnityEngine;

public class rcScreen_HQ : rcModeBase
{
	public UITexture driverTexture;
	public UISprite driverFrameTop;
	public UISprite driverFrameBottom;
	public rcRTMProgressBar driverProgBar;
	public UILabel driverProgLabel;
	public Renderer driverHighlight;

	public UITexture mechanicTexture;
	public UISprite mechanicFrameTop;
	public UISprite mechanicFrameBottom;
	public rcRTMProgressBar mechanicProgBar;
	public UILabel mechanicProgLabel;
	
	public UITexture sponsorTexture;
	public UISprite sponsorFrame;
	public rcRTMProgressBar sponsorProgBar;
	public UILabel sponsorProgLabel;
	public Renderer sponsorHighlight;

	public float hRadius = 0.12f;
	public float vRadius = 0.12f;

	public Vector4 roundedRect = new Vector4(0.25f, 0f, 0.9f, 0.9f);

	// Internal booleans
	private float tutorialPopupTimer = 0f;
	/// <summary>
	/// Delay before a tutorial popup opens, in the units of the zDT that UpdateManual adds to
	/// tutorialPopupTimer; with 0.5 the popup opens on the first frame after the sum passes 0.5.
	/// </summary>
	public float tutorialPopupTime = 0.5f;
	/// <summary>
	/// Set once a tutorial popup has opened so it is not opened again. Transition resets it on each
	/// entry and reads it on exit to decide whether the greyed frames need restoring.
	/// </summary>
	private bool tutorialPopupShown = false;
	
	/// <summary>
	/// Chosen on entry and read again on exit, so the driver portrait is released the way it was
	/// loaded: unloaded as a resource if blank, handed back to the texture manager if not.
	/// </summary>
	private bool m_useBlankDriver = false;
	/// <summary>
	/// Raised when the tutorial popup is confirmed and consumed on the next frame with no popup, so
	/// doTutorialHighlight runs once per confirmation.
	/// </summary>
	private bool m_canShowTutorialhighlight = false;

	private string localisedButtonOK;
	private string localisedPageTitle;
	private string localisedTutorialMessage;
	/// <summary>
	/// Kept as raw keys, not passed through Localization.Get like the strings around them; the
	/// popup data takes them as its first argument.
	/// </summary>
	string m_originalTraining;
	private string m_localisedPopupMessageDriver;
	private string m_originalDriver;

	protected override rcModeBase.Mode GetMode()
	{
		return rcModeBase.Mode.Screen_HQ;
	}

	protected override string GetLayerName()
	{
		return "Layer_Screen_HQ";
	}

	public override void AwakeManual()
	{
		base.AwakeManual();
	}
	
	/// <summary>
	/// While the screen is not fully active this only advances the transition with real time. Once
	/// fully active it re-enables the main button input that Transition switched off on entry, then
	/// handles either the open popup or the tutorial popups and common buttons.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		
		if (FullyActive)
		{
			rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(true);

			if (commonScreenUI.PopupWindowActive)
			{
				// A confirm click is only acted on once the popup has finished opening.
				if (commonScreenUI.PopupWindowFullyActive && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
				{
					// This should only occur during the first time the popup is displayed on screen to explain the RTM staff.
					commonScreenUI.DismissPopupWindow();
					m_canShowTutorialhighlight = true;
				}
			}
			else
			{
				// Runs here rather than at the confirm click, so the highlight appears only once
				// no popup is on screen.
				if (m_canShowTutorialhighlight)
				{
					doTutorialHighlight();
					m_canShowTutorialhighlight = false;
				}

				// The popup opens after the delay, at most once per visit, and only if the user
				// has not already seen this tutorial; the timer advances with zDT, not zRealDT.
				if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.StaffExplanation
					&& !tutorialPopupShown
					&& !rcTutorialController.Instance().HasUserSeenCurrentTutorial())
				{
					if (tutorialPopupTimer > tutorialPopupTime)
					{
						rcRTMTutorialPopupData rtmTutorialData = new rcRTMTutorialPopupData(m_originalTraining, localisedTutorialMessage, localisedButtonOK, true,
						                                                                    rcRTMStaffTextureManager.StaffMember.Mechanic, 1, null, null, true,
						                                                                    true);
						commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, rtmTutorialData, 0);
						tutorialPopupShown = true;
					}
					else
					{
						tutorialPopupTimer += zDT;
					}
				}
				else if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.HireDriver) && !tutorialPopupShown
				         && !rcTutorialController.Instance().HasUserSeenCurrentTutorial())
				{
					if (tutorialPopupTimer > tutorialPopupTime)
					{
						// Same as the staff popup but with the driver title key and message, and
						// with invert set on the popup data.
						rcRTMTutorialPopupData rtmTutorialData = new rcRTMTutorialPopupData(m_originalDriver, m_localisedPopupMessageDriver, localisedButtonOK, true,
						                                                                    rcRTMStaffTextureManager.StaffMember.Mechanic, 1, null, null, true,
						                                                                    true);
						rtmTutorialData.invert = true;
						commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, rtmTutorialData, 0);
						tutorialPopupShown = true;
					}
					else
					{
						tutorialPopupTimer += zDT;
					}
				}

				DoCommonButtons();
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}

	private void completeStaffPopupConfirmDelegate()
	{
		commonScreenUI.DismissPopupWindow();
	}
	
	/// <summary>
	/// Transition calls this on entry after setting m_useBlankDriver, which decides whether the
	/// driver slot gets the blank portrait or the team driver's.
	/// </summary>
	private void SetScreen()
	{
		rcRTMStaffTextureManager rtmStaffTexMan = rcRTMStaffTextureManager.Instance;
		
		Vector2 textureOffset = Vector2.zero;

		// Driver
		rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(driverTexture, 0.06f, 0.265f, 0f, (textureOffset.x + 0.1f), (textureOffset.y + 0.15f), 0.85f, -0.15f);
		if (m_useBlankDriver)
		{
			// The blank portrait comes from Resources, not the texture manager, which is why the
			// exit path unloads it with Resources.UnloadAsset instead of ReleaseTextures.
			driverTexture.mainTexture = Resources.Load<Texture>("StaffTextures/Racers/Racer_Blank");
		}
		else
		{
			driverTexture.mainTexture = rtmStaffTexMan.AcquireTextures(rtmGameData.Instance.user.userTeam.Driver.ID, rcRTMStaffTextureManager.StaffMember.Driver)[1];
		}

		rcRTMStaffTexture_Utility.Instance.SetUITextureForHeight(driverTexture, 0, false);

		int level = rtmGameData.Instance.user.userTeam.Driver.GetActiveLevel();
		float levelPercentage = rtmGameData.Instance.user.userTeam.Driver.GetActiveLevelAsPercentage();
		driverProgLabel.text = level.ToString();
		// The bar gets the level value minus the whole level: a level of 3 with a value of 3.45
		// gives 0.45.
		driverProgBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, (levelPercentage - level), 0f);

		// Mechanic
		mechanicTexture.mainTexture = rtmStaffTexMan.AcquireTextures(rtmGameData.Instance.user.userTeam.Mechanic.ID, rcRTMStaffTextureManager.StaffMember.Mechanic)[1];
		rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(mechanicTexture, 0.06f, 0.265f, 0f, 0.1f, 0.15f, 0.85f, -0.15f);
		rcRTMStaffTexture_Utility.Instance.SetUITextureForHeight(mechanicTexture, 0, false);

		level = rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevel();
		levelPercentage = rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevelAsPercentage();
		mechanicProgLabel.text = level.ToString();
		mechanicProgBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, (levelPercentage - level), 0f);

		// Sponsor
		sponsorTexture.mainTexture = rtmStaffTexMan.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor, rcRTMStaffTextureManager.StaffExpression.Neutral);
		// The sponsor uses its own material values and, unlike the other two slots, is not passed
		// through SetUITextureForHeight.
		rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(sponsorTexture, 0.05f, 0.195f, 0.195f, -0.3f, -0.4f, 1.6f, 0.24f);

		level = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevel();
		levelPercentage = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevelAsPercentage();
		sponsorProgLabel.text = level.ToString();
		sponsorProgBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, (levelPercentage - level), 0f);

		turnOffTutorialHighlight();
	}

	private void disableMainButtons()
	{
		commonScreenUI.mainButtonGrid.DisableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}

	/// <summary>
	/// Acts only on the staff-explanation and hire-driver steps. It disables the main buttons,
	/// resets the back stack, lights the sponsor or driver slot and greys every frame to half
	/// brightness. Any other step just hides the highlights.
	/// </summary>
	private void doTutorialHighlight()
	{
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation) ||
		    rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.HireDriver))
		{
			disableMainButtons();
			ResetBackStack();

			if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation))
			{
				sponsorHighlight.gameObject.SetActive(true);
				driverHighlight.gameObject.SetActive(false);
			}
			else
			{
				driverHighlight.gameObject.SetActive(true);
				sponsorHighlight.gameObject.SetActive(false);
			}

			Color offTemp = new Color(0.5f, 0.5f, 0.5f, 1f);
			driverFrameTop.color = offTemp;
			driverFrameBottom.color = offTemp;
			mechanicFrameTop.color = offTemp;
			mechanicFrameBottom.color = offTemp;
			sponsorFrame.color = offTemp;

			rcTutorialController.Instance().RemoveCurrentHighlight(true);
		}
		else
		{
			turnOffTutorialHighlight();
		}
	}

	private void turnOffTutorialHighlight()
	{
		sponsorHighlight.gameObject.SetActive(false);
		driverHighlight.gameObject.SetActive(false);
	}

	/// <summary>
	/// A positive zDirection means the screen is being entered and any other value means it is
	/// being left. Setup runs on the first frame, and textures are released when zDone is set on
	/// the way out.
	/// </summary>
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.HireDriver))
				{
					disableMainButtons();
					rcTutorialController.Instance().RemoveCurrentHighlight(true);
				}

                // Button input stays off until UpdateManual finds the screen fully active.
                rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(false);
				// Must be set before SetScreen, which reads it to pick the portrait, and kept
				// until exit, which reads it to release that portrait.
				m_useBlankDriver = rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.HireDriver);

				SetScreen();
				m_canShowTutorialhighlight = false;
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.StaffExplanation)
				    || rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.HireDriver))
				{
					rcTutorialController.Instance().RemoveCurrentHighlight(true);
				}

				commonScreenUI.SetPageTitle(localisedPageTitle);
                commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
				tutorialPopupTimer = 0f;
				tutorialPopupShown = false;
                commonScreenUI.mainButtonGrid.SelectButton(3);
			}

			if (zDone)
			{
			}
		}
		else
		{
			// Frames are only greyed after a tutorial popup, so they are restored to white only in
			// that case.
			if (zFirstFrame && tutorialPopupShown)
			{
				driverFrameTop.color = Color.white;
				driverFrameBottom.color = Color.white;
				mechanicFrameTop.color = Color.white;
				mechanicFrameBottom.color = Color.white;
				sponsorFrame.color = Color.white;
				turnOffTutorialHighlight();
			}

			if (zDone)
			{
				mechanicTexture.mainTexture = null;
				sponsorTexture.mainTexture = null;
				rcRTMStaffTextureManager.Instance.ReleaseTextures(rtmGameData.Instance.user.userTeam.Mechanic.ID, rcRTMStaffTextureManager.StaffMember.Mechanic);
				rcRTMStaffTextureManager.Instance.ReleaseTextures(rtmGameData.Instance.user.userTeam.Sponsor.ID, rcRTMStaffTextureManager.StaffMember.Sponsor);
				if (m_useBlankDriver)
				{
					Resources.UnloadAsset(driverTexture.mainTexture);
					driverTexture.mainTexture = null;
				}
				else
				{
					driverTexture.mainTexture = null;
					rcRTMStaffTextureManager.Instance.ReleaseTextures(rtmGameData.Instance.user.userTeam.Driver.ID, rcRTMStaffTextureManager.StaffMember.Driver);
				}
			}
		}
	}

	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();

		localisedButtonOK = Localization.Get("BUTTON_OK");
		localisedPageTitle = Localization.Get("TITLE_STAFF");
		localisedTutorialMessage = Localization.Get("TUT_MESSAGE_STAFF");
		m_originalTraining = "TITLE_STAFF_RATING";
		m_localisedPopupMessageDriver = Localization.Get("STAFF_DRIVER_DESC");
		m_originalDriver = "STATS_DRIVER";
	}
}
