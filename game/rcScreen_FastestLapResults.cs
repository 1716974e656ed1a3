/*
 * Shows the outcome of a fastest-lap run. On the first frame of transitioning in, Initialise reads
 * the run's cross data (success flag, per-corner times, lap time) and clears it. It then fills the
 * lap and corner labels with differences against the stored bests, updates those bests, posts
 * scores, and may raise a reward or competition popup. While fully active, UpdateManual handles
 * one click per frame (quit, play again gated by a daily attempt check, friends or global
 * leaderboard, login, competition info) and then refreshes the button visibility. The leaderboard
 * grid is built by a helper coroutine into gridItems, which the end of the transition out
 * destroys. Each of the three exits sets cross data for the next screen and then auto-transitions
 * to the black screen.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class rcScreen_FastestLapResults : rcModeBase
{
    // Public members

	public		rcScreenWiper			m_ScreenWiper;

    public UIScrollView scrollView;
    public UIGrid m_Grid;
    public UIWidget ScrollObjProxy;
    public UILabel LapTimeLabel;
    public UILabel LapTimeDiffLabel;
    public UILabel LapTitleLabel;
    public UILabel[] FastestLapTimeLabels;
    public UILabel[] FastestCornerDiffLabels;
    public UIButton PlayAgainButton;
    public UILabel PlayAgainButtonText;
    public UILabel FailedMessage;

    /// <summary>
    /// The board currently shown. Clicks on the tab that is already selected are ignored, and
    /// ShowLeaderboard resets this to Friends.
    /// </summary>
    private rtmLeaderboardHelper.LeaderboardType m_selectedLeaderboard;

    public GameObject leaderboardButtons;
    public rcRTMButton  FriendsLeaderboardButtonUnselected;
    public rcRTMButton  GlobalLeaderboardsButtonUnselected;
    public rcRTMButton  FriendsLeaderboardButtonSelected;
    public rcRTMButton  GlobalLeaderboardsButtonSelected;

    public GameObject FacebookButtons;
    public GameObject FacebookConnectButton;

    public GameObject FacebookConnectingString;

    // Private members
    List<GameObject>        gridItems = new List<GameObject>();
    /// <summary>
    /// These two timings are passed unchanged to every CreateLeaderboard call, as the element enter
    /// time and the per-element delay.
    /// </summary>
    float                   m_ElementEnterTime = 0.26f;
    float                   m_PerElementEnterDelay = 0.133f;
    /// <summary>
    /// Set once ShowLeaderboard has run. SetLeaderboardButtonsState checks it every frame, so a
    /// login that completes while this screen is open shows the board exactly once.
    /// </summary>
    bool ShowingLeaderboard;

    bool m_gameSuccess;

    /// <summary>
    /// Both lists are filled in Initialise in corner order, so index j is corner j in both,
    /// matching label j.
    /// </summary>
    List<long> m_fastestLapCornerTimesMS = new List<long>();
    List<long> m_totalLapTimesAtCornerMS = new List<long>();

	// Inherited from rcModeBase
		
	protected override rcModeBase.Mode	GetMode( ) { return rcModeBase.Mode.Screen_FastestLapResults; }
    protected override string           GetLayerName( ) { return "Layer_Screen_FastestLapResults"; }

    // Custom awake and start

	public override void			AwakeManual( )
	{
		base.AwakeManual( );
	}
    public override void StartManual()
    {
        base.StartManual();
        // This screen has no back button; it is left through the quit, play again or buy car
        // actions.
        hasBackButton = false;

        // Initialise our lovely screen wipe utility
        UIRoot zMyRoot = thisUI.uiRoot.GetComponent<UIRoot>();
        // The wiper is only initialised when the UI root carries a UIRoot component.
        if (zMyRoot)
        {
            m_ScreenWiper.Initialise(commonScreenUI.uiCamera.GetComponent<Camera>(), zMyRoot);
        }
    }

    // Update

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);

        // Clicks are acted on only when fully active; during a transition, only the auto
        // transition is advanced.
        if (FullyActive)
        {
            // An else-if chain, so at most one click is handled per frame, in this priority order.
            // Most branches also require that the leaderboard grid is not moving, so presses
            // during its animation are dropped; Facebook connect is the exception.
            if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MiniGame_Quit) && !rtmLeaderboardHelper.gridMoving)
            {
                GoMainMenu();
            }
            else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MiniGame_PlayAgain) && !rtmLeaderboardHelper.gridMoving)
            {
                // Need to check whether we can 'attempt' (enter) a Fastest Lap event
                if (!rcObjectMgr.playerSettings.CanPlayZalneRenFastestLapEvent())
                {
                    // NO WAY!!
                    rtmCar zCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.FastestLapPlayerCar);
                    // The format arguments are the daily attempt limit, the singular or plural
                    // attempt word, and the car's localised name. For example, a limit of 1
                    // selects FASTEST_LAP_ATTEMPT, while 3 selects FASTEST_LAP_ATTEMPTS.
                    string message = string.Format(Localization.Get("MESSAGE_TOO_MANY_ZALNEREN_FASTESTLAP_EVENTS_TODAY"), rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay, rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay == 1 ? Localization.Get("FASTEST_LAP_ATTEMPT") : Localization.Get("FASTEST_LAP_ATTEMPTS"), zCar.localisedCarName);
                    rcRTMYesNoPopupData zData = new rcRTMYesNoPopupData(
                        "TITLE_TOO_MANY_ZALNEREN_EVENTS_TODAY",
                        message,
                        Localization.Get("BUTTON_BUY"),
                        Localization.Get("BUTTON_CANCEL"),
                        rcRTMStaffTextureManager.StaffMember.Mechanic,
                        0
                    );
                    // Callbacks for Buy and Cancel options
                    zData.m_YesButtonPressed = this.GotoBuyCar;
                    // Cancel only dismisses the popup; Buy goes to GotoBuyCar, which dismisses it
                    // itself before leaving.
                    zData.m_NoButtonPressed = rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow;
                    // Open the popup
                    rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, zData);
                }
                else
                {
                    DoPlayAgain();
                }

            }
            else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.ZalneRenFastestLap_Friends) && m_selectedLeaderboard != rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends && !rtmLeaderboardHelper.gridMoving)
            {
                // The third argument to CreateLeaderboard is true only for the global board, so it
                // is false here.
                m_selectedLeaderboard = rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends;
                StartCoroutine(rtmLeaderboardHelper.CreateLeaderboard(this, m_selectedLeaderboard, m_selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal, gridItems, m_Grid, ScrollObjProxy, m_ScreenWiper, scrollView, m_ElementEnterTime, m_PerElementEnterDelay));
            }
            else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.ZalneRenFastestLap_Global) && m_selectedLeaderboard != rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal && !rtmLeaderboardHelper.gridMoving)
            {
                m_selectedLeaderboard = rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal;
                StartCoroutine(rtmLeaderboardHelper.CreateLeaderboard(this, m_selectedLeaderboard, m_selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal, gridItems, m_Grid, ScrollObjProxy, m_ScreenWiper, scrollView, m_ElementEnterTime, m_PerElementEnterDelay));
            }
            else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Facebook_Connect))
            {
                // The connect click is not gated by grid movement. The login result is picked up
                // later by SetLeaderboardButtonsState.
                rcObjectMgr.facebookManager.StartLogin();
            }
            else if (!rtmLeaderboardHelper.gridMoving && thisUI.OnClicks.Contains(rcRTMButton.eButton.Leaderboard_Gloabl_Info))
            {
                StartCoroutine(rtmLeaderboardHelper.ShowCompetitionPopup());
            }
            
            // Runs after the click handling, so a tab change shows its selected button on the same
            // frame.
            SetLeaderboardButtonsState();
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }
	
	// Transition
	
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
        
		// A positive direction is a transition in; zero or negative is treated as out.
		if (zDirection > 0)
		{
			// Transition IN!
            if (zFirstFrame)
            {
                // The cross data is read here, on the first frame in, before anything else on this
                // screen uses it.
                Initialise();
            }
            if (zDone)
            {
            }
		}
		else
		{
            // Transition OUT!
            if (zFirstFrame)
            {
            }
            if (zDone)
            {
                // At the end of the transition out, the wipes are stopped and every grid row is
                // destroyed immediately. Clearing the list afterwards keeps destroyed objects out
                // of the next visit's grid.
                m_ScreenWiper.StopAllWipes();
                // Clear up our grid
                for (int i = 0; i < gridItems.Count; i++)
                {
                    DestroyImmediate(gridItems[i]);
                }
                gridItems.Clear();
            }
		}
	}

    /// <summary>
    /// Shows one button of each selected/unselected pair for the current board, and leaves them
    /// untouched if neither board is selected. It swaps the connect button for the connecting text
    /// during login, and shows the leaderboard once a login has completed.
    /// </summary>
    private void SetLeaderboardButtonsState()
    {
        if (m_selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends)
        {
            FriendsLeaderboardButtonUnselected.gameObject.SetActive(false);
            FriendsLeaderboardButtonSelected.gameObject.SetActive(true);
            GlobalLeaderboardsButtonUnselected.gameObject.SetActive(true);
            GlobalLeaderboardsButtonSelected.gameObject.SetActive(false);
        }
        else if (m_selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal)
        {
            FriendsLeaderboardButtonUnselected.gameObject.SetActive(true);
            FriendsLeaderboardButtonSelected.gameObject.SetActive(false);
            GlobalLeaderboardsButtonUnselected.gameObject.SetActive(false);
            GlobalLeaderboardsButtonSelected.gameObject.SetActive(true);
        }

        if (rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
        {
            FacebookConnectButton.SetActive(false);
            FacebookConnectingString.SetActive(true);
        }
        else
        {
            FacebookConnectButton.SetActive(true);
            FacebookConnectingString.SetActive(false);
        }

        // For example, if a login started from this screen finishes several frames later,
        // IsLoggedIn becomes true while ShowingLeaderboard is still false, so ShowLeaderboard runs
        // once and sets the flag.
        if (!ShowingLeaderboard && rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
        {
            ShowLeaderboard();
        }
    }

    // Action functions
    void GoMainMenu()
    {
        // Head back to the Home Garage
        gameController.AddCrossData("Do_Fastest_Lap", false);
        // The black screen reads these entries to continue to the home garage and unload the
        // track, and Do_Fastest_Lap false ends the fastest-lap flow.
        gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_HomeGarage);
        gameController.AddCrossData("Unload_Track", true);
        // Cross data must be added before this call, since the transition hands over to the black
        // screen.
        StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
    }

    void DoPlayAgain()
    {
        // Refresh is switched off here, while Initialise switches it back on for each visit to
        // this screen.
        rcObjectMgr.facebookManager.TurnOffRefresh();

        // Records the attempt before leaving, so CanPlayZalneRenFastestLapEvent counts it on the
        // next Play Again press.
        rcObjectMgr.playerSettings.PlayedZalneRenFastestLapEvent();

        // Trigger the minigame again!!!
        gameController.AddCrossData("Do_Fastest_Lap", true);
        // Do_Fastest_Lap true, together with the corner overtake mode, routes the black screen
        // back into the minigame.
        gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.MicroGame_CornerOvertake);
        rcObjectMgr.audioManager.StopMenuMusic();
        StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
    }

    void GotoBuyCar()
    {
        // Dismiss the popup
        rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();

        // Head back to the Home Garage
        gameController.AddCrossData("Do_Fastest_Lap", false);
        gameController.AddCrossData("Unload_Track", true);

        // The player's fastest-lap car supplies both the tier passed to the garage and the ID to
        // buy with cash.
        rtmCar car = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.FastestLapPlayerCar);
        rcObjectMgr.gameController.AddCrossData("TIER", car.carType);
        rcObjectMgr.gameController.AddCrossData("BUYCARFORCASH", rcObjectMgr.playerSettings.FastestLapPlayerCar);
        rcObjectMgr.gameController.AddCrossData("ISZALNERENCAR", true);

        // Unlike GoMainMenu, this continues to the tier garage, with the purchase details above in
        // the cross data.
        gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
        StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);

    }

    // Action functions
    void ShowLeaderboard()
    {
        // Both selected tab buttons get the blue default colour before the board is built.
        FriendsLeaderboardButtonSelected.GetComponent<UIButton>().defaultColor = rcObjectMgr.colourPicker.m_RTMBlue;
        GlobalLeaderboardsButtonSelected.GetComponent<UIButton>().defaultColor = rcObjectMgr.colourPicker.m_RTMBlue;
        ShowingLeaderboard = true;
        // Every showing starts on the friends board, whichever tab was selected earlier.
        m_selectedLeaderboard = rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends;
        StartCoroutine(rtmLeaderboardHelper.CreateLeaderboard(this, m_selectedLeaderboard, m_selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal, gridItems, m_Grid, ScrollObjProxy, m_ScreenWiper, scrollView, m_ElementEnterTime, m_PerElementEnterDelay));

        // The friends/global tab buttons appear only when the competition should be shown;
        // otherwise only the friends board is reachable.
        if (rcObjectMgr.playerSettings.ShouldShowCompetition())
        {
            leaderboardButtons.SetActive(true);
        }
        else
        {
            leaderboardButtons.SetActive(false);
        }
        
        // Once the leaderboard is shown, the Facebook connect area is hidden.
        FacebookButtons.SetActive(false);
    }

    /// <summary>
    /// Writes the difference between a time and the stored best into a label, doing nothing if the
    /// label is null. A best of 0 means no best is stored, so the label is left blank. Otherwise
    /// the difference is formatted in seconds and prefixed with '+' when it is zero or more. It is
    /// coloured red when slower and green when equal or faster. For example, current 61250 and best
    /// 60000 give 1250, formatted as 1.25 seconds with a '+' and red; equal times give '+' and
    /// green.
    /// </summary>
    void SetDiffString(long currentTimeMS, long bestTimeMS ,UILabel label)
    {
        if (label != null)
        {
            long timeDiff = currentTimeMS - bestTimeMS;
            if (bestTimeMS == 0)
            {
                label.text = string.Empty;
            }
            else
            {
                string diffString = rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends, timeDiff / 1000.0f, false);
                if (timeDiff >= 0)
                {
                    diffString = '+' + diffString;
                }
                label.text = diffString;
                if (timeDiff > 0)
                {
                    label.color = Color.red;
                }
                else
                {
                    label.color = Color.green;
                }
            }
        }
    }

    void Initialise()
    {
        long lapTimeMS = 0L;

        rcObjectMgr.facebookManager.TurnOnRefresh();

        bool isNewBestLapTime = false;

        m_fastestLapCornerTimesMS.Clear();
        m_totalLapTimesAtCornerMS.Clear();

        commonScreenUI.DisplayBars(true, false);
        commonScreenUI.SetPageTitle(Localization.Get( "TITLE_ZALNEREN_FASTESTLAP_RESULTS" ));
        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);

        // Each cross-data key must be present and boxed as exactly the cast type; for example,
        // each CornerTime entry must be a long, not an int.
        m_gameSuccess = (bool)gameController.GetCrossData("Success");

        int numCorners = (int)gameController.GetCrossData("NumCornerTimes");
        for (int i = 0; i < numCorners; ++i)
        {
            m_fastestLapCornerTimesMS.Add((long)gameController.GetCrossData("CornerTime" + i));
            m_totalLapTimesAtCornerMS.Add((long)gameController.GetCrossData("TotalLapTimesAtCorner" + i));
        }

        lapTimeMS = (long)gameController.GetCrossData("LapTimeMS");

        // Everything needed is read above before the cross data is cleared, so nothing is taken
        // from it after this point.
        gameController.ClearCrossData();

        // When not logged in, the connect buttons are shown instead and the tab buttons are
        // hidden; SetLeaderboardButtonsState shows the board later if a login completes.
        if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
        {
            ShowLeaderboard();
        }
        else
        {
            ShowingLeaderboard = false;
            FacebookButtons.SetActive(true);
            leaderboardButtons.SetActive(false);
        }

        if (m_gameSuccess)
        {
            // A new best needs a successful run and either no stored best (0) or a strictly lower
            // time. For example, with a best of 60000, a lap of 59800 qualifies and a lap of 60000
            // does not.
            if (rcObjectMgr.playerSettings.bestFastestLapTimeMS == 0L || lapTimeMS < rcObjectMgr.playerSettings.bestFastestLapTimeMS)
            {
                isNewBestLapTime = true;
            }
        }

        // The loop runs over the labels rather than the corners. Corners beyond the label count
        // are not shown, and labels beyond the corner count show "--".
        for (int j = 0; j < FastestLapTimeLabels.Length; ++j)
        {
            UILabel cornerLabel = FastestLapTimeLabels[j];

            if (j < m_fastestLapCornerTimesMS.Count)
            {
                cornerLabel.text = rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends, m_fastestLapCornerTimesMS[j] * 0.001f, true);

                // Grows both stored per-corner lists with zeros until index j exists. The zeros
                // mean "no best", so SetDiffString leaves those labels blank.
                while (rcObjectMgr.playerSettings.bestFastestCornerTimesMS.Count <= j)
                {
                    rcObjectMgr.playerSettings.bestFastestCornerTimesMS.Add(0L);
                    rcObjectMgr.playerSettings.bestTotalLapTimeAtCornerMS.Add(0L);
                }

				if (j < FastestCornerDiffLabels.Length)
				{
					// The difference is taken against the old corner best before it may be
					// overwritten just below; in the other order, a new best would always show
					// zero.
					SetDiffString(m_fastestLapCornerTimesMS[j], rcObjectMgr.playerSettings.bestFastestCornerTimesMS[j], FastestCornerDiffLabels[j]);
				}
				// Corner bests are replaced only when the whole lap is a new best, so they record
				// the splits of the best lap, not each corner's individual minimum.
				if (isNewBestLapTime)
				{
					rcObjectMgr.playerSettings.bestFastestCornerTimesMS[j] = m_fastestLapCornerTimesMS[j];

					if (isNewBestLapTime)
					{
						rcObjectMgr.playerSettings.bestTotalLapTimeAtCornerMS[j] = m_totalLapTimesAtCornerMS[j];
					}
				}
            }
            else
            {
                cornerLabel.text = "--";
                if (j <FastestCornerDiffLabels.Length)
                {
                   FastestCornerDiffLabels[j].text = string.Empty;
                }
            }
        }
       

        if (m_gameSuccess)
        {
            LapTimeLabel.gameObject.SetActive(true);
            LapTitleLabel.gameObject.SetActive(true);

            FailedMessage.gameObject.SetActive(false);

            LapTimeLabel.text = rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends, lapTimeMS * 0.001f, true);
            // As with the corners, the lap difference uses the old best before that best is
            // updated below.
            SetDiffString(lapTimeMS, rcObjectMgr.playerSettings.bestFastestLapTimeMS, LapTimeDiffLabel);

			if( isNewBestLapTime )
			{
				rcObjectMgr.playerSettings.bestFastestLapTotalTimeMS = lapTimeMS;
			}

            // If this is the new best score, post it to the server
            if (isNewBestLapTime)
            {
                rcObjectMgr.playerSettings.bestFastestLapTimeMS = lapTimeMS;

                //Facebook
                if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && (rcObjectMgr.playerSettings.bestFastestLapTimeMS < rcObjectMgr.facebookManager.FacebookManager.Me.GetLevelHighScore("ZalneRenFastestLapFriends") || rcObjectMgr.facebookManager.FacebookManager.Me.GetLevelHighScore("ZalneRenFastestLapFriends") == 0L))
                {
                    rcObjectMgr.facebookManager.FacebookManager.PostLevelScore("ZalneRenFastestLapFriends", rcObjectMgr.playerSettings.bestFastestLapTimeMS);
                }

                // Facebook Global
                if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && (rcObjectMgr.playerSettings.bestFastestLapTimeMS < rcObjectMgr.facebookManager.FacebookManager.Me.GetLevelHighScore("ZalneRenFastestLapGlobal") || rcObjectMgr.facebookManager.FacebookManager.Me.GetLevelHighScore("ZalneRenFastestLapGlobal") == 0L))
                {
                    rcObjectMgr.facebookManager.FacebookManager.PostLevelScore("ZalneRenFastestLapGlobal", rcObjectMgr.playerSettings.bestFastestLapTimeMS);
                }
            }

            //Competition
            if (rcObjectMgr.playerSettings.bestFastestLapCompetitionTimeMS == 0L || lapTimeMS < rcObjectMgr.playerSettings.bestFastestLapCompetitionTimeMS)
            {
                rcObjectMgr.playerSettings.bestFastestLapCompetitionTimeDateTime = DateTime.Now;
                rcObjectMgr.playerSettings.bestFastestLapCompetitionTimeMS = lapTimeMS;
                if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && rcObjectMgr.playerSettings.IsCompetitionOpen(DateTime.Now))
                {
                    rcObjectMgr.facebookManager.FacebookManager.PostLevelScore(rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardName, lapTimeMS);
                }
            }

            // Fuse Analytics
            Hashtable fuseParams = new Hashtable();
            fuseParams.Add("timeMS", lapTimeMS);
            fuseParams.Add("success", 1.0f);
            FuseSDK.RegisterEvent("ZalneRen", "Mode", "Fastest Lap", fuseParams);
            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "FastestLapSucceed", "ZalneRenFastestLap", lapTimeMS);
        }
        else
        {
            // On failure, the lap time and its title are hidden and the failed message is shown;
            // no bests are touched in this case.
            LapTimeLabel.gameObject.SetActive(false);
            LapTitleLabel.gameObject.SetActive(false);
            FailedMessage.gameObject.SetActive(true);
            if (LapTimeDiffLabel != null)
            {
                LapTimeDiffLabel.text = string.Empty;
            }

            // Fuse Analytics
            Hashtable fuseParams = new Hashtable();
            fuseParams.Add("timeMS", 0.0f);
            fuseParams.Add("success", 0.0f);
            FuseSDK.RegisterEvent("ZalneRen", "Mode", "Fastest Lap", fuseParams);
            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "FastestLapFailed", "ZalneRenFastestLap", lapTimeMS);

        }

        // Play Again is re-enabled on every visit, whatever the result; the daily limit is checked
        // only when it is pressed.
        PlayAgainButton.isEnabled = true;
        PlayAgainButtonText.color = Color.white;

        //Check for reward
        if (m_gameSuccess && !rcObjectMgr.playerSettings.hasGotZalneRenFastestLapReward && lapTimeMS <= rcObjectMgr.playerSettings.zalneRenFastestLapTargetTimeMS)
        {
            rcRTMOKPopupData zData = new rcRTMOKPopupData(
                                    "TITLE_BEAT_FASTEST_LAP_TIME",
                                    string.Format(Localization.Get("MESSAGE_BEAT_FASTEST_LAP_TIME"), rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward),
                                    Localization.Get("BUTTON_OK"),
                                    rcRTMStaffTextureManager.StaffMember.Mechanic,
                                    0
                                    );

            zData.m_OKButtonPressed = ReceiveReward;
            rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, zData);
        }

        // The competition notice pops up only while the competition should be shown and is open,
        // and the player has not yet seen its text.
        if (rcObjectMgr.playerSettings.ShouldShowCompetition() && rcObjectMgr.playerSettings.IsCompetitionOpen(DateTime.Now) && !rcObjectMgr.playerSettings.SeenFastestLapCompetitionText)
        {
            StartCoroutine(rtmLeaderboardHelper.ShowCompetitionPopup());
        }

        // Saving here persists the bests and attempt flags updated above.
        rcObjectMgr.playerSettings.hasPlayedZalneRenFastestLap = true;
        ProfileManager.Instance().Save(false);

        rcObjectMgr.audioManager.StartMenuMusic();
    }

    private void ReceiveReward()
    {
        rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
        rcObjectMgr.playerSettings.hasGotZalneRenFastestLapReward = true;
        // The reward amount is the same value quoted in the popup message.
        ProfileManager.Instance().purseManager.EarnPremiumCurrencyImmediate(rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward, true);
    }
}
