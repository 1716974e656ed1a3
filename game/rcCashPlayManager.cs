/*
 * Drives one cash-play match through the Cashplay client and logs each stage to analytics. Init
 * attaches four event handlers and starts the client once. StartGame, EndGame and ForfeitGame each
 * store the caller's callbacks, call Init and then send their request. When the client raises an
 * event, the matching handler runs the stored callback for that outcome and clears all four, so a
 * request's callbacks run at most once. StartGame sets the in-progress flag, and the finish,
 * cancel and error handlers clear it; EndGame and ForfeitGame do nothing unless it is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcCashPlayManager : MonoBehaviour {

	public delegate void CashPlayCallback();

	/// <summary>
	/// Guards Init so the handlers are added to the client events only once; adding them again
	/// would run each handler several times per event.
	/// </summary>
	private bool isInitialised;

	/// <summary>
	/// Callbacks for the pending request; a handler that runs its own callback then resets all four
	/// to null.
	/// </summary>
	private CashPlayCallback cashPlayCallbackGameStarted;
	private CashPlayCallback cashPlayCallbackGameFinished;
	private CashPlayCallback cashPlayCallbackMenuClosed;
	private CashPlayCallback cashPlayCallbackOnError;

	private bool gameInProgress;
	public bool GameInProgress {
        get {return gameInProgress;}
    }
	/// <summary>
	/// Score from the last EndGame call; OnGameFinished logs it as the event value when it is above
	/// zero.
	/// </summary>
	private int score;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void Init(){
		if (!isInitialised) {
			Cashplay.Client.OnGameStarted += OnGameStarted;
			Cashplay.Client.OnGameFinished += OnGameFinished;
			Cashplay.Client.OnCanceled += OnCanceled;
			Cashplay.Client.OnError += OnError;

			Cashplay.Client.Init();

			isInitialised = true;
		}
	}

	/// <summary>
	/// Waits delay seconds, then feeds OnGameStarted a fixed match id as if the client had reported
	/// a start.
	/// </summary>
	private IEnumerator EditorStartGamDelay(float delay){
		yield return new WaitForSeconds (delay);
		OnGameStarted ("1234");
	}

	public void StartGame(CashPlayCallback callbackGameStarted, CashPlayCallback callbackMenuClosed, CashPlayCallback callbackOnError){
		// While a game is in progress the call is ignored, and the stored callbacks stay as they
		// were.
		if (!gameInProgress) {
			rcObjectMgr.googleAnalyticsManager.LogScreen ("Screen_StartCashPlay");

			this.cashPlayCallbackGameStarted = callbackGameStarted;
			this.cashPlayCallbackGameFinished = null;
			this.cashPlayCallbackMenuClosed = callbackMenuClosed;
			this.cashPlayCallbackOnError = callbackOnError;

			// Init does nothing after its first run, so each request can call it to make sure the
			// handlers are attached before the client answers.
			Init ();
			// The flag is set before FindGame, so a second StartGame made before the start event
			// arrives is ignored.
			gameInProgress = true;
			Cashplay.Client.FindGame ();
		}else{
			//	do nothing this is not good
		}
	}

	public void EndGame(int score, CashPlayCallback callbackGameStarted, CashPlayCallback callbackGameFinished, CashPlayCallback callbackMenuClosed, CashPlayCallback callbackOnError){
		if (gameInProgress) {
			this.score = score;
			this.cashPlayCallbackGameStarted = callbackGameStarted;
			this.cashPlayCallbackGameFinished = callbackGameFinished;
			this.cashPlayCallbackMenuClosed = callbackMenuClosed;
			this.cashPlayCallbackOnError = callbackOnError;

			Init ();
			Cashplay.Client.ReportGameFinish (score);
		}else{
			//	do nothing this is not good
		}
	}

	public void ForfeitGame(CashPlayCallback callbackGameStarted, CashPlayCallback callbackGameFinished, CashPlayCallback callbackMenuClosed, CashPlayCallback callbackOnError){
		if (gameInProgress) {
			this.cashPlayCallbackGameStarted = callbackGameStarted;
			this.cashPlayCallbackGameFinished = callbackGameFinished;
			this.cashPlayCallbackMenuClosed = callbackMenuClosed;
			this.cashPlayCallbackOnError = callbackOnError;

			Init ();
			Cashplay.Client.ForfeitGame ();
		}else{
			//	do nothing this is not good
		}
	}

	void OnGameStarted(string matchId) {
		rcObjectMgr.googleAnalyticsManager.LogEvent("CashPlay", "CashPlayStarted", "CashPlay_"+matchId, 0);

		// A start event with no pending start callback, such as one arriving after the callback
		// was already run and cleared, makes the client abandon that match.
		if (this.cashPlayCallbackGameStarted != null) {
			this.cashPlayCallbackGameStarted ();
			this.cashPlayCallbackGameStarted = null;
			this.cashPlayCallbackGameFinished = null;
			this.cashPlayCallbackMenuClosed = null;
			this.cashPlayCallbackOnError = null;


			//	YIP WE ARE PLAYING A CASH GAME
			gameInProgress = true;

		} else {
			// we got game started after sending score
			
			Cashplay.Client.ForceAbandonGame();
		}
	}


	void OnGameFinished(string matchId) {
		// A score above zero is logged as finished with the score as value; zero or a negative
		// score is logged as failed.
		if (this.score > 0) {
			rcObjectMgr.googleAnalyticsManager.LogEvent ("CashPlay", "CashPlayFinished", "CashPlay_" + matchId, this.score);
		} else {
			rcObjectMgr.googleAnalyticsManager.LogEvent ("CashPlay", "CashPlayFailed", "CashPlay_" + matchId, 0);
		}

		// The flag below is cleared even when no callback was stored, so EndGame and ForfeitGame
		// are refused until StartGame runs again.
		if (this.cashPlayCallbackGameFinished != null) {
			this.cashPlayCallbackGameFinished ();

			this.cashPlayCallbackGameStarted = null;
			this.cashPlayCallbackGameFinished = null;
			this.cashPlayCallbackMenuClosed = null;
			this.cashPlayCallbackOnError = null;
		}

		//	OK GAME OVER
		gameInProgress = false;	
	}

	void OnCanceled() {
		rcObjectMgr.googleAnalyticsManager.LogEvent ("CashPlay", "CashPlayExit", "CashPlayExit", 0);

		if (this.cashPlayCallbackMenuClosed != null) {
			this.cashPlayCallbackMenuClosed ();

			this.cashPlayCallbackGameStarted = null;
			this.cashPlayCallbackGameFinished = null;
			this.cashPlayCallbackMenuClosed = null;
			this.cashPlayCallbackOnError = null;
		}

		//	OK GAME OVER
		gameInProgress = false;
	}

	void OnError(Cashplay.ErrorCode errorCode) {
		Debug.Log ("Cashplay ErrorCode: " + errorCode);

		if (this.cashPlayCallbackOnError != null) {
			this.cashPlayCallbackOnError ();

			this.cashPlayCallbackGameStarted = null;
			this.cashPlayCallbackGameFinished = null;
			this.cashPlayCallbackMenuClosed = null;
			this.cashPlayCallbackOnError = null;
		}

		//	OK GAME OVER
		gameInProgress = false;
	}

}
