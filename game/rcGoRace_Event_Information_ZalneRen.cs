/*
 * Builds the information pane in two passes of initialise. The awake pass sets the shared titles
 * and, for slalom qualifying, creates the tickboxes. The later pass hides optional widgets and
 * calls one Setup method for the event type, and that method reads player settings. The awake pass
 * must run first for qualifying, because SetupSlalomQualifying ticks boxes created there.
 * ToggleInfoPane moves the parent championship button into and out of the information display,
 * keeping the earlier state in previousState. The enabled and disabled states use that state to
 * choose which title labels show.
 */
using System;
using UnityEngine;

/// <summary>
/// Information pane for a ZalneRen event. eventType picks which of the three setups fills the shared
/// reward, best-time, progress and leaderboard widgets.
/// </summary>
public class rcGoRace_Event_Information_ZalneRen : rcGoRace_BaseSetter_Champs_V2
{
    /// <summary>
    /// Chooses the title text in the awake pass and the Setup method in the later pass. Only
    /// SlalomQualifying also gets tickboxes.
    /// </summary>
    public rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType eventType;

    public UILabel m_ChampTitleLabel;
    public UISprite m_ChampTitleBlurSprite;

    public UILabel m_1stPlaceUnlockTitle;
    public UILabel m_1stPlaceUnlockContent;
    public UILabel m_1stPlaceGoldAmount;
    public UISprite m_1stPlaceGoldSprite;

    public UILabel m_PreviousFormTitle;
    public UILabel m_PreviousFormContent;

    public UILabel m_PreviousBestEntryTitle;
    public UILabel m_PreviousBestEntryLabel1;
    public UILabel m_PreviousBestEntryLabel2;
    public UILabel m_PreviousBestEntryLabel3;
    public GameObject m_previousBestEntryGO1;
    public GameObject m_previousBestEntryGO2;
    public GameObject m_previousBestEntryGO3;
    /// <summary>
    /// Created only in the awake pass when eventType is SlalomQualifying, so for other event types
    /// these stay null.
    /// </summary>
    private TickBox m_PreviousBestEntryTickbox1;
    private TickBox m_PreviousBestEntryTickbox2;
    private TickBox m_PreviousBestEntryTickbox3;

    public UILabel m_LeaderboardTitle;
    public UIButton m_LeaderboardButton;

    public UISprite m_BackButton;
    /// <summary>
    /// Sprite names that ToggleInfoPane swaps onto m_BackButton: backButton while the information
    /// pane is open, infoButton otherwise.
    /// </summary>
    public string backButton;
    public string infoButton;

    /// <summary>
    /// Display state the championship button had before the information pane opened. ToggleInfoPane
    /// restores it on close, and setEnabledState and setDisabledState test it for the
    /// unlocked-but-new states.
    /// </summary>
    public rcGoRace_CarouselManager.ChampState previousState;

    public UISprite m_eventLogo;
    public UILabel m_eventName;

    public rcScreen_GoRace m_Mode;

    /// <summary>
    /// Wraps an on/off pair of sprites under one parent, with exactly one of the two visible at a
    /// time.
    /// </summary>
    public class TickBox
    {
        public UISprite m_TickBoxOn;
        public UISprite m_TickBoxOff;

        public TickBox(Transform zParentTransform, bool zTicked, Color zColour)
        {
            // The parent transform must have children named exactly "spr_tickBoxOn" and
            // "spr_tickBoxOff", each carrying a UISprite.
            m_TickBoxOn = zParentTransform.Find("spr_tickBoxOn").GetComponent<UISprite>();
            m_TickBoxOn.color = zColour;
            m_TickBoxOff = zParentTransform.Find("spr_tickBoxOff").GetComponent<UISprite>();
            m_TickBoxOff.color = zColour;

            SetTick(zTicked);
        }

        public void SetTick(bool zTicked)
        {
            // Activating one sprite and deactivating the other keeps exactly one of them visible.
            m_TickBoxOn.gameObject.SetActive(zTicked);
            m_TickBoxOff.gameObject.SetActive(!zTicked);
        }
    }

    protected override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);
        // Set after base.initialise so the ZalneRen blue replaces any base value. The tickboxes
        // below take this colour.
        m_primaryColour = m_colourPicker.m_RTMBlue;

        if (zDoAwake)
        {
            // Only the left title is chosen here, and the other labels copy it below. An eventType
            // outside these three cases leaves the left title text as it was.
            switch (eventType)
            {
                case rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.FastestLap:
                    m_Common.m_TitleLeftLabel.text = Localization.Get("FASTEST_LAP_TITLE");
                    break;
                case rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomFinal:
                    m_Common.m_TitleLeftLabel.text = Localization.Get("TITLE_RACE_GATES_FINAL");
                    break;
                case rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomQualifying:
                    m_Common.m_TitleLeftLabel.text = Localization.Get("SLALOM_DRAG_TITLE");
                    break;
            }
            // The right title, the championship title and the event name all mirror the left
            // title, so one localized string drives all four labels.
            m_Common.m_TitleRightLabel.text = m_Common.m_TitleLeftLabel.text;

            m_ChampTitleLabel.text = m_Common.m_TitleLeftLabel.text;

            m_eventName.text = m_Common.m_TitleLeftLabel.text;

            if (eventType == rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomQualifying)
            {
                m_PreviousBestEntryTickbox1 = new TickBox(m_previousBestEntryGO1.transform, false, m_primaryColour);
                m_PreviousBestEntryTickbox2 = new TickBox(m_previousBestEntryGO2.transform, false, m_primaryColour);
                m_PreviousBestEntryTickbox3 = new TickBox(m_previousBestEntryGO3.transform, false, m_primaryColour);
            }

            // Titles take the colour of m_PreviousFormContent, as they do again in setEnabledState
            // and setDisabledState.
            m_Common.m_TitleLeftLabel.color = m_PreviousFormContent.color;
            m_Common.m_TitleRightLabel.color = m_PreviousFormContent.color;
        }
        else
        {
            // The later pass first hides every optional widget, and each Setup method then turns
            // back on only what its event uses.
            m_PreviousBestEntryLabel1.gameObject.SetActive(false);
            m_PreviousBestEntryLabel2.gameObject.SetActive(false);
            m_PreviousBestEntryLabel3.gameObject.SetActive(false);

            m_LeaderboardButton.gameObject.SetActive(false);
            m_LeaderboardTitle.gameObject.SetActive(false);
            m_PreviousFormTitle.gameObject.SetActive(false);
            m_PreviousFormContent.gameObject.SetActive(false);
            m_PreviousBestEntryTitle.gameObject.SetActive(false);

            switch (eventType)
            {
                case rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.FastestLap:
                    SetupFastestLap();
                    break;
                case rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomFinal:
                    SetupSlalomFinal();
                    break;
                case rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomQualifying:
                    SetupSlalomQualifying();
                    break;
            }
        }
    }

    void SetupFastestLap()
    {
        // Only the minute, second and millisecond parts are shown, each zero-padded. For example,
        // 83456 ms gives Minutes 1, Seconds 23 and Milliseconds 456, which formats as "01:23:456".
        TimeSpan ts1 = TimeSpan.FromMilliseconds(rcObjectMgr.playerSettings.zalneRenFastestLapTargetTimeMS);
        string timeString = string.Format("{0:D2}:{1:D2}:{2:D3}", ts1.Minutes, ts1.Seconds, ts1.Milliseconds);
        m_1stPlaceUnlockTitle.text = Localization.Get("ZALNEREN_INFO_BEAT") + " " + timeString;
        // Once the reward is claimed, the gold sprite and amount give way to the not-applicable
        // text. Otherwise the gold shows and the text is hidden.
        if (rcObjectMgr.playerSettings.hasGotZalneRenFastestLapReward)
        {
            m_1stPlaceUnlockContent.gameObject.SetActive(true);
            m_1stPlaceUnlockContent.text = Localization.Get("NOTAPPLICABLE_UNLOCK");
            m_1stPlaceGoldSprite.gameObject.SetActive(false);
            m_1stPlaceGoldAmount.gameObject.SetActive(false);
        }
        else
        {
            m_1stPlaceUnlockContent.gameObject.SetActive(false);
            m_1stPlaceGoldSprite.gameObject.SetActive(true);
            m_1stPlaceGoldAmount.gameObject.SetActive(true);
        }
        // The amount text is set whether or not it is visible.
        m_1stPlaceGoldAmount.text = rcObjectMgr.playerSettings.zalneRenFastestLapGoldReward.ToString();

        m_PreviousFormTitle.text = Localization.Get("ZALNEREN_INFO_PREVIOUS_BEST");
        // A best time of zero or less counts as no recorded lap and shows the not-applicable text
        // instead of a time.
        if (rcObjectMgr.playerSettings.bestFastestLapTimeMS > 0)
        {
            TimeSpan ts2 = TimeSpan.FromMilliseconds(rcObjectMgr.playerSettings.bestFastestLapTimeMS);
            string tsString = string.Format("{0:D2}:{1:D2}:{2:D3}", ts2.Minutes, ts2.Seconds, ts2.Milliseconds);
            m_PreviousFormContent.text = tsString;
        }
        else
        {
            m_PreviousFormContent.text = Localization.Get("NOTAPPLICABLE_UNLOCK");
        }

        m_LeaderboardTitle.text = Localization.Get("ZALNEREN_INFO_LEADERBOARD");
        m_LeaderboardTitle.gameObject.SetActive(true);
        m_LeaderboardButton.gameObject.SetActive(true);
        m_PreviousFormTitle.gameObject.SetActive(true);
        m_PreviousFormContent.gameObject.SetActive(true);

        // Fastest lap shows no progress entries, so their labels stay hidden even after the reset
        // in initialise.
        m_PreviousBestEntryLabel1.gameObject.SetActive(false);
        m_PreviousBestEntryLabel2.gameObject.SetActive(false);
        m_PreviousBestEntryLabel3.gameObject.SetActive(false);

        // Tags the leaderboard button for this event. LeaderboardButton treats this value as
        // fastest lap and any other value as slalom.
        m_LeaderboardButton.GetComponent<rcRTMButton>().button = rcRTMButton.eButton.Leaderboards_PitstopZalnerenFastestLap;
    }

    void SetupSlalomFinal()
    {
        m_1stPlaceUnlockTitle.text = Localization.Get("ZALNEREN_INFO_REWARD");
        if (rcObjectMgr.playerSettings.hasGotZalneRenSlalomChallengeLapReward)
        {
            m_1stPlaceUnlockContent.gameObject.SetActive(true);
            m_1stPlaceUnlockContent.text = Localization.Get("NOTAPPLICABLE_UNLOCK");
            m_1stPlaceGoldSprite.gameObject.SetActive(false);
            m_1stPlaceGoldAmount.gameObject.SetActive(false);
        }
        else
        {
            m_1stPlaceUnlockContent.gameObject.SetActive(false);
            m_1stPlaceGoldSprite.gameObject.SetActive(true);
            m_1stPlaceGoldAmount.gameObject.SetActive(true);
        }
        m_1stPlaceGoldAmount.text = rcObjectMgr.playerSettings.zalneRenSlalomChallengeGoldReward.ToString();

        m_PreviousFormTitle.text = Localization.Get("ZALNEREN_INFO_PREVIOUS_BEST");
        m_LeaderboardTitle.text = Localization.Get("ZALNEREN_INFO_LEADERBOARD");
        // Unlike fastest lap, this tests for non-zero, so only exactly zero shows the
        // not-applicable text.
        if (rcObjectMgr.playerSettings.bestGatesTimeMS != 0)
        {
            TimeSpan ts = TimeSpan.FromMilliseconds(rcObjectMgr.playerSettings.bestGatesTimeMS);
            string tsString = string.Format("{0:D2}:{1:D2}:{2:D3}", ts.Minutes, ts.Seconds, ts.Milliseconds);
            m_PreviousFormContent.text = tsString;
        }
        else
        {
            m_PreviousFormContent.text = Localization.Get("NOTAPPLICABLE_UNLOCK");
        }

        m_LeaderboardTitle.gameObject.SetActive(true);
        m_LeaderboardButton.gameObject.SetActive(true);
        m_PreviousFormTitle.gameObject.SetActive(true);
        m_PreviousFormContent.gameObject.SetActive(true);

        // Hides the whole entry objects, including the tickbox sprites under them, not just their
        // labels.
        m_previousBestEntryGO1.SetActive(false);
        m_previousBestEntryGO2.SetActive(false);
        m_previousBestEntryGO3.SetActive(false);

        m_LeaderboardButton.GetComponent<rcRTMButton>().button = rcRTMButton.eButton.Leaderboards_PitstopZalnerenSlalom;
    }

    void SetupSlalomQualifying()
    {
        // Qualifying offers no gold. The reward slot shows either the not-applicable text once the
        // slalom challenge is unlocked, or what it unlocks.
        m_1stPlaceUnlockContent.gameObject.SetActive(true);
        m_1stPlaceGoldSprite.gameObject.SetActive(false);
        m_1stPlaceGoldAmount.gameObject.SetActive(false);
        if (rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked)
        {
            m_1stPlaceUnlockContent.text = Localization.Get("NOTAPPLICABLE_UNLOCK");
        }
        else
        {
            m_1stPlaceUnlockContent.text = Localization.Get("SLALOM CHALLENGE");
        }
        m_1stPlaceUnlockTitle.text = Localization.Get("TITLE_UNLOCKS");

        m_PreviousBestEntryTitle.text = Localization.Get("ZALNEREN_INFO_PROGRESS");

        m_PreviousBestEntryLabel1.gameObject.SetActive(true);
        m_PreviousBestEntryLabel2.gameObject.SetActive(true);
        m_PreviousBestEntryLabel3.gameObject.SetActive(true);

        // All three ticks follow the one unlocked flag, so they are either all ticked or all
        // unticked.
        if (rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked)
        {
            m_PreviousBestEntryTickbox1.SetTick(true);
            m_PreviousBestEntryTickbox2.SetTick(true);
            m_PreviousBestEntryTickbox3.SetTick(true);
        }
        else
        {
            m_PreviousBestEntryTickbox1.SetTick(false);
            m_PreviousBestEntryTickbox2.SetTick(false);
            m_PreviousBestEntryTickbox3.SetTick(false);
        }

        m_PreviousBestEntryTitle.gameObject.SetActive(true);
    }

    /// <summary>
    /// An origin of Infomation closes the pane: the button returns to previousState, the info
    /// sprite comes back and the logo and name are shown again. Any other origin is saved in
    /// previousState before the pane opens with the back sprite and the logo and name hidden.
    /// Setting normalSprite as well as spriteName keeps the UIButton from returning to the old
    /// sprite when its hover or press state resets.
    /// </summary>
    public void ToggleInfoPane(rcGoRace_CarouselManager.ChampState z_originState)
    {
        if (z_originState == rcGoRace_CarouselManager.ChampState.Infomation)  // Going back up to normal screen
        {
            // Requires the parent object to carry an rcGoRace_ChampionshipButton.
            transform.parent.GetComponent<rcGoRace_ChampionshipButton>().ActivateDisplay(previousState);
            m_BackButton.spriteName = infoButton;
            m_BackButton.GetComponent<UIButton>().normalSprite = infoButton;
            m_eventLogo.gameObject.SetActive(true);
            m_eventName.gameObject.SetActive(true);
        }
        else // Going to the information pane
        {
            // Saved before switching, so the matching close call can restore it.
            previousState = z_originState;
            transform.parent.GetComponent<rcGoRace_ChampionshipButton>().ActivateDisplay(rcGoRace_CarouselManager.ChampState.Infomation);
            m_BackButton.spriteName = backButton;
            m_BackButton.GetComponent<UIButton>().normalSprite = backButton;
            m_eventLogo.gameObject.SetActive(false);
            m_eventName.gameObject.SetActive(false);
        }
    }

    public void LeaderboardButton(rcRTMButton.eButton _buttonType)
    {
        // Any button type other than fastest lap selects the "Slalom" leaderboard.
        if (_buttonType == rcRTMButton.eButton.Leaderboards_PitstopZalnerenFastestLap)
        {
            m_Mode.AddCrossData("LEADERBOARD", "FastestLap");
        }
        else
        {
            m_Mode.AddCrossData("LEADERBOARD", "Slalom");
        }
        // The leaderboard name is added as cross data before the transition starts, so the
        // leaderboards screen receives it.
        m_Mode.StartAutoTrans(rcModeBase.Mode.Screen_Leaderboards, true, 0.5f, false);
        // Closes the information pane by passing Infomation, which puts the button back to its
        // earlier state.
        ToggleInfoPane(rcGoRace_CarouselManager.ChampState.Infomation);
    }

    protected override void setEnabledState()
    {
        base.setEnabledState();
        m_Common.m_TitleLeftLabel.color = m_PreviousFormContent.color;
        m_Common.m_TitleRightLabel.color = m_PreviousFormContent.color;

        // Clears every title first, so exactly one set is turned back on below.
        TurnOffAllTitles();

        // The unlocked-no-car and unlocked-not-started states show the "new" title and sprite on
        // the left. Every other state shows the plain left and right titles.
        if ((previousState == rcGoRace_CarouselManager.ChampState.UnlockedNoCar) ||
            (previousState == rcGoRace_CarouselManager.ChampState.UnlockedNotStarted))
        {
            m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
            m_Common.m_leftNewSprite.gameObject.SetActive(true);
            m_Common.m_leftTitleNew.gameObject.SetActive(true);
        }
        else
        {
            m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
            m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
            m_Common.m_TitleRightLabel.gameObject.SetActive(true);
        }
    }

    protected override void setDisabledState()
    {
        base.setDisabledState();
        // Titles are cleared before both sides are chosen, with the same state test as
        // setEnabledState, but here the "new" title and sprite are set on both sides.
        TurnOffAllTitles();
        m_Common.m_TitleLeftLabel.color = m_PreviousFormContent.color;
        m_Common.m_TitleRightLabel.color = m_PreviousFormContent.color;

        if ((previousState == rcGoRace_CarouselManager.ChampState.UnlockedNoCar) ||
            (previousState == rcGoRace_CarouselManager.ChampState.UnlockedNotStarted))
        {
            m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
            m_Common.m_rightTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
            m_Common.m_leftNewSprite.gameObject.SetActive(true);
            m_Common.m_rightNewSprite.gameObject.SetActive(true);
            m_Common.m_leftTitleNew.gameObject.SetActive(true);
            m_Common.m_rightTitleNew.gameObject.SetActive(true);
        }
        else
        {
            m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
            m_Common.m_rightTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
            m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
            m_Common.m_TitleRightLabel.gameObject.SetActive(true);
        }
   }
}
