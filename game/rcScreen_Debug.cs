/*
 * Drives a debug menu screen that changes game, profile and rendering settings from button clicks.
 * After AwakeManual wires the numbered race buttons, UpdateManual runs each frame. While a popup
 * is open it only handles dismissing it. Otherwise it refreshes the labels that track live state
 * and then handles at most one clicked button per frame through an if/else chain. The
 * tutorialTurnedOff and tutorialReset flags are set by those clicks and later decide where the
 * Back button leads. While the screen is not fully active, the frame is spent running the
 * automatic transition instead.
 */
using UnityEngine;

public class rcScreen_Debug : rcModeBase
{
	public UIButton[] RaceButtons;
	public UILabel ToggleHUDLabel;
	public UILabel ToggleFastRaceLabel;
	public UILabel DriverUpgradeLabel;
	public UILabel MechanicUpgradeLabel;
	public UILabel SponsorUpgradeLabel;
	public UILabel UnlockChampLabel;
	public UILabel CubeCarsLabel;
	public UILabel ELQCarsLabel;
	public UILabel SponsorCycleLabel;
	public UILabel CornerOvertakeControlsLabel;
 
	/// <summary>
	/// Once set, neither flag is cleared anywhere in this class, so it stays set for the life of
	/// this instance.
	/// </summary>
	private bool tutorialTurnedOff = false;
	private bool tutorialReset = false;

	/// <summary>
	/// Starts at -1, but the forced-sponsor settings stay untouched until the first cycle click
	/// moves this to 0.
	/// </summary>
	private int debugSponsorCycle = -1; // -2 = Off, -1 = Remove, >= 0 = SponsorTypes Names

	public rcScreen_Debug()
	{
	}
 
	protected override rcModeBase.Mode GetMode()
	{
		return rcModeBase.Mode.Screen_Debug;
	}
 
	protected override string GetLayerName()
	{ 
		return "Layer_Screen_Debug";  
	}
 
	/// <summary>
	/// Must run before any race button can be clicked, because it creates the click delegates.
	/// </summary>
	public override void AwakeManual()
	{
		base.AwakeManual();

		// button event setup
		for( int i = 0 ; i < RaceButtons.Length ; ++i )
		{
			RaceButtons[i].onClick.Add( new EventDelegate( this, "changeToRace" + (i+1).ToString() ));
		}

		hasBackButton = true;
	}

	void changeToRace1() { changeToRace(1); }
	void changeToRace2() { changeToRace(2); }
	void changeToRace3() { changeToRace(3); }
	void changeToRace4() { changeToRace(4); }
	void changeToRace5() { changeToRace(5); }
	void changeToRace6() { changeToRace(6); }
	void changeToRace7() { changeToRace(7); }
	void changeToRace8() { changeToRace(8); }
	void changeToRace9() { changeToRace(9); }
	void changeToRace10(){ changeToRace(10);}

	/// <summary>
	/// The race number is one-based and goes straight to the active championship with no range
	/// check here.
	/// </summary>
	void changeToRace( int raceNum )
	{
		rtmGameData.Instance.ActiveChampionship.Debug_SetRaceNumber( raceNum );
	}

	public override void UpdateManual( float zRealDT, float zDT ) // Handle user stuff - use zDT for animation!
	{
		base.UpdateManual( zRealDT, zDT );

		DoCommonButtons();

		// Click handling happens only when fully active. Otherwise the else branch advances the
		// transition using real, unscaled time.
		if( FullyActive )
		{
			// Processing stuff when popup is fully active.
			if (commonScreenUI.PopupWindowActive == true)
			{
				// A popup that is still animating open ignores clicks, so nothing is dismissed
				// mid-animation.
				if(commonScreenUI.PopupWindowFullyActive == true) //but when actually open
				{
					//Ok
					if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Confirm) && !(commonScreenUI.PopupWindowControl is rcRTMDoubleChoicePopup))
					{
						commonScreenUI.DismissPopupWindow();
					}
					//Cancel
					//Hiding back during the ad is bad
					else if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Deny) && !(commonScreenUI.PopupWindowControl is rcRTMDoubleChoicePopup)
					         && !rcObjectMgr.fuseManager.WaitingToShowAd)
					{
						// The back event is fired before the popup is dismissed.
						rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_BACK"); //Cancel out of race start
						commonScreenUI.DismissPopupWindow();
					}
					//TutorialOK
					else if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
					{
						commonScreenUI.DismissPopupWindow();
					}
					//RosterHire
					else if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HirePersonCash))
					{	
						commonScreenUI.DismissPopupWindow();
					}
					//RosterHire
					else if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HirePersonPremium))
					{
						commonScreenUI.DismissPopupWindow();
					}
					//Custom Close event
					else if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single))
					{
						commonScreenUI.DismissPopupWindow();
					}
				}
			}
			else
			{
				// Upgrade, unlock and control labels are rebuilt every frame because other buttons
				// change the data they show. The HUD and fast-race labels are refreshed only by
				// their own clicks.
				updateUpgradeLabels();
				updateUnlockLabel();
				updateCornerOvertakeControlsLabels();

				if( commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Back) )
				{
					// tutorialTurnedOff is checked first, so if both flags are set, Back goes to
					// the home garage.
					if (tutorialTurnedOff == true)
					{
						StartAutoTrans(rcModeBase.Mode.Screen_HomeGarage, false, 0.5f, false);
					}
					else if (tutorialReset == true)
					{
						StartAutoTrans( rcTutorialController.Instance().CurrentMode, true, 0.5f, false ); 
					}
					else
					{
						rcObjectMgr.eventMgr.Fire( "ID_EVENT_MENU_BACK" );
						BackButton();
					}
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_MicroGames ) )
				{
					StartAutoTrans( rcModeBase.Mode.Screen_Debug_MicroGames, true, 0.5f, false );
					// The microgame part is loaded additively only if no microgame mode is loaded
					// yet, so repeat visits don't load it twice.
					if ( !gameController.IsModeTypeLoaded(rcModeBase.ModeType.Microgame) )  	
						StartCoroutine( gameController.AdditivelyLoadNewGamePart( rcModeBase.Mode.MicroGame_PileUpAvoid ));
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_NextChamps ) )
				{
					// Debug unlock next champs
					for( int i = 2; i <= 4; i++ )
					{
						if( !rcObjectMgr.playerSettings.IsChampionshipUnlocked( i ) )
						{
							rtmChampionship championshipToUnlock = rtmGameData.Instance.championships.GetChampionship( i - 1, true );

							for( int c = 0 ; c < championshipToUnlock.ChampsUnlocked.Count ; ++c )
							{
								if( rcObjectMgr.playerSettings.UnlockChampionship( championshipToUnlock.ChampsUnlocked[c] ))
								{
								}
							}

							// These calls need an rcScreen_GoRace in the scene, because the
							// FindObjectOfType result is used directly.
							if( championshipToUnlock.ChampionshipID == 2 )
							{
                                GameObject.FindObjectOfType<rcScreen_GoRace>().DEBUG_CompleteAllAnimations();
							}

							if( championshipToUnlock.ChampionshipID == 3 )
							{
								// Championship ID 3 unlocks every index from 0 up to
								// NUM_CHAMPIONSHIPS minus 1 as well.
								for( int e = 0 ; e < rtmChampionships.NUM_CHAMPIONSHIPS ; ++e )
								{
									rcObjectMgr.playerSettings.UnlockChampionship(e);
								}

                                GameObject.FindObjectOfType<rcScreen_GoRace>().DEBUG_CompleteAllAnimations();
							}
					
							break;
						}
					}

					// Runs on every click, even when no tier was left to unlock. The Contains
					// check stops duplicate entries of 1, and the save that follows persists all
					// the changes.
					if( !rcObjectMgr.playerSettings.ChampionshipsWon.Contains(1) )
						rcObjectMgr.playerSettings.ChampionshipsWon.Add(1);

					rcObjectMgr.playerSettings.DoFullRaceSaveData();
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestYesNo))
				{
					TestRunPopup(BaseUI.ePopupWindowType.YesNo, new rcRTMYesNoPopupData("TEST TITLE", "TEST MESSAGE", "YES", "NO", rcRTMStaffTextureManager.StaffMember.Mechanic, 0));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestOk))
				{
					TestRunPopup(BaseUI.ePopupWindowType.OK, new rcRTMOKPopupData("TEST TITLE", "TEST MESSAGE", "OK", rcRTMStaffTextureManager.StaffMember.Mechanic, 0));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestTutorial))
				{
					TestRunPopup(BaseUI.ePopupWindowType.Tutorial, new rcRTMTutorialPopupData(string.Empty, "TEST MESSAGE", "OK", true, rcRTMStaffTextureManager.StaffMember.Mechanic, 1, null, null, true, true));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestSelectStaff))
				{
					TestRunPopup(BaseUI.ePopupWindowType.SelectStaff, new rcRTMSelectStaffPopupData("TEST TITLE", rcRTMStaffTextureManager.StaffMember.Driver, 0, 2, 5, 1000, 5f, string.Empty, false));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestSingleRating))
				{
					TestRunPopup(BaseUI.ePopupWindowType.SingleRating, new rcRTMSingleRatingPopupData("TEST TITLE", null, "OK"));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestDoubleChoiceRating))
				{
					TestRunPopup(BaseUI.ePopupWindowType.DoubleChoiceRating, new rcRTMDoubleChoicePopupData("TEST TITLE", null));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.PopupTestTeamMember))
				{
					TestRunPopup(BaseUI.ePopupWindowType.Buy, new rcRTMBuyPopupData(10, 50, rcRTMEventHub.PurchaseType.service, "TEST_SERVICE", "BUY", "Are you sure?", string.Empty, string.Empty, rcRTMStaffTextureManager.StaffMember.Mechanic));
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCreditsSoft))
				{
					// The two boolean arguments are passed unchanged for both currencies.
					ProfileManager.Instance().purseManager.EarnSoftCurrency(1000000, true, true);
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.BuyCreditsPremium))
				{
					ProfileManager.Instance().purseManager.EarnPremiumCurrency(50,true, true);
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Upgrades_Show1))
				{
					rtmGameData.Instance.ResetDB();
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_SpendStamina))
				{
					// The stamina bar is snapped after each change so it shows the new repair
					// state at once instead of animating toward it.
					rtmGameData.Instance.user.currentCar.ReduceRepairState(0.2f);
					rcRTMStaminaBar.SnapToTarget();
				}	
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_Buy5Stamina))
				{
					rtmGameData.Instance.user.currentCar.IncRepairState(0.05f);
					rcRTMStaminaBar.SnapToTarget();
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.TurnOffTutorial))
				{
					// Leaves the profile as if the tutorial were finished: tier 1 unlocked, a
					// garage holding only car 1, that car selected and the sponsor set. Setting
					// tutorialTurnedOff makes the next Back go to the home garage.
					rcObjectMgr.playerSettings.UnlockChampionship(1);
					rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Complete);

					rcObjectMgr.playerSettings.userGarage.Clear();
					rcObjectMgr.playerSettings.userGarage.Add(1);

					// The paint-job lists are appended to, not cleared, unlike userGarage just
					// above.
					rcObjectMgr.playerSettings.userGaragePaintJobs.Add(0);
					rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.Add(new System.Collections.Generic.List<int>());
					
					rcObjectMgr.playerSettings.userSelectedCarID = 1;
					rtmGameData.Instance.user.SetCurrentCar_NEW(rtmGameData.Instance.cars.GetCarWithID(1), 1);
					
					rcObjectMgr.playerSettings.sponsorID = 14;
					rtmGameData.Instance.user.userTeam.UpdateSponsor();

					tutorialTurnedOff = true;
					rcObjectMgr.playerSettings.DoFullRaceSaveData();
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_ResetProfile))
				{
					// Tutorial and profile are reset first, then the garage is rebuilt with car 0
					// only. The tutorial is forced to Start before Initialise, and the screen
					// moves at once to whatever mode the tutorial now reports.
					rcTutorialController.Instance().Reset();
					ProfileManager.Instance().DebugMenu_Reset_Profile();
					tutorialReset = true;

					rcObjectMgr.playerSettings.userGarage.Clear();
					rcObjectMgr.playerSettings.userGarage.Add(0);

					rcObjectMgr.playerSettings.userGaragePaintJobs.Add(0);
					rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.Add(new System.Collections.Generic.List<int>());
					
					rcObjectMgr.playerSettings.userSelectedCarID = 0;
					rtmGameData.Instance.user.SetCurrentCar_NEW(rtmGameData.Instance.cars.GetCarWithID(0), 0);

					rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Start);
					rcTutorialController.Instance().Initialise();

					//Stop Achievement being given
					rcObjectMgr.gameServicesManager.GameServices.ResetAchievements();

					StartAutoTrans( rcTutorialController.Instance().CurrentMode, true, 0.5f, false );

					gameController.AddCrossData("HasResetProfile", true);
				}	
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.ToggleHUDDisplay))
				{
					// The HUD flag is saved right away, unlike the fast-race mode below, which is
					// only stored in playerSettings.
					rcObjectMgr.playerSettings.displayHUD = !rcObjectMgr.playerSettings.displayHUD;
					ProfileManager.Instance().Save(false);
					updateToggleHUDLabel();
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_FastRace))
				{
					// Cycles the integer values 0, 1, 2 and back to 0. Example: 2 becomes 3, which
					// wraps to 0.
					int curQuick = (int)rcObjectMgr.playerSettings.dbgQuickRace;
					curQuick ++;
					if( curQuick >= 3 )
						curQuick = 0;

					rcObjectMgr.playerSettings.dbgQuickRace = (PlayerSettings.QuickRace)curQuick;
					updateToggleFastRace();
				}	
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_Driver))
				{
					rtmDriver driver = rtmGameData.Instance.user.userTeam.Driver;
					
					//Max the XP 
					int curXp = driver.GetActiveXP();
					int nextLevelXp = driver.GetBaseXPForLevel(driver.GetActiveLevel() + 1);
					
					int xpToAdd = nextLevelXp - curXp;
					driver.IncrementActiveXP(xpToAdd);
				}	
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_Mechanic))
				{
					
					rtmMechanic mechanic = rtmGameData.Instance.user.userTeam.Mechanic;
					
					//Max the XP 
					int curXp = mechanic.GetActiveXP();
					int nextLevelXp = mechanic.GetBaseXPForLevel(mechanic.GetActiveLevel() + 1);
					
					int xpToAdd = nextLevelXp - curXp;
					mechanic.IncrementActiveXP(xpToAdd);
				}	
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_Sponsor))
				{
					
					rtmSponsor sponsor = rtmGameData.Instance.user.userTeam.Sponsor;
					
					//Max the XP 
					int curXp = sponsor.GetActiveXP();
					int nextLevelXp = sponsor.GetBaseXPForLevel(sponsor.GetActiveLevel() + 1);
					
					int xpToAdd = nextLevelXp - curXp;
					sponsor.IncrementActiveXP(xpToAdd);
				}	
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Exception_Test))
				{
					// Reading index 2 of a one-element array throws IndexOutOfRangeException on
					// every click.
					int[] zero = new int[1];
					int one = zero[2];
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_ScheduleNotification))
				{
					rcObjectMgr.notificationsManager.ForceScheduleNotification();
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.CubeCars ) )
				{
					rcQualityController.DEBUG_MENU_ToggleCubeCars();
				}
				else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Debug_ELQCars))
				{
					rcVehicleFactory.TEST_ELQ_CARS = !rcVehicleFactory.TEST_ELQ_CARS;
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_CycleSponsors ) )
				{
					// Order: -1 (no decals), then each alias from 0 to Length minus 1, then Off
					// (-2), then back to -1. Example with 3 aliases: 0, 1, 2, then 3 equals Length
					// and turns Off, the next click gives -1 (no decals), and the next gives alias
					// 0.
					debugSponsorCycle ++;
					if( debugSponsorCycle == rcRTMStaffTexture.SponsorTextureAliases.Length )
					{
						PrivoLor.DebugSettings.forceUseSponsor = false;
						debugSponsorCycle = -2;
						SponsorCycleLabel.text = "Sponsor Cycle OFF";
					}
					else if( debugSponsorCycle == -1 )
					{
						PrivoLor.DebugSettings.forceUseSponsor = true;
						PrivoLor.DebugSettings.debugForcedSponsorName = "decal_off";
						SponsorCycleLabel.text = "No Sponsor Decals";
					}
					else
					{
						PrivoLor.DebugSettings.forceUseSponsor = true;
						PrivoLor.DebugSettings.debugForcedSponsorName = rcRTMStaffTexture.SponsorTextureAliases[debugSponsorCycle];
						SponsorCycleLabel.text = "Sponsor: " + PrivoLor.DebugSettings.debugForcedSponsorName;
					}
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Dbg_TestCornerOvertakeControls ))
				{
					// Cycles Default, then Wheel, then Arc, then Default. Entering Wheel keeps the
					// current left/right flag. If it is on the left, the next click switches to
					// the right before Arc. Nothing here sets it back to the left, so after the
					// first pass Wheel always shows on the right.
					if( PrivoLor.DebugSettings.debugTestSteeringArcControl )
					{
						PrivoLor.DebugSettings.debugTestSteeringWheelControl = false;
						PrivoLor.DebugSettings.debugTestSteeringArcControl = false;
					}
					else if( PrivoLor.DebugSettings.debugTestSteeringWheelControl )
					{
						if( PrivoLor.DebugSettings.debugTestSteeringWheelOnLeft )
						{
							PrivoLor.DebugSettings.debugTestSteeringWheelOnLeft = false;
						}
						else
						{
							PrivoLor.DebugSettings.debugTestSteeringWheelControl = false;
							PrivoLor.DebugSettings.debugTestSteeringArcControl = true;
						}
					}
					else
					{
						PrivoLor.DebugSettings.debugTestSteeringWheelControl = true;
						PrivoLor.DebugSettings.debugTestSteeringArcControl = false;
					}
					
				}
			}
		}
		else 
		{
			RunAutoTrans( zRealDT);
		}
	}

	/// <summary>
	/// Mirrors the precedence of the cycle above: Arc is checked before Wheel, so the label matches
	/// the state that click handling reads.
	/// </summary>
	private void updateCornerOvertakeControlsLabels()
	{
		string labelText = "Use Default Controls";

		if( PrivoLor.DebugSettings.debugTestSteeringArcControl )
		{
			labelText = "Use Arc Controls";
		}
		else if( PrivoLor.DebugSettings.debugTestSteeringWheelControl )
		{
			if( PrivoLor.DebugSettings.debugTestSteeringWheelOnLeft )
			{
				labelText = "Use Wheel Controls (Left)";
			}
			else
			{
				labelText = "Use Wheel Controls (Right)";
			}
		}

		CornerOvertakeControlsLabel.text = labelText;

	}

	private void updateUpgradeLabels()
	{
		// Each label shows the level one above the current active level, which is the level the
		// matching XP button aims for.
		DriverUpgradeLabel.text = "Upgrade Driver to " + (rtmGameData.Instance.user.userTeam.Driver.GetActiveLevel() + 1);
		MechanicUpgradeLabel.text = "Upgrade Mechanic to " + (rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevel() + 1);
		SponsorUpgradeLabel.text = "Upgrade Sponsor to " + (rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevel() + 1);
	}

	void TestRunPopup(BaseUI.ePopupWindowType type, rcRTMPopupDataBase data)
	{
		// Every test popup is shown with invert set. The data object is changed in place before it
		// is passed on.
		data.invert = true;
		commonScreenUI.ActivatePopupWindow(type, data, 0 );
	}
	
	void updateToggleHUDLabel()
	{
		// The text names the action a click would take, so "Off" shows while the HUD is displayed.
		ToggleHUDLabel.text = "Turn HUD " + (rcObjectMgr.playerSettings.displayHUD ? "Off" : "On");
	}

	void updateToggleFastRace()
	{
		// A value outside the three listed cases leaves the label text as it was.
		switch( rcObjectMgr.playerSettings.dbgQuickRace )
		{
		case PlayerSettings.QuickRace.QUICK_RACE_OFF:
			ToggleFastRaceLabel.text = "Fast Race Off";
			break;
		case PlayerSettings.QuickRace.QUICK_RACE_ON:
			ToggleFastRaceLabel.text = "Fast Race On";
			break;
		case PlayerSettings.QuickRace.QUICK_RACE_WIN:
			ToggleFastRaceLabel.text = "Fast Race Win";
			break;
		}
	}

	void updateUnlockLabel()
	{
		// Uses the same tier 2 to 4 scan as the unlock button, so the label names the tier the
		// next click will unlock.
		for( int i = 2; i <= 4; i++ )
		{
			if( !rcObjectMgr.playerSettings.IsChampionshipUnlocked( i ) )
			{
				UnlockChampLabel.text = "Unlock tier " + i;
				return;
			}
		}

		UnlockChampLabel.text = "All tiers unlocked";
	}

	void updateCubeCarsLabel()
	{
		// Like the HUD label, the text names the action rather than the current state.
		CubeCarsLabel.text = "Turn " + (rcQualityController.UseCubeVehicles ? "Off " : "On ") + "Cube Cars";
	}

	void UpdateELQCarsLabel()
	{
		ELQCarsLabel.text = "Use ELQ Cars: " + (rcVehicleFactory.TEST_ELQ_CARS ? "OFF" : "ON");
	}

	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone,
	                                rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode) // Set up the initial state!
	{
		base.Transition(zDirection,zProgress,zFirstFrame,zDone,zToMode,zFromMode);
		
		// A positive direction means transitioning in. Only the first frame of that sets the
		// bottom bar and page title.
		if(zDirection>0) // IN
		{
			if( zFirstFrame )
			{
				commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);
				commonScreenUI.SetPageTitle( "DEBUG");
			}
			
			if(zDone)
			{
				// called once on the first frame after transition done
			}
		}
		else
		{
			if( zFirstFrame )
			{
				// called once on the first frame
			}
			
			if(zDone)
			{
				// called once on the first frame after transition done
			}
		}
	}
}
