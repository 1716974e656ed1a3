/*
 * Shows the player's challenges after a race, animates each one's progress up to its current
 * value, and lets the player claim completed prizes before moving on to the race stats screen. On
 * entry the screen reads sponsor and player reward info from cross data. When the entry transition
 * is done, DoChallengeProgress builds the element list and plays the roll-ups, and inProgress
 * keeps UpdateManual idle until it finishes. UpdateManual then removes one claimed challenge at a
 * time, adds its sponsor and player XP to the reward info, and starts Reposition to close the gap.
 * On the Right button the updated reward info and claim count go back out as cross data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcScreen_ChallengeProgress : rcModeBase {
   public GameObject challengesContainer;
   public GameObject challengePrefab;
   public UIWidget ScrollObjProxy;
   public UIPanel panel;
   public UILabel noChallengesText;
   public GameObject skipButton;
   public UITexture sponsorTexture;

   /// <summary>
   /// Element objects created for this visit; they are destroyed and the list is cleared when the
   /// leaving transition completes.
   /// </summary>
   private List<GameObject> challengeGameObjects = new List<GameObject>();
   /// <summary>
   /// Challenges in on-screen order; index i matches the x position GetXPos returns at i, and
   /// claimed entries are removed from it one per pass in UpdateManual.
   /// </summary>
   private List<PlayerSettings.Challenge> existingChallenges = new List<PlayerSettings.Challenge>();
   /// <summary>
   /// True while the roll-up or a Reposition coroutine runs; while it is set, UpdateManual skips
   /// claim processing and the Next check.
   /// </summary>
   private bool inProgress = false;
   /// <summary>
   /// Set once the Next bottom bar has been shown, so the all-claimed check stops running; reset on
   /// entry.
   /// </summary>
   private bool showingNext = false;
   private rcScreen_RaceStats.StaffInfo m_sponsorInfo;
   private rcScreen_RaceStats.PlayerRewardInfo m_playerRewardInfo;

   /// <summary>
   /// Seconds each element takes to slide to its new x position in Reposition.
   /// </summary>
   private float timeToLerpNew = 0.8f;
   /// <summary>
   /// Seconds given to each challenge's progress roll-up before the next one starts, unless
   /// skipped.
   /// </summary>
   private float challendRollUpTime = 1.1f;
   /// <summary>
   /// Pause in seconds after each rolled-up challenge.
   /// </summary>
   private float betweenRollUpTime = 0.2f;
   /// <summary>
   /// Prizes claimed during this visit, passed on as cross data when the player moves on.
   /// </summary>
   private int challengesClaimed;
 
   /// <summary>
   /// Set by TapToContinue and not cleared until the next entry, so every remaining animated
   /// challenge jumps straight to its end value.
   /// </summary>
   private bool shouldSkip = false;

   protected override Mode GetMode() {
      return Mode.Screen_ChallengeProgress;
   }

   protected override string GetLayerName() {
      return "Layer_Screen_ChallengeProgress";
   }

   public override void AwakeManual() {
      // This screen has no back button; in this code it leaves only through the Right button to
      // the race stats screen.
      hasBackButton = false;
      base.AwakeManual();
   }

   public override void UpdateManual(float zRealDT, float zDT) {
      base.UpdateManual(zRealDT, zDT);

      // Input and claiming run only when the screen is fully active and no popup is open;
      // otherwise the pending auto transition is advanced.
      if (FullyActive) {
         if (!commonScreenUI.PopupWindowActive) {
 
            DoCommonButtons();
            // Right hands the updated sponsor info, reward info and claim count to the race stats
            // screen as cross data, then starts the automatic transition.
            if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Right))
            {
               gameController.CommonScreenUI.composedButton.gameObject.SetActive(false);
               rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
               gameController.AddCrossData("sponsorInfo", m_sponsorInfo);
               gameController.AddCrossData("rewardInfo", m_playerRewardInfo);
               gameController.AddCrossData("challengesClaimed", challengesClaimed);
               StartAutoTrans(Mode.Screen_RaceStats);
            }
            else if (thisUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue)) {
               shouldSkip = true;
            }
            // Next appears only when no challenge is complete and still unclaimed; with an empty
            // list that holds as soon as the roll-up ends.
            if (!showingNext && !inProgress)
            {
               bool allClaimed = true;
               for (int i = 0; i < existingChallenges.Count; i++)
               {
                  PlayerSettings.Challenge challenge = existingChallenges[i];
                  if (challenge.IsComplete() && !challenge.PrizeClaimed)
                  {
                     allClaimed = false;
                  }
               }
               if (allClaimed)
               {
                  commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Next);
                  commonScreenUI.ActivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Next, 0);
                  showingNext = true;
               }
            }
            if (!inProgress) {
               bool hadOneRemove = false;
               // The loop walks backwards so RemoveAt does not shift entries it has not visited
               // yet. The break handles one claimed challenge per pass, and Reposition then sets
               // inProgress, so the next claim waits until the slide is over.
               for (int i = existingChallenges.Count - 1; i >= 0; i--) {
                  PlayerSettings.Challenge challenge = existingChallenges[i];
                  if (challenge.PrizeClaimed) {
                     hadOneRemove = true;
                     existingChallenges.RemoveAt(i);
                     rcObjectMgr.playerSettings.DailyChallenges.Remove(challenge);
                     // Example: with SponsorXP 100 and the VIP facility unlocked at a multiplier
                     // of 1.5, XPReward grows by 150; the int cast drops any fraction.
                     int bonus = challenge.SponsorXP;
                     if (rtmGameData.Instance.IsFacilityUnlocked(rcFacility.FacilityType.FAC_VIP))
                     {
                        bonus = (int)(bonus * rtmGameData.Instance.gameValues.facilityVipBonus);
                     }
 
                     m_sponsorInfo.XPReward += bonus;
                     m_sponsorInfo.NewLevel = rtmGameData.Instance.user.userTeam.Sponsor.GetTempLevel();
                     m_sponsorInfo.NewLevelPct = rtmGameData.Instance.user.userTeam.Sponsor.GetTempLevelAsPercentage();
                     // The player's temporary XP uses the base SponsorXP times
                     // raceExperienceRewardMod, without the VIP bonus.
                     rtmGameData.Instance.user.AddExperience_Temp((int)(challenge.SponsorXP * rtmGameData.Instance.gameValues.raceExperienceRewardMod));
                     m_playerRewardInfo.PlayerNewLevel = rtmGameData.Instance.GetUserLevelTemp();
                     m_playerRewardInfo.PlayerNewXP = rtmGameData.Instance.user.userTempXP;
                     m_playerRewardInfo.PlayerNewProgress = rtmGameData.Instance.GetUserXPProgress(m_playerRewardInfo.PlayerNewXP);
                     // HasLeveledUp is only set here, never cleared, so one level-up from any
                     // claim keeps it true.
                     if (m_playerRewardInfo.PlayerNewLevel > m_playerRewardInfo.PlayerStartLevel)
                     {
                        m_playerRewardInfo.HasLeveledUp = true;
                     }
 
                     ++challengesClaimed;
                     break;
                  }
               }
               if (hadOneRemove) {
                  // StartCoroutine runs Reposition up to its first yield at once, so inProgress is
                  // already true before the next update.
                  StartCoroutine(Reposition(0.25f));
               }

            }

         }
      }
      else {
         RunAutoTrans(zRealDT);
      }
   }

   /// <summary>
   /// Waits, slides every remaining element to the positions for the new count, waits for the slide
   /// plus half a second, then shows the empty text if nothing is left.
   /// </summary>
   IEnumerator Reposition(float wait) {
      inProgress = true;

      yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(wait));

      List<int> newXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject, new Vector3(newXPositions[i], 0, 0), timeToLerpNew));
      }

      yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToLerpNew + 0.5f));

      noChallengesText.gameObject.SetActive(existingChallenges.Count == 0);

      inProgress = false;
   }

   public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode) {
      base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

      // On entry, the first frame resets state and loads the sponsor texture and cross data, and
      // the roll-up starts only when the transition is done. On leaving, the end of the transition
      // destroys the element objects and releases the sponsor textures.
      if (zDirection > 0) {
         if (zFirstFrame) {
            skipButton.SetActive(false);
            shouldSkip = false;
            noChallengesText.gameObject.SetActive(false);
            Texture patch = rtmGameData.Instance.GetSponsor().AcquireTexture();
            sponsorTexture.mainTexture = patch;

            showingNext = false;
            inProgress = false;
            challengesClaimed = 0;
            commonScreenUI.SetPageTitle(Localization.Get("CHALLENGE_PROGRESS_TITLE"));
            commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);
            
            // Both casts expect the previous screen to have stored these keys.
            m_sponsorInfo = (rcScreen_RaceStats.StaffInfo)gameController.GetCrossData("sponsorInfo");
            m_playerRewardInfo = (rcScreen_RaceStats.PlayerRewardInfo)gameController.GetCrossData("rewardInfo");
         }
         if (zDone) {
            StartCoroutine(DoChallengeProgress());
         }
      }
      else {
         if (zDone) { 
            for (int i = 0; i < challengeGameObjects.Count; i++) {
               DestroyImmediate(challengeGameObjects[i]);
            }
            challengeGameObjects.Clear();
            rtmGameData.Instance.GetSponsor().ReleaseTextures();
         }
      }
   }

   IEnumerator DoChallengeProgress() {
      skipButton.SetActive(true);

      inProgress = true;
      // Only the latest OtherChallenges entry is considered, and only if it is neither new nor
      // claimed; new daily challenges are left out of this screen.
      existingChallenges.Clear();
      if (rcObjectMgr.playerSettings.OtherChallenges.Count > 0) {
         PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.OtherChallenges[rcObjectMgr.playerSettings.OtherChallenges.Count - 1];
         if (!challenge.IsNew && !challenge.PrizeClaimed) {
            existingChallenges.Add(challenge);
         }
      }
      for (int i = 0; i < rcObjectMgr.playerSettings.DailyChallenges.Count; ++i) {
         PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.DailyChallenges[i];
         if (!challenge.IsNew) {
            existingChallenges.Add(challenge);
         }
      }

      // Each element is placed directly at its slot, with the claim prize control shown and the
      // remove control hidden.
      List<int> initialXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         GameObject challengeObj = Instantiate(challengePrefab);
         challengeObj.transform.parent = challengesContainer.transform;
         challengeObj.transform.localScale = Vector3.one;
         challengeObj.transform.localPosition = new Vector3(initialXPositions[i], 0, 0);
         rcScrollElementWidthHeightSetter widthSetter = challengeObj.GetComponent<rcScrollElementWidthHeightSetter>();
         widthSetter.proxy = ScrollObjProxy;
         rcChallengeElement challengeElement = challengeObj.GetComponent<rcChallengeElement>();
         challengeElement.Init(challenge);
         challengeElement.ShowHideClaimPrize(true);
         challengeElement.ShowHideRemove(false);
         challenge.theGameObject = challengeObj.gameObject;
         challengeGameObjects.Add(challengeObj);
      }

      // A one-second real-time pause before the roll-ups, which a skip ends early.
      float cachedTime = Time.realtimeSinceStartup;

      while (!shouldSkip && Time.realtimeSinceStartup < cachedTime + 1.0f) {
         yield return null;
      }

      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];

         // Only challenges whose shown value lags behind the current value are animated; the
         // others cause no wait.
         if (challenge.ShownValue != challenge.CurrentValue) {
            rcChallengeElement challengeElement = challenge.theGameObject.GetComponent<rcChallengeElement>();
            StartCoroutine(challengeElement.AnimateProgress(challendRollUpTime));
     
            cachedTime = Time.realtimeSinceStartup;

            while (!shouldSkip && Time.realtimeSinceStartup < cachedTime + challendRollUpTime) {
               yield return null;
            }
            // On skip the element jumps to its end value, and one frame passes before the claim
            // control is refreshed.
            if (shouldSkip) {
               challengeElement.SkipProgress();
               yield return null;
            }
 
            challengeElement.ShowHideClaimPrize(true);

            yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(betweenRollUpTime));
         }
      }
  
      // Clearing inProgress lets UpdateManual start processing claims and checking for Next.
      inProgress = false;

      noChallengesText.gameObject.SetActive(existingChallenges.Count == 0);
      skipButton.SetActive(false);
   }
}
