/*
 * Runs the challenge list screen, where active challenges are shown, new ones arrive, expired ones
 * leave, prizes are claimed and an extra daily challenge can be bought. existingChallenges holds
 * the on-screen order, and a null entry stands for the buy slot, whose object is kept in
 * moreChallengesGameObject; Reposition relies on this pairing to slide each element to the x
 * position for its index. Entry starts DoChallengeProgress, which lays out known challenges, then
 * slides in new ones, drops expired ones and saves the profile. Afterwards UpdateManual removes
 * claimed challenges and BuyNewChallenge fills the buy slot, each followed by Reposition, while
 * inProgress keeps the passes from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcScreen_Challenges : rcModeBase {
   public GameObject challengesContainer;
   public GameObject challengePrefab;
   public GameObject moreChallengesPrefab;
   public UIWidget ScrollObjProxy;
   public UIPanel panel;
   public UILabel noChallengesText;
   public UITexture sponsorTexture;
   public UIButton ContinueButton;

   /// <summary>
   /// Challenge element objects created here; the buy slot object is tracked separately in
   /// moreChallengesGameObject, and both are destroyed at the end of the leaving transition.
   /// </summary>
   private List<GameObject> challengeGameObjects = new List<GameObject>();
   /// <summary>
   /// On-screen order; a null entry marks the buy slot, and UpdateManual checks for an existing
   /// null before adding another.
   /// </summary>
   private List<PlayerSettings.Challenge> existingChallenges = new List<PlayerSettings.Challenge>();
   /// <summary>
   /// Set while DoChallengeProgress or Reposition runs; it blocks claim removal in UpdateManual.
   /// </summary>
   private bool inProgress = false;
   private bool showingNext = false;
   /// <summary>
   /// True only when this visit posted the start funnel event, so the matching end event is posted
   /// when the screen leaves.
   /// </summary>
   private bool showUserFunnel;
   
   /// <summary>
   /// The buy slot element that goes with the null entry in existingChallenges.
   /// </summary>
   private GameObject moreChallengesGameObject;

   /// <summary>
   /// Seconds for each slide; Reposition and DoChallengeProgress also wait this long plus half a
   /// second before finishing.
   /// </summary>
   private float timeToLerpNew = 0.4f;

   protected override Mode GetMode() {
      return Mode.Screen_Challenges;
   }

   protected override string GetLayerName() {
      return "Layer_Screen_Challenges";
   }
   public override void AwakeManual()
   {
      base.AwakeManual();
   }

   /// <summary>
   /// Fills each null slot with a challenge from CreateDailyChallenge(true). When one is created,
   /// the buy slot object is destroyed and a real element is placed at that index, with its
   /// progress already shown and not marked new.
   /// </summary>
   public void BuyNewChallenge() {
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         if (challenge == null) {
            challenge = rcObjectMgr.playerSettings.CreateDailyChallenge(true);
            if (challenge != null) {
               existingChallenges[i] = challenge;
               if (moreChallengesGameObject != null) {
                  DestroyImmediate(moreChallengesGameObject);
                  moreChallengesGameObject = null;
               }
               // Positions are computed for the current count, which still includes the replaced
               // slot, so the new element lands directly in place.
               List<int> initialXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
               GameObject challengeElement = Instantiate(challengePrefab);
               challengeElement.transform.parent = challengesContainer.transform;
               challengeElement.transform.localScale = Vector3.one;
               challengeElement.transform.localPosition = new Vector3(initialXPositions[i], 0, 0);
               rcScrollElementWidthHeightSetter widthSetter = challengeElement.GetComponent<rcScrollElementWidthHeightSetter>();
               widthSetter.proxy = ScrollObjProxy;
               challenge.ShownValue = challenge.CurrentValue;
               challenge.IsNew = false;

               rcChallengeElement script = challengeElement.GetComponent<rcChallengeElement>();
               script.Init(challenge);
               script.ShowHideRemove(true);
               script.ShowHideClaimPrize(true);

               challenge.theGameObject = challengeElement.gameObject;
               challengeGameObjects.Add(challengeElement);
               rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", "UnlockNewChallenge_Gold", challenge.Id, rcObjectMgr.playerSettings.GetNewChallengeGoldCost());
            }
         }
      }

      // While the list is under maxDailyChallenges, a fresh buy slot is added 800 right of the
      // last position for the current count. Null is then appended, and Reposition slides the slot
      // into the extra position. For example, if the positions end at x 400, the slot starts at
      // 1200.
      if (existingChallenges.Count < rcObjectMgr.playerSettings.maxDailyChallenges) {
         GameObject moreChallengesElement = Instantiate(moreChallengesPrefab);
         moreChallengesElement.transform.parent = challengesContainer.transform;
         moreChallengesElement.transform.localScale = Vector3.one;
         List<int> initialXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
         int x = initialXPositions[initialXPositions.Count - 1] + 800;
         moreChallengesElement.transform.localPosition = new Vector3(x, 0, 0);
         rcScrollElementWidthHeightSetter widthSetter = moreChallengesElement.GetComponent<rcScrollElementWidthHeightSetter>();
         widthSetter.proxy = ScrollObjProxy;
         rcChallengeElementMore script = moreChallengesElement.GetComponent<rcChallengeElementMore>();
         script.Init(this);
         moreChallengesGameObject = moreChallengesElement;
         existingChallenges.Add(null);

         StartCoroutine(Reposition(timeToLerpNew));
      }
   }

   public override void UpdateManual(float zRealDT, float zDT) {
      base.UpdateManual(zRealDT, zDT);

      if (FullyActive) {
         if (!commonScreenUI.PopupWindowActive) {
            DoCommonButtons();

            // Removes one claimed challenge per pass, walking backwards and skipping the null buy
            // slot. The Reposition that follows sets inProgress at once, so the next claim waits
            // for the slide. No XP is granted on this screen.
            if (!inProgress) {
               bool hadOneRemove = false;
               for (int i = existingChallenges.Count - 1; i >= 0; i--) {
                  PlayerSettings.Challenge challenge = existingChallenges[i];
                  if (challenge != null && challenge.PrizeClaimed) {
                     hadOneRemove = true;
                     existingChallenges.RemoveAt(i);
                     rcObjectMgr.playerSettings.DailyChallenges.Remove(challenge);
                     break;
                  }
               }
               if (hadOneRemove) {
                  // A removal can bring the count under maxDailyChallenges; a buy slot is added
                  // only if none exists, so there is still one null entry.
                  if (existingChallenges.Count < rcObjectMgr.playerSettings.maxDailyChallenges && !existingChallenges.Contains(null)) {
                     GameObject moreChallengesElement = Instantiate(moreChallengesPrefab);
                     moreChallengesElement.transform.parent = challengesContainer.transform;
                     moreChallengesElement.transform.localScale = Vector3.one;
                     List<int> initialXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
                     int x = initialXPositions[initialXPositions.Count - 1] + 800;
                     moreChallengesElement.transform.localPosition = new Vector3(x, 0, 0);
                     rcScrollElementWidthHeightSetter widthSetter = moreChallengesElement.GetComponent<rcScrollElementWidthHeightSetter>();
                     widthSetter.proxy = ScrollObjProxy;
                     rcChallengeElementMore script = moreChallengesElement.GetComponent<rcChallengeElementMore>();
                     script.Init(this);
                     moreChallengesGameObject = moreChallengesElement;
                     existingChallenges.Add(null);
                  }
                  StartCoroutine(Reposition(timeToLerpNew));
               }

            }
            // Continue returns to whichever mode was active before this screen.
            if (thisUI.OnClicks.Contains(rcRTMButton.eButton.Challenge_Countinue)){
               ReturnToPrevMode();
            }
         }
      }
      else {
         RunAutoTrans(zRealDT);
      }
   }

   /// <summary>
   /// Waits, then slides each entry to its position for the current count; a null entry moves the
   /// buy slot object. When the slide has had time to finish, shows the empty text if the list is
   /// empty.
   /// </summary>
   IEnumerator Reposition(float wait) {
      inProgress = true;

      yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(wait));

      List<int> newXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         if (challenge != null) {
            StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject, new Vector3(newXPositions[i], 0, 0), timeToLerpNew));
         }
         else {
            StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(moreChallengesGameObject, new Vector3(newXPositions[i], 0, 0), timeToLerpNew));
         }
      }

      yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToLerpNew + 0.5f));

      noChallengesText.gameObject.SetActive(existingChallenges.Count == 0);

      inProgress = false;
   }

   IEnumerator DoChallengeProgress() {
      inProgress = true;
      // These clears only drop references; the objects from the last visit were destroyed by the
      // leaving transition.
      challengeGameObjects.Clear();
      existingChallenges.Clear();
      moreChallengesGameObject = null;

      ContinueButton.gameObject.SetActive(false);
      // Phase one takes the latest OtherChallenges entry if it is neither new nor claimed, plus
      // every daily challenge that is not new.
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

      // Counts the new challenges from the same two sources for the buy slot decision.
      int numNewChallenges = 0;
      if (rcObjectMgr.playerSettings.OtherChallenges.Count > 0) {
         PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.OtherChallenges[rcObjectMgr.playerSettings.OtherChallenges.Count - 1];
         if (challenge.IsNew) {
            ++numNewChallenges;
         }
      }
      for (int i = 0; i < rcObjectMgr.playerSettings.DailyChallenges.Count; ++i) {
         PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.DailyChallenges[i];
         if (challenge.IsNew) {
            ++numNewChallenges;
         }
      }

      // In phase one the buy slot is shown only when no new challenges are waiting and the total
      // still leaves room. With maxDailyChallenges 3, two known and none new gives 2 + 0 < 3, so
      // positions are computed for three and the slot takes the third. Two known and one new gives
      // false, and phase two decides.
      bool showBuyNew = existingChallenges.Count + numNewChallenges < rcObjectMgr.playerSettings.maxDailyChallenges && numNewChallenges == 0;
      List<int> initialXPositions = rcRTMChallengeHelper.GetXPos(showBuyNew ? existingChallenges.Count + 1 : existingChallenges.Count);
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         GameObject challengeObj = Instantiate(challengePrefab);
         challengeObj.transform.parent = challengesContainer.transform;
         challengeObj.transform.localScale = Vector3.one;
         challengeObj.transform.localPosition = new Vector3(initialXPositions[i], 0, 0);
         rcScrollElementWidthHeightSetter widthSetter = challengeObj.GetComponent<rcScrollElementWidthHeightSetter>();
         widthSetter.proxy = ScrollObjProxy;
         // Known challenges show their current progress at once, with no roll-up.
         challenge.ShownValue = challenge.CurrentValue;
         rcChallengeElement challengeElement = challengeObj.GetComponent<rcChallengeElement>();
         challengeElement.Init(challenge);
         challengeElement.ShowHideRemove(true);
         challengeElement.ShowHideClaimPrize(true);
         challenge.theGameObject = challengeObj.gameObject;
         challengeGameObjects.Add(challengeObj);
      }

      if (showBuyNew) {
         GameObject moreChallengesObj = Instantiate(moreChallengesPrefab);
         moreChallengesObj.transform.parent = challengesContainer.transform;
         moreChallengesObj.transform.localScale = Vector3.one;
         moreChallengesObj.transform.localPosition = new Vector3(initialXPositions[initialXPositions.Count - 1], 0, 0);
         rcScrollElementWidthHeightSetter widthSetter = moreChallengesObj.GetComponent<rcScrollElementWidthHeightSetter>();
         widthSetter.proxy = ScrollObjProxy;
         rcChallengeElementMore challengeElementMore = moreChallengesObj.GetComponent<rcChallengeElementMore>();
         challengeElementMore.Init(this);
         moreChallengesGameObject = moreChallengesObj.gameObject;
         existingChallenges.Add(null);
      }

      // A half-second pause lets the known list settle before new arrivals.
      yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));

      // showBuyNew needs zero new challenges, so these additions only happen when phase one
      // appended no null, and no buy slot entry gets shifted. The latest other challenge goes to
      // the front even if its prize is claimed.
      if (rcObjectMgr.playerSettings.OtherChallenges.Count > 0) {
         PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.OtherChallenges[rcObjectMgr.playerSettings.OtherChallenges.Count - 1];
         if (challenge.IsNew) {
            existingChallenges.Insert(0, challenge);
         }
      }
      for (int i = 0; i < rcObjectMgr.playerSettings.DailyChallenges.Count; ++i) {
         PlayerSettings.Challenge challenge = rcObjectMgr.playerSettings.DailyChallenges[i];
         if (challenge.IsNew) {
            existingChallenges.Add(challenge);
         }
      }

      bool moving = false;

      // Walks backwards to drop expired, incomplete challenges. Those already on screen slide down
      // to y -800 and count as movement. New ones without an object are dropped unseen. Each is
      // flagged PrizeClaimed.
      for (int i = existingChallenges.Count - 1; i >= 0; --i) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         if (challenge != null && challenge.HasExpired && !challenge.IsComplete()) {
            if (challenge.theGameObject != null)
            {
               moving = true;
               StartCoroutine( rcRTMChallengeHelper.MoveChallengeTo( challenge.theGameObject, new Vector3( challenge.theGameObject.transform.localPosition.x, -800.0f, 0.0f ), timeToLerpNew ) );
            }
            existingChallenges.RemoveAt(i);
            challenge.PrizeClaimed = true;
         }
      }
      // When phase one added no buy slot, one is appended now if the list is under the maximum
      // after removals.
      if (!showBuyNew && existingChallenges.Count < rcObjectMgr.playerSettings.maxDailyChallenges) {
         existingChallenges.Add(null);
      }
      List<int> finalXPositions = rcRTMChallengeHelper.GetXPos(existingChallenges.Count);
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];

         if (challenge != null && challenge.IsNew) {
            GameObject challengeObj = Instantiate(challengePrefab);
            challengeObj.transform.parent = challengesContainer.transform;
            challengeObj.transform.localScale = Vector3.one;
            // New challenges with an end date enter from 800 left of their slot and others from
            // 800 right; a late buy slot also enters from the right.
            int startX = challenge.HasEndDateTime ? finalXPositions[i] - 800 : finalXPositions[i] + 800;
            challengeObj.transform.localPosition = new Vector3(startX, 0, 0);
            rcScrollElementWidthHeightSetter widthSetter = challengeObj.GetComponent<rcScrollElementWidthHeightSetter>();
            widthSetter.proxy = ScrollObjProxy;
            rcChallengeElement challengeElement = challengeObj.GetComponent<rcChallengeElement>();
            challengeElement.Init(challenge);
            challengeElement.ShowHideRemove(true);
            challenge.theGameObject = challengeObj.gameObject;
            challengeGameObjects.Add(challengeObj);
         }
         else if (!showBuyNew && challenge == null) {
            GameObject moreChallengesObj = Instantiate(moreChallengesPrefab);
            moreChallengesObj.transform.parent = challengesContainer.transform;
            moreChallengesObj.transform.localScale = Vector3.one;
            int startX = finalXPositions[i] + 800;
            moreChallengesObj.transform.localPosition = new Vector3(startX, 0, 0);
            rcScrollElementWidthHeightSetter widthSetter = moreChallengesObj.GetComponent<rcScrollElementWidthHeightSetter>();
            widthSetter.proxy = ScrollObjProxy;
            rcChallengeElementMore challengeElementMore = moreChallengesObj.GetComponent<rcChallengeElementMore>();
            challengeElementMore.Init(this);
            moreChallengesGameObject = moreChallengesObj.gameObject;
         }
      }

      // One frame passes so the new objects sit at their start positions before the slides begin.
      yield return null;

      // Every entry slides to its final position; new ones lose IsNew here and mark the screen as
      // moving.
      for (int i = 0; i < existingChallenges.Count; i++) {
         PlayerSettings.Challenge challenge = existingChallenges[i];
         if (challenge == null) {
            StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(moreChallengesGameObject, new Vector3(finalXPositions[i], 0, 0), timeToLerpNew));
         }
         else if (challenge.IsNew) {
            challenge.IsNew = false;
            StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject, new Vector3(finalXPositions[i], 0, 0), timeToLerpNew));
            moving = true;
         }
         else {
            StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject, new Vector3(finalXPositions[i], 0, 0), timeToLerpNew));
         }
      }

      // The slide-in event fires when anything moved, including expired challenges dropping out.
      if ( moving )
      {
         rcObjectMgr.eventMgr.Fire( "ID_EVENT_MENU_Q_SLIDE_IN" );
      }

      yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToLerpNew + 0.5f));

      // Saves once the IsNew and PrizeClaimed changes are made. Continue is then shown only if
      // something arrived or left.
      ProfileManager.Instance().Save();

      inProgress = false;
      noChallengesText.gameObject.SetActive(existingChallenges.Count == 0);
      ContinueButton.gameObject.SetActive(moving);
   }

   public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode ) {
      base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );

      // Unlike the claim screen, the list build starts on the first frame of entry, so it runs
      // during the transition.
      if ( zDirection > 0 ) {
         if ( zFirstFrame ) {
            showingNext = false;
            inProgress = false;
            commonScreenUI.SetPageTitle(Localization.Get("TITLE_CHALLENGES_ALT"));
            commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);

            Texture patch = rtmGameData.Instance.GetSponsor().AcquireTexture();
            sponsorTexture.mainTexture = patch;

            noChallengesText.gameObject.SetActive(false);
            StartCoroutine(DoChallengeProgress());
         }
         if ( zDone ) {
            showUserFunnel = false;
            // The funnel start event is posted only on the first visit, since SeenChallenge is set
            // straight after.
            if (!rcObjectMgr.playerSettings.SeenChallenge) {
               rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Show Challenges");
               rcObjectMgr.playerSettings.SeenChallenge = true;
               showUserFunnel = true;
            }
         }
      }
      else {
         // As the screen starts leaving, temporary sponsor XP and purse values are saved before
         // the profile, and the funnel end event pairs with a start posted this visit.
         if (zFirstFrame) {
            rtmGameData.Instance.user.userTeam.Sponsor.SaveTempXp();
            ProfileManager.Instance().purseManager.SaveTemp();
            ProfileManager.Instance().Save();
            if (showUserFunnel) {
               rcObjectMgr.fuseManager.PostUserFunnelEvent("End Show Challenges");
            }
         }
         if ( zDone ) {
            for ( int i = 0; i < challengeGameObjects.Count; i++ ) {
               DestroyImmediate( challengeGameObjects[i] );
            }
            challengeGameObjects.Clear();
            // The buy slot is not in challengeGameObjects, so it is destroyed here on its own.
            if ( moreChallengesGameObject != null ) {
               DestroyImmediate( moreChallengesGameObject );
               moreChallengesGameObject = null;
            }
            rtmGameData.Instance.GetSponsor().ReleaseTextures();
         }
      }
   }
}
