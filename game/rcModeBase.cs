using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class rcModeBase : rcMonoBehaviourManual
{


	#region EXPOSED_VARIABLES

	//public
	public bool modeBlocksStaminaRegen = false;			// If true, then stamina regen is disabled while the game is in this game mode
	
	public DateTime timeEntered;						// When was the screen entered
	public float gameTimeEntered = 0.0f;				// What was Time.time when the screen was entered


	#endregion



	#region CONSTANT_VARIABLES

	public enum Mode
	{
		MicroGame_Block,
		MicroGame_CornerOvertake,
		MicroGame_Driver,
		MicroGame_HandlingTest,
		MicroGame_PileUpAvoid,
		MicroGame_PitStopFuel,
		MicroGame_PitStopTyres,
		MicroGame_SlipStream,
		Screen_BuyCars,
		Screen_ChampionshipResults,
		Screen_Debug,
		Screen_Debug_MicroGames,
		Screen_DriverResults,
		Screen_Facilities,
		Screen_GoRace,
		Screen_Hire_StaffMember,
		Screen_HomeGarage,
		Screen_HQ,	
		Screen_Loading,
		Screen_PlayRace,
		Screen_RaceStats,
		Screen_Reaction,
		Screen_Qualify,
		Screen_StaffMember,
		Screen_StandingsChampionship,
		Screen_StandingsFriends,
		Screen_TierGarage,
		Screen_Tutorial,
		Screen_Tutorial_Team,
		Screen_Upgrades,
		Screen_QualifySpecialObjective,
		Screen_Social,
		Screen_Settings,
		Screen_Credits,
		Screen_Black,
		MicroGame_FinishLine,
		MicroGame_StartingGrid,
		MicroGame_Gates,
		Screen_Leaderboards,
		Screen_InviteFriends,
		Screen_FastestLapResults,
		Screen_SlalomDragResults,
        Screen_SlalomChallengeResults,
        Screen_Challenges,
        Screen_ChallengeProgress,
		Screen_CashPlayResults,
		MAX,
		NONE
	}

    public enum ModeType
    {
        Essential,  // "Available at all times"
        PreRaceDay, // "Pre-Race-Day operations available" 
        PostRaceDay, // "Only available outside of RaceDay loop"
        Microgame,
        MAX,
        DEPRECATED
    }

    public static ModeType ModeToModeType(Mode zMode)
    {
        switch (zMode)
        {
            case Mode.Screen_HomeGarage:
            case Mode.Screen_Loading:
            case Mode.Screen_Black:
            case Mode.Screen_Leaderboards:
            case Mode.Screen_InviteFriends:
            case Mode.Screen_FastestLapResults:
			case Mode.Screen_SlalomDragResults:
            case Mode.Screen_SlalomChallengeResults:
            case Mode.Screen_Challenges:
			case Mode.Screen_CashPlayResults:
                return ModeType.Essential;
            case Mode.Screen_BuyCars:
            case Mode.Screen_Debug:
            case Mode.Screen_Debug_MicroGames:
            case Mode.Screen_Facilities:
            case Mode.Screen_GoRace:
            case Mode.Screen_Hire_StaffMember:
            case Mode.Screen_HQ:
            case Mode.Screen_Qualify:
            case Mode.Screen_StaffMember:
            case Mode.Screen_TierGarage:
            case Mode.Screen_Tutorial:
            case Mode.Screen_Tutorial_Team:
            case Mode.Screen_Upgrades:
            case Mode.Screen_Settings:
            case Mode.Screen_Credits:
                return ModeType.PreRaceDay;
            case Mode.Screen_ChampionshipResults:
            case Mode.Screen_RaceStats:
            case Mode.Screen_Reaction:
            case Mode.Screen_StandingsChampionship:
            case Mode.Screen_ChallengeProgress:
                return ModeType.PostRaceDay;
            case Mode.MicroGame_Block:
            case Mode.MicroGame_CornerOvertake:
			case Mode.MicroGame_HandlingTest:
            case Mode.MicroGame_PileUpAvoid:
            case Mode.MicroGame_PitStopFuel:
            case Mode.MicroGame_PitStopTyres:
            case Mode.MicroGame_SlipStream:
            case Mode.Screen_PlayRace:
            case Mode.MicroGame_StartingGrid:
            case Mode.MicroGame_Gates:
                return ModeType.Microgame;
            case Mode.MicroGame_Driver:
            // Deprecated modes
            case Mode.Screen_DriverResults:
            case Mode.Screen_StandingsFriends:
            case Mode.Screen_QualifySpecialObjective:
            case Mode.Screen_Social:
            case Mode.MicroGame_FinishLine:
                return ModeType.DEPRECATED;
        }

        return ModeType.Essential;
    }

	#endregion




    #region VARIABLES

    protected Mode			mode;				// Better make sure each derived class sets this - ref: GetMode()
    protected Mode			nextMode;			// GameController uses this to chain transitions

    protected float		microGameAudioFactor = 1.0f;
	
    protected bool useCommonScreenUI = true;	// Does this Mode use the CommonScreenUI?
    protected bool hasCheckerBackground = true;
    protected bool hasCheckerTop = true;
    protected bool hasCheckerBottom = true;
    protected bool hasBackButton = true;        // Does this mode have a back? If not this mode is a screen when back is pressed fully closes the app. Should only be in really specific cases.
    protected bool hasBuyCreditsButton = true;
	
    protected bool useCommonMicroGameUI = false;
    protected bool hasPauseButton = false;
    protected bool hasTapToContinueButton = false;

    protected bool hasVignette = false;
	protected bool hasTrackGarage = false;
	
    protected bool overrideBackButton = false;

    protected bool doDefaultTransition = true;

	protected bool _fullyActive = false;		// DEPRECATED. ToBeRemoved. Please Use the FullyActive Property
    public bool FullyActive { get { return _fullyActive; } }




    // Common UI
    protected CommonScreenUI	commonScreenUI;
	protected CommonMicroGameUI	commonMicroGameUI;
    protected ModeUI			thisUI; // Holds the UIButtons that belong to the Screen such as the buttons on the CarPreview Screens

    // GameObjects


    
    protected Transform			modeRoot;
    protected Transform			modeGameObjectsContainer;
    protected Transform			modeCameraRigContainer;
    protected Camera			modeGameCamera;
	
    protected rcGameController	gameController;

    // Convenience Auto Transition
    protected bool   autoTrans      = false;
    protected Mode   autoTransMode;
    protected float  autoTransDelta = 0;
    protected float  autoTransSpeedMod;
    protected bool   autoButtonCheck = false;

    protected bool   dirty			= false;					// Should we Re Draw Visual Elements


    protected rcVignetterRenderer vignetterRenderer;
    protected bool m_displayingLeaderboards = false;

    //custom
    private UIPanel m_panel;

    #endregion


    #region PUBLIC_VARIABLES

    public Mode Type() { return GetMode(); }
    protected abstract Mode GetMode();				// Derived classes must implement this.

    public bool			dbgFullyActive = false;
    protected bool      dbgOnScreen = false;
	
    public bool HasBackButton { get { return hasBackButton; } }
    public bool HasPauseButton { get { return hasPauseButton; } }
    
    public ModeUI ScreenUI {get {return thisUI; }}
	
    public Mode ThisMode {get { return mode; }}
    public int ModeIndex {get { return (int)mode; }}

    #endregion




    protected rcModeBase() : base()
    {
        
    }

    protected abstract string GetLayerName();



    public virtual void UpdateAlways(float zDT)
    {

    }

    public virtual void FixedUpdateAlways()
    {

    }

    public virtual void PhysicsSettlingDone()
    {

    }



    public override void AwakeManual()
    {
        base.AwakeManual();

        if (!useCommonScreenUI) // If we're not using the common screen setup only the features we want
        {
            hasCheckerBackground = false;
            hasBackButton = false;
            hasTapToContinueButton = false;
            hasBuyCreditsButton = false;
        }
        
        mode = GetMode();
        gameController = rcObjectMgr.FindObjectOfType<rcGameController>();

        modeRoot = GameObject.Find(GetLayerName() + "/ModeContainer").transform;
        
        // Find the common container named GameObject_Container. This container starts off disabled.
        modeGameObjectsContainer = modeRoot.Find("GameObject_Container");

        int cullingMaskScreens = 
            (1 << rcRTMHelper.layerNGUI_Screen)    |
            (1 << rcRTMHelper.layerNGUI_MicroGame) |
            (1 << rcRTMHelper.layerNGUI_Spare1)    |
            (1 << rcRTMHelper.layerNGUI_Spare2);

        int cullingMaskVehicle = (1 << rcRTMHelper.layerVehicle);

        if( modeGameObjectsContainer)
        {
            modeGameObjectsContainer.gameObject.SetActive(true);    // Enable the container

            modeCameraRigContainer = modeGameObjectsContainer.FindChild("CameraRigs_Container");

            // Search the container for a camera whose game name matches. This camera is used for 3D 
            // stuff in the scene(car, bridges, etc) and 3d gui buttons
            foreach (Transform t in modeGameObjectsContainer)
            {
                if( t.name.Contains("GameCamera_"))
                {
                    modeGameCamera = t.GetComponent<Camera>();
                    break;
                }
            }

            if (modeGameCamera == null)
            {
                modeGameCamera = modeGameObjectsContainer.GetComponentInChildren<Camera>();
            }

            if(modeGameCamera != null)
            {
                modeGameCamera.cullingMask &= ~cullingMaskScreens;
                modeGameCamera.cullingMask |= cullingMaskVehicle;
                modeGameCamera.nearClipPlane = 0.3f;
                modeGameCamera.farClipPlane = 20000.0f;

                if (modeGameCamera.clearFlags == CameraClearFlags.Skybox)
                {
                    modeGameCamera.clearFlags = CameraClearFlags.Depth;
                }
            }
        }

        commonScreenUI = gameController.CommonScreenUI;
		commonMicroGameUI = gameController.CommonMicroGameUI;
		
        Transform modeUIRoot = modeRoot.Find("UIRoot");      // The screen specific UI Root hangs off the Screen
        if (modeUIRoot)
        {
            thisUI = new ModeUI(modeUIRoot);                // Wrap it up in an interface class

            Transform anchor = modeUIRoot.Find("Anchor");
            if (anchor != null)
            {
                Transform panel = anchor.Find("Panel");
                if (panel != null)
                {
                    m_panel = panel.GetComponent<UIPanel>();
                }
            }
        }

        // if the sub class has any translated strings it should store them here. The function calls when languages change.
        cacheTranslatedStrings();


        autoButtonCheck = true;

        // Only add vignettes to the 3d stuff if the platform is suitable
        if (hasVignette && rcQualityController.UseVignetteIngame && modeGameCamera != null && modeGameCamera.GetComponent<rcVignetterRenderer>() == null)
        {
            modeGameCamera.gameObject.AddComponent<rcVignetterRenderer>();
        }
    }


    public virtual void PostAwake()
    {
        // Execute the widget Update manually and the UIAnchors start manually to make sure they are both setup before 
        // the first proper Update (the Update where the screen enables for transition) occurs
        if (thisUI != null)
        {
            UIWidget[] widgets = thisUI.uiRoot.GetComponentsInChildren<UIWidget>();
            foreach (UIWidget uiw in widgets)
            {
                uiw.Update();
            }

            UIAnchor[] anchors = thisUI.uiRoot.GetComponentsInChildren<UIAnchor>();
            foreach (UIAnchor anchor in anchors)
            {
                anchor.StartManual();
            }

            thisUI.SetActive(false);
        }
        

        // Disable the Game Specific GameObjects - The UIRoot is enabled for initial setup
        if (modeGameObjectsContainer != null)
        {
            modeGameObjectsContainer.gameObject.SetActive(false);
        }


    }



    // If a derived class has any translated strings it should hang along and store them.
    // It is called on incantation and whenever the language changes
    protected virtual void cacheTranslatedStrings()
    {
        
    }



    public virtual void Reset()
    { 

    }


    public override void FixedUpdateManual()
    {
        base.FixedUpdateManual();
    }

    #region CUSTOMISE CAR UPDATE

	private void doCustomiseCarUpdate()
	{
		if(FullyActive)
		{
			// INVESTIGATE KEYBOARD INPUT
			
			// PRESS THE ESCAPE KEY OR CLICK HOME
			if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.CustomiseCar_Toggle) || (commonScreenUI.CustomiseCar.Showing && Input.GetKeyDown(KeyCode.Escape)))
			{
                if (!commonScreenUI.ScreenWiper.AnimsInProgress 
                    && !commonScreenUI.PopupWindowActive)
                {
                    commonScreenUI.CustomiseCar.ToggleCustomCar();
                }
			}
		}
	}
	#endregion CUSTOMISE CAR UPDATE

    #region LEADERBOARD UPDATE

    private void doLeaderboardUpdate()
    {
        if (FullyActive)
        {
           
        }
    }
    #endregion CUSTOMISE CAR UPDATE



    #region CURRENCY BUTTON UPDATE

    private void doCurrencyUpdate(bool zCheckWhenNotFullyActive = true)
    {
        if (zCheckWhenNotFullyActive || FullyActive)
        {
            if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.BuyCredits)
                    && !rcObjectMgr.fuseManager.WaitingToShowAd
                    && !commonScreenUI.ScreenWiper.AnimsInProgress
                    && !commonScreenUI.PopupWindowActive
                    && !gameController.IsTransitionInProgress()
                    && !commonScreenUI.IAP.isActive)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                commonScreenUI.IAP.ActivateOverlay();
            }
        }
    }

    #endregion CURRENCY BUTTON UPDATE


    #region UPDATE

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        commonScreenUI.UpdatePopupWindowTransitions(rcGameController.TimeRealDT);
		commonMicroGameUI.UpdatePopupWindowTransitions(rcGameController.TimeRealDT);
        commonMicroGameUI.UpdateTapNowPromptTransitions(zRealDT, 0f, false);
        commonMicroGameUI.UpdateMicroGameMessage();

        // Update the Currency Roll up
        doCurrencyUpdate(false);

        // Run the shared bottom menu
        doCustomiseCarUpdate();
        doLeaderboardUpdate();

    }


    public virtual void PostUpdateManual()
    {
        // Clear the OnClicks just before End Of Frame
        commonScreenUI.OnClicks.Clear();
        commonMicroGameUI.OnClicks.Clear();

        if (thisUI != null)
        {
            thisUI.OnClicks.Clear();
        }
    }
    #endregion UPDATE

    #region POPUPS

    public void ActivatePopupWindow(BaseUI.ePopupWindowType popupType, rcRTMPopupDataBase data)
    {
        commonScreenUI.ActivatePopupWindow(popupType, data, 0);
    }

    public void DismissPopupWindow()
    {
        commonScreenUI.DismissPopupWindow();
    }

    public IEnumerator TryShowPopup(BaseUI.ePopupWindowType zType, rcRTMPopupDataBase zPopupData, int zID)
    {
        while (!FullyActive || commonScreenUI.PopupWindowActive || commonScreenUI.PopupWindowFullyActive)
        {
            yield return null;
        }

        commonScreenUI.ActivatePopupWindow(zType, zPopupData, zID);        
    }

    #endregion POPUPS

    #region CROSS DATA

    public void AddCrossData(string key, object value)
    {
        gameController.AddCrossData(key, value);
    }

    #endregion CROSS DATA


    #region RATING

    private void RateApp()
    {
        if (!rcObjectMgr.playerSettings.HasRatedApp)
        {
            bool cashInInContracts = false;
            for(int i = 0; i < rtmGameData.Instance.user.userCars.Count; i++)
            {
                rtmCar car = rtmGameData.Instance.user.userCars[i];
                if(car.carType >= rtmCar.CarTypes.TOURING)
                {
                    cashInInContracts = true;
                    break;
                }
            }

            if(cashInInContracts)
            {
                string rateString = string.Empty;

                

#if UNITY_ANDROID
                rateString = Localization.Get("RATE_GOOGLE_NO_INCENTIVE");
#elif UNITY_IPHONE
                rateString = Localization.Get("RATE_APPLE_NO_INCENTIVE");
#endif
                rcObjectMgr.etceteraManager.AskForReview(Localization.Get("LIKE_THIS_GAME"), rateString, new string[] { Localization.Get("BUTTON_OK"), Localization.Get("NO_THANKS"), Localization.Get("MAYBE_LATER") });
            }
        }
    }

    #endregion RATING

    #region TRANSITION


    /*
        zDirection < 0 = GoingOff
        zDirection > 0 = GoingOn

        zProgress is between 0 -> 1
     */
    public virtual void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
    {
        if (zDirection > 0)
        {
            if (modeGameCamera != null)
            {
                rcVehicle_HModel.SetMicroGameVolume(zProgress);
            }

            if (zFirstFrame)
            {
                _fullyActive = dbgFullyActive = false;       // Set to false at the begining of transition

                if(gameController.GetCrossData("RateApp") != null)
                {
                    gameController.AddCrossData("RateApp", null);
                    RateApp();
                }
				
				if(mode != Mode.Screen_HomeGarage)
					commonScreenUI.DisplaySettingsbutton(false);

                timeEntered     = System.DateTime.Now;
                gameTimeEntered = Time.time;


                object updatePurse = gameController.GetCrossData("updateCurrency");
                if (updatePurse != null)
                {
                    updateCurrencyOnEndTransition = (bool)updatePurse;
                }
                else
                {
                    updateCurrencyOnEndTransition = false;
                }

                if (doDefaultTransition)
                {
                    if (thisUI != null)
                    {
                        thisUI.uiRoot.gameObject.SetActive(true);
                    }

                    rcModeBase fromMode = gameController.GetMode(zFromMode);

                    if (fromMode.hasTrackGarage != hasTrackGarage)
                    {
                        gameController.LoadUnloadTrackGarage(hasTrackGarage);
                    }

                    // Show/Hide the screen components 
                    if (fromMode.useCommonScreenUI != useCommonScreenUI)
                    {
                        commonScreenUI.uiRoot.gameObject.SetActive(true);
                        commonScreenUI.checkerBackground.gameObject.SetActive(fromMode.hasCheckerBackground == hasCheckerBackground ? false : true);
                        commonScreenUI.DisplayBars(hasCheckerTop, hasCheckerBottom);
                        commonScreenUI.DisplayBackbutton(fromMode.hasBackButton == hasBackButton ? false : true);
                        commonScreenUI.buyCreditsButton.gameObject.SetActive(hasBuyCreditsButton && rcObjectMgr.gameController.BuyCreditsButtonEnabled);
                        commonScreenUI.tapToContinueButton.gameObject.SetActive(fromMode.hasTapToContinueButton == hasTapToContinueButton ? false : true);

                        // Screens Opening want to be disabled from the start; they will fade up
                        SetAlpha(commonScreenUI.checkerBackground, 1.0f, 1);
                        SetAlpha(commonScreenUI.backButtonSprite, 1.0f, 1);

                        // Common Screen UI going on from Off
                        transCommonScreenUI = useCommonScreenUI ? 1 : -1;

                        transCheckerBackgroundDirection = 0; // Control seperately
                        transBackButtonDirection = 0; // Control seperately

                    }
                    else
                    {
                        transCommonScreenUI = 0;

                        if (fromMode.hasCheckerBackground != hasCheckerBackground)
                        {
                            transCheckerBackgroundDirection = hasCheckerBackground ? 1 : -1;

                            commonScreenUI.checkerBackground.gameObject.SetActive(!(transCheckerBackgroundDirection == 0));
                        }

                        if (fromMode.hasBackButton != hasBackButton)
                        {
                            transBackButtonDirection = hasBackButton ? 1 : -1;

                            commonScreenUI.DisplayBackbutton(!(transBackButtonDirection == 0));
                        }

                        if (fromMode.hasBuyCreditsButton != hasBuyCreditsButton)
                        {
                            commonScreenUI.buyCreditsButton.gameObject.SetActive(hasBuyCreditsButton && rcObjectMgr.gameController.BuyCreditsButtonEnabled);
                        }

                        if(fromMode.hasTapToContinueButton != hasTapToContinueButton)
                        {
                            commonScreenUI.tapToContinueButton.gameObject.SetActive(hasTapToContinueButton);
                        }
                    }

                    if (fromMode.useCommonMicroGameUI != useCommonMicroGameUI)
                    {
                        transCommonMicroGameUI = useCommonMicroGameUI ? 1 : -1;

                        commonMicroGameUI.uiRoot.gameObject.SetActive(true);
                    }
                    else
                    {
                        transCommonMicroGameUI = 0;
                    }
                }

                nextMode = Mode.NONE;
			}

            DoDefaultTransition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

            // Transition IN Complete; finalise the screen and preserve settings in case a derived class has changed them
            if (zDone)
            {
                if(mode == Mode.Screen_HomeGarage)
                    commonScreenUI.DisplaySettingsbutton(true);

                // Final frame; setup the screen in it's full glory
                _fullyActive = dbgFullyActive = true;                      // At the end of transition

                commonScreenUI.SetBottomBarButtonsState(true);

                if (doDefaultTransition)
                {
                    commonScreenUI.uiRoot.gameObject.SetActive(useCommonScreenUI);
                    commonScreenUI.checkerBackground.gameObject.SetActive(hasCheckerBackground);
                    commonScreenUI.DisplayBars(hasCheckerTop, hasCheckerBottom);
                    commonScreenUI.DisplayBackbutton(hasBackButton);
                    commonScreenUI.buyCreditsButton.gameObject.SetActive(hasBuyCreditsButton && rcObjectMgr.gameController.BuyCreditsButtonEnabled);
                    commonScreenUI.tapToContinueButton.gameObject.SetActive(hasTapToContinueButton);

                    commonMicroGameUI.uiRoot.gameObject.SetActive(useCommonMicroGameUI);

                    transCommonScreenUI = 0;
					transCommonMicroGameUI = 0;
                    transCheckerBackgroundDirection = 0;
                    transBackButtonDirection = 0;
                }

                if (updateCurrencyOnEndTransition)
                {
                    ProfileManager.Instance().purseManager.RollUpPremiumCurrency(true);
                    ProfileManager.Instance().purseManager.RollUpSoftCurrency(true);
                    updateCurrencyOnEndTransition = false;
                    gameController.ClearCrossData();
                }

                if (m_panel != null)
                    m_panel.ResetAndUpdateAnchors();
            }

        }

        // Transitioning OFF
        else
        {
            // Initial frame when deactivating the screen so mark any widgets that need updating
            if (zFirstFrame)
            {
                commonScreenUI.SetBottomBarButtonsState(false);
                _fullyActive = dbgFullyActive = false;               // Dirty - At the start of Transition
            }

            // Fade out the modes main UI - also does the fade for ModeUI shared elements with the common UI
            DoDefaultTransition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

            if (modeGameCamera != null)
            {
                rcVehicle_HModel.SetMicroGameVolume(zProgress * microGameAudioFactor);
            }

            // Final frame on transiton out; disable the screen so that it's not 'on'
            if (zDone)
            {
                if (doDefaultTransition && thisUI != null)
                {
                    thisUI.uiRoot.gameObject.SetActive(false);
                }
            }
        }
    }


    // The Default Transition sets the 'alpha' of the ScreenUI to progress as it moves on or off/
    // Additionally it handles elements of the common screen - again they are linked to the ScreenUI and need to fade 
    // when it fades. It sets the default colours back again when done.
    bool updateCurrencyOnEndTransition = false;
    private void DoDefaultTransition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
    {
        if (doDefaultTransition)
        {
            rcModeBase fromMode = gameController.GetMode(zFromMode);

            if (thisUI != null)
            {
                thisUI.uiPanel.alpha = zProgress;
            }
            if (zDirection > 0)
            {
                if (transCommonScreenUI != 0)
                {
                    SetAlpha(commonScreenUI.uiPanel, zProgress, transCommonScreenUI);
                }

                if (transCheckerBackgroundDirection != 0)
                {
                    SetAlpha(commonScreenUI.checkerBackground, zProgress, transCheckerBackgroundDirection);
                }

                if (transBackButtonDirection != 0)
                {
                    SetAlpha(commonScreenUI.backButton, commonScreenUI.backButtonSprite, zProgress, transBackButtonDirection);
                }

                if (transCommonMicroGameUI != 0)
                {
                    SetAlpha(commonMicroGameUI.uiPanel, zProgress, transCommonMicroGameUI);
                }


            }
        }
    }

    

    protected void SetAlpha(UIPanel zPanel, float zValue, int zDirection)
    {
        zPanel.alpha = zDirection > 0 ? zValue : 1.0f - zValue;
    }

    protected void SetAlpha(UISprite zSprite, float zValue, int zDirection)
    {
        Color lColor = zSprite.color;
        lColor.a = zDirection > 0 ? zValue : 1.0f - zValue;
        zSprite.color = lColor;
    }

    protected void SetAlpha(UITexture zTexture, float zValue, int zDirection)
    {
        Color lColor = zTexture.color;
        lColor.a = zDirection > 0 ? zValue : 1.0f - zValue;
        zTexture.color = lColor;
    }

    protected void SetAlpha(UIButton zButton, UISprite zButtonSprite, float zValue, int zDirection)
    {
        Color lColor = zButtonSprite.color;
        lColor.a = zDirection > 0 ? zValue : 1.0f - zValue;
        zButtonSprite.color = lColor;

        Color lColorDefault = zButton.defaultColor;
        lColorDefault.a = 1;
        zButton.defaultColor = lColorDefault;
    }
	


    protected void ReturnToPrevMode()
    {
        List<Mode> lStack = gameController.ModeStack;

        if (!gameController.IsTransitionInProgress() && lStack.Count >= 1)
        {
            StartAutoTrans(lStack[lStack.Count - 1], false);
            lStack.RemoveAt(lStack.Count - 1);
        }
    }

    protected void ResetBackStack()
    {
        List<Mode> lStack = gameController.ModeStack;
        lStack.Clear();
    }

    public void MakeDirty()
    {
        dirty = true;
    }


    protected void BackButton()
    {
        ReturnToPrevMode();
    }


    #region AUTO_TRANSITION



    private IEnumerator RemoveCurrencyAndStartAutoTrans(Mode zMode, bool zAddToStack = true, float zTotalTime = 0.5f, bool ignoreSameCheck = false)
    {
        commonScreenUI.BuyCurrency.RemoveBuyCurrency();

        yield return new WaitForEndOfFrame();

        while (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
        {
            yield return null;
        }

        StartAutoTrans(zMode, zAddToStack, zTotalTime, ignoreSameCheck);

        yield break;
    }

    public void StartAutoTrans(Mode zMode, bool zAddToStack = true, float zTotalTime = 0.5f, bool ignoreSameCheck = false)
    {
        if (mode == zMode && !ignoreSameCheck)
        {
            return;
        }

        rcModeBase fromMode = gameController.GetMode(mode);
        rcModeBase toMode = gameController.GetMode(zMode);

        if (fromMode && !toMode)
        {
            gameController.AddCrossData("Screen_After_Black", zMode);
            gameController.AddCrossData("Load_Game_Part", true);

            zMode = Mode.Screen_Black;
        }
        else if (fromMode && toMode && fromMode.hasTrackGarage && toMode.hasTrackGarage)
        {
            gameController.AddCrossData("Screen_After_Black", zMode);
            gameController.AddCrossData("Black_Wait_Time", 0.0f);
            zMode = Mode.Screen_Black;
        }
       
        // Dissapear the ui even though another mode is doing that, we reactivate it to make a clean UI on the next screen
        if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
        {
            commonScreenUI.BuyCurrency.RemoveBuyCurrency();
            return;
        }


        if (zAddToStack && !IsMicroGame(mode)) // SOFT CHECK
        {
            gameController.ModeStack.Add(mode);
        }

        autoTrans       = true;
        autoTransMode   = zMode;
        autoTransDelta  = 0;
        autoTransSpeedMod = 1 / zTotalTime;

        gameController.RunModeTransition(autoTransMode, autoTransDelta, false);

        nextMode = zMode;

        if( !(zMode.ToString().Equals("Screen_Black")) )
        {
            if (zMode.ToString().Equals("Screen_HQ"))
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_Staff");
            else if (!zMode.ToString().Contains("Screen"))
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_" + zMode.ToString());
            else
                rcObjectMgr.googleAnalyticsManager.LogScreen(zMode.ToString());
        }

        rcObjectMgr.eventHub.TransFromTo(mode, zMode);
    }



    public void RunAutoTrans(float zDT)
    {
        // Update the auto trans if it's running
        if (autoTrans)
        {
            bool lDone = (autoTransDelta > 1);

            gameController.RunModeTransition(autoTransMode, autoTransDelta, lDone);

            autoTransDelta += zDT * autoTransSpeedMod;

            if (lDone)
            {
                autoTrans = false;
            }
        }

    }

    public virtual IEnumerator OnScreenWipeOff()
    {
        yield return null;
    }

    public virtual IEnumerator OnScreenWipeOn()
    {
        yield return null;
    }
    #endregion AUTO_TRANSITION
    #endregion TRANSITION


    // Invoke all the buttons common to screens
    protected void DoCommonButtons()
    {
        if(m_displayingLeaderboards)
        {
            return;
        }

        if(!overrideBackButton && commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Back) 
            && !rcObjectMgr.fuseManager.WaitingToShowAd 
            && !commonScreenUI.PopupWindowActive
            && !commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen
            && !commonScreenUI.ScreenWiper.AnimsInProgress)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, false);
            BackButton();
        }
        else if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Settings_Screen))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);
            
            StartAutoTrans(Mode.Screen_Settings);
        }
        else if(!rcScreen_GoRace.IsAnimationPlaying() && (thisUI.OnClicks.Contains(rcRTMButton.eButton.GoRace) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.GoRace)))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);

            if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
            {
                if (mode == Mode.Screen_GoRace)
                {
                    commonScreenUI.BuyCurrency.RemoveBuyCurrency();
                }
                else
                {
                    StartCoroutine(RemoveCurrencyAndStartAutoTrans(Mode.Screen_GoRace));
                }
            }
            else
            {
                if (mode != Mode.Screen_GoRace)
                {
                    StartAutoTrans(Mode.Screen_GoRace);
                }
            }
        }
        else if(!rcScreen_GoRace.IsAnimationPlaying() && (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCars) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.BuyCars)))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);

            if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
            {
                if (mode == Mode.Screen_BuyCars
                    || mode == Mode.Screen_TierGarage)
                {
                    commonScreenUI.BuyCurrency.RemoveBuyCurrency();
                }
                else
                {
                    StartCoroutine(RemoveCurrencyAndStartAutoTrans(Mode.Screen_BuyCars));
                }
            }
            else
            {
                StartAutoTrans(Mode.Screen_BuyCars);
            }

        }
        else if(!rcScreen_GoRace.IsAnimationPlaying() && (thisUI.OnClicks.Contains(rcRTMButton.eButton.Facilities) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Facilities)))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);

            if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
            {
                if (mode == Mode.Screen_Facilities)
                {
                    commonScreenUI.BuyCurrency.RemoveBuyCurrency();
                }
                else
                {
                    StartCoroutine(RemoveCurrencyAndStartAutoTrans(Mode.Screen_Facilities));
                }
            }
            else
            {
                StartAutoTrans(Mode.Screen_Facilities);
            }
        }
        else if(!rcScreen_GoRace.IsAnimationPlaying() && (thisUI.OnClicks.Contains(rcRTMButton.eButton.HomeGarage) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HomeGarage)))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);

            if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
            {
                if (mode == Mode.Screen_HomeGarage)
                {
                    commonScreenUI.BuyCurrency.RemoveBuyCurrency();
                }
                else
                {
                    StartCoroutine(RemoveCurrencyAndStartAutoTrans(Mode.Screen_HomeGarage));
                }
            }
            else
            {
                StartAutoTrans(Mode.Screen_HomeGarage);
            }
        }
        else if(!rcScreen_GoRace.IsAnimationPlaying() && (thisUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades)))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);

            if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
            {
                if (mode == Mode.Screen_Upgrades)
                {
                    commonScreenUI.BuyCurrency.RemoveBuyCurrency();
                }
                else
                {
                    StartCoroutine(RemoveCurrencyAndStartAutoTrans(Mode.Screen_Upgrades));
                }
            }
            else
            {
                StartAutoTrans(Mode.Screen_Upgrades);
            }
        }
        else if(!rcScreen_GoRace.IsAnimationPlaying() && (thisUI.OnClicks.Contains(rcRTMButton.eButton.HQ) || commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HQ)))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            commonScreenUI.CustomiseCar.DismissCustomiseCar(false, true);

            if (commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
            {
                if (mode == Mode.Screen_HQ)
                {
                    commonScreenUI.BuyCurrency.RemoveBuyCurrency();
                }
                else
                {
                    StartCoroutine(RemoveCurrencyAndStartAutoTrans(Mode.Screen_HQ));
                }
            }
            else
            {
                StartAutoTrans(Mode.Screen_HQ);
            }
        }
        else if(thisUI.OnClicks.Contains(rcRTMButton.eButton.Sponsors))
        {
            if(rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.HireDriver)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                gameController.AddCrossData("StaffMemberID", 2);
                StartAutoTrans(Mode.Screen_StaffMember);
            }
        }
        else if(thisUI.OnClicks.Contains(rcRTMButton.eButton.Driver))
        {
            if(rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.StaffExplanation)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                gameController.AddCrossData("StaffMemberID", 0);

                if(rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.HireDriver)
                {
                    StartAutoTrans(Mode.Screen_Hire_StaffMember);
                }
                else
                {
                    StartAutoTrans(Mode.Screen_StaffMember);
                }
            }
        }
        else if(thisUI.OnClicks.Contains(rcRTMButton.eButton.Hire_Driver))
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            gameController.AddCrossData("StaffMemberID", 0);
            StartAutoTrans(Mode.Screen_Hire_StaffMember);
        }
        else if(thisUI.OnClicks.Contains(rcRTMButton.eButton.Mechanic))
        {
            if(rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.StaffExplanation
                && rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.HireDriver)
            {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                gameController.AddCrossData("StaffMemberID", 1);
                StartAutoTrans(Mode.Screen_StaffMember);
            }
        }
        else if(thisUI.OnClicks.Contains(rcRTMButton.eButton.Hire_Mechanic))
        {      
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
            gameController.AddCrossData("StaffMemberID", 1);
            StartAutoTrans(Mode.Screen_Hire_StaffMember);
        }
        else if(thisUI.OnClicks.Contains(rcRTMButton.eButton.Standings))
        {
            StartAutoTrans(Mode.Screen_StandingsChampionship);
        }
    }



    protected bool IsMicroGame(Mode zMode)
    {
        if( zMode == Mode.MicroGame_Block || 
            zMode == Mode.MicroGame_CornerOvertake ||
            zMode == Mode.MicroGame_PileUpAvoid || 
            zMode == Mode.MicroGame_PitStopFuel || 
            zMode == Mode.MicroGame_PitStopTyres || 
            zMode == Mode.MicroGame_SlipStream ||
            zMode == Mode.MicroGame_StartingGrid ||
			zMode == Mode.MicroGame_Gates)
        {
            return true;
        }

        return false;
    }

    protected rtmRaceUtils.MiniGames Convert(Mode zMode)
    {
        rtmRaceUtils.MiniGames result = rtmRaceUtils.MiniGames.None;

        switch (zMode)
        {
            case Mode.MicroGame_Block:
                result = rtmRaceUtils.MiniGames.Block;
                break;
            case Mode.MicroGame_CornerOvertake:
                result = rtmRaceUtils.MiniGames.CornerOvertake;
                break;
            case Mode.MicroGame_PileUpAvoid:
                result =  rtmRaceUtils.MiniGames.PileUpAvoid;
                break;
            case Mode.MicroGame_PitStopFuel:
                result =  rtmRaceUtils.MiniGames.PitStopFuel;
                break;
            case Mode.MicroGame_PitStopTyres:
                result =  rtmRaceUtils.MiniGames.PitStopTyres;
                break;
            case Mode.MicroGame_SlipStream:
                result =  rtmRaceUtils.MiniGames.StraightOvertake;
                break;
        }

        return result;
    }






    #region TRANSITION_ANIMATION
    #region TRANSITION_ANIMATION

    private int transCommonScreenUI;
    private int transCommonMicroGameUI;
    private int transCheckerBackgroundDirection;
    private int transBackButtonDirection;
    #endregion TRANSITION_ANIMATION

    #endregion TRANSITION_ANIMATION
}
