/*
 * Shows one of several leaderboards (pitstop tyres, pitstop fuel, ZalneRen fastest lap for friends
 * or global, ZalneRen slalom), switched by buttons on the screen. On entry, Transition picks a
 * starting board from the "LEADERBOARD" cross data and runs ChangeGrid. ChangeGrid updates button
 * colours, the friends/global toggle buttons and the header image, then hands grid building to
 * rtmLeaderboardHelper.CreateLeaderboard along with this screen's grid, row list and wiper.
 * UpdateManual turns clicks into ChangeGrid calls while the helper's gridMoving flag is clear, and
 * leaving the screen destroys the rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class rcScreen_Leaderboards : rcModeBase 
{
	// PUBLIC VARS
	
	[SerializeField] 	public rcScreenWiper	m_ScreenWiper;
	
	[SerializeField] 	public UIScrollView		scrollView;
	[SerializeField]	public UIGrid			m_Grid;
	[SerializeField]	public UIWidget			ScrollObjProxy;
	
	[SerializeField] 	public UILabel 			pitstopTyresLabel;
	[SerializeField] 	public UILabel 			pitstopFuelLabel;
	[SerializeField] 	public UILabel 			zalneRenFastestLapLabel;
	[SerializeField] 	public UILabel 			zalneRenSlalomLabel;
	
	[SerializeField]	public GameObject		selectionImageZalneRen;
	[SerializeField]	public GameObject		selectionImageTyres;
	[SerializeField]	public GameObject		selectionImageFuel;
	
	[SerializeField] 	public UILabel 			selectionLabelZalneRen;
	[SerializeField] 	public UILabel 			selectionLabelTyres;
	[SerializeField] 	public UILabel 			selectionLabelFuel;
	
	[SerializeField] 	public GameObject		leaderboardFriendButtons;
	[SerializeField]	public rcRTMButton		FriendsLeaderboardButtonUnselected;
	[SerializeField]	public rcRTMButton		GlobalLeaderboardsButtonUnselected;
	[SerializeField]	public rcRTMButton 		FriendsLeaderboardButtonSelected;
	[SerializeField]	public rcRTMButton		GlobalLeaderboardsButtonSelected;

	/// <summary>
	/// Indexed by the integer value of LeaderboardType; SetButtonColours compares each index with
	/// the selected board.
	/// </summary>
	[SerializeField]	public UIButton[]		leaderboardButtons;
	
	/// <summary>
	/// Passed to the helper as the per-row wipe time.
	/// </summary>
	[HideInInspector][SerializeField] public float		m_ElementEnterTime = 0.26f;
	/// <summary>
	/// Passed to the helper as the delay between rows entering.
	/// </summary>
	[HideInInspector][SerializeField] public float		m_PerElementEnterDelay = 0.133f;
	
	// PRIVATE VARS
	
	private rtmLeaderboardHelper.LeaderboardType selectedLeaderboard;
	/// <summary>
	/// Together with selectedLeaderboard, identifies the board on show; ChangeGrid rebuilds only
	/// when one of the two differs.
	/// </summary>
	private bool showGlobal;
	
	
	private int					numElementsOnScreen;
	
	/// <summary>
	/// Row objects passed to the helper; this screen destroys them on exit.
	/// </summary>
	private List<GameObject>	gridItems		  	= new List<GameObject>();
	
	// Returns the mode ID.
	protected override rcModeBase.Mode GetMode()
	{
		return rcModeBase.Mode.Screen_Leaderboards;		
	}
	
	
	// Returns the name of the GameObjects in the scene that makes up this screen.
	protected override string GetLayerName()
	{
		return "Layer_Screen_Leaderboards";
	}
	
		
			
	// Manual control of when this object's Awake function is performed, so we can control order of execution.
	public override void AwakeManual()
	{
		base.AwakeManual();
	}	
	
	
	// Manual control of when this object's Start function is performed, so we can control order of execution.
	public override void StartManual()
	{
		base.StartManual();

		// The wiper is initialised only when a UIRoot is found.
		UIRoot uiRoot = thisUI.uiRoot.GetComponent<UIRoot>();
		if( uiRoot )
			m_ScreenWiper.Initialise( commonScreenUI.uiCamera.GetComponent<Camera>(), uiRoot );
	}

	
	public override void UpdateManual( float zRealDT, float zDT )
	{
		base.UpdateManual( zRealDT, zDT );
		
		if( FullyActive )
		{	
			DoCommonButtons();
			
			// An else-if chain, so at most one board change starts per frame, and none while the
			// helper's static gridMoving flag is set. Two different buttons both open the friends
			// fastest-lap board.
			if( !rtmLeaderboardHelper.gridMoving && thisUI.OnClicks.Contains(rcRTMButton.eButton.Leaderboards_PitstopTyres) )
				StartCoroutine( ChangeGrid( rtmLeaderboardHelper.LeaderboardType.PitstopTyres, false ) );
			else if( !rtmLeaderboardHelper.gridMoving && thisUI.OnClicks.Contains(rcRTMButton.eButton.Leaderboards_PitstopFuel) )
				StartCoroutine( ChangeGrid( rtmLeaderboardHelper.LeaderboardType.PitstopFuel, false ) );
			else if( !rtmLeaderboardHelper.gridMoving && ( thisUI.OnClicks.Contains(rcRTMButton.eButton.Leaderboards_PitstopZalnerenFastestLap) || 
														   thisUI.OnClicks.Contains(rcRTMButton.eButton.ZalneRenFastestLap_Friends) ) )
				StartCoroutine( ChangeGrid( rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends, false ) );
			else if( !rtmLeaderboardHelper.gridMoving && thisUI.OnClicks.Contains(rcRTMButton.eButton.Leaderboards_PitstopZalnerenSlalom) )
				StartCoroutine( ChangeGrid( rtmLeaderboardHelper.LeaderboardType.ZalneRenSlalom, false ) );
			else if( !rtmLeaderboardHelper.gridMoving && thisUI.OnClicks.Contains(rcRTMButton.eButton.ZalneRenFastestLap_Global) )
				StartCoroutine( ChangeGrid( rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal, true ) );
			else if( !rtmLeaderboardHelper.gridMoving && thisUI.OnClicks.Contains( rcRTMButton.eButton.Leaderboard_Gloabl_Info ) )
				StartCoroutine( rtmLeaderboardHelper.ShowCompetitionPopup() );
		}
		else
			RunAutoTrans( zRealDT );	
	}
	
	
	/// <summary>
	/// The button whose index equals the selected board's value turns white and the rest gray; with
	/// board value 2, button 2 is white.
	/// </summary>
	private void SetButtonColours()
	{
		for( int i=0; i<leaderboardButtons.Length; i++ )
		{
			if( i == (int)selectedLeaderboard )
				leaderboardButtons[i].defaultColor = Color.white;
			else
				leaderboardButtons[i].defaultColor = Color.gray;
		}
	}
	
	/// <summary>
	/// A click on the board already shown does nothing, because neither the board nor showGlobal
	/// changes.
	/// </summary>
	private IEnumerator ChangeGrid( rtmLeaderboardHelper.LeaderboardType newLeaderboardType, bool newShowGlobal )
	{
		if( selectedLeaderboard != newLeaderboardType || showGlobal != newShowGlobal )
		{
			selectedLeaderboard = newLeaderboardType;
			showGlobal= newShowGlobal;
			
			SetButtonColours();
		
			// The friends/global toggle row shows for the global board, and for the friends board
			// only when the competition is to be shown.
			leaderboardFriendButtons.SetActive( (selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends && rcObjectMgr.playerSettings.ShouldShowCompetition()) || selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal );
			
			if( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends || selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal )
			{
				// Of each selected/unselected pair, exactly one is active, so the current side's
				// button appears selected.
				FriendsLeaderboardButtonUnselected.gameObject.SetActive( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal );
				FriendsLeaderboardButtonSelected.gameObject.SetActive( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends );
				GlobalLeaderboardsButtonUnselected.gameObject.SetActive( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends );
				GlobalLeaderboardsButtonSelected.gameObject.SetActive( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal );
			}
			
			
			if( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapFriends || selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal )
			{
				selectionImageZalneRen.SetActive( true );
				selectionImageTyres.SetActive( false );
				selectionImageFuel.SetActive( false );
				selectionLabelZalneRen.text = Localization.Get("FASTEST_LAP_TITLE");
			}
			// Slalom reuses the zalneren image and label, with its own title text.
			if( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.ZalneRenSlalom )
			{
				selectionImageZalneRen.SetActive( true );
				selectionImageTyres.SetActive( false );
				selectionImageFuel.SetActive( false );
				selectionLabelZalneRen.text = Localization.Get("SLALOM_CHALLENGE_TITLE");
			}
			// The fuel and tyres boards switch the header image but set no label text.
			if( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.PitstopFuel )
			{
				selectionImageZalneRen.SetActive( false );
				selectionImageTyres.SetActive( false );
				selectionImageFuel.SetActive( true );
			}
			if( selectedLeaderboard == rtmLeaderboardHelper.LeaderboardType.PitstopTyres )
			{
				selectionImageZalneRen.SetActive( false );
				selectionImageTyres.SetActive( true );
				selectionImageFuel.SetActive( false );
			}
			
		
			// Waits until the helper has finished building the grid.
			yield return StartCoroutine( rtmLeaderboardHelper.CreateLeaderboard( this, selectedLeaderboard, showGlobal, gridItems, m_Grid, ScrollObjProxy, m_ScreenWiper, scrollView, m_ElementEnterTime, m_PerElementEnterDelay ) );
		}
	}
	
	/// <summary>
	/// Entering, the first frame sets up labels and colours and starts the first board; when done,
	/// it may show the competition popup. Leaving, once done, it stops wipes and destroys the rows.
	/// </summary>
	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode )
	{
		base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );
		
		if( zDirection > 0 )
		{
			if( zFirstFrame )
			{
				commonScreenUI.SetPageTitle( Localization.Get("MESSAGE_FACEBOOK_LEADERBOARDS") );
				// Resetting to None makes ChangeGrid see a change on entry and rebuild, even when
				// returning to the board shown last time.
				selectedLeaderboard = rtmLeaderboardHelper.LeaderboardType.None;
				rtmLeaderboardHelper.LeaderboardType tempLeaderboardType = rtmLeaderboardHelper.LeaderboardType.PitstopTyres;
				// Unknown or missing values fall back to the tyres board, and "FastestLap" opens
				// the global fastest-lap board.
				string desireLeaderboard = (string)gameController.GetCrossData("LEADERBOARD");
				if( desireLeaderboard != null )
				{
					if( desireLeaderboard == "FastestLap" )
						tempLeaderboardType = rtmLeaderboardHelper.LeaderboardType.ZalneRenFastestLapGlobal;
					else if( desireLeaderboard == "Slalom" )
						tempLeaderboardType = rtmLeaderboardHelper.LeaderboardType.ZalneRenSlalom;
					else if( desireLeaderboard == "Fuel" )
						tempLeaderboardType = rtmLeaderboardHelper.LeaderboardType.PitstopFuel;
					else if( desireLeaderboard == "Tyres" )
						tempLeaderboardType = rtmLeaderboardHelper.LeaderboardType.PitstopTyres;
				}
				StartCoroutine( ChangeGrid( tempLeaderboardType, false ) );
				pitstopTyresLabel.text		= Localization.Get("LEADERBOARDS_PITSTOP_TYRES");
				pitstopFuelLabel.text		= Localization.Get("LEADERBOARDS_PITSTOP_FUEL");
				zalneRenFastestLapLabel.text	= Localization.Get("LEADERBOARDS_ZALNEREN_FASTEST_LAP");
				zalneRenSlalomLabel.text		= Localization.Get("LEADERBOARDS_ZALNEREN_SLALOM");
				
				selectionLabelZalneRen.color  = rcObjectMgr.colourPicker.m_RTMBlue;
				selectionLabelTyres.color    = rcObjectMgr.colourPicker.m_RTMBlue;
				selectionLabelFuel.color     = rcObjectMgr.colourPicker.m_RTMBlue;
				
				// Set the colours on the friends/global buttons
				FriendsLeaderboardButtonSelected.GetComponent<UIButton>().defaultColor  = rcObjectMgr.colourPicker.m_RTMBlue;
				GlobalLeaderboardsButtonSelected.GetComponent<UIButton>().defaultColor = rcObjectMgr.colourPicker.m_RTMBlue;

				rcObjectMgr.facebookManager.TurnOnRefresh();
			}
	
			// The popup appears once the entry transition completes, only if the competition is
			// shown, is open at the current local time and its text has not been seen.
			if( zDone &&
				rcObjectMgr.playerSettings.ShouldShowCompetition() &&
				rcObjectMgr.playerSettings.IsCompetitionOpen(System.DateTime.Now) )
					if( !rcObjectMgr.playerSettings.SeenFastestLapCompetitionText )
						StartCoroutine( rtmLeaderboardHelper.ShowCompetitionPopup() );
		}
		else
		{
			if( zFirstFrame )
			{}
			
			if( zDone )
			{
				m_ScreenWiper.StopAllWipes();
				
				// Rows here are GameObjects, so they are destroyed directly.
				for( int i=0; i<gridItems.Count; i++ )
					DestroyImmediate( gridItems[i] );
				
				gridItems.Clear();
			}
		}
		
	}
	
}
