/*
 * Holds tuning for a gates micro game: gate placements, an obstacle-avoid flag, and camera framing
 * and timing values for the start, play and finish phases.
 */
using UnityEngine;

public class rcMicroGameConfig_Gates : rcMicroGameConfig
{
    /// <summary>
    /// Public but hidden from the Inspector, so Unity still serializes it without showing it for
    /// editing.
    /// </summary>
    [HideInInspector]
    public bool IsTimeBased = true;
    [HideInInspector]
    public float TimeMForDistanceBasedGame;
    
    public rcPlaceable_Gate[] m_Gates;

    public bool m_IsObstacleAvoid;

    public float c_camDistFromPlayer = 0.3f;
    public float c_camHeight = 1.35f;

    public float c_camDistFromPlayerAtFinish = 0.4f;
    public float c_camHeightAtFinish = 1.0f;
    public float c_camRightAtFinish = -5.0f;

    public float c_camDistFromPlayerAtStart = 1.0f;
    public float c_camHeightAtStart = 1.35f;
    public float c_camRightAtStart = -6.0f;

    public float c_AIHeadStart = 1.5f;
    public float c_pauseBeforGameStart = 1.25f;
    public float c_startCamTransitionTime = 1f;
    public float c_delayBeforeFinishCam = 0.3f;
}
