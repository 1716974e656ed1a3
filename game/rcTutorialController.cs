/*
 * Tracks the player's step through a fixed sequence of tutorial states and turns it into menu
 * behaviour. The single shared instance holds the current state. setCurrentMode maps that state to
 * a menu mode, then UpdateLockedMenus enables main bar buttons and the currency group on the
 * CommonScreenUI passed to SetupCommonScreen; the highlight methods use that UI directly, so
 * SetupCommonScreen must come first. CompleteCurrentTutorial and ForceChangeTutorial move the
 * state and save the profile through ProfileManager, while Save and Load write and read the state,
 * the cash flag and the per-state seen flags.
 */
using System.Collections.Generic;

public class rcTutorialController {

    private CommonScreenUI          m_commonScreenUI;

    public rcModeBase.Mode          CurrentMode                     { get; private set; }
    public TutorialState            CurrentTutorialState            { get; private set; }
    /// <summary>
    /// Both values are set only by Initialise, to 2 and 1 respectively.
    /// </summary>
    public int                      PileupTutorialShownAtRace       { get; private set; }
    public int                      BlockTutorialShownAtRace        { get; private set; }

    private bool                    m_awardedTutorialCash;
    public bool                     AwardedTutorialCash {
        get {
            return m_awardedTutorialCash;
        }
        set {
            m_awardedTutorialCash = value;
        }
    }

    private static rcTutorialController m_instance                  = null;
    private CommonScreenUI.eBottomBarTypes  m_currentButtonHighlightBar;
    /// <summary>
    /// -1 means no highlight is active, and ChangeButtonHighlight deactivates the previous
    /// highlight only when this is not -1.
    /// </summary>
    private int                             m_currentButtonHighlightID = -1;
    /// <summary>
    /// Buttons still disabled and buttons already enabled; unlockButtonAtTutorial moves a button
    /// from this list to the unlocked one.
    /// </summary>
    private List<rcRTMMainButtonGrid.MainMenuBarButtons> 
                                                m_mainMenuBarLocked     = new List<rcRTMMainButtonGrid.MainMenuBarButtons>();
    private List<rcRTMMainButtonGrid.MainMenuBarButtons>
                                                m_mainMenuBarUnlocked   = new List<rcRTMMainButtonGrid.MainMenuBarButtons>();
    
    /// <summary>
    /// One flag per tutorial state. Initialise and Save add any missing state as false, and Load
    /// sets every state from the profile.
    /// </summary>
    private Dictionary<TutorialState, bool>     m_UserSeenTutorialDictionary = new Dictionary<TutorialState, bool>();
    public bool                     HasDisplayedStaffTrainingMessage { get; set; }
    public bool                     HasSeenSlipstreamTutorial       { get; set; }
    public bool                     HasSeenStartingGridTutorial     { get; set; }

    /// <summary>
    /// Order matters: progress is compared with &lt; and &gt;= against these values,
    /// CompleteCurrentTutorial advances by incrementing, and profiles store the integer. Inserting
    /// a state therefore shifts every later value, changing both the comparisons and what saved
    /// numbers mean.
    /// </summary>
    public enum TutorialState {
        Start = 0, // User starting the game after tutorials are introduced, this is the first action that will be tutorialised
        SponsorTrial_Race1,
        SponsorTrial_Race2,
        ChooseSponsor,
        SponsorTrialReward,
        TeamName, // Entering a team name
        BuyCar, // Buy a car for the team
        ServiceExplanation, // Service the car explanation
        RaceReport,
        IntroducePileUp, // explanation here
        UpgradesExplanation,
        PreHireDriver,
        HireDriver, // Hire a driver for the team
        PreFacilities,
        FacilitiesExplanation,
        /// <summary>
        /// States after Complete are reached only by incrementing past Complete or by
        /// ForceChangeTutorial, and Load clamps them back to Complete.
        /// </summary>
        Complete, // tutorial completed

        // tutorial states that were once present and have since been cut out
        EnterPromoCode,
        PreStaff,
        StaffExplanation,

        /// <summary>
        /// Count of states used to size the seen-flag loops; it has no mode in setCurrentMode.
        /// </summary>
        MAX,
    };

    private bool                    m_tutorialEnabled = true;
    public bool                     IsTutorialEnabled {
        get {
            return m_tutorialEnabled;
        }
    }

    private rcTutorialController() {

    }

    /// <summary>
    /// Creates the instance on first call and returns the same object afterwards.
    /// </summary>
    public static rcTutorialController Instance() {
        if (m_instance == null) { 
            m_instance = new rcTutorialController();
        }
        return m_instance;
    }

    public bool IsSponsorTrialRace() {
        return ((CurrentTutorialState == TutorialState.SponsorTrial_Race1) || (CurrentTutorialState == TutorialState.SponsorTrial_Race2));
    }

    /// <summary>
    /// The old highlight is switched off first only when one is active and its bar or ID
    /// differs from the new ones.
    /// </summary>
    public void ChangeButtonHighlight(CommonScreenUI.eBottomBarTypes zBarType, int zButtonID) {
        if(m_currentButtonHighlightID != -1 && (zButtonID != m_currentButtonHighlightID || zBarType != m_currentButtonHighlightBar)) {
            m_commonScreenUI.DeactivateButtonHighlight(m_currentButtonHighlightBar, m_currentButtonHighlightID, true);
            changeButtonHighlight(zBarType, zButtonID);
        } else {
            changeButtonHighlight(zBarType, zButtonID);
        }
    }

    private void changeButtonHighlight(CommonScreenUI.eBottomBarTypes zBarType, int zButtonID) {
        m_commonScreenUI.ActivateButtonHighlight(zBarType, zButtonID);
        m_currentButtonHighlightBar = zBarType;
        m_currentButtonHighlightID = zButtonID;
    }

    /// <summary>
    /// Resets the record so the next ChangeButtonHighlight does not try to deactivate this
    /// highlight again.
    /// </summary>
    public void RemoveCurrentHighlight(bool zImmediate) {
        m_commonScreenUI.DeactivateButtonHighlight(m_currentButtonHighlightBar, m_currentButtonHighlightID, zImmediate);
        m_currentButtonHighlightID = -1;
    }

    public void UserSeenCurrentTutorial() {
        m_UserSeenTutorialDictionary[CurrentTutorialState] = true;
        ProfileManager.Instance().Save(false); // Save right away, so the message isn't shown twice if the game is exited mid-way.
    }

    /// <summary>
    /// Throws KeyNotFoundException unless Initialise, Save or Load has filled the dictionary.
    /// </summary>
    public bool HasUserSeenCurrentTutorial() {
        return m_UserSeenTutorialDictionary[CurrentTutorialState];
    }

    public void SetupCommonScreen(CommonScreenUI zCommonScreen) {
        m_commonScreenUI = zCommonScreen;

        // Starts with the first six button values all locked and disabled; setCurrentMode then
        // runs UpdateLockedMenus, which enables whatever the current state has reached.
        m_mainMenuBarLocked.Clear();
        for(int i = 0; i < 6; i++) {
            m_mainMenuBarLocked.Add((rcRTMMainButtonGrid.MainMenuBarButtons)i);
        }

        int[] lockedButtons = new int[m_mainMenuBarLocked.Count];
        for(int i = 0; i < m_mainMenuBarLocked.Count; i++) {
            lockedButtons[i] = (int)m_mainMenuBarLocked[i];
        }

        m_commonScreenUI.mainButtonGrid.SetButtonsEnabled(false, lockedButtons);

        setCurrentMode(); // This will configure the buttons
    }

    public bool IsTutorialChampionshipComplete() {
        // Relies on enum order: BuyCar and every later value, including Complete and the states
        // after it, count as done.
        return (CurrentTutorialState >= TutorialState.BuyCar);
    }

    public bool IsTutorialComplete() {
        return (CurrentTutorialState == TutorialState.Complete);
    }

    public bool IsOnTutorial(TutorialState zTutorial) {
        return (CurrentTutorialState == zTutorial);
    }

    public void Initialise() {
        CurrentTutorialState = TutorialState.Start;
        HasDisplayedStaffTrainingMessage = false;

        PileupTutorialShownAtRace = 2;
        BlockTutorialShownAtRace = 1;
        
        // Reset all the messages remembered as having read
        m_UserSeenTutorialDictionary.Clear();
        // Clear above is needed because Add throws on a key that already exists.
        for(int i = 0; i < (int)TutorialState.MAX; i++) {
            m_UserSeenTutorialDictionary.Add((TutorialState)i, false);
        }

        HasSeenStartingGridTutorial = false;
    }

    public void CompleteCurrentTutorial() {
        // Moves to the next enum value. Example: FacilitiesExplanation (14) becomes Complete (15),
        // and StaffExplanation (18) becomes MAX (19), which is turned back into Complete.
        CurrentTutorialState++;
        
        if (CurrentTutorialState == TutorialState.MAX)
			CurrentTutorialState = TutorialState.Complete;

        // The funnel event and ad skip fire each time this method lands on Complete;
        // ForceChangeTutorial never fires them.
        if (CurrentTutorialState == TutorialState.Complete) {
            rcObjectMgr.fuseManager.PostUserFunnelEvent("User Funnel Complete", true);
            rcObjectMgr.fuseManager.SkipNextAd();
        }

        setCurrentMode();
        ProfileManager.Instance().Save(false);
    }

    public void ForceChangeTutorial(TutorialState zTutorial) {
        CurrentTutorialState = zTutorial;
        setCurrentMode();
        ProfileManager.Instance().Save(false);
    }

    /// <summary>
    /// Relies on enum order. Returns true whenever the state has reached the threshold, not only
    /// the first time, so the caller sees a change on every pass once any button qualifies.
    /// </summary>
    private bool unlockButtonAtTutorial(rcRTMMainButtonGrid.MainMenuBarButtons button, TutorialState tutorial) {
        if(CurrentTutorialState >= tutorial) {
            m_mainMenuBarUnlocked.Add(button);
            m_mainMenuBarLocked.Remove(button);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing until SetupCommonScreen has supplied the UI. Before BuyCar the currency group
    /// is hidden and the bottom bar set to None; from BuyCar on, each of the six buttons unlocks at
    /// its own state. Example: at HireDriver, HomeGarage, BuyCars and GoRace (RaceReport) and
    /// Upgrades (PreHireDriver) are enabled, while Staff (PreFacilities) and Facilities
    /// (FacilitiesExplanation) stay locked.
    /// </summary>
    public void UpdateLockedMenus() {
        if(m_commonScreenUI != null) {
            if(CurrentTutorialState < TutorialState.BuyCar) {
                m_commonScreenUI.HideCurrencyGroup();
            } else if(CurrentTutorialState < TutorialState.ServiceExplanation) {
                m_commonScreenUI.ShowCurrencyGroup();
            } else {
                m_commonScreenUI.ShowCurrencyGroup();
            }

            if(CurrentTutorialState < TutorialState.BuyCar) {
                m_commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.None);
            } else {
                bool changed = false;
                for(int i = 0; i < 6; i++) {
                    rcRTMMainButtonGrid.MainMenuBarButtons button = (rcRTMMainButtonGrid.MainMenuBarButtons)i;
                    switch(button) {
                        case rcRTMMainButtonGrid.MainMenuBarButtons.HomeGarage:
                            if(unlockButtonAtTutorial(button, TutorialState.RaceReport)) { // CHANGE FIRST RACE STATE ANY TIME THIS ENUM CHANGES
                                changed = true;
                            }
                        break;
                        case rcRTMMainButtonGrid.MainMenuBarButtons.BuyCars:
                            if(unlockButtonAtTutorial(button, TutorialState.RaceReport)) { // CHANGE FIRST RACE STATE ANY TIME THIS ENUM CHANGES
                                changed = true;
                            }
                            break;
                        case rcRTMMainButtonGrid.MainMenuBarButtons.Upgrades:
                            if(unlockButtonAtTutorial(button, TutorialState.PreHireDriver)) {
                                changed = true;
                            }
                            break;
                        case rcRTMMainButtonGrid.MainMenuBarButtons.Facilities:
                            if(unlockButtonAtTutorial(button, TutorialState.FacilitiesExplanation)) {
                                changed = true;
                            }
                            break;
                        case rcRTMMainButtonGrid.MainMenuBarButtons.Staff:
                            if(unlockButtonAtTutorial(button, TutorialState.PreFacilities)) {
                                changed = true;
                            }
                            break;
                        case rcRTMMainButtonGrid.MainMenuBarButtons.GoRace:
                            if(unlockButtonAtTutorial(button, TutorialState.RaceReport)) { // Change to match other race states.
                                changed = true;
                            }
                            break;
                    }
                }

                // Between BuyCar and RaceReport no threshold is met, so the grid keeps the
                // disabled state set by SetupCommonScreen.
                if(changed) {
                    int[] unlockedButtons = new int[m_mainMenuBarUnlocked.Count];
                    for(int i = 0; i < m_mainMenuBarUnlocked.Count; i++) {
                        unlockedButtons[i] = (int)m_mainMenuBarUnlocked[i];
                    }

                    m_commonScreenUI.mainButtonGrid.SetButtonsEnabled(true, unlockedButtons);

                    int[] lockedButtons = new int[m_mainMenuBarLocked.Count];
                    for(int i = 0; i < m_mainMenuBarLocked.Count; i++) {
                        lockedButtons[i] = (int)m_mainMenuBarLocked[i];
                    }

                    m_commonScreenUI.mainButtonGrid.SetButtonsEnabled(false, lockedButtons);
                }

                
            }
        }
    }

    /// <summary>
    /// States with no case, such as MAX, leave CurrentMode as it was. Ends by refreshing the locks,
    /// so every state change made through here also updates the menu bar.
    /// </summary>
    private void setCurrentMode() {
        switch(CurrentTutorialState) {
            case TutorialState.Start:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
            case TutorialState.SponsorTrial_Race1:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break; // Sponsor Trial Race 1
            case TutorialState.ServiceExplanation:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
            case TutorialState.EnterPromoCode:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
            case TutorialState.SponsorTrial_Race2:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break; // Sponsor Trial Race 2
            case TutorialState.SponsorTrialReward:
                            CurrentMode = rcModeBase.Mode.Screen_TierGarage; break; // Sponsor Trial Reward
            case TutorialState.ChooseSponsor:
                            CurrentMode = rcModeBase.Mode.Screen_Hire_StaffMember; break; // Sponsor UI
            case TutorialState.TeamName:
                            CurrentMode = rcModeBase.Mode.Screen_Tutorial_Team; break; // Team Name
            case TutorialState.BuyCar:
                            CurrentMode = rcModeBase.Mode.Screen_TierGarage; break; // Buy Cars
            case TutorialState.HireDriver:
                            CurrentMode = rcModeBase.Mode.Screen_HQ; break; // Hire Drivers
            case TutorialState.RaceReport:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;            
            case TutorialState.UpgradesExplanation:
                            CurrentMode = rcModeBase.Mode.Screen_Upgrades; break;
            case TutorialState.IntroducePileUp:
                            CurrentMode = rcModeBase.Mode.Screen_GoRace; break;
            case TutorialState.PreHireDriver:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
            case TutorialState.PreStaff:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
            case TutorialState.StaffExplanation:
                            CurrentMode = rcModeBase.Mode.Screen_HQ; break;
            case TutorialState.PreFacilities:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
            case TutorialState.FacilitiesExplanation:
                            CurrentMode = rcModeBase.Mode.Screen_Facilities; break;
            case TutorialState.Complete:
                            CurrentMode = rcModeBase.Mode.Screen_HomeGarage; break;
        };

        UpdateLockedMenus();
    }

    /// <summary>
    /// Only the state and cash flag are reset; the seen flags, CurrentMode and button locks keep
    /// their values until setCurrentMode runs again.
    /// </summary>
    public void Reset() {
        CurrentTutorialState = TutorialState.Start;
        AwardedTutorialCash = false;
    }

    /// <summary>
    /// Writes one key per state below MAX, UserSeenTutorial0 to UserSeenTutorial18, adding missing
    /// dictionary entries as false first so the read cannot throw.
    /// </summary>
    public void Save(SaveProfileUtil zProfile) {
        zProfile.AddValue<int>("TutorialState", (int)CurrentTutorialState);

        zProfile.AddValue<bool>("AwardedCash", m_awardedTutorialCash);

        for(int i = 0; i < (int)TutorialState.MAX; i++) {
            if(!m_UserSeenTutorialDictionary.ContainsKey((TutorialState)i)) {
                m_UserSeenTutorialDictionary.Add((TutorialState)i, false);
            }

            zProfile.AddValue<bool>("UserSeenTutorial" + i.ToString(), m_UserSeenTutorialDictionary[(TutorialState)i]);
        }

        zProfile.AddValue<bool>("HasSeenStartingGridTutorial", HasSeenStartingGridTutorial);
    }

    /// <summary>
    /// Missing keys fall back to Start and false. A saved state past Complete, such as
    /// EnterPromoCode, is clamped to Complete before the mode is set.
    /// </summary>
    public void Load(LoadProfileUtil zProfile) {
        CurrentTutorialState = (TutorialState)zProfile.GetValue<int>("TutorialState", (int)TutorialState.Start);
        if(CurrentTutorialState > TutorialState.Complete){
            CurrentTutorialState = TutorialState.Complete;
        }

        m_awardedTutorialCash = zProfile.GetValue<bool>("AwardedCash", false);

        for (int i = 0; i < (int)TutorialState.MAX; i++) {
            m_UserSeenTutorialDictionary[(TutorialState)i] = zProfile.GetValue<bool>("UserSeenTutorial" + i.ToString(), false);
        }

        setCurrentMode();

        HasSeenStartingGridTutorial = zProfile.GetValue<bool>("HasSeenStartingGridTutorial", false);
    }

}
