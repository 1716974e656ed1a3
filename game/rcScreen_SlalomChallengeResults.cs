/*
 * Shows the outcome of a slalom challenge run. On entry it reads the success flag and finish time
 * handed over through cross data and shows the time and its difference from the stored best. It
 * also updates the best, posts to the social leaderboard, logs analytics and may offer a one-time
 * reward. Each frame while fully active it handles quit, play-again and social connect clicks, and
 * keeps the connect button and leaderboard in step with login state. Leaving goes through the
 * black screen, with cross data naming the next screen; the leaderboard grid built into gridItems
 * is destroyed once the exit transition finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcScreen_SlalomChallengeResults : rcModeBase {
  
  public rcScreenWiper m_ScreenWiper;
  public UIScrollView scrollView;
  public UIGrid m_Grid;
  public UIWidget ScrollObjProxy;
  public UIButton PlayAgainButton;
  public UILabel PlayAgainButtonText;
  public UILabel SuccessMessage;
  public UILabel FailedMessage;
  public UILabel FinishTimeTitle;
  public UILabel FinishTime;
  public UILabel FinishTimeDiff;

  private rtmLeaderboardHelper.LeaderboardType m_selectedLeaderboard;
  /// <summary>
  /// Guards against building the leaderboard twice; ShowLeaderboard sets it, and entry clears it
  /// when the player is not logged in.
  /// </summary>
  private bool ShowingLeaderboard;
  /// <summary>
  /// Grid entries created by the leaderboard helper; destroyed and cleared when the screen has
  /// finished leaving.
  /// </summary>
  private List<GameObject>		gridItems = new List<GameObject>{};

  public GameObject FacebookButtons;
  public GameObject FacebookConnectButton;
  public GameObject FacebookConnectingString;

  private bool m_gameSuccess;
  private long m_timeMS;

  /// <summary>
  /// Entrance timings passed to the leaderboard helper: one for each entry's entrance and one for
  /// the stagger between entries.
  /// </summary>
  private float m_ElementEnterTime = 0.26f;
  private float m_PerElementEnterDelay = 0.133f;

  protected override Mode GetMode() {
    return Mode.Screen_SlalomChallengeResults;
  }

  protected override string GetLayerName() {
    return "Layer_Screen_SlalomChallengeResults";
  }
  
  // boot up
  public override void AwakeManual() {
    base.AwakeManual();
  }

  public override void StartManual ()
  {
    base.StartManual ();
    
    hasBackButton = false;
    
    UIRoot zRoot = thisUI.uiRoot.GetComponent< UIRoot >();
    
    // The wiper is set up only when the UI root carries a UIRoot component.
    if( zRoot ) {
      m_ScreenWiper.Initialise( commonScreenUI.uiCamera.GetComponent<Camera>(), zRoot );
    }
  }
  
  // called each frame
  public override void UpdateManual( float zRealDT, float zDT ) {
    base.UpdateManual( zRealDT, zDT );

    if( FullyActive ) {

			// Quit and play again are ignored while the leaderboard grid is moving. Quit routes
			// through the black screen to the home garage and asks for the track to be unloaded.
			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MiniGame_Quit ) && !rtmLeaderboardHelper.gridMoving )
			{            
				gameController.AddCrossData("Do_Fastest_Lap", false);
				gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_HomeGarage);
				gameController.AddCrossData("Unload_Track", true);
				StartAutoTrans( Mode.Screen_Black );
			}
			else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MiniGame_PlayAgain ) && !rtmLeaderboardHelper.gridMoving )
			{
				// Once the daily limit is reached, the player is offered the car used in the
				// challenge to buy instead of another attempt. The message picks the singular or
				// plural attempt text from the per-day count.
				if (!rcObjectMgr.playerSettings.CanPlayZalneRenGateEvent())
				{
					var tgCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomFinalPlayerCar);

					rcRTMYesNoPopupData zData = new rcRTMYesNoPopupData(
						"TITLE_TOO_MANY_ZALNEREN_EVENTS_TODAY",
						string.Format(Localization.Get("MESSAGE_TOO_MANY_ZALNEREN_SLALOM_EVENTS_TODAY"), rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay, rcObjectMgr.playerSettings.newZalneRenFastestLapEventsPerDay == 1 ? Localization.Get("FASTEST_LAP_ATTEMPT") : Localization.Get("FASTEST_LAP_ATTEMPTS"), tgCar.localisedCarName),
						Localization.Get("BUTTON_BUY"),
						Localization.Get("BUTTON_CANCEL"),
						rcRTMStaffTextureManager.StaffMember.Mechanic,
						0);

					zData.m_YesButtonPressed = GotoBuyCar;
					zData.m_NoButtonPressed = rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow;							
		
					rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.YesNo, zData, 0 );			
				}
				else
				{
					DoPlayAgain();
				}
			}	
			else if ( thisUI.OnClicks.Contains( rcRTMButton.eButton.Facebook_Connect ) )
			{
				// The login result is picked up by SetLeaderboardButtonsState on later frames.
				rcObjectMgr.facebookManager.StartLogin();
			}

			// Runs every active frame so the connect button reacts to login changes.
			SetLeaderboardButtonsState();
		} else {
      RunAutoTrans( zRealDT );
    }
  }
  
  // transition handling
	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode ) {
    base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );
    
		if( zDirection > 0 ) {
			if( zFirstFrame ) {
				Initialise();
			}

			if( zDone )
			{
			}
		}
    else {
			if( zFirstFrame ) {
			}

			if( zDone )
			{
				// Once the screen is fully hidden, running wipes stop and every grid entry is
				// destroyed, so the next visit builds a fresh leaderboard.
				m_ScreenWiper.StopAllWipes();

				for(int i = 0; i < gridItems.Count; i++)
				{
					DestroyImmediate(gridItems[i]);
				}
				gridItems.Clear();
			}
		}
  }

  private void SetLeaderboardButtonsState()
  {
    // Swaps the connect button for the connecting text while a login is in progress.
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

		// Builds the leaderboard once, on the first frame a login is seen; ShowLeaderboard then
		// hides the social buttons.
		if (!ShowingLeaderboard && rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
		{
			ShowLeaderboard();
		}
  }

	private void DoPlayAgain()
	{
		// Counts the attempt toward the daily limit, then passes the selected event count to the
		// gates minigame through cross data and goes there via the black screen.
		rcObjectMgr.playerSettings.PlayedZalneRenGateEvent();
		rcObjectMgr.playerSettings.togGearSlalomSelected = rcObjectMgr.playerSettings.togGearSlalomMaxEvents;
		gameController.AddCrossData("minigame_data", rcObjectMgr.playerSettings.togGearSlalomSelected);
		gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.MicroGame_Gates);
		rcObjectMgr.audioManager.StopMenuMusic();
		StartAutoTrans( Mode.Screen_Black );
	}

	private void GotoBuyCar()
	{
		// Closes the popup and sends the player through the black screen to the tier garage. Cross
		// data carries the car's type, its ID and a flag marking it as the challenge car, and asks
		// for the track to be unloaded.
		rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();

		gameController.AddCrossData("Do_Fastest_Lap", false);
		gameController.AddCrossData("Unload_Track", true);

		var tgCar = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.SlalomFinalPlayerCar);
		rcObjectMgr.gameController.AddCrossData( "TIER", tgCar.carType);
		rcObjectMgr.gameController.AddCrossData( "BUYCARFORCASH", rcObjectMgr.playerSettings.SlalomFinalPlayerCar);
		rcObjectMgr.gameController.AddCrossData( "ISZALNERENCAR", true);
		rcObjectMgr.gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_TierGarage);
		StartAutoTrans( Mode.Screen_Black );
	}
	
	private void ShowLeaderboard()
	{
		ShowingLeaderboard = true;
		m_selectedLeaderboard = rtmLeaderboardHelper.LeaderboardType.ZalneRenSlalom;
		// The helper coroutine fills gridItems and m_Grid, using the screen wiper and the entrance
		// timings.
		StartCoroutine(rtmLeaderboardHelper.CreateLeaderboard(this, m_selectedLeaderboard, false, gridItems, m_Grid, ScrollObjProxy, m_ScreenWiper, scrollView, m_ElementEnterTime, m_PerElementEnterDelay));
		FacebookButtons.SetActive(false);
	}

	private void SetDiffString(long currentTimeMS, long bestTimeMS, UILabel label)
	{
		if (label != null)
		{
			// A positive difference means slower than the best. With a best of 45000 ms and a run
			// of 43500 ms, the difference is -1500 ms, passed as -1.5 seconds, shown without a
			// plus sign and coloured green. A run equal to the best gets a plus sign and is also
			// green.
			var diffTimeMS = currentTimeMS - bestTimeMS;
			
			// A best of zero means none has been recorded, so the label is cleared.
			if (bestTimeMS == 0)
			{
				label.text = string.Empty;
			}
			else
			{
				string timeDiffString;
				timeDiffString = rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends,  diffTimeMS / 1000f, false);
				
				if (diffTimeMS >= 0)
				{
					timeDiffString = "+" + timeDiffString;
				}
				
				label.text = timeDiffString;
				
				if (diffTimeMS > 0)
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

  private void Initialise()
	{
		commonScreenUI.DisplayBars( true, false );
		commonScreenUI.SetPageTitle(Localization.Get("TITLE_ZALNEREN_FASTESTLAP_RESULTS"));
		commonScreenUI.SetBottomBar( CommonScreenUI.eBottomBarTypes.None );

		// Cross data is read and then cleared at once, so the values from the finished run are
		// consumed only here.
		m_gameSuccess = (bool)gameController.GetCrossData("Success");
		long timeMS = (long)gameController.GetCrossData("FinishTimeMS");
		gameController.ClearCrossData();

		//FB only checking friends leaderboard
		if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
		{
			ShowLeaderboard();
		}
		else
		{
			ShowingLeaderboard = false;
			FacebookButtons.SetActive(true);
		}

		// Only a successful run shows the time, the difference and the success message.
		SuccessMessage.gameObject.SetActive(m_gameSuccess);
		FailedMessage.gameObject.SetActive(!m_gameSuccess);

		FinishTimeTitle.gameObject.SetActive(m_gameSuccess);
		FinishTime.gameObject.SetActive(m_gameSuccess);
		FinishTimeDiff.gameObject.SetActive(m_gameSuccess);

		if (m_gameSuccess)
		{
			// Milliseconds are scaled to seconds for display. The difference is taken against the
			// best before it is updated below, so a new record shows as negative.
			FinishTime.text = rtmLeaderboardHelper.LeaderboardFriend.GetScoreString(rtmLeaderboardHelper.LeaderboardType.ZalneRenSlalom, timeMS * 0.001f, true);
			//Compare to bests and save
			SetDiffString(timeMS, rcObjectMgr.playerSettings.bestGatesTimeMS, FinishTimeDiff);

			//save own best score
			if (rcObjectMgr.playerSettings.bestGatesTimeMS == 0 || rcObjectMgr.playerSettings.bestGatesTimeMS > timeMS)
			{
				// Zero stands for no best yet, so the first success always sets it.
				rcObjectMgr.playerSettings.bestGatesTimeMS = timeMS;
			}

			//save FB score
			bool postFBScore = rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn && (rcObjectMgr.playerSettings.bestGatesTimeMS < rcObjectMgr.facebookManager.FacebookManager.Me.GetLevelHighScore("ZalneRenSlalomChallenge") || rcObjectMgr.facebookManager.FacebookManager.Me.GetLevelHighScore("ZalneRenSlalomChallenge") == 0);
			// Posts the stored best, not this run's time, when logged in and the best beats the
			// stored high score or no high score exists (zero).
			if (postFBScore)
			{
				rcObjectMgr.facebookManager.FacebookManager.PostLevelScore("ZalneRenSlalomChallenge", rcObjectMgr.playerSettings.bestGatesTimeMS);
			}
			
			//Log in Fuse
			Hashtable fuse_parameters = new Hashtable();    
			// The same event is logged on both paths, with success sent as 1.0 or 0.0 alongside
			// the finish time.
			fuse_parameters.Add("timeMS",timeMS);    
			fuse_parameters.Add("success",1.0f); 
			string fuaseEventName = "Slalom Challenge";										
			FuseSDK.RegisterEvent("ZalneRen","Mode", fuaseEventName, fuse_parameters);

			rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "SlalomChallengeSucceed", "ZalneRenSlalomChallenge", timeMS);
		}
		else
		{
			//Log in Fuse
			Hashtable fuse_parameters = new Hashtable();    
			fuse_parameters.Add("timeMS",timeMS);    
			fuse_parameters.Add("success",0.0f); 
			string fuaseEventName = "Slalom Challenge";										
			FuseSDK.RegisterEvent("ZalneRen","Mode", fuaseEventName, fuse_parameters);

			rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "SlalomChallengeFailed", "ZalneRenSlalomChallenge", timeMS);
		}

		// Play again is re-enabled on every entry.
		PlayAgainButton.isEnabled = true;
		PlayAgainButtonText.color = Color.white;

		// The reward popup appears only on a success while the reward flag is unset; the flag
		// itself is set only when the player presses OK in ReceiveReward.
		if (m_gameSuccess && !rcObjectMgr.playerSettings.hasGotZalneRenSlalomChallengeLapReward)
		{
			//Give reward
			rcRTMOKPopupData zData = new rcRTMOKPopupData("TITLE_BEAT_SLALOM_CHALLENGE",
				string.Format(Localization.Get("MESSAGE_BEAT_SLALOM_CHALLENGE"), rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward),
				Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);

			zData.m_OKButtonPressed = ReceiveReward;
		
			rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, zData, 0);			
		}

		// Saved here, before any reward is claimed.
		rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomChallenge = true;
		ProfileManager.Instance().Save();

		rcObjectMgr.audioManager.StartMenuMusic();
	}

	private void ReceiveReward()
	{
		// Closes the popup, marks the reward as taken and credits the set premium currency amount
		// immediately.
		rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();

		rcObjectMgr.playerSettings.hasGotZalneRenSlalomChallengeLapReward = true;
		ProfileManager.Instance().purseManager.EarnPremiumCurrencyImmediate(rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward, true);
	}
}
