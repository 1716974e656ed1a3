/*
 * A black interstitial mode shown between other modes. On entering, it takes its settings from the
 * game controller's cross data, clears those keys, and shows an optional loading icon and tip.
 * When the fade-in is done, DoNextMode waits, runs optional loading, memory, advert, social prompt
 * and challenge steps in a fixed order, and ends by starting an auto transition to the next mode.
 * Leaving fades the panel out and, on the last frame, undoes the entry UI, unloads the track if
 * asked and destroys the challenge objects it created. The social prompts hand control to system
 * alert events, whose handlers clear waitingForPromptClick so the coroutine can go on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcScreen_Black : rcModeBase
{
    /// <summary>
    /// Polled once per frame by DoNextMode; returning true lets the sequence go on.
    /// </summary>
    public delegate bool WaitFinishedFn();

    public UILabel LoadingTipsLabel;
    /// <summary>
    /// Held as object because cross data is untyped; DoNextMode unboxes it to float, so callers
    /// must store a boxed float.
    /// </summary>
    private object blankWaitTimeObj;
    private object waitFinishedFnObj;
    private bool doRandomAdvice;
    private bool showLoadingIcon;
    private bool showAdvert;
    private bool showLoadingTip;
    private string loadingTipString;
    private bool showFacebookLike;
    private bool showTwitterFollow;
    private bool doFacebookPost;
    private bool doGamePartLoad;
    private bool unloadTrack;
    private bool garbageCollect;
    private bool showChallenges;
    private bool loadAtlases;
    private bool unloadAtlases;
    private bool unloadUnusedAssets;
    /// <summary>
    /// Set before a system prompt is shown and cleared by the prompt handlers; DoNextMode yields
    /// each frame until it clears.
    /// </summary>
    private bool waitingForPromptClick;
    public List<GameObject> ChallengeProxyObjs;
    private GameObject challengePrefab;
    private List<PlayerSettings.Challenge> shownChallenges;
    /// <summary>
    /// Target mode read from "Screen_After_Black"; used unless random advice supplies its own.
    /// </summary>
    private Mode modeToSwitchTo;
    private string[] localisedLoadingTips;
    /// <summary>
    /// Set by OnApplicationPause so the page openers can tell whether the first URL took the player
    /// out of the app.
    /// </summary>
    private bool leftApp;

    protected override rcModeBase.Mode GetMode()
    {
        return Mode.Screen_Black;
    }

    protected override string GetLayerName()
    {
        return "Layer_Screen_Black";
    }

    public override void AwakeManual()
    {
        this.useCommonScreenUI = false;
        this.useCommonMicroGameUI = false;
        this.LoadingTipsLabel.text = string.Empty;
        // Loaded once here and instantiated per challenge in DoShowChallengesAnimation.
        this.challengePrefab = Resources.Load("SystemPrefabs/ChallengeElementInGame") as GameObject;
        base.AwakeManual();
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
        // Auto transitions are stepped with real delta time only while this screen is not fully
        // active.
        if (!this.FullyActive)
        {
            this.RunAutoTrans(zRealDT);
        }
    }

    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
        if (zDirection > 0)
        {
            // Everything is read on the first frame of the fade-in; most flags count as set when
            // their key holds any non-null value, so the value itself is ignored.
            if (zFirstFrame)
            {
                this.shownChallenges = null;
                // The unboxing cast needs a boxed integer value under "Screen_After_Black"; a
                // missing key makes it throw.
                this.modeToSwitchTo = (Mode)((int)this.gameController.GetCrossData("Screen_After_Black"));
                this.blankWaitTimeObj = this.gameController.GetCrossData("Black_Wait_Time");
                this.waitFinishedFnObj = this.gameController.GetCrossData("Black_Wait_Fn");
                this.doRandomAdvice = (this.gameController.GetCrossData("DoRandomAdvice") != null);
                this.showLoadingIcon = (this.gameController.GetCrossData("ShowLoadingIcon") != null);
                this.showAdvert = (this.gameController.GetCrossData("ShowAdvert") != null);
                this.showLoadingTip = (this.gameController.GetCrossData("ShowLoadingTip") != null);
                this.loadingTipString = ((this.gameController.GetCrossData("LoadingTipString") == null) ? string.Empty : ((string)this.gameController.GetCrossData("LoadingTipString")));
                this.showFacebookLike = (this.gameController.GetCrossData("ShowFacebookLike") != null);
                this.doFacebookPost = (this.gameController.GetCrossData("DoFacebookPost") != null);
                this.doGamePartLoad = (this.gameController.GetCrossData("Load_Game_Part") != null);
                this.unloadTrack = (this.gameController.GetCrossData("Unload_Track") != null);
                this.garbageCollect = (this.gameController.GetCrossData("Garbage_Collect") != null);
                this.showTwitterFollow = (this.gameController.GetCrossData("ShowTwitterFollow") != null);
                this.showChallenges = (this.gameController.GetCrossData("showChallenges") != null);
                this.loadAtlases = (this.gameController.GetCrossData("loadAtlases") != null);
                this.unloadAtlases = (this.gameController.GetCrossData("unloadAtlases") != null);
                this.unloadUnusedAssets = (this.gameController.GetCrossData("unloadUnusedAssets") != null);
                // A missing wait time becomes zero, which DoNextMode treats as no timed wait.
                if (this.blankWaitTimeObj == null)
                {
                    this.blankWaitTimeObj = 0f;
                }
                // Clearing every key means the next visit to this screen starts from defaults
                // unless the caller sets them again.
                this.gameController.AddCrossData("Screen_After_Black", null);
                this.gameController.AddCrossData("Black_Wait_Time", null);
                this.gameController.AddCrossData("Black_Wait_Fn", null);
                this.gameController.AddCrossData("DoRandomAdvice", null);
                this.gameController.AddCrossData("ShowLoadingIcon", null);
                this.gameController.AddCrossData("ShowAdvert", null);
                this.gameController.AddCrossData("ShowLoadingTip", null);
                this.gameController.AddCrossData("LoadingTipString", null);
                this.gameController.AddCrossData("ShowFacebookLike", null);
                this.gameController.AddCrossData("DoFacebookPost", null);
                this.gameController.AddCrossData("ShowTwitterFollow", null);
                this.gameController.AddCrossData("Load_Game_Part", null);
                this.gameController.AddCrossData("Unload_Track", null);
                this.gameController.AddCrossData("Garbage_Collect", null);
                this.gameController.AddCrossData("showChallenges", null);
                this.gameController.AddCrossData("loadAtlases", null);
                this.gameController.AddCrossData("unloadAtlases", null);
                this.gameController.AddCrossData("unloadUnusedAssets", null);
                // A game-part load always shows the loading icon, even if it was not requested.
                this.showLoadingIcon |= this.doGamePartLoad;
                if (this.showLoadingIcon)
                {
                    rcObjectMgr.etceteraManager.ShowActivity(Localization.Get("LABEL_LOADING"), rcEtceteraManager.ActivityPos.BOTTOM_RIGHT);
                }
                if (this.showLoadingTip)
                {
                    // An explicit tip string wins; otherwise the stored index picks one of the
                    // cached localised tips.
                    this.LoadingTipsLabel.text = (string.IsNullOrEmpty(this.loadingTipString) ? this.localisedLoadingTips[rcObjectMgr.playerSettings.nextLoadingTipToDisplay] : this.loadingTipString);
                    // Re-rolls the next index until it differs from the one just shown; with ten
                    // tips and tip 3 shown, it draws from 0 to 9 until it gets something other
                    // than 3. This needs at least two tips, since Random.Range excludes its upper
                    // bound.
                    int shownTipIndex = rcObjectMgr.playerSettings.nextLoadingTipToDisplay;
                    while (rcObjectMgr.playerSettings.nextLoadingTipToDisplay == shownTipIndex)
                    {
                        rcObjectMgr.playerSettings.nextLoadingTipToDisplay = UnityEngine.Random.Range(0, rcObjectMgr.playerSettings.NUM_LOADING_TIPS);
                    }
                }
                this.commonScreenUI.ToggleCurrentHighlight(false);
            }
            if (zDone)
            {
                // Starts the post-fade sequence once the fade-in has finished.
                base.StartCoroutine(this.DoNextMode());
            }
        }
        else
        {
            if (zDone)
            {
                // Also covers the centre icon DoNextMode may show for an advert, since that path
                // sets showLoadingIcon.
                if (this.showLoadingIcon)
                {
                    rcObjectMgr.etceteraManager.HideActivity();
                }
                this.LoadingTipsLabel.text = string.Empty;
                this.commonScreenUI.ToggleCurrentHighlight(true);
                if (this.unloadTrack)
                {
                    this.gameController.DestroyOldTrackConfigs();
                    this.gameController.UnloadTrack();
                }
                // Only challenges from this visit are destroyed, because shownChallenges is reset
                // on entry and filled only when showChallenges was set.
                if (this.shownChallenges != null)
                {
                    for (int i = 0; i < this.shownChallenges.Count; i++)
                    {
                        PlayerSettings.Challenge challenge = this.shownChallenges[i];
                        UnityEngine.Object.DestroyImmediate(challenge.theGameObject);
                    }
                }
            }
            // Leaving fades the panel, with alpha following zProgress on every frame of the exit.
            this.thisUI.uiPanel.alpha = zProgress;
        }
    }

    /// <summary>
    /// Needs at least as many ChallengeProxyObjs as challenges; each instance is parented to the
    /// proxy at the same index and stored on its challenge so the exit path can destroy it.
    /// </summary>
    public IEnumerator DoShowChallengesAnimation(List<PlayerSettings.Challenge> challengesToShow)
    {
        float timeToLerpNew = 0.25f;
        int numChallenges = challengesToShow.Count;
        int startX = 0;
        for (int i = 0; i < numChallenges; i++)
        {
            PlayerSettings.Challenge challenge = challengesToShow[i];
            GameObject instance = UnityEngine.Object.Instantiate(this.challengePrefab) as GameObject;
            instance.transform.parent = this.ChallengeProxyObjs[i].transform;
            instance.transform.localScale = Vector3.one;
            rcScrollElementWidthHeightSetter widthSetter = instance.GetComponent<rcScrollElementWidthHeightSetter>();
            widthSetter.proxy = this.ChallengeProxyObjs[i].GetComponent<UIWidget>();
            rcChallengeElementInGame challengeElement = instance.GetComponent<rcChallengeElementInGame>();
            challengeElement.Init(challenge);
            // The start offset is one and a half proxy widths to the left, so a 200-wide proxy
            // places the element at x = -300 before it slides to 0.
            startX = (int)(widthSetter.proxy.width * 1.5f);
            instance.transform.localPosition = new Vector3(-(float)startX, 0f, 0f);
            challenge.theGameObject = instance.gameObject;
        }
        for (int j = 0; j < numChallenges; j++)
        {
            PlayerSettings.Challenge challenge = challengesToShow[j];
            // All slides start together and run for 0.25 s; the wait below covers them plus two
            // seconds of display, 2.25 s in frozen time.
            base.StartCoroutine(rcRTMChallengeHelper.MoveChallengeTo(challenge.theGameObject, new Vector3(0f, 0f, 0f), timeToLerpNew));
        }
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_Q_SLIDE_IN");
        yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(timeToLerpNew + 2f));
        yield break;
    }

    private IEnumerator DoNextMode()
    {
        // One frame is yielded before any waiting or loading begins.
        yield return null;
        // A wait function takes the place of the timed wait; without one, a zero or negative time
        // skips waiting.
        if (this.waitFinishedFnObj == null)
        {
            float blankWaitTime = (float)this.blankWaitTimeObj;
            if (blankWaitTime > 0f)
            {
                yield return base.StartCoroutine(rcUtils.WaitForSecondsFrozen(blankWaitTime));
            }
        }
        else if (this.waitFinishedFnObj != null)
        {
            WaitFinishedFn waitFinishedFn = (WaitFinishedFn)this.waitFinishedFnObj;
            while (!waitFinishedFn())
            {
                yield return null;
            }
        }
        // A game-part load ends the sequence early, so none of the later atlas, advert, prompt or
        // challenge steps run on that visit.
        if (this.doGamePartLoad)
        {
            // The UI root is forced active with its camera at depth -10 during the load, and both
            // are restored to their saved values afterwards.
            bool wasUIRootActive = this.commonScreenUI.uiRoot.gameObject.activeSelf;
            float oldDepth = this.commonScreenUI.uiCamera.GetComponent<Camera>().depth;
            this.commonScreenUI.uiRoot.gameObject.SetActive(true);
            this.commonScreenUI.uiCamera.GetComponent<Camera>().depth = -10f;
            yield return base.StartCoroutine(rcObjectMgr.gameController.AdditivelyLoadNewGamePart(this.modeToSwitchTo));
            this.commonScreenUI.uiCamera.GetComponent<Camera>().depth = oldDepth;
            this.commonScreenUI.uiRoot.gameObject.SetActive(wasUIRootActive);
            this.StartAutoTrans(this.modeToSwitchTo, false, 0.5f, false);
            yield break;
        }
        // If both atlas flags are set, the unload calls run first and the load calls last.
        if (this.unloadAtlases)
        {
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Common, true);
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Additive, true);
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Trilinear_garage, true);
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Manufac, true);
        }
        if (this.loadAtlases)
        {
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Common, false);
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Additive, false);
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Trilinear_garage, false);
            rcObjectMgr.gameDaemon.SetDummyAtlas(rcGameDaemon.AtlasType.Manufac, false);
        }
        yield return null;
        // Waits for Resources.UnloadUnusedAssets to finish before continuing.
        if (this.unloadUnusedAssets)
        {
            AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
            yield return asyncOp;
        }
        rcRandomAdviceBase randomAdvice = null;
        // Random advice is checked before the advert so its BlockAdvert flag can suppress the ad,
        // and a non-null result also changes the final target mode.
        if (this.doRandomAdvice)
        {
            randomAdvice = rcObjectMgr.randomAdviceManager.CheckForRandomAdvice();
        }
        if (this.showAdvert)
        {
            if (randomAdvice == null || !randomAdvice.BlockAdvert)
            {
                if (!rcTutorialController.Instance().IsTutorialComplete())
                {
                    rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Tutorial Advert", false);
                }
                rcObjectMgr.fuseManager.ShowStandardAd(false);
                // If the ad is still pending and no icon is up, a centre icon is shown and the
                // flag set so the exit path hides it.
                if (rcObjectMgr.fuseManager.WaitingToShowAd && !this.showLoadingIcon)
                {
                    rcObjectMgr.etceteraManager.ShowActivity(Localization.Get("LABEL_LOADING"), rcEtceteraManager.ActivityPos.CENTRE);
                    this.showLoadingIcon = true;
                }
                // Waits for the ad, then for WaitingForIAP to clear.
                while (rcObjectMgr.fuseManager.WaitingToShowAd)
                {
                    yield return null;
                }
                while (rcObjectMgr.fuseManager.WaitingForIAP)
                {
                    yield return null;
                }
                if (!rcTutorialController.Instance().IsTutorialComplete())
                {
                    rcObjectMgr.fuseManager.PostUserFunnelEvent("End Tutorial Advert", false);
                }
            }
        }
        // At most one social prompt per visit: shownPopup, set by the Facebook prompt, blocks the
        // Twitter one in the same pass.
        bool shownPopup = false;
        // Shown once per profile, only in the championship with ID 1, and only when its race
        // number equals the configured trigger race.
        if (this.showFacebookLike && !shownPopup && !rcObjectMgr.playerSettings.AskedToFacebookLike && rtmGameData.Instance.ActiveChampionship != null && rtmGameData.Instance.ActiveChampionship.ChampionshipID == 1 && rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber == rcObjectMgr.playerSettings.ShowLikeOnFacebookAfterRace)
        {
            // The asked flag is saved before the prompt opens, so a cancelled prompt is not asked
            // again.
            rcObjectMgr.playerSettings.AskedToFacebookLike = true;
            shownPopup = true;
            ProfileManager.Instance().Save(false);
            rcObjectMgr.fuseManager.PostUserFunnelEvent("Showing Facebook Like", false);
            // Handlers are attached before the message shows and detached by FacebookLikeClicked,
            // which also ends the wait below.
            EtceteraAndroidManager.alertButtonClickedEvent += new System.Action<string>(this.FacebookLikeClicked);
            EtceteraAndroidManager.alertCancelledEvent += new System.Action(this.FacebookLikeCanceled);
            this.waitingForPromptClick = true;
            // The handlers match the pressed button by its localised text rather than its
            // position, so the two prompts can order their buttons differently.
            rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("LIKE_THIS_GAME"), string.Format(Localization.Get("LIKE_ON_FACEBOOK"), rcObjectMgr.playerSettings.LikeOnFacebookReward), new string[]
            {
                Localization.Get("NO_THANKS"),
                Localization.Get("BUTTON_OK")
            });
            while (this.waitingForPromptClick)
            {
                yield return null;
            }
        }
        if (this.showTwitterFollow && !shownPopup && !rcObjectMgr.playerSettings.AskedToTwitterFollow && rtmGameData.Instance.ActiveChampionship != null && rtmGameData.Instance.ActiveChampionship.ChampionshipID == 1 && rtmGameData.Instance.ActiveChampionship.GetChampionshipProgress().progressRaceNumber == rcObjectMgr.playerSettings.ShowFollowOnTwitterAfterRace)
        {
            rcObjectMgr.playerSettings.AskedToTwitterFollow = true;
            shownPopup = true;
            ProfileManager.Instance().Save(false);
            rcObjectMgr.fuseManager.PostUserFunnelEvent("Showing Twitter Follow", false);
            EtceteraAndroidManager.alertButtonClickedEvent += new System.Action<string>(this.TwitterFollowClicked);
            EtceteraAndroidManager.alertCancelledEvent += new System.Action(this.TwitterFollowCanceled);
            this.waitingForPromptClick = true;
            rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("LIKE_THIS_GAME"), string.Format(Localization.Get("FOLLOW_ON_TWITTER"), rcObjectMgr.playerSettings.FollowOnTwitterReward), new string[]
            {
                Localization.Get("BUTTON_OK"),
                Localization.Get("NO_THANKS")
            });
            while (this.waitingForPromptClick)
            {
                yield return null;
            }
        }
        if (this.doFacebookPost)
        {
            rcObjectMgr.facebookManager.PostBestTime();
        }
        if (this.garbageCollect)
        {
            System.GC.Collect();
        }
        if (this.showChallenges)
        {
            // The animation runs only when GetChangedChallenges returns a non-empty list, and the
            // screen stays until it ends.
            this.shownChallenges = rcObjectMgr.playerSettings.GetChangedChallenges();
            if (this.shownChallenges.Count > 0)
            {
                yield return base.StartCoroutine(this.DoShowChallengesAnimation(this.shownChallenges));
            }
        }
        // Random advice that was found supplies the destination instead of the mode read on entry.
        if (randomAdvice != null)
        {
            this.StartAutoTrans(randomAdvice.modeToSwitchTo, false, 0.5f, false);
        }
        else
        {
            this.StartAutoTrans(this.modeToSwitchTo, false, 0.5f, false);
        }
        yield break;
    }

    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();
        // Caches tips under keys LOADING_TIP_1 to LOADING_TIP_N, so index 0 holds LOADING_TIP_1;
        // nextLoadingTipToDisplay must stay below the array length.
        this.localisedLoadingTips = new string[rcObjectMgr.playerSettings.NUM_LOADING_TIPS];
        for (int i = 0; i < rcObjectMgr.playerSettings.NUM_LOADING_TIPS; i++)
        {
            this.localisedLoadingTips[i] = Localization.Get("LOADING_TIP_" + (i + 1));
        }
    }

    /// <summary>
    /// Opens the primary page, waits one second, and opens the fallback only if OnApplicationPause
    /// did not set leftApp in that time.
    /// </summary>
    private IEnumerator OpenFacebookPage()
    {
        this.leftApp = false;
        Application.OpenURL(rcObjectMgr.playerSettings.FacebookAppURL);
        yield return new WaitForSeconds(1f);
        if (this.leftApp)
        {
            this.leftApp = false;
            yield break;
        }
        Application.OpenURL(rcObjectMgr.playerSettings.FacebookAppURLFallback);
        yield break;
    }

    private IEnumerator OpenTwitterPage()
    {
        this.leftApp = false;
        Application.OpenURL(rcObjectMgr.playerSettings.TwitterPageUrl);
        yield return new WaitForSeconds(1f);
        if (this.leftApp)
        {
            this.leftApp = false;
            yield break;
        }
        Application.OpenURL(rcObjectMgr.playerSettings.TwitterPageUrlFallback);
        yield break;
    }

    /// <summary>
    /// Any dismissal ends the wait and is logged; only the OK text also pays the reward and opens
    /// the page.
    /// </summary>
    private void FacebookLikeClicked(string buttonText)
    {
        this.waitingForPromptClick = false;
        rcObjectMgr.fuseManager.PostUserFunnelEvent("Dismiss Facebook Like", false);
        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "SystemMessage_FacebookLike", 0L);
        if (buttonText == Localization.Get("BUTTON_OK"))
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "SystemMessage_FacebookLike", 0L);
            ProfileManager.Instance().purseManager.EarnSoftCurrency(rcObjectMgr.playerSettings.LikeOnFacebookReward, true, true);
            base.StartCoroutine(this.OpenFacebookPage());
        }
        // Removing a new delegate for the same method and target detaches the one added earlier,
        // since delegates with equal target and method compare equal.
        EtceteraAndroidManager.alertButtonClickedEvent -= new System.Action<string>(this.FacebookLikeClicked);
        EtceteraAndroidManager.alertCancelledEvent -= new System.Action(this.FacebookLikeCanceled);
    }

    private void FacebookLikeCanceled()
    {
        // Cancel takes the same path as pressing the no-thanks button.
        this.FacebookLikeClicked(Localization.Get("NO_THANKS"));
    }

    /// <summary>
    /// Same flow as the Facebook handler, with the Twitter reward and page.
    /// </summary>
    private void TwitterFollowClicked(string buttonText)
    {
        this.waitingForPromptClick = false;
        rcObjectMgr.fuseManager.PostUserFunnelEvent("Dismiss Twitter Follow", false);
        rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "DenyButton_Clicked", "SystemMessage_TwitterLike", 0L);
        if (buttonText == Localization.Get("BUTTON_OK"))
        {
            rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "ConfirmButton_Clicked", "SystemMessage_TwitterLike", 0L);
            ProfileManager.Instance().purseManager.EarnSoftCurrency(rcObjectMgr.playerSettings.FollowOnTwitterReward, true, true);
            base.StartCoroutine(this.OpenTwitterPage());
        }
        EtceteraAndroidManager.alertButtonClickedEvent -= new System.Action<string>(this.TwitterFollowClicked);
        EtceteraAndroidManager.alertCancelledEvent -= new System.Action(this.TwitterFollowCanceled);
    }

    private void TwitterFollowCanceled()
    {
        this.TwitterFollowClicked(Localization.Get("NO_THANKS"));
    }

    /// <summary>
    /// Only the pause edge is recorded; resuming leaves leftApp set until a page opener reads and
    /// clears it.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            this.leftApp = true;
        }
    }
}
