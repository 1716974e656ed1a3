/*
 * Draws a lap progress bar with a car marker and a row of pit-stop icons, placed at the laps where
 * the player's fuel or tyres are predicted to run out. Initialise subscribes to the race day
 * manager's lap-begin event, which moves the car marker, and computes the first set of icons.
 * CleanUp destroys the icons and unsubscribes. DoDriveStyleChange recomputes the icon laps,
 * reusing existing icons by list index and easing them into place over one second, then slides
 * surplus icons off and destroys them. Recomputes are deferred while updates are disallowed or any
 * icon is still moving, and a manual pit inserts an icon that later predictions are spaced after.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class rcPlayRace_PitDisplayManager
    :
    MonoBehaviour
{
    /// <summary>
    /// Its width is the local-space length of the whole race, so a lap maps to x = width /
    /// TotalNumLaps * lap; pit icons are parented to it.
    /// </summary>
    public UISprite	                m_PitBarSprite;
    public UISprite	                m_PitCarSprite;

    private rcRaceDayManager         m_raceDayManager;
    /// <summary>
    /// Icons in pit order, with the list index serving as the pit number; entries are reused across
    /// recomputes rather than recreated.
    /// </summary>
    private List<cPitStopInfo>       m_pitInfo =
        new List<cPitStopInfo>();
    /// <summary>
    /// Index in m_pitInfo of the icon added by AddPendingManualPitStop, or -1 when none is pending.
    /// </summary>
    private int                      m_pendingManualPitIndex;
    /// <summary>
    /// False during the sponsor trial tutorial race; every public entry point except
    /// AllowDisplayToUpdate returns early then, so the bar stays hidden and no event is subscribed.
    /// </summary>
    private bool                     m_isDisplaying;
    /// <summary>
    /// Set when a recompute was refused, so that AllowDisplayToUpdate(true) can replay it.
    /// </summary>
    private bool                     m_isWaitingToUpdate;

    public bool IsAllowedToUpdate
    {
        get;
        private set;
    }

    /// <summary>
    /// Re-enabling replays a recompute that was requested while blocked; disabling only blocks
    /// future ones.
    /// </summary>
    public void AllowDisplayToUpdate(bool zAllowed)
    {
        IsAllowedToUpdate = zAllowed;

        bool shouldUpdateNow = IsAllowedToUpdate && m_isWaitingToUpdate;
        if (shouldUpdateNow)
        {
            m_isWaitingToUpdate = false;
            DoDriveStyleChange();
        }
    }

    public bool IsAnimating()
    {
        bool hasAnimating = false;
        foreach (cPitStopInfo pitInfo in m_pitInfo)
        {
            if (pitInfo.IsAnimating)
            {
                hasAnimating = true;
                break;
            }
        }

        return hasAnimating;
    }
    
    public void Initialise(rcRaceDayManager zRaceDayManager)
    {
        // Checked before anything is stored, so when hidden no manager reference or subscription
        // exists and CleanUp's early return stays balanced.
        m_isDisplaying = !rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.SponsorTrial_Race1);
        m_PitBarSprite.gameObject.SetActive(m_isDisplaying);
        if (!m_isDisplaying) return;

        IsAllowedToUpdate = true;
        
        m_raceDayManager = zRaceDayManager;
        m_raceDayManager.OnLapBegin += onNewLap;
        
        m_pitInfo = new List<cPitStopInfo>();
        m_pendingManualPitIndex = -1;
        DoDriveStyleChange();
        
        // Places the car marker for the current lap now instead of waiting for the next lap-begin
        // event.
        onNewLap();
    }
    
    public void CleanUp()
    {
        if(!m_isDisplaying) return;

        foreach(var pitInfo in m_pitInfo)
        {
            pitInfo.DestroyImmediate();
        }
        
        m_pitInfo.Clear();

        m_raceDayManager.OnLapBegin -= onNewLap;
    }

    private void onNewLap()
    {
        if (!m_isDisplaying) return;

        float barWidth                  = m_PitBarSprite.width;
        float unitsPerLap               = barWidth / m_raceDayManager.TotalNumLaps;
        // Example: a 200-unit bar over 10 laps gives 20 units per lap, so on lap 3 the car sits at
        // x = 60.
        float posOfCurrentLap           = unitsPerLap * m_raceDayManager.CurrentLap;
        m_PitCarSprite.transform.localPosition = new Vector3(posOfCurrentLap, 0.0f, 0.0f);
    }

    /// <summary>
    /// Polls each frame until no icon moves, then retries; the retry can defer again if updates
    /// have been disallowed meanwhile.
    /// </summary>
    private IEnumerator updateAfterAnimationsComplete_Coroutine()
    {
        while (IsAnimating())
        {
            yield return null;
        }

        DoDriveStyleChange();
    }

    public void DoDriveStyleChange ()
    {
        if (!m_isDisplaying) return;

        bool isAnimating = IsAnimating();
        // A blocked or mid-animation call only marks the recompute as pending; when animating, a
        // coroutine retries once the icons settle, otherwise AllowDisplayToUpdate(true) triggers
        // it.
        if (!IsAllowedToUpdate || isAnimating)
        {
            m_isWaitingToUpdate = true;
            if (isAnimating)
            {
                StartCoroutine(updateAfterAnimationsComplete_Coroutine());
            }
            return;
        }

        float fuelDeltaPerLap = m_raceDayManager.PlayerRacer.GetLatestFuelStateDelta();
        float tyreDeltaPerLap = m_raceDayManager.PlayerRacer.GetLatestTyreStateDelta();
        // State divided by per-lap use gives laps remaining; e.g. fuel 0.5 at 0.2 per lap lasts
        // 2.5 laps.
        float lapsTillFuelGone = m_raceDayManager.PlayerRacer.FuelState / fuelDeltaPerLap;
        float lapsTillTyresGone = m_raceDayManager.PlayerRacer.TyreState / tyreDeltaPerLap;

        // The sooner one decides the pit, rounded up: 2.5 fuel laps against 4 tyre laps gives a
        // pit in 3 laps.
        int lapsForNextUpdate = lapsTillFuelGone < lapsTillTyresGone ? (int)Mathf.Ceil(lapsTillFuelGone) : (int)Mathf.Ceil(lapsTillTyresGone);
        int additionalLapsForFullPit = m_raceDayManager.PlayerRacer.GetLapsTillPitOnFullTankTyres();   
        // First icon index whose lap is still ahead and which is not manual; icons before it are
        // left as they are.
        int nextPitNumber = getNextPitIconNumber();

        // When the icon just before that index is manual and a manual pit is pending, the first
        // predicted pit is placed a full stint after the next lap instead of from the current fuel
        // and tyres.
        bool isNextPitIconManualPit = (m_pitInfo.Count >= nextPitNumber && nextPitNumber > 0 && m_pitInfo[nextPitNumber - 1].IsManualPit);
        if (isNextPitIconManualPit)
        {
            if (m_pendingManualPitIndex != -1)
            {
                lapsForNextUpdate = 1 + additionalLapsForFullPit;
            }
        }

        // Example: current lap 2, first pit in 3 laps, 5-lap stints and 15 laps give icons on laps
        // 5, 10 and 15, and lap 20 ends the loop.
        int lapToPitOn = m_raceDayManager.CurrentLap + lapsForNextUpdate;
        while (lapToPitOn <= m_raceDayManager.TotalNumLaps)
        {
            addPitIconForNumber(nextPitNumber++, lapToPitOn, false);
            lapsForNextUpdate += additionalLapsForFullPit;
            lapToPitOn = m_raceDayManager.CurrentLap + lapsForNextUpdate;
        }

        StartCoroutine(clearUnusedPitIcons_Coroutine(nextPitNumber));
    }

    /// <summary>
    /// Slides each surplus icon to the bar's end, waits until none of them is still moving, then
    /// destroys them and drops them from the list.
    /// </summary>
    private IEnumerator clearUnusedPitIcons_Coroutine(int zPitIconNumber)
    {
        float endXPos = getXPosForPitStopAtLap(m_raceDayManager.TotalNumLaps);
        for (int i = zPitIconNumber; i < m_pitInfo.Count; ++i)
        {
            StartCoroutine(m_pitInfo[i].Reset_Coroutine(0, endXPos, false));
        }

        yield return null;

        bool canDestroyPitInfo = false;
        while (!canDestroyPitInfo)
        {
            canDestroyPitInfo = true;
            for (int i = zPitIconNumber; i < m_pitInfo.Count; ++i)
            {
                if (m_pitInfo[i].IsAnimating)
                {
                    canDestroyPitInfo = false;
                    break;
                }
            }

            if (!canDestroyPitInfo) yield return null;
        }

        // Walks backwards so RemoveAt never shifts an index still to be visited.
        for (int i = m_pitInfo.Count - 1; i >= zPitIconNumber; --i)
        {
            if (canDestroyPitInfo)
            {
                // Destroy waits for the icon's animation before destroying its GameObject, while
                // the entry leaves the list at once.
                StartCoroutine(m_pitInfo[i].Destroy());
                m_pitInfo.RemoveAt(i);
            }
        }
    }

    public void AddPendingManualPitStop(int zLapPittingOn)
    {
        if(!m_isDisplaying) return;

        // The manual icon sits at the lap after zLapPittingOn; because getNextPitIconNumber skips
        // manual icons, the recompute below fills from an index after it.
        int nextPitNum = getNextPitIconNumber();
        m_pendingManualPitIndex = nextPitNum;
        addPitIconForNumber(nextPitNum++, zLapPittingOn + 1, true);

        // The icon's slide has already started, so this recompute is deferred until it finishes.
        DoDriveStyleChange();
    }


    public void EndManualPit()
    {
        if(!m_isDisplaying) return ;

        if (m_pendingManualPitIndex != -1)
        {
            cPitStopInfo pitInfo = m_pitInfo[m_pendingManualPitIndex];
            // Re-running the reset at the icon's current lap and x only clears its manual flag, so
            // getNextPitIconNumber can reuse that slot while its lap is still ahead.
            StartCoroutine(pitInfo.Reset_Coroutine(pitInfo.LapToPitOn, pitInfo.m_PitGO.transform.localPosition.x, false));
            m_pendingManualPitIndex = -1;
        }
    }
    /// <summary>
    /// Same lap-to-x mapping as onNewLap; lap TotalNumLaps maps to the bar's right end.
    /// </summary>
    private float getXPosForPitStopAtLap(int zLapToPitOn)
    {
        float barWidth                  = m_PitBarSprite.width;
        float unitsPerLap               = barWidth / m_raceDayManager.TotalNumLaps;

        float posOfCurrentLap           = unitsPerLap * zLapToPitOn;
        return posOfCurrentLap;
    }

    /// <summary>
    /// Returns Count when every icon is in the past or manual, so the caller appends a new icon.
    /// </summary>
    private int getNextPitIconNumber()
    {
        for (int i = 0; i < m_pitInfo.Count; ++i)
        {
            if (m_pitInfo[i].LapToPitOn > m_raceDayManager.CurrentLap && !m_pitInfo[i].IsManualPit)
            {
                return i;
            }
        }

        return m_pitInfo.Count;
    }

    /// <summary>
    /// Reuses the icon at zPitNumber when one exists, otherwise instantiates the DynamicPit prefab;
    /// either way the icon eases to the lap's x.
    /// </summary>
    private void addPitIconForNumber (int zPitNumber, int zLapToPitOn, bool zIsManualPit)
    {
        float posOfLapToPitOn = getXPosForPitStopAtLap(zLapToPitOn);
        if (zPitNumber < m_pitInfo.Count)
        {
            StartCoroutine(m_pitInfo[zPitNumber].Reset_Coroutine(zLapToPitOn, posOfLapToPitOn, zIsManualPit));
        }
        else
        {
            float barWidth                          = m_PitBarSprite.width;
            float unitsPerLap                       = barWidth / m_raceDayManager.TotalNumLaps;
            // Equals the bar width, so a new icon starts at the bar's right end and slides in from
            // there.
            float totalNumLapsInLocalSpaceUnits     = unitsPerLap * m_raceDayManager.TotalNumLaps;

            UnityEngine.Object dynPit = Resources.Load("Misc/DynamicPit");
            GameObject pitGO = (GameObject)GameObject.Instantiate(dynPit);

            pitGO.transform.parent = m_PitBarSprite.transform;
            pitGO.transform.localPosition = new Vector3(totalNumLapsInLocalSpaceUnits, 0.0f, 0.0f);
            pitGO.transform.localRotation = Quaternion.identity;
            pitGO.transform.localScale = Vector3.one;

            cPitStopInfo pitInfo = new cPitStopInfo(pitGO, zLapToPitOn, zIsManualPit);
            StartCoroutine(pitInfo.Reset_Coroutine(zLapToPitOn, posOfLapToPitOn, zIsManualPit));
            m_pitInfo.Add(pitInfo);
        }
    }

    /// <summary>
    /// One pit icon's GameObject with its target lap, manual flag and animation state; the owning
    /// manager runs its coroutines.
    /// </summary>
    private class cPitStopInfo
    {
        public GameObject m_PitGO;

        public int LapToPitOn
        {
            get;
            private set;
        }

        public bool IsManualPit
        {
            get;
            private set;
        }

        public bool IsAnimating
        {
            get;
            private set;
        }

        private const float c_animTime = 1.0f;

        public cPitStopInfo (GameObject zPitGO, int zLapToPitOn, bool zIsManualPit)
        {
            m_PitGO = zPitGO;
            LapToPitOn = zLapToPitOn;
            IsManualPit = zIsManualPit;
            IsAnimating = false;
        }

        /// <summary>
        /// Sets lap and manual flag at once, then eases x from its current value to zNewXPos over
        /// c_animTime seconds of real time, which ignores time scale; y and z are kept.
        /// </summary>
        public IEnumerator Reset_Coroutine(int zLapToPitOn, float zNewXPos, bool zIsManualPit)
        {
            IsAnimating = true;
            LapToPitOn = zLapToPitOn;
            IsManualPit = zIsManualPit;

            Vector3 oldLSPos = m_PitGO.transform.localPosition;
            Vector3 targetLSPos = new Vector3 (zNewXPos, oldLSPos.y, oldLSPos.z);

            float factor = 0.0f;
            float startTime = Time.realtimeSinceStartup;

            while (factor < 1.0f)
            {
                m_PitGO.transform.localPosition = Vector3.Lerp(oldLSPos, targetLSPos, Easing.EaseInOut(factor, EasingType.Sine));
                yield return null;
                factor = (Time.realtimeSinceStartup - startTime) / c_animTime;
            }

            // Snaps to the exact target, since the last frame's lerp used a factor below 1.
            m_PitGO.transform.localPosition = new Vector3(zNewXPos, oldLSPos.y, oldLSPos.z);
            IsAnimating = false;
        }

        public void DestroyImmediate()
        {
            UnityEngine.Object.Destroy(m_PitGO);
        }

        public IEnumerator Destroy()
        {
            while (IsAnimating)
            {
                yield return null;
            }

            DestroyImmediate();
        }
    }
}
