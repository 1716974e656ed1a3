/*
 * Runs a menu screen that lists facilities as toggle buttons in a scroll view, shows the selected
 * facility's title, description, preview texture and price, and buys it with soft or premium
 * currency through a confirmation popup. On entry, Transition rebuilds the buttons with initialise
 * and creates a rcFacilityBuildingManager over the Buildings transform; on exit it snaps the
 * panels off screen and unloads the textures it loaded. Each frame UpdateManual reads clicks and
 * polls the toggles through updateCurrentSelectedButton, which feeds updateDisplay. Choosing back
 * or another menu starts doExitOnWipeEnd, which leaves only after the screen wiper finishes.
 * During the FacilitiesExplanation tutorial the screen shows a two-page popup, highlights the
 * transporter button and completes the tutorial once the transporter is bought.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcScreen_Facilities : rcModeBase
{
	public UILabel m_SelectedFacilityTitle;
	public UILabel m_SelectedFacilityDescription;
	public UITexture m_SelectedFacilityPreviewTex;
	public UISprite m_SelectedFacilityBackground;
	
	/// <summary>
	/// Maps each button to the facility type assigned to it in initialise; updateDisplay and the
	/// buy handlers find the selected facility through it. A key that already exists is never
	/// overwritten, so a button keeps the type it was first given.
	/// </summary>
	private Dictionary<rtmNGUIScrollViewButton, rcFacility.FacilityType> m_facilityDictionary = new Dictionary<rtmNGUIScrollViewButton, rcFacility.FacilityType>();
	
	public GameObject m_PurchaseBtnSoft;
	public GameObject m_PurchaseBtnPremium;
	public UILabel m_PurchaseBtnLblSoft;
	public UILabel m_PurchaseBtnLblPremium;
	
	public UIScrollView scrollView;
	
	public GameObject scrollViewGrid;
	
	public rcScreenWiper m_ScreenWiper;
	
	public GameObject m_ScrollViewContainer;
	public GameObject m_DescriptionArea;
	
	public GameObject m_TransporterBtnHighlight;
	public GameObject m_PopupHighlight;
	
	/// <summary>
	/// Home x positions of the two panels, recorded once on the first completed entry transition
	/// before the panels are pushed off screen; wipe-on animations slide the panels back to these
	/// values.
	/// </summary>
	private float m_ScrollViewContainerInitialPos;
	private float m_DescriptionAreaInitialPos;

	
	/// <summary>
	/// Menu mode to leave for after the exit wipe; NONE means stay. doCommonButtons sets it and
	/// each entry transition resets it.
	/// </summary>
	private rcModeBase.Mode m_nextMode = rcModeBase.Mode.NONE;
	
	public const float m_TimeToWaitBeforeWipeOn = 1.5f;
	
	/// <summary>
	/// Button whose toggle was on at the last poll. It is null until something is selected, and
	/// e_removeScrollViewSelection clears it when called with reset.
	/// </summary>
	private rtmNGUIScrollViewButton m_activeFacilityButton;
	private rcFacility m_selectedFacility;
	
	private rcFacilityBuildingManager m_facilityBuildingManager;
	
	public UITexture m_FacilitiesBackdrop;
	private rtmNGUIScrollViewButton[] m_FacilityButtons;
	private UIScrollBar m_ScrollBar;
	
	/// <summary>
	/// Tutorial popup stages: the first flag is set once page one is shown, the second once its
	/// text has switched to page two, and the next confirm then dismisses the popup.
	/// </summary>
	private bool m_shownPopup = false;
	private bool m_shownPopup2 = false;
	/// <summary>
	/// Set when the exit coroutine starts so it starts only once; from then on UpdateManual stops
	/// reading clicks.
	/// </summary>
	private bool m_doneExitWipe = false;
	private bool m_backPressed = false;
	
	/// <summary>
	/// Width-to-height ratios of the SD and HD backdrop textures, applied together with the
	/// matching texture in Transition.
	/// </summary>
	private const float c_sdBackdropAspectRatio = 1.78f;
	private const float c_hdBackdropAspectRatio = 2.072f;
	
	/// <summary>
	/// False until the first completed entry transition has recorded the panels' home positions; it
	/// is never reset in this class.
	/// </summary>
	private bool m_screenPosSetUp = false;
	private bool m_descAreaOnScreen = false;
	
	/// <summary>
	/// Index (FacilityID - 1) of the preview texture currently loaded, or -1 when none is loaded;
	/// it decides whether a texture must be unloaded.
	/// </summary>
	private int m_currentSelectedTexPreview;
	
	/// <summary>
	/// Raised when a different button becomes selected; updateDisplay loads a preview texture only
	/// while it is set.
	/// </summary>
	private bool m_loadFacilityTex = false;
	
	private Transform m_facilitiesRoot;
	
	private string m_localisedTutorialMessage;
	private string m_localisedTutorialMessage2;
	private string m_localisedButtonOK;
	private string m_localisedPageTitle;
	private string m_localisedFree;
	/// <summary>
	/// Holds the localisation key, not translated text; the tutorial popup receives it as its
	/// title.
	/// </summary>
	private string m_originalPageTitle;
	
	protected override Mode GetMode()
	{
		return Mode.Screen_Facilities;
	}
	
	protected override string GetLayerName()
	{
		return "Layer_Screen_Facilities";
	}

	public override void AwakeManual()
	{
		base.AwakeManual();
		// Frees assets that nothing references any longer before this screen sets up.
		Resources.UnloadUnusedAssets();

		hasCheckerBackground = false;

		// Parent of the building objects; each entry transition passes it to a new
		// rcFacilityBuildingManager.
		m_facilitiesRoot = thisUI.uiRoot.Find("Anchor/FacilitiesPanel/Anchor BottomRight/Offset/Buildings");
	}
	
	/// <summary>
	/// In NGUI, toggles that share a nonzero group act as radio buttons, so group 2 keeps at most
	/// one facility selected; group 0 ungroups them.
	/// </summary>
	private void addScrollViewSelection()
	{
		for (int i = 0; i < m_FacilityButtons.Length; i++)
		{
			m_FacilityButtons[i].selectionToggle.group = 2;
		}
	}
	
	private void removeScrollViewSelection(bool reset)
	{
		for (int i = 0; i < m_FacilityButtons.Length; i++)
		{
			m_FacilityButtons[i].selectionToggle.group = 0;
		}
		StartCoroutine(e_removeScrollViewSelection(reset));
	}
	
	/// <summary>
	/// Waits until every wiper animation has ended. With reset it then turns every toggle off and
	/// clears the selected facility and button; without reset, only the caller's ungrouping
	/// applies.
	/// </summary>
	private IEnumerator e_removeScrollViewSelection(bool reset)
	{
		while (m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		if (reset)
		{
			for (int i = 0; i < m_FacilityButtons.Length; i++)
			{
				m_FacilityButtons[i].selectionToggle.value = false;
			}
			m_selectedFacility = null;
			m_activeFacilityButton = null;
		}
	}
	
	/// <summary>
	/// Turns every toggle off. m_activeFacilityButton keeps its last value, so updateDisplay still
	/// shows that facility.
	/// </summary>
	private void deselectAllButtons()
	{
		for (int i = 0; i < m_FacilityButtons.Length; i++)
		{
			m_FacilityButtons[i].selectionToggle.value = false;
		}
	}

	public override void StartManual()
	{
		base.StartManual();
		
		// The wiper is initialised only when the UI root carries a UIRoot component.
		UIRoot uiRootScript = thisUI.uiRoot.GetComponent<UIRoot>();
		if (uiRootScript != null)
		{
			m_ScreenWiper.Initialise(commonScreenUI.uiCamera.GetComponent<Camera>(), uiRootScript);
		}

		initialise();
	}

	private void initialise()
	{
		// Passing true also collects buttons on inactive children.
		m_FacilityButtons = scrollViewGrid.GetComponentsInChildren<rtmNGUIScrollViewButton>(true);
		m_ScrollBar = m_ScrollViewContainer.GetComponentInChildren<UIScrollBar>();
		Dictionary<rcFacility.FacilityType, rcFacility> facDict = rtmGameData.Instance.facilities.FacilityDictionary;

		List<rcFacility> facList = new List<rcFacility>();
		// Assumes facility types are numbered 1 to N, where N is the button count; a missing type
		// throws KeyNotFoundException. The list is then sorted by DisplayOrder, so positions
		// follow DisplayOrder, not type number. For example, with types 1, 2, 3 whose DisplayOrder
		// values are 2, 3, 1, button 0 shows type 3.
		for (int i = 0; i < m_FacilityButtons.Length; i++)
		{
			facList.Add(facDict[(rcFacility.FacilityType)(i + 1)]);
		}
		
		facList.Sort(delegate(rcFacility fac1, rcFacility fac2)
		{
			return fac1.DisplayOrder.CompareTo(fac2.DisplayOrder);
		});
		
		for (int i = 0; i < m_FacilityButtons.Length; i++)
		{
			m_FacilityButtons[i].buttonID = (int)facList[i].FacilityID;
			m_FacilityButtons[i].buttonLabel.text = Localization.Get(facList[i].TitleID);
			m_FacilityButtons[i].customShader.m_AtlasKey = facList[i].SpriteID;
			m_FacilityButtons[i].customShader.m_MaintainOriginalDimensions = true;
			m_FacilityButtons[i].customShader.Initialise();

			m_FacilityButtons[i].deliveryTimeLabel.text = string.Empty;
			m_FacilityButtons[i].newLabel.text = string.Empty;
			m_FacilityButtons[i].specLabel.text = string.Empty;
			if (rtmGameData.Instance.IsFacilityUnlocked(facList[i].FacilityID))
			{
				m_FacilityButtons[i].tickSprite.gameObject.SetActive(true);
				m_FacilityButtons[i].priceLeftLabel.text = string.Empty;
				m_FacilityButtons[i].SetCurrencySpriteActive(false);
			}
			else
			{
				m_FacilityButtons[i].SetCurrencySpriteActive(true);
				m_FacilityButtons[i].tickSprite.gameObject.SetActive(false);
				// The price label shows the soft cost if it is nonzero, else the premium cost,
				// else the localised free text. For example, soft 0 and premium 50 shows "50".
				if (facList[i].SoftCurrencyCost != 0)
				{
					m_FacilityButtons[i].priceLeftLabel.text = facList[i].SoftCurrencyCost.ToString();
				}
				else if (facList[i].PremiumCurrencyCost != 0)
				{
					m_FacilityButtons[i].priceLeftLabel.text = facList[i].PremiumCurrencyCost.ToString();
				}
				else
				{
					m_FacilityButtons[i].priceLeftLabel.text = m_localisedFree;
				}
			}
			
			if (!m_facilityDictionary.ContainsKey(m_FacilityButtons[i]))
			{
				m_facilityDictionary.Add(m_FacilityButtons[i], facList[i].FacilityID);
			}
			
			// Every toggle starts off, so the following poll finds no selection; updateDisplay
			// changes nothing unless m_activeFacilityButton is still set from before.
			m_FacilityButtons[i].selectionToggle.value = false;
		}
		
		updateCurrentSelectedButton();
		updateDisplay();
		
		// Both purchase buttons start hidden; updateDisplay shows one once a facility is active.
		m_PurchaseBtnSoft.gameObject.SetActive(false);
		m_PurchaseBtnPremium.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Checks clicks in a fixed priority order, and only the first match runs each frame. Back is
	/// ignored while the buy-currency overlay is on screen. Pressing Facilities here only closes
	/// that overlay. The other branches just record a destination, and UpdateManual starts the
	/// exit.
	/// </summary>
	private void doCommonButtons()
	{
		if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Back))
		{
			if (!commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
			{
				m_backPressed = true;
			}
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.GoRace) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.GoRace))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			m_nextMode = Mode.Screen_GoRace;
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCars) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.BuyCars))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			m_nextMode = Mode.Screen_BuyCars;
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Facilities))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
			{
				commonScreenUI.BuyCurrency.RemoveBuyCurrency();
			}
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.HomeGarage) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HomeGarage))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			m_nextMode = Mode.Screen_HomeGarage;
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			m_nextMode = Mode.Screen_Upgrades;
		}
		else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.HQ) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HQ))
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
			m_nextMode = Mode.Screen_HQ;
		}
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		
		// Until the screen is fully active, only the automatic transition advances.
		if (FullyActive)
		{
			rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(true);
			// While a popup is open, only the tutorial confirm is handled: the first confirm swaps
			// in the second message, and the second confirm highlights the transporter button and
			// dismisses the popup.
			if (commonScreenUI.PopupWindowActive)
			{
				if (commonScreenUI.PopupWindowFullyActive && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
				{
					if (m_shownPopup2)
					{
						m_TransporterBtnHighlight.SetActive(true);
						commonScreenUI.DismissPopupWindow();
					}
					else if (m_shownPopup)
					{
						(commonScreenUI.PopupWindowControl as rcRTMTutorialPopup).ChangeMainText(m_localisedTutorialMessage2);
						m_shownPopup2 = true;
					}
				}
			}
			else if (!m_doneExitWipe)
			{
				doCommonButtons();
				
				if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCreditsSoft))
				{
					// A soft purchase of the transporter skips the confirmation popup and buys at
					// once.
					if (m_selectedFacility.FacilityID == rcFacility.FacilityType.FAC_TRANSPORTER)
					{
						purchaseSelectedFacilityFromPopupSoft();
					}
					else
					{
						// Reloads the facility from the active button so the popup's price and
						// title match what is highlighted. The constructor gets -1 where the
						// premium price is passed in the premium branch.
						m_selectedFacility = rtmGameData.Instance.facilities.FacilityDictionary[m_facilityDictionary[m_activeFacilityButton]];
						rcRTMBuyPopupData buyPopupData = new rcRTMBuyPopupData(
							-1, m_selectedFacility.SoftCurrencyCost, rcRTMEventHub.PurchaseType.facility,
							m_selectedFacility.TitleID, "LABEL_PURCHASE", Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"),
							m_selectedFacility.TitleID,
							string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);
						buyPopupData.m_UpgradeTex = Resources.Load<Texture>("FacilityTextures/" + m_selectedFacility.SpriteID + "_scaled");
						buyPopupData.m_SoftButtonPressed = purchaseSelectedFacilityFromPopupSoft;
	                	buyPopupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
						buyPopupData.unloadTextureOnDismiss = false;
						BaseUI.QueuedPopup q = new BaseUI.QueuedPopup(
							BaseUI.ePopupWindowType.Buy, buyPopupData);
						commonScreenUI.ActivatePopupWindow(q);
					}
				}
				if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCreditsPremium))
				{
					m_selectedFacility = rtmGameData.Instance.facilities.FacilityDictionary[m_facilityDictionary[m_activeFacilityButton]];
					rcRTMBuyPopupData buyPopupData = new rcRTMBuyPopupData(
							m_selectedFacility.PremiumCurrencyCost, -1, rcRTMEventHub.PurchaseType.facility,
							m_selectedFacility.TitleID, "LABEL_PURCHASE", Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"),
							m_selectedFacility.TitleID,
							string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);
					buyPopupData.m_UpgradeTex = Resources.Load<Texture>("FacilityTextures/" + m_selectedFacility.SpriteID + "_scaled");
					buyPopupData.m_PremiumButtonPressed = purchaseSelectedFacilityFromPopupPremium;
                	buyPopupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
					buyPopupData.unloadTextureOnDismiss = false;
					BaseUI.QueuedPopup q = new BaseUI.QueuedPopup(
						BaseUI.ePopupWindowType.Buy, buyPopupData);
					commonScreenUI.ActivatePopupWindow(q);
				}
				
				// Starts a pending track replacement before advancing the building wipes for this
				// frame.
				if (m_facilityBuildingManager.IsNewTrackWaiting)
				{
					m_facilityBuildingManager.StartTrackReplacement();
				}
				
				m_facilityBuildingManager.UpdateWipes();
				
				if (!m_doneExitWipe)
				{
					// The exit begins only after a frame that recorded back or a destination; once
					// the flag is set, later frames take the else branch, which keeps Facilities
					// selected in the bottom bar.
					if (m_backPressed || m_nextMode != Mode.NONE)
					{
						StartCoroutine(doExitOnWipeEnd());
						m_doneExitWipe = true;
					}
				}
				// Shows the first tutorial page once per entry, because m_shownPopup is reset on
				// every entry transition.
				if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.FacilitiesExplanation
					&& !m_shownPopup)
				{
					rcRTMTutorialPopupData tutPopup = new rcRTMTutorialPopupData(
						m_originalPageTitle, 
						m_localisedTutorialMessage, m_localisedButtonOK, true, rcRTMStaffTextureManager.StaffMember.Mechanic,
						1, null, null, true, true);
					tutPopup.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
					commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, tutPopup);
					m_shownPopup = true;
				}

				// Selection is polled every frame because NGUI flips the toggles on input and no
				// callback is attached here.
				updateCurrentSelectedButton();
			}
			else
			{
				commonScreenUI.mainButtonGrid.SelectButton((int)rcRTMMainButtonGrid.MainMenuBarButtons.Facilities);
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}
	
	/// <summary>
	/// During the facilities tutorial, every bottom-bar button is disabled and Facilities is kept
	/// selected.
	/// </summary>
	private void disableMainButtons()
	{
		int[] disabledButtons = new int[]{(int)rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars,
											(int)rcRTMMainButtonGrid.MainMenuBarButtons.HomeGarage,
											(int)rcRTMMainButtonGrid.MainMenuBarButtons.GoRace,
											(int)rcRTMMainButtonGrid.MainMenuBarButtons.Upgrades,
											(int)rcRTMMainButtonGrid.MainMenuBarButtons.Staff,
											(int)rcRTMMainButtonGrid.MainMenuBarButtons.Facilities};
		commonScreenUI.mainButtonGrid.SetButtonsEnabled(false, disabledButtons);
		commonScreenUI.mainButtonGrid.SelectButton((int)rcRTMMainButtonGrid.MainMenuBarButtons.Facilities);
	}
	
	/// <summary>
	/// Waits for the purchase wipes to finish before ending the tutorial: it posts the funnel
	/// event, hides both highlights, restores the menu bottom bar and completes the current
	/// tutorial.
	/// </summary>
	private IEnumerator completeTutorial_Coroutine()
	{
		while (m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		rcObjectMgr.fuseManager.PostUserFunnelEvent("End Facilities", false);
		m_TransporterBtnHighlight.gameObject.SetActive(false);
		m_PopupHighlight.gameObject.SetActive(false);
		commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
		rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, 5);
		rcTutorialController.Instance().CompleteCurrentTutorial();
	}
	
	/// <summary>
	/// Slides the list left and the description right over 0.3 seconds and ungroups the toggles
	/// without clearing them, then yields until the animations end.
	/// </summary>
	public override IEnumerator OnScreenWipeOff()
	{
		commonScreenUI.ScreenWiper.WipeOffScreenHorizontal(m_ScrollViewContainer,
			0.3f, 0f, 0f, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, 0f);
		commonScreenUI.ScreenWiper.WipeOffScreenHorizontal(m_DescriptionArea,
			0.3f, 0f, 0f, rcScreenWiper.ScreenSide.Right, rcScreenWiper.AnchorType.Left, m_DescriptionArea.GetComponent<UISprite>().width / 2);
		removeScrollViewSelection(false);
		while (commonScreenUI.ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Only the list slides back in; the description area returns when a button is selected.
	/// </summary>
	public override IEnumerator OnScreenWipeOn()
	{
		commonScreenUI.ScreenWiper.WipeOnScreenHorizontal(m_ScrollViewContainer, m_ScrollViewContainerInitialPos, 0.3f, 0f, 0f);
		addScrollViewSelection();
		while (commonScreenUI.ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
	}

	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		// A positive direction handles entering this screen, and any other direction handles
		// leaving it.
		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Facilities", false);
				rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(false);
				
				// Loads FacilityTextures/hd_backdrop or FacilityTextures/sd_backdrop depending on
				// the quality setting, and sets the matching aspect ratio.
				string texureToLoad = string.Format("FacilityTextures/{0}d_backdrop", rcQualityController.UseHDAssets ? "h" : "s");
				m_FacilitiesBackdrop.mainTexture = Resources.Load<Texture2D>(texureToLoad);
				m_FacilitiesBackdrop.aspectRatio = rcQualityController.UseHDAssets ? c_hdBackdropAspectRatio : c_sdBackdropAspectRatio;
				
				// Removes a previously unlocked transporter facility so the tutorial plays correctly
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.FacilitiesExplanation)
				    && rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_TRANSPORTER))
				{
					rcFacilitiesUnlocked transporter = null;
					foreach (rcFacilitiesUnlocked f in rcObjectMgr.playerSettings.FacilitiesUnlocked)
					{
						if (f.FacilityType == rcFacility.FacilityType.FAC_TRANSPORTER)
						{
							transporter = f;
							break;
						}
					}
					// Only the first transporter entry is removed, and the profile is saved before
					// initialise reads unlock states, so the transporter shows as locked again.
					if (transporter != null)
					{
						rcObjectMgr.playerSettings.FacilitiesUnlocked.Remove(transporter);
						ProfileManager.Instance().Save(false);
					}
				}
				
				// Rebuilds the buttons so prices and ticks reflect the current unlocks; a new
				// building manager is created on every entry.
				initialise();
				m_facilityBuildingManager = new rcFacilityBuildingManager(m_facilitiesRoot);
				
				m_nextMode = Mode.NONE;
				m_backPressed = false;
				m_doneExitWipe = false;
				// Set to -1 so the first selection loads a preview without unloading anything.
				m_currentSelectedTexPreview = -1;
				m_loadFacilityTex = false;
				m_TransporterBtnHighlight.gameObject.SetActive(false);
				m_PopupHighlight.gameObject.SetActive(false);
				m_descAreaOnScreen = false;
				m_shownPopup = false;
				m_shownPopup2 = false;
				
				m_facilityBuildingManager.UpdateFacilities(false);
				updateDisplay();
				commonScreenUI.SetPageTitle(m_localisedPageTitle);
				commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
				
				
				// The tutorial locks the bottom bar, clears the back stack and removes the
				// previous highlight.
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.FacilitiesExplanation))
				{
					disableMainButtons();
					ResetBackStack();
					rcTutorialController.Instance().RemoveCurrentHighlight(true);
				}
				
				if (scrollView != null)
				{
					scrollView.ResetPosition();
				}
				
				commonScreenUI.mainButtonGrid.SelectButton((int)rcRTMMainButtonGrid.MainMenuBarButtons.Facilities);
				// On the first entry the panels stay hidden until zDone records their home
				// positions.
				if (!m_screenPosSetUp)
				{
					m_ScrollViewContainer.SetActive(false);
					m_DescriptionArea.SetActive(false);
				}
				
				// Another screen can pass a facility id under "FacilitiesId" to preselect a
				// facility; it is cleared after use so it applies only once.
				if (gameController.GetCrossData("FacilitiesId") != null)
				{
					int facId = (int)gameController.GetCrossData("FacilitiesId");
					ZoomToFacility(facId);
					gameController.AddCrossData("FacilitiesId", null);
				}
			}
			
			if (zDone)
			{
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.FacilitiesExplanation))
				{
					commonScreenUI.DisplayBackbutton(false);
				}
				// Records each panel's home x, then moves the panel off screen: the list to the
				// left with offset -1, and the description to the right with half its sprite
				// width.
				if (!m_screenPosSetUp)
				{
					m_ScrollViewContainer.SetActive(true);
					m_DescriptionArea.SetActive(true);
					m_ScrollViewContainerInitialPos = m_ScrollViewContainer.transform.position.x;
					m_ScreenWiper.MoveOffScreenImmediateH(m_ScrollViewContainer,
					rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, -1);
					
					m_DescriptionAreaInitialPos = m_DescriptionArea.transform.position.x;
					m_ScreenWiper.MoveOffScreenImmediateH(m_DescriptionArea,
					rcScreenWiper.AnchorType.Left, rcScreenWiper.ScreenSide.Right, m_DescriptionArea.GetComponent<UISprite>().width / 2);
					
					m_screenPosSetUp = true;
				}
				
				// Both panels now start off screen, and only the list wipes in; the description
				// follows on selection.
				wipeScrollViewAcrossScreen(true);
			}
		}
		else
		{
			if (zDone)
			{
				// Leaving snaps both panels off screen, clears the selection once the wipes end,
				// destroys building wipes and unloads the preview and backdrop. The backdrop
				// reference is nulled so the next entry loads it again.
				m_ScreenWiper.MoveOffScreenImmediateH(m_ScrollViewContainer,
					rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, -1);
				
				m_ScreenWiper.MoveOffScreenImmediateH(m_DescriptionArea,
					rcScreenWiper.AnchorType.Left, rcScreenWiper.ScreenSide.Right, m_DescriptionArea.GetComponent<UISprite>().width / 2);
				
				removeScrollViewSelection(true);
				
				m_facilityBuildingManager.DestroyFacilityWipes();
				
				thisUI.uiPanel.Refresh();
				
				if (m_currentSelectedTexPreview != -1)
				{
					Resources.UnloadAsset(m_SelectedFacilityPreviewTex.mainTexture);
				}
				
				Resources.UnloadAsset(m_FacilitiesBackdrop.mainTexture);
				m_FacilitiesBackdrop.mainTexture = null;
			}
		}
	}
	
	/// <summary>
	/// Uses index 0 if no button has the id. The scrollbar value is index / (count - 1); for
	/// example, index 3 of 7 buttons gives 0.5.
	/// </summary>
	private void ZoomToFacility(int facilityId)
	{
		int zoomToIndex = 0;
		for (int i = 0; i < m_FacilityButtons.Length; i++)
		{
			if (m_FacilityButtons[i].buttonID == facilityId)
			{
				zoomToIndex = i;
				break;
			}
		}
		
		m_FacilityButtons[zoomToIndex].selectionToggle.value = true;
		float zoomToPercentage = zoomToIndex / (m_FacilityButtons.Length - 1f);
		m_ScrollBar.value = zoomToPercentage;
	}

	private void updateDisplay()
	{
		// Does nothing until a button has been selected.
		if (m_activeFacilityButton != null)
		{
			m_selectedFacility = rtmGameData.Instance.facilities.FacilityDictionary[m_facilityDictionary[m_activeFacilityButton]];
			
			m_SelectedFacilityDescription.text = Localization.Get(m_selectedFacility.DescriptionID);
			m_SelectedFacilityTitle.text = Localization.Get(m_selectedFacility.TitleID);
			
			//load the big icon thing
			if (m_loadFacilityTex && m_selectedFacility != null)
			{
				// In the tutorial, selecting the transporter turns on the popup highlight and
				// shows the button highlight only while the description area is off screen; any
				// other facility turns the button highlight on and the popup highlight off.
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.FacilitiesExplanation))
				{
					if (m_selectedFacility != null && 
						m_selectedFacility.FacilityID == rcFacility.FacilityType.FAC_TRANSPORTER)
					{
						m_TransporterBtnHighlight.SetActive(!m_descAreaOnScreen);
						m_PopupHighlight.SetActive(true);
					}
					else
					{
						m_TransporterBtnHighlight.SetActive(true);
						m_PopupHighlight.SetActive(false);
					}
				}
				// The preview index is FacilityID - 1, so type 3 uses index 2. The old texture is
				// held in a local, replaced, then unloaded, so the widget never points at an
				// unloaded asset. The load flag is cleared only when a texture actually changes.
				int texPreviewIndex = (int)m_selectedFacility.FacilityID - 1;
				if (m_currentSelectedTexPreview != texPreviewIndex)
				{
					Texture prevSelectedTex = null;
					if (m_currentSelectedTexPreview != -1)
					{
						prevSelectedTex = m_SelectedFacilityPreviewTex.mainTexture;
					}
					m_currentSelectedTexPreview = texPreviewIndex;
					m_SelectedFacilityPreviewTex.mainTexture = Resources.Load<Texture>("FacilityTextures/" + m_selectedFacility.SpriteID + "_scaled");
					setFacilityPreviewTexSize();
					if (prevSelectedTex != null)
					{
						Resources.UnloadAsset(prevSelectedTex);
					}
					m_loadFacilityTex = false;
				}
			}
			
			if (m_selectedFacility.SoftCurrencyCost != 0)
			{
				m_PurchaseBtnLblSoft.text = m_selectedFacility.SoftCurrencyCost + "";
			}
			else
			{
				m_PurchaseBtnLblSoft.text = m_localisedFree;
			}
			// The premium label is updated only for a nonzero cost; otherwise it keeps its
			// previous text.
			if (m_selectedFacility.PremiumCurrencyCost != 0)
			{
				m_PurchaseBtnLblPremium.text = m_selectedFacility.PremiumCurrencyCost + "";
			}
			if (!rtmGameData.Instance.IsFacilityUnlocked(m_selectedFacility.FacilityID))
			{
				// A locked facility shows the premium button only when the soft cost is 0 and the
				// premium cost is not. Every other case, including both costs at 0, shows the soft
				// button.
				if (m_selectedFacility.SoftCurrencyCost == 0 && m_selectedFacility.PremiumCurrencyCost != 0)
				{
					m_PurchaseBtnPremium.gameObject.SetActive(true);
					m_PurchaseBtnSoft.gameObject.SetActive(false);
				}
				else
				{
					m_PurchaseBtnSoft.gameObject.SetActive(true);
					m_PurchaseBtnPremium.gameObject.SetActive(false);
				}
			}
			else
			{
				m_PurchaseBtnSoft.gameObject.SetActive(false);
				m_PurchaseBtnPremium.gameObject.SetActive(false);
				// Takes DisplayOrder as a 1-based position matching the sort in initialise, so
				// DisplayOrder 1 updates button 0 to show the tick.
				int buttonIndex = m_selectedFacility.DisplayOrder - 1;
				m_FacilityButtons[buttonIndex].tickSprite.gameObject.SetActive(true);
				m_FacilityButtons[buttonIndex].priceLeftLabel.text = string.Empty;
				m_FacilityButtons[buttonIndex].SetCurrencySpriteActive(false);
			}
		}
	}
	
	/// <summary>
	/// Appends the selected facility's bonus details, or a not-unlocked note, to the description
	/// text.
	/// </summary>
	private void debugBonus()
	{
		rcUserBonus bonus = rtmGameData.Instance.GetUserFacilityBonus(m_selectedFacility.FacilityID);
		if (bonus != null)
		{
			m_SelectedFacilityDescription.text += "\n\nBonus Unlocked";
			m_SelectedFacilityDescription.text += "\nNum Uses Left: " + bonus.UsesLeft;
			m_SelectedFacilityDescription.text += "\nBonus Val: " + bonus.Value;
			m_SelectedFacilityDescription.text += "\nBonus Category: " + bonus.BonusCategory;
		}
		else
		{
			m_SelectedFacilityDescription.text += "\n\nBonus not unlocked";
		}
	}

	private void onActivateBtnClick()
	{
		activateFacility();
	}
	
	/// <summary>
	/// Charges ActivationCost in premium currency, except for the transporter, which sets no
	/// success. On success it builds a bonus from the facility's use count, value and category, and
	/// adds it unless the category is Stmaina.
	/// </summary>
	private void activateFacility()
	{
		bool success = false;
		if (m_selectedFacility.FacilityID == rcFacility.FacilityType.FAC_TRANSPORTER)
		{
		}
		else if (ProfileManager.Instance().purseManager.HasEnoughPremiumCurrency(m_selectedFacility.ActivationCost, true))
		{
			ProfileManager.Instance().purseManager.SpendPremiumCurrency(m_selectedFacility.ActivationCost, m_selectedFacility.TitleID);
			success = true;
		}

		if (success)
		{
			rcUserBonus bonus = new rcUserBonus(m_selectedFacility.BonusNumUses, m_selectedFacility.BonusValue, m_selectedFacility.BonusCategory, m_selectedFacility.FacilityID);
			
			if (bonus.BonusCategory == rcUserBonus.Category.Stmaina)
			{
				// not implemented
			}
			else
			{
				rtmGameData.Instance.AddUserBonus(bonus);
			}
			
			updateDisplay();
		}
	}

	/// <summary>
	/// Slides both panels off over 0.75 seconds with a 0.2-second pause and waits for the
	/// animations, then waits a further 0.3 seconds. It then lets the building manager update,
	/// waits while it wipes, slides the list back and clears the toggles.
	/// </summary>
	private IEnumerator startPurchaseWipe()
	{
		wipeScrollViewAcrossScreen(false, 0.2f);
		wipeDescriptionAreaAcrossScreen(false, 0.2f);
		while (m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
		
		m_facilityBuildingManager.UpdateFacilities(false);
		
		while (m_facilityBuildingManager.IsWiping)
		{
			yield return null;
		}
		
		wipeScrollViewAcrossScreen(true);
		deselectAllButtons();
	}
	
	private void purchaseSelectedFacilityFromPopupSoft()
	{
		// In the tutorial transporter case the purchase goes ahead whatever the balance,
		// HasPurchaseFirstFacility stays unset, and the tutorial-completion coroutine runs instead
		// of dismissing the popup.
		bool transporterTutCase = false;
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.FacilitiesExplanation) &&
		    m_selectedFacility != null && m_selectedFacility.FacilityID == rcFacility.FacilityType.FAC_TRANSPORTER)
		{
			transporterTutCase = true;
		}
		
		bool success = m_selectedFacility.SoftCurrencyCost <= ProfileManager.Instance().purseManager.PlayerSoftCurrency;
		if (success || transporterTutCase)
		{
			ProfileManager.Instance().purseManager.SpendSoftCurrency(m_selectedFacility.SoftCurrencyCost, m_selectedFacility.TitleID);
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_PURCHASE_FACILITY");
			if (!transporterTutCase)
			{
				rcObjectMgr.playerSettings.HasPurchaseFirstFacility = 1;
			}
			ProfileManager.Instance().Save(false);
			rtmGameData.Instance.UnlockFacility(m_selectedFacility.FacilityID);
			StartCoroutine(startPurchaseWipe());

			updateDisplay();
		}
		// The event hub receives the balance check result, even in the tutorial case where the
		// purchase went ahead regardless.
		rcObjectMgr.eventHub.AttemptedToBuy(rcRTMEventHub.PurchaseType.facility, success, true, m_selectedFacility);
		if (!transporterTutCase)
		{
			commonScreenUI.DismissPopupWindow();
		}
		else if (transporterTutCase)
		{
			StartCoroutine(completeTutorial_Coroutine());
		}
		deselectAllButtons();
	}
	
	private void purchaseSelectedFacilityFromPopupPremium()
	{
		// Same flow as the soft purchase, but with premium currency and no tutorial case; the
		// popup is always dismissed.
		bool success = m_selectedFacility.PremiumCurrencyCost <= ProfileManager.Instance().purseManager.PlayerPremiumCurrency;
		
		if (success)
		{
			ProfileManager.Instance().purseManager.SpendPremiumCurrency(m_selectedFacility.PremiumCurrencyCost, m_selectedFacility.TitleID);
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_PURCHASE_FACILITY");
			rcObjectMgr.playerSettings.HasPurchaseFirstFacility = 1;
			ProfileManager.Instance().Save(false);
			rtmGameData.Instance.UnlockFacility(m_selectedFacility.FacilityID);
			StartCoroutine(startPurchaseWipe());
			updateDisplay();
		}
		rcObjectMgr.eventHub.AttemptedToBuy(rcRTMEventHub.PurchaseType.facility, success, false, m_selectedFacility);
		commonScreenUI.DismissPopupWindow();
		deselectAllButtons();
	}
	
	/// <summary>
	/// Picks which purchase button shows. updateDisplay, which runs at the end of the same poll,
	/// sets them again from costs and unlock state.
	/// </summary>
	private void SetDescBtn(bool zGold)
	{
		m_PurchaseBtnPremium.SetActive(zGold);
		m_PurchaseBtnSoft.SetActive(!zGold);
	}

	/// <summary>
	/// Scans every button; if the toggles are ungrouped and several are on, the last one wins. A
	/// change of selection fires the select event, requests a new preview and slides the
	/// description area in if it is off screen. Selected buttons get white text and the highlight
	/// sprite; the others get the unselected colour and sprite.
	/// </summary>
	private void updateCurrentSelectedButton()
	{
		foreach (rtmNGUIScrollViewButton buttonObj in m_FacilityButtons)
		{
			if (buttonObj.selectionToggle.value) // button is highlighted
			{
				// just selected a new button
				if (m_activeFacilityButton != buttonObj)
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
					m_loadFacilityTex = true;
					SetDescBtn(buttonObj.isGold);
				}
				
				m_activeFacilityButton = buttonObj;
				if (!m_ScreenWiper.IsObjectOnScreen(m_DescriptionArea))
				{
					wipeDescriptionAreaAcrossScreen(true);
				}
				buttonObj.buttonLabel.color = Color.white;
				buttonObj.backgroundSprite.spriteName = "upgrade_button_highlight";
			}
			else
			{
				buttonObj.buttonLabel.color = new Color(0.486f, 0.78f, 0.89f);
				buttonObj.backgroundSprite.spriteName = "upgrade_button_2";
			}
		}
		updateDisplay();
	}
	
	/// <summary>
	/// Wiping on slides the list to its home x over 0.75 seconds and regroups the toggles. Wiping
	/// off slides it left, clears the selection once the animations end, and starts
	/// doExitOnWipeEnd.
	/// </summary>
	private void wipeScrollViewAcrossScreen(bool zWipeOn, float zPauseAfterWipe = -1)
	{
		if (zWipeOn)
		{
			m_ScreenWiper.WipeOnScreenHorizontal(m_ScrollViewContainer, m_ScrollViewContainerInitialPos, 0.75f, -1f, -1f);
			addScrollViewSelection();
		}
		else
		{
			m_ScreenWiper.WipeOffScreenHorizontal(m_ScrollViewContainer, 0.75f, -1f, zPauseAfterWipe, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, 0f);
			removeScrollViewSelection(true);
			StartCoroutine(doExitOnWipeEnd());
		}
	}
	
	/// <summary>
	/// The default preview is 460x300. If the screen-space gap between the description (minus its
	/// height) and the bottom of the soft purchase button is smaller, the size shrinks with the
	/// same ratio. For example, a 240 gap gives 368x240.
	/// </summary>
	private void setFacilityPreviewTexSize()
	{
		Camera cam = commonScreenUI.uiCamera.GetComponent<Camera>();
		Vector3 feature_desc_position = cam.WorldToScreenPoint(m_SelectedFacilityDescription.transform.position);
		Vector3 top_left = feature_desc_position - new Vector3(0, m_SelectedFacilityDescription.height, 0);

		UISprite purchaseBtn = m_PurchaseBtnSoft.GetComponent<UISprite>();
		Vector3 purchase_btn_pos = cam.WorldToScreenPoint(purchaseBtn.transform.position);
		Vector3 bottom_right = purchase_btn_pos + new Vector3(-purchaseBtn.width / 2, -purchaseBtn.height / 2, 0);
		
		int start_width = 460;
		int start_height = 300;
		
		// The vertical space available between the two widgets.
		float availableHeight = top_left.y - bottom_right.y;
		if (availableHeight < start_height)
		{
			float scale = (float)start_width / start_height;
			start_width = (int)(availableHeight * scale);
			start_height = (int)(availableHeight);
		}
		
		m_SelectedFacilityPreviewTex.width = start_width;
		m_SelectedFacilityPreviewTex.height = start_height;
	}
	
	/// <summary>
	/// Tracks m_descAreaOnScreen, which the tutorial highlight logic reads. Wiping off also starts
	/// doExitOnWipeEnd.
	/// </summary>
	private void wipeDescriptionAreaAcrossScreen(bool zWipeOn, float zPauseAfterWipe = -1)
	{
		if (zWipeOn)
		{
			m_ScreenWiper.WipeOnScreenHorizontal(m_DescriptionArea, m_DescriptionAreaInitialPos, 0.75f, 0f, 0f);
			m_descAreaOnScreen = true;
		}
		else
		{
			m_ScreenWiper.WipeOffScreenHorizontal(m_DescriptionArea, 0.75f, -1f, zPauseAfterWipe, rcScreenWiper.ScreenSide.Right, rcScreenWiper.AnchorType.Left, m_DescriptionArea.GetComponent<UISprite>().width / 2);
			m_descAreaOnScreen = false;
			StartCoroutine(doExitOnWipeEnd());
		}
	}
	
	/// <summary>
	/// Waits for the end of the frame so wipes started this frame count as in progress, then for
	/// all animations to end. It then unloads the preview and resets its index and load flag. It
	/// goes back or switches to m_nextMode over 0.5 seconds; with neither set, only the cleanup
	/// happens.
	/// </summary>
	private IEnumerator doExitOnWipeEnd()
	{
		yield return new WaitForEndOfFrame();
		while (m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		if (m_currentSelectedTexPreview != -1)
		{
			Resources.UnloadAsset(m_SelectedFacilityPreviewTex.mainTexture);
			m_currentSelectedTexPreview = -1;
			m_loadFacilityTex = false;
		}
		if (m_backPressed)
		{
			BackButton();
		}
		else if (m_nextMode != Mode.NONE)
		{
			StartAutoTrans(m_nextMode, true, 0.5f, false);
		}
	}
	
	protected override void cacheTranslatedStrings()
	{
        m_localisedTutorialMessage = Localization.Get("TUT_MESSAGE_FACILTIES");
		m_localisedTutorialMessage2 = Localization.Get("TUT_MESSAGE_FACILTIES_2");
        m_localisedButtonOK = Localization.Get("BUTTON_OK");
		// The raw key is kept as well as its translation because the tutorial popup takes the key.
		m_originalPageTitle = "TITLE_FACILITIES";
        m_localisedPageTitle = Localization.Get(m_originalPageTitle);
        m_localisedFree = Localization.Get("STAFF_FREE");
	}
}
