/*
 * Static helpers for NGUI leaderboards: cached ordinal position labels, score formatting, a
 * competition popup and the CreateLeaderboard coroutine. That coroutine wipes the previous rows
 * off and turns Facebook friends or global entries into LeaderboardFriend records. It sorts them
 * by ascending score with unscored entries last, builds a row per record from one of two prefabs,
 * scrolls so the player's row sits near the centre and slides the rows in through MoveOnGrid.
 * gridMoving is true while it runs, and the caller's gridItems list is emptied and refilled with
 * the new rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rtmLeaderboardHelper : MonoBehaviour{
	/// <summary>
	/// Loaded once from Resources in the static constructor; the second prefab is used only for the
	/// player's own row.
	/// </summary>
	static GameObject leaderboardEntryPrefab;
	static GameObject leaderboardEntryPrefabPlayer;
	/// <summary>
	/// Caches each position's label so its string and localization lookups are built only once.
	/// </summary>
	static Dictionary<int, string> positionDictionary;

	public enum LeaderboardType
{
		PitstopTyres = 0,
		PitstopFuel = 1,
		ZalneRenFastestLapFriends = 2,
		ZalneRenSlalom = 3,
		ZalneRenFastestLapGlobal = 4,
		None = 5,
}
	
	static rtmLeaderboardHelper ()
	{
		positionDictionary = new Dictionary<int, string>();
		
		leaderboardEntryPrefab = (GameObject)Resources.Load("SystemPrefabs/LeaderboardStandingElement");
		leaderboardEntryPrefabPlayer = (GameObject)Resources.Load("SystemPrefabs/LeaderboardStandingElementPlayer");
	}

	/// <summary>
	/// Appends an ordinal suffix chosen by the last digit, with 11 to 13 taking POSITION_4TH: 1 and
	/// 21 get POSITION_1ST, 22 gets POSITION_2ND, and 12 and 14 get POSITION_4TH.
	/// </summary>
	public static string GetPositionLabel(int pos)
	{
		string positionText = string.Empty;
		if(!positionDictionary.TryGetValue(pos, out positionText))
		{			
			positionText = pos.ToString();
			int rem = pos%10;
			if(rem == 1 || rem == 2 || rem == 3)
			{
				if(pos != 11 && pos != 12 && pos != 13)
				{
					switch(rem)
					{
					case 1:
						positionText += Localization.Get("POSITION_1ST");
						break;
						
					case 2:
						positionText += Localization.Get("POSITION_2ND");
						break;
						
					case 3:
						positionText += Localization.Get("POSITION_3RD");
						break;
					}
				}
				else
				{
					positionText += Localization.Get("POSITION_4TH");
				}
			}
			else
			{
				positionText += Localization.Get("POSITION_4TH");
			}
			
			// Add cannot meet a duplicate key, because it is reached only when TryGetValue missed.
			positionDictionary.Add (pos, positionText);
		}
		
		return positionText;
	}
	
	
	
	/// <summary>
	/// Data for one leaderboard row; score is in milliseconds, lower is better, and 0 means no
	/// score.
	/// </summary>
	public class LeaderboardFriend
	{
		public string id;
		public string name;
		public Texture2D picture;
		public string scoreStr;
		public int score = 0;
		public int rank = 0;
		
		
		/// <summary>
		/// Used without a Facebook record: only the player gets a score, taken from the local best
		/// for the board when positive. Everyone else, and the board types not listed, keep 0 and
		/// show the not-yet-posted text.
		/// </summary>
		public LeaderboardFriend(LeaderboardType leaderboardType, string zid, string zName, Texture2D zPicture, bool isPlayer)
		{
			id = zid;
			name = zName;
			picture = zPicture;
			
			switch(leaderboardType)
			{
			case LeaderboardType.PitstopTyres:
				if(isPlayer && rcObjectMgr.playerSettings.bestPitstopTime > 0 )
				{
					score = (int)rcObjectMgr.playerSettings.bestPitstopTime;
				}
				break;
			case LeaderboardType.PitstopFuel:
				if(isPlayer && rcObjectMgr.playerSettings.bestFuelTime > 0 )
				{
					score = (int)rcObjectMgr.playerSettings.bestFuelTime;
				}
				break;
			case LeaderboardType.ZalneRenFastestLapFriends:
				if(isPlayer && rcObjectMgr.playerSettings.bestFastestLapTimeMS > 0 )
				{
					score = (int)rcObjectMgr.playerSettings.bestFastestLapTimeMS;
				}
				break;
			case LeaderboardType.ZalneRenSlalom:
				if(isPlayer && rcObjectMgr.playerSettings.bestGatesTimeMS > 0 )
				{
					score = (int)rcObjectMgr.playerSettings.bestGatesTimeMS;
				}
				break;
			}
			
			// The division here and the rounding in GetScoreString cancel out, so 12345 ms becomes
			// 12.345 s and then 12345 again.
			scoreStr = GetScoreString(leaderboardType, ((float)score)/1000.0f);
		}
		
		
		
		/// <summary>
		/// Starts from the stored score: the global score for the tyre and global lap boards, and a
		/// named per-level high score for the others. For the player, the local best replaces it
		/// when positive and either lower or the stored score is 0; stored 52000 and local 49500
		/// give 49500.
		/// </summary>
		public LeaderboardFriend(rcFacebookFriend facebookFriend, LeaderboardType leaderboardType, bool isPlayer, bool isGlobal)
		{
			id = facebookFriend.id;
			name = facebookFriend.Name;
			picture = facebookFriend.profilePicture;
			switch(leaderboardType)
			{
			case LeaderboardType.PitstopTyres:
				score = (int)facebookFriend.globalScore;
				
				if(isPlayer && rcObjectMgr.playerSettings.bestPitstopTime > 0 )
				{
					if(rcObjectMgr.playerSettings.bestPitstopTime < score || score == 0)
					{
						score = (int)rcObjectMgr.playerSettings.bestPitstopTime;
					}
				}
				break;
			case LeaderboardType.PitstopFuel:
				score = facebookFriend.GetLevelHighScore("PitstopFuel");
				if(isPlayer && rcObjectMgr.playerSettings.bestFuelTime > 0 )
				{
					if(rcObjectMgr.playerSettings.bestFuelTime < score || score == 0)
					{
						score = (int)rcObjectMgr.playerSettings.bestFuelTime;
					}
				}
				break;
			case LeaderboardType.ZalneRenFastestLapFriends:
				score = facebookFriend.GetLevelHighScore("ZalneRenFastestLapFriends");
				if(isPlayer && rcObjectMgr.playerSettings.bestFastestLapTimeMS > 0 )
				{
					if(rcObjectMgr.playerSettings.bestFastestLapTimeMS < score || score == 0)
					{
						score = (int)rcObjectMgr.playerSettings.bestFastestLapTimeMS;
					}
				}
				break;
			case LeaderboardType.ZalneRenSlalom:
				score = facebookFriend.GetLevelHighScore("ZalneRenSlalomChallenge");
				if(isPlayer && rcObjectMgr.playerSettings.bestGatesTimeMS > 0 )
				{
					if(rcObjectMgr.playerSettings.bestGatesTimeMS < score || score == 0)
					{
						score = (int)rcObjectMgr.playerSettings.bestGatesTimeMS;
					}
				}
				break;
			case LeaderboardType.ZalneRenFastestLapGlobal:
				score = (int)facebookFriend.globalScore;
				
				if(isPlayer && rcObjectMgr.playerSettings.bestFastestLapTimeMS > 0 )
				{
					if(rcObjectMgr.playerSettings.bestFastestLapTimeMS < score || score == 0)
					{
						score = (int)rcObjectMgr.playerSettings.bestFastestLapTimeMS;
					}
				}
				break;
			}
			
			scoreStr = GetScoreString(leaderboardType, ((float)score)/1000.0f);
		}
		
		
		
		
		public static string GetScoreString(LeaderboardType leaderboardType, float scoreInSecs, bool noScoreText = true)
		{
			//always use GetScoreStringMS instead
			return GetScoreStringMS(leaderboardType, Mathf.RoundToInt(scoreInSecs * 1000.0f), noScoreText);
		}
		
		/// <summary>
		/// 0 gives the not-yet-posted text unless noScoreText is false. Under a minute the seconds
		/// are printed directly, with two decimals for pitstops (8500 gives 8.50) and three for
		/// laps. Otherwise TimeSpan splits the value, so 75230 ms gives 1:15.23 for pitstops and
		/// 1:15.230 for laps.
		/// </summary>
		public static string GetScoreStringMS(LeaderboardType leaderboardType, long scoreInMS, bool noScoreText = true)
		{
			if (noScoreText && scoreInMS == 0)
		    {
				return Localization.Get("MESSAGE_FACEBOOK_NOT_YET_POSTED");
			}
			switch (leaderboardType)
		    {
				case LeaderboardType.PitstopTyres:
				case LeaderboardType.PitstopFuel:
				{
					if (Mathf.Abs(scoreInMS) < 60 * 1000)
					{
						return (scoreInMS * 0.001f).ToString("0.00");
					}
					// A TimeSpan tick is 100 ns, so one millisecond is 10,000 ticks.
					long ticks = scoreInMS * 10000;
					System.TimeSpan t = new System.TimeSpan(ticks);
					return string.Format("{0}:{1:00}.{2:00}", t.Minutes, t.Seconds, t.Milliseconds / 10);
				}
				case LeaderboardType.ZalneRenFastestLapFriends:
				case LeaderboardType.ZalneRenSlalom:
				case LeaderboardType.ZalneRenFastestLapGlobal:
				{
					if (Mathf.Abs(scoreInMS) < 60 * 1000)
					{
						return (scoreInMS * 0.001f).ToString("0.000");
					}
					long ticks = scoreInMS * 10000;
					System.TimeSpan t = new System.TimeSpan(ticks);
					return string.Format("{0}:{1:00}.{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
				}
				// None, or any other value without a format, shows the not-yet-posted text.
				default:
				{
					return Localization.Get("MESSAGE_FACEBOOK_NOT_YET_POSTED");
				}
			}
		}
	}


	/// <summary>
	/// Waits a frame at a time while any popup is open, then shows a Yes/No popup. Its OK button
	/// dismisses the popup and its terms button opens the terms URL in a web view. The competition
	/// text is marked as seen as soon as the popup is shown.
	/// </summary>
	public static IEnumerator ShowCompetitionPopup()
	{
		while(rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			yield return null;
		}
		
		// Day, abbreviated month name and four-digit year, formatted with the current culture.
		string closingDateStr = rcObjectMgr.playerSettings.ZalneRenFastestLapGloablLeaderboardCloseDateTime.ToString("d MMM yyyy");
		
		string originalTitle = "COMP_TITLE";
		string msg;
		
		// Once the competition has closed, COMP_CLOSED takes the prize's place; the closing date is
		// filled in either way.
		if(rcObjectMgr.playerSettings.IsCompetitionOpen(System.DateTime.Now) )
		{
			//still open
			msg = string.Format (Localization.Get("COMP_DESC"), rcObjectMgr.playerSettings.ZalneRenFastestLapCompetitionPrize, closingDateStr);	
		}
		else
		{
			//closed
			msg = string.Format (Localization.Get("COMP_DESC"), Localization.Get("COMP_CLOSED"), closingDateStr);	
		}

		rcRTMYesNoPopupData data = new rcRTMYesNoPopupData(originalTitle, msg, 
		                                                   Localization.Get("BUTTON_OK"), 
		                                                   Localization.Get("COMP_TERMS_BUTTON"), 
		                                                   rcRTMStaffTextureManager.StaffMember.Driver, 0);
		
		data.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
		data.m_NoButtonPressed = delegate { EtceteraAndroid.showWebView(rcObjectMgr.playerSettings.ZalneRenFastestLapCompetitionTCs); };
		data.m_YesButtonPressed = delegate { rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow(); };
		rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, data, 0);
		rcObjectMgr.playerSettings.SeenFastestLapCompetitionText = true;
	}
	
	
	//Returns the effective width of the screen in pixels, based off the NGUI widget size settings
	public static int GetScreenEffectiveWidth(UIRoot root, UIPanel panel)
	{
		//To get corrent width scaling, need to use UIPanel height instead
		float scale = root.manualHeight / panel.height ; 
	
			
			//Get effective width of screen by multipling width of UIMenu panel by this scale
			int effW = (int)(panel.width * scale);
		
		// The panel width is scaled by manualHeight / panel.height and truncated: manualHeight 640
		// with a 1280 by 720 panel gives 1280 × 0.889 = 1137.
		return effW;
	}
	
	
	/// <summary>
	/// Set true at the start of CreateLeaderboard and false only after its final slide-in has
	/// finished.
	/// </summary>
	public static bool gridMoving = false;
	
	public static IEnumerator CreateLeaderboard(rcMonoBehaviourManual parent, 
	                                            LeaderboardType newLeaderboardType, bool isGlobal,
	                                            List<GameObject> gridItems, UIGrid grid, 
	                                            UIWidget scrollObjProxy, rcScreenWiper screenWiper, 
	                                            UIScrollView scrollView, float elementEnterTime, float elementEnterDelay)
	{
		//wipe off current state
		gridMoving = true;
		
		// Each old row slides off to the right by 1.5 times its widget width, then the coroutine
		// waits 1.5 times the enter time so all rows are gone before they are destroyed.
		if(gridItems.Count > 0)
		{
			for(int i=0; i<gridItems.Count; i++)
			{
				//wipeOff
				screenWiper.WipeOffScreenHorizontal(gridItems[i], 
				                                    elementEnterTime, 0.0f,0.0f, 
				                                    rcScreenWiper.ScreenSide.Right, rcScreenWiper.AnchorType.Centre, gridItems[i].GetComponent<UIWidget>().width * 1.5f);
			}
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( elementEnterTime * 1.5f ));
		}
		else
		{
			yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( 0.1f ));
		}
		
		//destroy current state
		for (int i=0; i<gridItems.Count; i++)
		{
			// Rows are destroyed at once and gridItems is cleared, so afterwards the caller's list
			// holds only the rows built below.
			GameObject.DestroyImmediate(gridItems[i]);
		}	
		
		gridItems.Clear();

		
		List<LeaderboardFriend> leaderboardFriends = new List<LeaderboardFriend>();
		LeaderboardFriend fMe = null;
		
		// Friends mode lists every friend plus the player, built from Me with isPlayer true so the
		// local best can improve the player's score. All entries get rank -1, so their position
		// comes from list order.
		if(!isGlobal)
		{
			foreach(rcFacebookFriend friend in rcObjectMgr.facebookManager.FacebookManager.Friends)
			{
				LeaderboardFriend f = new LeaderboardFriend(friend, newLeaderboardType, false, isGlobal);
				f.rank = -1;
				leaderboardFriends.Add(f);
			}
			
			//Add the player to the list explicitly
			fMe = new LeaderboardFriend(rcObjectMgr.facebookManager.FacebookManager.Me, newLeaderboardType, true, isGlobal);
			fMe.rank = -1;
			leaderboardFriends.Add(fMe);
		}
		else
		{
			List<rcFacebookFriend> usersToDisplay = new List<rcFacebookFriend>();
			// Global entries are looked up by the enum name, e.g. "ZalneRenFastestLapGlobal".
			usersToDisplay = rcObjectMgr.facebookManager.FacebookManager.GlobalLeaderboardEntries[newLeaderboardType.ToString()];
			
			// Global entries keep the stored ranked position, which is shown as rank plus one
			// below.
			for(int i=0; i<usersToDisplay.Count;++i)
			{
				rcFacebookFriend user = usersToDisplay[i];
				LeaderboardFriend f = new LeaderboardFriend(user, newLeaderboardType, false, isGlobal);
				f.rank = user.rankedPosition;
				leaderboardFriends.Add(f);
			}
		}
		
		// Sorts ascending by score with every 0 after all positive scores, so 0, 5200, 4800
		// becomes 4800, 5200, 0. List.Sort is unstable, so equal scores may come out in any order.
		leaderboardFriends.Sort(
			(LeaderboardFriend f1, LeaderboardFriend f2) =>
			{
				if (f1.score == f2.score) 
				{
					return 0;
				}
				if (f1.score == 0) 
				{
					return 1;
				}
				if (f2.score == 0) 
				{
					return -1;
				}
				return f1.score.CompareTo(f2.score);
			}
		);
		
		//deal with players auto inserted playerself
		if(fMe != null)
		{
			// An unscored player moves to the first 0 slot, ahead of other unscored entries: 4800,
			// then 0 for A and 0 for the player, becomes 4800, player, A. If no 0 remains after
			// removal, the player goes last.
			if(fMe.score == 0)
			{
				//need to insert member in the first score == 0 slot and remove him from the clean list
				bool found = false;
				
				//remove fme fromn list
				leaderboardFriends.Remove(fMe);
				
				
				for(int i=0; i<leaderboardFriends.Count; ++i)
				{
					if(leaderboardFriends[i].score == 0)
					{
						found = true;
						leaderboardFriends.Insert(i, fMe);
						break;
					}
				}
				
				if(!found)
				{
					//add the player to the last spot
					leaderboardFriends.Insert(leaderboardFriends.Count, fMe);
				}
			}
			else
			{
				//all good, the playerself will be in in the list already
			}	
		}
		
		//Create NGUI items		
		
		int playerElementPos = 0;
		float curY = 0;
		for(int i=0; i<leaderboardFriends.Count; ++i)
		{
			LeaderboardFriend f = leaderboardFriends[i];
			
			// The player's row is found by matching the Me id, in global mode too; if no row
			// matches, playerElementPos stays 0 and the view stays at the top.
			bool isMe = (f.id == rcObjectMgr.facebookManager.FacebookManager.Me.id);
			
			if(isMe)
			{
				playerElementPos = i;
			}
						
			GameObject inst = isMe ? GameObject.Instantiate(leaderboardEntryPrefabPlayer) as GameObject	: GameObject.Instantiate(leaderboardEntryPrefab) as GameObject;
			 
			
				
			inst.transform.parent = grid.transform;
			inst.transform.localScale = Vector3.one;
			// Rows stack downward from y 0, one cellHeight apart, and each is then moved off
			// screen to the right so MoveOnGrid can slide it in.
			inst.transform.localPosition = new Vector3(0,curY,0);
						
			
			//set width proxy
			rcScrollElementWidthSetter widthSetter = inst.GetComponent<rcScrollElementWidthSetter>();
			widthSetter.proxy = scrollObjProxy;
			
			rcLeaderboardStandingElement element = inst.GetComponent<rcLeaderboardStandingElement>();
				
			// Rank -1 marks a friends-mode entry, numbered by its sorted index; global entries use
			// their stored rank.
			if(f.rank == -1)
			{
				element.pos.text = GetPositionLabel(i + 1);
			}
			else
			{
				element.pos.text = GetPositionLabel(f.rank + 1);
			}
			
			element.picture.mainTexture = f.picture;
			
			element.playerName.text = f.name;
			element.score.text = f.scoreStr;
			curY -= grid.cellHeight;
			
			//move item off-screen
			screenWiper.MoveOffScreenImmediateH(inst, rcScreenWiper.AnchorType.Right, rcScreenWiper.ScreenSide.Right);
			
			gridItems.Add(inst);
		}
		
		//reset scrollview to top-most position, then make the middle of the scrollvew show as position in ranking
		//example for 5 members
		//0	//SCROLLVIEW TOP (POSITIONS 1 AND 2)
		//1
		//2
		//3
		//4 //SCROLLVIEW BOTTOM (POSITION 5)
		//postion 4 = middle, if we start the scrollview at 3
		//so player in position 4, start from 1 down (zPos - 2) = 2
		//01234
		//account for scrollview returning fractional number of cells on screen - only show half of a cell if the next cell would go off screen
		
		int numCellsOnScreen = (int)(scrollView.panel.finalClipRegion.w / grid.cellHeight);
		// Cells are counted by truncating: a 500-high clip region with 80-high cells gives 6.
		int firstVis = setScrollViewToPos(playerElementPos, numCellsOnScreen, gridItems, grid, scrollView);		
		
		int slowMoveWidthItems = numCellsOnScreen + 1;
		
		//finally wipe on
		yield return parent.StartCoroutine(MoveOnGrid(firstVis, firstVis + slowMoveWidthItems, gridItems, grid, screenWiper, elementEnterTime, elementEnterDelay));
		
		
		gridMoving = false;
	}	
	
	
	//move the leaderboard items on
	private static IEnumerator MoveOnGrid(int slowMoveStartIndex, int slowMoveEndIndex ,
	                              List<GameObject> gridItems, UIGrid grid, 
	                              rcScreenWiper screenWiper, float elementEnterTime, float elementEnterDelay)
	{
		// Every row starts sliding, but the loop waits elementEnterDelay only after rows whose
		// index lies in the inclusive slow range, so rows outside it start together. With a start
		// of 2 and an end of 9 there are eight waits, then one final wait of elementEnterTime.
		for(int i=0; i<gridItems.Count; ++i)
		{
			screenWiper.WipeOnScreenHorizontal(gridItems[i], 
			                                   grid.transform.position.x, 
			                                   elementEnterTime, 
			                                   0.0f, 0.0f);
			
			//Slow move is the centre items to move nicer
			
			if(i >= slowMoveStartIndex && i <= slowMoveEndIndex)
			{
				yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( elementEnterDelay ));
			}
			
		}
		
		//wait for total enter time again
		yield return rcObjectMgr.facebookManager.StartCoroutine( rcUtils.WaitForSecondsFrozen( elementEnterTime ));
	}
	
	
	//sets scrollview position so pos zPos element is in centre for refernce grid
	private static int setScrollViewToPos(int zPos, int numCellsOnScreen, List<GameObject> gridItems, UIGrid grid, UIScrollView scrollView)
	{
		//reset scrollview to top-most position
		scrollView.ResetPosition();
		
		// The largest scroll offset that still fills the view; it is 0 when all rows fit.
		int maxPosition = gridItems.Count - numCellsOnScreen;
		
		if(maxPosition < 0)
		{
			maxPosition = 0;
		}
		
		int posToPutInCentre = 0;
		
		//work out centre of scrollview
		int centreCell = numCellsOnScreen - 3; //ie 1st item then centre 0
		
		// Rows up to index centreCell + 1 need no scrolling. With 20 rows, 6 visible and the
		// player at index 10, maxPosition is 14 and centreCell is 3, so the view scrolls 7 rows
		// and the returned first row is 6. A player at index 3 leaves the view at the top.
		if(zPos > centreCell+1)
		{
			posToPutInCentre = zPos - (centreCell);
		}
		
		if(posToPutInCentre > maxPosition)
		{
			posToPutInCentre = maxPosition;
		}
		
		
		int startShowing = posToPutInCentre - 1;
		if(startShowing < 0)
		{
			startShowing = 0;
		}
		
			// Rows sit at negative y, so moving the content up by whole cells brings later rows
			// into view.
			scrollView.MoveRelative(new Vector3(0, grid.cellHeight * (posToPutInCentre), 0) );
		
		
		return startShowing;
	}
}
