/*
 * Shows a leaderboard of best pitstop times for Facebook friends plus the player.
 * DisplayLeaderboards shows a chooser. DoUpdate, called from outside, turns a chooser click into
 * DisplayLeaderboard, which builds one row per entry, sets the scrollbar to the player's row and
 * wipes the list on from the left. DismissLeaderboards wipes the list off, and a coroutine resets
 * the state once the wipe finishes. Start records the list's on-screen x and moves it off-screen
 * so later wipes can bring it back to that spot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class rcRTMLeaderboards : MonoBehaviour 
{
	public UIScrollView					m_LeaderboardsScrollView;
	public GameObject					m_scrollViewContainer;
	public UIScrollBar					m_LeaderboardsScrollBar;
	public rcScreenWiper				m_ScreenWiper;
	public Camera						popupsCamera;
	public rcFadePanel					m_FadePanel;
	public UILabel						m_LeaderboardTitle;
	public GameObject					chooseScreen;
	
	public rcRTMButton					m_LeaderboardsBackBtb;
	
	private rcGameController			m_gameController;
	
	/// <summary>
	/// Vertical spacing between rows; rows are placed this far apart going downward from y 0.
	/// </summary>
	private const int					c_scrollViewElementOffset = 100;
	private int							m_playerElementPos;
	private List<rcLeaderboardsSVButton> m_leaderboardElements;
	private float						m_scrollViewContainerInitialPos;
	private bool						m_displayingLeaderboards;
	private string						m_localisedNotYetPosted;
	
	void Start()
	{
		m_LeaderboardsBackBtb.gameObject.SetActive(false);
		m_LeaderboardsScrollBar.gameObject.SetActive(false);
		
		m_gameController = FindObjectOfType<rcGameController>();
		UIRoot uiRoot = m_gameController.CommonScreenUI.uiRoot.GetComponent<UIRoot>();
		
		if(uiRoot)
		{
			m_ScreenWiper.Initialise(popupsCamera, uiRoot); 
		}
		else
		{
		}
		
		CacheTranslatedStrings();
		
		m_scrollViewContainerInitialPos = m_scrollViewContainer.transform.position.x;
		
		m_LeaderboardsScrollBar.gameObject.SetActive(true);
		m_scrollViewContainer.SetActive(true);
		m_scrollViewContainerInitialPos = m_scrollViewContainer.transform.position.x;
		m_ScreenWiper.MoveOffScreenImmediateH(m_scrollViewContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, -1);
		chooseScreen.SetActive(false);
		m_LeaderboardTitle.gameObject.SetActive(false);
	}
	

	
	/// <summary>
	/// The three choices are checked in the order listed, and a click is acted on only when no wipe
	/// animation is running and no popup is open. The index changes only the title number; the rows
	/// come from the same friend scores.
	/// </summary>
	public void DoUpdate()
	{
		if(rcObjectMgr.gameController.CommonScreenUI.OnClicks.Contains(rcRTMButton.eButton.ChooseLeaderboard_PitstopTyres) &&
					!rcObjectMgr.gameController.CommonScreenUI.ScreenWiper.AnimsInProgress && 
					!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			DisplayLeaderboard(0);	
		}
		else if(rcObjectMgr.gameController.CommonScreenUI.OnClicks.Contains(rcRTMButton.eButton.ChooseLeaderboard_PitstopFuel) &&
					!rcObjectMgr.gameController.CommonScreenUI.ScreenWiper.AnimsInProgress && 
					!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			DisplayLeaderboard(1);	
		}
		else if(rcObjectMgr.gameController.CommonScreenUI.OnClicks.Contains(rcRTMButton.eButton.ChooseLeaderboard_PitstopZalneren) &&
					!rcObjectMgr.gameController.CommonScreenUI.ScreenWiper.AnimsInProgress && 
					!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{
			DisplayLeaderboard(2);	
		}
	}
	
	public void DismissLeaderboards()
	{
		m_LeaderboardTitle.gameObject.SetActive(false);
		chooseScreen.SetActive(false);
		
		m_FadePanel.Deactivate(false);
		m_ScreenWiper.WipeOffScreenHorizontal(m_scrollViewContainer, 0.3f, 0, 0, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre);
		StartCoroutine(hideLeaderboards_Coroutine());
	}
	
	/// <summary>
	/// Waits for the wipe-off to finish before clearing the displaying flag, so DisplayLeaderboard
	/// cannot rebuild the list mid-animation.
	/// </summary>
	IEnumerator hideLeaderboards_Coroutine()
	{
		while (m_ScreenWiper.AnimsInProgress)
		{
			yield return null;
		}

		m_LeaderboardsBackBtb.gameObject.SetActive(false);
		m_displayingLeaderboards = false;
		
		m_leaderboardElements.Clear();

	}
	
	public void DisplayLeaderboards()
	{
		m_LeaderboardsBackBtb.gameObject.SetActive(true);
		
		chooseScreen.SetActive(true);
		m_FadePanel.Activate();
	}
	
	/// <summary>
	/// Ignored while a leaderboard is already shown. The best time is posted before the list is
	/// built from friend data.
	/// </summary>
	public void DisplayLeaderboard(int index)
	{
		if(!m_displayingLeaderboards)
		{
			m_LeaderboardTitle.gameObject.SetActive(true);
			m_LeaderboardTitle.text = "Leaderboard "+(index+1);
			
			rcObjectMgr.facebookManager.TurnOnRefresh();
			rcObjectMgr.facebookManager.PostBestTime();
			
			setupLeaderboard();
			
			m_LeaderboardsScrollBar.gameObject.SetActive(true);
			m_scrollViewContainer.gameObject.SetActive(true);
			
			//set the scroll view to be at the player's pos
			setScrollViewToPos(m_playerElementPos);
			m_ScreenWiper.WipeOnScreenHorizontal(m_scrollViewContainer, m_scrollViewContainerInitialPos,0.3f,0,0);

			m_displayingLeaderboards = true;
			
			chooseScreen.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets the scrollbar to the player's 1-based rank divided by the row count: rank 3 of 10 gives
	/// 0.3, and the last row gives 1.0. Does nothing when there are no rows.
	/// </summary>
	private void setScrollViewToPos(int zPos)
	{
		if(m_leaderboardElements.Count > 0)
		{
			rcLeaderboardsSVButton e1 = m_leaderboardElements[0];
			float height = e1.m_backgroundSprite.height;
			
			Vector3 vec = rcObjectMgr.gameController.CommonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0, height, 0));
			float y = Mathf.Abs(e1.transform.InverseTransformPoint(vec).y);

			float sizeOfElements = y * m_leaderboardElements.Count + c_scrollViewElementOffset * (m_leaderboardElements.Count + 1);

			float percentScrolled = (float)zPos / (float)m_leaderboardElements.Count;
			float truePercentScrolled = percentScrolled * sizeOfElements / sizeOfElements;
			m_LeaderboardsScrollBar.value = truePercentScrolled;
		}
	}
	
	void destroyLeaderboard()
	{
		//get rid of all children
		foreach (Transform t in m_scrollViewContainer.transform)
		{
			GameObject.Destroy(t.gameObject);
		}
	}
	
	void setupLeaderboard()
	{
		destroyLeaderboard();
		
		List<rcFacebookFriend> friendsList = new List<rcFacebookFriend>();
		
		foreach (rcFacebookFriend friend in rcObjectMgr.facebookManager.FacebookManager.Friends)
		{
			friendsList.Add(friend);
		}
		
		rcFacebookFriend me = rcObjectMgr.facebookManager.FacebookManager.Me.CreateShallowCopy();
		// A positive local best replaces the player's copied score when it is lower, or when the
		// copy has no score.
		if (rcObjectMgr.playerSettings.bestPitstopTime > 0)
		{
			if (rcObjectMgr.playerSettings.bestPitstopTime < me.globalScore || me.globalScore == 0)
			{
				me.globalScore = rcObjectMgr.playerSettings.bestPitstopTime;
			}
		}
		friendsList.Add(me);
		
		// Sorts ascending so lower times rank higher, with zero (no posted time) placed after
		// every nonzero score. Example: 0, 45000, 38000 sorts to 38000, 45000, 0.
		friendsList.Sort
		(
			(rcFacebookFriend f1, rcFacebookFriend f2) =>
			{
				if (f1.globalScore == f2.globalScore)
				{
					return 0;
				} 
				else if (f1.globalScore == 0)
				{
					return 1;
				}
				else if (f2.globalScore == 0)
				{
					return -1;
				}
				
				return f1.globalScore.CompareTo(f2.globalScore);

			}
		);
		
		// Special case - move the 'Me' player to the bottom of the zero scores
		if(me.globalScore == 0)
		{
			// The player is reinserted at the index of the first unscored entry, which puts them
			// ahead of the other unscored friends. If no unscored entry remains, the player is
			// appended.
			friendsList.Remove(me);
			for (int i=0; i<friendsList.Count; i++)
			{
				if(friendsList[i].globalScore == 0)
				{
					friendsList.Insert(i, me);
					break;
				}
			}
			if (!friendsList.Contains(me))
			{
				friendsList.Add(me);
			}
		}
		
		m_leaderboardElements = new List<rcLeaderboardsSVButton>();
		UnityEngine.Object leadeboardsButton = Resources.Load("SystemPrefabs/LeaderboardsSVElement");

		int rank = 0;
		float localYPos = 0;
		
		
		
		foreach (rcFacebookFriend friend in friendsList)
		{
			GameObject leadeboardsButtonObj = (GameObject)Instantiate(leadeboardsButton);

			leadeboardsButtonObj.transform.parent = m_scrollViewContainer.transform;
			leadeboardsButtonObj.transform.localPosition = new Vector3(0f, localYPos, 0);
			leadeboardsButtonObj.transform.localScale = Vector3.one;
			
			rcLeaderboardsSVButton leadeboardsButtonR = leadeboardsButtonObj.GetComponent<rcLeaderboardsSVButton>();
			
			string bestTime = String.Empty;
			
			if(friend.globalScore != 0)
			{
				// Scores are divided by 1000 and shown with two decimals, so 38250 becomes 38.25.
				bestTime = (friend.globalScore / 1000.0f).ToString("0.00");
			}
			else
			{
				bestTime = m_localisedNotYetPosted;
			}
			
			// Rank is pre-incremented so ranks start at 1; the last argument is false only for the
			// player's own row.
			leadeboardsButtonR.SetupSVButton(friend.Name, bestTime, ++rank, friend.profilePicture, (friend != me));
			m_leaderboardElements.Add(leadeboardsButtonR);
			
			// Stores the player's 1-based rank for setScrollViewToPos.
			if (friend == me)
			{
				m_playerElementPos = rank;
			}
			
			localYPos -= c_scrollViewElementOffset;
		}
		
		m_LeaderboardsScrollView.UpdateScrollbars();
	}
	
	void CacheTranslatedStrings()
	{
		m_localisedNotYetPosted = Localization.Get("MESSAGE_FACEBOOK_NOT_YET_POSTED");
	}

}
