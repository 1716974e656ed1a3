/*
 * Shows a standings table. StandingData holds one row, keyed by car number for equality and by
 * position for ordering. UIStanding binds the labels and background sprite of one row object and
 * fills them from a StandingData, styling the user's own car apart from the others; Move and
 * Update(float) can then slide the row vertically between two slots. rcRTMStandingsBase builds one
 * UIStanding for each entry from children under a grid root, records which index holds the
 * player's car, and scrolls the parent scroll view so that row can be seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Equality looks only at carNumber and ordering only at position, so List.Sort orders rows by
/// position while Contains or IndexOf finds a row by its car.
/// </summary>
public class StandingData : System.IEquatable<StandingData>, System.IComparable<StandingData> {
	public int position;
	
	public int carNumber;
	public string teamName = string.Empty; 
	public string positionString = string.Empty; //might override default position string e.g. DQ and DNF, =
    public int points;
	public rcVehicleFactory.eCarType carType = rcVehicleFactory.eCarType.MAX;
	public int paintConfigIndex = -1;
    public string sponsorName = string.Empty;

	
	public StandingData(int cNumber) {
		carNumber = cNumber;
	}

	public StandingData(int cNumber, int pos){
		carNumber = cNumber;
		position = pos;
	}
	
	/// <summary>
	/// Lets a row be matched against a bare car number without building a StandingData.
	/// </summary>
	public bool Equals(int otherID){
		return carNumber == otherID;
    }

    /// <summary>
    /// Reads other.carNumber directly, so passing null throws a NullReferenceException.
    /// </summary>
    public bool Equals(StandingData other){
		return carNumber == other.carNumber;
	}
	
	public int CompareTo(StandingData other){
		return position.CompareTo(other.position);
	}
}

public class UIStanding {
    private UILabel positionLabel;
	private UILabel teamLabel;
	private UILabel pointLabel;
	private UISprite bgSprite;
	
	private int racerNumber;
	/// <summary>
	/// Vertical offset per slot: slot index 0 sits at -35, index 2 at -105.
	/// </summary>
	private float screenStep = -35;
    /// <summary>
    /// Slide duration in milliseconds, because Update(float) scales deltaTime by 1000.
    /// </summary>
    private float onScreenAnimTime = 500;
	private float prevScreenPos;
	private float nextScreenPos;
	private float timer;
	private int currentPos;

    /// <summary>
    /// Expects the row object to carry a UISprite and to have children named LabelPosition,
    /// LabelName and LabelPoints; if any child is absent, Find returns null and GetComponent
    /// throws.
    /// </summary>
    public UIStanding(Transform root) {
        container = root.gameObject;
		positionLabel = root.transform.Find("LabelPosition").GetComponent<UILabel>();
		teamLabel = root.transform.Find("LabelName").GetComponent<UILabel>();
		pointLabel = root.transform.Find("LabelPoints").GetComponent<UILabel>();
		bgSprite = root.GetComponent<UISprite>();
	}

	public GameObject container { get; private set; }

	/// <summary>
	/// Hides every part of the row while leaving the container active.
	/// </summary>
	public void InitInvisible(){
		positionLabel.enabled = false;
		teamLabel.enabled = false;
		pointLabel.enabled = false;
		bgSprite.enabled = false;
	}
	
	void SetPlayerStyle(){
        positionLabel.color = Color.black;
        teamLabel.color = Color.black;
        pointLabel.color = Color.black;

        bgSprite.spriteName = "border_multipurpose_white";
        bgSprite.color = Color.white;
	}
	
	/// <summary>
	/// Matches the player style except that the background is tinted with a fixed RGB colour.
	/// </summary>
	void SetRivalStyle(){
        positionLabel.color = Color.black;
        teamLabel.color = Color.black;
        pointLabel.color = Color.black;

        bgSprite.spriteName = "border_multipurpose_white";
        bgSprite.color = new Color(43/255.0f, 124/255.0f, 255/255.0f);
    }
	
	void SetOtherStyle(){
        positionLabel.color = Color.white;
		teamLabel.color = Color.white;
        pointLabel.color = Color.white;

        bgSprite.spriteName = "button_base2_dark";
        bgSprite.color = Color.white;
    }

	/// <summary>
	/// Re-enables every part, so a row hidden by InitInvisible becomes visible again. For the
	/// user's own car the team name comes from the user's game data and not from data.teamName.
	/// With showPlus, 12 points reads "+12".
	/// </summary>
	public void Init (StandingData data, StandingData dataAbove, bool showPlus, bool doEquals) {
		positionLabel.enabled = true;
		teamLabel.enabled = true;
		pointLabel.enabled = true;
		bgSprite.enabled = true;
		
		if (data.carNumber == rcObjectMgr.playerSettings.userCarNumber) {
			SetPlayerStyle();
		}
		else
			SetOtherStyle();


		SetPosition(data, dataAbove, doEquals);

        if(data.carNumber == rcObjectMgr.playerSettings.userCarNumber)
			teamLabel.text = rtmGameData.Instance.user.userTeam.teamName;
		else
			teamLabel.text = data.teamName;
		
		pointLabel.text = (showPlus ? "+" : string.Empty) + data.points.ToString();
	}
	
	/// <summary>
	/// Stores the slot without redrawing the position label; points of zero or less blank the
	/// points label.
	/// </summary>
	public void Update(int position, int points=0){
		currentPos = position;

		pointLabel.text = points>0 ? points.ToString() : string.Empty;
	}
	
	/// <summary>
	/// Example: Move(0, 2) slides from -35 to -105. Resetting timer restarts the slide from
	/// prevPos.
	/// </summary>
	public void Move(int prevPos, int currentPos){
		prevScreenPos = screenStep * (prevPos+1);
		nextScreenPos = screenStep * (currentPos+1);
		timer = 0f;
	}

	/// <summary>
	/// Mathf.Lerp clamps its fraction, so once 500 ms have passed the row stays at nextScreenPos.
	/// Only y is changed, and x and z are kept.
	/// </summary>
	public void Update(float deltaTime){
		timer += deltaTime*1000;
		
		float yPos = Mathf.Lerp(prevScreenPos, nextScreenPos, timer/onScreenAnimTime);
		
		container.transform.localPosition = new Vector3(container.transform.localPosition.x, yPos, container.transform.localPosition.z);
	}

	/// <summary>
	/// currentPos is zero-based, so slot 1 gives "2" followed by POSITION_2ND. Every place from 4th
	/// on uses the POSITION_4TH suffix.
	/// </summary>
	void SetPositionLabel(){
        string positionText = string.Empty;

		int toPositionString = currentPos + 1;
		positionText = toPositionString.ToString();
		switch(toPositionString){
		case 1:
            positionText += Localization.Get("POSITION_1ST");
			break;
		case 2:
            positionText += Localization.Get("POSITION_2ND");
			break;
		case 3:
            positionText += Localization.Get("POSITION_3RD");
			break;
		default:
            positionText += Localization.Get("POSITION_4TH");
			break;
		}

        positionLabel.text = positionText;
	}

	void SetPositionLabelString(string str){
		positionLabel.text = str;
	}

	public float GetHeight(){
        return bgSprite.height;
	}

	/// <summary>
	/// An explicit positionString such as DQ takes precedence. Failing that, with doEquals, a row
	/// whose points equal the row above shows "=". Otherwise the numeric ordinal is drawn from
	/// data.position.
	/// </summary>
	public void SetPosition(StandingData data, StandingData dataAbove, bool doEquals) {
	    string positionString = data.positionString;
	    currentPos = data.position;

	    if (doEquals && string.IsNullOrEmpty(positionString) && dataAbove != null && data.points == dataAbove.points) {
	        positionString = "=";
	    }

	    timer = 1.0f; // display at end position
			
		if(string.IsNullOrEmpty(positionString)) {
			SetPositionLabel();
		} else {
			SetPositionLabelString(positionString);		
		}
	}
}

public class rcRTMStandingsBase {
	
    public List<UIStanding> standings { get; private set; }
    public int playerIndex { get;  private set; }
	
	private List<string> teamNames;

    private Transform gridRoot;

    public rcRTMStandingsBase (Transform root){
        gridRoot = root;
		
        standings = new List<UIStanding>();
    }
	
	/// <summary>
	/// Returns the player's index minus 5, clamped at 0. A player at index 7 gives 2, at index 3
	/// gives 0. If the player is absent, playerPos stays 5, which also gives 0. When the car number
	/// appears more than once, the last match wins.
	/// </summary>
	int GetRaceDisplayStart(List<StandingData> prevStandings){
		uint numCharsToShow = 5; // 4 rivals and the player
		int playerPos = (int)numCharsToShow;
		for(int i=0; i<prevStandings.Count; i++) {
			if(prevStandings[i].carNumber == rcObjectMgr.playerSettings.userCarNumber) {
				playerPos = i;
			}
		}
		
		int startIdx = playerPos - 5;
		int adjustment = startIdx<0 ? Mathf.Abs(startIdx) : 0;
		startIdx += adjustment;
		
		return startIdx;
	}

	/// <summary>
	/// Entry i binds to the child "StandingElement" + (i+11), so the first row uses
	/// StandingElement11. Rows are appended to standings without clearing it, so calling Init again
	/// adds duplicates. playerIndex keeps its earlier value if the player's car is absent.
	/// </summary>
	public void Init(List<StandingData> prevStandings, bool showPlus, float cellHeight, bool doEquals){
        int playerCarNumber = rcObjectMgr.playerSettings.userCarNumber;
        for (int i = 0; i < prevStandings.Count; i++) {
            UIStanding standing = new UIStanding(gridRoot.Find("StandingElement" + (i+11)));
			
			if(i < prevStandings.Count) {
				standing.Init(prevStandings[i], i>0 ? prevStandings[i-1] : null, showPlus, doEquals);
			} else {
				standing.InitInvisible();
			}
			
			if(prevStandings[i].carNumber == playerCarNumber) {
				playerIndex = i;
			}
			standings.Add(standing);
        }
	}
	
	/// <summary>
	/// Example: a 350-high clip region with 35-high cells gives 10 visible rows, a scroll limit of
	/// 20-10=10 rows and myPosFromBottom 8. myPos 12 exceeds 9, so the view scrolls 4 cells. A
	/// larger myPos is capped at 10 cells.
	/// </summary>
	public void ResetScrollView(int myPos, float cellHeight){
		UIScrollView scrollView = gridRoot.parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		
		int visibleItems = (int)(scrollView.panel.finalClipRegion.w/cellHeight);
		int itemsToScroll = 20-visibleItems;
		int itemsToScrollPlayer = 0;
		int myPosFromBottom = visibleItems-2;
		if(myPos>(myPosFromBottom+1)){
			itemsToScrollPlayer = myPos-myPosFromBottom;
		}
		
		if(itemsToScrollPlayer>itemsToScroll){
			itemsToScrollPlayer = itemsToScroll;
		}
		
		scrollView.MoveRelative(new Vector3(0, cellHeight*itemsToScrollPlayer, 0));
	}

    public UIScrollView GetScrollView(){
        return gridRoot.parent.GetComponent<UIScrollView>();
    }
	
	public void Animate(List<int> currentStandings){
		
	}
}
