/*
 * Shows a scrolling list of invitable Facebook friends, lets the player tick any of them and sends
 * invites to the ticked ones. Entering through Transition starts CreateGrid, which requests the
 * friend list, polls a flag that the request's callback clears, builds one row per friend
 * off-screen and wipes the rows on from the right. After that, UpdateManual adds at most one new
 * row and checks one picture each frame. Rows report ticks through OnFriendPressed into
 * friendsSelected, which holds indices into inviteFriends. The invite button runs
 * InviteSelectedFriends, and its callback stores the invited ids, may grant a reward and shows a
 * message. Leaving destroys the rows and clears the manager's invitable-friends list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class rcScreen_InviteFriends : rcModeBase 
{
	// This class enacapsulates the elements in the list
	private class InviteFriend
	{
		/// <summary>
		/// Filled only by the constructor from the Facebook friend the row was made for.
		/// </summary>
		public string	id;
		public string	name;
		public Texture2D picture;
		public string	scoreStr;
		public int		score;
		
		/// <summary>
		/// Copies id, name and picture at construction, so a profile picture that arrives later is
		/// not seen here; UpdateGrid reads pictures straight from InvitableFriends instead.
		/// </summary>
		public InviteFriend( rcFacebookFriend facebookFriend )
		{
			id = facebookFriend.id;
			name = facebookFriend.Name;
			picture = facebookFriend.profilePicture;
		}
	}
	
	/// <summary>
	/// Slides rows on and off horizontally; it is only usable once StartManual has initialised it.
	/// </summary>
	[SerializeField] 	public rcScreenWiper	m_ScreenWiper;
	
	[SerializeField] 	public UIScrollView		scrollView;
	[SerializeField]	public UIGrid 			m_Grid;
	[SerializeField]	public GameObject		leaderboardEntryPrefab;
	[SerializeField]	public UIWidget			ScrollObjProxy;
	[SerializeField]	public GameObject		InviteButton;
	[SerializeField]	public GameObject		instructions1;
	[SerializeField] 	public UILabel 			instructionsLabel;
	[SerializeField] 	public UILabel 			instructions1Label;
	[SerializeField] 	public UILabel 			instructions2Label;
	[SerializeField] 	public UILabel 			sendButtonLabel;
	/// <summary>
	/// Seconds each row's wipe lasts; MoveOnGrid also waits this long at the end so the last wipe
	/// can finish.
	/// </summary>
	[HideInInspector][SerializeField] public float	m_ElementEnterTime = 0.26f;
	/// <summary>
	/// Pause after starting each row inside MoveOnGrid's staggered range.
	/// </summary>
	[HideInInspector][SerializeField] public float	m_PerElementEnterDelay = 0.133f;
	
	/// <summary>
	/// Start of the staggered range passed to MoveOnGrid; nothing in this class assigns it, so it
	/// keeps its default of 0 and the stagger starts at the first row.
	/// </summary>
	private int			firstVis;
	/// <summary>
	/// True while MoveOnGrid runs; invite clicks are ignored meanwhile.
	/// </summary>
	private bool 		gridMoving;
	private int 		numElementsOnScreen;
	private bool 		showing;
	private bool		showingGrid;
	/// <summary>
	/// Round-robin cursor for UpdateGrid, which checks one row's picture per frame.
	/// </summary>
	private int			pictureGetIndex;
	/// <summary>
	/// Set before the invite request is sent and cleared in InviteCallback, so a second click
	/// cannot start another request.
	/// </summary>
	private bool 		inviting;
	/// <summary>
	/// Polled by CreateGrid; GotInvitableFriendsList clears it.
	/// </summary>
	private bool		waitingForInvitableFriends;
	private int			numCellsOnScreen = 1;
	/// <summary>
	/// Grows in step with gridItems inside AddInviteFriend, so a row's index also indexes this list
	/// and InvitableFriends.
	/// </summary>
	private List<InviteFriend>	inviteFriends = new List<InviteFriend>();
	private List<rcInviteFriendElement>	gridItems	  	= new List<rcInviteFriendElement>();
		
	/// <summary>
	/// Row indices, kept free of duplicates by OnFriendPressed.
	/// </summary>
	private List<int>		friendsSelected	= new List<int>();
	
	// Returns the mode ID.
	protected override rcModeBase.Mode GetMode()
	{
		return rcModeBase.Mode.Screen_InviteFriends;		
	}
	
	
	// Returns the name of the GameObjects in the scene that makes up this screen.
	protected override string GetLayerName()
	{
		return "Layer_Screen_InviteFriends";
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

		// The wiper is initialised only when a UIRoot is found; without it, the wipes rely on an
		// uninitialised wiper.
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
			
			// Each row's renderers are switched on only while the row lies inside the scroll
			// panel, so off-screen rows do not draw.
			for( int i=0; i<gridItems.Count; i++ )
				gridItems[i].TurnOnRenderers( gridItems[i].IsVisible(scrollView.panel) );
						
			// The invite click is acted on only when no wipe is running and no invite is pending.
			if( !gridMoving && !inviting && thisUI.OnClicks.Contains(rcRTMButton.eButton.Invite_Selected_Friends) )
				StartCoroutine( InviteSelectedFriends() );
			
			if( showingGrid )
				UpdateGrid();
		}
		else
			RunAutoTrans( zRealDT );	
	}

	private void UpdateGrid()
	{
		// If friends arrived after the grid was built, one row is added per frame: with 5 rows and
		// 8 friends the loop bound is min(8, 6), so only row 5 is added now, row 6 next frame, and
		// so on. New rows are placed directly without a wipe.
		List<rcFacebookFriend> invitableFriends = rcObjectMgr.facebookManager.FacebookManager.InvitableFriends;

		// Add new elements while the player is looking
		if( invitableFriends.Count > gridItems.Count )
		{
			for( int i=gridItems.Count; i<Mathf.Min(invitableFriends.Count, gridItems.Count+1); i++ )
			{
				AddInviteFriend(i, false);
				// Refreshes the scroll bars so the new row counts toward the scrollable length.
				scrollView.UpdateScrollbars( true );
			}
		}
		
		// Make sure the pictures are up to date
		if( gridItems[pictureGetIndex].picture.mainTexture != invitableFriends[pictureGetIndex].profilePicture )
		{
			gridItems[pictureGetIndex].picture.mainTexture = invitableFriends[pictureGetIndex].profilePicture;
		}
		// Wraps to 0 after the last row, so with 8 rows every picture is rechecked once every 8
		// frames.
		pictureGetIndex++;
		if( pictureGetIndex >= gridItems.Count )
			pictureGetIndex = 0;
	}
	
	
	/// <summary>
	/// Runs when the invite request finishes; it clears the pending flag and spinner first, so a
	/// failed or cancelled invite can be retried.
	/// </summary>
	private void InviteCallback(bool success, bool cancelled, List<string> inviteIds)
	{
		inviting = false;
		rcObjectMgr.etceteraManager.HideActivity();
		if( success )
		{
			// Store the list of invited friends
			for( int i=0; i<inviteIds.Count; i++ )
			{
				string idString = inviteIds[i];
				
				// Strip off the action id bit
				string inviteId	= idString.Substring( idString.IndexOf('_')+1 );
				
				// Each stored id keeps only the part after the first '_': "12_34" becomes "34",
				// and an id with no '_' is kept whole because IndexOf returns -1 and Substring(0)
				// returns the full string.
				rcObjectMgr.playerSettings.AddInvitedFriendId(inviteId);
			}
			// Saves the profile once, after all ids have been added.
			ProfileManager.Instance().Save( false );
			
			// Send invite analytics
			Hashtable ht = new Hashtable();
			ht.Add("num", inviteIds.Count);
			FuseSDK.RegisterEvent("Facebook", "Action", "Invite Friends", ht);
			rcObjectMgr.googleAnalyticsManager.LogSocial( "Facebook", "InviteFriends", rcObjectMgr.playerSettings.friendIdsInvited.ToString() );
			rcObjectMgr.googleAnalyticsManager.LogEvent( "Social", "InviteFriends", rcObjectMgr.playerSettings.FacebookAppURL, 0L );
			
			// Build message
			System.String message = string.Empty;
			// Reads the count before it is increased below, so the reward goes to the success that
			// finds it still at 0; a first invite of 3 friends pays out and leaves the count at 3.
			if( rcObjectMgr.playerSettings.numFriendsInvited == 0 )
			{
				// Award premium currency
				ProfileManager.Instance().purseManager.EarnPremiumCurrency( rcObjectMgr.playerSettings.inviteFriendFacebookReward, true, true );
				message = string.Format( Localization.Get("INVITE_FRIEND_GOLD_MESSAGE"), rcObjectMgr.playerSettings.inviteFriendFacebookReward );
			}
			else
				message = Localization.Get("INVITE_FRIEND_MESSAGE");
			
			// Adds the number of ids returned, not the number selected.
			rcObjectMgr.playerSettings.numFriendsInvited += inviteIds.Count;
			rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get("INVITE_FRIEND_TITLE"), message, new string[]{Localization.Get("BUTTON_OK")} );
		}
		else if( !cancelled )
		{
			// Only a failure that is not a cancel shows this error; a cancelled dialog shows
			// nothing.
			rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get("INVITE_FRIEND_TITLE"), Localization.Get("INVITE_FRIENDS_ERROR"), new string[]{Localization.Get("BUTTON_OK")} );
		}
	}
	
	
	/// <summary>
	/// Subscribed only when CreateGrid finds no invitable friends; it unsubscribes both events and
	/// then leaves the screen.
	/// </summary>
	void AlertButtonClicked( string button )
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClicked;
		EtceteraAndroidManager.alertCancelledEvent -= AlertCancelled;
		BackButton();
	}
	
	
	/// <summary>
	/// Cancelling the alert is handled like pressing OK.
	/// </summary>
	void AlertCancelled()
	{
		AlertButtonClicked( Localization.Get("BUTTON_OK") );
	}
	
	/// <summary>
	/// Waits one frame, maps the selected row indices to friend ids through inviteFriends, then
	/// sets inviting before the request so UpdateManual cannot start another.
	/// </summary>
	private IEnumerator InviteSelectedFriends()
	{
		yield return null;
		
		List<string> ids = new List<string>();
		for( int i=0; i<friendsSelected.Count; i++ )
		{
			ids.Add( inviteFriends[friendsSelected[i]].id );
		}
		
		inviting = true;
		rcObjectMgr.etceteraManager.ShowActivity( Localization.Get("MESSAGE_PLEASE_WAIT"), rcEtceteraManager.ActivityPos.CENTRE );
		
		// The send-button text is formatted with the player's own name.
		rcObjectMgr.facebookManager.FacebookManager.InviteFriends( ids, string.Format( Localization.Get("INVITE_FRIEND_SEND_BUTTON"), rcObjectMgr.facebookManager.FacebookManager.Me.Name), Localization.Get("INVITE_FRIENDS_INVITE_MESSAGE"), InviteCallback );
	}
	
	
	/// <summary>
	/// Starts every row's wipe in a single pass but waits m_PerElementEnterDelay only after rows
	/// whose index is inside the inclusive range. For a range of 0 to 7 that is 8 waits of 0.133 s,
	/// about 1.06 s, and later rows start immediately after. The final wait lets the last wipe
	/// finish before gridMoving is cleared.
	/// </summary>
	private IEnumerator MoveOnGrid( int slowMoveStartIndex, int slowMoveEndIndex )
	{
		gridMoving = true;
		
		for( int i=0; i<gridItems.Count; i++ )
		{
			// Wipe the element onto the screen
			m_ScreenWiper.WipeOnScreenHorizontal( gridItems[i].gameObject, m_Grid.transform.position.x, m_ElementEnterTime, 0.0f, 0.0f );
			
			if( i>=slowMoveStartIndex && i<=slowMoveEndIndex )
				yield return new WaitForSeconds( m_PerElementEnterDelay );
		}
			
		yield return new WaitForSeconds( m_ElementEnterTime );
		
		gridMoving = false;
	}	
	
	
	/// <summary>
	/// The success flag is ignored; CreateGrid decides what to do from the friend count.
	/// </summary>
	private void GotInvitableFriendsList( bool success )
	{
		waitingForInvitableFriends = false;		
	}
	
		
	/// <summary>
	/// Waits one frame, then removes existing rows and resets the selection, invite button and
	/// labels before requesting the friend list.
	/// </summary>
	private IEnumerator CreateGrid()
	{
		yield return null;
		
		for( int i=0; i<gridItems.Count; i++ )
			DestroyImmediate( gridItems[i] );
		
		gridItems.Clear();
		
		friendsSelected.Clear();
		InviteButton.SetActive( false );
		// The first-time reward instructions show only while no friends have been invited.
		instructions1.SetActive( rcObjectMgr.playerSettings.numFriendsInvited == 0 );
		instructionsLabel.text  = Localization.Get( "INVITE_FRIEND_INSTRUCTIONS" );
		instructions1Label.text = string.Format( Localization.Get( "INVITE_FRIEND_INSTRUCTIONS_1" ), rcObjectMgr.playerSettings.inviteFriendFacebookReward );
		instructions2Label.text = string.Format( Localization.Get( "INVITE_FRIEND_INSTRUCTIONS_2" ), rcObjectMgr.playerSettings.inviteFriendFacebookReward );
		sendButtonLabel.text 	= Localization.Get( "INVITE_FRIEND_SEND_BUTTON" );
		
		waitingForInvitableFriends = true;
		rcObjectMgr.etceteraManager.ShowActivity(Localization.Get("MESSAGE_GETTING_FRIEND_LIST"), rcEtceteraManager.ActivityPos.CENTRE );
		rcObjectMgr.facebookManager.FacebookManager.GetInvitableFriendsList( GotInvitableFriendsList );
		// Polls each frame until the callback clears the flag; there is no timeout.
		while( waitingForInvitableFriends )
			yield return null;
		
		rcObjectMgr.etceteraManager.HideActivity();
		
		// Add "friends" to the leadearboard list...
		if( rcObjectMgr.facebookManager.FacebookManager.InvitableFriends.Count > 0 )
		{		
			for( int i=0; i<rcObjectMgr.facebookManager.FacebookManager.InvitableFriends.Count; i++ )
			{
				// Every row is created off-screen to the right so that MoveOnGrid can wipe it on.
				AddInviteFriend(i, true);
			}
				

			// Reset scroll position
			scrollView.ResetPosition();
			
			// Counts whole rows in the panel's clip height: 500 / 80 truncates to 6, and the range
			// passed to MoveOnGrid runs from 0 to 7, so a partly visible row also staggers.
			int cellsPerScreen = (int)(scrollView.panel.finalClipRegion.w/m_Grid.cellHeight);

			// Make new items enter from the right
			yield return StartCoroutine( MoveOnGrid( firstVis, firstVis + cellsPerScreen + 1 ) );
		
			// Set only after the entry wipe completes, so UpdateGrid does not start adding rows
			// during it.
			showingGrid = true;
		}
		else
		{
			// Removing the handlers before adding them keeps a repeat visit from subscribing
			// twice.
			EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent -= AlertCancelled;
			EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent += AlertCancelled;
			rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get("INVITE_FRIEND_TITLE"), Localization.Get("INVITE_FRIENDS_NO_FRIENDS"), new string[]{Localization.Get("BUTTON_OK")} );
		}
	}

	
	private void AddInviteFriend( int index, bool startOff )
	{
		// Rows stack downward by cell height: with a cellHeight of 80, index 3 sits at y = -240.
		float pos = -m_Grid.cellHeight*index;
		
		// Save the given friend seperately from the facebook friend so we can select them
		rcFacebookFriend		facebookFriend = rcObjectMgr.facebookManager.FacebookManager.InvitableFriends[index];
		InviteFriend friend = new InviteFriend( facebookFriend );
		inviteFriends.Add( friend );
		
		
		// Make the grid entry
		GameObject elementGO					= (GameObject)Instantiate(leaderboardEntryPrefab);
		elementGO.transform.parent 				= m_Grid.transform;
		elementGO.transform.localScale			= Vector3.one;
		elementGO.transform.localPosition		= new Vector3(0, pos, 0);
		rcScrollElementWidthSetter widthSetter	= elementGO.GetComponent<rcScrollElementWidthSetter>();
		// The width setter uses this proxy widget for the row's width.
		widthSetter.proxy						= ScrollObjProxy;
		rcInviteFriendElement element			= elementGO.GetComponent<rcInviteFriendElement>();
		element.picture.mainTexture						= friend.picture;
		element.playerName.text							= friend.name;
		element.tick.gameObject.SetActive( false );
		// The row passes this index back to OnFriendPressed.
		element.index							= index;
		element.parentScreen					= this;
		element.isSelected						= false;
		
		if( startOff )
			m_ScreenWiper.MoveOffScreenImmediateH( elementGO, rcScreenWiper.AnchorType.Right, rcScreenWiper.ScreenSide.Right, -1 );
		
		gridItems.Add(element);

	}
	
	
	/// <summary>
	/// Returns false at the first friend without a profile picture; with no friends it returns
	/// true.
	/// </summary>
	private bool HasReceivedAllProfilePictures()
	{
		for( int i=0; i<rcObjectMgr.facebookManager.FacebookManager.InvitableFriends.Count; i++ )
		{
			rcFacebookFriend facebookFriend = rcObjectMgr.facebookManager.FacebookManager.InvitableFriends[i];
			if( facebookFriend.profilePicture == null )
				return false;
		}
		
		return true;
	}
	
	
	/// <summary>
	/// Builds the number plus a localised ordinal suffix from its last digit: 21 gets POSITION_1ST,
	/// 23 gets POSITION_3RD, while 11, 12, 13 and any other last digit get POSITION_4TH.
	/// </summary>
	private string GetPositionLabel( int pos )
	{
		string positionLabel =  string.Empty;
		positionLabel = pos.ToString();
		int lastDigit = pos%10;
        if( lastDigit == 1 || lastDigit == 2 || lastDigit == 3 )
        {
            if( pos!=11 && pos!=12 && pos!=13 )
            {
                if( lastDigit == 1 ) positionLabel += Localization.Get("POSITION_1ST");
                if( lastDigit == 2 ) positionLabel += Localization.Get("POSITION_2ND");
                if( lastDigit == 3 ) positionLabel += Localization.Get("POSITION_3RD");
            }
            else
				positionLabel += Localization.Get("POSITION_4TH");
        }
        else
			positionLabel += Localization.Get("POSITION_4TH");
		
		return positionLabel;
	}
	
	/// <summary>
	/// Entering, the first frame resets state and starts CreateGrid. Leaving, once the transition
	/// completes, it stops wipes, destroys the row objects and clears the shared friend list.
	/// </summary>
	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode )
	{
		base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );
		
		if( zDirection > 0 )
		{
			if( zFirstFrame )
			{
				// Cleared here, while gridItems is cleared in CreateGrid, so both lists start
				// empty and row indices stay aligned.
				inviteFriends.Clear();
				commonScreenUI.SetPageTitle( Localization.Get("INVITE_FRIEND_SEND_BUTTON") );
				showing = true;
				showingGrid = false;
				StartCoroutine( CreateGrid() );
			}
	
			if( zDone )
			{}
		}
		else
		{
			if( zFirstFrame )
			{
				showing = false;
			}
			
			if( zDone )
			{
				m_ScreenWiper.StopAllWipes();
				
				for( int i=0; i<gridItems.Count; i++ )
					DestroyImmediate( gridItems[i].gameObject );
				
				gridItems.Clear();
				
				// Clears the manager's list itself, so anything else reading it also sees it empty
				// until it is fetched again.
				rcObjectMgr.facebookManager.FacebookManager.InvitableFriends.Clear();
			}
		}
		
	}
	
	/// <summary>
	/// Called by a row when ticked or unticked: a tick adds its index if absent and an untick
	/// removes it. The invite button is shown only while at least one friend is selected.
	/// </summary>
	public void OnFriendPressed( int index, bool active )
	{
		if( active )
		{
			if( !friendsSelected.Contains(index) )
				friendsSelected.Add( index );
		}
		else
			friendsSelected.Remove( index );
		
		InviteButton.SetActive( friendsSelected.Count > 0 );
	}
}
