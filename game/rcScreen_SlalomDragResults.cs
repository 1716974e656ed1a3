/*
 * Shows the result of one slalom drag event and leads to the next step. On entering, it reads a
 * success flag from the game controller's cross data and marks each opponent row as beaten, failed
 * or still to come. After the last event it may unlock the slalom challenge, and it logs analytics
 * and saves the profile. While fully active it polls the clicked buttons: quit queues the home
 * garage with the track unloaded, and play again queues the gates micro game. Both exits pass
 * through the black screen, and until the screen is fully active the update only advances that
 * transition.
 */
using UnityEngine;
using System.Collections;

public class rcScreen_SlalomDragResults : rcModeBase
{
	protected override Mode GetMode() { return Mode.Screen_SlalomDragResults; }
	protected override string GetLayerName() { return "Layer_Screen_SlalomDragResults"; }
	
	public UILabel PlayAgainButtonText;
	
	public UILabel[]	carNames;
	public UISprite[]	carNameTicks;
	
	public string 		successSpriteName;
	public string		failSpriteName;
	public string		futureSpriteName;
	
	public UILabel		subTitleLabel;
	
	Color				successColor;
	Color				failColor;
	Color				futureColor;
	
	float				m_ElementEnterTime = 0.26f;
	float				m_PerElementEnterDelay = 0.133f;
	
	public GameObject	buttonsCompleted;
	public GameObject	buttonsNext;
	
	public UILabel 		unlockMessage;
	
	/// <summary>
	/// Set in Initialise and read later by DoPlayAgain, so the button acts on the result that was
	/// just shown.
	/// </summary>
	bool				m_gameSuccess;
	
	public override void AwakeManual()
	{
		base.AwakeManual();
	}
	
	public override void StartManual()
	{
		base.StartManual();
		hasBackButton = false;
	}
	
	public override void UpdateManual( float zRealDT, float zDT )
	{
		base.UpdateManual(zRealDT, zDT);
		
		if (FullyActive)
		{
			// Both buttons are ignored while the leaderboard grid is moving, so no exit starts
			// mid-animation.
			if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MiniGame_Quit) && !rtmLeaderboardHelper.gridMoving)
			{
				// These cross data entries tell the black screen which mode to open next and that
				// the track must be unloaded.
				gameController.AddCrossData( "Screen_After_Black", rcModeBase.Mode.Screen_HomeGarage);
				
				
				gameController.AddCrossData("Unload_Track", true);
				
				StartAutoTrans(Mode.Screen_Black, true, 0.5f, false);
 			}
			else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.MiniGame_PlayAgain) && !rtmLeaderboardHelper.gridMoving)
			{
 				DoPlayAgain();
			}
		}
		else
		{
			RunAutoTrans( zRealDT );
		}
	}
	
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				// Runs on the first frame of each incoming transition, so the rows and labels
				// always show the latest result.
				Initialise();
			}
			
			if (zDone)
			{
				
			}
		}
		else
		{
			if (zFirstFrame)
			{
				
			}
			
			if (zDone)
			{
				
				
			}
		}
	}
	
	/// <summary>
	/// On success the selected event index moves forward, so "play again" starts the next event; on
	/// failure the same event is repeated. For example, after winning index 1, index 2 is passed as
	/// "minigame_data". Menu music is stopped here because Initialise starts it.
	/// </summary>
	private void DoPlayAgain()
	{
		if (m_gameSuccess)
		{
			rcObjectMgr.playerSettings.togGearSlalomSelected++;
		}
		rcObjectMgr.gameController.AddCrossData("minigame_data", rcObjectMgr.playerSettings.togGearSlalomSelected);
		rcObjectMgr.gameController.AddCrossData("Screen_After_Black", Mode.MicroGame_Gates);
		rcObjectMgr.audioManager.StopMenuMusic();
		StartAutoTrans(Mode.Screen_Black, true, 0.5f, false);
	}
	
	private void Initialise()
	{
		successColor = rcObjectMgr.colourPicker.m_RTMBlue;
		
		futureColor = rcObjectMgr.colourPicker.m_RTMBlue;
		futureColor.a = 0.6f;
		
		failColor = UnityEngine.Color.red;
		
		// "Success" must be stored as a bool by the previous mode, or the cast throws. It has to
		// be read before ClearCrossData, which empties all entries.
		m_gameSuccess = (bool)gameController.GetCrossData("Success");
		gameController.ClearCrossData();
		
		commonScreenUI.DisplayBars(true, false);
		commonScreenUI.SetPageTitle(Localization.Get("TITLE_ZALNEREN_SLALOM_DRAG_RESULTS"));
		commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);
		unlockMessage.gameObject.SetActive(false);
		buttonsCompleted.SetActive(false);
		buttonsNext.SetActive(true);
		
		// get the player car for the subtitle
		int id = rcObjectMgr.playerSettings.SlalomQualifyingPlayerCar;
		rtmCar c = rtmGameData.Instance.cars.GetCarWithID(id);
		
		subTitleLabel.text = string.Format(Localization.Get("SLALOM_DRAG_VS"), c.localisedCarName);
		
		if (m_gameSuccess)
		{
			// This is true only for the final event, for example index 4 when the maximum is 5.
			// The popup shows once because the unlock flag is set straight away. The completed
			// buttons then replace the next buttons.
			if (rcObjectMgr.playerSettings.togGearSlalomSelected == rcObjectMgr.playerSettings.togGearSlalomMaxEvents-1)
			{
				if (!rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked)
				{
					unlockMessage.gameObject.SetActive(true);
					unlockMessage.text = string.Format(Localization.Get("SLALOM_DRAG_FINISHED_MESSAGE"), Localization.Get("SLALOM_CHALLENGE_TITLE"));
					rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked = true;
					
					rcRTMOKPopupData data = new rcRTMOKPopupData("SLALOM_DRAG_TITLE", unlockMessage.text, Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Driver, 0);
					data.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
					data.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed(rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow);
					rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, data, 0);
				}
				buttonsCompleted.SetActive(true);
				buttonsNext.SetActive(false);
			}
			else
			{
				// The play-again button is reused and relabelled as Next for the following event.
				PlayAgainButtonText.text = Localization.Get("BUTTON_NEXT");
			}
			
			Hashtable analyticsExtra = new Hashtable();
			analyticsExtra.Add("timeMS", 0.0f);
			analyticsExtra.Add("success", 1.0f);
			
			// The event number is reported 1-based, so index 0 is logged as "Slalom Drag 1".
			FuseSDK.RegisterEvent("ZalneRen", "Mode", "Slalom Drag " + (rcObjectMgr.playerSettings.togGearSlalomSelected + 1), analyticsExtra);
			
			rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "SlalomDragSucceed", "ZalneRenSlalomDrag" + (rcObjectMgr.playerSettings.togGearSlalomSelected + 1), 0);
		}
		else
		{
			PlayAgainButtonText.text = Localization.Get("BUTTON_ZALNEREN_RETRY");
			
			Hashtable analyticsExtra = new Hashtable();
			analyticsExtra.Add("timeMS", 0.0f);
			analyticsExtra.Add("success", 0.0f);
			
			FuseSDK.RegisterEvent("ZalneRen", "Mode", "Slalom Drag " + (rcObjectMgr.playerSettings.togGearSlalomSelected + 1), analyticsExtra);
			
			rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "SlalomDragFailed", "ZalneRenSlalomDrag" + (rcObjectMgr.playerSettings.togGearSlalomSelected + 1), 0);
		}
		
		// Get all car names
		for (int i = 0; i < carNames.Length; ++i)
		{
			UILabel name = carNames[i];
			UISprite tick = carNameTicks[i];
			
			int opID = rcObjectMgr.playerSettings.SlalomQualifyingOpponentCars[i];
			rtmCar toc = rtmGameData.Instance.cars.GetCarWithID(opID);
			
			name.text = toc.localisedCarName;
			
			
			
			// If they're below previously completed events show them as completed
			if (i < rcObjectMgr.playerSettings.togGearSlalomSelected || (i == rcObjectMgr.playerSettings.togGearSlalomSelected && m_gameSuccess))
			{
				name.color = successColor;
				tick.spriteName = successSpriteName;
				tick.color = successColor;
			}
			// if it's the event i've just done and i failed show it red
			else if (i == rcObjectMgr.playerSettings.togGearSlalomSelected && !m_gameSuccess)
			{
				name.color = failColor;
				tick.spriteName = failSpriteName;
				tick.color = failColor;
			}
			// Else dim them
			else if (i > rcObjectMgr.playerSettings.togGearSlalomSelected)
			{
				name.color = futureColor;
				tick.spriteName = futureSpriteName;
				tick.color = futureColor;
			}
		}
		
		rcObjectMgr.playerSettings.hasPlayedZalneRenSlalomDragRace = true;
		
		// Saves the unlock and "played" flags. The index increment happens later in DoPlayAgain,
		// so this save does not include it.
		ProfileManager.Instance().Save(false);
		
		rcObjectMgr.audioManager.StartMenuMusic();
		
	}
};
