/*
 * Runs the qualifying screen between championship setup and the race. On entry, Transition builds
 * rcQualifyData from one of three sources: fixed tutorial values, cross data left by an earlier
 * mode, or the live grid. It also writes the starting position into LoadedGameData and starts the
 * qualify animation. UpdateManual then drives the animation each frame. Once the animation ends,
 * it sets up the buttons one time and may open the first stig tutorial. It also handles stig use,
 * skipping and leaving. nextScreen passes the final grid slot on through cross data and waits for
 * the track load through isTrackLoaded.
 */
using UnityEngine;


public class rcScreen_Qualify : rcModeBase
{
    public rcQualifyAnimation m_QualifyAnimation;
    public rcBackgroundQuad m_BackgroundQuad;
    
    public GameObject m_NextBtn;
    public GameObject m_UpgradesBtn;
    
    public rcRTMButtonHighlight m_nextButtonHighlight;
	
	public rcLogoAnimation logoAnimation;

    public GameObject useStigButtons;
    public GameObject useStigButton;
    public UILabel useStigLabel;
    public UILabel numStigsLabel;
    

    private rcQualifyData m_qualifyData;
    /// <summary>
    /// One-time latch for the post-animation button setup in UpdateManual. It is cleared on each
    /// entry in Transition.
    /// </summary>
    private bool m_setUpMenuBar = false;
    /// <summary>
    /// While true, UpdateManual ignores the screen's button clicks. It is cleared on entry and by
    /// BuyStigsCallback.
    /// </summary>
    private bool purchaseInProgress;
    private UIRoot m_uiRoot;

    protected override Mode GetMode() { return Mode.Screen_Qualify; }
    protected override string GetLayerName() { return "Layer_Screen_Qualify"; }
	

    string m_localisedStartingGridLoadingTip;

    public override void AwakeManual()
    {
        // These flags are set before base.AwakeManual runs.
        hasCheckerTop = false;
        hasCheckerBackground = false; 
		hasBackButton = false;
		hasTapToContinueButton = true;
		
		base.AwakeManual();
		m_QualifyAnimation.AwakeManual(commonScreenUI.uiCamera.GetComponent<Camera>());
    }

    public override void StartManual()
    {
        base.StartManual();
        
        m_BackgroundQuad.Initialise(commonScreenUI.uiCamera.GetComponent<Camera>());
        m_BackgroundQuad.gameObject.SetActive(false);
        
        m_uiRoot = thisUI.uiRoot.GetComponent<UIRoot>();

		if (!m_uiRoot)
        {

        }
    }

    void BuyStigsCallback(bool result)
    {
        // After a purchase attempt, the stig buttons show only if the player now owns at least
        // one.
        useStigButtons.SetActive(rcObjectMgr.playerSettings.NumStigs > 0);
        purchaseInProgress = false;
    }
	

    /// <summary>
    /// Set when the stig tutorial popup opens and cleared by the HitEnd callback given to that
    /// popup. Until then, a Use_Stig click in the popup is not acted on.
    /// </summary>
    bool tweening = false;
    void HitEnd(GameObject obj)
    {
        tweening = false;
    }

	/// <summary>
	/// Spends one stig, saves the profile, moves the player to slot 0 and plays the stig animation.
	/// With none left, it opens the buy popup instead. The analytics event is logged before
	/// startingPos is set to 0, so it records the slot the player had, together with the count left
	/// after the decrement. Tutorial presses are not logged.
	/// </summary>
	void PressedStigButton( bool fromTutorial )
    {
        // if the player has stigs, use one.
        if (rcObjectMgr.playerSettings.NumStigs > 0)
        {
            rcObjectMgr.playerSettings.UsingStigThisRace = true;

            rcObjectMgr.playerSettings.NumStigs--;
            rcObjectMgr.playerSettings.SeenStigTutorial = true;
            if( fromTutorial == false )
            { 
                rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "UseStig", "PositionBeforeUse_" + LoadedGameData.Instance().CurrentRaceData.startingPos.ToString(), rcObjectMgr.playerSettings.NumStigs);
            }
            ProfileManager.Instance().Save(false);

            useStigButtons.SetActive(false);

            LoadedGameData.Instance().CurrentRaceData.startingPos = 0;
            StartCoroutine(m_QualifyAnimation.DoStigAnimation(fromTutorial));
        }
        // else activate the popup to buy some.
        else
        {
            rcRTMBuyStigPopupData data = new rcRTMBuyStigPopupData();
            data.m_SetStaffTex = false;
            data.invert = true;
            data.blockStaffTextureReload = true;

            commonScreenUI.ActivatePopupWindow(global::BaseUI.ePopupWindowType.BuyStig, data, 1);
        }

    }
	
	/// <summary>
	/// True once any one of three championship and race-number conditions is met. Example:
	/// championship 11 from race 1 onward, or championship 2 from race 5.
	/// </summary>
	private bool ShouldShowStigTutorial()
	{
		PlayerSettings.CarChampionshipInfo currentCarInfo = rcObjectMgr.playerSettings.carChampionships[rtmGameData.Instance.ActiveChampionship.ChampionshipID];
		
		bool doDevclubIntegration = rtmGameData.Instance.ActiveChampionship.ChampionshipID == 2 && currentCarInfo.RaceNumber >= 5;
		bool doTutorialEventIntro = rtmGameData.Instance.ActiveChampionship.ChampionshipTrack == rcTrackFactory.eTrackType.Test1ZalneRen && currentCarInfo.RaceNumber >=2;
		bool doItalianEventIntro = rtmGameData.Instance.ActiveChampionship.ChampionshipID == 11 && currentCarInfo.RaceNumber >=1;
		return doDevclubIntegration || doTutorialEventIntro || doItalianEventIntro;
	}

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        // While not fully active, the screen only advances its automatic transition.
        if (FullyActive)
        {
            // While a popup is open, the only input watched is Use_Stig from the tutorial popup,
            // which closes the popup and spends a stig as a tutorial press.
            if (commonScreenUI.PopupWindowActive)
            {
                if (commonScreenUI.PopupWindowFullyActive && tweening == false 
					&& rcObjectMgr.gameController.CommonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Use_Stig))
                {
                    rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
                    PressedStigButton(true);
                    rcObjectMgr.playerSettings.SeenStigTutorial = true;
                }
            }
            else
            {
                m_QualifyAnimation.UpdateManual();

                    // Refreshed every frame, so the labels follow purchases and stig use without a
                    // callback.
                    useStigLabel.text = rcObjectMgr.playerSettings.NumStigs > 0 ? 
                                        Localization.Get("USE_STIG") : 
                                        Localization.Get("BUY_STIGS_BUTTON");


                    numStigsLabel.text = string.Format("x{0}", rcObjectMgr.playerSettings.NumStigs);
                



                if (!m_setUpMenuBar)
                {
                    if (m_QualifyAnimation.IsAnimationCompleted)
                    {
                        // The tutorial sets the count to exactly one rather than adding one. The
                        // labels were already refreshed above this frame, so they are updated
                        // again at once.
                        if (rcObjectMgr.playerSettings.SeenStigTutorial == false && ShouldShowStigTutorial())
                        {
                            // give the player a stig
                            rcObjectMgr.playerSettings.NumStigs = 1;
                            useStigLabel.text = rcObjectMgr.playerSettings.NumStigs > 0 ?
                                                Localization.Get("USE_STIG") :
                                                Localization.Get("BUY_STIGS_BUTTON");


                            numStigsLabel.text = string.Format("x{0}", rcObjectMgr.playerSettings.NumStigs);

                            rcRTMTutorialPopupData data = new rcRTMTutorialPopupData(
                                "STIG_TITLE",
                                Localization.Get("STIG_INTRO_QUAL"),
                                string.Empty,
                                false,
                                rcRTMStaffTextureManager.StaffMember.Mechanic,
                                1,
                                new GameObject[] { useStigButtons },
                                HitEnd,
                                false,
                                true);

                            data.invert = false;

                            commonScreenUI.ActivatePopupWindow(global::BaseUI.ePopupWindowType.Tutorial, data, 0);
                            tweening = true;
                        }

                        // The first-place flag is written once, only after the tutorial
                        // championship is complete, and only when the recomputed final slot is 0,
                        // which is the front of the 0 to 19 grid.
                        if (rcTutorialController.Instance().IsTutorialChampionshipComplete() && rcObjectMgr.playerSettings.HasQualifiedFirst != 1)
                        {
                            // Check if we just qualified 1st
                            if (m_qualifyData.GetQualifyData().FinalGridPosition == 0)
                            {
                                rcObjectMgr.playerSettings.HasQualifiedFirst = 1;
                                ProfileManager.Instance().Save(false);
                            }
                        }


                        m_NextBtn.SetActive(true);
                        m_nextButtonHighlight.ActivateHighlight();

                        // The upgrades button needs a tutorial state value above 10 and a car that
                        // is not on loan.
                        if ((int)rcTutorialController.Instance().CurrentTutorialState > 10 &&
							!rcObjectMgr.playerSettings.IsCarLoaned( rtmGameData.Instance.user.userSelectedCarID ) )
                        {
                            m_UpgradesBtn.SetActive(true);
                        }

                        // If we are using a Stig, Start the qualify swap animation immediately.
                        if (rcObjectMgr.playerSettings.UsingStigThisRace == false)
                        {
                            useStigButtons.SetActive(rcObjectMgr.playerSettings.SeenStigTutorial);
                            useStigLabel.text = string.Format(Localization.Get("USE_STIG"), rcObjectMgr.playerSettings.NumStigs);
                        }
                        else
                        {
                            useStigButtons.SetActive(false);

                            LoadedGameData.Instance().CurrentRaceData.startingPos = 0;
                            StartCoroutine(m_QualifyAnimation.DoStigAnimation(false));
                        }

                        m_setUpMenuBar = true;
                    }
                }

                // At most one click is handled per frame, in this order: Use_Stig, TapToContinue
                // (skips the animation), Right, then Upgrades. Right and Upgrades are ignored
                // while the stig animation plays.
                if (!purchaseInProgress)
                {
                    if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Use_Stig))
                    {
                        PressedStigButton(false);
                    }
					else if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue))
					{
						if (!m_QualifyAnimation.IsAnimationCompleted)
						{
							m_QualifyAnimation.SkipToEndState();
						}
					}
					
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Right) && !m_QualifyAnimation.doingStigAnimation)
                    {
                        nextScreen();
                    }
                    else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades) && !m_QualifyAnimation.doingStigAnimation)
                    {
                        StartAutoTrans(Mode.Screen_Upgrades, false, 0.5f);
                    }
                }
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }

    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

        // A positive direction means the screen is being entered, and the first frame resets all
        // per-visit state.
        if (zDirection > 0)
        {
            if (zFirstFrame)
            {
                m_nextButtonHighlight.Initialise();
                useStigButtons.SetActive(false);
                purchaseInProgress = false;
                tweening = false;
                m_setUpMenuBar = false;
                m_BackgroundQuad.gameObject.SetActive(true);
                // Cleared so that isTrackLoaded starts a new track load on this visit.
                m_startedRaceDayTrackLoad = false; // allow track to be loaded again
                logoAnimation.StartAnimation();
                // reset these to default
                m_NextBtn.SetActive(false);
                m_UpgradesBtn.SetActive(false);
                
                commonScreenUI.HideCurrencyGroup();
				commonScreenUI.SetBottomBar( CommonScreenUI.eBottomBarTypes.None );

                // get the qualify data
				if (rcTutorialController.Instance().IsOnTutorial( rcTutorialController.TutorialState.SponsorTrial_Race2 ))
				{
					
					// The IDs are set and the starting slot is fixed at 4, which matches the
					// CarPosition that GetSponsorTrialQualifyData returns.
					m_qualifyData = new rcQualifyData();
					getSponsorTrialQualifyData();
                    setLoadedGameData(true);
   					m_QualifyAnimation.SetupAnimation(m_qualifyData.GetSponsorTrialQualifyData(), m_uiRoot);
				}
				else
				{
	                // Data from an earlier mode is used as given. In that case setLoadedGameData
	                // is skipped, so the existing race data and starting slot are kept.
	                m_qualifyData = gameController.GetCrossData("qualifying_data") as rcQualifyData;

	                if (m_qualifyData == null)
	                {
						
	                    m_qualifyData = new rcQualifyData();
	                    // getQualifyData must run before setLoadedGameData, because
	                    // setLoadedGameData reads FinalGridPosition from the grid that
	                    // getQualifyData fetches.
	                    getQualifyData();
						rtmGameData.Instance.ActiveChampionship.LoadProgress();
                        setLoadedGameData(false);
	                }

	                // All cross data is cleared, so the same qualifying data is not picked up
	                // again on a later visit.
	                gameController.ClearCrossData();

					m_QualifyAnimation.SetupAnimation(m_qualifyData.GetQualifyData(), m_uiRoot);
				}
				
				
				rtmGameData.Instance.GetRaceSponsorTarget().CalculateSponsorReward();
            }
        }
        else
        {
            // When leaving, the currency group returns on the first frame. The animation and
            // background are torn down only when the transition is done.
            if (zFirstFrame)
            {
				commonScreenUI.ShowCurrencyGroup();
				
                m_nextButtonHighlight.DeactivateHighlightImmediate();
            }

            if (zDone)
            {
                m_QualifyAnimation.EndAnimation();
                                
                m_BackgroundQuad.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets the current race so that the player starts at zNewPos. The grid lookup only fills a
    /// temporary object, and the new slot then overrides startingPos. It also clears all cross
    /// data.
    /// </summary>
    public static void ReprepareRaceForNewPos(int zNewPos)
    {
        rcQualifyData tmpQualData = new rcQualifyData();

        GetQualifyData(ref tmpQualData);
		rtmGameData.Instance.ActiveChampionship.LoadProgress();
        LoadedGameData.Instance().CurrentRaceData.startingPos = zNewPos;
        rcObjectMgr.gameController.ClearCrossData();
    }

    void getQualifyData()
    {
        GetQualifyData(ref m_qualifyData);
    }

    /// <summary>
    /// Sets the IDs from the active championship and the current race number, then fetches that
    /// race's grid into raceData.
    /// </summary>
    public static void GetQualifyData(ref rcQualifyData zQualifyData)
    {
        rtmGameData rtmData = rtmGameData.Instance;

        zQualifyData.championshipID = rtmGameData.Instance.ActiveChampionship.ChampionshipID;
        zQualifyData.raceID = rtmData.GetCurrentCarChampionshipInfo().RaceNumber;

        zQualifyData.GetRaceData();
    }

	/// <summary>
	/// Only the IDs are set and raceData stays null. The sponsor trial path relies on the fixed
	/// figures instead.
	/// </summary>
	void getSponsorTrialQualifyData()
	{
		m_qualifyData.championshipID = 0;
		m_qualifyData.raceID = 2;
        
	}

    void nextScreen()
    {
        // The car's repair state is saved before the race.
        rcObjectMgr.playerSettings.preRaceRepairState = rtmGameData.Instance.user.currentCar.RepairState;

        Mode modeToActivateAfterBlack = Mode.Screen_PlayRace;
		

		// The sponsor trial sets up championship 0 and replaces the race data with a new
		// rcRTMRaceData before it goes on to the race.
		if( rcTutorialController.Instance().IsOnTutorial( rcTutorialController.TutorialState.SponsorTrial_Race2 ) )
		{
			rtmGameData.Instance.SetActiveChampionship( 0 );//set up championship for trial
			rtmGameData.Instance.ActiveChampionship.StartChampionship();
            LoadedGameData.Instance().CurrentRaceData = new rcRTMRaceData();
		}
        else if (rcMicroGame_StartingGrid.CanRunStartingGridGame)
        {
			
            modeToActivateAfterBlack = Mode.MicroGame_StartingGrid;
            // The starting-grid microgame receives the final grid slot, and its loading tip until
            // the player has seen that tutorial.
            gameController.AddCrossData("PlayerStartPosition", m_qualifyData.GetQualifyData().FinalGridPosition);
			if (!rcTutorialController.Instance().HasSeenStartingGridTutorial)
			{
            	gameController.AddCrossData( "LoadingTipString", m_localisedStartingGridLoadingTip );
			}
            if (rcQualityController.UnloadAtlasesForMicroGames)
            {
                gameController.AddCrossData("Garbage_Collect", true);
                gameController.AddCrossData("unloadAtlases", true);
                gameController.AddCrossData("unloadUnusedAssets", true);
            }
        }
        

        // When the microgame mode type is loaded, the move goes through the black screen, which
        // then opens the target mode. Otherwise it goes straight to the target, and the
        // black-screen entries are not used.
        if (gameController.IsModeTypeLoaded(ModeType.Microgame))
        {
            gameController.AddCrossData("Screen_After_Black", modeToActivateAfterBlack);
        }

        // The black screen polls isTrackLoaded, so the track loads while the screen is black.
        gameController.AddCrossData("Black_Wait_Fn", new rcScreen_Black.WaitFinishedFn(isTrackLoaded));
        gameController.AddCrossData("ShowLoadingIcon", true);
        gameController.AddCrossData("ShowLoadingTip", true);

        if (gameController.IsModeTypeLoaded(ModeType.Microgame))
        {
            StartAutoTrans(Mode.Screen_Black, false, 0.5f);
        }
        else
        {
			StartAutoTrans(modeToActivateAfterBlack, false, 0.5f);
        }
    }

    bool m_startedRaceDayTrackLoad = false;
    /// <summary>
    /// The first poll starts the track load, and later polls only check whether a track layout
    /// layer exists. The result is true once one exists.
    /// </summary>
    bool isTrackLoaded()
    {
        if (m_startedRaceDayTrackLoad == false)
        {
            gameController.LoadTrackForActiveChampionship();
            m_startedRaceDayTrackLoad = true;
        }

        return gameController.GetCurTrackLayoutLayer() != null;
    }
        
    /// <summary>
    /// Replaces the current race data and attaches the race's sponsor target. The debug
    /// quick-race-win setting forces slot 0. Otherwise the computed final slot is used, or 4 during
    /// the tutorial.
    /// </summary>
    void setLoadedGameData(bool zTutorial)
    {
        LoadedGameData.Instance().CurrentRaceData = new rcRTMRaceData();
        LoadedGameData.Instance().CurrentRaceData.sponsorTarget = rtmGameData.Instance.GetRaceSponsorTarget();
        if (!zTutorial)
        {
            LoadedGameData.Instance().CurrentRaceData.startingPos = (rcObjectMgr.playerSettings.dbgQuickRace == PlayerSettings.QuickRace.QUICK_RACE_WIN) ? 0 : m_qualifyData.GetQualifyData().FinalGridPosition;
        }
        else
        {
            LoadedGameData.Instance().CurrentRaceData.startingPos = 4;
        }
    }

    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();

        // Cached here and read by nextScreen as the starting-grid loading tip.
        m_localisedStartingGridLoadingTip = Localization.Get( "ONBOARDING_STARTLINE_001" );
    }
}
