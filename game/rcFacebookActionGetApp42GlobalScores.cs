/*
 * Rebuilds, for every name in the manager's App42 leaderboard list, a list of rcFacebookFriend
 * entries from the global top scores and stores it in GlobalLeaderboardEntries under that name.
 * DoAction pages through GetTopNScores and turns each score row into a friend entry. It then calls
 * GetFacebookUsersInfo, which sends one Graph request for all entries still lacking a Name and
 * waits on gettingUserInfo until UserInfoHandlerAync has parsed the last page. Entries still
 * unnamed are dropped, and more rows are requested to fill the gap. If the local player never
 * appears among the rows, their own ranking is fetched and appended.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prime31;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

public class rcFacebookActionGetApp42GlobalScores : rcFacebookAction
{
	public rcFacebookActionGetApp42GlobalScores( rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose ) : base( theFacebookManager, timeoutSecs, isVerbose )
	{
	}
	
	/// <summary>
	/// True while a Graph user-info request and its follow-up pages are being handled;
	/// GetFacebookUsersInfo polls it, and both the error path and the last-page path of
	/// UserInfoHandlerAync clear it.
	/// </summary>
	private bool gettingUserInfo = false;
	/// <summary>
	/// List being built for the current leaderboard; GetUser searches this field, so the list
	/// handed to GetFacebookUsersInfo must be this same list for names to land on its entries.
	/// </summary>
	private List<rcFacebookFriend> newGlobalLeaderboardFriends = new List<rcFacebookFriend>();
	
	/// <summary>
	/// Collects the outcome of one GetTopNScores call; hasFinished flips on success and on
	/// exception alike, and scoreList stays null if the result is not a Game or has no score list.
	/// </summary>
	private class GetTopNCallback : App42CallBack
	{
		public bool hasFinished = false;
		public bool success = false;
		public IList<Game.Score> scoreList = null;
		
		public void OnSuccess(object obj)
		{
			hasFinished = true;
			success = true;
			if( obj != null && obj is Game )
			{
				Game gameObj = (Game)obj;
				if( gameObj.GetScoreList() != null )
				{
					scoreList = gameObj.GetScoreList();
				}
			}
		}
		
		public void OnException(System.Exception e)
		{
			hasFinished = true;
			success = false;
		}
	}
	
	private class GetUserRankingCallback : App42CallBack 
	{
		public bool hasFinished = false;
		public bool success = false;
		public int ranking = -1;
		public double score = 0;
		
		public void OnSuccess(object obj)
		{
			hasFinished = true;
			success = true;
			if( obj != null && obj is Game )
			{
				Game gameObj = (Game)obj;
				if( gameObj.GetScoreList() != null )
				{
					IList<Game.Score> scoreList = gameObj.GetScoreList();
					for( int i = 0; i < scoreList.Count; i++ )
					{
						score = scoreList[i].GetValue();
						// Converts the rank text to a zero-based position, e.g. "3" becomes 2; if
						// several rows come back, the last row's score and rank are kept, and
						// ranking stays -1 when none do.
						ranking = int.Parse( scoreList[i].GetRank() ) - 1;
					}
				}
			}
		}
		
		public void OnException(System.Exception e)
		{
			hasFinished = true;
			success = false;
		}
	}

	public override IEnumerator DoAction()
	{
		StartAction();
		
		gettingUserInfo = false;
		isError = false;
		
		yield return null;

		for( int i = 0; i < facebookManager.App42Leaderboards.Count; i++ )
		{
			string leaderboardName = facebookManager.App42Leaderboards[i];
			
			newGlobalLeaderboardFriends = new List<rcFacebookFriend>();
			
			bool foundMe = false;
			
			int offset = 0;
			// Keeps asking for the shortfall from the next offset, because entries dropped for
			// having no name leave the list short; with TopN 10, the first call asks for 10 at
			// offset 0, and if 3 are dropped the next asks for 3 at offset 10.
			while( newGlobalLeaderboardFriends.Count < facebookManager.App42LeaderboardsTopN )
			{
				GetTopNCallback callback = new GetTopNCallback();
				
				int numRequested = facebookManager.App42LeaderboardsTopN - newGlobalLeaderboardFriends.Count;
				rcObjectMgr.app42LeaderboardManager.GetTopNScores( leaderboardName, offset, numRequested, callback );
				
				while( !callback.hasFinished )
				{
					yield return null;
				}
				
				// An error or an empty page ends paging for this leaderboard, so the stored list
				// may hold fewer than TopN entries.
				if( callback.success && callback.scoreList.Count > 0 )
				{
					for( int j = 0; j < callback.scoreList.Count; j++ )
					{
						Game.Score gameScore = callback.scoreList[j];
						string facebookId = gameScore.GetUserName();
						double score = gameScore.GetValue();
						
						// For ascending leaderboards the value is negated, so a raw 42 becomes -42
						// and lower raw values end up with a higher globalScore.
						if( rcObjectMgr.app42LeaderboardManager.GetLeaderboardScoreOrder( leaderboardName ) == LEADERBOARD_SCORE_ORDER.ASCENDING ) // switch lowest to highest to see ranking
						{
							score = -score;
						}
						
						int ranking = offset + j;
						
						Debug.Log ("UserName is  : " +facebookId); 
						Debug.Log ("Value is  : " +score); 
						Debug.Log ("ranking is  : " +ranking);

						// The App42 user name is treated as a Facebook id here and in the Graph
						// lookup below.
						if( facebookId == facebookManager.Me.id )
						{
							foundMe = true;
						}
					
						// Reusing the stored entry keeps its name and picture, so
						// GetFacebookUsersInfo does not look it up again.
						rcFacebookFriend entry = facebookManager.GetGlobalLeaderboardFriend( leaderboardName, facebookId );
					
						if( entry != null )
						{
							entry.globalScore = (long)score;
							entry.rankedPosition = -1;
						}
						else
						{
							entry = new rcFacebookFriend();
						
							entry.id = facebookId;
							entry.globalScore = (long)score;
							entry.rankedPosition = -1;
						}
						
						newGlobalLeaderboardFriends.Add( entry );
					}
					
					// Waits for every page of the Graph reply, so names are filled in before the
					// filter below runs.
					yield return facebookManager.StartCoroutine( GetFacebookUsersInfo( newGlobalLeaderboardFriends ) );
					
					newGlobalLeaderboardFriends.RemoveAll( delegate(rcFacebookFriend x) { return String.IsNullOrEmpty( x.Name ); } );
					
					// first name being null means that friend isn't in this app
					
					offset += callback.scoreList.Count;
				}
				else
				{
					break;
				}
			}
			
			// we didn't find ourselves on the list, so had to retrieve extra ranking info
			// and weren't able to create a friend object for that info in GetFacebookUsersInfo;
			// so need to do it here:
			if( !foundMe )
			{
				// Asked only when the player was not among the collected rows; the entry is
				// appended after the top entries and, unlike them, carries a real rankedPosition.
				GetUserRankingCallback userRankingCallback = new GetUserRankingCallback();
				
				rcObjectMgr.app42LeaderboardManager.GetUserRanking( leaderboardName, facebookManager.Me.id, userRankingCallback );
				while( !userRankingCallback.hasFinished )
				{
					yield return null;
				}
				
				if( userRankingCallback.success )
				{
					if( rcObjectMgr.app42LeaderboardManager.GetLeaderboardScoreOrder( leaderboardName ) == LEADERBOARD_SCORE_ORDER.ASCENDING ) // switch lowest to highest to see ranking
					{
						userRankingCallback.score = -userRankingCallback.score;
					}
					
					rcFacebookFriend entry = facebookManager.GetGlobalLeaderboardFriend( leaderboardName, facebookManager.Me.id );
				
					if( entry != null )
					{
						entry.globalScore = (long)userRankingCallback.score;
						entry.rankedPosition = userRankingCallback.ranking;
					}
					else
					{
						// A new entry for the player copies name and picture from Me, since no
						// Graph lookup is made for it.
						entry = new rcFacebookFriend();
					
						entry.id = facebookManager.Me.id;
						entry.Name = facebookManager.Me.Name;
						entry.profilePicture = facebookManager.Me.profilePicture;
						entry.globalScore = (long)userRankingCallback.score;
						entry.rankedPosition = userRankingCallback.ranking;
					}
					
					newGlobalLeaderboardFriends.Add( entry );
				}
			}
			
			facebookManager.GlobalLeaderboardEntries[ leaderboardName ] = newGlobalLeaderboardFriends;
		}
		
		// didSucceed reflects only Graph errors flagged in UserInfoHandlerAync; a failed App42
		// call just ends paging.
		hasFinished = true;
		didSucceed = !isError;
	}
	
	/// <summary>
	/// Joins the ids of entries without a Name with commas, e.g. ids A (named), B and C give "B,C",
	/// and asks the Graph API for id, name and picture in one request. Returns at once if every
	/// entry is named; otherwise waits, with no time limit, until gettingUserInfo is cleared.
	/// </summary>
	IEnumerator GetFacebookUsersInfo( List<rcFacebookFriend> entries )
	{
		StringBuilder idString = new StringBuilder();
		for( int i = 0; i < entries.Count; i++ )
		{
			rcFacebookFriend f = entries[i];
			if( String.IsNullOrEmpty( f.Name ) )
			{
				if( idString.Length != 0 )
				{
					idString.Append(',');
				}
				idString.Append( f.id );
			}
		}
		
		if( idString.Length > 0 )
		{
			string url = String.Format( "{1}/?ids={0}&fields=id,name,picture", idString.ToString(), facebookManager.facebookGraphApiVersion );
			
			gettingUserInfo = true;
			Facebook.instance.graphRequest( url, HTTPVerb.GET, null, UserInfoHandler );
			while( gettingUserInfo )
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Linear search of the list being built; returns null when no entry has the id.
	/// </summary>
	rcFacebookFriend GetUser( string id )
	{
		for( int i = 0; i < newGlobalLeaderboardFriends.Count; i++ )
		{
			rcFacebookFriend f = newGlobalLeaderboardFriends[i];
			if( f.id == id )
			{
				return f;
			}
		}
		return null;
	}

	/// <summary>
	/// Hands the reply to a coroutine on the manager so parsing can spread over frames.
	/// </summary>
	void UserInfoHandler( string error, object result )
	{
		facebookManager.StartCoroutine( UserInfoHandlerAync( error, result ) );
	}
	
	/// <summary>
	/// Each top-level key other than "paging" maps a user id to that user's fields, and parsing
	/// yields after every key. Name is set as soon as one is found, even if the picture fields are
	/// missing; the picture is cached only when id, name and picture.data.url are all present. A
	/// reply that is not a dictionary is treated as empty. With a next link, GetNextPage routes the
	/// next page back through UserInfoHandler and the flag stays set.
	/// </summary>
	IEnumerator UserInfoHandlerAync( string error, object result )
	{
		if( error != null )
		{
			gettingUserInfo = false;
			isError = true;
		}
		else
		{
			//the response is in json format with a paging variable and a data var which holds an array of user values (as we requested it to be an array)
			string nextPage = string.Empty;
			if( verbose )
			{
				Utils.logObject( result );
			}
			
			Dictionary<string,object> dict = null;
			try
			{
			    dict = (Dictionary<string,object>)result;
			}
			catch( System.Exception e )
			{
				dict = null;
			}
			
			if( dict != null )
			{
				foreach( KeyValuePair<string,object> entry in dict )
				{
					if( entry.Key == "paging" )
					{
						Dictionary<string,object> pagingDict = (Dictionary<string,object>)entry.Value;
						if( pagingDict.ContainsKey( "next" ) )
						{
							nextPage = (string)pagingDict["next"];
						}
					}
					else
					{
						// "id":"...", "name":"...", "picture":{"data":{"is_silhouette":false,"url":"..."}}

						bool success = true;
						
						Dictionary<string,object> userDict = (Dictionary<string,object>)entry.Value;
		
						string id = string.Empty;
						object idObj;
						if( success && userDict.TryGetValue( "id", out idObj ) )
						{
							id = (string)idObj;
						}
						else
						{
							success = false;
						}
						
						rcFacebookFriend user = GetUser( id );
						if( user == null )
						{
							success = false;
						}
						
						string name = string.Empty;
						object nameObj;
						if( success && userDict.TryGetValue( "name", out nameObj ) )
						{
							name = (string)nameObj;
							user.Name = name;
						}
						else
						{
							success = false;
						}
						
						Dictionary<string,object> pictureDict = null;
						object pictureDictObj;
						if( success && userDict.TryGetValue( "picture", out pictureDictObj ) )
						{
							pictureDict = (Dictionary<string,object>)pictureDictObj;
						}
						else
						{
							success = false;
						}
						
						Dictionary<string,object> pictureDataDict = null;
						object pictureDataDictObj;
						if( success && pictureDict.TryGetValue( "data", out pictureDataDictObj ) )
						{
							pictureDataDict = (Dictionary<string,object>)pictureDataDictObj;
						}
						else
						{
							success = false;
						}
						
						string pictureUrl = string.Empty;
						object pictureUrlObj;
						if( success && pictureDataDict.TryGetValue( "url", out pictureUrlObj ) )
						{
							pictureUrl = (string)pictureUrlObj;
						}
						else
						{
							success = false;
						}
						
						if( success )
						{
							user.CacheProfilePictureFromUrl( pictureUrl );
						}
					}
					yield return null;
				}
			}
			
			if( !string.IsNullOrEmpty( nextPage ) )
			{
				GetNextPage( nextPage, UserInfoHandler, false );
			}
			else
			{
				gettingUserInfo = false;
			}
		}
	}
	
	
	public override string GetSaveString()
	{
		return string.Format( "rcFacebookActionGetApp42GlobalScores {0}", RetryOnFail );
	}
}
