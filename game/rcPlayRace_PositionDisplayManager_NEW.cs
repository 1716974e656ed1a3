/*
 * Shows every racer as a marker on a horizontal strip, laid out relative to the player's marker.
 * Initialise snaps the strip to its anchor, subscribes to lap-end and, when the race day manager
 * already has racers, instantiates one marker per racer from the prefab; CleanUp destroys them and
 * unsubscribes. UpdateManual re-snaps the strip each frame and then updates each marker, which
 * calls back into the layout, fade and neighbour queries here. After each lap end the manager
 * times how long all markers have shown their racers' real positions, exposed as ReadyForProgress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcPlayRace_PositionDisplayManager_NEW
    :
    rcMonoBehaviourManual
{
    /// <summary>
    /// Shape constants for LocalPositionFromBarPosition: neighbours within pi / c_cosInterMulti
    /// racer-gaps get their offset scaled by c_cosOffset plus half a cosine, and the offset grows
    /// with power c_barPosPow times c_pixSpread units.
    /// </summary>
    private const float c_cosOffset			= 1.5f;
    private const float c_cosMulti			= 1.0f;
    private const float c_cosInterMulti     = 1.2f;
    private const float c_pixSpread			= 40f;
    private const float c_barPosPow         = 2.0f;
    private const float c_cosSpreadPow		= 3f;

	public rcPlayRace_PositionMarker_NEW[] m_Markers;
	public rcPlayRace_PositionMarker_NEW m_MarkerPrefab;
	public GameObject m_AnchorTo;
    public Transform m_FadeStartRight;
    public Transform m_FadeEndRight;

    /// <summary>
    /// Labels from 1 to the racer count; a marker indexes it by how many markers are ahead of it,
    /// so 0 ahead shows 1.
    /// </summary>
    private List<string> m_positionStrings = new List<string>();
    
    private rcRaceDayManager             m_raceDayManager;
    private rcPlayRace_PositionMarker_NEW m_playerMarker;
    private bool m_markersAreInOrder;
    /// <summary>
    /// Seconds since all markers first matched their racers' positions after the last lap end.
    /// </summary>
    private float m_markersHaveBeenInOrderFor;
    private float m_startFadeOffset;
    private float m_fadeLength;

    private bool m_hasInitialisedFadeInfo;

	public rcPlayRace_PositionMarker_NEW PlayerMarker
	{
		get
		{
			return m_playerMarker;
		}
	}

    public bool ReadyForProgress
    {
        get
        {
            return m_markersHaveBeenInOrderFor > 0.0f;
        }
    }

    public int numberOfRacers
    {
        get;
        private set;
    }

    public void Initialise (rcRaceDayManager zRaceDayManager)
    {
        m_raceDayManager                = zRaceDayManager;

        numberOfRacers                  = m_raceDayManager.NumRacers;

        // Copies the anchor position floored to whole units; UpdateManual repeats this each frame
        // using local positions.
        Vector3 iPos = m_AnchorTo.transform.position;
        iPos.x = Mathf.Floor(iPos.x);
        iPos.y = Mathf.Floor(iPos.y);
        iPos.z = Mathf.Floor(iPos.z);
        transform.position = iPos;

        m_raceDayManager.OnLapEnd            += onNewLapNotification;
        
        // Fade distances are read from the transforms only on the first call, even if Initialise
        // runs again later.
        if (!m_hasInitialisedFadeInfo)
        {
            initFadeInfo();
            m_hasInitialisedFadeInfo = true;
        }



        // Markers are built only when the race day manager already has racers; otherwise m_Markers
        // keeps its previous contents.
        testForRaceInitialised();
    }


    public void CleanUp()
    {
        for (int i = 0; i < m_Markers.Length; ++i)
        {
            UnityEngine.Object.Destroy(m_Markers[i].gameObject);
            m_Markers[i] = null;
        }

        m_raceDayManager.OnLapEnd            -= onNewLapNotification;
    }

    /// <summary>
    /// zDT is added to the in-order time only after InOrder first succeeds, and adding stops once
    /// the total reaches 1, so it ends between 1 and 1 plus one frame.
    /// </summary>
    public override void UpdateManual(float zRealDT, float zDT)
    {
        if (!m_markersAreInOrder)
        {
            m_markersAreInOrder = InOrder();
        }
        else
        {
            if (m_markersHaveBeenInOrderFor < 1.0f)
            {
                m_markersHaveBeenInOrderFor += zDT;
            }
        }

        Vector3 iPos = m_AnchorTo.transform.localPosition;
        iPos.x = Mathf.Floor(iPos.x);
        iPos.y = Mathf.Floor(iPos.y);
        iPos.z = Mathf.Floor(iPos.z);
        transform.localPosition = iPos;

        for (int i = 0; i < m_Markers.Length; ++i)
        {
            m_Markers[i].UpdateManual(zRealDT, zDT);
        }
    }


    private void initFadeInfo ()
    {
        Vector3 endPos = m_FadeEndRight.localPosition;
        Vector3 startPos = m_FadeStartRight.localPosition;

        // The fade starts at the start transform's x distance from the strip's origin.
        m_startFadeOffset = Mathf.Abs(startPos.x);
        m_fadeLength = Mathf.Abs(endPos.x) - m_fadeLength - m_startFadeOffset;
    }

    /// <summary>
    /// Builds the labels and one marker per racer index, keeping the one whose racer is PlayerRacer
    /// because the layout measures every marker from it.
    /// </summary>
    private void testForRaceInitialised()
    {
        if (m_raceDayManager && m_raceDayManager.GetRacers() != null && m_raceDayManager.GetRacers().Count > 0)
        {
            m_positionStrings.Clear();
            for (int i = 0; i < numberOfRacers; i++)
            {
                m_positionStrings.Add((i + 1).ToString());
            }
            
            m_Markers = new rcPlayRace_PositionMarker_NEW[numberOfRacers];

            for (int i = 0; i < numberOfRacers; ++i)
            {
                GameObject newMarkerGO = GameObject.Instantiate(m_MarkerPrefab.gameObject);
                newMarkerGO.transform.parent = transform;
                newMarkerGO.transform.localPosition = Vector3.zero;
				// Setting transform.parent preserves world scale by altering local scale, so the
				// prefab's local scale is restored.
				newMarkerGO.transform.localScale = m_MarkerPrefab.transform.localScale;
                newMarkerGO.gameObject.SetActive(true);

                m_Markers[i] = newMarkerGO.GetComponent<rcPlayRace_PositionMarker_NEW>();
                rcRTMRacer racer = m_raceDayManager.GetRacer(i);
				bool isPlayerRacer = (racer == m_raceDayManager.PlayerRacer);
                // All markers share one label list instance.
                m_Markers[i].Initialise(racer, this, isPlayerRacer, m_startFadeOffset, m_fadeLength, m_positionStrings);

                if (isPlayerRacer)
                {
                    m_playerMarker = m_Markers[i];
                }
            }
        }
    }

    /// <summary>
    /// A smaller bar position is further ahead. Only markers ahead are considered, and the nearest
    /// of them is kept. Returns null when no marker is ahead.
    /// </summary>
    public rcPlayRace_PositionMarker_NEW PositionMarkerOneAhead(rcPlayRace_PositionMarker_NEW zPositionMarker)
    {
        float currPos = zPositionMarker.CurrentBarPosition;
        // Bar positions are clamped to plus or minus 1.25 by the markers, so this starting bound
        // excludes no marker.
        float bestDiff = -99.9f;
        rcPlayRace_PositionMarker_NEW bestMarker = null;

        for (int i = 0; i < numberOfRacers; ++i)
        {
            if (m_Markers[i].CurrentBarPosition - currPos < 0.0f && m_Markers[i].CurrentBarPosition - currPos > bestDiff)
            {
                bestDiff = m_Markers[i].CurrentBarPosition - currPos;
                bestMarker = m_Markers[i];
            }
        }

        return bestMarker;
    }

    /// <summary>
    /// Mirror of PositionMarkerOneAhead: the nearest marker with a larger bar position, or null
    /// when none is behind.
    /// </summary>
    public rcPlayRace_PositionMarker_NEW PositionMarkerOneBehind(rcPlayRace_PositionMarker_NEW zPositionMarker)
    {
        float currPos = zPositionMarker.CurrentBarPosition;
        float bestDiff = 99.9f;
        rcPlayRace_PositionMarker_NEW bestMarker = null;

        for (int i = 0; i < numberOfRacers; ++i)
        {
            if (m_Markers[i].CurrentBarPosition - currPos > 0.0f && m_Markers[i].CurrentBarPosition - currPos < bestDiff)
            {
                bestDiff = m_Markers[i].CurrentBarPosition - currPos;
                bestMarker = m_Markers[i];
            }
        }

        return bestMarker;
    }

    /// <summary>
    /// Counts markers strictly ahead, giving a 0-based place; tied markers get the same place, e.g.
    /// bars 0.1, 0.3 and 0.3 give 0, 1 and 1.
    /// </summary>
    public int PositionDisplayedOnScreen(rcPlayRace_PositionMarker_NEW zPositionMarker)
    {
        int result = 0;

        for (int i = 0; i < numberOfRacers; ++i)
        {
            if (m_Markers[i].CurrentBarPosition < zPositionMarker.CurrentBarPosition)
            {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Each lap end restarts the tracking, so ReadyForProgress stays false until every marker
    /// settles again.
    /// </summary>
    private void onNewLapNotification()
    {
        m_markersAreInOrder = false;
        m_markersHaveBeenInOrderFor = 0.0f;
    }

    public bool InOrder()
    {
        for (int i = 0; i < numberOfRacers; ++i)
        {
            if (!m_Markers[i].AtCorrectPosition())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The player's bar position sets the base x, 0 mapping to +350 and 1 to -350; each marker is
    /// then offset by its bar gap from the player times the racer count, squared with sign kept,
    /// times 40 units, so markers ahead go to +x. Example with 8 racers and the player at 0.5 (base
    /// 0): a marker at 0.375 has gap 1, cos(1.2) gives a multiplier of about 1.68, and 1.68 squared
    /// times 40 puts it near x = 113.
    /// </summary>
    public Vector3 LocalPositionFromBarPosition(float zBarPosition, int zRacePosition, bool zIsPlayer)
    {
        Vector3 startPos = Vector3.Lerp(new Vector3(1.0f, 0.0f, 0.0f), new Vector3(-1.0f, 0.0f, 0.0f), m_playerMarker.CurrentBarPosition) * 350.0f;
        float linearPosDelta = (m_playerMarker.CurrentBarPosition - zBarPosition) * numberOfRacers;

        float cosToUse = linearPosDelta * c_cosInterMulti;
        float cosMulti = 1.0f;
        // Within the range the multiplier runs from 2.0 at zero gap down to 1.0 at the edge,
        // matching the 1.0 used outside it; the player's marker is never scaled.
        if (!zIsPlayer && cosToUse < Mathf.PI && cosToUse > -Mathf.PI)
        {
            cosMulti = (c_cosOffset + Mathf.Cos(cosToUse) * 0.5f) * c_cosMulti;
        }

        linearPosDelta = Mathf.Pow(Mathf.Abs(linearPosDelta * cosMulti), c_barPosPow) * Mathf.Sign(linearPosDelta);

        Vector3 resultVect = new Vector3(c_pixSpread, 0.0f, 0.0f) * linearPosDelta;

        return startPos + resultVect;
    }

    /// <summary>
    /// Fully opaque within 440 units of the origin; beyond that alpha drops by 0.00666 × 4 per
    /// unit, e.g. x = 470 gives 1 - 30 × 0.00666 × 4, about 0.20.
    /// </summary>
    public float AlphaFromBarPosition(float zBarPosition, int zRacePosition, bool zIsPlayer)
    {
        float xPos = LocalPositionFromBarPosition(zBarPosition, zRacePosition, zIsPlayer).x;

        const float alwaysShowDist = 440.0f;

        if (xPos < alwaysShowDist && xPos > -alwaysShowDist)
        {
            return 1.0f;
        }

        if (xPos > 0.0f)
        {
            xPos -= alwaysShowDist;
        }
        else
        {
            xPos += alwaysShowDist;
        }

        xPos *= 0.00666f;

        xPos = Mathf.Abs(xPos);
        xPos = Mathf.Clamp01(xPos);

        return 1.0f - xPos * 4.0f;
    }
}
