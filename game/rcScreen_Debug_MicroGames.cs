/*
 * Implements a debug screen that lists the configurations of a chosen microgame as toggle buttons
 * and launches that microgame when one toggle is switched on. UpdateManual reads the frame's
 * clicks. Microgame buttons rebuild the list through selectMicrogame, track buttons reload the
 * track and its configs, and the remaining buttons flip debug settings or change the current
 * track's steering sensitivity. The chosen config is handed to the game controller as cross data
 * under "CONFIG" before the auto transition starts. In auto-play, each run switches on the next
 * config in the list and cycles through five microgame types. Transition loads a default track on
 * entry, unloads it on exit unless the next mode is a microgame, and keeps the scroll position so
 * it can be restored when the same list is rebuilt.
 */
using System;
using System.Collections.Generic;
using PrivoLor;
using UnityEngine;

public class rcScreen_Debug_MicroGames : rcModeBase
{
	/// <summary>
	/// Ties one instantiated button and its toggle to the mode to enter and the config to pass when
	/// that toggle is on.
	/// </summary>
	private class ScrollItem
	{
		public GameObject buttonGO;
		public UIToggle toggle;
		public Mode microGame;
		public rcMicroGameConfig microGameConfig;
	}

	/// <summary>
	/// Sets the microgame auto-play is currently working through; SetNewMicrogameToTest keeps it in
	/// step with the config type below.
	/// </summary>
	private Mode m_microgamBeingTested = Mode.MicroGame_SlipStream;
	private rcMicroGameConfigManager.MicroGameType m_microgameTypeBeingTested = rcMicroGameConfigManager.MicroGameType.Slipstream;
	/// <summary>
	/// Records the mode whose list was built last. selectMicrogame restores the saved scroll
	/// position only when it rebuilds this same mode.
	/// </summary>
	private Mode m_cachedMicrogameMode = Mode.NONE;

	public UILabel m_TestSensitivityLbl;
	public UILabel m_ToggleLightBeams;
	public UILabel m_ToggleForceTrack;
	public UILabel m_ToggleReplayRace;

	public UIScrollBar m_ScrollBar;

	private List<ScrollItem> m_scrollViewBtns = new List<ScrollItem>();
	/// <summary>
	/// Saved from the scroll bar when leaving for a microgame, and reset to 0 when leaving for
	/// anything else.
	/// </summary>
	private float m_cachedScrollViewPosition = 0;

	public GameObject m_Grid;

	private bool m_runAutoPlay = false;
	/// <summary>
	/// Indexes into m_scrollViewBtns for the config auto-play switches on next; it wraps to 0 past
	/// the end.
	/// </summary>
	private int m_nextIndexToTest = 0;

	protected override Mode GetMode() { return Mode.Screen_Debug_MicroGames; }
	protected override string GetLayerName() { return "Layer_Screen_Debug_MicroGames"; }

	public override void AwakeManual()
	{
		base.AwakeManual();
	}

	private void changeToRace( int raceNum )
	{
		rtmGameData.Instance.ActiveChampionship.Debug_SetRaceNumber( raceNum );
	}

	/// <summary>
	/// Emptying the list matters because UpdateManual scans it for a toggled item every frame.
	/// </summary>
	private void destroyBtns()
	{
		foreach ( var item in this.m_scrollViewBtns )
		{
			UnityEngine.Object.Destroy( item.buttonGO );
		}
		this.m_scrollViewBtns.Clear();
	}

	private void updateSlipstreamLbl()
	{
		// Shows the loaded track's sensitivity to three decimals (0.125 shows as "0.125"). The
		// array is indexed by CurTrackType only when a track is loaded.
		m_TestSensitivityLbl.text = "Sensitivity: " + ( rcObjectMgr.gameController.IsTrackLoaded ? rcTrackFactory.s_TrackSteeringSensitivities[ (int)rcObjectMgr.gameController.CurTrackType ].ToString( "F3" ) : "NO TRACK LOADED" );
	}

	private void clearMicroGameConfigurations()
	{
		destroyBtns();

		var scrollView = this.m_Grid.GetComponentInParent<UIScrollView>();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Rebuilds the grid with one button per config, placed 50 units apart going down (0, -50,
	/// -100, ...). When the manager returns null, the list is left empty.
	/// </summary>
	private void selectMicrogame( rcMicroGameConfigManager.MicroGameType zMicroGame, Mode zMicrogameMode ) 
	{
		destroyBtns();

		var scrollView = this.m_Grid.GetComponentInParent<UIScrollView>();
		scrollView.ResetPosition();

		var buttonPrefab = Resources.Load( "SystemPrefabs/ScrollViewDebugElement" );
		rcMicroGameConfigManager_Dictionary dict = rcMicroGameConfigManager.Instance().GetMicrogameList( zMicroGame );
		if( dict != null )
		{
			// create grid items based of configs
			var offset = 0;
			for( int i = 0; i < dict.AllConfigs.Count; i++ )
			{
				rcMicroGameConfig mgConfig = dict.AllConfigs[ i ];
				var scrollItem = new ScrollItem();
				scrollItem.buttonGO = (GameObject)UnityEngine.Object.Instantiate( buttonPrefab );
				scrollItem.buttonGO.transform.parent = this.m_Grid.transform;
				scrollItem.buttonGO.transform.localPosition = new Vector3( 0.0f, offset, 0.0f );
				scrollItem.buttonGO.transform.localScale = Vector3.one;

				UILabel label = scrollItem.buttonGO.GetComponentInChildren<UILabel>();
				label.text = mgConfig.name;
				scrollItem.toggle = scrollItem.buttonGO.GetComponent<UIToggle>();
				// Starts switched off so a new button does not launch its microgame on the same
				// frame.
				scrollItem.toggle.value = false;
				scrollItem.microGame = zMicrogameMode;
				scrollItem.microGameConfig = mgConfig;
				this.m_scrollViewBtns.Add( scrollItem );
				offset -= 50;
			}
		}
		// The scroll view is reset again after the buttons are added, and the saved scroll bar
		// value is applied only after that reset.
		var scrollV = this.m_Grid.GetComponentInParent<UIScrollView>();
		scrollV.ResetPosition();

		if( this.m_cachedMicrogameMode == zMicrogameMode )
		{
			this.m_ScrollBar.value = this.m_cachedScrollViewPosition;
		}
		this.m_cachedMicrogameMode = zMicrogameMode;
	}

	/// <summary>
	/// Runs in a fixed order: old configs are destroyed, the track is switched, and configs are
	/// loaded for the new track. The grid is cleared last because its buttons hold configs from the
	/// old track.
	/// </summary>
	private void SwitchTrack(rcTrackFactory.eTrackType zTrackType)
	{
		// destroy old data / configs
		this.gameController.DestroyOldTrackConfigs();
		this.gameController.SwitchTrack( zTrackType );
		// need to re-create the configs
		this.gameController.LoadTrackConfigs( zTrackType );

		// destroy the old grid buttons
		this.clearMicroGameConfigurations();

		PrivoLor.DebugSettings.debugCurrentTrackType = zTrackType;
	}

	public override void UpdateManual( float zRealDT, float zDT )
	{
		base.UpdateManual( zRealDT, zDT );

		// Clicks are handled only while the screen is fully active; otherwise the auto transition
		// is advanced with real delta time.
		if( FullyActive )
		{
			// While a popup is shown, only its buttons are handled: Confirm dismisses it, and Deny
			// fires the back event and then dismisses it.
			if( commonScreenUI.PopupWindowActive )
			{
				if( commonScreenUI.PopupWindowFullyActive )
				{
					if( commonScreenUI.OnClicks.Contains( rcRTMButton.eButton.PopupWindow_Confirm ) )
					{
						commonScreenUI.DismissPopupWindow();
					}
					else if( commonScreenUI.OnClicks.Contains( rcRTMButton.eButton.PopupWindow_Deny ) )
					{
						rcObjectMgr.eventMgr.Fire( "ID_EVENT_MENU_BACK" );
						commonScreenUI.DismissPopupWindow();
					}
				}
			}
			else
			{
				// The else-if chain handles only the first matching click each frame.
				if( commonScreenUI.OnClicks.Contains( rcRTMButton.eButton.Back ) )
				{
					rcObjectMgr.eventMgr.Fire( "ID_EVENT_MENU_BACK" );
					BackButton();
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_Block ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.Block, Mode.MicroGame_Block );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_CornerOvertake ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.Overtake, Mode.MicroGame_CornerOvertake );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_PileUpAvoid ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.PileUp, Mode.MicroGame_PileUpAvoid );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_StartingGrid ) )
				{
					// Random.Range with ints excludes the upper bound, so the start position is 0
					// to 19. It is stored as cross data before the list is built.
					int randomNumber = UnityEngine.Random.Range( 0, 20 );
					gameController.AddCrossData( "PlayerStartPosition", randomNumber );
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.StartingGrid, Mode.MicroGame_StartingGrid );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_PitStopTyres ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.PitStop, Mode.MicroGame_PitStopTyres );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_SlipStream ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.Slipstream, Mode.MicroGame_SlipStream );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_Gates ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.Gates, Mode.MicroGame_Gates );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.MicroGame_PitStopFuel ) )
				{
					this.selectMicrogame( rcMicroGameConfigManager.MicroGameType.PitStopFuel, Mode.MicroGame_PitStopFuel );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_England ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.England );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_MiddleEast ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.MiddleEast );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_Speedway ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Speedway );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_Test1ZalneRen ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Test1ZalneRen );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_Test2 ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Test2 );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_Test3 ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Test3 );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_Test4 ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Test4 );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Track_Test5 ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Test5 );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_NewEnglandTrack ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.NewEngland );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_NewMiddleEastTrack ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.NewMiddleEast );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_HarbourTrack ) )
				{
					this.SwitchTrack( rcTrackFactory.eTrackType.Harbour );
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_SensitivityUp ) )
				{
					// Each click adds or subtracts 0.005, for example 0.120 becomes 0.125.
					if( rcObjectMgr.gameController.IsTrackLoaded )
						rcTrackFactory.s_TrackSteeringSensitivities[ (int)rcObjectMgr.gameController.CurTrackType ] += 0.005f;
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_SensitivityDown ) )
				{
					if( rcObjectMgr.gameController.IsTrackLoaded )
						rcTrackFactory.s_TrackSteeringSensitivities[ (int)rcObjectMgr.gameController.CurTrackType ] -= 0.005f;
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_ToggleLightBeams ) )
				{
					PrivoLor.DebugSettings.debugUseLightBeams = !PrivoLor.DebugSettings.debugUseLightBeams;

					if( PrivoLor.DebugSettings.debugUseLightBeams )
					{
						this.m_ToggleLightBeams.text = "Light BEAMS ON";
					}
					else
					{
						this.m_ToggleLightBeams.text = "Light BEAMS OFF";
					}
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.RunAutoPlay ) )
				{
					// While on, runAutoPlay is called further down on each handled frame.
					this.m_runAutoPlay = !this.m_runAutoPlay;
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Debug_ForceSpecificTrack ) )
				{
					PrivoLor.DebugSettings.forceUseSelectedTrack = !PrivoLor.DebugSettings.forceUseSelectedTrack;
					if( PrivoLor.DebugSettings.forceUseSelectedTrack )
					{
						this.m_ToggleForceTrack.text = "Force Track: \nON";
					}
					else
					{
						this.m_ToggleForceTrack.text = "Force Track: \nOFF";
					}
				}
				else if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Dbg_ReplayRace ) )
				{
					PrivoLor.DebugSettings.replayDebugMicrogames = !PrivoLor.DebugSettings.replayDebugMicrogames;
					this.m_ToggleReplayRace.text = PrivoLor.DebugSettings.replayDebugMicrogames == true ? "Replay Microgames" : "Don't Replay Microgames";
				}

				// Refreshed every frame so sensitivity and track changes show at once.
				updateSlipstreamLbl();

				if( this.m_runAutoPlay == true )
				{
					//Run through all microgames and start them
					this.runAutoPlay();
				}

				// If several toggles are on, the last one in the list wins.
				ScrollItem selectedItem = null;
				foreach( var item in this.m_scrollViewBtns )
				{
					if( item.toggle.value == true )
					{
						selectedItem = item;
					}
				}

				if( selectedItem != null )
				{
					// The buttons are destroyed after the transition starts so the same selection
					// is not acted on again next frame.
					this.gameController.AddCrossData( "CONFIG", selectedItem.microGameConfig );
					StartAutoTrans( selectedItem.microGame, true, 0.5f, false );
					this.destroyBtns();
				}
			}
		}
		else
		{
			RunAutoTrans( zRealDT );
		}
	}

	/// <summary>
	/// Rebuilds the list for the microgame under test, then switches on the config at
	/// m_nextIndexToTest. When the index has passed the end, it resets to 0, moves to the next
	/// microgame and calls itself to pick that microgame's first config.
	/// </summary>
	private void runAutoPlay()
	{
		this.selectMicrogame( this.m_microgameTypeBeingTested, this.m_microgamBeingTested );

		if( this.m_nextIndexToTest >= this.m_scrollViewBtns.Count )
		{
			this.m_nextIndexToTest = 0;

			this.SetNewMicrogameToTest();

			this.runAutoPlay();
			return;
		}

		// The post-increment uses the current index and then stores the next one; index 0 picks
		// the first item and leaves 1.
		var selectedItem = this.m_scrollViewBtns[ this.m_nextIndexToTest++ ];
		selectedItem.toggle.value = true;
	}

	/// <summary>
	/// Cycles SlipStream, CornerOvertake, Block, PitStopTyres, PileUpAvoid, then back to
	/// SlipStream; any other mode is left unchanged.
	/// </summary>
	private void SetNewMicrogameToTest()
	{
		switch( this.m_microgamBeingTested )
		{
			case Mode.MicroGame_SlipStream:
				{
					this.m_microgamBeingTested = Mode.MicroGame_CornerOvertake;
					this.m_microgameTypeBeingTested = rcMicroGameConfigManager.MicroGameType.Overtake;
				} break;
			case Mode.MicroGame_CornerOvertake:
				{
					this.m_microgamBeingTested = Mode.MicroGame_Block;
					this.m_microgameTypeBeingTested = rcMicroGameConfigManager.MicroGameType.Block;
				} break;
			case Mode.MicroGame_Block:
				{
					this.m_microgamBeingTested = Mode.MicroGame_PitStopTyres;
					this.m_microgameTypeBeingTested = rcMicroGameConfigManager.MicroGameType.PitStop;
				} break;
			case Mode.MicroGame_PitStopTyres:
				{
					this.m_microgamBeingTested = Mode.MicroGame_PileUpAvoid;
					this.m_microgameTypeBeingTested = rcMicroGameConfigManager.MicroGameType.PileUp;
				} break;
			case Mode.MicroGame_PileUpAvoid:
				{
					this.m_microgamBeingTested = Mode.MicroGame_SlipStream;
					this.m_microgameTypeBeingTested = rcMicroGameConfigManager.MicroGameType.Slipstream;
				} break;
		}
	}

	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode )
	{
		base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );

		// A positive direction means this screen is being entered.
		if( zDirection > 0 )
		{
			if( zFirstFrame == true )
			{
				// On entry with no track loaded, England is loaded, unless the screen is being
				// returned to from a microgame.
				if( gameController.IsTrackLoaded == false )
				{
					if( IsMicroGame( zFromMode ) == false )
					{
						this.gameController.SwitchTrack( rcTrackFactory.eTrackType.England );
					}
				}
			}
		}
		else
		{
			if( zFirstFrame == true )
			{
				// On exit, the track and its configs are unloaded unless KeepTrackLoaded is set or
				// the next mode is a microgame.
				if( rcQualityController.KeepTrackLoaded == false )
				{
					if( IsMicroGame( zToMode ) == false )
					{
						gameController.DestroyOldTrackConfigs();
						gameController.UnloadTrack();
					}
				}
			}

			if( zDone == true )
			{
				// When the exit finishes, the debug flag records whether a microgame is running.
				// The scroll position is kept for that case and reset otherwise.
				PrivoLor.DebugSettings.isRunningDebugMicrogame = IsMicroGame( zToMode );

				if( PrivoLor.DebugSettings.isRunningDebugMicrogame == false )
				{
					this.m_cachedScrollViewPosition = 0f;
					this.m_cachedMicrogameMode = Mode.NONE;
				}
				else
				{
					this.m_cachedScrollViewPosition = this.m_ScrollBar.value;
				}
			}
		}
	}
}
