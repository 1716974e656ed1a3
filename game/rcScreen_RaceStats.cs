/*
 * Runs the post-race results screen as a state machine stepped each frame. Transition reads the
 * race's staff and reward data from cross data, and initialise and setSummaryPane fill the panels
 * with starting values. updateAnimation starts each state's coroutine once, guarded by
 * m_animStarted, and each coroutine clears that flag and increments the state when its wipes,
 * counts and bars end. A tap sets skipToEnd so the coroutines collapse their waits to zero. The
 * right button skips ahead, starts the level-up animation or leaves. The summary coroutine commits
 * XP, currency and the race save at its end.
 */
using System;
using System.Collections;
using UnityEngine;

public class rcScreen_RaceStats : rcModeBase
{
    /// <summary>
    /// States advance with ++ and are compared with &lt; and ==, so declaration order is part of
    /// the logic. Tutorial leads to Summary, Summary to LevelUp and LevelUp to FINISHED. Driver,
    /// Mechanic, Sponsor and Reward follow one another. The check "state &lt; Summary" in
    /// UpdateManual therefore covers only NONE and Tutorial.
    /// </summary>
    private enum AnimationState
    {
        NONE,
        Tutorial,
        Summary,
        LevelUp,
        FINISHED,
        Driver,
        Mechanic,
        Sponsor,
        Reward
    }

    /// <summary>
    /// Per-staff XP snapshot read from cross data. The Pct fields are used as level plus fraction,
    /// since the code subtracts the level to get the bar fill. A StartLevel of 3 with StartLevelPct
    /// 3.4 draws the bar 40% full between 3 and 4.
    /// </summary>
    public struct StaffInfo
    {
        public int StartLevel;
        public float StartLevelPct;
        public int StartXP;
        public int NewLevel;
        public int XPReward;
        public float NewLevelPct;
    }

    /// <summary>
    /// Player totals read from cross data. Unlike StaffInfo, the two progress values go straight to
    /// the experience bar. HasLeveledUp decides whether the LevelUp state waits for the level-up
    /// animation or passes straight on.
    /// </summary>
    public struct PlayerRewardInfo
    {
        public int PlayerStartLevel;
        public int PlayerStartXP;
        public float PlayerStartProgress;
        public int PlayerNewLevel;
        public int PlayerNewXP;
        public float PlayerNewProgress;
        public int RaceReward;
        public int SponsorReward;
        public bool HasLeveledUp;
    }

    /// <summary>
    /// Animation timings in seconds. WaitForSeconds and WaitForTimeOrSkip measure scaled game time,
    /// while runFlare and the currency roll-up measure real time.
    /// </summary>
    public float m_MainAnimationTime = 0.266f;
    public float m_MainPanePauseTime = 0.066f;
    public float m_DisplayTime = 2.266f;
    public float m_PauseAfterWipeOff = 0.66f;
    public float m_TextureContainerWipeTime = 0.5f;
    public float m_TopContainerWipeTime = 0.166f;
    public float m_TopContainerWipeDelay = 0.133f;
    public float m_StaffContainerWipeTime = 0.533f;
    public float m_StaffContainerWipeDelay = 0.2f;
    public float m_BotContainerWipeDelay = 0.166f;
    public float m_ProgBarAnimTime = 0.533f;
    public float m_ExpBarWipeTime = 0.4f;
    public float m_ExpBarWipeDelay = 0.43f;
    public float m_AnimContainerFillDelay = 0.43f;
    public float m_ExpProgressAnimationDelay = 0.8f;
    public float m_PreLevelUpDisplayDelay = 1.5f;
    public float m_DelayTimeForReward = 2.33f;
    public float m_SummaryStaffUpdateTime = 0.5f;

    /// <summary>
    /// Set by a tap on TapToContinue and cleared on each incoming transition. The summary
    /// coroutines read it to turn every wipe, wait and count into an immediate jump to the final
    /// values.
    /// </summary>
    private bool skipToEnd;
    public rcScreenWiper m_ScreenWiper;
    public UISprite m_FlareSprite;
    public UISprite m_FlareSpriteSmall;
    private rcRTMRacer m_racer;
    private rcRaceDayManager m_raceDayManager;
    private AnimContainer m_animContainer;
    private SummaryContainer m_summaryContainer;
    /// <summary>
    /// Moved forward with ++, or set directly by skipToSummary and Transition; see AnimationState
    /// for the order.
    /// </summary>
    private AnimationState m_currentAnimationState = AnimationState.NONE;
    private StaffInfo m_driverInfo;
    private StaffInfo m_mechanicInfo;
    private StaffInfo m_sponsorInfo;
    private bool m_skipRandomAdvice;

    /// <summary>
    /// Becomes true once the first incoming transition completes and the containers' initial
    /// positions are recorded. updateAnimation starts nothing before then, and later visits reset
    /// the containers instead of disabling panes.
    /// </summary>
    private bool m_screenPosSetUp;
    /// <summary>
    /// Guards updateAnimation so each state launches its coroutine only once. The coroutine sets it
    /// back to false when it advances the state.
    /// </summary>
    private bool m_animStarted;
    private bool m_runningTutorial;
    private bool m_hasShownTutorial;
    private bool m_slamIntroInitialised;
    private bool m_runLevelUpVideo;
    /// <summary>
    /// Shared by both flare sprites, so only one flare moves at a time; a later runFlare waits
    /// until this clears.
    /// </summary>
    private bool m_flareRunning;
    private bool m_activatedNextHighlight;

    private PlayerRewardInfo m_playerRewardInfo;
    private bool m_passedSponsorTest;

    private string m_finishingPosition;
    private string m_numberOvertakenText;
    private string m_damageAmountText;
    /// <summary>
    /// Makes givePlayerReward run once per visit, whether the reward comes from skipToSummary or
    /// from the Reward state.
    /// </summary>
    private bool m_hasAwardedCurrency;
    private int m_challengesClaimed;
    /// <summary>
    /// Count texture loads per staff member, so releaseAllTexs can issue the same number of
    /// releases when the screen exits.
    /// </summary>
    private int m_driverLoadCount;
    private int m_mechanicLoadCount;
    private int m_sponsorLaodCount;

    /// <summary>
    /// Holds the experience label's real text while warmUpFonts fills the label with every string;
    /// UpdateManual puts it back on the next update.
    /// </summary>
    private string m_preWarmUpText;
    /// <summary>
    /// Running cash total shared by the race and Facebook count-ups. It is reset to 0 before the
    /// race count, so the bottom-right total ends as race reward plus bonus.
    /// </summary>
    private int totalCash;

    private rcGoldLevelUpAnim m_levelUpAnim;

    private string m_localisedDidNotFinish;
    private string m_localisedDriver;
    private string m_localisedMechanic;
    private string m_localisedSponsor;
    private string m_localisedFacebook;
    private string m_localisedFinishingPosition;
    private string m_localisedOvertakes;
    private string m_localisedDamage;
    private string m_localisedRaceEarnings;
    private string m_localisedTotal;
    private string m_localisedSponsorship;
    private string m_localisedComplete;
    private string m_localisedPass;
    private string m_localisedFail;
    private string m_localisedChallenges;
    private string m_localisedButtonOK;
    private string m_localisedTutorialMessage;
    private string m_localisedPageTitle;
    private string m_localisedExperienceLevel;
    private string m_localisedNext;
    private string m_localisedHome;
    private string m_localisedLevelUp;
    private string m_localisedUsedStig;

    private bool m_warmedUpFonts;

    protected override Mode GetMode()
    {
        return Mode.Screen_RaceStats;
    }

    protected override string GetLayerName()
    {
        return "Layer_Screen_RaceStats";
    }


    public override void AwakeManual()
    {
        hasBackButton = false;
        hasTapToContinueButton = true;

        base.AwakeManual();
        // Both containers wrap child hierarchies found by path under the UI root. The flares start
        // hidden until runFlare shows one.
        m_animContainer = new AnimContainer(thisUI.uiRoot.Find("Anchor/Panel/Anchor Centre/AnimContainer"));
        m_summaryContainer = new SummaryContainer(thisUI.uiRoot.Find("Anchor/Panel/Anchor Centre/SummaryContainer"));

        m_FlareSprite.gameObject.SetActive(false);
        m_FlareSpriteSmall.gameObject.SetActive(false);

    }

    public override void StartManual()
    {
        base.StartManual();
        UIRoot root = this.thisUI.uiRoot.GetComponent<UIRoot>();
        // The wiper is set up with the UI camera and root only when the uiRoot carries a UIRoot
        // component.
        if (root)
            {
            m_ScreenWiper.Initialise(this.commonScreenUI.uiCamera.GetComponent<Camera>(), root);
            }
        else
        	{
        	}
    }

    /// <summary>
    /// Moves the Tutorial state on to Summary, and completes the race-report tutorial step if it is
    /// the current one. UpdateManual calls it once, guarded by m_hasShownTutorial.
    /// </summary>
    void onTutorialDismissed() {
        commonScreenUI.DismissPopupWindow();
        m_currentAnimationState++;
        if(rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.RaceReport))
        {
            rcTutorialController.Instance().CompleteCurrentTutorial();
        }
    }


    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
        // warmUpFonts replaced the experience label's text; restoring it here, one update later,
        // undoes that.
        if(!m_warmedUpFonts) {
            m_summaryContainer.ExpLabel.text = m_preWarmUpText;
            m_warmedUpFonts = true;
        }
        // Input is handled only while the screen is fully active and no popup is open; during
        // transitions the base auto-transition runs instead.
        if (FullyActive)
        {
            if (commonScreenUI.PopupWindowActive)
            {
                if (this.commonScreenUI.PopupWindowFullyActive)
                {

                }
            }
            else
            {
                if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TapToContinue))
                {
                    skipToEnd = true;
                    // If the level-up animation is already running, a tap also stops every
                    // coroutine on this screen, flares included.
                    if(m_currentAnimationState == AnimationState.LevelUp && m_runLevelUpVideo) {
                        StopAllCoroutines();
                    }
                }
                // Right button: before the summary it jumps straight to the finished summary, and
                // in LevelUp it starts the level-up animation and logs it. Once FINISHED it leaves
                // the screen; other states only play the sound.
                if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Right))
                {
                    rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
                    if(m_currentAnimationState < AnimationState.Summary) {
                        skipToSummary();
                    }
                    else if(m_currentAnimationState == AnimationState.LevelUp) {
                        m_runLevelUpVideo = true;
                        rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_LEVELUP");
                        rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "LevelUp", "LevelUp_" + m_playerRewardInfo.PlayerNewLevel, m_playerRewardInfo.PlayerNewLevel);
                        rcObjectMgr.gameController.CommonScreenUI.DeactivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Composed, 0, true);
                    }
                    else if(m_currentAnimationState == AnimationState.FINISHED) {
                        goToNextPage();
                    }

                }
                // onTutorialDismissed advances Tutorial to Summary on the first update spent in
                // that state.
                if (m_currentAnimationState == AnimationState.Tutorial)
                {
                    if (!m_hasShownTutorial) {
                        onTutorialDismissed();
                        m_hasShownTutorial = true;
                    }
                }
                // Called every frame, so LevelUp and FINISHED, which never set m_animStarted, are
                // re-evaluated each frame.
                updateAnimation();
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }

    /// <summary>
    /// Animates a progress bar and bumps the level labels each time the bar wraps. A wrap shows as
    /// the value dropping between frames. With the left label at "4", a drop sets it to "5" and the
    /// right label to "6". The left label must hold an integer, since Convert.ToInt32 throws
    /// otherwise.
    /// </summary>
    IEnumerator animateProgressBar_Coroutine(rcRTMProgressBar zProgBar, UILabel zLeftLabel, UILabel zRightLabel, float zTargetPC, float zDuration, float zDelay)
    {
        zProgBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, zTargetPC, zDuration, zDelay, 0.0f, true, true);
        while (zProgBar.IsAnimating)
        {
            float lastVal = zProgBar.m_MainProgressValue;
            yield return null;
            float curVal = zProgBar.m_MainProgressValue;
            if (curVal < lastVal)
            {
                int oldLevel = System.Convert.ToInt32(zLeftLabel.text);
                zLeftLabel.text = (oldLevel + 1).ToString();
                zRightLabel.text = (oldLevel + 2).ToString();
            }
        }
    }


    /// <summary>
    /// Waits for any running flare, then moves the chosen sprite from start to end over
    /// zTimeToChange real seconds and hides it at the end. realtimeSinceStartup keeps the motion
    /// independent of time scale. With zTimeToChange 0 the factor becomes infinite or NaN after one
    /// frame and the loop ends.
    /// </summary>
    public IEnumerator runFlare(Vector3 zStartPos,
                                Vector3 zEndPos,
                                float zTimeToChange,
                                bool small = false)
    {
        UISprite flareToUse = small ? m_FlareSpriteSmall : m_FlareSprite;
        while (m_flareRunning)
        {
            yield return null;
        }
        m_flareRunning = true;
        flareToUse.gameObject.SetActive(true);
        flareToUse.gameObject.transform.position = zStartPos;

        float factor = 0.0f;
        float startTime = Time.realtimeSinceStartup;
        while (factor < 1.0f)
        {
            flareToUse.gameObject.transform.position = Vector3.Lerp(zStartPos, zEndPos, factor);
            yield return null;
            factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange;
        }
        // Snaps to the exact end, since the last lerp step usually stops short of factor 1.
        flareToUse.gameObject.transform.position = zEndPos;
        flareToUse.gameObject.SetActive(false);
        m_flareRunning = false;
    }


    /// <summary>
    /// Jumps from before the summary straight to its finished layout. It hides the animation panes,
    /// stops every wipe and coroutine, and grants the reward if not yet granted. It places each
    /// summary container at its recorded position and shows the experience bar at the new level.
    /// The state is left at LevelUp with m_animStarted cleared, so updateAnimation checks for a
    /// level-up next.
    /// </summary>
    void skipToSummary(){
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.LeftPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_animContainer.LeftPaneWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.RightPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_animContainer.RightPaneWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.CharacterPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_animContainer.CharacterPaneWidth / 2);

        m_ScreenWiper.StopAllWipes();
        StopAllCoroutines();

        // The coroutines were stopped mid-flight, so any visible flare is hidden by hand.
        m_FlareSprite.gameObject.SetActive(false);
        m_FlareSpriteSmall.gameObject.SetActive(false);

        if(!m_hasAwardedCurrency) {
            givePlayerReward();
            m_hasAwardedCurrency = true;
            StartCoroutine(rollupCurrencyReward_Coroutine());
        }
        m_summaryContainer.TurnOnBottomRightLabels();
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.TopContainer, m_summaryContainer.TopContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.DriverContainer, m_summaryContainer.DriverContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.MechanicContainer, m_summaryContainer.MechanicContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.SponsorContainer, m_summaryContainer.SponsorContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.BottomContainer, m_summaryContainer.BottomContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.ExpContainer, m_summaryContainer.ExpContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.TextureContainer, m_summaryContainer.TextureContainerInitialPos);

        // After a level-up the label reads the level-up text and the XP delta is blank. Otherwise
        // it shows the XP gained: start 1200 and new 1350 give "+150".
        var level_text = m_playerRewardInfo.HasLeveledUp ? m_localisedLevelUp : m_localisedExperienceLevel;
        var xpText = m_playerRewardInfo.HasLeveledUp ? "" : formatXP(m_playerRewardInfo.PlayerNewXP - m_playerRewardInfo.PlayerStartXP);
        m_summaryContainer.SetExpContainer(level_text, xpText, m_playerRewardInfo.PlayerNewLevel.ToString(), (m_playerRewardInfo.PlayerNewLevel + 1).ToString(), m_playerRewardInfo.PlayerNewProgress, true);

        m_currentAnimationState = AnimationState.LevelUp;
        m_animStarted = false;
    }

    /// <summary>
    /// Counts the anim container's currency total from 0 up to race plus sponsor reward over one
    /// real second. Each frame's value is truncated to int, and the exact total is written at the
    /// end so truncation never leaves it short.
    /// </summary>
    IEnumerator rollupCurrencyReward_Coroutine() {
        int startAmount = 0;
        int targetAmount = m_playerRewardInfo.RaceReward + m_playerRewardInfo.SponsorReward;
        float factor = 0.0f;
        float startTime = Time.realtimeSinceStartup;
        float timeToChange = 1.0f;
        while (factor < 1.0f)
        {
            int curVal = (int)Mathf.Lerp(startAmount, targetAmount, Easing.EaseInOut(factor, EasingType.Linear));
            m_animContainer.SetCurrencyTotal(curVal.ToString());
            yield return null;
            factor = (Time.realtimeSinceStartup - startTime) / timeToChange;
        }
        m_animContainer.SetCurrencyTotal(targetAmount.ToString());
    }

	/// <summary>
	/// Polls each frame while the staff bar animates. The first time the bar reports a refill, it
	/// plays the level-up sound, label and flare and redraws the bar empty at the new level.
	/// barRefilled keeps it from reacting twice.
	/// </summary>
	IEnumerator checkAnimProgressbarForRefill(StaffInfo zInfo){
		var barRefilled = false;
		while(m_animContainer.ProgressBarAnimating && !barRefilled) {
			if(m_animContainer.ProgressbarRefilled) {
                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_XP_LEVEL_UP");
				m_animContainer.SetStaffTopText(m_localisedLevelUp, "");
				m_animContainer.SetStaffProgressBar(zInfo.NewLevel, zInfo.NewLevel + 1, 0.0f, false);
				doLevelUpFlare(true);
				barRefilled = true;
			}
			yield return null;
		}
	}

    /// <summary>
    /// Same watch for the experience bar. On refill it relabels the bar at the new level with the
    /// new progress, and it skips the flare when skipping to the end.
    /// </summary>
    IEnumerator checkExpProgressbarForRefill() {
        var barRefilled = false;
        while(m_summaryContainer.ProgressBarAnimating && !barRefilled) {
            if(m_summaryContainer.ProgressbarRefilled) {
                m_summaryContainer.SetExpContainer(m_localisedLevelUp, "", m_playerRewardInfo.PlayerNewLevel.ToString(), (m_playerRewardInfo.PlayerNewLevel + 1).ToString(), m_playerRewardInfo.PlayerNewProgress, false);
                if(!skipToEnd) {
                    doLevelUpFlareExp();
                }
                barRefilled = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Sends a flare across the top-left currency label, waits for it to finish, then sends one
    /// that ends at the bottom-right label. Positions go to screen space so the offset is in
    /// pixels, then back to world at the same depth. Both spans use StaffBottomLeft's width.
    /// </summary>
    IEnumerator doCurrencyFlares_Coroutine() {
        var leftPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_animContainer.CurTopLeft.transform.position);
        var rightPos = leftPos + new Vector3(m_animContainer.StaffBottomLeft.width, 0.0f, 0.0f);

        var newLeftPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
        var newRightPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);

        StartCoroutine(runFlare(newLeftPos, newRightPos, 0.45f));
        // The second flare is placed only after no flare is running.
        while(m_flareRunning) {
            yield return null;
        }
        rightPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_animContainer.CurBottomRight.transform.position);
        leftPos = rightPos - new Vector3(m_animContainer.StaffBottomLeft.width, 0.0f, 0.0f);
        
        newLeftPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
        newRightPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);

        StartCoroutine(runFlare(newLeftPos, newRightPos, 0.45f));
    }

    /// <summary>
    /// One flare across the staff bottom-left label's width, starting at that label's position.
    /// </summary>
    void doMainAnimFlare() {
        var leftPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_animContainer.StaffBottomLeft.transform.position);
        var rightPos = leftPos + new Vector3(m_animContainer.StaffBottomLeft.width, 0.0f, 0.0f);

        var newLeftPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
        var newRightPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);

        StartCoroutine(runFlare(newLeftPos, newRightPos, 0.45f));
    }

    /// <summary>
    /// The flare starts at the staff top-left label or the experience label, but its span always
    /// uses StaffTopLeft's width.
    /// </summary>
    void doLevelUpFlare(bool zAnimBar) {
        UIWidget widgetToStart;
        if(zAnimBar) {
            widgetToStart = m_animContainer.StaffTopLeft;
        }
        else {
            widgetToStart = m_summaryContainer.ExpLabel;
        }
        var leftPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(widgetToStart.transform.position);
        var rightPos = leftPos + new Vector3(m_animContainer.StaffTopLeft.width, 0.0f, 0.0f);

        var newLeftPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
        var newRightPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);

        StartCoroutine(runFlare(newLeftPos, newRightPos, 0.45f));
    }

    /// <summary>
    /// The flare is centred on the experience bar's flare widget: it shifts left by half the
    /// widget's width and spans the full width. A 200-pixel widget at screen x 500 gives a run from
    /// 400 to 600.
    /// </summary>
    void doLevelUpFlareExp() {
        var leftPos = commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_summaryContainer.ExpProgressBarFlareWidget.transform.position);
        leftPos -= new Vector3(m_summaryContainer.ExpProgressBarFlareWidget.width/2, 0.0f, 0.0f);
        var rightPos = leftPos + new Vector3(m_summaryContainer.ExpProgressBarFlareWidget.width, 0.0f, 0.0f);

        var newLeftPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
        var newRightPos = commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);

        StartCoroutine(runFlare(newLeftPos, newRightPos, 0.45f));
    }

    /// <summary>
    /// Plays one animation-container card. It wipes the right pane on together with the character
    /// or left pane, waits for the wipes and flares. In a staff state it then fills the staff bar;
    /// in the Reward state it grants the reward. After m_DisplayTime it wipes both panes off,
    /// waits, clears m_animStarted and advances the state, so updateAnimation starts the next card.
    /// </summary>
    IEnumerator wipeOnAnimContainer_Coroutine(bool zWipeCharacterPane, bool zCurrency = false)
    {
        m_ScreenWiper.WipeOnScreenHorizontal(m_animContainer.RightPaneGO, m_animContainer.RightPaneInitialPos, m_MainAnimationTime, m_MainPanePauseTime, 0.0f);

        if(zWipeCharacterPane) {
            m_ScreenWiper.WipeOnScreenHorizontal(m_animContainer.CharacterPaneGO, m_animContainer.CharacterPaneInitialPos, m_MainAnimationTime, 0.0f, 0.0f);
        }
        else {
            m_ScreenWiper.WipeOnScreenHorizontal(m_animContainer.LeftPaneGO, m_animContainer.LeftPaneInitialPos, m_MainAnimationTime, 0.0f, 0.0f);
        }

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");

        while (m_ScreenWiper.AnimsInProgress)
        {
            yield return null;
        }
        // Currency cards get the two-step currency flares; the others get one flare under the
        // staff label.
        if(!zCurrency) {
            doMainAnimFlare();
        } else {
            StartCoroutine(doCurrencyFlares_Coroutine());
        }

        // Any state below Reward picks a StaffInfo. A state other than the three staff states
        // keeps the zeroed defaults and an empty label.
        if(m_currentAnimationState < AnimationState.Reward) {
            StaffInfo info = new StaffInfo();
            string animLabel = string.Empty;
            if(m_currentAnimationState == AnimationState.Driver) {
                info = m_driverInfo;
                animLabel = m_localisedDriver;
            }
            else if(m_currentAnimationState == AnimationState.Mechanic) {
                info = m_mechanicInfo;
                animLabel = m_localisedMechanic;
            }
            else if(m_currentAnimationState == AnimationState.Sponsor) {
                info = m_sponsorInfo;
                animLabel = m_localisedSponsor;
            }
            if(info.XPReward > 0) {
                rcObjectMgr.eventMgr.FireAfterDelay("ID_EVENT_MENU_XP_LEVEL_INCREASE", m_AnimContainerFillDelay);
            }
            // A level change asks for a refill, and a drop in level-plus-fraction passes animateUp
            // as false. StartLevelPct 3.8 to NewLevelPct 4.2 refills and ends the bar at 0.2. 3.8
            // to 3.5 passes animateUp false.
            var shouldRefill = !(info.NewLevel == info.StartLevel);
            var animateUp = info.NewLevelPct >= info.StartLevelPct;
            m_animContainer.AnimateProgressBar(animLabel, formatXP(info.XPReward), info.NewLevelPct - info.NewLevel, m_ProgBarAnimTime, m_AnimContainerFillDelay, shouldRefill, animateUp);
            StartCoroutine(checkAnimProgressbarForRefill(info));
        } else if(m_currentAnimationState == AnimationState.Reward && !m_hasAwardedCurrency) {
            givePlayerReward();
            StartCoroutine(rollupCurrencyReward_Coroutine());
            m_hasAwardedCurrency = true;
        }
        // WaitForSeconds uses scaled time and does not check skipToEnd, so a tap does not shorten
        // a card's display.
        yield return new WaitForSeconds(m_DisplayTime);

        m_ScreenWiper.WipeOffScreenHorizontal(m_animContainer.RightPaneGO, m_MainAnimationTime, 0.0f, m_PauseAfterWipeOff, rcScreenWiper.ScreenSide.Right, rcScreenWiper.AnchorType.Centre, m_animContainer.RightPaneWidth / 2);

        if (zWipeCharacterPane)
        {
            m_ScreenWiper.WipeOffScreenHorizontal(m_animContainer.CharacterPaneGO, m_MainAnimationTime, 0.0f, m_PauseAfterWipeOff, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, m_animContainer.CharacterPaneWidth / 2);
        }
        else
        {
            m_ScreenWiper.WipeOffScreenHorizontal(m_animContainer.LeftPaneGO, m_MainAnimationTime, 0.0f, m_PauseAfterWipeOff, rcScreenWiper.ScreenSide.Left, rcScreenWiper.AnchorType.Centre, m_animContainer.LeftPaneWidth / 2);
        }
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_OUT");

        while (m_ScreenWiper.AnimsInProgress)
        {
            yield return null;
        }

        // Clearing the flag before the increment lets updateAnimation start the next state's
        // coroutine on its next call.
        m_animStarted = false;
        m_currentAnimationState++;
    }

    /// <summary>
    /// Both callers reach this only behind the m_hasAwardedCurrency check.
    /// </summary>
    void givePlayerReward() {
        ProfileManager.Instance().purseManager.RollUpSoftCurrency(true);
    }

	/// <summary>
	/// Waits for running wipes, then animates one staff row over m_SummaryStaffUpdateTime, or 0
	/// when skipping, and waits the same time. If a tap arrives meanwhile, SkipStaffProgress snaps
	/// the row to its end.
	/// </summary>
	IEnumerator animateProgressBar(rtmTeamMember.TeamMemberType zType, StaffInfo info){
		while (m_ScreenWiper.AnimsInProgress){
			yield return null;
		}
		m_summaryContainer.AnimateStaffProgress(zType, info, (skipToEnd) ? 0.0f : m_SummaryStaffUpdateTime, this, commonScreenUI);
        yield return StartCoroutine(WaitForTimeOrSkip((skipToEnd) ? 0.0f : m_SummaryStaffUpdateTime));
        if(skipToEnd) {
            m_summaryContainer.SkipStaffProgress(zType);
        }
	}

    /// <summary>
    /// Counts the race-earnings line from 0 to reward over duration seconds of scaled time.
    /// Meanwhile the bottom-right total shows totalCash plus the count. A tap ends the loop and the
    /// final values are written directly. The purse call uses m_playerRewardInfo.RaceReward rather
    /// than the reward argument. totalCash then includes the reward: 0 plus 300 leaves 300 for the
    /// Facebook count to build on.
    /// </summary>
    IEnumerator animateRaceCashReward(int reward, float duration) {
        ProfileManager.Instance().purseManager.EarnSoftCurrencyTemp(m_playerRewardInfo.RaceReward, true);
        float startTime = Time.time;
        float factor = 0.0f;
        int tempTotalCash = totalCash;
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_XP_LEVEL_INCREASE");
        while (factor < 1.0f && !skipToEnd)
        {
            int display = (int)Mathf.Lerp(0.0f, reward, factor);
            m_summaryContainer.SetBottomContainerTextTop(display.ToString());
            tempTotalCash = totalCash + display;
			m_summaryContainer.SetBottomContainerTextBottomRight(tempTotalCash.ToString());
			
            yield return null;
            factor = (Time.time - startTime) / duration;
        }
        m_summaryContainer.SetBottomContainerTextTop(reward.ToString());
        m_summaryContainer.SetBottomContainerTextBottomRight((totalCash + reward).ToString());
        totalCash += reward;
    }

    /// <summary>
    /// The same count for the Facebook bonus line: with totalCash at 300 and a bonus of 50, the
    /// total ends at 350. The purse call here uses m_playerRewardInfo.SponsorReward, while the
    /// display counts the reward argument.
    /// </summary>
    IEnumerator animateFacebookCashReward(int reward, float duration) {
        ProfileManager.Instance().purseManager.EarnSoftCurrencyTemp(m_playerRewardInfo.SponsorReward, true);
        float startTime = Time.time;
        float factor = 0.0f;
        int tempTotalCash = totalCash;
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_XP_LEVEL_INCREASE");
        while (factor < 1.0f && !skipToEnd)
        {
            int display = (int)Mathf.Lerp(0.0f, reward, factor);
            m_summaryContainer.SetBottomContainerTextBottom(display.ToString());
            tempTotalCash = totalCash + display;
			m_summaryContainer.SetBottomContainerTextBottomRight(tempTotalCash.ToString());
			
            yield return null;
            factor = (Time.time - startTime) / duration;
        }
        m_summaryContainer.SetBottomContainerTextBottom(reward.ToString());
        m_summaryContainer.SetBottomContainerTextBottomRight((totalCash + reward).ToString());
        totalCash += reward;
    }

    /// <summary>
    /// Waits up to timeToWait seconds of scaled time and returns early once skipToEnd is set. With
    /// 0, or with the flag already set, it finishes without yielding.
    /// </summary>
    IEnumerator WaitForTimeOrSkip(float timeToWait)
    {
        float startTime = Time.time;
        while (Time.time - startTime < timeToWait && !skipToEnd)
        {

            yield return null;
        }
    }

    /// <summary>
    /// Shows one staff row: it sets the row's level-up text and visibility, waits
    /// m_StaffContainerWipeDelay, wipes the row on and animates its bar. When skipping, the wipe is
    /// instant and the bar is set at the new level and fraction. The level-up text then appears
    /// only if the level rose, for example from 3 to 4.
    /// </summary>
    IEnumerator DoStaffSummary(GameObject staffContainer, float staffContainerInitialPos, rtmTeamMember.TeamMemberType teamMember, StaffInfo staffInfo, bool showLevelUpTextFromStart, string levelUpText)
    {
        m_summaryContainer.SetStaffLevelUpText(teamMember, levelUpText);
        if (showLevelUpTextFromStart)
        {
            m_summaryContainer.ShowStaffLevelUpText(teamMember);
        }
        else
        {
            m_summaryContainer.HideStaffLevelUpText(teamMember);
        }

        if (!skipToEnd)
        {
            yield return StartCoroutine(WaitForTimeOrSkip(m_StaffContainerWipeDelay));
        }

        m_ScreenWiper.WipeOnScreenHorizontal(staffContainer, staffContainerInitialPos, (skipToEnd) ? 0.0f : m_StaffContainerWipeTime, 0.0f, 0.0f);
        if (skipToEnd)
        {
            m_summaryContainer.SetStaffContainerProgress(teamMember, staffInfo.NewLevel.ToString(), (staffInfo.NewLevel + 1).ToString(), staffInfo.NewLevelPct - staffInfo.NewLevel);
            if (staffInfo.NewLevel > staffInfo.StartLevel)
            {
                m_summaryContainer.ShowStaffLevelUpText(teamMember);
            }
        }
        else
        {
            yield return StartCoroutine(animateProgressBar(teamMember, staffInfo));
        }
    }

    /// <summary>
    /// Flare along the bottom-right total label, from its left edge (position minus width, in
    /// screen pixels) to its position. It is suppressed when skipping.
    /// </summary>
    void DoCashFlare()
    {
        var rightPos = this.commonScreenUI.uiCamera.GetComponent<Camera>().WorldToScreenPoint(m_summaryContainer.BottomRightLabel.transform.position);
        var leftPos = rightPos - new Vector3(m_summaryContainer.BottomRightLabel.width, 0.0f, 0.0f);

        var newLeftPos = this.commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(leftPos);
        var newRightPos = this.commonScreenUI.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(rightPos);
        if(!skipToEnd) {
            StartCoroutine(runFlare(newLeftPos, newRightPos, 0.45f));
        }
    }

    /// <summary>
    /// The main summary sequence. It wipes on the texture and top containers, then the staff rows,
    /// then the bottom cash rows with their count-ups, then the experience bar and its fill. It
    /// then advances to LevelUp and commits the race. No yield follows the state increment, so
    /// every commit step finishes in the same frame.
    /// </summary>
    IEnumerator wipeOnSummaryContainer_Coroutine()
    {
        // These compare tutorial states as integers, so they depend on the TutorialState
        // declaration order. The driver row appears only after ChooseSponsor. The sponsor row
        // also appears once the challenge has been seen. The mechanic row is always shown.
        var useDriver = ((int)rcTutorialController.Instance().CurrentTutorialState > (int)(rcTutorialController.TutorialState.ChooseSponsor));
        var useSponsor = rcObjectMgr.playerSettings.SeenChallenge || ((int)rcTutorialController.Instance().CurrentTutorialState > (int)(rcTutorialController.TutorialState.ChooseSponsor));
        m_summaryContainer.SetStaffContainers(useDriver, useSponsor);
        // The composed button stays hidden for the whole sequence and is shown again after the
        // commits below.
        gameController.CommonScreenUI.composedButton.gameObject.SetActive(false);
        
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
        m_ScreenWiper.WipeOnScreenHorizontal(m_summaryContainer.TextureContainer, m_summaryContainer.TextureContainerInitialPos, (this.skipToEnd) ? 0.0f : m_TextureContainerWipeTime, 0.0f, 0.0f);
        if (!skipToEnd)
        {
            yield return StartCoroutine(WaitForTimeOrSkip(m_TopContainerWipeDelay));
        }

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
        m_ScreenWiper.WipeOnScreenHorizontal(m_summaryContainer.TopContainer, m_summaryContainer.TopContainerInitialPos, (this.skipToEnd) ? 0.0f : m_TopContainerWipeTime, 0.0f, 0.0f);
        if(useDriver)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
            yield return StartCoroutine(DoStaffSummary(m_summaryContainer.DriverContainer, m_summaryContainer.DriverContainerInitialPos, rtmTeamMember.TeamMemberType.Driver, m_driverInfo, false, m_localisedLevelUp));
            // Each staff row writes its XP gain to playerSettings as soon as its row finishes;
            // rows that are not shown leave their value untouched.
            rcObjectMgr.playerSettings.driverXPGainThisRace = m_driverInfo.XPReward;
        }

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
        yield return StartCoroutine(DoStaffSummary(m_summaryContainer.MechanicContainer, m_summaryContainer.MechanicContainerInitialPos, rtmTeamMember.TeamMemberType.Mechanic, m_mechanicInfo, false, m_localisedLevelUp));
        rcObjectMgr.playerSettings.mechanicXPGainThisRace = m_mechanicInfo.XPReward;

        if(useSponsor)
        {
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
            yield return StartCoroutine(DoStaffSummary(m_summaryContainer.SponsorContainer, m_summaryContainer.SponsorContainerInitialPos, rtmTeamMember.TeamMemberType.Sponsor, m_sponsorInfo, false, m_localisedLevelUp));
            rcObjectMgr.playerSettings.sponsorXPGainThisRace = m_sponsorInfo.XPReward;
        }

        if (!skipToEnd)
        {
            yield return StartCoroutine(WaitForTimeOrSkip(m_BotContainerWipeDelay));
        }

        m_summaryContainer.TurnOnBottomRightLabels();
        
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
        // The bottom container reuses the top container's wipe time.
        m_ScreenWiper.WipeOnScreenHorizontal(m_summaryContainer.BottomContainer, m_summaryContainer.BottomContainerInitialPos, (this.skipToEnd) ? 0.0f : m_TopContainerWipeTime, 0.0f, 0.0f);

		totalCash = 0;
        yield return StartCoroutine(animateRaceCashReward(m_playerRewardInfo.RaceReward, 1.0f));

        if (!skipToEnd)
        {
            yield return StartCoroutine(WaitForTimeOrSkip(0.3f));
        }
        // The Facebook line counts only when logged in, while the flare check below adds
        // facebookRaceBonus regardless of login.
        if(rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn) {
            yield return StartCoroutine(animateFacebookCashReward(rcObjectMgr.playerSettings.facebookRaceBonus, 1.0f));
            if(!skipToEnd) {
                yield return StartCoroutine(WaitForTimeOrSkip(0.1f));
            }
        }
        if(m_playerRewardInfo.RaceReward + rcObjectMgr.playerSettings.facebookRaceBonus > 0) {
            DoCashFlare();
        }

        if(!skipToEnd) {
            yield return StartCoroutine(WaitForTimeOrSkip(m_ExpBarWipeDelay));
        }

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SWOOSH_IN");
        m_ScreenWiper.WipeOnScreenHorizontal(m_summaryContainer.ExpContainer, m_summaryContainer.ExpContainerInitialPos, (this.skipToEnd) ? 0.0f : m_ExpBarWipeTime, 0.0f, 0.0f);
		
		// The experience bar waits for its container's wipe to finish before it fills.
		while (m_ScreenWiper.AnimsInProgress)
		{
		    yield return null;
		}

        if(!skipToEnd) {
            yield return StartCoroutine(WaitForTimeOrSkip(m_ExpProgressAnimationDelay));
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_XP_LEVEL_INCREASE");
        }
        
		// The third argument asks for a refill when the player's level changed;
		// checkExpProgressbarForRefill relabels the bar when the refill shows.
		m_summaryContainer.AnimateExpProgress(m_playerRewardInfo.PlayerNewProgress, (skipToEnd) ? 0.0f: m_ProgBarAnimTime, m_playerRewardInfo.PlayerStartLevel != m_playerRewardInfo.PlayerNewLevel);
		StartCoroutine(checkExpProgressbarForRefill());
		while (m_summaryContainer.ProgressBarAnimating)
		{
			yield return null;
		}

        if(!skipToEnd) {
            yield return StartCoroutine(WaitForTimeOrSkip(m_PreLevelUpDisplayDelay));
        }
        // The state moves to LevelUp here; updateAnimation then passes straight on to FINISHED if
        // there was no level-up.
        m_animStarted = false;
        m_currentAnimationState++;
        // Premium cash is granted once however many levels were gained: level 4 to 6 still gives
        // one levelPremiumCashReward.
        if(m_playerRewardInfo.PlayerStartLevel < m_playerRewardInfo.PlayerNewLevel) {
            ProfileManager.Instance().purseManager.EarnPremiumCurrencyTemp(rtmGameData.Instance.gameValues.levelPremiumCashReward, false);
        }
        var gameData = rtmGameData.Instance;
        // Commits the staff and player XP and the purse, then records the finished race with the
        // advice manager and the player settings.
        gameData.user.userTeam.Driver.SaveTempXp();
        gameData.user.userTeam.Mechanic.SaveTempXp();
        gameData.user.userTeam.Sponsor.SaveTempXp();
        gameData.user.SaveTempXp();
        ProfileManager.Instance().purseManager.SaveTemp();
        rcObjectMgr.randomAdviceManager.FinishedARace();
        
        rcObjectMgr.playerSettings.FinishedARace();

        rtmGameData.Instance.user.RemoveLoanedCars();

        gameController.CommonScreenUI.composedButton.gameObject.SetActive(true);

        // Applies the repair amount that initialise computed from the mechanic's modifier, then
        // zeroes it so it is applied only once.
        if(rcObjectMgr.playerSettings.mechanicRepair > 0.0f) {
            rtmGameData.Instance.user.currentCar.IncRepairState(rcObjectMgr.playerSettings.mechanicRepair);
            rcObjectMgr.playerSettings.mechanicRepair = 0.0f;
        }

		rcObjectMgr.playerSettings.UsingStigThisRace = false;
        rcObjectMgr.playerSettings.DoFullRaceSaveData();
    }

    /// <summary>
    /// Starts the current state's work once the container positions are known and nothing is
    /// running. Card states set up the anim container's panes and texts and launch
    /// wipeOnAnimContainer_Coroutine. Summary launches the summary coroutine. LevelUp and FINISHED
    /// never set m_animStarted, so they are re-evaluated every frame.
    /// </summary>
    private void updateAnimation()
    {
        if (!m_animStarted && m_screenPosSetUp)
        {
            switch (m_currentAnimationState)
            {
                case AnimationState.Driver:
                    m_animContainer.SetLeftPane(AnimContainer.LeftPaneType.Character);
                    m_animContainer.SetRightPane(true);
                    m_animContainer.SetStaffTopText(m_localisedOvertakes, m_numberOvertakenText);
                    // Staff cards draw their bar at the start level and fraction. Each bumps its
                    // load count, because releaseAllTexs issues one release per count.
                    m_animContainer.SetStaffProgressBar(m_driverInfo.StartLevel, m_driverInfo.StartLevel + 1, m_driverInfo.StartLevelPct - m_driverInfo.StartLevel, true);
                    m_animContainer.SetStaffBottomText(string.Empty, string.Empty);
                    m_animContainer.SetStaffTex(rtmTeamMember.TeamMemberType.Driver, rcRTMStaffTextureManager.StaffExpression.Neutral);
                    m_driverLoadCount++;
                    StartCoroutine(wipeOnAnimContainer_Coroutine(true));
                    m_animStarted = true;
                    break;

                case AnimationState.Mechanic:
                    m_animContainer.SetLeftPane(AnimContainer.LeftPaneType.Character);
                    m_animContainer.SetStaffTopText(m_localisedDamage, m_damageAmountText);
                    m_animContainer.SetStaffProgressBar(m_mechanicInfo.StartLevel, m_mechanicInfo.StartLevel + 1, m_mechanicInfo.StartLevelPct - m_mechanicInfo.StartLevel, true);
                    m_animContainer.SetStaffBottomText(string.Empty, string.Empty);
                    m_animContainer.SetStaffTex(rtmTeamMember.TeamMemberType.Mechanic, rcRTMStaffTextureManager.StaffExpression.Neutral);
                    m_mechanicLoadCount++;
                    StartCoroutine(wipeOnAnimContainer_Coroutine(true));
                    m_animStarted = true;
                    break;

                case AnimationState.Sponsor:
                    m_animContainer.SetLeftPane(AnimContainer.LeftPaneType.BoxTexture);
                    m_animContainer.SetStaffTopText(m_passedSponsorTest ? m_localisedComplete : m_localisedFail, string.Empty);
                    m_animContainer.SetStaffProgressBar(m_sponsorInfo.StartLevel, m_sponsorInfo.StartLevel + 1, m_sponsorInfo.StartLevelPct - m_sponsorInfo.StartLevel, true);
                    m_animContainer.SetStaffBottomText(string.Empty, string.Empty);
                    m_animContainer.SetStaffTex(rtmTeamMember.TeamMemberType.Sponsor, rcRTMStaffTextureManager.StaffExpression.Neutral);
                    m_sponsorLaodCount++;
                    StartCoroutine(wipeOnAnimContainer_Coroutine(false));
                    m_animStarted = true;
                    break;

                case AnimationState.Reward:
                    m_animContainer.SetLeftPane(AnimContainer.LeftPaneType.BoxSprite);
                    m_animContainer.SetCurrencyText(m_localisedRaceEarnings, m_playerRewardInfo.RaceReward.ToString(), m_localisedSponsorship, m_playerRewardInfo.SponsorReward.ToString(), string.Empty);
                    m_animContainer.SetRightPane(false);
                    StartCoroutine(wipeOnAnimContainer_Coroutine(false,true));
                    m_animStarted = true;
                    break;

                case AnimationState.Summary:
                    StartCoroutine(wipeOnSummaryContainer_Coroutine());
                    m_animStarted = true;
                    break;
                
                case AnimationState.LevelUp:
                    // Without a level-up, LevelUp passes straight to FINISHED. With one, the right
                    // button sets m_runLevelUpVideo and the animation is driven from here until it
                    // ends.
                    if(!m_playerRewardInfo.HasLeveledUp) {
                        m_currentAnimationState++;
                    } else if(m_runLevelUpVideo) {
                        updateLevelUpVideo();
                    } else if(m_runningTutorial) {
                        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Composed);
                        commonScreenUI.SetComposedBottom(string.Empty, null, m_localisedNext, true, string.Empty, string.Empty, false, string.Empty, string.Empty, false);
                    }
                    break;
               case AnimationState.FINISHED:
                    if(m_runningTutorial) {
                        commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Composed);
                        commonScreenUI.SetComposedBottom(string.Empty, null, m_localisedNext, true, string.Empty, string.Empty, false, string.Empty, string.Empty, false);
                    }
                    if(!m_activatedNextHighlight) {
                        // The first composed button is highlighted only once per visit, guarded by
                        // m_activatedNextHighlight.
                        rcTutorialController.Instance().ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes.Composed, 0);
                        m_activatedNextHighlight = true;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Instantiates the level-up prefab under this screen at zero offset and unit scale and plays
    /// it. It disables the UI camera so the screen's UI is not drawn over the animation;
    /// destroyLevelUpAnim re-enables the camera.
    /// </summary>
    private void createLevelUpAnim() {
        var levelUp = Resources.Load("Misc/LevelUpAnimation");
        var go = (GameObject)Instantiate(levelUp);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        m_levelUpAnim = go.GetComponent<rcGoldLevelUpAnim>();
        m_levelUpAnim.AwakeManual(m_localisedLevelUp);
        m_levelUpAnim.Play();
        commonScreenUI.uiCamera.GetComponent<Camera>().enabled = false;
    }

    private void destroyLevelUpAnim() {
        Destroy(m_levelUpAnim.gameObject);
        m_levelUpAnim = null;
        commonScreenUI.uiCamera.GetComponent<Camera>().enabled = true;
    }

    /// <summary>
    /// Creates the animation on the first call only, and leaves the screen once the animation
    /// reports finished. LevelUp never sets m_animStarted, so this is polled every frame.
    /// </summary>
    private void updateLevelUpVideo() {
        if(!m_slamIntroInitialised) {
            createLevelUpAnim();
            m_slamIntroInitialised = true;
        }
        if(m_levelUpAnim.IsAnimFinished) {
            goToNextPage();
        }
    }

    /// <summary>
    /// Queues the cross data the black screen reads, then auto-transitions to it over 0.5 seconds.
    /// An unfinished tutorial routes to the tutorial's current mode. Otherwise the route is the
    /// home garage, with an advert and random advice; the advice entry is null when
    /// m_skipRandomAdvice is set.
    /// </summary>
    private void goToNextPage() {
        ResetBackStack();
        rcObjectMgr.fuseManager.PostUserFunnelEvent("Race Stats Dismissed", false);
        rcObjectMgr.gameController.BuyCreditsButtonEnabled = true;
        rcObjectMgr.gameController.StaminaDisplayClickable = true;
		// Compares the raw integer value of the tutorial state.
		if ( (int)rcTutorialController.Instance().CurrentTutorialState > 2 ) {
			gameController.AddCrossData("DoFacebookPost", true);        
		}
		if(!rcTutorialController.Instance().IsTutorialComplete())
        {
            gameController.AddCrossData("Screen_After_Black", rcTutorialController.Instance().CurrentMode);
        }
        else
        {
        	if ( m_skipRandomAdvice )
        		{
		        gameController.AddCrossData("DoRandomAdvice", null);        	
 	       		}
			else
	        {
            gameController.AddCrossData("DoRandomAdvice", true);        
       		} 
            gameController.AddCrossData("ShowAdvert", true);
            gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_HomeGarage);
            
        }
        gameController.AddCrossData("Black_Wait_Time", 0.5f);
        gameController.AddCrossData("ShowFacebookLike", true);
        gameController.AddCrossData("ShowTwitterFollow", true);
        rcObjectMgr.gameController.CommonScreenUI.DeactivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Composed, 0, true);


        
		StartAutoTrans(Mode.Screen_Black, false, 0.5f , false);
    }

    /// <summary>
    /// Signs positive and zero values: 5 gives "+5", 0 gives "+0" and -3 gives "-3".
    /// </summary>
    private string formatXP(int zXP)
    {
        return zXP >= 0 ? "+" + zXP.ToString() : zXP.ToString();
    }


    /// <summary>
    /// Fills the summary with starting values so the wipes reveal the pre-race state. Staff bars
    /// start at their start level and fraction, cash lines at "0", and the experience bar at the
    /// start level with the XP delta. Faces follow each XP sign, and every load count is bumped to
    /// match.
    /// </summary>
    private void setSummaryPane()
    {
        m_summaryContainer.SetTopContainerText(m_localisedFinishingPosition, m_finishingPosition);

        m_summaryContainer.SetStaffContainerText(rtmTeamMember.TeamMemberType.Driver, m_localisedOvertakes, m_numberOvertakenText, m_localisedDriver, formatXP(m_driverInfo.XPReward));
        m_summaryContainer.SetStaffContainerProgress(rtmTeamMember.TeamMemberType.Driver, m_driverInfo.StartLevel.ToString(), (m_driverInfo.StartLevel + 1).ToString(), m_driverInfo.StartLevelPct - m_driverInfo.StartLevel);

        m_summaryContainer.SetStaffContainerText(rtmTeamMember.TeamMemberType.Mechanic, m_localisedDamage, m_damageAmountText, m_localisedMechanic, formatXP(m_mechanicInfo.XPReward));
        m_summaryContainer.SetStaffContainerProgress(rtmTeamMember.TeamMemberType.Mechanic, m_mechanicInfo.StartLevel.ToString(), (m_mechanicInfo.StartLevel + 1).ToString(), m_mechanicInfo.StartLevelPct - m_mechanicInfo.StartLevel);

        string challengeName = m_localisedChallenges;
        m_summaryContainer.SetStaffContainerText(rtmTeamMember.TeamMemberType.Sponsor, challengeName, m_challengesClaimed.ToString(), m_localisedSponsor, formatXP(m_sponsorInfo.XPReward));
        m_summaryContainer.SetStaffContainerProgress(rtmTeamMember.TeamMemberType.Sponsor, m_sponsorInfo.StartLevel.ToString(), (m_sponsorInfo.StartLevel + 1).ToString(), m_sponsorInfo.StartLevelPct - m_sponsorInfo.StartLevel);

        m_summaryContainer.SetBottomContainerText(m_localisedRaceEarnings,
                                                  "0",
                                                  m_localisedTotal,
                                                  m_localisedFacebook,
                                                  "0",
                                                  "0");

        m_summaryContainer.SetExpContainer(m_localisedExperienceLevel, formatXP(m_playerRewardInfo.PlayerNewXP - m_playerRewardInfo.PlayerStartXP), m_playerRewardInfo.PlayerStartLevel.ToString(), (m_playerRewardInfo.PlayerStartLevel + 1).ToString(), m_playerRewardInfo.PlayerStartProgress, true);
        m_summaryContainer.SetSummaryTextures(getExpressionForRating(m_driverInfo.XPReward), getExpressionForRating(m_mechanicInfo.XPReward));
        m_driverLoadCount++;
        m_mechanicLoadCount++;
        m_sponsorLaodCount++;
    }

    /// <summary>
    /// Destroys the containers' staff textures, then releases each staff member's textures once per
    /// recorded load, so each load made this visit is matched.
    /// </summary>
    private void releaseAllTexs() {
        m_animContainer.DestroyStaffTexs();
        m_summaryContainer.DestroySummaryTextures();
        for(var i = 0; i < m_driverLoadCount; i++) {
            rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver);
        }
        for(var i = 0; i < m_mechanicLoadCount; i++) {
            rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Mechanic);
        }
        for(var i = 0; i < m_sponsorLaodCount; i++) {
            rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor);
        }
    }

    /// <summary>
    /// Needs m_racer, m_raceDayManager and the reward info that Transition reads first. A racer who
    /// was kicked out shows the did-not-finish text and fails the sponsor test. Otherwise the
    /// position is zero-based, so CurrentPosition 2 of 8 racers reads "3/8".
    /// </summary>
    private void initialise()
    {

        m_hasAwardedCurrency = false;

        if (!m_racer.KickedOut)
        {
            // The sponsor test counts as passed only with a positive sponsor reward.
            m_passedSponsorTest = (m_playerRewardInfo.SponsorReward > 0) ? true : false;
            m_finishingPosition = (m_racer.CurrentPosition + 1).ToString() + "/" + m_raceDayManager.NumRacers;
        }
        else
        {
            m_passedSponsorTest = false;
            m_finishingPosition = m_localisedDidNotFinish;
        }

        m_numberOvertakenText = m_racer.NumCarsOvertaken.ToString() + "/" + m_racer.NumOvertakeOpportunities;
        m_damageAmountText = m_racer.NumCrashes.ToString() + "/" + m_racer.GetNumCrashOpportunities();

        setSummaryPane();
        // The repair amount is the base plus the modifier times the per-level factor. A base of
        // 0.1, modifier 3 and factor 0.05 give 0.25, which is applied at the end of the summary
        // sequence.
        var mechanicLevel = rtmGameData.Instance.user.GetMechanicModifier();
        rcObjectMgr.playerSettings.mechanicRepair = rcObjectMgr.playerSettings.EndRaceMechanicRepairBase + mechanicLevel * rcObjectMgr.playerSettings.EndRaceMechanicRepairPerLevelModifier;
    }

    /// <summary>
    /// Picks a face by XP sign: negative is upset, positive is happy and zero is neutral.
    /// </summary>
    private rcRTMStaffTextureManager.StaffExpression getExpressionForRating(float zXP)
    {
        if (zXP < 0.0f)
        {
            return rcRTMStaffTextureManager.StaffExpression.Upset;
        }
        if (zXP > 0.0f)
        {
            return rcRTMStaffTextureManager.StaffExpression.Happy;
        }
        return rcRTMStaffTextureManager.StaffExpression.Neutral;
    }

    /// <summary>
    /// On entry (positive direction) the first frame resets the per-visit flags, reads the race
    /// data from cross data and clears it. It then picks the tutorial or summary path, fills the
    /// panels and hides or resets the containers. The last frame records the initial positions
    /// once. On exit, the first frame passes the level-up flag on, and the last frame restores the
    /// checker bar, releases textures and tears down the level-up animation.
    /// </summary>
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
    {
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

        if (zDirection > 0)
        {
            if (zFirstFrame)
            {
                skipToEnd = false;
                gameController.CommonScreenUI.composedButton.gameObject.SetActive(false);
				this.commonScreenUI.checkerBottom.gameObject.SetActive(false);
                m_animStarted = false;
                m_hasShownTutorial = false;
                m_slamIntroInitialised = false;
                m_runLevelUpVideo = false;
                m_flareRunning = false;
                m_activatedNextHighlight = false;
                m_skipRandomAdvice = false;
                m_driverLoadCount = 0;
                m_mechanicLoadCount = 0;
                m_sponsorLaodCount = 0;
                warmUpFonts();
                // Every GetCrossData read must come before ClearCrossData below. The struct casts
                // throw if an entry is missing, so only challengesClaimed is treated as optional.
                m_raceDayManager = (rcRaceDayManager)this.gameController.GetCrossData("Race_Day_Manager");
                m_racer = (rcRTMRacer)this.gameController.GetCrossData("racer");
                m_driverInfo = (StaffInfo)gameController.GetCrossData("driverInfo");
                m_mechanicInfo = (StaffInfo)this.gameController.GetCrossData("mechanicInfo");
                m_sponsorInfo = (StaffInfo)this.gameController.GetCrossData("sponsorInfo");
                m_playerRewardInfo = (PlayerRewardInfo)this.gameController.GetCrossData("rewardInfo");
                m_challengesClaimed = 0;
                if(gameController.GetCrossData("challengesClaimed") != null) {
                    m_challengesClaimed = (int)gameController.GetCrossData("challengesClaimed");
                }

                gameController.ClearCrossData();
                
                rtmGameData.Instance.DecrementUserBonuses();

				// The race-report tutorial starts in the Tutorial state with no bottom bar;
				// otherwise the summary starts at once with a home button.
				if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.RaceReport)
                {
                    commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);
                    m_currentAnimationState = AnimationState.Tutorial;
                    m_runningTutorial = true;
                }
                else
                {
                    commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Composed);
                    commonScreenUI.SetComposedBottom(string.Empty, null, m_localisedHome, false, string.Empty, string.Empty, false, string.Empty, string.Empty, false);
                    m_currentAnimationState = AnimationState.Summary;
                    m_runningTutorial = false;
                }
                initialise();
                commonScreenUI.SetPageTitle(m_localisedPageTitle);
                // Before the positions are recorded the panes are only disabled; later visits
                // reset the containers to their off-screen start.
                if (!m_screenPosSetUp) {
                    m_animContainer.DisablePanes();
                    m_summaryContainer.DisablePanes();
                }
                else {
                    resetAllContainers();
                }
            }

            // Initial positions are captured once, after the first incoming transition finishes,
            // and then every container is moved off-screen, ready to wipe on.
            if (zDone && !m_screenPosSetUp)
            {
                m_animContainer.SetInitialPositions();
                m_summaryContainer.SetInitialPositions();
                resetAllContainers();
                m_screenPosSetUp = true;

            }
        }
        else
        {
            if(zFirstFrame) {
                // Passes to the next screen, under "updateCurrency", whether the player levelled
                // up.
                gameController.AddCrossData("updateCurrency", m_playerRewardInfo.HasLeveledUp);
            }
            if(zDone) {
				this.commonScreenUI.checkerBottom.gameObject.SetActive(true);
                releaseAllTexs();
            	commonScreenUI.DeactivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Composed, 0, true);    
                // The animation exists only if the level-up video ran, so it is destroyed only in
                // that case.
                if(m_runLevelUpVideo) {
                    destroyLevelUpAnim();
                }
                rcObjectMgr.notificationsManager.AllowScheduling = true;
            }
        }
    }

    /// <summary>
    /// Parks every container off-screen. The animation panes are moved out and deactivated. The top
    /// and staff rows sit off the right edge and the bottom, texture and experience containers off
    /// the left, which sets the side each wipe enters from.
    /// </summary>
    private void resetAllContainers()
    {
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.LeftPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_animContainer.LeftPaneWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.CharacterPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_animContainer.CharacterPaneWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.RightPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_animContainer.RightPaneWidth / 2);
        m_animContainer.LeftPaneGO.SetActive(false);
        m_animContainer.CharacterPaneGO.SetActive(false);
        m_animContainer.RightPaneGO.SetActive(false);

        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.TopContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_summaryContainer.TopContainerWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.DriverContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_summaryContainer.DriverContainerWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.MechanicContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_summaryContainer.MechanicContainerWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.SponsorContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_summaryContainer.SponsorContainerWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.BottomContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_summaryContainer.BottomContainerWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.TextureContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_summaryContainer.TextureContainerWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_summaryContainer.ExpContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_summaryContainer.ExpContainerWidth / 2);

    }
    
    /// <summary>
    /// Places every summary container at its recorded position at once and moves the animation
    /// panes away. It makes none of the reward or state changes that skipToSummary also makes.
    /// </summary>
    private void showSummaryImmediate()
    {
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.LeftPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_animContainer.LeftPaneWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.CharacterPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left, m_animContainer.CharacterPaneWidth / 2);
        m_ScreenWiper.MoveOffScreenImmediateH(m_animContainer.RightPaneGO, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Right, m_animContainer.RightPaneWidth / 2);

        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.TopContainer, m_summaryContainer.TopContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.DriverContainer, m_summaryContainer.DriverContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.MechanicContainer, m_summaryContainer.MechanicContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.SponsorContainer, m_summaryContainer.SponsorContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.BottomContainer, m_summaryContainer.BottomContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.TextureContainer, m_summaryContainer.TextureContainerInitialPos);
        m_ScreenWiper.MoveOnScreenImmediateH(m_summaryContainer.ExpContainer, m_summaryContainer.ExpContainerInitialPos);
    }
    
    /// <summary>
    /// Caches the localised strings the screen uses. warmUpFonts concatenates them, so they must be
    /// loaded before an incoming transition.
    /// </summary>
    protected override void cacheTranslatedStrings()
    {
        base.cacheTranslatedStrings();

        m_localisedDidNotFinish = Localization.Get("TITLE_DNF");
        m_localisedDriver = Localization.Get("STATS_DRIVER");
        m_localisedMechanic = Localization.Get("STATS_MECHANIC");
        m_localisedSponsor = Localization.Get("STATS_SPONSOR");
        m_localisedFacebook = Localization.Get("RESULTS_FACEBOOK_BONUS");
        m_localisedFinishingPosition = Localization.Get("RESULT_FINISHING_POSITION");
        m_localisedOvertakes = Localization.Get("RESULT_OVERTAKES");
        m_localisedDamage = Localization.Get("RESULT_DAMAGE");
        m_localisedRaceEarnings = Localization.Get("RESULT_RACE_EARNINGS");
        m_localisedTotal = Localization.Get("LABEL_TOTAL");
        m_localisedSponsorship = Localization.Get("RESULT_SPONSORSHIP");
        m_localisedComplete = Localization.Get("RACE_STATS_COMPLETE");
        m_localisedPass = Localization.Get("RACE_STATS_PASS");
        m_localisedFail = Localization.Get("RACE_STATS_FAIL");
        m_localisedChallenges = Localization.Get("TITLE_CHALLENGES");
        m_localisedButtonOK = Localization.Get("BUTTON_OK");
        m_localisedTutorialMessage = Localization.Get("TUT_MESSAGE_RACE_REPORT");
        m_localisedPageTitle = Localization.Get("TITLE_RACE_STATS");
        m_localisedExperienceLevel = Localization.Get("RESULT_EXPERIENCE_LEVEL");
        m_localisedNext = Localization.Get("BUTTON_NEXT");
        m_localisedHome = Localization.Get("TITLE_GARAGE");
        m_localisedLevelUp = Localization.Get("LABEL_LEVEL_UP");
        m_localisedUsedStig = Localization.Get("USED_STIG");
    }

    /// <summary>
    /// Saves the experience label's text, then writes every cached string plus the digits into it,
    /// so its font has met each character the screen can show. Clearing m_warmedUpFonts makes
    /// UpdateManual restore the text on the next update.
    /// </summary>
    void warmUpFonts() {
        var numbers = "0123456789";
        var allText = m_localisedButtonOK+
                      m_localisedComplete+
                      m_localisedDamage+
                      m_localisedDidNotFinish+
                      m_localisedDriver+
                      m_localisedExperienceLevel+
                      m_localisedFail+
                      m_localisedChallenges+
                      m_localisedFinishingPosition+
                      m_localisedLevelUp+
                      m_localisedUsedStig+
                      m_localisedMechanic+
                      m_localisedNext+
                      m_localisedOvertakes+
                      m_localisedPageTitle+
                      m_localisedPass+
                      m_localisedRaceEarnings+
                      m_localisedSponsor+
                      m_localisedFacebook+
                      m_localisedSponsorship+
                      m_localisedTotal+
                      m_localisedTutorialMessage;

        m_preWarmUpText = m_summaryContainer.ExpLabel.text;
        m_summaryContainer.ExpLabel.text = allText + numbers;
        m_warmedUpFonts = false;
    }
}
