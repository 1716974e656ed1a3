/*
 * Runs the car-purchase garage screen. It builds a scrollable row of cars from one or two
 * championship tiers, from a manufacturer bundle, or from the ZalneRen list, and shows the buy,
 * loan, cash or bundle controls that fit the selected car and the way the screen was entered. On
 * the first frame of an inbound Transition it copies the caller's cross data (TIER, LOANOFFER,
 * BUYCARFORCASH, BUYCAR, GOTOCAR, BUNDLE, SHOW_BUNDLE and others) into fields and then clears all
 * cross data. loadCarTypes, updateCarInfo and UpdateButtonText base their choices on those fields.
 * UpdateManual polls clicks each frame while the screen is fully active and no popup is up, and it
 * refreshes the car whenever m_carChanged is set. Cash and bundle purchases go through the IAP
 * manager, with m_isPurchasing held until PurchaseCarForCashCallback; soft and premium purchases
 * complete at once in purchaseSelectedCar.
 */
using UnityEngine;
using System.Collections;

public class rcScreen_TierGarage : rcModeGarage
{
    /// <summary>
    /// Widgets assigned in the inspector. TurnOffButtons, setSponsorRewardTutorialObjectsActive and
    /// UpdateButtonText switch them on and off, so that only the controls valid for the selected
    /// car and the current offer are visible.
    /// </summary>
    public UILabel m_PurchasedLabel;
    public UILabel m_SoftBtnLabel;
    public UILabel m_PremiumBtnLabel;
    public UILabel m_CashBtnLabel;
    public UILabel m_CashBtnUpLabel;
    public UILabel m_SoftBtnLockedLabel;
    public UILabel m_PremiumBtnLockedLabel;
    public UIButton m_PurchaseSoftCurrencyBtn;
    public UIButton m_PurchasePremiumCurrencyBtn;
    public UIButton m_LoanBtn;
    public UIButton m_BundleBtn;
    public UIButton m_PurchaseCashBtn;
    public UIButton m_PurchaseCashBtnNo;
    public UIButton m_PurchaseCashBtnUp;
    public UISprite m_30PercentOff;

    /// <summary>
    /// Overlay for the ZalneRen bundle. ShowBundleOverlay activates it only for that bundle and
    /// activates m_ManufacDisplay instead for a manufacturer bundle.
    /// </summary>
    public GameObject m_zalneRenBuyBundleOverlay;
    public rcManufacBundleDisplay m_ManufacDisplay;
    /// <summary>
    /// ShowBundleOverlay toggles these four as a set. Cancel, buy and the banner appear once
    /// championship 2 is unlocked; before that, only the back button appears.
    /// </summary>
    public GameObject m_BundleCancelButton;
    public GameObject m_BundleBuyButton;
    public GameObject m_BundleOffBanner;
    public GameObject m_BundleBackButton;
    
    public GameObject m_LimitedOfferBanner;
    public UILabel m_bundleBuyCostLabel;

    public UIProgressBar m_PowerProgressBar;
    public UIProgressBar m_HandlingProgressBar;
    public UIProgressBar m_EfficiencyProgressBar;
   
    public UIProgressBar m_MaxUpgradedPowerProgressBar;
    public UIProgressBar m_MaxUpgradedHandlingProgressBar;
    public UIProgressBar m_MaxUpgradedEfficiencyProgressBar;

    /// <summary>
    /// Scroll buttons driven by the base class through disableButton and enableButton. enableButton
    /// keeps them hidden while the BuyCar tutorial auto-scroll is running.
    /// </summary>
    public GameObject m_LeftBtn;
    public GameObject m_RightBtn;

    /// <summary>
    /// Car under the garage cursor, looked up by updateCarInfo through m_carsDictionary. Every
    /// purchase, loan and popup path here acts on this car, so it must be set before any click is
    /// handled.
    /// </summary>
    private rtmCar m_selectedCar;
    /// <summary>
    /// Tier whose cars loadCarTypes lists. It comes from TIER cross data, capped at
    /// rtmChampionships.NUM_CHAMPIONSHIPS, and is 1 when no TIER was passed.
    /// </summary>
    private int m_championshipTier;
    /// <summary>
    /// Second tier appended after the first. It is nonzero only when TIER was 100, which lists
    /// tiers 11 and 15 one after the other.
    /// </summary>
    private int m_championshipTier2;

    /// <summary>
    /// Modes to transition to after the player accepts or declines a loan offer. NONE on accept
    /// keeps the player here; NONE on decline falls back to the home garage.
    /// </summary>
    private rcModeBase.Mode screenAfterDecisionAccept;
    private rcModeBase.Mode screenAfterDecisionDecline;

	/// <summary>
	/// Championship made active when a loan is accepted; -1 means the caller asked for none.
	/// </summary>
	private int setActiveChampOnAccept;
    /// <summary>
    /// Called after a loan is accepted. It is null when the caller passed no CALLBACK_ON_ACCEPT.
    /// </summary>
    private rcScreen_GoRace.OnAcceptLoanCallback onAcceptLoanCallback;
	
	/// <summary>
	/// True while an IAP purchase is in flight. The bundle, cash, loan and decline click branches
	/// test it, so none of them fires again until PurchaseCarForCashCallback clears it.
	/// </summary>
	private bool m_isPurchasing;
	
	private float m_maxPossibleUpgradedEfficiency;
    private float m_maxPossibleUpgradedHandling;
    private float m_maxPossibleUpgradedPower;

    /// <summary>
    /// One-shot guards so that the elite buy popup, the elite loan popup and the dealership popup
    /// each show at most once per visit. The first inbound Transition frame resets them.
    /// </summary>
    private bool shownEliteLoanPopup;
    private bool shownEliteBuyPopup;
    private bool shownBuyPopup;

    /// <summary>
    /// True when BUNDLE cross data was passed. Together with a non-ZalneRen car and a loaded
    /// ManufacBundleInfo, it makes loadCarTypes and updateCarInfo take cars and paint jobs from the
    /// manufacturer bundle.
    /// </summary>
    private bool m_isBundle;
    /// <summary>
    /// True when SHOW_BUNDLE was passed. A bundle Cancel click then also sends the player back to
    /// Screen_BuyCars.
    /// </summary>
    private bool m_fromBuyCars;

    /// <summary>
    /// Set from ISPREVIEW. While it is true, UpdateButtonText hides every purchase control and
    /// leaves only the status label.
    /// </summary>
    private bool isPreviewing;

    /// <summary>
    /// Reset to -1 on each inbound first frame. loadCarTypes overwrites it whenever it gives a slot
    /// the ZalneRen livery.
    /// </summary>
    private int m_loanCarPaintIndex;
    /// <summary>
    /// Set only by loadCarTypes when tier 10 shows the ZalneRen list. Every slot then gets the
    /// ZalneRen livery, and purchaseSelectedCar may reuse m_loanCarPaintIndex.
    /// </summary>
    private bool m_forceUseZalneRenLiveries;

    /// <summary>
    /// Records that the BuyCar tutorial was active on entry, so the outbound transition posts the
    /// matching "End Buy Car" funnel event.
    /// </summary>
    private bool m_buyCarTutorial;
    /// <summary>
    /// Defers the customise button until auto-scroll stops. UpdateManual shows the button and
    /// clears this flag once m_doAutoScroll turns false.
    /// </summary>
    private bool m_displayCustomiseCarButtonOnEndAutoScroll;

    public float m_TutorialPopupTime = 0.5f;

    // Localised strings
    private string m_localisedCredit;
    /// <summary>
    /// Filled by cacheTranslatedStrings and reused by the popups and labels below.
    /// </summary>
    private string m_localisedDollar;
    private string m_localisedPageTitle;
    private string m_originalCongratulations;
    private string m_localisedButtonOK;
    private string m_localisedPurchasedLabel;
    private string m_localisedLoanedLabel;
    private string m_localisedLockedLabel;

    /// <summary>
    /// Identifies this screen to the mode system.
    /// </summary>
    protected override rcModeBase.Mode GetMode()
    {
        return rcModeBase.Mode.Screen_TierGarage;
    }
    
    protected override string GetLayerName()
    {
        return "Layer_Screen_TierGarage";
    }

    /// <summary>
    /// Sets base-class flags, then runs the base setup. The checker background is off, the player's
    /// own paint jobs are used, and loadAllCars is the inverse of the quality controller's one-car
    /// setting.
    /// </summary>
    public override void AwakeManual()
    {
        // Default attributes
        hasCheckerBackground = false;
        loadAllCars = !rcQualityController.LoadOneCarInTierGarage;
        useUserPaintJob = true;
        
        base.AwakeManual();
    }

    public override void StartManual()
    {
        // The base start runs first, then the camera positions are copied.
        base.StartManual();

        // Copies the home garage's camera start positions so that both garages frame cars from the
        // same points. An rcScreen_HomeGarage object must exist in the scene.
        rcScreen_HomeGarage homeGarage = FindObjectOfType<rcScreen_HomeGarage>();
        cameraStartingPositions = homeGarage.cameraStartingPositions;
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        // The base receives the real delta and a scaled delta computed as the real delta times
        // gameplaySpeedAdjust; the incoming zDT is not passed on.
        base.UpdateManual(zRealDT, zRealDT * gameplaySpeedAdjust);

        // Input and car refreshes run only when fully active. While the screen is transitioning,
        // the else branch advances any pending auto-transition instead.
        if (FullyActive == true)
        {
            if (m_initialised == false)
            {
                initialise();
            }

            // Anything that sets m_carChanged, such as loadCarTypes, a purchase or a tutorial OK
            // handler, gets the selected car's paint and buttons rebuilt here through
            // updateCarInfo, which clears the flag again.
            if (m_carChanged == true)
            {
                updateCarInfo();
            }

            // Clicks are read only when no popup and no buy-currency panel is on screen. The
            // else-if chain below takes at most one action per frame.
            if (commonScreenUI.PopupWindowActive == false)
            {
				if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen == false)
                {
    #region Premium and Custom handling
                    // Soft and premium purchases share one confirmation popup. They do not test
                    // m_isPurchasing, because they finish synchronously in purchaseSelectedCar.
                    if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PurchaseCarSoft) == true || thisUI.OnClicks.Contains(rcRTMButton.eButton.PurchaseCarPremium) == true)
                    {
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                        
                        // If it's premium, we only want the money icon, not par
                        int zParCost = m_selectedCar.carPriceSoft;
						int zPremiumCost = m_selectedCar.carPricePremium;
						
                        // The first amount is the premium price only when the soft price is 0. For
                        // example, soft 0 and premium 50 pass 50 and 0, while soft 20000 and
                        // premium 0 pass 0 and 20000.
                        rcRTMBuyPopupData zBuyCarData = new rcRTMBuyPopupData(zParCost == 0 ? zPremiumCost : 0, m_selectedCar.carPriceSoft, rcRTMEventHub.PurchaseType.car, m_selectedCar.originalCarName, "LABEL_PURCHASE", (string)Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY"), m_selectedCar.originalCarName, string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic);
                        zBuyCarData.m_CarType = rcVehicleFactory.GetCarModel(m_selectedCar);
                        // The premium button calls purchaseSelectedCar(false) and the soft button
                        // calls purchaseSelectedCar(true). Each buys first and then dismisses the
                        // popup, so a failed purchase also closes it.
                        rcRTMPopupBase.PopupButtonPressed zCar = () =>
						{
							purchaseSelectedCar(false);
							commonScreenUI.DismissPopupWindow();
						};
                        rcRTMPopupBase.PopupButtonPressed zCar2 = () =>
						{
							purchaseSelectedCar(true);
							commonScreenUI.DismissPopupWindow();
						};
                        zBuyCarData.m_SoftButtonPressed = zCar2;
                        zBuyCarData.m_PremiumButtonPressed = zCar;
                        // Declining only closes the popup and leaves the screen as it was.
                        zBuyCarData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
						
                        commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Buy, zBuyCarData, 0);
                    }
    #endregion

    #region Bundle Buy Overlay handling
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyBundle) == true && m_isPurchasing == false)
                    {
                        // BuyBundle opens the overlay, Confirm starts the IAP and Cancel closes
                        // it, each only while no purchase is in flight. isZalneRenCar picks
                        // between the ZalneRen overlay and the manufacturer display.
                        ShowBundleOverlay(isZalneRenCar);
                    }
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyBundle_Confirm) == true && m_isPurchasing == false)
                    {
                        StartPurchaseBundle(isZalneRenCar);
                    }
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyBundle_Cancel) == true && m_isPurchasing == false)
                    {
                        HideBundleOverlay();
                    }
    #endregion

    #region Purchase with cash
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PurchaseCarCash) && m_isPurchasing == false)
                    {
						// The analytics label joins a fixed prefix with the car's internal
						// carName, not its localised name.
						rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "OfferPopUp_PurchaseLoan_" + m_selectedCar.carName, 0L);
						
                        // Starts the IAP. The result arrives later in PurchaseCarForCashCallback.
                        StartPurchaseCarCash();
                    }
    #endregion

    #region Loan Stuff
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Loan_Car) == true && m_isPurchasing == false)
                    {
						rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "OfferPopUp_Loan_" + m_selectedCar.carName, 0L);
						
                        // Restores the back button that Transition hid while the loan offer was
                        // pending.
                        hasBackButton = true;

                        // -1 means loadCarTypes assigned no ZalneRen livery on this entry, so
                        // config 0 is used instead.
                        int zConfigIndex = m_loanCarPaintIndex != -1 ? m_loanCarPaintIndex : 0;

                        // Loans the car with the livery shown in the garage, so the car the player
                        // receives matches the preview.
                        LoanCar(zConfigIndex);

                        // Set the active champ if this screen was called via the race info popup
                        if (setActiveChampOnAccept != -1)
                        {
                            // Applied after the loan is recorded, so the championship becomes
                            // active with the car already available.
                            rtmGameData.Instance.SetActiveChampionship(setActiveChampOnAccept);
                        }

                        // Execute a callback if this screen was called via the race info popup
                        if (onAcceptLoanCallback != null)
                        {
                            // Runs after the loan and the championship change, so the caller sees
                            // both applied.
                            onAcceptLoanCallback();
                        }

                        // Without an accept destination, the player stays on this screen.
                        // UpdateButtonText inside LoanCar has already switched the view to the
                        // loaned label.
                        if (screenAfterDecisionAccept != rcModeBase.Mode.NONE)
                            StartAutoTrans(screenAfterDecisionAccept, false, 0.5f, false);
                    }
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PurchaseCarCashNo) == true && m_isPurchasing == false)
                    {
						// Declining a loan or cash offer logs the deny event under the loan label
						// and re-enables the main button grid.
						rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "OfferPopUp_Loan_" + m_selectedCar.carName, 0L);
                        hasBackButton = true;

                        // Undoes the DisableAllButtons that UpdateButtonText applied while the
                        // offer was shown.
                        commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars);

                        // Send us back greying out the name on the race detail screen
                        if (screenAfterDecisionDecline != rcModeBase.Mode.NONE)
                        {
                            // Returns to the caller's decline screen, for example the race detail
                            // screen it came from.
                            StartAutoTrans(screenAfterDecisionDecline, false, 0.5f, false);
                        }
                        // Or send us to the home garage
                        else
                        {
                            // With no decline destination, the home garage button is enabled
                            // before transitioning there.
                            commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.HomeGarage);
                            StartAutoTrans(rcModeBase.Mode.Screen_HomeGarage, false, 0.5f, false);
                        }
                        
                    }
    #endregion
                }
				
                // Runs even while a buy-currency panel is open, as long as no popup is up. It
                // shows the customise button once, after the BuyCar auto-scroll has finished.
                if(m_displayCustomiseCarButtonOnEndAutoScroll == true && m_doAutoScroll == false)
                {
                    commonScreenUI.CustomiseCar.DisplayOnOffButton(true);
                    m_displayCustomiseCarButtonOnEndAutoScroll = false;
                }
            }

            // Exit if we wanted to buy the bundle or bundle deal whilst on the buy cars screen
            if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyBundle_Cancel) == true && m_fromBuyCars == true)
            {
                // Sits outside the popup check. A Cancel click on an overlay opened from the buy
                // cars screen leaves for Screen_BuyCars even when the chain above did not run
                // HideBundleOverlay.
                StartAutoTrans(rcModeBase.Mode.Screen_BuyCars, false, 0.5f, false);
            }
        }
        else
        {
            // While not fully active, only the auto-transition timer advances, and clicks are not
            // read.
            RunAutoTrans(zRealDT);
        }
    }
    
    /// <summary>
    /// Records the loan in user data with the given livery, then refreshes the buttons so the car
    /// shows as loaned. It enables the main grid and then disables grid button index 2; the order
    /// matters because EnableAllButtons would otherwise undo the disable.
    /// </summary>
    private void LoanCar(int zPaintIndex)
    {
        rtmGameData.Instance.user.SetCarIdLoaned(m_selectedCar.carID, zPaintIndex);
        UpdateButtonText(m_selectedCar);
        commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars);
        commonScreenUI.mainButtonGrid.SetButtonEnabled(false, 2);
    }

    /// <summary>
    /// Gets the IAP product for the selected car, using the ZalneRen product when isZalneRenCar is
    /// set. With no product id, nothing starts and m_isPurchasing stays false, so the button can be
    /// pressed again.
    /// </summary>
    private void StartPurchaseCarCash()
    {
        string zIAPCarCode = rcObjectMgr.iapManager.GetProductIdForCar(m_selectedCar.carID, isZalneRenCar);

        if (!string.IsNullOrEmpty(zIAPCarCode))
        {
            // Set before StartPurchase so that later clicks are blocked until the callback clears
            // the flag.
            m_isPurchasing = true;

            rcObjectMgr.iapManager.StartPurchase(zIAPCarCode, 1, true, PurchaseCarForCashCallback, 1);
        }
    }

    /// <summary>
    /// Reverses ShowBundleOverlay. Both overlays are turned off, the top and bottom bars return,
    /// and the menu bottom bar is restored.
    /// </summary>
    private void HideBundleOverlay()
    {
        m_zalneRenBuyBundleOverlay.SetActive(false);
        m_ManufacDisplay.DeactivateDisplay();

        rcObjectMgr.gameController.CommonScreenUI.DisplayBars(true, true);
        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
    }

    /// <summary>
    /// Hides the bottom bar and the common bars, then shows either the ZalneRen overlay or the
    /// manufacturer display. The cancel, buy, banner and back controls depend on whether
    /// championship 2 is unlocked.
    /// </summary>
    private void ShowBundleOverlay(bool zZalneRen /* is this the standard zalneren car bundle */)
    {
        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);
        m_zalneRenBuyBundleOverlay.SetActive(zZalneRen);
        if (!zZalneRen)
        {
            m_ManufacDisplay.ActivateDisplay();
        }
        rcObjectMgr.gameController.CommonScreenUI.DisplayBars(false, false);

        // Different ui for when the bundle is built up the tree
        if (!rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(2))
        {
            m_BundleCancelButton.SetActive(false);
            m_BundleBuyButton.SetActive(false);
            m_BundleOffBanner.SetActive(false);
            m_BundleBackButton.SetActive(true);
        }
        else // default
        {
            m_BundleCancelButton.SetActive(true);
            m_BundleBuyButton.SetActive(true);
            m_BundleOffBanner.SetActive(true);
            m_BundleBackButton.SetActive(false);
        }

        // The cost label is read from the IAP named "ZalneRen Car Bundle" on both the ZalneRen and
        // the manufacturer path.
        m_bundleBuyCostLabel.text = rcObjectMgr.iapManager.GetCashCostForIAPName("ZalneRen Car Bundle", false);
    }

    /// <summary>
    /// Marks a purchase in flight and starts the IAP for either the ZalneRen bundle or the bundle
    /// named by the manufacturer display's info. Both report back through
    /// PurchaseCarForCashCallback.
    /// </summary>
    private void StartPurchaseBundle(bool  isZalneRen)
    {
        m_isPurchasing = true;

        if (isZalneRen == true)
        {
            rcObjectMgr.iapManager.StartPurchaseUsingIAPName("ZalneRen Car Bundle", 1, true, PurchaseCarForCashCallback);
        }
        else
        {
            rcObjectMgr.iapManager.StartPurchaseUsingIAPName(m_ManufacDisplay.ManufacBundleInfo.GetIAPName(), 1, true, PurchaseCarForCashCallback);
        }
    }

    /// <summary>
    /// Shared completion for car and bundle IAPs. The in-flight flag is cleared on success and on
    /// failure alike. Only on success are the buttons refreshed, the menus unlocked, the BuyCar
    /// tutorial finished and the overlay closed.
    /// </summary>
    private void PurchaseCarForCashCallback(bool success)
    {
        m_isPurchasing = false;

        if (success == true)
        {
            UpdateButtonText(m_selectedCar);
            
            // Once the tutorial is complete, the whole grid is re-enabled. During the tutorial,
            // the tutorial controller decides which menus stay locked.
            if (rcTutorialController.Instance().IsTutorialComplete() == true)
            {
                commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars);
            }
            else
            {
                rcTutorialController.Instance().UpdateLockedMenus();
            }

            // A cash purchase made during the BuyCar tutorial completes that tutorial the same way
            // a soft purchase does.
            if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.BuyCar)
            {
                DoPostPurchaseCarTutorial();
            }

            HideBundleOverlay();
        }
    }

    /// <summary>
    /// Hides every purchase control and the status label, so nothing from the previous visit shows
    /// before UpdateButtonText runs. The scroll arrows are left alone.
    /// </summary>
    private void TurnOffButtons()
    {
        m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
        m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
        m_PurchaseCashBtn.gameObject.SetActive(false);
        m_PurchaseCashBtnUp.gameObject.SetActive(false);
        m_LoanBtn.gameObject.SetActive(false);
        m_BundleBtn.gameObject.SetActive(false);
        m_LimitedOfferBanner.SetActive(false);
        m_PurchaseCashBtnNo.gameObject.SetActive(false);
        m_PurchasedLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows or hides every purchase control, the scroll arrows and the status label in one call,
    /// and the game camera as well unless zWithCamera is false. It is used to clear the screen for
    /// the sponsor reward tutorial and to restore it on leaving during TeamName.
    /// </summary>
    private void setSponsorRewardTutorialObjectsActive(bool zActive, bool zWithCamera = true)
    {
        if(zWithCamera == true)
        {
            m_GameCamera.gameObject.SetActive(zActive);
        }

        m_PurchaseSoftCurrencyBtn.gameObject.SetActive(zActive);
        m_PurchasePremiumCurrencyBtn.gameObject.SetActive(zActive);
        m_PurchaseCashBtn.gameObject.SetActive(zActive);
        m_PurchaseCashBtnUp.gameObject.SetActive(zActive);
        m_LoanBtn.gameObject.SetActive(zActive);
        m_BundleBtn.gameObject.SetActive(zActive);
        m_LimitedOfferBanner.SetActive(zActive);
        m_PurchaseCashBtnNo.gameObject.SetActive(zActive);
        m_LeftArrow.gameObject.SetActive(zActive);
        m_RightArrow.gameObject.SetActive(zActive);
        m_PurchasedLabel.gameObject.SetActive(zActive);
    }

    /// <summary>
    /// Inbound (zDirection &gt; 0) first frame: resets per-visit state, reads and clears cross
    /// data, and sets up the bars. Inbound final frame: refreshes the car and shows any offer or
    /// tutorial popup. Outbound: hides the customise button and restores the back button.
    /// </summary>
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

        if (zDirection > 0)
        {
            if (zFirstFrame)
            {
                // Popup guards and the livery index are reset per visit, because the same screen
                // object is reused for each entry.
                shownEliteLoanPopup = false;
                shownEliteBuyPopup = false;
                shownBuyPopup = false;

                m_loanCarPaintIndex = -1;
                m_forceUseZalneRenLiveries = false;

                m_buyCarTutorial = false;

                // Clears leftover controls before anything else decides what to show.
                TurnOffButtons();

                // Initialise comes before DeactivateDisplay below, and before any SHOW_BUNDLE
                // activation, on every entry.
                m_ManufacDisplay.Initialise();

                // The BuyCar tutorial forces auto-scroll and hides the arrows and every purchase
                // control. They come back through the doSponsorRewardPopupInTime OK handler and
                // UpdateButtonText.
                if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar) == true)
                {
                    m_doAutoScroll = true;
                    m_LeftArrow.gameObject.SetActive(false);
                    m_RightArrow.gameObject.SetActive(false);
                    m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
                    m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                    m_LoanBtn.gameObject.SetActive(false);
                    m_BundleBtn.gameObject.SetActive(false);
                    m_LimitedOfferBanner.SetActive(false);
                    m_PurchaseCashBtn.gameObject.SetActive(false);
                    m_PurchaseCashBtnUp.gameObject.SetActive(false);
                    m_PurchaseCashBtnNo.gameObject.SetActive(false);

                    rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Buy Car");

                    m_buyCarTutorial = true;
                }

                // Both overlays start closed on entry. SHOW_BUNDLE below may reopen one.
                m_zalneRenBuyBundleOverlay.SetActive(false);
                m_ManufacDisplay.DeactivateDisplay();

                if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrialReward))
                {
                    // The sponsor reward tutorial also hides the game camera, because zWithCamera
                    // defaults to true.
                    setSponsorRewardTutorialObjectsActive(false);
                }

                // This compares the tutorial states by their enum order. Every state before
                // ServiceExplanation hides the back button, so reordering that enum changes this.
                if ((int)rcTutorialController.Instance().CurrentTutorialState < (int)rcTutorialController.TutorialState.ServiceExplanation)
                {
                    hasBackButton = false;
                }
                else
                {
                    hasBackButton = true;
                }

                // TIER 100 maps to tiers 11 and 15 shown together. Any other value is used as
                // given and then capped, so with NUM_CHAMPIONSHIPS of 12, a TIER of 14 would
                // become 12. The second tier is not capped.
                if (gameController.GetCrossData("TIER") != null)
                {
                    m_championshipTier2 = 0;
                    m_championshipTier = (int)gameController.GetCrossData("TIER");
                    if (m_championshipTier == 100)
                    {
                        m_championshipTier = 11;
                        m_championshipTier2 = 15;
                    }
                    m_championshipTier = Mathf.Min(m_championshipTier, rtmChampionships.NUM_CHAMPIONSHIPS);
                }
                else
                {
                    m_championshipTier = 1;
                }

                // Set up the bottom bar
                commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);

                // m_localisedPageTitle comes from cacheTranslatedStrings, which must run before
                // this.
                commonScreenUI.SetPageTitle(m_localisedPageTitle);

                // Sort out camera move in here
                bool zMoveCameraUp = (int)rcTutorialController.Instance().CurrentTutorialState >= (int)rcTutorialController.TutorialState.BuyCar ? true : false;

                if (gameController.GetCrossData("LOANOFFER") != null)
                {
                    // A loan offer hides the back button so the player must accept or decline.
                    // loadCarTypes also selects the offered car.
                    loanOfferCarId = (int)gameController.GetCrossData("LOANOFFER");
                    hasBackButton = false;
                    zMoveCameraUp = false;
                }

                screenAfterDecisionAccept = rcModeBase.Mode.NONE;
                if (gameController.GetCrossData("SCREEN_AFTER_DECISION_ACCEPT") != null)
                {
                    // Stored as an int in cross data and cast back to the mode enum.
                    screenAfterDecisionAccept = (rcModeBase.Mode)(int)gameController.GetCrossData("SCREEN_AFTER_DECISION_ACCEPT");
                }

                screenAfterDecisionDecline = rcModeBase.Mode.NONE;
                if (gameController.GetCrossData("SCREEN_AFTER_DECISION_DECLINE") != null)
                {
                    screenAfterDecisionDecline = (rcModeBase.Mode)(int)gameController.GetCrossData("SCREEN_AFTER_DECISION_DECLINE");
                }

				setActiveChampOnAccept = -1;
				
				if (gameController.GetCrossData("SET_ACTIVE_CHAMP_ON_ACCEPT") != null)
				{
					setActiveChampOnAccept = (int)gameController.GetCrossData("SET_ACTIVE_CHAMP_ON_ACCEPT");
				}
				
				onAcceptLoanCallback = null;
				if(gameController.GetCrossData("CALLBACK_ON_ACCEPT") != null)
				{
					// Must be stored as rcScreen_GoRace.OnAcceptLoanCallback, or this cast fails.
					onAcceptLoanCallback = ((rcScreen_GoRace.OnAcceptLoanCallback)gameController.GetCrossData("CALLBACK_ON_ACCEPT"));
				}

                if (gameController.GetCrossData("BUYCARFORCASH") != null)
                {
                    // A buy-for-cash offer, like a loan offer, hides the back button and keeps the
                    // camera down. UpdateButtonText shows the cash and decline buttons for it.
                    buyCarForCashId = (int)gameController.GetCrossData("BUYCARFORCASH");
                    hasBackButton = false;
                    zMoveCameraUp = false;
                }

                if (gameController.GetCrossData("ISZALNERENCAR") != null)
                {
                    // Assigned only when present. Without ISZALNERENCAR, isZalneRenCar keeps
                    // whatever value it already had.
                    isZalneRenCar = (bool)gameController.GetCrossData("ISZALNERENCAR");
                }

                if(gameController.GetCrossData("BUYCAR") != null)
                {
                    buyCarId = (int)gameController.GetCrossData("BUYCAR");
                }
                
                if(gameController.GetCrossData("GOTOCAR") != null)
                {
                    gotoCarId = (int)gameController.GetCrossData("GOTOCAR");
                }

                isPreviewing = false;
                // ISPREVIEW only needs to be present; its value is ignored. It is nulled right
                // away, and ClearCrossData below clears the rest as well.
                if (gameController.GetCrossData("ISPREVIEW") != null)
                {
                    isPreviewing = true;
                    gameController.AddCrossData("ISPREVIEW", null);
                }

                if (gameController.GetCrossData("BUNDLE") != null)
                {
                    m_isBundle = true;
                }
                else
                {
                    m_isBundle = false;
                }

                // The overlay opens on the first frame, before any car has been refreshed.
                if (gameController.GetCrossData("SHOW_BUNDLE") != null)
                {
                    ShowBundleOverlay(isZalneRenCar);
                }

                if (gameController.GetCrossData("SHOW_BUNDLE") != null)
                {
                    m_fromBuyCars = true;
                }
                else
                {
                    m_fromBuyCars = false;
                }

                m_displayCustomiseCarButtonOnEndAutoScroll = false;

                // During auto-scroll, the customise button decision is deferred to UpdateManual,
                // which shows it once scrolling ends. For example, on the BuyCar tutorial
                // zMoveCameraUp is true but the button waits.
                if (m_doAutoScroll == true)
                {
                    m_displayCustomiseCarButtonOnEndAutoScroll = zMoveCameraUp;
                    zMoveCameraUp = false;
                }

                commonScreenUI.CustomiseCar.DisplayOnOffButton(zMoveCameraUp);
                // All cross data is consumed here, so every key must be read above this line.
                gameController.ClearCrossData();

                // Uses > while the back-button test above uses >=. In the ServiceExplanation state
                // itself the back button is on and the stamina display is still hidden.
                commonScreenUI.topRightGroup.parent.FindChild("Stamina Display").gameObject.SetActive((int)rcTutorialController.Instance().CurrentTutorialState > (int)rcTutorialController.TutorialState.ServiceExplanation);

                // The sponsor reward tutorial hides the dollars display so the money intro popup
                // can reveal it later.
                if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrialReward))
                {
                    commonScreenUI.topRightGroup.FindChild("Sprite_Background_Dollars").gameObject.SetActive(false);
                }

                // Applies the final hasBackButton after the tutorial, loan and cash rules above
                // have all set it.
                commonScreenUI.DisplayBackbutton(hasBackButton);
            }

            if (zDone)
            {
                // The car list is expected to be loaded by the time the transition is done,
                // because updateCarInfo reads m_carsDictionary and m_vehicles at the selected
                // index.
                updateCarInfo();

                // updateCarInfo cleared m_carChanged. Setting it again makes UpdateManual refresh
                // once more on the first fully active frame.
                m_carChanged = true;

                // A buy-for-cash offer takes priority over a loan offer when both ids are set.
                // Each popup is shown at most once per visit.
                if (buyCarForCashId != -1)
                {
                    if (shownEliteBuyPopup == false)
                    {
                        string zBuyElitePopupText = string.Empty;
                        if (isZalneRenCar == true)
                        {
                            // The ZalneRen buy offer adds a per-car string. Car ID 40 looks up
                            // "MESSAGE_BUY_OFFER_ZALNEREN_40".
                            zBuyElitePopupText = string.Format(Localization.Get("MESSAGE_BUY_OFFER_ZALNEREN"), m_selectedCar.localisedCarName, Localization.Get(string.Format("MESSAGE_BUY_OFFER_ZALNEREN_{0}", m_selectedCar.carID)));
                        }
                        else
                        {
                            zBuyElitePopupText = string.Format(Localization.Get("MESSAGING_BUYELITECAR"), Localization.Get(m_selectedCar.localisedCarName));
                        }

                        rcRTMOKPopupData zData = new rcRTMOKPopupData("MESSAGING_BUYELITECAR_TITLE", zBuyElitePopupText, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                        zData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
                        ActivatePopupWindow(BaseUI.ePopupWindowType.OK, zData);

                        shownEliteBuyPopup = true;
                    }
                }
                else if (loanOfferCarId != -1)
                {
                    // ZalneRen loan offers use their own message key; both keys format in the
                    // localised car name.
                    if (shownEliteLoanPopup == false)
                    {
                        string zlLoanElitePopupText = string.Empty;
                        if (isZalneRenCar == true)
                        {
                            zlLoanElitePopupText = string.Format(Localization.Get("MESSAGE_LOAN_OFFER_ZALNEREN"), Localization.Get(m_selectedCar.localisedCarName));
                        }
                        else
                        {
                            zlLoanElitePopupText = string.Format(Localization.Get("MESSAGE_LOAN_OFFER"), Localization.Get(m_selectedCar.localisedCarName));
                        }
                        
                        rcRTMOKPopupData zData = new rcRTMOKPopupData("TITLE_LOAN_OFFER", zlLoanElitePopupText, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                        zData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
                        ActivatePopupWindow(BaseUI.ePopupWindowType.OK, zData);

                        shownEliteLoanPopup = true;
                    }
                }

                // Sponsor reward tutorial: hides the premium button and both currency sprites,
                // starts the menu music and shows the money intro popup.
                if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrialReward))
                {
                    m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                    GameObject zMoney = commonScreenUI.topRightGroup.FindChild("Sprite_Background_Dollars").gameObject;
                    GameObject zCredits = commonScreenUI.topRightGroup.FindChild("Sprite_Background_Credits").gameObject;

                    zMoney.SetActive(false);
                    zCredits.SetActive(false);

                    rcObjectMgr.audioManager.StartMenuMusic();
                    // The title is passed as the untranslated key in m_originalCongratulations.
                    // The two currency sprites and TurnOnOk are handed to the popup, and its OK
                    // press runs HitEndOfMoneyIntro.
                    rcRTMTutorialPopupData zDataTutorial = new rcRTMTutorialPopupData(m_originalCongratulations, Localization.Get("TUT_MESSAGE_BUY_CAR"), m_localisedButtonOK, true, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, new GameObject[] { zMoney, zCredits }, TurnOnOk, false, false);
                    zDataTutorial.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
                    zDataTutorial.m_ActivateImmediate = false;
                    zDataTutorial.m_DeactivateImmediate = false;
                    zDataTutorial.invert = true;
                    zDataTutorial.m_DisplayButton = false;
                    zDataTutorial.m_OKButtonPressed = HitEndOfMoneyIntro;
                    commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, zDataTutorial, 0);
                }
                else if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar))
                {
                    // Clears the back stack, then waits for auto-scroll and any open popup before
                    // showing the car stats intro.
                    ResetBackStack();
                    StartCoroutine(doSponsorRewardPopupInTime(0.01f));
                }
                else
                {
                    // Runs after updateCarInfo at the top of this block, so it sets the premium
                    // button's visibility last for this frame.
                    m_PurchasePremiumCurrencyBtn.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (zFirstFrame)
            {
                // The customise button is hidden as soon as the screen starts leaving.
                commonScreenUI.CustomiseCar.DisplayOnOffButton(false);
            }

            if (zDone)
            {
                // Leaving during the TeamName tutorial restores the controls and camera that
                // setSponsorRewardTutorialObjectsActive hid.
                if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.TeamName) == true)
                {
                    setSponsorRewardTutorialObjectsActive(true);
                }

                hasBackButton = true;

                // Pairs with the "Start Buy Car" event posted on entry.
                if (m_buyCarTutorial == true)
                {
                    rcObjectMgr.fuseManager.PostUserFunnelEvent("End Buy Car");
                }
            }
        }
    }

    /// <summary>
    /// Waits until auto-scroll stops, then zTime seconds, then until no popup is active or fully
    /// active. Only then does it show the stats intro. Its OK handler reveals the right arrow and
    /// soft purchase button hidden on entry and sets m_carChanged so the buttons are rebuilt.
    /// </summary>
    private IEnumerator doSponsorRewardPopupInTime(float zTime)
    {
        while (m_doAutoScroll == true)
        {
            yield return null;
        }

        yield return new WaitForSeconds(zTime);

        while (commonScreenUI.PopupWindowActive || commonScreenUI.PopupWindowFullyActive)
        {
            yield return null;
        }

        rcRTMTutorialPopupData zData = new rcRTMTutorialPopupData("LABEL_PURCHASE", Localization.Get("TUT_CAR_STATS_INTRO"), m_localisedButtonOK, true, rcRTMStaffTextureManager.StaffMember.Mechanic);
        zData.m_ActivateImmediate = true;
        zData.m_DeactivateImmediate = false;
        zData.invert = true;
        zData.m_DisplayButton = true;
        zData.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;

        zData.m_OKButtonPressed = () => 
        {
            m_RightArrow.gameObject.SetActive(true);
            m_PurchaseSoftCurrencyBtn.gameObject.SetActive(true);
            m_carChanged = true;
            commonScreenUI.DismissPopupWindow();
            // Enables the buy-credits button globally, then shows it only if this screen also
            // allows it.
            rcObjectMgr.gameController.BuyCreditsButtonEnabled = true;
            commonScreenUI.buyCreditsButton.gameObject.SetActive(hasBuyCreditsButton && rcObjectMgr.gameController.BuyCreditsButtonEnabled);
        };


        commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.Tutorial, zData, 1);
    }

    /// <summary>
    /// GameObject callback handed to the money intro popup. It casts the current popup to
    /// rcRTMTutorialPopup and turns its button on.
    /// </summary>
    private void TurnOnOk(GameObject zGO)
    {
        rcRTMTutorialPopup zPopup = commonScreenUI.PopupWindowControl as rcRTMTutorialPopup;
        zPopup.ToggleButton(true);
    }

    /// <summary>
    /// OK handler of the money intro. It shows the currency sprites again, records
    /// HasPassedSponsorTrial = 1, completes the current tutorial, and transitions to the mode the
    /// tutorial controller then reports, before clearing the back stack.
    /// </summary>
    private void HitEndOfMoneyIntro()
    {
        GameObject zMoney = commonScreenUI.topRightGroup.FindChild("Sprite_Background_Dollars").gameObject;
        GameObject zCredits = commonScreenUI.topRightGroup.FindChild("Sprite_Background_Credits").gameObject;

        zMoney.SetActive(true);
        zCredits.SetActive(true);

        commonScreenUI.DismissPopupWindow();

        rcObjectMgr.playerSettings.HasPassedSponsorTrial = 1;

        rcTutorialController.Instance().CompleteCurrentTutorial();
        StartAutoTrans(rcTutorialController.Instance().CurrentMode, false, 0.5f, false);
        ResetBackStack();
    }

    /// <summary>
    /// Sets starting values for the base class. loadCarTypes sets both again from the loaded list.
    /// </summary>
    protected override void setupGarage()
    {
        m_selectedVehicleIndex = 0;
        m_totalVehicleNumber = 4;
    }
    
    /// <summary>
    /// Takes a GameObject to fit a UI callback signature, ignores it, and dismisses the popup.
    /// </summary>
    private void Dismiss(GameObject go)
    {
        commonScreenUI.DismissPopupWindow();
    }
    
    /// <summary>
    /// Called by the base class at the ends of the list to hide the matching scroll button.
    /// </summary>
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
    
    /// <summary>
    /// Shows a scroll button, except while the BuyCar tutorial is auto-scrolling, when both stay
    /// hidden.
    /// </summary>
    protected override void enableButton(bool left)
    {
        if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar) == false || m_doAutoScroll == false)
        {
            if (left == true)
            {
                m_LeftBtn.SetActive(true);
            }
            else
            {
                m_RightBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Rebuilds three index-aligned lists: m_carTypes (spawn descriptions), m_vehicles (one null
    /// per slot) and m_carsDictionary (slot to car id). It chooses the source list and livery per
    /// slot and picks the starting slot: the first unowned car, the last slot when auto-scrolling
    /// left, or the offered or requested car.
    /// </summary>
    protected override void loadCarTypes()
    {
        m_carTypes.Clear();
        m_vehicles.Clear();
        m_carsDictionary.Clear();
        
        // Fetched even on the bundle and ZalneRen paths, where its car list is not used.
        rtmChampionship zChampionshipTier = rtmGameData.Instance.championships.GetChampionship(m_championshipTier, true);
        System.Collections.Generic.List<rtmCar> zCarList;
        System.Collections.Generic.List<int> zCarPaintJobs = new System.Collections.Generic.List<int>();

        // Cleared each load so the tier-10 setting does not carry over to other tiers.
        m_forceUseZalneRenLiveries = false;

        // Manufacturer bundles take both their car list and their per-slot paint jobs from the
        // bundle info. ZalneRen bundles use the normal tier path.
        if (m_isBundle == true && isZalneRenCar == false && m_ManufacDisplay.ManufacBundleInfo != null)
        {
            zCarList = m_ManufacDisplay.ManufacBundleInfo.GetCarsForBundle();
            zCarPaintJobs = m_ManufacDisplay.ManufacBundleInfo.GetCarPaintJobs();
        }
        else if (m_championshipTier != 10)
        {
            zCarList = zChampionshipTier.ChampionshipCars;
        }
        else
        {
            // Tier 10 lists the ZalneRen cars and forces the ZalneRen livery on every slot.
            zCarList = rtmCars.GetZalneRenCars();
            m_forceUseZalneRenLiveries = true;
        }

        // The list size replaces the starting count from setupGarage.
        m_totalVehicleNumber = zCarList.Count;
        m_selectedVehicleIndex = 0;
        
        // Starts on the first car the player does not own. If every car is owned, the index stays
        // 0.
        for(int zI = 0; zI < zCarList.Count; ++zI)
        {
            if (rcObjectMgr.playerSettings.userGarage.Contains(zCarList[zI].carID) == false)
            {
                m_selectedVehicleIndex = zI;
                break;
            }
        }
        
        // Auto-scrolling to the left starts from the last slot, so the scroll has the whole row to
        // travel.
        if(m_doAutoScroll == true && m_autoScrollLeft == true)
        {
            m_selectedVehicleIndex = m_totalVehicleNumber - 1;
        }
        
        // Builds one description per car. The slot index zI becomes the key used everywhere else.
        for(int zI = 0; zI < m_totalVehicleNumber; ++zI)
        {
            int zCarID = zCarList[zI].carID;
            
            rcVehicleFactory.CarDescription zCarDescription;
            zCarDescription = new rcVehicleFactory.CarDescription();
            
            zCarDescription.id = zCarID;
            // The model type drives the paint config lookups below.
            zCarDescription.type = rcVehicleFactory.GetCarModel(rtmGameData.Instance.cars.GetCarWithID(zCarID));

            // Livery order: forced ZalneRen liveries, then the ZalneRen livery for the offered
            // loan or cash car, then the bundle's paint job for this slot, then the car's default
            // paint.
            if(m_forceUseZalneRenLiveries == true || (isZalneRenCar == true && (loanOfferCarId == zCarID || buyCarForCashId == zCarID)))
            {
                zCarDescription.configIndex = gameController.VehicleFactory.GetZalneRenPaintConfigIndex(zCarDescription.type);
                // Holds the last ZalneRen livery assigned. The Loan_Car branch and
                // purchaseSelectedCar use it so the car the player receives matches the one on
                // display; -1 means none was assigned on this entry.
                m_loanCarPaintIndex = zCarDescription.configIndex;
            }
            else if (zI < zCarPaintJobs.Count)
            {
                zCarDescription.configIndex = zCarPaintJobs[zI];
            }
            else
            {
                zCarDescription.configIndex = gameController.VehicleFactory.GetDefaultPaintConfigIndex(zCarDescription.type);
            }

            // carName is the internal name, the same one used in analytics labels.
            zCarDescription.name = rtmGameData.Instance.cars.GetCarWithID(zCarID).carName;
            zCarDescription.shadow = true;
            zCarDescription.blurredWheels = true;
            zCarDescription.particleSystems = true;
            
            System.Collections.Generic.List<rcVFXEvent.VFXEvent> zVFXEvents = new System.Collections.Generic.List<rcVFXEvent.VFXEvent>();
            zVFXEvents.Add(rcVFXEvent.VFXEvent.Garage);
            zCarDescription.wantedEvents = zVFXEvents;
            
            zCarDescription.lod = rcVehicleFactory.eLOD.High;

            // Speedway cars carry the current sponsor artwork and the player's car number.
            if (rtmCars.IsSpeedwayCar(zCarID) == true)
            {
                zCarDescription.sponsorName = rcRTMStaffTexture.GetCurrentSponsorFilename();
                zCarDescription.carNumber = rtmGameData.Instance.user.userCarNumber;
            }
            
            zCarDescription.useGaragePaintShader = true;
            zCarDescription.shaderLOD = rcVehicleShaderConfig.VehicleShaderLOD.High;
            zCarDescription.allowShaderConstantsUpdate = true;
            
            // Car id 40 gets a fixed custom decal set on both tiers.
            if(zCarID == 40)
            {
                zCarDescription.customDecals = "britcar_larsens";
            }
            
            // Adding to the dictionary throws if a slot is repeated, but each zI is new here.
            // m_vehicles gets a null placeholder that must hold a spawned vehicle before
            // updateCarInfo reads it.
            m_carsDictionary.Add(zI, zCarID);
            m_carTypes.Add(zCarDescription);
            m_vehicles.Add(null);
            
            // A matching offer, buy or goto id overrides both the unowned-first and the
            // auto-scroll choice. If several slots match, the last one wins.
            if (loanOfferCarId == zCarID || buyCarForCashId == zCarID || buyCarId == zCarID || gotoCarId == zCarID)
            {
                m_selectedVehicleIndex = zI;
            }
        }
        
        // Appends the second tier after the first. Its slots continue from the old count; for
        // example, 6 cars in tier 11 and 4 in tier 15 give slots 0–5 and 6–9. Selection is
        // recomputed from the second tier only, so it lands on that tier's first unowned car, or
        // on slot 0 if all are owned.
        if(m_championshipTier2 != 0)
        {
            zChampionshipTier = rtmGameData.Instance.championships.GetChampionship(m_championshipTier2, true);
            zCarList = zChampionshipTier.ChampionshipCars;

            int zInitialTotalVehicleNumber = m_totalVehicleNumber;
            m_totalVehicleNumber += zCarList.Count;
            
            m_selectedVehicleIndex = 0;
            
            for(int zI = 0; zI < zCarList.Count; ++zI)
            {
                if (rcObjectMgr.playerSettings.userGarage.Contains(zCarList[zI].carID) == false)
                {
                    m_selectedVehicleIndex = zInitialTotalVehicleNumber + zI;
                    break;
                }
            }
            
            if(m_doAutoScroll == true && m_autoScrollLeft == true)
            {
                m_selectedVehicleIndex = m_totalVehicleNumber - 1;
            }

            // The loop runs once per car of the second tier. Bundle paint jobs are not consulted
            // here, only the ZalneRen or default livery.
            for(int zI = 0; zI < (m_totalVehicleNumber - zInitialTotalVehicleNumber); ++zI)
            {
                int zCarID = zCarList[zI].carID;
                
                rcVehicleFactory.CarDescription zCarDescription;
                zCarDescription = new rcVehicleFactory.CarDescription();
                
                zCarDescription.type = rcVehicleFactory.GetCarModel(rtmGameData.Instance.cars.GetCarWithID(zCarID));
                
                if (m_forceUseZalneRenLiveries == true || (isZalneRenCar == true && (loanOfferCarId == zCarID || buyCarForCashId == zCarID)))
                {
                    zCarDescription.configIndex = gameController.VehicleFactory.GetZalneRenPaintConfigIndex(zCarDescription.type);
                    m_loanCarPaintIndex = zCarDescription.configIndex;
                }
                else
                {
                    zCarDescription.configIndex = gameController.VehicleFactory.GetDefaultPaintConfigIndex(zCarDescription.type);
                }
                
                zCarDescription.name = rtmGameData.Instance.cars.GetCarWithID(zCarID).carName;
                zCarDescription.shadow = true;
                zCarDescription.blurredWheels = true;
                zCarDescription.particleSystems = true;
                
                System.Collections.Generic.List<rcVFXEvent.VFXEvent> zVFXEvents = new System.Collections.Generic.List<rcVFXEvent.VFXEvent>();
                zVFXEvents.Add(rcVFXEvent.VFXEvent.Garage);
                zCarDescription.wantedEvents = zVFXEvents;
                
                zCarDescription.lod = rcVehicleFactory.eLOD.High;

                zCarDescription.allowShaderConstantsUpdate = true;
                
                if (rtmCars.IsSpeedwayCar(zCarID) == true)
                {
                    zCarDescription.sponsorName = rcRTMStaffTexture.GetCurrentSponsorFilename();
                    zCarDescription.carNumber = rtmGameData.Instance.user.userCarNumber;
                }
                
                zCarDescription.useGaragePaintShader = true;
                zCarDescription.shaderLOD = rcVehicleShaderConfig.VehicleShaderLOD.High;
                
                // Keys continue from zInitialTotalVehicleNumber, so they never collide with
                // first-tier slots.
                m_carsDictionary.Add((zInitialTotalVehicleNumber + zI), zCarID);

                if(zCarID == 40)
                {
                    zCarDescription.customDecals = "britcar_larsens";
                }
                
                m_carTypes.Add(zCarDescription);
                m_vehicles.Add(null);
                
                if (loanOfferCarId == zCarID || buyCarForCashId == zCarID || buyCarId == zCarID || gotoCarId == zCarID)
                {
                    m_selectedVehicleIndex = zInitialTotalVehicleNumber + zI;
                }
            }
        }
        
        // Forces a refresh of the selected car on the next active frame.
        m_carChanged = true;
    }

    /// <summary>
    /// Only marks the screen initialised. UpdateManual calls it once on the first fully active
    /// frame.
    /// </summary>
    private void initialise()
    {
        m_initialised = true;
    }
    
    /// <summary>
    /// Starts the delayed transition after the post-purchase tutorial step.
    /// </summary>
    private void goDriverPopupConfirmDelegate()
    {
        StartCoroutine(goDriverPopupConfirmDelegate_Coroutine());
    }
    
    private IEnumerator goDriverPopupConfirmDelegate_Coroutine()
    {
        // The 3-second delay scales with m_garageTimeScale. Afterwards it auto-transitions to the
        // tutorial controller's current mode.
        yield return new WaitForSeconds(3.0f * m_garageTimeScale);
        StartAutoTrans(rcTutorialController.Instance().CurrentMode, true, 0.5f, false);
    }

    /// <summary>
    /// Finishes the BuyCar tutorial. It removes the tutorial cars, completes the step, makes the
    /// bought car current, saves the profile, and then starts the delayed transition.
    /// </summary>
    private void DoPostPurchaseCarTutorial()
    {
        rtmGameData.Instance.user.RemoveTutorialCars();
        
        rcTutorialController.Instance().CompleteCurrentTutorial();
        
        rtmGameData.Instance.user.SetCurrentCar_NEW(m_selectedCar, -1);
        ProfileManager.Instance().Save(false);
        goDriverPopupConfirmDelegate();
    }

    /// <summary>
    /// Buys the selected car with soft or premium currency. An owned car is ignored. An
    /// unaffordable car is not bought, but the attempt is still reported to the event hub and a
    /// select sound plays instead of the purchase sound.
    /// </summary>
    private void purchaseSelectedCar(bool soft)
    {
        if (!rcObjectMgr.playerSettings.userGarage.Contains(m_selectedCar.carID))
        {
            bool zPurchasedCar = false;
 
            if (rtmGameData.Instance.IsCarAffordable(m_selectedCar, soft) == true)
            {

                // A purchase of the car that was offered on loan keeps the loan livery.
                bool zLoanCarPurchase = m_selectedCar.carID == loanOfferCarId;

                // 0 is the starting value; every branch below assigns it before PurchaseCar.
                int zConfigIndex = 0;
                // ZalneRen and loan-offer cars keep the livery shown in the garage when one was
                // assigned. Other cars get the paint picked in the customise panel, but only if
                // the player owns it; otherwise they get the factory default.
                if((m_forceUseZalneRenLiveries == true || zLoanCarPurchase == true) && m_loanCarPaintIndex != -1)
                {
                    zConfigIndex = m_loanCarPaintIndex;
                }
                else
                {
                    if (rcObjectMgr.gameController.CommonScreenUI.CustomiseCar.Showing == true)
                    {
                        rcRTMCustomiseButton zButton = rcObjectMgr.gameController.CommonScreenUI.CustomiseCar.GetSelectedButton();

                        // BoughtCar is called only when the chosen paint is owned and applied to
                        // the new car.
                        if (zButton.Owns() == true)
                        {
                            rcObjectMgr.gameController.CommonScreenUI.CustomiseCar.BoughtCar();
                            zConfigIndex = zButton.ID;
                        }
                        else
                        {
                            zConfigIndex = gameController.VehicleFactory.GetDefaultPaintConfigIndex(m_selectedCar.factoryCarType);
                        }
                    }
                    else
                    {
                        zConfigIndex = gameController.VehicleFactory.GetDefaultPaintConfigIndex(m_selectedCar.factoryCarType);
                    }
                }


                // Records the purchase with the chosen currency and livery, then marks the car for
                // refresh so the buttons switch to the purchased label.
                rtmGameData.Instance.PurchaseCar(m_selectedCar, soft, zConfigIndex);
                m_carChanged = true;
                
                zPurchasedCar = true;

                // Leaves a RateApp flag in cross data for a later screen to read.
                gameController.AddCrossData("RateApp", true);

                rcModeGarage.CheckCarAchievements();

                // Makes the new car current and saves right away, before any tutorial step runs.
                rtmGameData.Instance.user.SetCurrentCar_NEW(m_selectedCar, -1);
                ProfileManager.Instance().Save(false);

                // A soft or premium purchase during the BuyCar tutorial completes the tutorial,
                // like the cash callback does.
                if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.BuyCar)
                {
                    DoPostPurchaseCarTutorial();
                }
            }

            // Reported whether or not the car was bought, with the currency used.
            rcObjectMgr.eventHub.AttemptedToBuy(rcRTMEventHub.PurchaseType.car, zPurchasedCar, soft, m_selectedCar);

            if(zPurchasedCar == true)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_PURCHASE_CAR");
            }
            else
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            }
        }
    }
    
    /// <summary>
    /// Enables or disables both currency buttons, except while the BuyCar tutorial is
    /// auto-scrolling.
    /// </summary>
    private void EnablePurchaseButtons(bool enabled)
    {
        if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar) == false || m_doAutoScroll == false)
        {
            m_PurchasePremiumCurrencyBtn.isEnabled = enabled;
            m_PurchaseSoftCurrencyBtn.isEnabled = enabled;
        }
    }

    /// <summary>
    /// Refreshes the selected car. It looks up the car for the slot, rebuilds its buttons, applies
    /// a livery to the spawned model, and prepares the customise panel. Paint precedence: default,
    /// then the bundle's paint for this slot, then the player's own paint job if the car is owned.
    /// </summary>
    private void updateCarInfo()
    {
        // Update the cost and attributes
        int zCarID = m_carsDictionary[m_selectedVehicleIndex];
        // m_carsDictionary is filled by loadCarTypes. The selected index must be one of its keys,
        // or the dictionary lookup throws.
        m_selectedCar = rtmGameData.Instance.cars.GetCarWithID(zCarID);

        UpdateButtonText(m_selectedCar);

        System.Collections.Generic.List<int> zCarPaintJobs = new System.Collections.Generic.List<int>();

        // Uses the same bundle test as loadCarTypes, so the preview paint matches the spawned
        // slot's paint.
        if (m_isBundle == true && isZalneRenCar == false && m_ManufacDisplay.ManufacBundleInfo != null)
        {
            zCarPaintJobs = m_ManufacDisplay.ManufacBundleInfo.GetCarPaintJobs();
        }

        // Paint config
        rcVehicleSimple zNewVehicle = m_vehicles[m_selectedVehicleIndex];
        // Includes inactive children and uses the first config found, so the vehicle must contain
        // at least one rcVehicleShaderConfig.
        rcVehicleShaderConfig[] zShaders = zNewVehicle.GetComponentsInChildren<rcVehicleShaderConfig>(true);
        rcVehicleShaderConfig zShader = zShaders[0];

        int zConfigIndex = gameController.VehicleFactory.GetDefaultPaintConfigIndex(m_selectedCar.factoryCarType);
        
        // For example, with bundle paint jobs [3, 7] and slot 1 selected, the config is 7 unless
        // the player owns the car.
        if (m_selectedVehicleIndex < zCarPaintJobs.Count)
        {
            zConfigIndex = zCarPaintJobs[m_selectedVehicleIndex];
        }
        
        // An owned car always shows the player's saved paint, overriding both the default and the
        // bundle paint.
        if(rcObjectMgr.playerSettings.userGarage.Contains(m_selectedCar.carID) == true)
        {
            zConfigIndex = m_selectedCar.userPaintJob;
        }
        
        // The config index becomes a slot name for the spawned model's type, not for
        // m_selectedCar.factoryCarType.
        string zSlotName = gameController.VehicleFactory.GetPaintConfigName(zConfigIndex, m_carTypes[m_selectedVehicleIndex].type);
        
        // Sets the target paint, completes the swap and sets the paint sliders to 1.0, in that
        // order.
        zShader.SetSwapShaderFinal(zSlotName);
        zShader.FinishPaintSwap();
        zShader.SetShaderPaintSliders(1.0f);

        // Points the customise panel at this car and its shader, so paint choices preview on the
        // car on screen.
        commonScreenUI.CustomiseCar.PerpareCustomiseCar(gameController, zShader, m_selectedCar, null, null, true);

        // Cleared last, after the refresh is complete.
        m_carChanged = false;
    }

    /// <summary>
    /// Decides which purchase controls and status label to show for a car. The sponsor tutorial
    /// leaves everything as it is, and the BuyCar auto-scroll hides only the label. Otherwise the
    /// first matching case wins: owned, loan offer, cash offer, dealership buy, premium price, IAP
    /// car, or the default soft price.
    /// </summary>
    private void UpdateButtonText(rtmCar car)
    {
        if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrialReward))
        {
            return;
        }

        if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar) && m_doAutoScroll == true)
        {
            m_PurchasedLabel.gameObject.SetActive(false);
            return;
        }

        // Counts both loan offers and buy-for-cash offers, so either one keeps the purchase
        // controls for a car whose championship is still locked.
        bool zIsLoan = loanOfferCarId != -1 || buyCarForCashId != -1 ? true : false;

        // Don't show any buttons if we're previewing a car
        if (isPreviewing == true ||
            (car.IsCarChampionshipUnlocked() == false &&
            zIsLoan == false))
        {
            // Hidden case: only the status label may stay, reading loaned, purchased, or locked
            // when a bundle is being viewed.
            m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
            m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
            m_LoanBtn.gameObject.SetActive(false);
            m_BundleBtn.gameObject.SetActive(false);
            m_LimitedOfferBanner.SetActive(false);
            m_PurchaseCashBtn.gameObject.SetActive(false);
            m_PurchaseCashBtnUp.gameObject.SetActive(false);
            m_PurchaseCashBtnNo.gameObject.SetActive(false);
            m_SoftBtnLabel.gameObject.SetActive(false);
            m_SoftBtnLockedLabel.gameObject.SetActive(false);

            // If the user has the car in their garage
            if (rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
            {
                if (rcObjectMgr.playerSettings.IsCarLoaned(car.carID) == true)
                {
                    m_PurchasedLabel.text = m_localisedLoanedLabel;
                }
                else
                {
                    m_PurchasedLabel.text = m_localisedPurchasedLabel;
                }

                m_PurchasedLabel.gameObject.SetActive(true);
            }
            // If the user won't be able to get the car, whether from available zIAP bundles or not
            else if (m_isBundle == true)
            {
                m_PurchasedLabel.text = m_localisedLockedLabel;
                m_PurchasedLabel.gameObject.SetActive(true);
            }
            else
            {
                m_PurchasedLabel.gameObject.SetActive(false);
            }
        }
        // Otherwise, let's show the purchase buttons
        else
        {
            // If the user has the car and it's not being handed to them from the championship race
            if (rcObjectMgr.playerSettings.userGarage.Contains(car.carID) && !(buyCarForCashId != -1 && rcObjectMgr.playerSettings.loanedCars.Contains(car.carID)))
            {
                // An owned car shows only the loaned or purchased label. The exception is a car
                // the player holds on loan while a buy-for-cash offer is set; that falls through
                // to the cash offer below.
                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
                m_LoanBtn.gameObject.SetActive(false);
                m_BundleBtn.gameObject.SetActive(false);
                m_LimitedOfferBanner.SetActive(false);
                m_PurchaseCashBtn.gameObject.SetActive(false);
                m_PurchaseCashBtnUp.gameObject.SetActive(false);
                m_PurchaseCashBtnNo.gameObject.SetActive(false);
                m_SoftBtnLabel.gameObject.SetActive(false);
                m_SoftBtnLockedLabel.gameObject.SetActive(false);

                if (rcObjectMgr.playerSettings.IsCarLoaned(car.carID) == true)
                {
                    m_PurchasedLabel.text = m_localisedLoanedLabel;
                }
                else
                {
                    m_PurchasedLabel.text = m_localisedPurchasedLabel;
                }

                m_PurchasedLabel.gameObject.SetActive(true);
            }
            // Show really custom stuff for car offer loans
            else if (loanOfferCarId != -1)
            {
                // The arrows are hidden so the player cannot scroll away from the offered car.
                m_LeftArrow.gameObject.SetActive(false);
                m_RightArrow.gameObject.SetActive(false);
                m_CashBtnLabel.gameObject.SetActive(true);

                // Locks the main button grid until the player accepts or declines. The Loan_Car
                // branch (through LoanCar) and the PurchaseCarCashNo branch in UpdateManual enable
                // it again.
                commonScreenUI.mainButtonGrid.DisableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars);

                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
                m_LoanBtn.gameObject.SetActive(true);
                m_BundleBtn.gameObject.SetActive(false);
                m_LimitedOfferBanner.SetActive(false);
                m_PurchaseCashBtn.gameObject.SetActive(false);
                m_PurchaseCashBtnUp.gameObject.SetActive(false);
                m_PurchaseCashBtnNo.gameObject.SetActive(true);

                // Both cash label fields show the loan caption while the Loan and decline buttons
                // are up.
                m_CashBtnLabel.text = Localization.Get("LOAN_BUTTON");
                m_CashBtnUpLabel.text = Localization.Get("LOAN_BUTTON");
                m_PurchasedLabel.gameObject.SetActive(false);
            }
            // A slightly more generic slim one for championship "buy with cash" purchases
            else if (buyCarForCashId != -1)
            {
                m_LeftArrow.gameObject.SetActive(false);
                m_RightArrow.gameObject.SetActive(false);
                m_CashBtnLabel.gameObject.SetActive(true);

                commonScreenUI.mainButtonGrid.DisableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars);

                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
                m_LoanBtn.gameObject.SetActive(false);
                // The bundle button appears only for ZalneRen cash offers.
                m_BundleBtn.gameObject.SetActive(isZalneRenCar);
                m_LimitedOfferBanner.SetActive(true);
                m_PurchaseCashBtn.gameObject.SetActive(true);
                m_PurchaseCashBtnUp.gameObject.SetActive(false);
                // The 30%-off sprite shows for every cash offer except when the offered car id is
                // 40.
                m_30PercentOff.gameObject.SetActive(buyCarForCashId != 40);
                m_PurchaseCashBtnNo.gameObject.SetActive(true);

                // The price text comes from the IAP manager and uses the ZalneRen price when
                // isZalneRenCar is set.
                m_CashBtnLabel.text = rcObjectMgr.iapManager.GetCashCostForCarId(car.carID, isZalneRenCar);
                m_CashBtnUpLabel.text = rcObjectMgr.iapManager.GetCashCostForCarId(car.carID, isZalneRenCar);
                m_PurchasedLabel.gameObject.SetActive(false);
            }
            // Another for buying cars from the car dealership
            else if (buyCarId != -1)
            {
                // The dealership popup shows once per visit, guarded by shownBuyPopup.
                if (shownBuyPopup == false)
                {
                    // The "[Facility]" token in the message is replaced with the localised car
                    // name.
                    string zPopupString = Localization.Get("MESSAGING_CANBUYFAC").Replace("[Facility]", Localization.Get(car.localisedCarName));
                    rcRTMOKPopupData zData = new rcRTMOKPopupData("TITLE_BUY_CARS", zPopupString, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Driver);
                    zData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
                    ActivatePopupWindow(BaseUI.ePopupWindowType.OK, zData);

                    shownBuyPopup = true;
                }

                commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars);

                // One currency button shows: premium when the premium price is above 0, soft when
                // it is exactly 0.
                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(car.carPricePremium > 0);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(car.carPricePremium == 0);
                m_SoftBtnLabel.gameObject.SetActive(true);
                m_PremiumBtnLabel.gameObject.SetActive(true);
                m_SoftBtnLockedLabel.gameObject.SetActive(false);
                m_PremiumBtnLockedLabel.gameObject.SetActive(false);
                m_LoanBtn.gameObject.SetActive(false);
                m_BundleBtn.gameObject.SetActive(false);
                m_LimitedOfferBanner.SetActive(false);
                m_PurchaseCashBtn.gameObject.SetActive(false);
                m_PurchaseCashBtnUp.gameObject.SetActive(false);
                m_PurchaseCashBtnNo.gameObject.SetActive(false);

                m_PremiumBtnLabel.text = m_localisedCredit + car.carPricePremium.ToString();
                m_SoftBtnLabel.text = m_localisedDollar + car.carPriceSoft.ToString();
                m_PurchasedLabel.gameObject.SetActive(false);
            }
            // If the car isn't available, show the unlock with credits
            else if (car.carPricePremium > 0)
            {
                // Explains premium cars once, only when the flag is unset, no goto car was
                // requested, no popup is up and selectedButton is true. Setting
                // PremiumCarsExplained stops it from showing again.
                if (rcObjectMgr.playerSettings.PremiumCarsExplained == false && gotoCarId == -1 && commonScreenUI.PopupWindowActive == false && selectedButton == true && buyCarForCashId == -1)
                {
                    rcRTMOKPopupData zData = new rcRTMOKPopupData("LABEL_PURCHASE", Localization.Get("UPGRADE_PREMIUM_EXPLAIN"), Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                    zData.m_OKButtonPressed = commonScreenUI.DismissPopupWindow;
                    ActivatePopupWindow(BaseUI.ePopupWindowType.OK, zData);
                    rcObjectMgr.playerSettings.PremiumCarsExplained = true;
                }
                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(true);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
                m_LoanBtn.gameObject.SetActive(false);
                m_BundleBtn.gameObject.SetActive(false);
                m_LimitedOfferBanner.SetActive(false);
                m_PurchaseCashBtn.gameObject.SetActive(false);
                m_PurchaseCashBtnUp.gameObject.SetActive(false);
                m_PurchaseCashBtnNo.gameObject.SetActive(false);

                m_PremiumBtnLabel.text = m_localisedCredit + car.carPricePremium.ToString();
                m_PremiumBtnLabel.gameObject.SetActive(true);
                m_PremiumBtnLockedLabel.gameObject.SetActive(false);
                m_PurchasedLabel.gameObject.SetActive(false);
            }
            // Cars bought through an in-app purchase
            else if (car.isCarIap)
            {
                // IAP cars show only the raised cash button with the standard, non-ZalneRen price,
                // and without the discount sprite.
                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(false);
                m_LoanBtn.gameObject.SetActive(false);
                m_BundleBtn.gameObject.SetActive(false);
                m_LimitedOfferBanner.SetActive(false);
                m_PurchaseCashBtn.gameObject.SetActive(false);
                m_PurchaseCashBtnUp.gameObject.SetActive(true);
                m_30PercentOff.gameObject.SetActive(false);

                m_CashBtnLabel.text = rcObjectMgr.iapManager.GetCashCostForCarId(car.carID, false);
                m_CashBtnUpLabel.text = rcObjectMgr.iapManager.GetCashCostForCarId(car.carID, false);
                m_PurchasedLabel.gameObject.SetActive(false);
            }
            // Default case
            else
            {
                // Default case: the car is sold for soft currency at carPriceSoft.
                m_PurchasePremiumCurrencyBtn.gameObject.SetActive(false);
                m_PurchaseSoftCurrencyBtn.gameObject.SetActive(true);
                m_LoanBtn.gameObject.SetActive(false);
                m_BundleBtn.gameObject.SetActive(false);
                m_LimitedOfferBanner.SetActive(false);
                m_PurchaseCashBtn.gameObject.SetActive(false);
                m_PurchaseCashBtnUp.gameObject.SetActive(false);
                m_PurchaseCashBtnNo.gameObject.SetActive(false);

                m_SoftBtnLabel.text = m_localisedDollar + car.carPriceSoft.ToString();
                m_SoftBtnLabel.gameObject.SetActive(true);
                m_SoftBtnLockedLabel.gameObject.SetActive(false);
                m_PurchasedLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Caches label text once. The base strings are cached first.
    /// </summary>
    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();
        
        m_localisedCredit = string.Empty;
        m_localisedDollar = string.Empty;
        m_localisedPageTitle = Localization.Get("TITLE_BUY_CARS");
        m_localisedButtonOK = Localization.Get("BUTTON_OK");
        // Stored as a key rather than translated text. The money intro tutorial popup receives it
        // as its title.
        m_originalCongratulations = "TITLE_CONGRATULATIONS";
        m_localisedPurchasedLabel = Localization.Get("FAC_PURCHASED");
        m_localisedLoanedLabel = Localization.Get("ON_LOAN");
        m_localisedLockedLabel = Localization.Get("TITLE_LOCKED");
    }
}
