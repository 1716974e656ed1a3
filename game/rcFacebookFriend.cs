using System;
using System.Collections.Generic;

// Class to store information relevant to a single Facebook friend.
public class rcFacebookFriend
{
	/////////////////////////////////////////////////////////////////////////////
	/// rcChallenge
	/// 
	/// A class to hold information relevant to challenge on a particular level.
	/// 
	/// This is used in two different collections - challengesIssuedToMe, which 
	/// contains all the challenges that have been issued by the friend to the 
	/// player, and challengesReceivedFromMe, which contains all the challenges 
	/// that have been issued by the player to the friend.
	/// 
	/// Each collection is keyed by the level name, and each list is sorted by
	/// the timeCreated variable, newest challenge first.
	public class rcChallenge
	{
		public DateTime timeCreated; // The date the challenge was created
		public string objectId; // the unique object id associated with this challenge
		public int score;
		public string levelName;
		public bool shouldRemove;
	}
	
	// Holds information about challenge notifications that have been received 
	// from the player's friend.
	//
	// Challenge notifications represent challenges that this player issued to 
	// the other friend and received a response.  The response IS NOT appended
	// to the rcChallenge class because it is possible to notify multiple times.
	// For example, if one player issues a challenge to another, and the other
	// does not win, that challenge is still in the list of challenges to respond
	// to, and thus another win/loss notification will be sent.
	public class rcChallengeResultNotification
	{
		public bool didWin;
		public string objectId;
	}
	private string name;
	
	public string Name {
		get { return name; } 
		set {
			name = value;
			// A 40-character name becomes its first 30 characters plus "...", 33 in all. A null
			// value throws here.
			if (name.Length > 30) {
				name = name.Substring (0, 30) + "...";
			}
		}
	}

	// This is a unqiue string which is an identifier on facebook server which identifies the friend
	// you can use this id to intract with your own serve to getch the friends meta data.
	public string id;
	
	// To check whether friend is already playing the game.
	public bool installed;
	
	// The overall score of this friend.
	public long globalScore;
	
	// The model picture of the friends.
	public UnityEngine.Texture2D profilePicture;
	
	// The ranked position of this friend.
	public int rankedPosition;

	
	private UnityEngine.Texture2D defaultProfilePicture;
	
	private int numWinsAgainstMe = 0;
	private int numLossesAgainstMe = 0;
	private int numDrawsAgainstMe = 0;
	private int numRemoteWinsAgainstMe = 0;
	private int numRemoteLossesAgainstMe = 0;
	private int numRemoteDrawsAgainstMe = 0;
	private int tempNumWinsAgainstMe = 0;
	private int tempNumLossesAgainstMe = 0;
	private int tempNumDrawsAgainstMe = 0;
	private int tempNumRemoteWinsAgainstMe = 0;
	private int tempNumRemoteLossesAgainstMe = 0;
	private int tempNumRemoteDrawsAgainstMe = 0;
	
	// When a friend opens the app from a challenge, some notifications are added to the challenger's friend data,
	// which can then be fetched and used by the challenger's device.
	private List<rcChallengeResultNotification> tempChallengeResultNotifications = new List<rcChallengeResultNotification>();
	private List<rcChallengeResultNotification> challengeResultNotifications = new List<rcChallengeResultNotification>();
	public List<string> levelScoreObjectIds = new List<string>();
	private Dictionary<string, int> levelHighScores = new Dictionary<string, int>();
	public Dictionary<string, string> levelHighScoresObjectIds = new Dictionary<string, string>();
	public Dictionary<string, List<rcChallenge>> challengesIssuedToMe = new Dictionary<string, List<rcChallenge>>();
	public Dictionary<string, List<rcChallenge>> challengesReceivedFromMe = new Dictionary<string, List<rcChallenge>>();
	
	public void StartChallengeResultNotificationsGet()
	{
		tempChallengeResultNotifications.Clear();
	}
	
	public void EndChallengeResultNotificationsGet()
	{
		challengeResultNotifications = new List<rcChallengeResultNotification>(tempChallengeResultNotifications);
	}
	
	public List<rcChallengeResultNotification> ChallengeResultNotifications
	{
		get
		{
			return challengeResultNotifications;
		}
	}
	
	/// <summary>
	/// Goes into the pending list. ChallengeResultNotifications shows it only after
	/// EndChallengeResultNotificationsGet.
	/// </summary>
	public void AddChallengeResultNotification(bool didWin, string objectId)
	{
		rcChallengeResultNotification not = new rcChallengeResultNotification();
		not.didWin = didWin;
		not.objectId = objectId;
		tempChallengeResultNotifications.Add(not);
	}
	
	/// <summary>
	/// Acts on the published list and matches by reference.
	/// </summary>
	public void RemoveChallengeResultNotification(rcChallengeResultNotification not)
	{
		challengeResultNotifications.Remove(not);
	}
	
	public int NumWinsAgainstMe {
		get {
			return numWinsAgainstMe;
		}
		set {
			numWinsAgainstMe = value;
		}
	}
	public int NumLossesAgainstMe {
		get {
			return numLossesAgainstMe;
		}
		set {
			numLossesAgainstMe = value;
		}
	}
	public int NumDrawsAgainstMe {
		get {
			return numDrawsAgainstMe;
		}
		set {
			numDrawsAgainstMe = value;
		}
	}
	
	public int NumRemoteWinsAgainstMe {
		get {
			return numRemoteWinsAgainstMe;
		}
	}
	public int NumRemoteLossesAgainstMe {
		get {
			return numRemoteLossesAgainstMe;
		}
	}
	public int NumRemoteDrawsAgainstMe {
		get {
			return numRemoteDrawsAgainstMe;
		}
	}
	
	// Function to add id of a score of this friend. 
	// One friend can have as much scores id but object is unique.
	public void AddLevelScoreObjectId(string newId) {
		if (!levelScoreObjectIds.Contains(newId)) {
			levelScoreObjectIds.Add(newId);
		}
	}
	
	public void AddLevelHighScore (string levelName, int newScore) {
		// The latest value always replaces the stored one, even when it is lower.
		if (!levelHighScores.ContainsKey(levelName)) {
			levelHighScores.Add(levelName, newScore);
		} else {
			levelHighScores[levelName] = newScore;
		}
	}
	
	// Function to create a copy of your current friend.
	public rcFacebookFriend CreateShallowCopy() {
		// Counts and ids are copied. The lists, dictionaries and textures stay shared with the
		// original, so changes to challenges through the copy show in both.
		return (rcFacebookFriend) this.MemberwiseClone();
	}
	
	/// <summary>
	/// A remote result also counts in the total, so each remote count is never above its total.
	/// </summary>
	public void AddLossAgainstMe(bool isRemote) {
		tempNumLossesAgainstMe++;
		if (isRemote) {
			tempNumRemoteLossesAgainstMe++;
		}
	}

	public void AddWinAgainstMe(bool isRemote) {
		tempNumWinsAgainstMe++;
		if (isRemote) {
			tempNumRemoteWinsAgainstMe++;
		}
	}

    public void AddDrawAgainstMe(bool isRemote)
    {
        tempNumDrawsAgainstMe++;
        if (isRemote)
        {
            tempNumRemoteDrawsAgainstMe++;
        }
    }
	
	/// <summary>
	/// Starts a tally round. The public counts keep last round's values until
	/// EndGetChallengeResults copies the temp tallies over.
	/// </summary>
	public void StartGetChallengeResults () {
		tempNumLossesAgainstMe = 0;
		tempNumWinsAgainstMe = 0;
        tempNumDrawsAgainstMe = 0;
        
        tempNumRemoteLossesAgainstMe = 0;
		tempNumRemoteWinsAgainstMe = 0;
		tempNumRemoteDrawsAgainstMe = 0;
	}
	public void EndGetChallengeResults () {
		numLossesAgainstMe = tempNumLossesAgainstMe;
		numWinsAgainstMe = tempNumWinsAgainstMe;
        numDrawsAgainstMe = tempNumDrawsAgainstMe;
        
        numRemoteLossesAgainstMe = tempNumRemoteLossesAgainstMe;
		numRemoteWinsAgainstMe = tempNumRemoteWinsAgainstMe;
		numRemoteDrawsAgainstMe = tempNumRemoteDrawsAgainstMe;
	}
	
	// Fetches the friend's profile picture if it is not cached yet; the default picture is used as a fallback.
	public void CacheProfilePicture(UnityEngine.Texture2D theDefaultProfilePicture) {
		// Fetches only when no picture is held yet. The default is stored first so the completion
		// handler can fall back to it.
		if (profilePicture == null) {
				defaultProfilePicture = theDefaultProfilePicture;
                Prime31.Facebook.instance.fetchProfileImageForUserId(this.id, ProfileCompletionHandler);
		}
	}
	
	public void CacheProfilePictureFromUrl(String theUrl) {
		string theNewURL = theUrl.Replace("https://", "http://");
		rcObjectMgr.facebookManager.FacebookManager.StartCoroutine(FetchImageFromUrl(theNewURL));
	}
	
	private System.Collections.IEnumerator FetchImageFromUrl(String theUrl)
	{
		UnityEngine.WWW www = new UnityEngine.WWW (theUrl);
		yield return www;
		profilePicture = www.texture;
	}
	
	public void ProfileCompletionHandler (UnityEngine.Texture2D theTexture) {
		if (theTexture != null) {
			profilePicture = theTexture;
			// Both sides must be under 20 pixels to count as a placeholder. A 10x50 image is kept.
			if(profilePicture.width < 20 && profilePicture.height < 20)
			{
				profilePicture = defaultProfilePicture;
			}
		} else {
			profilePicture = defaultProfilePicture;
		}
	}
	
	public int GetLevelHighScore(string levelName) {
		int resultingScore;
		// An unknown level gives 0, the same as a stored score of 0.
		if (levelHighScores.TryGetValue(levelName, out resultingScore)) {
			return resultingScore;
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// Starts a refresh round. Every challenge is marked for removal here, AddChallenge clears the
	/// mark on each one reported again, and EndChallengeGet drops whatever is still marked. Calling
	/// End without this Start removes nothing.
	/// </summary>
	public void StartChallengeGet() {
		foreach (List<rcChallenge> challengeList in challengesIssuedToMe.Values) {
			foreach (rcChallenge challenge in challengeList) {
				challenge.shouldRemove = true;
			}
		}
		
		foreach (List<rcChallenge> challengeList in challengesReceivedFromMe.Values) {
			foreach (rcChallenge challenge in challengeList) {
				challenge.shouldRemove = true;
			}
		}
	}
	
	/// <summary>
	/// Later timeCreated sorts first, so index 0 of each list is the newest challenge.
	/// GetChallengeReceivedFromMe and RemoveChallengeReceivedFromMe depend on that order.
	/// </summary>
	private static Comparison<rcChallenge> newestChallengeFirst = delegate (rcChallenge x, rcChallenge y) {
		return y.timeCreated.CompareTo(x.timeCreated);
	};
	
	public void EndChallengeGet() {
		RemoveOldChallenges(challengesIssuedToMe);
		RemoveOldChallenges(challengesReceivedFromMe);
	}
	
	private void RemoveOldChallenges(Dictionary<string,List<rcChallenge>> challengeDict)
	{
		List<string> changedKeys = new List<string>();
		
		// Emptied keys are collected and removed after the loop, because removing from a
		// dictionary while enumerating its keys throws InvalidOperationException.
		Dictionary<string, List<rcChallenge>>.KeyCollection challengeKeys = challengeDict.Keys;
		foreach (string levelKey in challengeKeys)
		{
			List<rcChallenge> challengeList = challengeDict[levelKey];
		    // Walking backwards keeps RemoveAt from shifting entries that have not been visited
		    // yet.
		    for (int i = challengeList.Count - 1; i >= 0; i--)
		    {
		        rcChallenge challenge = challengeList[i];
				if (challenge.shouldRemove)
				{
					challengeList.RemoveAt(i);
				}
		    }
			if (challengeList.Count == 0)
			{
				changedKeys.Add(levelKey);
			}
		}
		
		foreach (string levelKey in changedKeys)
		{
			challengeDict.Remove(levelKey);
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	/// AddIssuedChallenge
	/// 
	/// This function should be called when a challenge is Recieved from the friend.
	/// A challenge that already exists is kept and marked as still current.
	public void AddIssuedChallenge(string levelName, string timeStamp, string objectId, int score)
	{
		AddChallenge(challengesIssuedToMe, levelName, timeStamp, objectId, score);
	}
	
	public void AddReceivedChallenge(string levelName, string timeStamp, string objectId, int score)
	{
		AddChallenge(challengesReceivedFromMe, levelName, timeStamp, objectId, score);
	}
	
	public void RemoveChallengeIssuedToMe(string challengeId)
	{
		foreach (List<rcChallenge> challengeList in challengesIssuedToMe.Values)
		{
			for (int i = 0; i < challengeList.Count; i++)
			{
				if (challengeList[i].objectId == challengeId)
				{
					challengeList.RemoveAt(i);
				}
			}
		}
	}
	
	protected void AddChallenge(Dictionary<string, List<rcChallenge>> challengeListToUse, string levelName, string timeStamp, string objectId, int score)
	{
		List<rcChallenge> currentChallengeList;
		// The level key is created even before the challenge is known to be new.
		if (!challengeListToUse.ContainsKey(levelName))
		{
			currentChallengeList = new List<rcChallenge>();
			challengeListToUse.Add(levelName, currentChallengeList);
		}
		else
		{
			currentChallengeList = challengeListToUse[levelName];
		}
		bool foundChallenge = false;
		foreach (rcChallenge challengeItem in currentChallengeList)
		{
			// A known objectId only gets its removal mark cleared. Its timestamp, score and level
			// stay as first stored, and the timestamp string is not parsed.
			if (challengeItem.objectId == objectId)
			{
				foundChallenge = true;
				challengeItem.shouldRemove = false;
				break;
			}
		}
		if (foundChallenge == false)
		{
			// Parsed with the current culture. An unparsable string throws FormatException after
			// the level key has already been added.
			DateTime curTimeStamp = Convert.ToDateTime(timeStamp);
			rcChallenge newChallenge = new rcChallenge();
			newChallenge.timeCreated = curTimeStamp;
			newChallenge.objectId = objectId;
			newChallenge.score = score;
			newChallenge.levelName = levelName;
			newChallenge.shouldRemove = false;
			currentChallengeList.Add(newChallenge);
			currentChallengeList.Sort(newestChallengeFirst);
		}
	}
	
	public int GetNumberChallegesIssuedToMe() {
		int count = 0;
		foreach (KeyValuePair <string, List<rcChallenge>> pair in challengesIssuedToMe) {
			count += pair.Value.Count;
		}
		return count;
	}
	
	public int GetNumberChallegesIssuedToMeForLocation(string location) {
		int count = 0;
		foreach (KeyValuePair <string, List<rcChallenge>> pair in challengesIssuedToMe) {
			// This is a substring match on the level key. Location "A" counts keys "A1" and "BA".
			if (pair.Key.Contains(location)) {
				count += pair.Value.Count;
			}
		}
		return count;
	}
	
	public int GetNumberChallegesIssuedToMeForLevel(string level) {
		if (challengesIssuedToMe.ContainsKey(level)) {
			return challengesIssuedToMe[level].Count;
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// Returns null for an unknown level. Otherwise it returns the live list, newest first, so
	/// changes to it alter this friend's data.
	/// </summary>
	public List<rcChallenge> GetChallengesIssuedToMe(string levelName) {
		List<rcChallenge> returnList = null;
		if (challengesIssuedToMe.ContainsKey(levelName)) {
			returnList = challengesIssuedToMe[levelName];
		}
		return returnList;
	}
	
	public void RemoveChallengeIssuedToMe(string levelName, string challengeId) {
		if (challengesIssuedToMe.ContainsKey(levelName) && challengesIssuedToMe[levelName].Count > 0) {
			// Removes only the first entry with this id. An emptied list keeps its key until the
			// next EndChallengeGet.
			for (int i=0; i < challengesIssuedToMe[levelName].Count; i++) {
				if (challengesIssuedToMe[levelName][i].objectId == challengeId) {
					challengesIssuedToMe[levelName].RemoveAt (i);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the newest challenge for the level, or null when there is none.
	/// </summary>
	public rcChallenge GetChallengeReceivedFromMe(string levelName) {
		rcChallenge resultChallenge = null;
		if (challengesReceivedFromMe.ContainsKey(levelName) && challengesReceivedFromMe[levelName].Count > 0) {
			resultChallenge = challengesReceivedFromMe[levelName][0];
		}
		
		return resultChallenge;
	}
	
	/// <summary>
	/// Removes only the newest challenge for the level.
	/// </summary>
	public void RemoveChallengeReceivedFromMe(string levelName) {
		if (challengesReceivedFromMe.ContainsKey(levelName) && challengesReceivedFromMe[levelName].Count > 0) {
			challengesReceivedFromMe[levelName].RemoveAt(0);
		}
	}
}
