/*
 * Runs a race as a lap-by-lap simulation rather than live driving. InitialiseRace builds one racer
 * per standings entry and picks the player's race plan. StartRace then lets UpdateManual advance a
 * lap each time a game-speed-dependent timer expires. Each lap runs every racer's new-lap logic.
 * If the player has a microgame to play, the timer pauses until the player's results arrive, and
 * then the end-of-lap logic reorders m_racers by each racer's wanted position change. Index 0 of
 * m_racers is the leading position, and listeners hear about lap starts, lap ends and
 * driving-style changes through the three delegates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class rcRaceDayManager : rcMonoBehaviourManual {

    public delegate void OnLapBeginDelegate();
    public delegate void OnLapEndDelegate();
	public delegate void OnDriveStyleChangeDelegate();
    public OnLapBeginDelegate OnLapBegin;
    public OnLapEndDelegate OnLapEnd;
	public OnDriveStyleChangeDelegate OnDriveStyleChange;

	/// <summary>
	/// Seconds of real time per simulated lap for each game speed, before the long-race factor in
	/// getCurrentLapTime is applied.
	/// </summary>
	private const float c_normalLapTime = 1.0f;
	private const float c_fastLapTime = 0.5f;
	private const float c_vFastLapTime = 0.25f;
	private float m_lapTimer;
	
	private bool m_runningRace;
	private List<rcRTMRacer> m_racers;
	
	/// <summary>
	/// True while the current lap is paused waiting for the player's microgame. m_hasEndedLap stops
	/// UpdateManual from running the end of the same lap twice.
	/// </summary>
	private bool m_isWaitingOnMicroGameResults;
	private bool m_hasEndedLap;

	private rcVehicleFactory.eCarType playerCarType;
	private int playerPaintConfigIndex;

	#region Public - Properties

	public int CurrentLap { get; private set; }
	public int TotalNumLaps { get; private set; }
	public int NumRacers { get; private set; }
	public rcRTMPlayerRacer PlayerRacer { get; private set; }
	/// <summary>
	/// Reads PlayerRacer, so it is only usable after InitialiseRace has created the player racer.
	/// </summary>
	public bool IsWaitingMicrogame { get { return PlayerRacer.IsWaitingToPlayMicroGame; } }
	public bool IsRaceOver { get { return !m_runningRace; } }

	#endregion - Properties

	#region Public - Methods

	[Serializable]
	public class cMicrogameRates {
		/// <summary>
		/// Each array holds three entries, which InitialiseRace copies index by index. The outer
		/// m_MicrogameRates array is indexed by championship ID.
		/// </summary>
		public float[] m_PlayerMicrogameRates;
		public float[] m_AIMicrogameRates;
		public float[] m_ServiceDegregationRates;

		public cMicrogameRates() {
			m_PlayerMicrogameRates = new float[3];
			m_PlayerMicrogameRates[0] = 0.2f;
			m_PlayerMicrogameRates[1] = 0.24f;
			m_PlayerMicrogameRates[2] = 0.32f;

			m_AIMicrogameRates = new float[3];
			for(int i = 0;i < 3;i++) {
				m_AIMicrogameRates[i] = 0.13793103f;
			}

			m_ServiceDegregationRates = new float[3];
			m_ServiceDegregationRates[0] = 0.01f;
			m_ServiceDegregationRates[1] = 0.015f;
			m_ServiceDegregationRates[2] = 0.02f;
		}
	}

	public cMicrogameRates[] m_MicrogameRates;

	/// <summary>
	/// The new array holds the same cMicrogameRates objects as m_MicrogameRates. InitialiseRace
	/// therefore copies the float values into fresh arrays before handing them to racers.
	/// </summary>
	private cMicrogameRates[] getClonedMicrogameRates() {
		cMicrogameRates[] rates = new cMicrogameRates[m_MicrogameRates.Length];

		for(int i = 0;i < rates.Length;i++) {
			rates[i] = m_MicrogameRates[i];
		}

		return rates;
	}

	// Begin and end race
	public void InitialiseRace(rcPlayRace_RacePlanManager zRacePlanManager) {

		string funnelEventText = string.Empty;
		string raceLabel = string.Empty;

		// Sponsor trial races are labelled by tutorial state, and championship races by
		// championship and race number. The same label scheme is rebuilt in finishRace so start
		// and finish analytics events match.
		if (rcTutorialController.Instance().IsSponsorTrialRace()) {
			funnelEventText = "Starting Race. Champ=Sponsor Trial. Race=" + rcTutorialController.Instance().CurrentTutorialState;
			raceLabel = "Champ_SponsorTrial_Race_" + rcTutorialController.Instance().CurrentTutorialState;
		} else {
			funnelEventText = "Starting Race. Champ=" + ((rtmChampionships.Championship)rtmGameData.Instance.ActiveChampionship.ChampionshipID).ToString() + ". Race=" + rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber.ToString();
			raceLabel = "Champ_" + ((rtmChampionships.Championship)rtmGameData.Instance.ActiveChampionship.ChampionshipID).ToString() + "_Race_" + rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber.ToString();
		}

		rcObjectMgr.fuseManager.PostUserFunnelEvent(funnelEventText, false);

		// Resets per-race state. The race stays stopped until StartRace is called, so UpdateManual
		// does nothing in between.
		m_runningRace = false;
		rcRaceLoggerUtil.Instance().ClearLog();
		rcRTMRaceData raceData = LoadedGameData.Instance().CurrentRaceData;
		CurrentLap = 0;
		m_lapTimer = 0;
		
		m_isWaitingOnMicroGameResults = false;
		TotalNumLaps = rtmGameData.Instance.ActiveChampionship.NumLapsPerRace;
		NumRacers = raceData.standings.Count;
		int nextRaceCarId = rtmGameData.Instance.ActiveChampionship.GetNextRaceIDForCurrentCar();
		cMicrogameRates[] rates = getClonedMicrogameRates();
		// Indexed directly by ChampionshipID, so m_MicrogameRates needs an entry for every
		// championship ID that can be active.
		cMicrogameRates currentChampionshipRates = rates[rtmGameData.Instance.ActiveChampionship.ChampionshipID];
		float[] playerpAtRates = new float[3];
		for(int i = 0;i < 3;i++) {
			playerpAtRates[i] = currentChampionshipRates.m_PlayerMicrogameRates[i];
		}
		float[] aipAtRates = new float[3];
		// All AI racers receive this one aipAtRates array, while the player gets its own
		// playerpAtRates array.
		for(int i = 0;i < 3;i++) {
			aipAtRates[i] = currentChampionshipRates.m_AIMicrogameRates[i];
		}
		float[] serviceDegradationRates = new float[3];
		for(int i = 0;i < 3;i++) {
			serviceDegradationRates[i] = currentChampionshipRates.m_ServiceDegregationRates[i];
		}
		m_racers = new List<rcRTMRacer>();
		
		// Each standings entry becomes one racer at the same index, so a racer's starting index is
		// its standings order. The racer whose car number matches the user's car becomes
		// PlayerRacer.
		for (int i = 0; i < NumRacers; i++) {
			rcRTMRacer racer;
			bool isPlayer = raceData.standings[i].carNumber == rtmGameData.Instance.user.userCarNumber;
			
			if (isPlayer) {
				PlayerRacer = new rcRTMPlayerRacer(i, nextRaceCarId, raceData.standings[i].carNumber, raceData.sponsorTarget, playerpAtRates, serviceDegradationRates, TotalNumLaps);
				
				rcPlayRace_RacePlanList.RacePlansType playerRacePlanType;

				// The plan type is chosen by the first matching rule: the two sponsor trial races
				// use Tutorial, then the first championship attempt before the pile-up tutorial,
				// then the track type, and finally the standard championship plans.
				if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.SponsorTrial_Race1 || rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.SponsorTrial_Race2) {
					playerRacePlanType = rcPlayRace_RacePlanList.RacePlansType.Tutorial;
				}
				else if (rcTutorialController.Instance().CurrentTutorialState < rcTutorialController.TutorialState.IntroducePileUp && rtmGameData.Instance.GetCurrentCarChampionshipInfo().ChampionshipAttempt == 1) {

					playerRacePlanType = rcPlayRace_RacePlanList.RacePlansType.PrePileUpChampionship;
				} else if (rcObjectMgr.gameController.CurTrackType == rcTrackFactory.eTrackType.Speedway) {
					playerRacePlanType = rcPlayRace_RacePlanList.RacePlansType.Endurance;
				}
                else if (rcObjectMgr.gameController.CurTrackType == rcTrackFactory.eTrackType.Test1ZalneRen)
                {
                    playerRacePlanType = rcPlayRace_RacePlanList.RacePlansType.ZalneRen;
                } 
				else {
					playerRacePlanType = rcPlayRace_RacePlanList.RacePlansType.StandardChampionship;
				}
				rcRacePlan racePlan = getRacePlan(zRacePlanManager, PlayerRacer, playerRacePlanType);
				PlayerRacer.SetRacePlan(racePlan);
				racer = PlayerRacer;
			} else {
				racer = new rcRTMAIRacer(i, nextRaceCarId, raceData.standings[i].carNumber, raceData.standings[i].teamName, raceData.standings[i].carType, raceData.standings[i].paintConfigIndex, raceData.standings[i].sponsorName, aipAtRates, TotalNumLaps);
			}

			m_racers.Add(racer);
		}
		
		// Called after the loop because SetPlayerDrivingStyle dereferences PlayerRacer, which only
		// exists once the player's standings entry has been processed.
		SetPlayerDrivingStyle(rcRTMRacer.DrivingStyle.Normal);

		playerCarType = rcVehicleFactory.GetCarModel(rtmGameData.Instance.user.currentCar);
		playerPaintConfigIndex = rtmGameData.Instance.user.currentCar.userPaintJob;

		// Set to the racer count, which is the 1-based number of the last place.
		rcObjectMgr.playerSettings.backmarkerPos = NumRacers;
	
		// StartPosition is zero-based, so 1 is added. For example, a player starting at index 0 is
		// logged as StartPosition_1 with value 1.
		rcObjectMgr.googleAnalyticsManager.LogEvent("Race" , "RaceStarted", raceLabel + "_Car_" + playerCarType.ToString() + "_PaintJob_" + playerPaintConfigIndex.ToString() + "_StartPosition_" + (PlayerRacer.StartPosition + 1).ToString(), (PlayerRacer.StartPosition + 1));
	}

	public void SetPlayerDrivingStyle(rcRTMRacer.DrivingStyle zDrivingStyle) { 
		PlayerRacer.SetDrivingStyle(zDrivingStyle);
		if(OnDriveStyleChange != null) {
			OnDriveStyleChange();
		}
	}
	
	/// <summary>
	/// The lap timer only advances while no microgame is pending. While one is pending, each frame
	/// checks whether the player's results have arrived and closes the lap once. endlap clears the
	/// waiting flag, so the timer resumes on the next frame.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT) {

		if (m_runningRace)
        {
			if (!m_isWaitingOnMicroGameResults) {
				m_lapTimer += zRealDT;
				if(m_lapTimer >= getCurrentLapTime()) {
					updateLap();
					// The timer is reset rather than reduced by the lap time, so any overshoot
					// past the lap time is discarded.
					m_lapTimer = 0;
				}
			} else {
				if (PlayerRacer.HasRaceResults && !m_hasEndedLap) {
					endlap();
				}
			}
		}
	}
	
	public void StartRace() {
		m_runningRace = true;
	}
	
	/// <summary>
	/// Laps 1 to TotalNumLaps are run. For example, with 3 laps the fourth timer expiry makes
	/// CurrentLap 4 and calls finishRace. A player kicked out on an earlier lap also ends the race
	/// on the next expiry.
	/// </summary>
	private void updateLap() {
		CurrentLap++;
		m_hasEndedLap = false;
		if (CurrentLap > TotalNumLaps || PlayerRacer.KickedOut) {
			finishRace();		
		} else {
			if(OnLapBegin != null) {
				OnLapBegin();
			}
			
			rcRaceLoggerUtil.Instance().WriteLog(string.Empty);
			rcRaceLoggerUtil.Instance().WriteLog("------------------------");
			rcRaceLoggerUtil.Instance().WriteLog("Lap" + CurrentLap.ToString());
			rcRaceLoggerUtil.Instance().WriteLog("------------------------");
			foreach(rcRTMRacer racer in m_racers) {
				racer.RunNewLapLogic(CurrentLap);
			}
			// New-lap logic may have just kicked the player out, so the race is finished within
			// the same lap.
			if(PlayerRacer.KickedOut) {
				finishRace();
			}
			
			// When the player has no microgame, the lap closes immediately. Otherwise UpdateManual
			// closes it once PlayerRacer.HasRaceResults is true.
			m_isWaitingOnMicroGameResults = PlayerRacer.IsWaitingToPlayMicroGame;
			
			if(!m_isWaitingOnMicroGameResults) {
				endlap();
			}
		}
	}
	
	/// <summary>
	/// The order matters here. End-lap logic produces each racer's wanted position change,
	/// positions are then applied, and the wanted changes are reset only afterwards. OnLapEnd
	/// listeners therefore see the updated order.
	/// </summary>
	private void endlap() {
		foreach(rcRTMRacer racer in m_racers) {
			racer.RunEndLapLogic(CurrentLap);
		}
		updateRacerPositions();
		foreach(rcRTMRacer racer in m_racers) {
			racer.ResetWantedPositionChange();
		}
		
		m_isWaitingOnMicroGameResults = false;

		if(OnLapEnd != null) {
			OnLapEnd();
		}
		m_hasEndedLap = true;
	}
	
	private void finishRace() {

		string funnelEventText = string.Empty;
		string raceLabel = string.Empty;
		
		if (rcTutorialController.Instance().IsSponsorTrialRace()) {
			funnelEventText = "Finishing Race. Champ=Sponsor Trial. Race=" + rcTutorialController.Instance().CurrentTutorialState;
			raceLabel = "Champ_SponsorTrial_Race_" + rcTutorialController.Instance().CurrentTutorialState;
		} else {
			funnelEventText = "Finishing Race. Champ=" + ((rtmChampionships.Championship)rtmGameData.Instance.ActiveChampionship.ChampionshipID).ToString() + ". Race=" + rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber.ToString();
			raceLabel = "Champ_" + ((rtmChampionships.Championship)rtmGameData.Instance.ActiveChampionship.ChampionshipID).ToString() + "_Race_" + rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber.ToString();
		}

		rcObjectMgr.fuseManager.PostUserFunnelEvent(funnelEventText, false);
		rcObjectMgr.googleAnalyticsManager.LogEvent("Race" , "RaceCompleted", raceLabel + "_Car_" + playerCarType.ToString() + "_PaintJob_" + playerPaintConfigIndex.ToString() + "_FinishPosition_" + (PlayerRacer.CurrentPosition + 1).ToString(), (PlayerRacer.CurrentPosition + 1));

		// Stopping the race makes UpdateManual idle. CurrentLap is pulled back from TotalNumLaps +
		// 1 so it never reads past the last lap.
		m_runningRace = false;

		CurrentLap = TotalNumLaps;

		rcRaceLoggerUtil.Instance().SaveLog("EndRace");
	}
	
	#endregion - Methods
	
	#region Private - Properties
	
	/// <summary>
	/// Races of 200 or more laps run at a fifth of the normal lap time. For example, FAST speed
	/// gives 0.5 × 0.2 = 0.1 seconds per lap. A game speed outside the three handled cases returns
	/// the normal lap time without that factor.
	/// </summary>
	private float getCurrentLapTime() {
		float percent = 1.0f;

		if(TotalNumLaps >= 200) {
			percent = 0.2f;
		}

	 	switch (rcObjectMgr.playerSettings.selectedGameSpeed) {
			case PlayerSettings.GameSpeed.NORMAL:
				return c_normalLapTime * percent;
			case PlayerSettings.GameSpeed.FAST:
				return c_fastLapTime * percent;
			case PlayerSettings.GameSpeed.VFAST:
				return c_vFastLapTime * percent;
		}
		
		return c_normalLapTime;
	}
	
	#endregion - Properties
	
	#region RaceInfo methods - Public
	
	public List<rcRTMRacer> GetRacers() {
		return m_racers;
	}
	
	/// <summary>
	/// The index is clamped into range. For example, -1 returns the leader and 25 returns the last
	/// racer when there are 20.
	/// </summary>
	public rcRTMRacer GetRacer(int zIndex) {
		int index = Mathf.Clamp(zIndex, 0, m_racers.Count - 1);
		return m_racers[index];
	}
	
	#endregion
	
	#region RaceInfo methods - Private
	
	/// <summary>
	/// The moves are applied by walking a snapshot, because applyChangeOfPositionToRacer removes
	/// and reinserts racers in m_racers during the walk. Each racer's final list index then becomes
	/// its position.
	/// </summary>
	private void updateRacerPositions() {
		
		List<rcRTMRacer> tempList = new List<rcRTMRacer>();
		for(int i = 0; i < m_racers.Count; i++) {
			tempList.Add(m_racers[i]);
		}
		
		for(int i = 0; i < tempList.Count; i++) {
			rcRTMRacer racer = tempList[i];
			applyChangeOfPositionToRacer(racer, tempList[i].GetWantedPositionChange());
		}
		
		tempList.Clear();
		tempList = null;
		
		for(int i = 0; i < m_racers.Count; i++) {
			m_racers[i].SetPosition(i);
		}
	}
	
	// Apply the change of position and move it up the array list
	private void applyChangeOfPositionToRacer(rcRTMRacer zRacer, int zNumPositionsToMove) {
		
		//player violates all the other players and just drops back immediately - unless already in last place
		if(zRacer == PlayerRacer && zRacer.KickedOut) {
			// Remove followed by Insert at Count places the player at the end of the list, which
			// is last place.
			int kickPlayerPosition = m_racers.IndexOf(zRacer);
			if(kickPlayerPosition != m_racers.Count-1) {
				m_racers.Remove(zRacer);		
				m_racers.Insert(m_racers.Count, zRacer);
			}	
			return;
		}
		
		if (zNumPositionsToMove == 0) {
			return;
		}
		
		int startIndex = m_racers.IndexOf(zRacer);
		// A positive change moves toward the back of the list. For example, a racer at index 3
		// with change +2 targets index 5, and the target is clamped to between 0 and NumRacers -
		// 1.
		int endIndex = Mathf.Clamp(startIndex + zNumPositionsToMove, 0, NumRacers - 1);
		
		//not moved position at all
		if (startIndex == endIndex) {
			return;
		}
		
		bool canPass = false;
		
		// If it isn't the player, check that it can pass the player before it moves.
		// For the purposes of this we see if there is a po0sition pushed between the player and the incoming racer
		if (zRacer != PlayerRacer) {
			// An AI racer in the lead never changes place here.
			if (startIndex == 0) {
				return;
			}
			
			// When moving back, any unpitted racer in the range, including the mover itself,
			// allows the move. Reaching a pitted racer that is the player or has already moved
			// this lap cancels it, unless an earlier unpitted racer already allowed it.
			if (zNumPositionsToMove > 0) {
				for (int i = startIndex; i <= endIndex; i++) {
					
					if (!m_racers[i].HasPittedThisLap) {
						canPass = true;
					} else if (m_racers[i] == PlayerRacer || m_racers[i].HasMovedThisLap) {
						return;
					}
				}
			} else {
				// When moving forward, the move is cancelled if the range, including the mover,
				// holds the player or any racer that has already moved or pitted this lap.
				for (int i = startIndex; i >= endIndex; i--) {
					if (m_racers[i] == PlayerRacer || m_racers[i].HasMovedThisLap || m_racers[i].HasPittedThisLap) {
						return;
					}
				}
			}
			
			//AI cars who haven't pitted get pitted after finding themselves who are actually who they actualyl were on the grid
			if(!canPass) {
				// The racer ahead is passed only if it started further back on the grid. For example,
				// a racer that started at index 2 and sits directly behind one that started at 5
				// gets 5 - 2 = 3 > 0, so it passes.
				int wouldbeposition = m_racers[startIndex-1].StartPosition - zRacer.StartPosition;
				if(wouldbeposition > 0) {
					canPass = true;
				}
				else {
					//move 50% - weighted to rely more on player
					int chancetomove = 50;
					// Range(0, 100) returns 0 to 99, so 50 of the 100 values allow the pass.
					int randomvalue = UnityEngine.Random.Range(0,100);
					if(randomvalue < chancetomove) {
						canPass = true;
					}
				}
			}
			
			if (!canPass) {
				return;
			}
		}
		
		m_racers.Remove(zRacer);
		// Reinserting at endIndex after removal shifts the racers in between by one place toward
		// the mover's old slot.
		m_racers.Insert(endIndex, zRacer);
		
		if (zRacer != PlayerRacer) {
			// Every racer between the old and new index is marked as moved, which blocks those
			// racers from further moves in the same lap through the checks above.
			if (zNumPositionsToMove > 0) {
				for (int i = startIndex; i <= endIndex; i++) {
					m_racers[i].NotifyRacerMoved();
				}
			} else {
				for (int i = startIndex; i >= endIndex; i--) {
					m_racers[i].NotifyRacerMoved();
				}
			}
		}
		
		zRacer.NotifyRacerMoved();
		
	}
	
	private rcRacePlan getRacePlan(rcPlayRace_RacePlanManager zRacePlanManager, rcRTMRacer zRacer, rcPlayRace_RacePlanList.RacePlansType zPlanType) {
		// Tutorial
		if (zPlanType == rcPlayRace_RacePlanList.RacePlansType.Tutorial) {
			// Tutorial races always use the first plan. Pre-pile-up championships cycle through
			// plans by race number, so with 3 plans race 4 gets (4 - 1) % 3 = 0.
			List<rcRacePlan> plans = zRacePlanManager.GetRacePlans(zPlanType);
			return plans[0];
		} else if (zPlanType == rcPlayRace_RacePlanList.RacePlansType.PrePileUpChampionship) {
			List<rcRacePlan> plans = zRacePlanManager.GetRacePlans(zPlanType);
			int raceNumber = rtmGameData.Instance.GetCurrentCarChampionshipInfo().RaceNumber - 1;
			raceNumber = raceNumber % plans.Count;
			return plans[raceNumber];
		}
		
		List<rcRacePlan> playerPlans = zRacePlanManager.GetRacePlans(zPlanType);
		// Starting below zero means any plan scoring zero or more can be picked.
		float bestPlanScore = -0.1f;
		rcRacePlan bestPlan = null;

		// Mix up the list
		for(int i = 0;i < playerPlans.Count;i++) {
			rcRacePlan temp = playerPlans[i];
			int randomIndex = UnityEngine.Random.Range(i,playerPlans.Count);
			
			playerPlans[i] = playerPlans[randomIndex];
			playerPlans[randomIndex] = temp;
		}

		//go through all, check if conditions are met and get the best plan
		foreach (rcRacePlan plan in playerPlans) {
			float conditionsScore = plan.ConditionsMet(zRacer);

			// Find a better scoring racePlan
			if (conditionsScore > bestPlanScore) {
				bestPlanScore = conditionsScore;
				bestPlan = plan;
			}
		}

		// Sort out the pileUp race plan if its the pileup tut
		if (rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.IntroducePileUp)) {
			int pileUpIndex = -1;
			// Holds the index of the last pile-up event in the plan.
			for (int i = 0; i < bestPlan.events.Length; i++) {
				if (bestPlan.events[i] == rcRacePlan.RaceEvent.pileUp) {
					pileUpIndex = i;
				}
			}

			// A pile-up found at index 2 or later is swapped into index 1. A plan without one has
			// index 1 overwritten, so the pile-up always comes second in the tutorial.
			if (pileUpIndex >= 2) {
				rcRacePlan.RaceEvent temp = bestPlan.events[1];
				bestPlan.events[pileUpIndex] = temp;
				bestPlan.events[1] = rcRacePlan.RaceEvent.pileUp;
			} else if (pileUpIndex == -1) {
				bestPlan.events[1] = rcRacePlan.RaceEvent.pileUp;
			}
		}

		// The player's first event is forced to be a block when the player's current position is
		// 0.
		if (PlayerRacer.CurrentPosition == 0 && bestPlan.events[0] != rcRacePlan.RaceEvent.block) {
			bestPlan.events[0] = rcRacePlan.RaceEvent.block;
		}

		return bestPlan;
	}
	
	#endregion
	
	#region Microgames
	
	public rcModeBase.Mode GetMicroGame() {
		return PlayerRacer.GetMicroGameToPlay();
	}

	public rtmRaceUtils.MiniGames GetMiniGame() {
		rcModeBase.Mode curMode = GetMicroGame();
		// Each microgame mode maps to its mini-game counterpart, with SlipStream reported as
		// StraightOvertake. Any other mode gives None.
		switch (curMode) {
			case rcModeBase.Mode.MicroGame_Block:
				return rtmRaceUtils.MiniGames.Block;
			case rcModeBase.Mode.MicroGame_CornerOvertake:
				return rtmRaceUtils.MiniGames.CornerOvertake;
			case rcModeBase.Mode.MicroGame_PileUpAvoid:
				return rtmRaceUtils.MiniGames.PileUpAvoid;
			case rcModeBase.Mode.MicroGame_PitStopFuel:
				return rtmRaceUtils.MiniGames.PitStopFuel;
			case rcModeBase.Mode.MicroGame_PitStopTyres:
				return rtmRaceUtils.MiniGames.PitStopTyres;
			case rcModeBase.Mode.MicroGame_SlipStream:
				return rtmRaceUtils.MiniGames.StraightOvertake;
		}
		return rtmRaceUtils.MiniGames.None;
	}
	
	#endregion
}
