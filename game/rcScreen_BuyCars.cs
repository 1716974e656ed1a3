/*
 * Runs the buy-cars screen, which hosts the championship carousel and sends the player on to the
 * tier garage for the chosen championship. On entry the transition turns on the 3D camera,
 * activates the carousel, handles the first-visit welcome and restores the last selection. On exit
 * it deactivates the carousel and hides its objects. While the screen is fully active,
 * UpdateManual gates carousel input on popups and the buy-currency panel, and a selected button
 * starts goToTierGarage. That method passes its choices to the next screen through controller
 * cross data, then fades through the black screen.
 */
using System;

using UnityEngine;

public class rcScreen_BuyCars : rcModeBase
{
	public rcBuyCars_ChampionshipBtnManager_V2 championshipBtnManager;
	public Camera m_3DNGUICamera;
	public bool firstWelcomePromptActive = false;
	/// <summary>
	/// Carousel index saved on every fully active frame; -1 means none has been saved yet.
	/// GetNewSelectionValue uses it to restore the last selection.
	/// </summary>
	public int previousSelection = -1;

	private bool m_isExiting = false;
	private bool m_carouselAllowInput = false;

	protected override Mode GetMode()
	{
		return Mode.Screen_BuyCars;
	}
	protected override string GetLayerName()
	{
		return "Layer_Screen_BuyCars";
	}

	public override void AwakeManual()
	{
		base.AwakeManual();

		// The carousel is set up once here and left deactivated until the screen transitions in.
		championshipBtnManager.Activate( false, 0 );
		championshipBtnManager.Initialise( gameController, m_3DNGUICamera );
		championshipBtnManager.Deactivate( true );

		m_3DNGUICamera.gameObject.SetActive( false );
	}

	private void goToTierGarage( rtmChampionships.Championship zChamp, bool doPreview, bool zManufacOffer )
	{
		// Champ11 is sent to the tier garage as tier 100 rather than its enum value; every other
		// championship sends its enum value.
		if( zChamp == rtmChampionships.Championship.Champ11_OvalStockTrucks )
		{
			gameController.AddCrossData( "TIER", 100 );
		}
		else
		{
			gameController.AddCrossData( "TIER", (int)zChamp );
		}

		if( doPreview )
		{
			gameController.AddCrossData( "ISPREVIEW", true );
		}

		if( zChamp == rtmChampionships.Championship.Champ10_ZalneRenCompactRace )
		{
			gameController.AddCrossData( "ISZALNERENCAR", true ); // for tier garage to do the right thing
		}

		// if buy cars flow successfully completes
		if( zChamp == rtmChampionships.Championship.Champ10_ZalneRenCompactRace || zManufacOffer )
		{
			gameController.AddCrossData( "BUNDLE", true );

			if( zManufacOffer )
			{
				rcIManufacBundleInfo bundleInfo = rcManufacBundleDisplay.GetManufacBundleInfo( (rcManufacBundleDisplay.DisplayInfoManufacturer)rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID );

				if( bundleInfo.ShouldShowBundle() )
				{
					gameController.AddCrossData( "SHOW_BUNDLE", true );
				}
			}
			else if( !rtmChampionships.IsCarFromChampOwned( zChamp, true ) ) // check whether that car is actually owned by the player
			{
				gameController.AddCrossData( "SHOW_BUNDLE", true );
			}
		}

		gameController.AddCrossData( "FROM_BUYCARS", true );	// for tier garage race car button

		// Setting m_isExiting stops UpdateManual from running the common buttons while the fade to
		// black plays.
		m_isExiting = true;
		gameController.AddCrossData( "Screen_After_Black", Mode.Screen_TierGarage );
		gameController.AddCrossData( "Garbage_Collect", true );

		StartAutoTrans( Mode.Screen_Black, true, 0.5f, false );
	}

	public override void UpdateManual( float zRealDT, float zDT )
	{
		base.UpdateManual( zRealDT, zDT );

		if( FullyActive )
		{
			rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(true);
			previousSelection = championshipBtnManager.m_Carousel.m_activeItemIndex;

			// While a popup is open the carousel ignores input. Dismissing the first-visit welcome
			// also tells the event hub and clears the flag.
			if( commonScreenUI.PopupWindowActive )
			{
				if( commonScreenUI.OnClicks.Contains( rcRTMButton.eButton.PopupWindow_Single ) )
				{
					rcObjectMgr.eventMgr.Fire( "ID_EVENT_MENU_SELECT" );

					if( firstWelcomePromptActive )
					{
						commonScreenUI.DismissPopupWindow();

						rcObjectMgr.eventHub.EnteredBuyCars(false);
						firstWelcomePromptActive = false;
					}
					else
					{
						commonScreenUI.DismissPopupWindow();
					}
				}


				// Disable input
				SetCarouselAllowInput( false );
			}
			else
			{
				if(commonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen)
					SetCarouselAllowInput( false );
				else
					SetCarouselAllowInput( true );

				championshipBtnManager.UpdateManual( zRealDT, zDT );

				if( championshipBtnManager.IsItemSelected )
				{
					// The selection flag is cleared after the jump so the same pick is not handled
					// again on the next frame.
					if( ((rcBuyCars_ChampionshipButton_V2)championshipBtnManager.SelectedButton) != null )
					{
						rtmChampionships.Championship champType  = ((rcBuyCars_ChampionshipButton_V2)championshipBtnManager.SelectedButton).m_ChampType;

						goToTierGarage( champType, false, championshipBtnManager.IsSelectedButtonManufacOffer() );

						championshipBtnManager.IsItemSelected = false;
					}
				}
				else if( !m_isExiting )
				{
					DoCommonButtons();
				}
			}

		}
		else
		{
			RunAutoTrans( zRealDT );
		}
	}

	private void SetCarouselAllowInput( bool allowInput )
	{
		// Calls are forwarded to the manager only when the value changes, so the per-frame calls
		// do nothing otherwise.
		if( m_carouselAllowInput != allowInput )
		{
			m_carouselAllowInput = allowInput;
			championshipBtnManager.SetCarouselAllowInput( m_carouselAllowInput );
		}
	}

	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode )
	{
		base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );

		if( zDirection > 0 )
		{
			if( zFirstFrame )
			{
				rcObjectMgr.gameController.CommonScreenUI.mainButtonGrid.AllowButtonInput(false);
				m_3DNGUICamera.gameObject.SetActive( true );

				// Clearing the cached flag first forces the next call to forward true to the
				// manager, whatever value the manager was left with.
				m_carouselAllowInput = false;
				SetCarouselAllowInput( true );

				modeGameObjectsContainer.gameObject.SetActive( true );

				championshipBtnManager.Activate( true, 0 );

				if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.BuyCar))
				{
					rcTutorialController.Instance().CompleteCurrentTutorial();
				}

				if( !rcObjectMgr.playerSettings.BeenToBuyCars ) // first time here
				{
					rcObjectMgr.eventHub.EnteredBuyCars(true);

					firstWelcomePromptActive = true;
				}

				commonScreenUI.SetPageTitle( Localization.Get("TITLE_BUY_CARS") );
				commonScreenUI.SetBottomBar( CommonScreenUI.eBottomBarTypes.Menu );
				commonScreenUI.mainButtonGrid.SelectButton(1);
				m_isExiting = false;

				int selectionValue = GetNewSelectionValue();
				championshipBtnManager.ChangeImmediateSelection(selectionValue);
			}

			if( zDone )
			{
				if (!rcTutorialController.Instance().IsTutorialComplete())
				{
					rcTutorialController.Instance().UpdateLockedMenus();
				}

				// If another screen left a TIER in cross data, all cross data is cleared and the
				// screen goes straight on to that tier garage. The value must be a boxed int for
				// the cast to work.
				object tierObj = gameController.GetCrossData( "TIER" );

				if( tierObj != null )
				{
					int champid = (int)tierObj;
					gameController.ClearCrossData();
					goToTierGarage( (rtmChampionships.Championship)champid, false, false );
				}
			}
		}
		else
		{
			if( zFirstFrame )
			{
				championshipBtnManager.Deactivate( false );
			}

			if( zDone )
			{
				modeGameObjectsContainer.gameObject.SetActive( false );
				m_3DNGUICamera.gameObject.SetActive( false );
			}
		}
	}

	private int GetNewSelectionValue()
	{
		// Without a saved selection, the highest unlocked of championships 4 down to 1 is chosen,
		// at an index one less. With 1, 2 and 3 unlocked this returns 2, and with none unlocked it
		// returns 0.
		if(previousSelection != -1)
			return previousSelection;

		if(rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(4))
		{
			//ClassicBtnSet
			return 3;
		}
		else if(rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(3))
		{
			//UKBtnSet
			return 2;
		}
		else if(rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(2))
		{
			//USABtnSet
			return 1;
		}
		else if(rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains(1))
		{
			//HonolulyBtnSet
			return 0;
		}
		else
		{
			//HonolulyBtnSet
			return 0;
		}
	}
}
