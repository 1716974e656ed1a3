/*
 * Runs the car upgrade shop screen. It lists every upgrade of the player's current car as a
 * scroll-view button and previews the chosen upgrade on the stat and progress bars. It sells
 * upgrades for soft or premium currency, tracks upgrades still waiting for delivery, and lets a
 * delivery be skipped with premium currency or shortened by a reward video. Transition sets the
 * shared state on its first frame and builds the buttons once. After that, UpdateManual reads
 * clicks each frame, follows the toggles to find the selection and redraws every button. A
 * purchase goes through a buy popup to PurchaseUpgradeSoft or PurchaseUpgradePremium. These either
 * queue an UpgradeDeliveryInfo or raise the level and start a chain of coroutines for the
 * celebration. The coroutines coordinate by waiting on the screen wiper and on the
 * purchase-animation flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcScreen_Upgrades : rcModeBase
{
	public rcScreenWiper m_ScreenWiper;
	/// <summary>
	/// Indexed 0 to 2 as power, handling and efficiency, matching the order animateCarProgressBars
	/// and updateMainProgBars fill them in.
	/// </summary>
	public rcRTMProgressBar[] m_MainProgressBars;
	/// <summary>
	/// StartManual walks the whole array, but other loops index entries 0 to 8 directly, so at
	/// least nine bars must be assigned.
	/// </summary>
	public rcRTMProgressBar[] m_ExtraStatsProgressBars;
	public GameObject m_ScrollViewContainer;
	public GameObject m_ScrollViewGrid;
	public UITexture m_BigIconTexture;
	public TextureResourceLoader m_BigIconTextureResourceLoader;
	public UILabel m_SelectedUpgradeTitle;
	public UILabel m_SelectedUpgradeDescription;
	public UILabel m_ConfirmationSoftPriceLabel;
	public UILabel m_ConfirmationPremiumPriceLabel;
	public UILabel m_GridPosLabel;
	public GameObject m_DeliveryDescriptionArea;
	public GameObject m_BigCarTex;
	public UIScrollBar m_ScrollBar;
	public rcRTMFlare m_Flare;
	public UIWidget fastDeliveryGoldButton;
	public UIWidget fastDeliveryAdvertButton;
	public UITexture m_CarSideTex;
	public UITexture m_CarTopTex;
	public rcPurchaseBtn m_softConfirmBtn;
	public rcPurchaseBtn m_premiumConfirmBtn;
	public rcPurchaseBtn m_cancelConfirmBtn;
	public GameObject m_MainBuyButtonGO;
	public GameObject m_MainBuyButtonProxyGO;
	private UISprite m_mainBuyBtnTex;
	public UILabel m_MainBuyBtnLabel;
	/// <summary>
	/// World x of the buy button after it is snapped to its proxy on the first completed
	/// transition; wipeOnMainBtn slides the button back to this x.
	/// </summary>
	private float m_mainButBtnInitialPos;
	/// <summary>
	/// World x of the scroll view captured once, before it is first pushed off screen; every
	/// wipe-on of the scroll view returns it here.
	/// </summary>
	private float m_scrollViewInitialPos;
	/// <summary>
	/// World x of the large car picture captured once, the target of the wipe-on in e_wipeOnBigCar.
	/// </summary>
	private float m_bigCarTexInitialPos;
	/// <summary>
	/// Premium price for skipping the selected upgrade's delivery. displayNormalBtn rewrites it
	/// every frame while that delivery is shown, and OnSkipDeliveryPressed spends it.
	/// </summary>
	private int m_skipCost;
	/// <summary>
	/// Upgrade id to the large icon resource name; updateCurrentSelectedButton prefixes it with
	/// "UpgradeTextures/" when the selection changes.
	/// </summary>
	private Dictionary<rcCarUpgradeButton.UpgradeID, string> m_upgradeIconDictionary;
	/// <summary>
	/// True once the side and top car textures are acquired for this visit; unloadTexs clears it so
	/// the next entry acquires them again.
	/// </summary>
	private bool m_hasSetUpTexs;
	private UITexture m_bigCarTex;
	/// <summary>
	/// Accumulates frame time until it passes m_tutorialPopupTime, then the upgrades tutorial popup
	/// opens once per visit.
	/// </summary>
	private float m_tutorialPopupTimer;
	private bool m_tutorialPopupShown;
	/// <summary>
	/// Gates rtmGameData.ProcessCarUpgrades in UpdateManual. It is cleared when the main buy button
	/// opens a popup and set again by the confirm and cancel buttons.
	/// </summary>
	private bool m_canAnimateProgressBars;
	private rtmCar m_playerCar;
	/// <summary>
	/// One-time flag for capturing the start positions of the scroll view, big car and buy button
	/// on the first completed transition in.
	/// </summary>
	private bool m_screenPosSetup;
	/// <summary>
	/// Built once by instantiateButtons; entry i always carries button id i + 1, which is also its
	/// UpgradeID value.
	/// </summary>
	private rcUpgradeSVButton[] m_scrollviewButtons;
	private rcUpgradeSVButton m_currentSelectedButton;
	private rcUpgradeSVButton m_previousSelectedButton;
	private rcCarUpgradeData m_selectedUpgradeData;
	/// <summary>
	/// Delivery list count at the end of the previous UpdateManual. A different count this frame
	/// means a delivery was added or removed, and the stats are redrawn.
	/// </summary>
	private int m_previousDeliveriesInProgress;
	private UILabel m_deliveryDescriptionTimeLabel;
	private UILabel m_deliveryCostLabel;
	/// <summary>
	/// True while the description text is faded out; a new selection then calls
	/// selectScrollViewButton to fade it back in and slide the buy button on.
	/// </summary>
	private bool m_descAreaOff;
	/// <summary>
	/// When set, the next fully active update handles it like a fresh Upgrades_Buy click; it is
	/// cleared as soon as it is consumed.
	/// </summary>
	private bool m_continueUpgradesBuyClick;
	/// <summary>
	/// Makes the first updateCurrentSelectedButton after entering run its refresh block without a
	/// selection change, while skipping the icon load that needs a selected button.
	/// </summary>
	private bool m_transitionIn;
	/// <summary>
	/// True from RunCelebration until the icon reaches the end of its spline; while set,
	/// setUpgradeInfo leaves the big icon colour alone.
	/// </summary>
	private bool m_purchaseAnimationRunning;
	/// <summary>
	/// False from RunCelebration until the stat-bar animation ends. While false, selection changes
	/// are ignored and SignalAttemptedToBuy holds back its event.
	/// </summary>
	private bool m_purchaseAnimationFullyComplete;
	private bool m_boughtAnUpgrade;
	/// <summary>
	/// -1 means no position recorded yet, so setGridPosLabel never plays the flare on the first
	/// label it writes after entering.
	/// </summary>
	private int m_currentGridPos;
	private bool m_hasInstantiatedButtons;
	/// <summary>
	/// softCost, premiumCost and upgradeState are written by purchaseSelectedUpgrade and read later
	/// by the popup callbacks; the currency not being used is set to -1.
	/// </summary>
	private int softCost;
	private int premiumCost;
	private int upgradeState;
	private string m_localisedButtonOK;
	private string m_originalTutorialTitle;
	private string m_localisedTutorialMessage;
	private string m_localisedTutorialMessage2;
	private string m_localisedPower;
	private string m_localisedHandling;
	private string m_localisedEfficiency;
	private string m_localisedPosition1st;
	private string m_localisedPosition2nd;
	private string m_localisedPosition3rd;
	private string m_localisedPosition4th;
	private string m_original_TUT_STAGE2_UPGRADE_TITLE;
	private string m_localised_TUT_STAGE2_UPGRADE_INTRO;
	private string m_original_TUT_UPGRADES_DELIVERY_TITLE;
	private string m_localised_TUT_UPGRADES_DELIVERY_MESSAGE_VIDEO;
	private string m_localised_TUT_UPGRADES_DELIVERY_MESSAGE_NOVIDEO;
	private string m_originalLocked;
	private string m_localisedFree;
	private string m_localisedNew;
	public float m_TitleWipeTime = 0.733f;
	/// <summary>
	/// Premium currency charged per minute of delivery left: 25 minutes gives (int)(25 * 0.4 + 1) =
	/// 11 in displayNormalBtn.
	/// </summary>
	private float m_goldPerMinute = 0.4f;
	public float m_tutorialPopupTime = 0.5f;
	/// <summary>
	/// Spline distance where the flying icon starts fading, the stat bars start draining and the
	/// progress bars switch from filling to settling.
	/// </summary>
	private float m_iconSplineMidPoint = 167f;
	private Color m_greenColour = new Color(0.596f, 1f, 0f);
	private Color m_whiteNoAlpha = new Color(1f, 1f, 1f, 0f);
	private Color m_sportIconColour = new Color(0f, 0.77f, 0.97f);
	private Color m_raceIconColour = new Color(0.97f, 0.77f, 0.34f);

	/// <summary>
	/// True only when updateUpgradeDisplay found that the selected upgrade has a delivery showing a
	/// countdown.
	/// </summary>
	private bool isDeliveryAreaOnScreen
	{
		get
		{
			return this.m_DeliveryDescriptionArea.gameObject.activeSelf;
		}
	}

	protected override rcModeBase.Mode GetMode()
	{
		return rcModeBase.Mode.Screen_Upgrades;
	}

	protected override string GetLayerName()
	{
		return "Layer_Screen_Upgrades";
	}

	public override void AwakeManual()
	{
		// The delivery area is switched on here and hidden again on each first transition frame;
		// Transform.Find below works on its children either way.
		this.m_DeliveryDescriptionArea.gameObject.SetActive(true);
		base.AwakeManual();
		this.m_upgradeIconDictionary = new Dictionary<rcCarUpgradeButton.UpgradeID, string>();
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER01, "upgrade_l_camshaft");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER02, "upgrade_l_exhaust");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER03, "upgrade_l_intake");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_POWER04, "upgrade_l_engineblock");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING01, "upgrade_l_rollbar");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING02, "upgrade_l_shockabsorbers");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING03, "upgrade_l_steering");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING04, "upgrade_l_rollcage");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01, "upgrade_l_fuelfilter");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02, "upgrade_l_tyres");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03, "upgrade_l_weight");
		this.m_upgradeIconDictionary.Add(rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY04, "upgrade_l_aerodynamics");
		// Both labels are found by child path; if a child in the prefab is renamed, Find returns
		// null and the GetComponent call throws.
		this.m_deliveryDescriptionTimeLabel = this.m_DeliveryDescriptionArea.transform.Find("Wait Button/LabelTime").gameObject.GetComponent<UILabel>();
		this.m_deliveryCostLabel = this.m_DeliveryDescriptionArea.transform.Find("PremiumButton/BuyLabel").gameObject.GetComponent<UILabel>();
		this.m_mainBuyBtnTex = this.m_MainBuyButtonGO.GetComponent<UISprite>();
		this.hasCheckerBackground = false;
	}

	public override void StartManual()
	{
		base.StartManual();
		UIRoot uiRoot = this.thisUI.uiRoot.GetComponent<UIRoot>();
		// The wiper is only initialised when the UI root carries a UIRoot component.
		if (uiRoot)
		{
			this.m_ScreenWiper.Initialise(this.commonScreenUI.uiCamera.GetComponent<Camera>(), uiRoot);
		}
		// Clears the preview and ceiling layers of every stat bar so nothing shows before a
		// selection exists.
		for (int i = 0; i < this.m_ExtraStatsProgressBars.Length; i++)
		{
			rcRTMProgressBar progressBar = this.m_ExtraStatsProgressBars[i];
			progressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, 0f, 0f);
			progressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.MaxUpgraded, 0f, 0f);
		}
		// Title, description and big icon start fully transparent; e_fadeDescArea fades them in
		// when an upgrade is first picked.
		this.m_SelectedUpgradeTitle.color = this.m_whiteNoAlpha;
		this.m_SelectedUpgradeDescription.color = this.m_whiteNoAlpha;
		this.m_BigIconTexture.color = new Color(this.m_BigIconTexture.color.r, this.m_BigIconTexture.color.g, this.m_BigIconTexture.color.b, 0f);
	}

	private void Dirty_Hack_Force_Update_Icon_Tex()
	{
		// Writes a different depth and then the old one back, leaving the depth unchanged but
		// setting the property twice.
		int depth = this.m_BigIconTexture.depth;
		this.m_BigIconTexture.depth = 2;
		this.m_BigIconTexture.depth = depth;
	}

	private void AdReady(bool success)
	{
		// Only a failed ad needs handling here: the activity spinner is hidden, the locked menus
		// are refreshed and a failure message is shown.
		if (!success)
		{
			rcObjectMgr.etceteraManager.HideActivity();
			rcTutorialController.Instance().UpdateLockedMenus();
			rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("ADVERT_FAILED_TITLE"), Localization.Get("ADVERT_FAILED_MESSAGE"), new string[] { Localization.Get("BUTTON_OK") });
		}
	}

	/// <summary>
	/// Always clears the spinner and refreshes the menus first. A finished video shortens the
	/// delivery via OnWatchedVideo, a skipped video gets a message, and a failed ad gets the
	/// failure message.
	/// </summary>
	private void AdFinished(bool success, bool didFinish)
	{
		rcObjectMgr.etceteraManager.HideActivity();
		rcTutorialController.Instance().UpdateLockedMenus();
		if (success)
		{
			if (!didFinish)
			{
				rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("VIDEO_SKIPPED_TITLE"), Localization.Get("VIDEO_SKIPPED_DESC"), new string[] { Localization.Get("BUTTON_OK") });
			}
			else
			{
				this.OnWatchedVideo();
			}
		}
		else
		{
			rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("ADVERT_FAILED_TITLE"), Localization.Get("ADVERT_FAILED_MESSAGE"), new string[] { Localization.Get("BUTTON_OK") });
		}
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		// Until the screen is fully active it only drives its automatic transition and reads no
		// input.
		if (!this.FullyActive)
		{
			this.RunAutoTrans(zRealDT);
		}
		else
		{
			// Re-enables the main grid input that the first transition frame turned off.
			rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(true);
			if (!this.commonScreenUI.PopupWindowActive)
			{
				// While the upgrades tutorial runs, the common bottom-bar buttons are ignored so
				// the player stays on this screen.
				if (rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.UpgradesExplanation)
				{
					this.DoCommonButtons();
				}
				// This branch runs unless the delivery advert button was clicked with no ad
				// already pending; that case falls to the else branch, which requests the reward
				// ad.
				if (!this.thisUI.OnClicks.Contains(rcRTMButton.eButton.DeliveryAdvert) || rcObjectMgr.fuseManager.WaitingToShowAd)
				{
					// A main buy click, or a resumed one, is ignored while an ad is pending.
					if ((this.thisUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades_Buy) || this.m_continueUpgradesBuyClick) && !rcObjectMgr.fuseManager.WaitingToShowAd)
					{
						this.m_continueUpgradesBuyClick = false;
						bool mContinueUpgradesBuyClick = false;
						if (mContinueUpgradesBuyClick && !rcObjectMgr.playerSettings.seenStage2UpgradeMessage && this.m_selectedUpgradeData.IsAvailable && this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID] == 2)
						{
							rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
							rcObjectMgr.playerSettings.seenStage2UpgradeMessage = true;
							rcRTMOKPopupData _rcRTMOKPopupDatum = new rcRTMOKPopupData(this.m_original_TUT_STAGE2_UPGRADE_TITLE, this.m_localised_TUT_STAGE2_UPGRADE_INTRO, this.m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic, 0)
							{
								m_OKButtonPressed = () => {
									this.commonScreenUI.DismissPopupWindow();
									this.m_continueUpgradesBuyClick = true;
								}
							};
							this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, _rcRTMOKPopupDatum, 0);
						}
						else if (this.m_selectedUpgradeData.IsAvailable)
						{
							rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
							this.m_canAnimateProgressBars = false;
							UpgradeDeliveryInfo deliveryInfoForUpgrade = this.getDeliveryInfoForUpgrade(this.m_selectedUpgradeData);
							if (deliveryInfoForUpgrade == null)
							{
								this.purchaseSelectedUpgrade(false);
							}
							else
							{
								this.OnSkipDeliveryPressed(true);
							}
						}
						else
						{
							// Locked upgrades show a popup whose message is the localised name of
							// the facility they need, looked up by the enum's string.
							rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_LOCKED");
							rcRTMOKPopupData _rcRTMOKPopupDatum1 = new rcRTMOKPopupData(this.m_originalLocked, Localization.Get(this.m_selectedUpgradeData.RequiredFacility.ToString()), this.m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic, 0)
							{
								m_OKButtonPressed = () => this.commonScreenUI.DismissPopupWindow()
							};
							this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, _rcRTMOKPopupDatum1, 0);
						}
					}
				}
				else if (this.m_selectedUpgradeData.IsAvailable)
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
					this.m_canAnimateProgressBars = false;
					UpgradeDeliveryInfo deliveryInfoForUpgrade1 = this.getDeliveryInfoForUpgrade(this.m_selectedUpgradeData);
					if (deliveryInfoForUpgrade1 != null)
					{
						this.commonScreenUI.mainButtonGrid.DisableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Upgrades);
						rcObjectMgr.etceteraManager.ShowActivity(Localization.Get("MESSAGE_WAIT"), rcEtceteraManager.ActivityPos.CENTRE);
						rcObjectMgr.fuseManager.ShowRewardAd(new rcFuseManager.AdReadyDelegate(this.AdReady), new rcFuseManager.AdFinishedDelegate(this.AdFinished));
					}
					else
					{
						this.purchaseSelectedUpgrade(false);
					}
				}

				// The confirm buttons in the description area open the buy popup for their
				// currency and let the progress bars animate again.
				if (this.thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCreditsSoft) && !rcObjectMgr.fuseManager.WaitingToShowAd)
				{
					this.purchaseSelectedUpgrade(false);
					this.m_canAnimateProgressBars = true;
					this.m_softConfirmBtn.RunButtonSelectAnim();
				}
				else if (this.thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCreditsPremium) && !rcObjectMgr.fuseManager.WaitingToShowAd)
				{
					this.purchaseSelectedUpgrade(true);
					this.m_canAnimateProgressBars = true;
					this.m_premiumConfirmBtn.RunButtonSelectAnim();
				}
				else if (this.thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) && !rcObjectMgr.fuseManager.WaitingToShowAd)
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
					this.wipeDescriptionAreaAcrossScreen(false, true, -1f, false, 0f);
					this.m_canAnimateProgressBars = true;
					this.m_cancelConfirmBtn.RunButtonSelectAnim();
					base.StartCoroutine(this.e_FadeOffTitleForAnimation(this.m_TitleWipeTime, true));
					this.removeScrollViewSelection(true);
				}
				// The tutorial timer only advances while no popup is open, because this whole
				// block is skipped then.
				this.updateTutorial(zDT);
				// Comparing the button before and after the toggle scan shows whether the player
				// picked a different upgrade this frame.
				this.m_previousSelectedButton = this.m_currentSelectedButton;
				this.updateCurrentSelectedButton();
				if (this.m_previousSelectedButton != this.m_currentSelectedButton)
				{
					this.animateCarStats(0f, 0.3f, true);
					this.animateCarProgress(0f, 0.6f);
				}
				else if (!this.isDeliveryAreaOnScreen && rcObjectMgr.playerSettings.carUpgradesDelivery.Count != this.m_previousDeliveriesInProgress)
				{
					this.animateCarStats(0f, 0.3f, true);
					this.animateCarProgress(0f, 0.6f);
					this.setGridPosLabel();
				}
				// Queued upgrade results are applied only while the bars may animate, so a
				// purchase popup or celebration is not interrupted by bar changes.
				if (this.m_canAnimateProgressBars && rtmGameData.Instance.CarUpgradeWaitingToBeProcessed)
				{
					rtmGameData.Instance.ProcessCarUpgrades();
				}
				// Every button is redrawn every frame, which keeps delivery countdowns and skip
				// prices current.
				this.updateUpgradeDisplay();
			}
		}
		// Stored every frame, even when inactive or behind a popup, so the next comparison only
		// sees changes since the previous frame.
		this.m_previousDeliveriesInProgress = rcObjectMgr.playerSettings.carUpgradesDelivery.Count;
	}

	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		// A direction of zero or less means the screen is leaving; everything is reset only once
		// that transition is done.
		if (zDirection <= 0)
		{
			if (zDone)
			{
				this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_ScrollViewContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, -1);
				int halfButtonWidth = this.m_mainBuyBtnTex.width / 2;
				// Half the button width is passed as an extra offset so the whole button clears
				// the right edge, not just its centre.
				this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_MainBuyButtonGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, halfButtonWidth);
				this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_BigCarTex, rcScreenWiper.AnchorType.Right, rcScreenWiper.ScreenSide.Left, -1);
				this.m_SelectedUpgradeTitle.color = this.m_whiteNoAlpha;
				this.m_SelectedUpgradeDescription.color = this.m_whiteNoAlpha;
				this.m_BigIconTexture.color = new Color(this.m_BigIconTexture.color.r, this.m_BigIconTexture.color.g, this.m_BigIconTexture.color.b, 0f);
				this.unloadTexs();
				// Released three times to match the three AcquireTextureViewForCurrentCar calls
				// made on the way in: side, top and three-quarter views.
				for (int i = 0; i < 3; i++)
				{
					rcRTMCarTextureManager.Instance.ReleaseTexturesForCurrentCar();
				}
				this.removeScrollViewSelection(true);
				// If the tutorial popup was shown but nothing was bought, the bottom-bar highlight
				// is moved back to button 5.
				if (this.m_tutorialPopupShown && !this.m_boughtAnUpgrade)
				{
					rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, 5);
				}
				this.m_selectedUpgradeData = null;
				// Stops every coroutine on this screen and all wipes. An interrupted celebration
				// therefore never sends its AttemptedToBuy event, and the flags it would have
				// reset are restored on the next transition in.
				this.resetAnimations();
			}
		}
		else
		{
			if (zFirstFrame)
			{
				rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Upgrades", false);
				// The buttons are created only on the first entry and reused on later visits.
				if (!this.m_hasInstantiatedButtons)
				{
					this.instantiateButtons();
					this.m_hasInstantiatedButtons = true;
				}
				// The video option needs the setting on and either no cap (MaxNumRewardAdverts ==
				// -1) or fewer videos seen than the cap; with a cap of 3 and 3 seen it is false.
				bool shouldOfferRewardVideosDelivery = (!rcObjectMgr.playerSettings.ShouldOfferRewardVideosDelivery ? false : rcObjectMgr.playerSettings.MaxNumRewardAdverts == -1 || rcObjectMgr.playerSettings.numRewardAdvertsSeen < rcObjectMgr.playerSettings.MaxNumRewardAdverts);
				this.fastDeliveryAdvertButton.gameObject.SetActive(shouldOfferRewardVideosDelivery);
				// With the advert button visible, the gold button moves up into the 274–360 slot
				// and the advert takes 164–250. Without it, the gold button takes the lower slot.
				if (shouldOfferRewardVideosDelivery)
				{
					this.fastDeliveryGoldButton.bottomAnchor.absolute = 274;
					this.fastDeliveryGoldButton.topAnchor.absolute = 360;
					this.fastDeliveryAdvertButton.bottomAnchor.absolute = 164;
					this.fastDeliveryAdvertButton.topAnchor.absolute = 250;
				}
				else
				{
					this.fastDeliveryGoldButton.bottomAnchor.absolute = 164;
					this.fastDeliveryGoldButton.topAnchor.absolute = 250;
				}
				// This reset block must run before the update calls below, which read the car, the
				// flags and the button array.
				this.m_currentGridPos = -1;
				// Grid input stays off until UpdateManual sees the screen fully active.
				rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(false);
				this.m_currentSelectedButton = null;
				this.m_transitionIn = true;
				this.m_canAnimateProgressBars = true;
				this.m_purchaseAnimationRunning = false;
				// Marks the purchase animation as complete so updateCurrentSelectedButton is not
				// blocked on entry.
				this.m_purchaseAnimationFullyComplete = true;
				this.m_boughtAnUpgrade = false;
				this.m_tutorialPopupTimer = 0f;
				this.m_tutorialPopupShown = false;
				// The current car is fetched before setGridPosLabel, updateUpgradeDisplay and the
				// stat updates, which all dereference it.
				this.m_playerCar = rtmGameData.Instance.GetUserCurrentCar();
				this.m_DeliveryDescriptionArea.gameObject.SetActive(false);
				this.m_descAreaOff = true;
				this.m_SelectedUpgradeTitle.color = this.m_whiteNoAlpha;
				this.m_SelectedUpgradeDescription.color = this.m_whiteNoAlpha;
				this.setGridPosLabel();
				this.updateCurrentSelectedButton();
				this.updateUpgradeDisplay();
				// False draws only the main layer of the stat bars, because no upgrade is selected
				// yet.
				this.updateCarStats(false);
				this.updateMainProgBars();
				this.commonScreenUI.SetPageTitle(Localization.Get("TITLE_UPGRADES"));
				this.commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
				// Another screen can pass an "UpgradeID" through the cross data to open with that
				// upgrade selected; the data is cleared whether or not it was set.
				if (this.gameController.GetCrossData("UpgradeID") != null)
				{
					int upgradeID = (int)this.gameController.GetCrossData("UpgradeID");
					this.selectUpgrade(upgradeID);
				}
				this.gameController.ClearCrossData();
				this.commonScreenUI.mainButtonGrid.SelectButton(2);
				// During the upgrades tutorial the main grid buttons are disabled and the tutorial
				// highlight is removed.
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
				{
					this.disableMainButtons();
					rcTutorialController.Instance().RemoveCurrentHighlight(true);
				}
				// On the first visit the moving parts stay hidden until the transition ends,
				// because their start positions are only captured then.
				if (!this.m_screenPosSetup)
				{
					this.m_ScrollViewContainer.SetActive(false);
					this.m_MainBuyButtonGO.SetActive(false);
					this.m_BigCarTex.SetActive(false);
				}
			}
			// Side and top textures are acquired on the first transition frame where a user
			// exists, then not again until unloadTexs runs.
			if (!this.m_hasSetUpTexs && rtmGameData.Instance.user != null)
			{
				this.m_CarSideTex.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureViewForCurrentCar(rcRTMCarTextureManager.CarView.Side);
				this.m_CarTopTex.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureViewForCurrentCar(rcRTMCarTextureManager.CarView.Top);
				this.m_hasSetUpTexs = true;
			}
			if (zDone)
			{
				if (!this.m_screenPosSetup)
				{
					// First completion only: each part is made visible, its resting x is stored
					// and it is pushed off screen so later wipes can slide it back.
					this.m_ScrollViewContainer.SetActive(true);
					this.m_BigCarTex.SetActive(true);
					this.m_bigCarTex = this.m_BigCarTex.GetComponent<UITexture>();
					this.m_scrollViewInitialPos = this.m_ScrollViewContainer.transform.position.x;
					this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_ScrollViewContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, -1);
					this.m_bigCarTexInitialPos = this.m_BigCarTex.transform.position.x;
					this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_BigCarTex, rcScreenWiper.AnchorType.Right, rcScreenWiper.ScreenSide.Left, -1);
					this.m_SelectedUpgradeTitle.color = this.m_whiteNoAlpha;
					this.m_SelectedUpgradeDescription.color = this.m_whiteNoAlpha;
					this.m_BigIconTexture.color = new Color(this.m_BigIconTexture.color.r, this.m_BigIconTexture.color.g, this.m_BigIconTexture.color.b, 0f);
					// The buy button is snapped to its proxy before its x is stored, so the stored
					// resting place is the proxy's position.
					this.m_MainBuyButtonGO.transform.position = this.m_MainBuyButtonProxyGO.transform.position;
					this.m_mainButBtnInitialPos = this.m_MainBuyButtonGO.transform.position.x;
					int halfButtonWidth = this.m_mainBuyBtnTex.width / 2;
					this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_MainBuyButtonGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, halfButtonWidth);
					this.m_screenPosSetup = true;
				}
				// The three-quarter car view is acquired on every entry and tinted with the active
				// championship's secondary colour before the scroll view slides on.
				this.m_bigCarTex.mainTexture = rcRTMCarTextureManager.Instance.AcquireTextureViewForCurrentCar(rcRTMCarTextureManager.CarView.ThreeQuarters);
				this.m_bigCarTex.color = rcObjectMgr.colourPicker.GetSecondaryColoursForActiveChampionship();
				this.wipeScrollViewAcrossScreen(true, -1f);
			}
		}
	}

	/// <summary>
	/// A non-zero toggle group makes the scroll-view buttons act as a one-of-many choice while the
	/// list is on screen.
	/// </summary>
	private void addScrollViewSelection()
	{
		for (int i = 0; i < this.m_scrollviewButtons.Length; i++)
		{
			this.m_scrollviewButtons[i].m_SelectionToggle.group = 2;
		}
	}

	/// <summary>
	/// Group 0 takes the toggles out of the one-of-many group so e_removeScrollViewSelection can
	/// switch them all off once the wipes end.
	/// </summary>
	private void removeScrollViewSelection(bool reset)
	{
		for (int i = 0; i < this.m_scrollviewButtons.Length; i++)
		{
			this.m_scrollviewButtons[i].m_SelectionToggle.group = 0;
		}
		base.StartCoroutine(this.e_removeScrollViewSelection(reset));
	}

	/// <summary>
	/// Selects the first button whose id matches and moves the scroll bar towards it; an unknown id
	/// changes nothing.
	/// </summary>
	private void selectUpgrade(int zUpgradeID)
	{
		for (int i = 0; i < this.m_scrollviewButtons.Length; i++)
		{
			if (this.m_scrollviewButtons[i].m_ButtonID == zUpgradeID)
			{
				this.m_scrollviewButtons[i].m_SelectionToggle.value = true;
				// With 12 buttons and a match at i = 4, the nudge is 0.07552 and the scroll value
				// is 4.07552 / 12 ≈ 0.34, which pushes later rows slightly further down the list.
				float scrollNudge = (float)i * 0.01888f;
				float scrollValue = ((float)i + scrollNudge) / (float)this.m_scrollviewButtons.Length;
				this.m_ScrollBar.value = scrollValue;
				break;
			}
		}
	}

	/// <summary>
	/// Waits for every wipe to end so the selection does not vanish while the list is still
	/// sliding. A false reset leaves the toggle values and the current button as they are.
	/// </summary>
	private IEnumerator e_removeScrollViewSelection(bool reset)
	{
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		if (reset)
		{
			for (int i = 0; i < this.m_scrollviewButtons.Length; i++)
			{
				this.m_scrollviewButtons[i].m_SelectionToggle.value = false;
			}
			// Clearing the preview layer of all stat bars matches the cleared selection.
			for (int i = 0; i < this.m_ExtraStatsProgressBars.Length; i++)
			{
				this.m_ExtraStatsProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, 0f, 0f);
			}
			this.m_currentSelectedButton = null;
			this.m_previousSelectedButton = null;
		}
	}

	private void wipeScrollViewAcrossScreen(bool zWipeOn, float zPauseAfterWipe = -1f)
	{
		if (zWipeOn)
		{
			// Sliding on re-enables the one-of-many grouping; sliding off clears the selection
			// after the wipe.
			this.m_ScreenWiper.WipeOnScreenHorizontal(this.m_ScrollViewContainer, this.m_scrollViewInitialPos, 0.75f, -1f, -1f);
			this.addScrollViewSelection();
		}
		else
		{
			this.m_ScreenWiper.WipeOffScreenHorizontal(this.m_ScrollViewContainer, 0.75f, -1f, zPauseAfterWipe, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, 0f);
			this.removeScrollViewSelection(true);
		}
	}

	private void selectScrollViewButton()
	{
		base.StartCoroutine(this.e_selectScrollViewButton());
	}

	/// <summary>
	/// After the wipes end, the title, icon and description fade in together and the buy button
	/// slides on from the right.
	/// </summary>
	private IEnumerator e_selectScrollViewButton()
	{
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		this.fadeDescArea(true, true);
		base.StartCoroutine(this.wipeOnMainBtn());
	}

	private void fadeOffMainBtn()
	{
		base.StartCoroutine(this.fadeMainBtn());
	}

	private void fadeDescArea(bool zOn, bool zFadeAll = false)
	{
		base.StartCoroutine(this.e_fadeDescArea(zOn, zFadeAll));
	}

	/// <summary>
	/// Runs on real time over 0.4 s, so it ignores the game time scale. When zFadeAll is false only
	/// the description fades; the title and icon stay as they are.
	/// </summary>
	private IEnumerator e_fadeDescArea(bool zOn, bool zFadeAll)
	{
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		float _timeToChange = 0.4f;
		float _startTime = Time.realtimeSinceStartup;
		float _factor = 0f;
		float _startAlpha = (zOn ? 0f : 1f);
		float _endAlpha = (zOn ? 1f : 0f);
		Color textCol = Color.white;
		// The icon keeps the colour it had when the fade began and only its alpha changes.
		Color iconCol = this.m_BigIconTexture.color;
		while (_factor < 1f)
		{
			float _newAlpha = Mathf.Lerp(_startAlpha, _endAlpha, _factor);
			textCol.a = iconCol.a = _newAlpha;
			if (zFadeAll)
			{
				this.m_SelectedUpgradeTitle.color = textCol;
				this.m_BigIconTexture.color = iconCol;
			}
			this.m_SelectedUpgradeDescription.color = textCol;
			yield return null;
			_factor = (Time.realtimeSinceStartup - _startTime) / _timeToChange;
		}
		// Snaps to the end alpha because the last frame's factor can stop short of 1, then records
		// whether the area is now hidden.
		textCol.a = iconCol.a = _endAlpha;
		if (zFadeAll)
		{
			this.m_SelectedUpgradeTitle.color = textCol;
			this.m_BigIconTexture.color = iconCol;
		}
		this.m_SelectedUpgradeDescription.color = textCol;
		this.m_descAreaOff = !zOn;
	}

	/// <summary>
	/// Fades the buy button sprite and label to transparent over 0.4 s of real time, keeping their
	/// colours; wipeOnMainBtn restores full white.
	/// </summary>
	private IEnumerator fadeMainBtn()
	{
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		float _timeToChange = 0.4f;
		Color startTexColour = this.m_mainBuyBtnTex.color;
		Color startLabelColour = this.m_MainBuyBtnLabel.color;
		float _startTime = Time.realtimeSinceStartup;
		float _factor = 0f;
		while (_factor < 1f)
		{
			float _newAlpha = Mathf.Lerp(1f, 0f, _factor);
			startTexColour.a = _newAlpha;
			startLabelColour.a = _newAlpha;
			this.m_mainBuyBtnTex.color = startTexColour;
			this.m_MainBuyBtnLabel.color = startLabelColour;
			yield return null;
			_factor = (Time.realtimeSinceStartup - _startTime) / _timeToChange;
		}
		this.m_mainBuyBtnTex.color = new Color(startTexColour.r, startTexColour.g, startTexColour.b, 0f);
		this.m_MainBuyBtnLabel.color = new Color(startLabelColour.r, startLabelColour.g, startLabelColour.b, 0f);
	}

	/// <summary>
	/// Restores full opacity after fadeMainBtn, jumps the button just off the right edge and slides
	/// it to its stored x in 0.4 s.
	/// </summary>
	private IEnumerator wipeOnMainBtn()
	{
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		float _timeToChange = 0.4f;
		this.m_mainBuyBtnTex.color = Color.white;
		this.m_MainBuyBtnLabel.color = Color.white;
		int halfButtonWidth = this.m_mainBuyBtnTex.width / 2;
		this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_MainBuyButtonGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, halfButtonWidth);
		this.m_ScreenWiper.WipeOnScreenHorizontal(this.m_MainBuyButtonGO, this.m_mainButBtnInitialPos, _timeToChange, 0f, -1f);
	}

	/// <summary>
	/// Used by the common screen flow; it slides the list and delivery panel off with the shared
	/// wiper and drops the one-of-many grouping without clearing which button is on.
	/// </summary>
	public override IEnumerator OnScreenWipeOff()
	{
		this.commonScreenUI.ScreenWiper.WipeOffScreenHorizontal(this.m_ScrollViewContainer, 0.3f, 0f, 0f, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, 0f);
		this.commonScreenUI.ScreenWiper.WipeOffScreenHorizontal(this.m_DeliveryDescriptionArea, 0.3f, 0f, 0f, rcScreenWiper.ScreenSide.Right, rcScreenWiper.AnchorType.Centre, 0f);
		this.removeScrollViewSelection(false);
		while (this.commonScreenUI.ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Refreshes the selection before the list slides back on with the shared wiper.
	/// </summary>
	public override IEnumerator OnScreenWipeOn()
	{
		this.updateCurrentSelectedButton();
		this.commonScreenUI.ScreenWiper.WipeOnScreenHorizontal(this.m_ScrollViewContainer, this.m_scrollViewInitialPos, 0.3f, 0f, 0f);
		this.addScrollViewSelection();
		while (this.commonScreenUI.ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
	}

	private void updateCurrentSelectedButton()
	{
		// No selection changes are accepted while a purchase animation is still running or a
		// reward ad is pending.
		if (!this.m_purchaseAnimationFullyComplete)
		{
			return;
		}
		if (rcObjectMgr.fuseManager.WaitingToShowAd)
		{
			return;
		}
		bool selectionChanged = false;
		// If more than one toggle is on, the last one in the array becomes the current button;
		// every other button is drawn deselected.
		for (int i = 0; i < this.m_scrollviewButtons.Length; i++)
		{
			rcUpgradeSVButton button = this.m_scrollviewButtons[i];
			if (button.m_SelectionToggle.value)
			{
				if (button != this.m_currentSelectedButton)
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
					selectionChanged = true;
				}
				this.m_currentSelectedButton = button;
				button.SelectButton();
			}
			else
			{
				button.DeselectButton();
			}
		}
		if (this.m_playerCar != null && this.m_currentSelectedButton != null)
		{
			// The selected data is only refreshed when the car type has upgrade information;
			// otherwise the previous value remains.
			if (rtmGameData.Instance.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary.ContainsKey(this.m_playerCar.carType))
			{
				this.m_selectedUpgradeData = rtmGameData.Instance.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary[this.m_playerCar.carType].CarUpgradeInformationDictionary[(rcCarUpgradeButton.UpgradeID)this.m_currentSelectedButton.m_ButtonID];
			}
		}
		// The block runs on a new selection or once right after entering. Entering skips the icon
		// and text update, because no button needs to be selected then.
		if (selectionChanged || this.m_transitionIn)
		{
			if (!this.m_transitionIn)
			{
				string iconResourcePath = string.Concat("UpgradeTextures/", this.m_upgradeIconDictionary[(rcCarUpgradeButton.UpgradeID)this.m_currentSelectedButton.m_ButtonID]);
				this.m_BigIconTextureResourceLoader.ChangeResource(iconResourcePath);
				rcCarUpgradeData upgradeData = rtmGameData.Instance.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary[this.m_playerCar.carType].CarUpgradeInformationDictionary[(rcCarUpgradeButton.UpgradeID)this.m_currentSelectedButton.m_ButtonID];
				this.setUpgradeInfo(upgradeData);
				this.m_SelectedUpgradeDescription.text = this.m_selectedUpgradeData.LocalisedDescription;
				this.m_SelectedUpgradeTitle.text = this.m_selectedUpgradeData.LocalisedTitle;
				if (this.m_descAreaOff)
				{
					this.selectScrollViewButton();
				}
			}
			if (this.m_selectedUpgradeData != null)
			{
				int upgradeLevel = this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID];
				UpgradeDeliveryInfo deliveryInfoForUpgrade = this.getDeliveryInfoForUpgrade(this.m_selectedUpgradeData);
				// The buy button is hidden once the upgrade is past level 2 or a delivery for it
				// has a non-zero start time. Otherwise its label shows the sport price at level 1
				// and the race price at level 2.
				if (upgradeLevel > 2 || deliveryInfoForUpgrade != null && deliveryInfoForUpgrade.UpgradeTimeStamp != (long)0)
				{
					this.m_MainBuyButtonGO.SetActive(false);
				}
				else
				{
					this.m_MainBuyButtonGO.SetActive(true);
					if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
					{
						this.m_MainBuyBtnLabel.text = this.m_localisedFree;
					}
					else if (upgradeLevel != 2)
					{
						this.m_MainBuyBtnLabel.text = this.m_selectedUpgradeData.SoftCurrencyCostSport.ToString();
					}
					else
					{
						this.m_MainBuyBtnLabel.text = this.m_selectedUpgradeData.SoftCurrencyCostRace.ToString();
					}
				}
			}
			this.m_transitionIn = false;
		}
	}

	private void updateTutorial(float zDT)
	{
		// The popup waits until m_tutorialPopupTime has passed in scaled frame time, is shown at
		// most once per visit and only if the tutorial has not been seen.
		if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.UpgradesExplanation && !this.m_tutorialPopupShown && !rcTutorialController.Instance().HasUserSeenCurrentTutorial())
		{
			if (this.m_tutorialPopupTimer > this.m_tutorialPopupTime)
			{
				rcRTMTutorialPopupData tutorialPopup = new rcRTMTutorialPopupData(this.m_originalTutorialTitle, this.m_localisedTutorialMessage, this.m_localisedButtonOK, true, rcRTMStaffTextureManager.StaffMember.Mechanic, 1, null, null, true, true);
				tutorialPopup.AddExtraMessage(this.m_localisedTutorialMessage2);
				tutorialPopup.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.commonScreenUI.DismissPopupWindow);
				tutorialPopup.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
				this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, tutorialPopup, 0);
				this.m_tutorialPopupShown = true;
			}
			else
			{
				this.m_tutorialPopupTimer += zDT;
			}
		}
	}

	/// <summary>
	/// Returns the first queued delivery for this upgrade on the current car, or null when the list
	/// is empty or nothing matches. The instance created at the start is never returned.
	/// </summary>
	private UpgradeDeliveryInfo getDeliveryInfoForUpgrade(rcCarUpgradeData zUpgrade)
	{
		UpgradeDeliveryInfo upgradeDeliveryInfo = new UpgradeDeliveryInfo();
		if (rcObjectMgr.playerSettings.carUpgradesDelivery.Count <= 0)
		{
			upgradeDeliveryInfo = null;
		}
		else
		{
			foreach (UpgradeDeliveryInfo carUpgradesDelivery in rcObjectMgr.playerSettings.carUpgradesDelivery)
			{
				if (carUpgradesDelivery.UpgradeID != zUpgrade.UpgradeID || carUpgradesDelivery.CarID != this.m_playerCar.carID)
				{
					upgradeDeliveryInfo = null;
				}
				else
				{
					upgradeDeliveryInfo = carUpgradesDelivery;
					break;
				}
			}
		}
		return upgradeDeliveryInfo;
	}

	/// <summary>
	/// Only the big icon of the selected upgrade is recoloured: race colour from level 2, sport
	/// colour below. Its alpha is kept so running fades are not disturbed. Nothing changes while a
	/// purchase animation runs.
	/// </summary>
	private void setUpgradeInfo(rcCarUpgradeData zUpgradeData)
	{
		if (!this.m_purchaseAnimationRunning)
		{
			if (this.m_playerCar.carUpgradesDictionary[zUpgradeData.UpgradeID] >= 2)
			{
				if (this.m_selectedUpgradeData != null && zUpgradeData.UpgradeID == this.m_selectedUpgradeData.UpgradeID)
				{
					float alpha = this.m_BigIconTexture.color.a;
					this.m_BigIconTexture.color = new Color(this.m_raceIconColour.r, this.m_raceIconColour.g, this.m_raceIconColour.b, alpha);
				}
			}
			else if (this.m_selectedUpgradeData != null && zUpgradeData.UpgradeID == this.m_selectedUpgradeData.UpgradeID)
			{
				float alpha = this.m_BigIconTexture.color.a;
				this.m_BigIconTexture.color = new Color(this.m_sportIconColour.r, this.m_sportIconColour.g, this.m_sportIconColour.b, alpha);
			}
		}
	}

	/// <summary>
	/// Locked upgrades lose their price, NEW and delivery texts and show a padlock in the tick
	/// sprite with level 1 in sport colour.
	/// </summary>
	private void displayLockedBtn(rcUpgradeSVButton zBtn, rcCarUpgradeData zUpgrade)
	{
		zBtn.m_SoftCurrencyLabel.text = string.Empty;
		zBtn.m_NewUpgradeLabel.text = string.Empty;
		zBtn.m_DeliveryTimeLabel.text = string.Empty;
		zBtn.m_UpgradeLvlLabel.text = "1";
		zBtn.m_UpgradeLvlLabel.color = this.m_sportIconColour;
		zBtn.m_CustomShader.gameObject.GetComponent<UITexture>().color = this.m_sportIconColour;
		zBtn.m_TickSprite.spriteName = "padlock";
		zBtn.m_TickSprite.gameObject.SetActive(true);
		zBtn.m_InTransitLabel.gameObject.SetActive(false);
		zBtn.m_DollarSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Seconds left on a delivery, or float.MaxValue for null. The stage is read from the stored
	/// car with the same id. Logistics halves the time. The arrays are indexed by car type minus
	/// one. Example: a 600 s stage-one time with logistics gives 300; after 120 s, 180 remain. The
	/// result turns negative once overdue.
	/// </summary>
	public static float GetWaitTimeForDeliveryInfoForCar(UpgradeDeliveryInfo zDeliveryInfo, rtmCar zCar)
	{
		if (zDeliveryInfo != null)
		{
			long ticks = DateTime.Now.Ticks - zDeliveryInfo.UpgradeTimeStamp;
			float single = (!rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_LOGISTICS) ? 1f : 0.5f);
			// DateTime ticks are 100 ns, so multiplying by 1E-07 converts the elapsed ticks to
			// seconds.
			float single1 = (float)ticks * 1E-07f;
			if (rtmGameData.Instance.cars.GetCarWithID(zCar.carID).carUpgradesDictionary[zDeliveryInfo.UpgradeID] == 1)
			{
				return rcObjectMgr.playerSettings.Stage1DeliveryTimes[(int)zCar.carType - 1] * single - single1;
			}
			return rcObjectMgr.playerSettings.Stage2DeliveryTimes[(int)zCar.carType - 1] * single - single1;
		}
		return float.MaxValue;
	}

	private void displayNormalBtn(rcUpgradeSVButton zBtn, rcCarUpgradeData zUpgrade, ref bool zWaitingDelivery)
	{
		zBtn.m_TickSprite.spriteName = "tick";
		zBtn.m_TickSprite.gameObject.SetActive(false);
		// The level label and colours follow the stored level. Level 2 shows the NEW label, and
		// level 3 or more is shown as "2" in race colour with NEW hidden.
		if (this.m_playerCar != null)
		{
			zBtn.m_UpgradeLvlLabel.text = this.m_playerCar.carUpgradesDictionary[zUpgrade.UpgradeID].ToString();
			if (this.m_playerCar.carUpgradesDictionary[zUpgrade.UpgradeID] >= 2)
			{
				zBtn.m_CustomShader.gameObject.GetComponent<UITexture>().color = this.m_raceIconColour;
				if (this.m_playerCar.carUpgradesDictionary[zUpgrade.UpgradeID] != 2)
				{
					zBtn.m_NewUpgradeLabel.color = this.m_whiteNoAlpha;
					zBtn.m_UpgradeLvlLabel.text = "2";
					zBtn.m_UpgradeLvlLabel.color = this.m_raceIconColour;
				}
				else
				{
					zBtn.m_NewUpgradeLabel.color = Color.white;
					zBtn.m_UpgradeLvlLabel.color = this.m_raceIconColour;
				}
			}
			else
			{
				zBtn.m_CustomShader.gameObject.GetComponent<UITexture>().color = this.m_sportIconColour;
				zBtn.m_NewUpgradeLabel.color = this.m_whiteNoAlpha;
				zBtn.m_UpgradeLvlLabel.color = this.m_sportIconColour;
			}
			this.setUpgradeInfo(zUpgrade);
		}
		UpgradeDeliveryInfo deliveryInfoForUpgrade = this.getDeliveryInfoForUpgrade(zUpgrade);
		if (deliveryInfoForUpgrade != null)
		{
			long ticks = DateTime.Now.Ticks - deliveryInfoForUpgrade.UpgradeTimeStamp;
			zBtn.m_NewUpgradeLabel.color = this.m_whiteNoAlpha;
			float single = (float)ticks * 1E-07f;
			float waitTimeForDeliveryInfoForCar = rcScreen_Upgrades.GetWaitTimeForDeliveryInfoForCar(deliveryInfoForUpgrade, this.m_playerCar);
			// A delivery younger than half a second is skipped this frame, so its labels keep
			// their old values and the delivery panel stays hidden.
			if (single >= 0.5f)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds((double)waitTimeForDeliveryInfoForCar);
				string str = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				// One is added before truncating, so 2 minutes left costs (int)(0.8 + 1) = 1; the
				// zero check lifts a result of 0 to 1, and a free skip overrides both to 0.
				int skipCost = (int)(timeSpan.TotalMinutes * (double)this.m_goldPerMinute + 1);
				if (skipCost == 0)
				{
					skipCost = 1;
				}
				if (deliveryInfoForUpgrade.isFreeSkip)
				{
					skipCost = 0;
				}
				zBtn.m_DeliveryTimeLabel.text = str;
				zBtn.m_InTransitLabel.gameObject.SetActive(true);
				this.setButtonPriceLabel(zBtn, string.Empty, false);
				// Only the selected upgrade feeds the delivery panel: it sets the flag that shows
				// the panel, the skip price and the countdown.
				if (this.m_selectedUpgradeData != null && this.m_selectedUpgradeData.UpgradeID == zUpgrade.UpgradeID)
				{
					zWaitingDelivery = true;
					this.m_skipCost = skipCost;
					this.m_deliveryDescriptionTimeLabel.text = str;
					this.m_deliveryCostLabel.text = (deliveryInfoForUpgrade.isFreeSkip ? this.m_localisedFree : this.m_skipCost.ToString());
				}
			}
		}
		else
		{
			zBtn.m_DeliveryTimeLabel.text = string.Empty;
			// Without a delivery, level 1 shows the sport price, level 2 the race price and level
			// 3 a tick with no price; the " " passed there is ignored because the price side is
			// off.
			if (this.m_playerCar.carUpgradesDictionary[zUpgrade.UpgradeID] == 1)
			{
				zBtn.m_TickSprite.gameObject.SetActive(false);
				zBtn.m_InTransitLabel.gameObject.SetActive(false);
				this.setButtonPriceLabel(zBtn, zUpgrade.SoftCurrencyCostSport.ToString(), true);
			}
			else if (this.m_playerCar.carUpgradesDictionary[zUpgrade.UpgradeID] != 2)
			{
				if (this.m_playerCar.carUpgradesDictionary[zUpgrade.UpgradeID] == 3)
				{
					this.setButtonPriceLabel(zBtn, " ", false);
					zBtn.m_InTransitLabel.gameObject.SetActive(false);
					zBtn.m_TickSprite.gameObject.SetActive(true);
				}
			}
			else
			{
				zBtn.m_TickSprite.gameObject.SetActive(false);
				zBtn.m_InTransitLabel.gameObject.SetActive(false);
				this.setButtonPriceLabel(zBtn, zUpgrade.SoftCurrencyCostRace.ToString(), true);
			}
		}
	}

	/// <summary>
	/// Redraws every button from the current car's upgrade data, then shows the delivery panel only
	/// if the selected upgrade reported a running countdown.
	/// </summary>
	private void updateUpgradeDisplay()
	{
		bool waitingDelivery = false;
		for (int i = 0; i < this.m_scrollviewButtons.Length; i++)
		{
			// The dictionary indexer throws if an upgrade id is missing for this car type, so the
			// null test only covers stored null values.
			rcCarUpgradeData upgradeData = rtmGameData.Instance.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary[this.m_playerCar.carType].CarUpgradeInformationDictionary[(rcCarUpgradeButton.UpgradeID)this.m_scrollviewButtons[i].m_ButtonID];
			if (upgradeData != null)
			{
				if (upgradeData.IsAvailable)
				{
					this.displayNormalBtn(this.m_scrollviewButtons[i], upgradeData, ref waitingDelivery);
				}
				else
				{
					this.displayLockedBtn(this.m_scrollviewButtons[i], upgradeData);
				}
			}
		}
		this.m_DeliveryDescriptionArea.gameObject.SetActive(waitingDelivery);
		// The main buy label is rewritten every frame: free during the tutorial, race price at
		// level 2, sport price otherwise.
		if (this.m_selectedUpgradeData != null)
		{
			this.upgradeState = this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID];
			if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
			{
				this.m_MainBuyBtnLabel.text = this.m_localisedFree;
			}
			else if (this.upgradeState != 2)
			{
				this.m_MainBuyBtnLabel.text = this.m_selectedUpgradeData.SoftCurrencyCostSport.ToString();
			}
			else
			{
				this.m_MainBuyBtnLabel.text = this.m_selectedUpgradeData.SoftCurrencyCostRace.ToString();
			}
		}
	}

	private void instantiateButtons()
	{
		// The button count and titles come from the COMPACT car type; later lookups by id for
		// other car types need the same upgrade ids.
		rcCarUpgradeInformation compactUpgradeInfo = rtmGameData.Instance.carTypeUpgradeInformation.CarTypeUpgradeInfoDictionary[rtmCar.CarTypes.COMPACT];
		this.m_scrollviewButtons = new rcUpgradeSVButton[compactUpgradeInfo.CarUpgradeInformationDictionary.Count];
		UnityEngine.Object buttonPrefab = Resources.Load("SystemPrefabs/UpgradeSVElement");
		UnityEngine.Object headerPrefab = Resources.Load("SystemPrefabs/ScrollViewHeader");
		int slotY = 0;
		for (int i = 0; i < compactUpgradeInfo.CarUpgradeInformationDictionary.Count; i++)
		{
			// Every four upgrades start a new section with a header. The header sits 25 units
			// above the next slot and the first button 50 below the header. Buttons are then
			// spaced 100 apart: header at 25, buttons at -50, -150, -250 and -350, next header at
			// -425.
			if (i % 4 == 0)
			{
				slotY = slotY + 25;
				GameObject headerObject = (GameObject)UnityEngine.Object.Instantiate(headerPrefab);
				headerObject.transform.parent = this.m_ScrollViewGrid.transform;
				headerObject.transform.localScale = Vector3.one;
				headerObject.transform.localPosition = new Vector3(0f, (float)slotY, 0f);
				rcRTMScrollViewHeader header = headerObject.GetComponent<rcRTMScrollViewHeader>();
				slotY = slotY - 75;
				// Index 0 starts the power section, index 4 handling and any other header (index 8
				// with twelve upgrades) efficiency, matching the id order in AwakeManual.
				if (i == 0)
				{
					header.m_Label.text = this.m_localisedPower;
				}
				else if (i != 4)
				{
					header.m_Label.text = this.m_localisedEfficiency;
				}
				else
				{
					header.m_Label.text = this.m_localisedHandling;
				}
			}
			GameObject buttonObject = (GameObject)UnityEngine.Object.Instantiate(buttonPrefab);
			buttonObject.transform.parent = this.m_ScrollViewGrid.transform;
			buttonObject.transform.localPosition = new Vector3(0f, (float)slotY, 0f);
			buttonObject.transform.localScale = Vector3.one;
			rcUpgradeSVButton button = buttonObject.GetComponent<rcUpgradeSVButton>();
			rcCarUpgradeData upgradeData = compactUpgradeInfo.CarUpgradeInformationDictionary[(rcCarUpgradeButton.UpgradeID)(i + 1)];
			button.m_ButtonMainLabel.text = upgradeData.LocalisedTitle;
			button.m_CustomShader.m_AtlasKey = this.GetSpriteForUpgrade((rcCarUpgradeButton.UpgradeID)(i + 1));
			button.m_CustomShader.m_MaintainOriginalDimensions = true;
			button.m_CustomShader.Initialise();
			button.m_SoftCurrencyLabel.color = this.m_greenColour;
			button.m_NewUpgradeLabel.text = this.m_localisedNew;
			button.m_SelectionToggle.value = false;
			// The button id is the enum value i + 1, used everywhere else as the key into the
			// upgrade dictionaries.
			button.m_ButtonID = i + 1;
			button.m_NewUpgradeLabel.color = this.m_whiteNoAlpha;
			button.m_UpgradeLvlLabel.color = this.m_whiteNoAlpha;
			this.m_scrollviewButtons[i] = button;
			slotY = slotY - 100;
		}
		this.m_currentSelectedButton = null;
	}

	/// <summary>
	/// Drops the texture references and clears the flag so the next visit acquires the side and top
	/// views again.
	/// </summary>
	private void unloadTexs()
	{
		this.m_CarSideTex.mainTexture = null;
		this.m_CarTopTex.mainTexture = null;
		this.m_BigCarTex.GetComponent<UITexture>().mainTexture = null;
		this.m_hasSetUpTexs = false;
	}

	/// <summary>
	/// Atlas key for the small button icon; an id not listed gives an empty key.
	/// </summary>
	private string GetSpriteForUpgrade(rcCarUpgradeButton.UpgradeID upgradeID)
	{
		switch (upgradeID)
		{
			case rcCarUpgradeButton.UpgradeID.UPGRADE_POWER01:
			{
				return "camshaft";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_POWER02:
			{
				return "exhaust";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_POWER03:
			{
				return "intake";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_POWER04:
			{
				return "engineblock";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING01:
			{
				return "rollbar";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING02:
			{
				return "shockabsorbers";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING03:
			{
				return "steering";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_HANDLING04:
			{
				return "rollcage";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY01:
			{
				return "fuelfilter";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY02:
			{
				return "tyres";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY03:
			{
				return "weight";
			}
			case rcCarUpgradeButton.UpgradeID.UPGRADE_EFFICIENCY04:
			{
				return "aerodynamics";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// True shows the currency sprite with the given text; false hides the sprite and blanks the
	/// label whatever text was passed.
	/// </summary>
	private void setButtonPriceLabel(rcUpgradeSVButton zBtn, string zString, bool zIsLeft)
	{
		zBtn.m_DollarSprite.gameObject.SetActive(zIsLeft);
		if (!zIsLeft)
		{
			zBtn.m_SoftCurrencyLabel.text = string.Empty;
		}
		else
		{
			zBtn.m_SoftCurrencyLabel.text = zString;
		}
	}

	private void purchaseSelectedUpgrade(bool premiumCurrency)
	{
		if (this.m_playerCar != null)
		{
			rcRTMBuyPopupData _rcRTMBuyPopupDatum = new rcRTMBuyPopupData(0, 0, rcRTMEventHub.PurchaseType.upgrade, this.m_selectedUpgradeData.OriginalTitle, string.Empty, string.Empty, string.Empty, string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);
			this.upgradeState = this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID];
			// Level 1 uses the sport costs and level 2 the race costs; any other level returns
			// without opening a popup.
			if (this.upgradeState != 1)
			{
				if (this.upgradeState != 2)
				{
					return;
				}
				this.softCost = this.m_selectedUpgradeData.SoftCurrencyCostRace;
				this.premiumCost = this.m_selectedUpgradeData.PremiumCurrencyCostRace;
			}
			else
			{
				this.softCost = this.m_selectedUpgradeData.SoftCurrencyCostSport;
				this.premiumCost = this.m_selectedUpgradeData.PremiumCurrencyCostSport;
			}
			// The currency not chosen is set to -1 in the popup data, and the matching purchase
			// callback reads the other one back from these fields.
			if (premiumCurrency)
			{
				this.softCost = -1;
			}
			else
			{
				this.premiumCost = -1;
			}
			_rcRTMBuyPopupDatum = new rcRTMBuyPopupData(this.premiumCost, this.softCost, rcRTMEventHub.PurchaseType.upgrade, this.m_selectedUpgradeData.OriginalTitle, "LABEL_PURCHASE", Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"), this.m_selectedUpgradeData.OriginalTitle, string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);
			// During the upgrades tutorial the popup is forced free and the soft cost shown is 0.
			if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
			{
				_rcRTMBuyPopupDatum.forceFree = true;
				_rcRTMBuyPopupDatum.m_softCost = 0;
				_rcRTMBuyPopupDatum.m_ForceSoftFree = true;
			}
			rcRTMPopupBase.PopupButtonPressed _popupButtonPressed1 = () => {
				commonScreenUI.DismissPopupWindow();
			};

			_rcRTMBuyPopupDatum.m_NoButtonPressed = _popupButtonPressed1;
			_rcRTMBuyPopupDatum.m_UpgradeTex = this.m_BigIconTexture.mainTexture;
			// The popup gets the screen's own big icon texture, which stays in use after the popup
			// closes.
			_rcRTMBuyPopupDatum.unloadTextureOnDismiss = false;
			if (premiumCurrency)
			{
				_rcRTMBuyPopupDatum.m_PremiumButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.PurchaseUpgradePremium);
			}
			else
			{
				_rcRTMBuyPopupDatum.m_SoftButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.PurchaseUpgradeSoft);
			}
			this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Buy, _rcRTMBuyPopupDatum, 0);
		}
	}

	private void PurchaseUpgradeSoft()
	{
		bool flag = false;
		// The tutorial purchase is free; this check runs again because softCost was set from the
		// data when the popup opened.
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
		{
			this.softCost = 0;
		}
		if (ProfileManager.Instance().purseManager.HasEnoughSoftCurrency(this.softCost, true))
		{
			ProfileManager.Instance().purseManager.SpendSoftCurrency(this.softCost, "upgrade", true);
			UpgradeDeliveryInfo upgradeDeliveryInfo = new UpgradeDeliveryInfo()
			{
				CarID = this.m_playerCar.carID,
				UpgradeID = this.m_selectedUpgradeData.UpgradeID,
				UpgradeTimeStamp = DateTime.Now.Ticks
			};
			flag = true;
			rtmGameData.Instance.AddUserXP(rtmGameData.Instance.gameValues.buyUpgradeExperienceReward);
			rcObjectMgr.playerSettings.HasPurchasedFirstUpgrade = 1;
			this.fadeDescArea(false, false);
			this.m_MainBuyButtonGO.SetActive(false);
			// Level 2 always queues a delivery. Level 1 queues one only when the car type has a
			// non-zero stage-one time. Otherwise the level rises at once and the celebration runs
			// on the bought button.
			if (this.upgradeState != 1)
			{
				rcObjectMgr.playerSettings.carUpgradesDelivery.Add(upgradeDeliveryInfo);
				this.wipeDescriptionAreaAcrossScreen(false, true, 0.75f, false, 0f);
				rcObjectMgr.notificationsManager.ForceScheduleNotification();
			}
			else if (rcObjectMgr.playerSettings.Stage1DeliveryTimes[(int)this.m_playerCar.carType - 1] != 0)
			{
				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
				{
					rcRTMOKPopupData _rcRTMOKPopupDatum = new rcRTMOKPopupData(this.m_original_TUT_UPGRADES_DELIVERY_TITLE, (rcObjectMgr.playerSettings.ShouldOfferRewardVideosDelivery ? this.m_localised_TUT_UPGRADES_DELIVERY_MESSAGE_VIDEO : this.m_localised_TUT_UPGRADES_DELIVERY_MESSAGE_NOVIDEO), this.m_localisedButtonOK, rcRTMStaffTextureManager.StaffMember.Mechanic, 0)
					{
						m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy,
						m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.commonScreenUI.DismissPopupWindow)
					};
					this.commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.OK, _rcRTMOKPopupDatum, 0));
					// The tutorial delivery popup is queued behind the current one, and that
					// delivery's skip costs nothing.
					upgradeDeliveryInfo.isFreeSkip = true;
				}
				rcObjectMgr.playerSettings.carUpgradesDelivery.Add(upgradeDeliveryInfo);
				this.wipeDescriptionAreaAcrossScreen(false, true, 0.75f, false, 0f);
				rcObjectMgr.notificationsManager.ForceScheduleNotification();
			}
			else
			{
				this.m_playerCar.carUpgradesDictionary[upgradeDeliveryInfo.UpgradeID]++;
				this.RunCelebration(this.m_currentSelectedButton, flag, 0.75f);
			}
			if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.UpgradesExplanation))
			{
				rcTutorialController.Instance().UserSeenCurrentTutorial();
				rcTutorialController.Instance().CompleteCurrentTutorial();
				rcObjectMgr.fuseManager.PostUserFunnelEvent("End Upgrades", false);
				this.commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
			}
			// The purchase event is sent only after the celebration, if any, has fully finished.
			base.StartCoroutine(this.SignalAttemptedToBuy(flag, true, this.m_selectedUpgradeData.UpgradeID, this.softCost));
			ProfileManager.Instance().Save(false);
		}
		// The popup is dismissed whether or not the currency check passed.
		this.commonScreenUI.DismissPopupWindow();
	}

	/// <summary>
	/// Holds back the purchase event until m_purchaseAnimationFullyComplete is true again, so it
	/// fires after the celebration.
	/// </summary>
	private IEnumerator SignalAttemptedToBuy(bool zPurchaseSuceeded, bool zIsSoft, rcCarUpgradeButton.UpgradeID zUpgradeID, int cost)
	{
		while (!this.m_purchaseAnimationFullyComplete)
		{
			yield return null;
		}
		rcObjectMgr.eventHub.AttemptedToBuy(rcRTMEventHub.PurchaseType.upgrade, zPurchaseSuceeded, zIsSoft, zUpgradeID, cost);
	}

	private void PurchaseUpgradePremium()
	{
		bool flag = false;
		// Premium purchases always add a delivery. Level 1 then runs the celebration on the bought
		// button; level 2 only wipes the description area.
		if (ProfileManager.Instance().purseManager.HasEnoughPremiumCurrency(this.premiumCost, true))
		{
			ProfileManager.Instance().purseManager.SpendPremiumCurrency(this.premiumCost, "upgrade", true);
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_PURCHASE_UPGRADE");
			UpgradeDeliveryInfo upgradeDeliveryInfo = new UpgradeDeliveryInfo()
			{
				CarID = this.m_playerCar.carID,
				UpgradeID = this.m_selectedUpgradeData.UpgradeID,
				UpgradeTimeStamp = DateTime.Now.Ticks
			};
			rcObjectMgr.playerSettings.carUpgradesDelivery.Add(upgradeDeliveryInfo);
			flag = true;
			rtmGameData.Instance.AddUserXP(rtmGameData.Instance.gameValues.buyUpgradeExperienceReward);
			rcObjectMgr.playerSettings.HasPurchasedFirstUpgrade = 1;
			ProfileManager.Instance().Save(false);
			this.fadeDescArea(false, false);
			this.m_MainBuyButtonGO.SetActive(false);
			if (this.upgradeState != 1)
			{
				this.wipeDescriptionAreaAcrossScreen(false, true, 0.75f, false, 0f);
			}
			else
			{
				this.RunCelebration(this.m_currentSelectedButton, flag, 0.75f);
			}
			base.StartCoroutine(this.SignalAttemptedToBuy(flag, false, this.m_selectedUpgradeData.UpgradeID, this.premiumCost));
		}
		this.commonScreenUI.DismissPopupWindow();
	}

	private void setGridPosLabel()
	{
		rcQualifyData currentQualifyData = new rcQualifyData();
		rcScreen_Qualify.GetQualifyData(ref currentQualifyData);
		rcQualifyData.QualifyData qualifyData = currentQualifyData.GetQualifyData();
		// The qualify position is zero-based, so one is added. A smaller number than the last
		// recorded one is an improvement and plays the flare.
		int carPosition = qualifyData.CarPosition + 1;
		if (this.m_currentGridPos != -1 && carPosition < this.m_currentGridPos)
		{
			this.animateFlareForNewGridPos();
		}
		this.m_currentGridPos = carPosition;
		this.m_GridPosLabel.text = carPosition.ToString();
		if (carPosition == 1)
		{
			this.m_GridPosLabel.text = string.Concat(this.m_GridPosLabel.text, this.m_localisedPosition1st);
		}
		else if (carPosition == 2)
		{
			this.m_GridPosLabel.text = string.Concat(this.m_GridPosLabel.text, this.m_localisedPosition2nd);
		}
		else if (carPosition != 3)
		{
			this.m_GridPosLabel.text = string.Concat(this.m_GridPosLabel.text, this.m_localisedPosition4th);
		}
		else
		{
			this.m_GridPosLabel.text = string.Concat(this.m_GridPosLabel.text, this.m_localisedPosition3rd);
		}
	}

	private void disableMainButtons()
	{
		// Disables main grid buttons 0 to 5 and then selects button 4.
		int[] buttonIndices = new int[6];
		for (int i = 0; i < buttonIndices.Length; i++)
		{
			buttonIndices[i] = i;
		}
		this.commonScreenUI.mainButtonGrid.SetButtonsEnabled(false, buttonIndices);
		this.commonScreenUI.mainButtonGrid.SelectButton(4);
	}

	private UpgradeDeliveryInfo getDeliveryInfoForSelectedUpgrade()
	{
		foreach (UpgradeDeliveryInfo carUpgradesDelivery in rcObjectMgr.playerSettings.carUpgradesDelivery)
		{
			// Skips entries for other upgrades or cars, and returns nothing once the car's level
			// for the selected upgrade is outside 1 to 2.
			if (carUpgradesDelivery.UpgradeID != this.m_selectedUpgradeData.UpgradeID || carUpgradesDelivery.CarID != this.m_playerCar.carID || this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID] != 1 && this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID] != 2)
			{
				continue;
			}
			return carUpgradesDelivery;
		}
		return null;
	}

	private void OnWatchedVideo()
	{
		UpgradeDeliveryInfo deliveryInfoForSelectedUpgrade = this.getDeliveryInfoForSelectedUpgrade();
		// 6,000,000,000 ticks is 600 seconds, so a watched video moves the delivery start ten
		// minutes earlier. A wait of zero or less then runs the celebration; any other result only
		// logs a partial skip.
		deliveryInfoForSelectedUpgrade.UpgradeTimeStamp = deliveryInfoForSelectedUpgrade.UpgradeTimeStamp - 6000000000L;
		if (rcScreen_Upgrades.GetWaitTimeForDeliveryInfoForCar(deliveryInfoForSelectedUpgrade, this.m_playerCar) <= 0f)
		{
			this.RunCelebration(null, true, 0.75f);
			rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", "SkipFullDelivery_VideoWatched", deliveryInfoForSelectedUpgrade.UpgradeID.ToString(), (long)600);
		}
		else
		{
			rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", "SkipPartialDelivery_VideoWatched", deliveryInfoForSelectedUpgrade.UpgradeID.ToString(), (long)600);
		}
		FuseSDK.RegisterEvent("game", "SkipDelivery", "Video", "Count", 1.0);
	}

	private void OnSkipDeliveryPressed(bool spendGold)
	{
		bool flag = false;
		// Passing false skips the currency check and the charge; with true, a shortfall sends
		// FailedToBuy instead.
		if (ProfileManager.Instance().purseManager.HasEnoughPremiumCurrency(this.m_skipCost, true) || !spendGold)
		{
			this.m_MainBuyButtonGO.SetActive(false);
			UpgradeDeliveryInfo deliveryInfoForSelectedUpgrade = this.getDeliveryInfoForSelectedUpgrade();
			if (spendGold)
			{
				ProfileManager.Instance().purseManager.SpendPremiumCurrency(this.m_skipCost, "Skip Delivery", true);
				FuseSDK.RegisterEvent("game", "SkipDelivery", "Gold", "Cost", (double)this.m_skipCost);
				// A skip price of zero or less, such as a free tutorial skip, is logged as free
				// rather than as a gold purchase.
				if (this.m_skipCost <= 0)
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "SkipDelivery_Free", deliveryInfoForSelectedUpgrade.UpgradeID.ToString(), (long)this.m_skipCost);
				}
				else
				{
					rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", "SkipDelivery_Gold", deliveryInfoForSelectedUpgrade.UpgradeID.ToString(), (long)this.m_skipCost);
				}
			}
			flag = true;
			// The level is raised on the stored car with this id and the delivery is removed from
			// the queue before saving.
			rtmGameData.Instance.cars.GetCarWithID(this.m_playerCar.carID).carUpgradesDictionary[deliveryInfoForSelectedUpgrade.UpgradeID]++;
			rcObjectMgr.playerSettings.carUpgradesDelivery.Remove(deliveryInfoForSelectedUpgrade);
			ProfileManager.Instance().Save(false);
		}
		else if (spendGold)
		{
			rcObjectMgr.eventHub.FailedToBuy(rcRTMEventHub.PurchaseType.upgrade, false, "Delivery");
		}
		if (flag)
		{
			rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_PURCHASE_UPGRADE");
			this.RunCelebration(null, true, 0.75f);
		}
	}

	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		this.m_localisedButtonOK = Localization.Get("BUTTON_OK");
		// The m_original fields hold raw keys, which the popups receive as titles; the m_localised
		// fields hold text already looked up.
		this.m_originalTutorialTitle = "TITLE_UPGRADES";
		this.m_localisedTutorialMessage = Localization.Get("TUT_MESSAGE_UPGRADES");
		this.m_localisedTutorialMessage2 = Localization.Get("UPGRADES_FREE_UPGRADE_DESC");
		this.m_localisedPower = Localization.Get("QUALIFY_POWER");
		this.m_localisedHandling = Localization.Get("QUALIFY_HANDLING");
		this.m_localisedEfficiency = Localization.Get("QUALIFY_EFFICIENCY");
		this.m_localisedPosition1st = Localization.Get("POSITION_1ST");
		this.m_localisedPosition2nd = Localization.Get("POSITION_2ND");
		this.m_localisedPosition3rd = Localization.Get("POSITION_3RD");
		this.m_localisedPosition4th = Localization.Get("POSITION_4TH");
		this.m_original_TUT_STAGE2_UPGRADE_TITLE = "TUT_STAGE2_UPGRADE_TITLE";
		this.m_localised_TUT_STAGE2_UPGRADE_INTRO = Localization.Get("TUT_STAGE2_UPGRADE_INTRO");
		this.m_original_TUT_UPGRADES_DELIVERY_TITLE = "UPGRADES_DELIVERY_TITLE";
		this.m_localised_TUT_UPGRADES_DELIVERY_MESSAGE_VIDEO = Localization.Get("UPGRADES_DELIVERY_MESSAGE_VIDEO");
		this.m_localised_TUT_UPGRADES_DELIVERY_MESSAGE_NOVIDEO = Localization.Get("UPGRADES_DELIVERY_MESSAGE_NO_VIDEO");
		this.m_originalLocked = "TITLE_LOCKED";
		this.m_localisedFree = Localization.Get("STAFF_FREE");
		this.m_localisedNew = Localization.Get("LABEL_NEW");
	}

	private void animateCarStats(float zDelay, float zDuration, bool zAnimateUpgradeStats = true)
	{
		base.StartCoroutine(this.animateCarUpdateStats(zDelay, zDuration, zAnimateUpgradeStats));
	}

	/// <summary>
	/// Starts the celebration. The list slides off after zPause when the purchase succeeded, the
	/// preview layers are cleared, and the big car slides on followed by the icon flight. Both
	/// purchase flags change here and are reset by the coroutines that follow.
	/// </summary>
	public void RunCelebration(rcUpgradeSVButton zButton, bool zPurchaseSucceeded, float zPause = 0f)
	{
		this.wipeDescriptionAreaAcrossScreen(false, true, 0f, zPurchaseSucceeded, zPause);
		this.removeUpgradesForStatBars();
		this.removeUpgradesForProgBars();
		base.StartCoroutine(this.e_wipeOnBigCar(zButton, zPause));
		this.m_purchaseAnimationRunning = true;
		this.m_purchaseAnimationFullyComplete = false;
	}

	private IEnumerator e_bringUpgradeToCar(rcUpgradeSVButton zButton)
	{
		// The icon starts its flight 0.75 s in, after which the bar animations and the title fade
		// follow its distance along the spline.
		yield return new WaitForSeconds(0.75f);
		rcSplineFollower iconFollower = this.m_BigIconTexture.GetComponent<rcSplineFollower>();
		iconFollower.enabled = true;
		base.StartCoroutine(this.e_runPurchaseAnimationForProgBars(iconFollower));
		base.StartCoroutine(this.e_runPurchaseAnimationForStatBars(iconFollower, zButton));
		base.StartCoroutine(this.e_FadeOffTitleForAnimation(iconFollower));
		while (iconFollower.timeM < this.m_iconSplineMidPoint)
		{
			yield return null;
		}
		// From the midpoint the icon fades over the remaining distance: with a length of 300 and a
		// start at 167, alpha is 0.5 at about 233.5.
		float fadeStartTimeM = iconFollower.timeM;
		float fadeDistance = iconFollower.spline.splineLength - fadeStartTimeM;
		Color iconColour = this.m_BigIconTexture.color;
		while (iconFollower.timeM < iconFollower.spline.splineLength)
		{
			this.m_BigIconTexture.color = new Color(iconColour.r, iconColour.g, iconColour.b, Mathf.Lerp(1f, 0f, (iconFollower.timeM - fadeStartTimeM) / fadeDistance));
			yield return null;
		}
		this.m_BigIconTexture.color = new Color(iconColour.r, iconColour.g, iconColour.b, 0f);
		// The follower is reset and disabled so the next purchase starts the icon from the
		// beginning of the spline.
		iconFollower.Reset();
		iconFollower.enabled = false;
		this.m_purchaseAnimationRunning = false;
		this.m_boughtAnUpgrade = true;
		if (this.m_tutorialPopupShown)
		{
			rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Menu, 5);
		}
	}

	/// <summary>
	/// Fades the title from white to clear over the spline distance left when this coroutine
	/// starts.
	/// </summary>
	private IEnumerator e_FadeOffTitleForAnimation(rcSplineFollower zFollower)
	{
		float _startTimeM = zFollower.timeM;
		float _distanceToTravel = zFollower.spline.splineLength - _startTimeM;
		while (zFollower.timeM < zFollower.spline.splineLength)
		{
			this.m_SelectedUpgradeTitle.color = Color.Lerp(Color.white, this.m_whiteNoAlpha, (zFollower.timeM - _startTimeM) / _distanceToTravel);
			yield return null;
		}
		this.m_SelectedUpgradeTitle.color = this.m_whiteNoAlpha;
	}

	/// <summary>
	/// Time-based version used by cancel: the title, and optionally the icon's alpha, fade out over
	/// zTime seconds of real time.
	/// </summary>
	private IEnumerator e_FadeOffTitleForAnimation(float zTime, bool zFadeBigIcon)
	{
		float startTime = Time.realtimeSinceStartup;
		float factor = 0f;
		Color startBigIconColour = this.m_BigIconTexture.color;
		Color endBigIconColour = this.m_BigIconTexture.color;
		endBigIconColour.a = 0f;
		while (factor < 1f)
		{
			this.m_SelectedUpgradeTitle.color = Color.Lerp(Color.white, this.m_whiteNoAlpha, factor);
			if (zFadeBigIcon)
			{
				this.m_BigIconTexture.color = Color.Lerp(startBigIconColour, endBigIconColour, factor);
			}
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / zTime;
		}
		this.m_SelectedUpgradeTitle.color = this.m_whiteNoAlpha;
		if (zFadeBigIcon)
		{
			this.m_BigIconTexture.color = endBigIconColour;
		}
	}

	/// <summary>
	/// After the wipes, the NEW and level labels blink four times; each blink is a 0.4 s fade in
	/// and a 0.4 s fade out. A last 0.4 s fade-in leaves both fully visible, about 3.6 s in all.
	/// </summary>
	private IEnumerator e_runNewUpgradeFadeForButton(rcUpgradeSVButton zButton)
	{
		while (m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		int numTimesToPulse = 4;
		int timesPulsed = 0;
		float timeToPulse = 0.4f;
		bool pulseUp = true;
		Color colour = m_whiteNoAlpha;
		Color upgradeColour = m_raceIconColour;
		while (timesPulsed < numTimesToPulse)
		{
			for (int i = 0; i < 2; i++)
			{
				float startTime = Time.realtimeSinceStartup;
				float factor = 0f;
				while (factor < 1f)
				{
					float alpha = Mathf.Lerp((pulseUp ? 0f : 1f), (pulseUp ? 1f : 0f), Easing.EaseInOut((double)factor, EasingType.Linear));
					colour.a = alpha;
					upgradeColour.a = alpha;
					zButton.m_NewUpgradeLabel.color = colour;
					zButton.m_UpgradeLvlLabel.color = upgradeColour;
					yield return null;
					factor = (Time.realtimeSinceStartup - startTime) / timeToPulse;
				}
				upgradeColour.a = (pulseUp ? 1f : 0f);
				colour.a = upgradeColour.a;
				zButton.m_NewUpgradeLabel.color = colour;
				zButton.m_UpgradeLvlLabel.color = upgradeColour;
				pulseUp = !pulseUp;
			}
			timesPulsed++;
		}
		float startTime2 = Time.realtimeSinceStartup;
		float factor2 = 0f;
		while (factor2 < 1f)
		{
			float alpha2 = Mathf.Lerp(0f, 1f, Easing.EaseInOut((double)factor2, EasingType.Linear));
			colour.a = alpha2;
			upgradeColour.a = alpha2;
			zButton.m_NewUpgradeLabel.color = colour;
			zButton.m_UpgradeLvlLabel.color = upgradeColour;
			yield return null;
			factor2 = (Time.realtimeSinceStartup - startTime2) / timeToPulse;
		}
		upgradeColour.a = 1f;
		colour.a = upgradeColour.a;
		zButton.m_NewUpgradeLabel.color = colour;
		zButton.m_UpgradeLvlLabel.color = upgradeColour;
	}

	private IEnumerator e_runPurchaseAnimationForStatBars(rcSplineFollower zFollower, rcUpgradeSVButton zButton)
	{
		while (zFollower.timeM < this.m_iconSplineMidPoint)
		{
			yield return null;
		}
		float drainStartTimeM = zFollower.timeM;
		float drainDistance = zFollower.spline.splineLength - drainStartTimeM;
		// The nine stat bars drain from their current value to zero between the midpoint and the
		// end of the spline, then snap to zero.
		float[] startValues = new float[9];
		for (int i = 0; i < startValues.Length; i++)
		{
			startValues[i] = this.m_ExtraStatsProgressBars[i].m_MainProgressValue;
		}
		while (zFollower.timeM < zFollower.spline.splineLength)
		{
			for (int j = 0; j < startValues.Length; j++)
			{
				float drainedValue = Mathf.Lerp(startValues[j], 0f, (zFollower.timeM - drainStartTimeM) / drainDistance);
				this.m_ExtraStatsProgressBars[j].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, drainedValue, 0f);
			}
			yield return null;
		}
		for (int k = 0; k < startValues.Length; k++)
		{
			this.m_ExtraStatsProgressBars[k].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, 0f, 0f);
		}
		// After a 0.4 s pause the bars grow to the car's new stats without a preview layer. 1.45 s
		// later the big car leaves, the list returns and the bought button blinks.
		yield return new WaitForSeconds(0.4f);
		this.animateCarStats(0f, 0.6f, false);
		yield return new WaitForSeconds(1.45f);
		this.m_ScreenWiper.WipeOffScreenHorizontal(this.m_BigCarTex, 0.63f, -1f, -1f, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Right, 0f);
		this.wipeScrollViewAcrossScreen(true, -1f);
		if (zButton != null)
		{
			base.StartCoroutine(this.e_runNewUpgradeFadeForButton(zButton));
		}
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		// The grid position is refreshed only after every wipe has ended, and the purchase
		// animation is then marked fully complete.
		this.setGridPosLabel();
		this.m_purchaseAnimationFullyComplete = true;
	}

	private IEnumerator e_runPurchaseAnimationForProgBars(rcSplineFollower zFollower)
	{
		// UpgradeType minus one picks the bar: 0 power, 1 handling, anything else efficiency. Only
		// that stat's new value is set, so the sum of the three new values equals it.
		int statIndex = (int)this.m_selectedUpgradeData.UpgradeType - 1;
		float lerpStartTimeM = zFollower.timeM;
		float markerDistance = zFollower.spline.splineLength - lerpStartTimeM;
		float fillDistance = this.m_iconSplineMidPoint - lerpStartTimeM;
		float settleDistance = zFollower.spline.splineLength - this.m_iconSplineMidPoint;
		bool isFirstSettleFrame = true;
		float markerVal = this.m_MainProgressBars[statIndex].GetMarkerVal(rcRTMProgressBar.ProgressBarType.Main);
		float newPower = 0f;
		float newHandling = 0f;
		float newEfficiency = 0f;
		// The new value is read from the car when the coroutine starts, so it reflects whatever
		// level the car holds at that moment.
		float maxScaledUpgradeValue = rtmGameData.Instance.cars.GetMaxScaledUpgradeValue();
		if (statIndex == 0)
		{
			newPower = this.m_playerCar.ScaledPower(true) / maxScaledUpgradeValue;
		}
		else if (statIndex != 1)
		{
			newEfficiency = this.m_playerCar.ScaledEfficiency(true) / maxScaledUpgradeValue;
		}
		else
		{
			newHandling = this.m_playerCar.ScaledHandling(true) / maxScaledUpgradeValue;
		}
		float[] mainProgressValue = new float[3];
		float[] startValues = new float[] { this.m_MainProgressBars[0].m_MainProgressValue, this.m_MainProgressBars[1].m_MainProgressValue, this.m_MainProgressBars[2].m_MainProgressValue };
		while (zFollower.timeM < zFollower.spline.splineLength)
		{
			// The marker moves over the whole flight. Before the midpoint all three bars fill
			// towards 1; after it they settle back to their start values, except the bought stat,
			// which lands on its new value.
			float lerpedMarkerVal = Mathf.Lerp(markerVal, newPower + newHandling + newEfficiency, (zFollower.timeM - lerpStartTimeM) / markerDistance);
			this.m_MainProgressBars[statIndex].SetMarker(rcRTMProgressBar.ProgressBarType.Main, lerpedMarkerVal);
			if (zFollower.timeM < this.m_iconSplineMidPoint)
			{
				for (int i = 0; i < mainProgressValue.Length; i++)
				{
					mainProgressValue[i] = Mathf.Lerp(startValues[i], 1f, (zFollower.timeM - lerpStartTimeM) / fillDistance);
					this.m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, mainProgressValue[i], 0f);
				}
			}
			else
			{
				// The settle phase restarts its lerp from the distance reached on its first frame.
				if (isFirstSettleFrame)
				{
					lerpStartTimeM = zFollower.timeM;
					isFirstSettleFrame = false;
				}
				for (int j = 0; j < mainProgressValue.Length; j++)
				{
					float targetValue = startValues[j];
					if (j == statIndex)
					{
						if (statIndex == 0)
						{
							targetValue = newPower;
						}
						else if (statIndex != 1)
						{
							targetValue = newEfficiency;
						}
						else
						{
							targetValue = newHandling;
						}
					}
					mainProgressValue[j] = Mathf.Lerp(1f, targetValue, (zFollower.timeM - lerpStartTimeM) / settleDistance);
					this.m_MainProgressBars[j].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, mainProgressValue[j], 0f);
				}
			}
			yield return null;
		}
		// Snaps the marker and all three bars to their final values, because the last frame can
		// stop short of the end.
		this.m_MainProgressBars[statIndex].SetMarker(rcRTMProgressBar.ProgressBarType.Main, newPower + newHandling + newEfficiency);
		for (int k = 0; k < mainProgressValue.Length; k++)
		{
			float finalValue = startValues[k];
			if (k == statIndex)
			{
				if (statIndex == 0)
				{
					finalValue = newPower;
				}
				else if (statIndex != 1)
				{
					finalValue = newEfficiency;
				}
				else
				{
					finalValue = newHandling;
				}
			}
			this.m_MainProgressBars[k].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, finalValue, 0f);
		}
	}

	private IEnumerator e_wipeOnBigCar(rcUpgradeSVButton zButton, float zPause = 0f)
	{
		// Waits for the pause and any running wipe, such as the list leaving, before the big car
		// slides on and the icon flight begins.
		yield return new WaitForSeconds(zPause);
		while (this.m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}
		this.m_ScreenWiper.WipeOnScreenHorizontal(this.m_BigCarTex, this.m_bigCarTexInitialPos, 0.63f, 0.6f, -1f);
		base.StartCoroutine(this.e_bringUpgradeToCar(zButton));
	}

	/// <summary>
	/// The main layer shows each of the nine stats as base plus current upgrades. After zDelay +
	/// zDuration, the preview layer adds the selected upgrade's stats, or nothing once that upgrade
	/// is past level 2.
	/// </summary>
	private IEnumerator animateCarUpdateStats(float zDelay, float zDuration, bool zAnimateUpgradeStats = true)
	{
		float _carScaleFactor = 1f;
		int[] startStatsForCar = this.m_playerCar.startUpgradeStats;
		int[] upgradeStats = this.m_playerCar.GetCarUpgradeStats();
		int[] selectedUpgradeStats = rtmGameData.Instance.carUpgradeStats.GetUpgradeStatsForUpgrade(this.m_selectedUpgradeData.UpgradeID);
		if (this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID] > 2)
		{
			for (int i = 0; i < selectedUpgradeStats.Length; i++)
			{
				selectedUpgradeStats[i] = 0;
			}
		}
		for (int i = 0; i < 9; i++)
		{
			this.m_ExtraStatsProgressBars[i].AnimateBar(rcRTMProgressBar.ProgressBarType.Main, (upgradeStats[i] + startStatsForCar[i]) * _carScaleFactor, zDuration, zDelay, rtmGameData.Instance.carUpgradeStats.MaxStats[i], false, true);
		}
		if (zAnimateUpgradeStats)
		{
			yield return new WaitForSeconds(zDelay + zDuration);
			for (int i = 0; i < 9; i++)
			{
				this.m_ExtraStatsProgressBars[i].AnimateBar(rcRTMProgressBar.ProgressBarType.Upgraded, (upgradeStats[i] + selectedUpgradeStats[i] + startStatsForCar[i]) * _carScaleFactor, zDuration, zDelay, rtmGameData.Instance.carUpgradeStats.MaxStats[i], false, true);
			}
		}
		yield break;
	}

	private void removeUpgradesForStatBars()
	{
		for (int i = 0; i < 9; i++)
		{
			this.m_ExtraStatsProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, 0f, 0f);
		}
	}

	/// <summary>
	/// Clears the preview layer of the three main bars; the stat-bar version does the same for all
	/// nine.
	/// </summary>
	private void removeUpgradesForProgBars()
	{
		for (int i = 0; i < 3; i++)
		{
			this.m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, 0f, 0f);
		}
	}

	private void animateCarProgress(float zDelay, float zDuration)
	{
		base.StartCoroutine(this.animateCarProgressBars(zDelay, zDuration, true));
	}

	private void transitionProgressBars(float zDelay, float zDuration)
	{
		// Button id minus one, divided by 4, gives the stat group: ids 1 to 4 are power, 5 to 8
		// handling and 9 to 12 efficiency. m_previousSelectedButton must not be null here.
		int statIndex = (this.m_previousSelectedButton.m_ButtonID - 1) / 4;
		this.m_MainProgressBars[statIndex].AnimateBar(rcRTMProgressBar.ProgressBarType.Upgraded, this.m_MainProgressBars[statIndex].m_MainProgressValue, zDuration, zDelay, 0f, false, true);
		base.StartCoroutine(this.animateCarProgressBars(zDelay, zDuration, false));
	}

	/// <summary>
	/// The main value is the car's scaled stat over the largest possible value. The preview adds
	/// one point before scaling: effective power 5, scale 10 and a maximum of 100 give a preview of
	/// 0.6.
	/// </summary>
	private IEnumerator animateCarProgressBars(float zDelay, float zDuration, bool zAnimateMain = true)
	{
		float _maxPossibleUpdradeValue = rtmGameData.Instance.cars.GetMaxScaledUpgradeValue();
		float[] mainVal = new float[3];
		float[] upgradedVal = new float[3];
		int statIndex = (int)(this.m_selectedUpgradeData.UpgradeID - 1) / 4;
		mainVal[0] = this.m_playerCar.ScaledPower(true) / _maxPossibleUpdradeValue;
		upgradedVal[0] = (float)(this.m_playerCar.EffectivePower(true) + 1) * this.m_playerCar.carStatsScale / _maxPossibleUpdradeValue;
		mainVal[1] = this.m_playerCar.ScaledHandling(true) / _maxPossibleUpdradeValue;
		upgradedVal[1] = (float)(this.m_playerCar.EffectiveHandling(true) + 1) * this.m_playerCar.carStatsScale / _maxPossibleUpdradeValue;
		mainVal[2] = this.m_playerCar.ScaledEfficiency(true) / _maxPossibleUpdradeValue;
		upgradedVal[2] = (float)(this.m_playerCar.EffectiveEfficiency(true) + 1) * this.m_playerCar.carStatsScale / _maxPossibleUpdradeValue;
		if (zAnimateMain)
		{
			for (int i = 0; i < 3; i++)
			{
				this.m_MainProgressBars[i].AnimateBar(rcRTMProgressBar.ProgressBarType.Main, mainVal[i], zDuration, zDelay, 0f, false, true);
			}
			yield return new WaitForSeconds(zDelay + zDuration);
		}
		for (int i = 0; i < 3; i++)
		{
			// Only the selected upgrade's stat shows a preview; the others, and a stat already
			// past level 2, preview their current value.
			if (i != statIndex || this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID] > 2)
			{
				upgradedVal[i] = mainVal[i];
			}
			this.m_MainProgressBars[i].AnimateBar(rcRTMProgressBar.ProgressBarType.Upgraded, upgradedVal[i], zDuration, zDelay, 0f, false, true);
		}
		yield break;
	}

	/// <summary>
	/// Wiping on shows the confirm button for the chosen currency and fades the description and buy
	/// button. Wiping off only acts when zRemoveScrollView is true, sliding the list off and
	/// clearing the selection after it.
	/// </summary>
	private void wipeDescriptionAreaAcrossScreen(bool zWipeOn, bool zConfirmSoftCurrency, float zPauseAfterWipe = -1f, bool zRemoveScrollView = false, float zTimeToPauseBefore = 0f)
	{
		if (zWipeOn)
		{
			this.m_softConfirmBtn.gameObject.SetActive(zConfirmSoftCurrency);
			this.m_premiumConfirmBtn.gameObject.SetActive(!zConfirmSoftCurrency);
			this.fadeDescArea(false, false);
			this.fadeOffMainBtn();
		}
		else if (zRemoveScrollView)
		{
			this.m_ScreenWiper.WipeOffScreenHorizontal(this.m_ScrollViewContainer, 0.23f, zTimeToPauseBefore, zPauseAfterWipe, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, 30f);
			this.removeScrollViewSelection(true);
		}
	}

	/// <summary>
	/// Sets the three main bars at once, with no animation: the preview equals the current value
	/// and the ceiling layer shows the car's maximum.
	/// </summary>
	private void updateMainProgBars()
	{
		float maxScaledUpgradeValue = rtmGameData.Instance.cars.GetMaxScaledUpgradeValue();
		float[] currentValues = new float[] { this.m_playerCar.ScaledPower(true) / maxScaledUpgradeValue, this.m_playerCar.ScaledHandling(true) / maxScaledUpgradeValue, this.m_playerCar.ScaledEfficiency(true) / maxScaledUpgradeValue };
		float[] maxValues = new float[] { this.m_playerCar.MaxPower() / maxScaledUpgradeValue, this.m_playerCar.MaxHandling() / maxScaledUpgradeValue, this.m_playerCar.MaxEfficiency() / maxScaledUpgradeValue };
		for (int i = 0; i < 3; i++)
		{
			this.m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, currentValues[i], 0f);
			this.m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, currentValues[i], 0f);
			this.m_MainProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.MaxUpgraded, maxValues[i], 0f);
		}
	}

	/// <summary>
	/// With zUseUpdated false only the main layer is set and the selected-upgrade stats are never
	/// read, which is how Transition calls it before anything is selected.
	/// </summary>
	private void updateCarStats(bool zUseUpdated = true)
	{
		float carScaleFactor = 1f;
		int[] startUpgradeStats = this.m_playerCar.startUpgradeStats;
		int[] upgradeStats = this.m_playerCar.GetCarUpgradeStats();
		int[] selectedUpgradeStats = (zUseUpdated ? rtmGameData.Instance.carUpgradeStats.GetUpgradeStatsForUpgrade(this.m_selectedUpgradeData.UpgradeID) : null);
		for (int i = 0; i < 9; i++)
		{
			this.m_ExtraStatsProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, (upgradeStats[i] + startUpgradeStats[i]) * carScaleFactor, rtmGameData.Instance.carUpgradeStats.MaxStats[i]);
			if (zUseUpdated)
			{
				if (this.m_playerCar.carUpgradesDictionary[this.m_selectedUpgradeData.UpgradeID] > 2)
				{
					this.m_ExtraStatsProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, 0f, 0f);
				}
				else
				{
					this.m_ExtraStatsProgressBars[i].SetProgressBar(rcRTMProgressBar.ProgressBarType.Upgraded, (upgradeStats[i] + selectedUpgradeStats[i] + startUpgradeStats[i]) * carScaleFactor, rtmGameData.Instance.carUpgradeStats.MaxStats[i]);
				}
			}
		}
	}

	private void animateFlareForNewGridPos()
	{
		// Converts the label centre to screen space, moves half its width left and half its height
		// down, and sweeps the flare from there across the label's width in 0.45 s.
		Vector3 leftPos = this.commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(this.m_GridPosLabel.transform.position);
		leftPos = leftPos + new Vector3((float)(-this.m_GridPosLabel.width / 2), (float)(-this.m_GridPosLabel.height / 2), 0f);
		Vector3 rightPos = leftPos + new Vector3((float)this.m_GridPosLabel.width, 0f, 0f);
		Vector3 newLeftPos = this.commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = this.commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);
		this.m_Flare.AnimateFlare(newLeftPos, newRightPos, 0.45f);
	}

	/// <summary>
	/// Moves the big car off screen at once and stops every coroutine and wipe, so no animation
	/// from the last visit carries into the next one.
	/// </summary>
	private void resetAnimations()
	{
		this.m_ScreenWiper.MoveOffScreenImmediateH(this.m_BigCarTex, rcScreenWiper.AnchorType.Right, rcScreenWiper.ScreenSide.Left, -1);
		base.StopAllCoroutines();
		this.m_ScreenWiper.StopAllWipes();
	}

	/// <summary>
	/// A queued upgrade delivery: car id, upgrade id, and start time in local DateTime ticks, which
	/// the wait-time calculation subtracts from the current time. isFreeSkip makes skipping it cost
	/// nothing.
	/// </summary>
	public class UpgradeDeliveryInfo
	{
		public int CarID;

		public rcCarUpgradeButton.UpgradeID UpgradeID;

		public long UpgradeTimeStamp;

		public bool isFreeSkip;

		public UpgradeDeliveryInfo()
		{
		}
	}
}
