/*
 * Sets up the shared screen frame of NGUI widgets (header, footer, popups and input blocker) and
 * switches parts of it on and off. The constructor finds each node by path under the UI root and
 * stores it in a field. It then turns the bottom grids and most popups off, so screens start from
 * a bare frame. SetBottomBar picks one bottom grid by casting an eBottomBarTypes value into
 * bottomElements, so the list order and the enum order must match. Button glows are filed once
 * into a nested dictionary, and the highlight methods track the one lit glow through
 * currentHighlightBar and currentHighlightId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common screen UI functionality 
/// </summary>
public class CommonScreenUI : BaseUI
{
    public UITexture checkerBackground;
    public UISprite checkerTop;
    public UISprite checkerBottom;
    public UIButton backButton;
    public UIButton settingsButton;
    public UIButton pitNowButton;
    public UISprite backButtonSprite;
    public UIButton buyCreditsButton;
    public UISprite buyCreditsSprite;
    public UISprite buyCreditsSaleSprite;


    public UIButton tapToContinueButton;

    /// <summary>
    /// Index 0 is the Anchor Bottom container, and indexes 1 to 5 are the Menu, Progress, RaceDay,
    /// Next and Composed grids. These match the numeric values of eBottomBarTypes, which lets
    /// SetBottomBar index the list by cast.
    /// </summary>
    public List<Transform> bottomElements { get; private set; }
    public Transform topRightGroup { get; private set; }

    public UISprite bottomBar { get; private set; }
    public UILabel progressLabelLeft { get; private set; }
    public UILabel progressLabelRight { get; private set; }
    public UILabel progressLabelTop { get; private set; }
    public UILabel currencySoft;
    public UILabel currencyPremium;
    public UILabel pageTitle;
    public rcRTMMainButtonGrid mainButtonGrid;
    /// <summary>
    /// Private bar inside Progress_Grid, driven only through SetBottomProgressBar and
    /// UpdateBottomProgressBar.
    /// </summary>
    rcRTMProgressBar progressBar;


    public UITexture composedSprite;
    public UILabel composedLabel;
    public Transform composedButton;
    public UILabel composedButtonLabel;
    public Transform composedCentreButton;
    public UILabel composedCentreButtonLeftLabel;
    public UILabel composedCentreButtonRightLabel;
    public Transform composedLeftButton;
    public UILabel composedLeftButtonLeftLabel;
    public UILabel composedLeftButtonRightLabel;
    public Transform commonPanelCentre;

    public GameObject topSection;
    public GameObject bottomSection;
    public GameObject pauseDisplay; 

    /// <summary>
    /// Each lookup chains Find with GetComponent or .gameObject. If a node in the hierarchy is
    /// renamed or moved, Find returns null and the constructor throws a NullReferenceException at
    /// that lookup, so every path must match the prefab exactly.
    /// </summary>
    public CommonScreenUI(Transform zUIRoot) : base(zUIRoot, true)
    {
        checkerBackground = uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Centre/AnimBackground").GetComponent<UITexture>();

        checkerTop = uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/CheckerTop").GetComponent<UISprite>();
        checkerBottom = uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/CheckerBot").GetComponent<UISprite>();

        backButton = uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/LeftAnchor/Button_Back").GetComponent<UIButton>();
        backButton.gameObject.SetActive(true);
        settingsButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/LeftAnchor/Button_Settings").GetComponent<UIButton>();
        settingsButton.gameObject.SetActive(true);
        backButtonSprite = backButton.GetComponentInChildren<UISprite>();

        tapToContinueButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Centre/Button_TapToContinue").GetComponent<UIButton>();
        tapToContinueButton.gameObject.SetActive(true);

        currencySoft = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/RightAnchor/Sprite_Background_Dollars/Label_Dollars").GetComponent<UILabel>();
        currencySoft.gameObject.SetActive(true);
        currencyPremium = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/RightAnchor/Sprite_Background_Credits/Label_Credits").GetComponent<UILabel>();
        currencyPremium.gameObject.SetActive(true);
        buyCreditsButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/RightAnchor/Button_Cash").GetComponent<UIButton>();
        buyCreditsSprite = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/RightAnchor/Button_Cash/Sprite_Button").GetComponent<UISprite>();
        buyCreditsSaleSprite = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/RightAnchor/Button_Cash/Sprite_Button_Sale").GetComponent<UISprite>();
        buyCreditsButton.gameObject.SetActive(true);
        pageTitle = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/LeftAnchor/Label_Screen").GetComponent<UILabel>();
        pageTitle.gameObject.SetActive(true);

        // This must run before the loop further down hides the bottom grids.
        // GetComponentsInChildren without includeInactive skips inactive objects, so highlights
        // inside grids that were already hidden would never reach the dictionary.
        setupButtonHighlightDictionary();

        // The order of these Add calls is the index contract with eBottomBarTypes. For example,
        // Progress has value 2 and selects Progress_Grid, the third entry.
        bottomElements = new List<Transform>();
        bottomElements.Add(this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom"));

        Transform centerTransform = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Menu_Grid");
        bottomElements.Add(centerTransform);
        // The Menu grid's rtmNGUIButtonGrid component is wrapped here, and
        // SetBottomBarButtonsState later enables and disables that same component.
        mainButtonGrid = new rcRTMMainButtonGrid(centerTransform.gameObject, centerTransform.gameObject.GetComponent<rtmNGUIButtonGrid>());

        bottomElements.Add(this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Progress_Grid"));
        bottomElements.Add(this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/RaceDay_Grid"));
        bottomElements.Add(this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Next_Grid"));
        bottomElements.Add(this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid"));

        // The pit stop button sits inside RaceDay_Grid, so it can only be seen while the RaceDay
        // bar is the active bottom element.
        pitNowButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/RaceDay_Grid/a_Button_PitStops_Widget/a_Button_PitStops").GetComponent<UIButton>();

        bottomBar = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/CheckerBot").GetComponent<UISprite>();
        progressLabelLeft = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Progress_Grid/Label_Left").GetComponent<UILabel>();
        progressLabelRight = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Progress_Grid/Label_Right").GetComponent<UILabel>();
        progressLabelTop = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Progress_Grid/Label_Top").GetComponent<UILabel>();
        progressBar = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Progress_Grid/RTMProgressBar").GetComponent<rcRTMProgressBar>();

        composedLabel = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Label_Left").GetComponent<UILabel>();
        composedButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/NextButton");
        composedButtonLabel = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/NextButton/Label").GetComponent<UILabel>();
        composedCentreButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Button_PayToRetry");
        composedCentreButtonLeftLabel = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Button_PayToRetry/LabelLeft").GetComponent<UILabel>();
        composedCentreButtonRightLabel = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Button_PayToRetry/LabelRight").GetComponent<UILabel>();
        composedLeftButton = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Button_WatchToRetry");
        composedLeftButtonLeftLabel = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Button_WatchToRetry/LabelLeft").GetComponent<UILabel>();
        composedLeftButtonRightLabel = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Button_WatchToRetry/LabelRight").GetComponent<UILabel>();
        composedSprite = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset/Composed_Grid/Container/CornerSprite").GetComponent<UITexture>();

        topRightGroup = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/RightAnchor");

        //popup windows
        yesNoPopupWindow = new rcRTMYesNoPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowYesNo"), this);
        // Each popup wrapper is built from its anchor node under the popup camera and is given
        // this instance as its owner.
        okPopupWindow = new rcRTMOKPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowOK"), this);
        tutorialPopupWindow = new rcRTMTutorialPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowTutorial"), this);
        selectStaffPopupWindow = new rcRTMSelectStaffPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowSelectStaff"), this);
        buyStigPopupWindow = new rcRTMBuyStigPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowBuyStig"), this);
        singleRatingPopupWindow = new rcRTMSingleRatingPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowSingleRating"), this);
        doubleChoicePopupWindow = new rcRTMDoubleChoicePopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowDoubleChoiceRating"), this);
        specialRacePopupWindow = new rcRTMSpecialRacePopupYN(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowSpecialRaceYN"), this);
        teamMemberPopupWindow = new rcRTMTeamMemberPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowTeamMember"), this);
        buyPopupWindow = new rcRTMBuyPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowBuy"), this);
        servicePopupWindow = new rcRTMServicePopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowService"), this);
        facebookLoginPopupWindow = new rcRTMLoginFacebookPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowFacebookLogin"), this);
        enterPromoCodePopupWindow = new rcRTMEnterPromoCodePopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowEnterPromoCode"), this);

        confirmIAPPopupWindow = new rcRTMConfirmIAPPopup(this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowConfirmIAP"), this);

        // These are static fields on BaseUI. The most recently constructed CommonScreenUI
        // therefore decides which blocker ShowFrontBlocker and HideFrontBlocker act on.
        s_frontInputBlocker = this.uiRoot.Find("UICamera_Screen_Popups/FrontInputBlocker").gameObject;
        // The darker overlay is a child of the blocker, so it hides whenever the blocker hides.
        s_frontInputMakeDarker = this.uiRoot.Find("UICamera_Screen_Popups/FrontInputBlocker/Panel/FrontInputMakeDarker").gameObject;

        pauseDisplay = this.uiRoot.Find("UICamera_Screen_Popups/AnchorPaused").gameObject;
        commonPanelCentre = this.uiRoot.Find("UICamera_Screen_Popups/AnchorPopupWindowCommon/Panel");

        topSection = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset").gameObject;
        bottomSection = this.uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom/Offset").gameObject;


        // These popup roots are switched on here and off again after the button pass below, so
        // each one ends up inactive.
        yesNoPopupWindow.Root.gameObject.SetActive(true);
        okPopupWindow.Root.gameObject.SetActive(true);
        tutorialPopupWindow.Root.gameObject.SetActive(true);
        selectStaffPopupWindow.Root.gameObject.SetActive(true);
        buyStigPopupWindow.Root.gameObject.SetActive(true);
        singleRatingPopupWindow.Root.gameObject.SetActive(true);
        doubleChoicePopupWindow.Root.gameObject.SetActive(true);
        teamMemberPopupWindow.Root.gameObject.SetActive(true);
        specialRacePopupWindow.Root.gameObject.SetActive(true);
        buyPopupWindow.Root.gameObject.SetActive(true);
        servicePopupWindow.Root.gameObject.SetActive(true);

        // includeInactive is true, so buttons under inactive objects are collected too. Every
        // rcRTMButton under the root, popups included, gets the same OnClicks handler assigned as
        // its OnClickList.
        rcRTMButton[] getAllBut = this.uiRoot.GetComponentsInChildren<rcRTMButton>(true);

        for (int B = 0; B < getAllBut.Length; B++)
            getAllBut[B].OnClickList = OnClicks;

        // The loop starts at 1, so the Anchor Bottom container at index 0 stays active while every
        // grid under it is hidden.
        for (int i = 1; i < bottomElements.Count; i++)
            bottomElements[i].gameObject.SetActive(false);

        yesNoPopupWindow.Root.gameObject.SetActive(false);
        okPopupWindow.Root.gameObject.SetActive(false);
        tutorialPopupWindow.Root.gameObject.SetActive(false);
        selectStaffPopupWindow.Root.gameObject.SetActive(false);
        buyStigPopupWindow.Root.gameObject.SetActive(false);
        singleRatingPopupWindow.Root.gameObject.SetActive(false);
        doubleChoicePopupWindow.Root.gameObject.SetActive(false);
        specialRacePopupWindow.Root.gameObject.SetActive(false);
        teamMemberPopupWindow.Root.gameObject.SetActive(false);
        buyPopupWindow.Root.gameObject.SetActive(false);
        servicePopupWindow.Root.gameObject.SetActive(false);

        // The blocker and its darker overlay start hidden, and ShowFrontBlocker brings them back.
        s_frontInputBlocker.SetActive(false);
        s_frontInputMakeDarker.SetActive(false);

        //scene popups
        ScreenWiper = uiRoot.Find("UICamera_Screen_Popups/AnchorBuyCurrency/ScreenWiper").gameObject.GetComponent<rcScreenWiper>();

        Transform popup = uiRoot.Find("UICamera_Screen_Popups/AnchorBuyCurrency");
        BuyCurrency = popup.Find("Panel/BuyCurrency").gameObject.GetComponent<rcRTMBuyCurrency>();
        popup.gameObject.SetActive(true);

        Transform popup2 = uiRoot.Find("UICamera_Screen_Popups/AnchorShowNewChallenge");
        ShowNewChallenge = popup2.Find("Panel/ShowNewChallenge").gameObject.GetComponent<rcRTMShowNewChallenge>();

        Transform popup3 = uiRoot.Find("UICamera_Screen_Popups/AnchorWhatsHot");
        popup3.gameObject.SetActive(true);
        WhatsHot = popup3.Find("Panel/WhatsHot").gameObject.GetComponent<rcRTMWhatsHot>();

        Transform popup4 = uiRoot.Find("UICamera_Screen_Popups/AnchorIAP");
        IAP = popup4.Find("Panel/IAP").gameObject.GetComponent<rcRTMIAP>();
       
        Transform popup5 = uiRoot.Find("UICamera_Screen_Popups/AnchorCustomiseCar");
        CustomiseCar = popup5.Find("Panel/CustomiseCar").gameObject.GetComponent<rcRTMCustomiseCar>();
        popup5.gameObject.SetActive(true);

        // MakeTopDarker is a child of CheckerTop, so ShowMakeTopDarker(true) has a visible effect
        // only while ShowTopBar has left the top bar on.
        MakeTopDarker = uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Top/Offset/CheckerTop/MakeTopDarker").gameObject;
        MakeTopDarker.SetActive(false);


        // This runs last, after both currency labels have been found and activated, and hands
        // those same label objects to the purse manager.
        ProfileManager.Instance().purseManager.Initialise(currencySoft, currencyPremium);

    }

    /// <summary>
    /// Shows the front touch blocker screen.
    /// </summary>
    public static void ShowFrontBlocker(bool makeDarker = false)
    {
        // The statics stay null until a CommonScreenUI has been constructed, and until then this
        // call does nothing.
        if (BaseUI.s_frontInputBlocker != null)
        {
            BaseUI.s_frontInputBlocker.SetActive(true);

            // makeDarker is applied on every show. Calling ShowFrontBlocker() with no argument
            // therefore turns off a darker overlay left on by an earlier call.
            if(BaseUI.s_frontInputMakeDarker != null)
				BaseUI.s_frontInputMakeDarker.SetActive(makeDarker);
        }
    }

    public void HideBuyCurrencyButton()
    {
        // The normal and sale sprites are left as they are, and the next ShowBuyCurrencyButton
        // sets them again.
        this.buyCreditsButton.gameObject.SetActive(false);
        
    }

    public void ShowTopBar(bool val)
    {
        // Toggles CheckerTop as a whole, including its MakeTopDarker child.
        this.checkerTop.gameObject.SetActive(val);
    }

    public void ShowBuyCurrencyButton()
    {
        this.buyCreditsButton.gameObject.SetActive(true);
        // Exactly one of the two sprites ends up visible, chosen by the sale flag at the moment of
        // the call. The flag is read only here, so a later change to it needs another call.
        this.buyCreditsSprite.gameObject.SetActive(!rcObjectMgr.playerSettings.isIAPSaleActive);
        this.buyCreditsSaleSprite.gameObject.SetActive(rcObjectMgr.playerSettings.isIAPSaleActive);
    }

    /// <summary>
    /// hides the front touch blocker screen.
    /// </summary>
    public static void HideFrontBlocker()
    {
        // The darker child keeps its own state, but it is hidden along with its parent and is set
        // again on the next show.
        if (BaseUI.s_frontInputBlocker != null)
            BaseUI.s_frontInputBlocker.SetActive(false);
    }

    public void DisplayBackbutton(bool display)
    {
        this.backButton.gameObject.SetActive(display);
    }

    public void DisplaySettingsbutton(bool display)
    {
        this.settingsButton.gameObject.SetActive(display);
    }

    public void ShowMakeTopDarker(bool val)
    {
        MakeTopDarker.SetActive(val);
    }

    public void HideCurrencySoft()
    {
        // This clears the text rather than deactivating the label, so the label object and its
        // background sprite stay active.
        this.currencySoft.text = string.Empty;
    }

    public void HideCurrencyPremium()
    {
        // Like HideCurrencySoft, this blanks the text and leaves the object active.
        this.currencyPremium.text = string.Empty;
    }

    public void SetPageTitle(string title)
    {
        this.pageTitle.text = title;
    }

    public void HidePageTitle()
    {
        // Empties the text, and a later SetPageTitle fills it again.
        this.pageTitle.text = string.Empty;
    }

    #region ButtonHighlighting

    /// <summary>
    /// These values double as indexes into bottomElements. A new value must be added at the same
    /// position in both places.
    /// </summary>
    public enum eBottomBarTypes
    { 
        None,
        Menu,
        Progress,
        RaceDay,
        Next,
        Composed
    }

    public enum eMenuBarButtons
    {
        Garage,
        BuyCars,
        Upgrades,
        Staff,
        Facilities,
        GoRace
    }

    //we don't really change a single Root Bar.  
    //each Root Bar has a single child.  We are changing the child
    //but we don't want to get already setup children on everything else
    //so we need to find the root bar game object, activate and deactivate the child objects

    //e.g. bottom bar root is "Anchor Bottom" and has a child "Offset".  We don't want to deactivate "Offset" every time
    //we want to deactivate all active children in Ancor Bottom except Off set and then activate the right object

    Dictionary<eBottomBarTypes, Dictionary<int, rcRTMButtonHighlight>> buttonHighlightDictionary;

    /// <summary>
    /// Every rcRTMButtonHighlight found under Anchor Bottom is initialised, filed under its
    /// m_BottomBarType and then its m_ButtonID, and switched off at once, so no glow shows at
    /// start.
    /// </summary>
    private void setupButtonHighlightDictionary()
    {
        buttonHighlightDictionary = new Dictionary<eBottomBarTypes, Dictionary<int, rcRTMButtonHighlight>>();

        Transform bottomBarRoot = uiRoot.Find("UICamera_Screen_Common/Anchor/Panel/Anchor Bottom");

        rcRTMButtonHighlight[] bottomButtonIconsSetup = bottomBarRoot.GetComponentsInChildren<rcRTMButtonHighlight>();

        foreach (rcRTMButtonHighlight highlight in bottomButtonIconsSetup)
        {
            highlight.Initialise();

            //check if the outer dictionary already has our bar type
            Dictionary<int, rcRTMButtonHighlight> innerDict;

            if (buttonHighlightDictionary.ContainsKey(highlight.m_BottomBarType) == false)
            {
                //this bar type isn't represented yet.  create it
                innerDict = new Dictionary<int, rcRTMButtonHighlight>();
                buttonHighlightDictionary.Add(highlight.m_BottomBarType, innerDict);
            }
            else
            {
                innerDict = buttonHighlightDictionary[highlight.m_BottomBarType];
            }//end of if for existing inner dictionary

            //check if the inner dictionary has this highlight already (bad, shouldn't have)
            if (innerDict.ContainsKey(highlight.m_ButtonID) == false)
            {
                // When two highlights share a bar type and id, the first one found keeps the slot.
                // The later one is still initialised and switched off, but the dictionary can
                // never reach it.
                innerDict.Add(highlight.m_ButtonID, highlight);
            }
            else
            { 
                //this should never happen.  
                //someone has set more than one highlight to the same Enum/Button ID in same bar type in Unity Prefab
            }

            //Make the child inactive by default
            highlight.DeactivateHighlightImmediate();
        }
    }

    /// <summary>
    /// -1 means no glow is tracked. Together with currentHighlightBar, this names the one glow the
    /// highlight methods treat as lit.
    /// </summary>
    int currentHighlightId = -1;
    eBottomBarTypes currentHighlightBar = eBottomBarTypes.None;
    /// <summary>
    /// Activates the button glow for a specified type of bottom bar, and a button id within that bar
    /// Have to keep track of only one child being active, so if we activate a new child, we need to deactivate whichever child was previously active
    /// 
    /// </summary>
    /// <param name="zBarType"></param>
    /// <param name="zButtonGlowID"></param>
    public void ActivateButtonHighlight(eBottomBarTypes zBarType, int zButtonGlowID)
    {
        // The new glow lights before the old one dims, and the old one is skipped when it is the
        // same pair, so re-activating the lit button leaves it on. An unknown bar type or id
        // throws KeyNotFoundException. For example, with (Menu, 2) lit, calling (Menu, 4) lights
        // 4, dims 2 and records (Menu, 4).
        buttonHighlightDictionary[zBarType][zButtonGlowID].ActivateHighlight();

        if (currentHighlightId != -1 && (currentHighlightBar != zBarType || currentHighlightId != zButtonGlowID))
            buttonHighlightDictionary[currentHighlightBar][currentHighlightId].DeactivateHighlight();

        currentHighlightBar = zBarType;
        currentHighlightId = zButtonGlowID;
    }

    public void DeactivateButtonHighlight(eBottomBarTypes zBarType, int zButtonGlowID, bool zImmediate = false)
    {
        // Tracking is cleared before the lookup and whatever pair is passed, even when that pair
        // differs from the tracked one. In that case the tracked glow itself is left as it is.
        currentHighlightBar = eBottomBarTypes.None;
        currentHighlightId = -1;

        // Unlike ActivateButtonHighlight, an unknown bar type or id is ignored here instead of
        // throwing.
        if (buttonHighlightDictionary.ContainsKey(zBarType) && buttonHighlightDictionary[zBarType].ContainsKey(zButtonGlowID))
        {
        
            if (zImmediate != true)
            {
                buttonHighlightDictionary[zBarType][zButtonGlowID].DeactivateHighlight();
            }
            else 
            {
                buttonHighlightDictionary[zBarType][zButtonGlowID].DeactivateHighlightImmediate();
            }
        }
    }

    public void ToggleCurrentHighlight(bool on)
    {
        // Tracking is kept, so calling with false and then true restores the same glow. Switching
        // off is immediate, while switching on goes through ActivateHighlight.
        if (currentHighlightId != -1)
        {
            if (on)
            {
                buttonHighlightDictionary[currentHighlightBar][currentHighlightId].ActivateHighlight();
            }
            else
            {
                buttonHighlightDictionary[currentHighlightBar][currentHighlightId].DeactivateHighlightImmediate();
            }
        }
    }

    #endregion ButtonHighlighting

    /// <summary>
    /// Starts as None, the enum default. A first SetBottomBar(None) therefore returns early and
    /// leaves the constructor's layout: container active, grids hidden.
    /// </summary>
    eBottomBarTypes oldType;

    public void SetBottomBar(eBottomBarTypes bType)
    {
        // Until the tutorial reaches BuyCar the menu bar is never shown, and a Menu
        // request becomes None. ShowCurrencyGroup holds back the currency group by the same rule.
        if (bType == eBottomBarTypes.Menu && rcTutorialController.Instance().CurrentTutorialState < rcTutorialController.TutorialState.BuyCar)
            bType = eBottomBarTypes.None;

        // Repeating the current type changes nothing. DisplayBars and SetBottomBarButtonsState act
        // on other objects and do not reset this check.
        if (bType == oldType)
            return;

        // The renderer is re-enabled on every change, so only the Next case ends with it off.
        bottomBar.enabled = true;

        // Everything is hidden first, the container included. The container and the one chosen
        // grid are then switched back on, so at most one grid is active.
        foreach (Transform t in bottomElements)
            t.gameObject.SetActive(false);

        if(bType != eBottomBarTypes.None)
            bottomElements[0].gameObject.SetActive(true);

        switch (bType)
        {
            case eBottomBarTypes.None:
                bottomElements[0].gameObject.SetActive(false);
                break;
            case eBottomBarTypes.Next:
                bottomBar.enabled = false;
                // Next disables the CheckerBot sprite component rather than its object, and shows
                // Next_Grid at index 4.
                bottomElements[(int)(bType )].gameObject.SetActive(true);
                break;
            default:
                // For example, RaceDay (3) activates RaceDay_Grid, which brings the pit stop
                // button into view if that button is itself active.
                bottomElements[(int)(bType)].gameObject.SetActive(true);
                break;
        }

        oldType = bType;
    }

    public void SetPitNowButton(bool active)
    {
        // The button only shows while its parent RaceDay_Grid is the active bottom element.
        pitNowButton.gameObject.SetActive(active);
    }

    public void SetBottomBarButtonsState(bool active)
    {
        // Only a component on the element itself is checked, not one on its children. Disabling
        // the component stops its behaviour but leaves the grid visible.
        foreach (Transform t in bottomElements)
        {
            rtmNGUIButtonGrid btnGrid = t.gameObject.GetComponent<rtmNGUIButtonGrid>();
            if (btnGrid != null)
            {
                btnGrid.enabled = active;
            }
        }//end of foreach        
    }

    public void SetBottomProgressBar(int zLeftText, int zRightText, float zValue)
    {
        // progressLabelTop is not written here. The bar value is set directly, with no animation.
        progressLabelLeft.text = zLeftText.ToString();
        progressLabelRight.text = zRightText.ToString();
        progressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, zValue, 0.0f);
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. The labels are not written up front,
    /// so they keep their earlier text, for example from SetBottomProgressBar, until the bar value
    /// drops.
    /// </summary>
    public IEnumerator UpdateBottomProgressBar(int zLeftText, int zRightText, float zValue)
    {
        progressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, zValue, 0.7f, 0.0f, 0.0f, true, true);
        while (progressBar.IsAnimating)
        {
            // The value is sampled before the one-frame yield and compared after it, and a drop is
            // read as the bar wrapping round. For example, with labels 3 and 4, a move from 0.95
            // to 0.10 makes them show 4 and 5. The loop ends when IsAnimating turns false.
            float lastVal = progressBar.m_MainProgressValue;
            yield return null;
            if (progressBar.m_MainProgressValue < lastVal)
            {
                progressLabelLeft.text = (zLeftText+1).ToString();
                progressLabelRight.text = (zRightText+1).ToString();
            }
        }
    }

    public void SetComposedBottom(string bottomText, Texture tex, string buttonTitle, bool showNext,
                                string centreButtonTextLeft, string centreButtonTextRight, bool showCentreBtn,
                                string leftButtonTextLeft, string leftButtonTextRight, bool showLeftBtn)
    {
        composedLabel.text = bottomText;
        // A null texture hides the corner image. Otherwise the rounded material is set up on the
        // widget before the texture is assigned.
        if (tex != null)
        {
            composedSprite.gameObject.SetActive(true);
            rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterialNoReplace(composedSprite, 0.06f, 0.075f, 0.075f, 0.0f, 0.0f, 1.0f);
            composedSprite.mainTexture = tex;
        }
        else
        {
            composedSprite.gameObject.SetActive(false);
        }

        // Labels are written for all three buttons even when the matching flag hides them, so the
        // text is ready once they are shown.
        composedButtonLabel.text = buttonTitle;
        composedButton.gameObject.SetActive(showNext);

        composedCentreButtonLeftLabel.text = centreButtonTextLeft;
        composedCentreButtonRightLabel.text = centreButtonTextRight;
        composedCentreButton.gameObject.SetActive(showCentreBtn);

        composedLeftButtonLeftLabel.text = leftButtonTextLeft;
        composedLeftButtonRightLabel.text = leftButtonTextRight;
        composedLeftButton.gameObject.SetActive(showLeftBtn);
    }

    /// <summary>
    /// Before the tutorial reaches BuyCar this does nothing, so the group stays hidden.
    /// </summary>
    public void ShowCurrencyGroup()
    {
        // This compares enum values, so it depends on the declared order of TutorialState. It uses
        // the same BuyCar threshold as SetBottomBar.
        if (rcTutorialController.Instance().CurrentTutorialState >= rcTutorialController.TutorialState.BuyCar)
        {
            topRightGroup.gameObject.SetActive(true);
        }
    }

    public void HideCurrencyGroup()
    {
        // Hides the group regardless of tutorial state.
        topRightGroup.gameObject.SetActive(false);
    }

    public void DisplayBars(bool zTop, bool zBottom)
    {
        // These are the Offset children of the two anchors. Hiding the bottom one hides whichever
        // grid SetBottomBar chose without touching oldType, so showing it again brings back the
        // same grid.
        topSection.SetActive(zTop);
        bottomSection.gameObject.SetActive(zBottom);
    }
}
