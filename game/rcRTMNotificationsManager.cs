/*
 * A self-registering singleton whose first Update starts a loop that never ends. Once the tutorial
 * championship is complete, each pass of the loop cancels pending notifications and schedules new
 * ones, about once a minute. Each pass picks one reminder in priority order: low car repair, a
 * pending upgrade delivery, a championship near its end, a level-up close at hand, spare currency,
 * and otherwise random flavour text. It schedules that reminder with a computed delay and then
 * adds a five-day come-back reminder. The last-play timestamp kept in player settings lets
 * CheckForPlayerReward tell whether five days have passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class rcRTMNotificationsManager : MonoBehaviour
{
    /// <summary>
    /// Five days, used both as the come-back reminder delay (432000 seconds) and as the reward
    /// threshold.
    /// </summary>
    private const float c_NumDaysForReward = 5.0f;

    /// <summary>
    /// Set in Awake and cleared by ClearInstance; Instance() returns null before Awake or after a
    /// clear.
    /// </summary>
    private static rcRTMNotificationsManager s_instance;

    /// <summary>
    /// Keeps Update from starting a second copy of the loop on later frames.
    /// </summary>
    private bool m_startedNotificationsLoop = false;
    public rcRTMBaseNotifications Notifications { get; private set; }

    /// <summary>
    /// While false, the loop pauses after its 60-second wait and checks again each frame before the
    /// next pass.
    /// </summary>
    public bool AllowScheduling { get; set; }

    /// <summary>
    /// Pairs a championship's saved progress with its index, so the sort can look up that
    /// championship's race count.
    /// </summary>
    struct ChampionshipInfo
    {
        public PlayerSettings.CarChampionshipInfo ChampInfo;
        public int ChampID;

        public ChampionshipInfo(PlayerSettings.CarChampionshipInfo zChampInfo, int zChampID)
        {
            ChampInfo = zChampInfo;
            ChampID = zChampID;
        }
    }

    public static rcRTMNotificationsManager Instance()
    {
        return s_instance;
    }

    public static void ClearInstance()
    {
        s_instance = null;
    }

    public void Awake()
    {
        s_instance = this;
        AllowScheduling = true;
        // Awake always creates the Android backend here.
        Notifications = new rcRTMAndroidNotifications();
    }

    public void Update()
    {
        if (!m_startedNotificationsLoop)
        {
            StartCoroutine(runNotifications());
            m_startedNotificationsLoop = true;
        }
    }

    /// <summary>
    /// Doesn't cancel first, so notifications already pending stay alongside the new ones.
    /// </summary>
    public void ForceScheduleNotification()
    {
        scheduleNotification();
    }

    private IEnumerator runNotifications()
    {
        while (true)
        {
            if (rcTutorialController.Instance().IsTutorialChampionshipComplete())
            {
                // Cancelling first means each pass replaces the earlier reminders instead of
                // adding a new set every minute.
                Notifications.CancelAllNotifications();

                scheduleNotification();
            }

            // The wait comes before the AllowScheduling check, so a pass runs at most once every
            // 60 seconds.
            yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(60f));

            while (!AllowScheduling)
            {
                yield return null;
            }
        }
    }

    private void scehdule5DayNotification()
    {
        string title = Localization.Get("TITLE_RACE_TEAM_MANAGER");
        string message = Localization.Get("COME_BACK");
        int seconds = (int)TimeSpan.FromDays(c_NumDaysForReward).TotalSeconds;

        // Once five days have passed, the timestamp is left alone so CheckForPlayerReward keeps
        // returning true; otherwise it is set to now and the profile is saved.
        if (!CheckForPlayerReward())
        {
            rcObjectMgr.playerSettings.lastPlayTimeStamp = DateTime.Now.Ticks;
            ProfileManager.Instance().Save(false);
        }

        Notifications.ScheduleNotification(seconds, title, message);
    }

    public bool CheckForPlayerReward()
    {
        // -1 means no play time has been recorded, so no reward is due.
        if (rcObjectMgr.playerSettings.lastPlayTimeStamp == -1)
        {
            return false;
        }

        // For example, a timestamp from six days ago gives 6.0 days, which is at least 5, so this
        // returns true; 4.9 days returns false.
        long ticksDiff = DateTime.Now.Ticks - rcObjectMgr.playerSettings.lastPlayTimeStamp;
        double daysSincePlayed = TimeSpan.FromTicks(ticksDiff).TotalDays;

        bool awardReward = daysSincePlayed >= c_NumDaysForReward;
        return awardReward;
    }

    private void scheduleNotification()
    {
        string title = string.Empty;
        string message = string.Empty;
        int secondsFromNow = -1;

        // The first check that returns true fills in the title, message and delay; the empty
        // bodies just end the chain there.
        if (checkRepairState(ref title, ref message, ref secondsFromNow))
        { }
        else if (checkUpgrades(ref title, ref message, ref secondsFromNow))
        { }
        else if (checkChampionships(ref title, ref message, ref secondsFromNow))
        { }
        else if (checkXP(ref title, ref message, ref secondsFromNow))
        { }
        else if (checkCash(ref title, ref message, ref secondsFromNow))
        { }
        else
        {
            getRandomNotification(ref title, ref message, ref secondsFromNow);
        }

        Notifications.ScheduleNotification(secondsFromNow, title, message);

        // The come-back reminder is scheduled on every pass, alongside the chosen reminder.
        scehdule5DayNotification();
    }

    private bool checkRepairState(ref string zTitle, ref string zMessage, ref int zTime)
    {
        if (rtmGameData.Instance.user.currentCar.RepairState <= 0.5f)
        {
            zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");
            zMessage = string.Format(Localization.Get("NOTE_SERVICE_FULL"), rtmGameData.Instance.user.userTeam.Mechanic.Name, rtmGameData.Instance.user.currentCar.localisedCarName);

            // Dividing by 60 gives a per-second rate. For example, 0.06 per minute gives 0.001 per
            // second; at repair state 0.4, the missing 0.6 takes 600 seconds.
            float repairStatePerSecond = rtmGameData.Instance.GetServiceRegenerationRate() / 60;
            float repairStateLost = 1f - rtmGameData.Instance.user.currentCar.RepairState;
            zTime = (int)(repairStateLost / repairStatePerSecond);

            return true;
        }

        return false;
    }

    private bool checkUpgrades(ref string zTitle, ref string zMessage, ref int zTime)
    {
        // Copying into a new list lets the sort run without reordering the collection in player
        // settings.
        List<rcScreen_Upgrades.UpgradeDeliveryInfo> upgrades = new List<rcScreen_Upgrades.UpgradeDeliveryInfo>();
        foreach (rcScreen_Upgrades.UpgradeDeliveryInfo info in rcObjectMgr.playerSettings.carUpgradesDelivery)
        {
            upgrades.Add(info);
        }

        if (upgrades.Count > 0)
        {
            if (upgrades.Count > 1)
            {
                // An ascending timestamp sort puts the earliest-ordered upgrade first, and only
                // that one is reported.
                upgrades.Sort(
                    (upgrade1, upgrade2) => upgrade1.UpgradeTimeStamp.CompareTo(upgrade2.UpgradeTimeStamp)
                );
            }

            zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");

            rtmGameData gameData = rtmGameData.Instance;

            rcCarUpgradeData carUpgradeData = gameData.carTypeUpgradeInformation.
            CarTypeUpgradeInfoDictionary[gameData.user.currentCar.carType].CarUpgradeInformationDictionary[upgrades[0].UpgradeID];
            zMessage = string.Format(Localization.Get("NOTE_UPGRADE_READY"), carUpgradeData.LocalisedTitle);

            long ticksDiff = DateTime.Now.Ticks - upgrades[0].UpgradeTimeStamp;
            int deliveryTimeTaken = (int)TimeSpan.FromTicks(ticksDiff).TotalSeconds;
            // The delivery table is indexed by car type minus one, so car type 2 uses entry 1. The
            // remaining time is the full delivery time minus the time already passed, and it goes
            // negative once the upgrade is overdue.
            int timeLeft = rcObjectMgr.playerSettings.Stage2DeliveryTimes[((int)carUpgradeData.CarType) - 1] - deliveryTimeTaken;
            zTime = timeLeft;
            return true;
        }

        return false;
    }

    private bool checkChampionships(ref string zTitle, ref string zMessage, ref int zTime)
    {
        List<ChampionshipInfo> champs = new List<ChampionshipInfo>();
        //NOTE: Ignore the Formula team, which is 0.
        for (int i = 1; i < rcObjectMgr.playerSettings.carChampionships.Count; ++i)
        {
            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, true);
            // This selects championships in their last three races. With 10 races, RaceNumber 8
            // gives 7 >= 7, so races 8 to 10 qualify.
            if (rcObjectMgr.playerSettings.carChampionships[i].RaceNumber - 1 >= champ.NumRaces - 3)
            {
                champs.Add(new ChampionshipInfo(rcObjectMgr.playerSettings.carChampionships[i], i));
            }
        }

        if (champs.Count > 0)
        {
            if (champs.Count > 1)
            {
                // Sorts so the championship with the fewest races left comes first.
                champs.Sort(
                    (info1, info2) =>
                    {
                        rtmChampionship champ1 = rtmGameData.Instance.championships.GetChampionship(info1.ChampID, true);
                        int champ1RacesLeft = champ1.NumRaces - info1.ChampInfo.RaceNumber;
                        rtmChampionship champ2 = rtmGameData.Instance.championships.GetChampionship(info2.ChampID, true);
                        int champ2RacesLeft = champ2.NumRaces - info2.ChampInfo.RaceNumber;
                        return champ1RacesLeft.CompareTo(champ2RacesLeft);
                    }
                );
            }
            zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");

            rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(champs[0].ChampID, true);
            int totalRaces = champ.NumRaces;
            // Counts the races left, including the current one. With 10 races at RaceNumber 8 this
            // gives 3, which picks key suffix 3 and the plural word; at RaceNumber 10 it gives 1
            // and the singular word.
            int raceNumber = totalRaces - champs[0].ChampInfo.RaceNumber + 1;
            string raceNumberText = Localization.Get("NOTE_CHAMP_ENDING_" + raceNumber);
            string raceString = raceNumber > 1 ? Localization.Get("NOTE_CHAMP_RACES") : Localization.Get("NOTE_CHAMP_RACE");
            rtmChampionship chp = rtmGameData.Instance.championships.GetChampionship(champs[0].ChampID, true);
            zMessage = string.Format(Localization.Get("NOTE_CHAMP_ENDING"), raceNumberText, raceString, chp.LocalisedName);
            // 86400 seconds is one day.
            zTime = 86400;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cancels every pending notification and schedules a single test notification 20 seconds from
    /// now.
    /// </summary>
    public void DebugMenu_Test_Notification()
    {
        Notifications.CancelAllNotifications();
        Notifications.ScheduleNotification(20, "Test title", "This is a test");
    }

    private bool checkXP(ref string zTitle, ref string zMessage, ref int zTime)
    {
        float xp = rtmGameData.Instance.GetUserXP();
        float xpProgression = rtmGameData.Instance.GetUserXPProgress(xp);

        float driverProgression = rtmGameData.Instance.user.userTeam.Driver.GetActiveLevelProgression(0);
        float mechanicProgression = rtmGameData.Instance.user.userTeam.Mechanic.GetActiveLevelProgression(0);
        float sponsorProgression = rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevelProgression(0);

        // Checks the player first, then the driver, mechanic and sponsor; the first one above 85%
        // progress sets the message.
        if (xpProgression > 0.85f)
        {
            zMessage = Localization.Get("NOTE_LEVEL_PLAYER");
        }
        else if (driverProgression > 0.85f)
        {
            zMessage = string.Format(Localization.Get("NOTE_LEVEL_STAFF"), rtmGameData.Instance.user.userTeam.Driver.Name);
        }
        else if (mechanicProgression > 0.85f)
        {
            zMessage = string.Format(Localization.Get("NOTE_LEVEL_STAFF"), rtmGameData.Instance.user.userTeam.Mechanic.Name);
        }
        else if (sponsorProgression > 0.85f)
        {
            zMessage = string.Format(Localization.Get("NOTE_LEVEL_STAFF"), rtmGameData.Instance.user.userTeam.Sponsor.Name);
        }
        else
        {
            return false;
        }

        zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");
        zTime = 86400;

        return true;
    }

    private bool checkCash(ref string zTitle, ref string zMessage, ref int zTime)
    {
        // Soft currency above 5000 takes precedence; premium currency above 5 is checked only when
        // soft currency doesn't qualify.
        if (ProfileManager.Instance().purseManager.PlayerSoftCurrency > 5000)
        {
            zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");
            zMessage = string.Format(Localization.Get("NOTE_SPARE_CASH"), ProfileManager.Instance().purseManager.PlayerSoftCurrency);
            zTime = 86400;
            return true;
        }
        else if (ProfileManager.Instance().purseManager.PlayerPremiumCurrency > 5)
        {
            zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");
            zMessage = string.Format(Localization.Get("NOTE_SPARE_GOLD"), ProfileManager.Instance().purseManager.PlayerPremiumCurrency);
            zTime = 86400;
            return true;
        }

        return false;
    }

    private void getRandomNotification(ref string zTitle, ref string zMessage, ref int zTime)
    {
        // Seeding with whole seconds since startup means calls within the same second pick the
        // same message. It also resets Unity's shared random state.
        UnityEngine.Random.seed = (int)UnityEngine.Time.time;

        // The integer Range leaves out its upper bound, so this yields 0 to 5 and the default case
        // is never reached.
        int randomNotification = UnityEngine.Random.Range(0, 6);
        switch (randomNotification)
        {
            case 0:
                zMessage = string.Format(Localization.Get("NOTE_EXTRA_TEAM_01"), rcObjectMgr.playerSettings.teamName);
                break;
            case 1:
                zMessage = string.Format(Localization.Get("NOTE_EXTRA_CAR"), rtmGameData.Instance.user.currentCar.localisedCarName);
                break;
            case 2:
                zMessage = string.Format(Localization.Get("NOTE_EXTRA_DRIVER"), rtmGameData.Instance.user.userTeam.Driver.Name);
                break;
            case 3:
                zMessage = string.Format(Localization.Get("NOTE_EXTRA_MECHANIC"), rtmGameData.Instance.user.userTeam.Mechanic.Name);
                break;
            case 4:
                zMessage = string.Format(Localization.Get("NOTE_EXTRA_SPONSOR"), rtmGameData.Instance.user.userTeam.Sponsor.Name);
                break;
            case 5:
                zMessage = string.Format(Localization.Get("NOTE_EXTRA_TEAM_02"), rcObjectMgr.playerSettings.teamName);
                break;
            default:
                return;
        }

        zTitle = Localization.Get("TITLE_RACE_TEAM_MANAGER");
        zTime = 86400;
    }
}
