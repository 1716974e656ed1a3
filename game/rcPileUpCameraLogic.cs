/*
 * Drives the pile-up micro game's camera through a fixed sequence of states. It trails the cars
 * along the centre spline, rises to a bird's-eye view over their average position, waits until the
 * first vehicle nears the top of the screen, then drops back behind that vehicle. Initialise
 * creates the camera component and must run first. Reset then rebinds the splines and clears
 * per-run state before UpdateManual runs each frame. UpdateManual refines the camera's own
 * position along the centre line, runs the handler for the current state, and always finishes with
 * the shared zoom and projection step; handlers move on by setting CurrentCameraState and storing
 * the positions the next state starts from.
 */
using UnityEngine;

public class rcPileUpCameraLogic : rcMonoBehaviourManual
{
    private const float c_minCrashVel = 60.0f;
	private const float c_startFactor = 0.3f;
	private const float c_endTransitionTrackSpeed = 20.0f;
	private const float c_halfM = 3f;
	private const float c_trackingSpeed = 2.5f;
	private const float c_minCarTrackOffset = 3f;
	private const float c_maxCarTrackOffset = 10f;
	/// <summary>
	/// Height of the camera above the centre line while following, and the base of the final low
	/// position.
	/// </summary>
	private const float c_startHeight = 1.8f;
    /// <summary>
    /// Metres per second that the lead point advances along the centre line during FollowAction.
    /// </summary>
    private const float c_camFollowSpeed = 22.0f;
    /// <summary>
    /// Added to c_startHeight for the end of the downward move, giving 1.8 + 1.5 = 3.3 m above the
    /// spline.
    /// </summary>
    private const float c_endHeightOffset = 1.5f;

    /// <summary>
    /// NONE lasts one update; the handlers only ever move forward through this order, and
    /// TransitionDown is never left.
    /// </summary>
    public enum CameraState
    {
        NONE,
        FollowAction,
        TransitionUp,
        BirdsEye,
        TransitionDown,
    };
    /// <summary>
    /// Per-run settings handed to Reset; InsideLine and OutsideLine are read only on the Speedway
    /// layout.
    /// </summary>
    public struct sCameraInit
    {
        public float TransitionTime;
        public float StartOffset;
        public float TargetHeight;

        public float TransitionSpeed;
        public float StartZoom;
        public float MaxEndZoom;
        public float TargetOffset;
        public float FollowSpeed;
        public float EndZoomSpeed;
        public float ThresholdBeforeEndZoom;
        
        public rcSpline CentreLine;
        public rcSpline InsideLine;
        public rcSpline OutsideLine;
        public rcFullVehicleAI FullVehicleAI;
    };

    public AnimationCurve m_CameraTransitionCurve;

    public CameraState CurrentCameraState { get; private set; }
    public rcMicroGameCameraBase Camera { get; private set; }

    // spline logic
    private rcFullVehicleAI.sDrivingLine m_centreLine;
	private rcFullVehicleAI.sDrivingLine m_insideLine;
	private rcFullVehicleAI.sDrivingLine m_outsideLine;
	/// <summary>
	/// True only on the Speedway layout, where the camera rolls with the track's banking.
	/// </summary>
	bool m_doBankedTracksLogic;

    /// <summary>
    /// Real-time clock value captured in the NONE state; FollowAction measures TransitionTime from
    /// here.
    /// </summary>
    private float m_transitionTimerStartTime;
	private float m_transitionTimer;

    /// <summary>
    /// Both durations are measured with m_transitionFactor, which is set back to zero between the
    /// upward and downward moves.
    /// </summary>
    private float m_transitionUpDuration = 0.5f;       // in seconds
    private float m_transitionDownDuration = 0.65f;     // in seconds

    private rcMicroGame_PileUpAvoid m_pileUpMicroGame;

    private sCameraInit m_init;
    private Vector3 m_targetPos;
    private float m_heightAboveTrack;
    private float m_currentZoom;
    private float m_targetZoom;
    private float m_transitionFactor;
    private Vector3? m_trackingOffsetFromCentreLine;
    private Vector3 m_bankUp;
    private Vector3 m_lockedAvgCrashPos;
    /// <summary>
    /// Start point of the upward move; BirdsEye reuses it as the low end point of the downward
    /// move.
    /// </summary>
    private Vector3 m_CameraTransitionUpStartPos;
    private bool m_transitionUpComplete;
    private Quaternion m_transitinDownStartRot;

    private Quaternion lookRot;

    /// <summary>
    /// Latches true once vehicle 0 crashes or leaves the track during TransitionDown, and only
    /// Reset clears it.
    /// </summary>
    private bool m_isRunningCrashCam;

    private Vector3 m_transitionDownStartTarget;
    private Vector3 m_transitionDownTargetPos;
    private bool m_doTransitionDownFollow;
    private Vector3 m_transitionDownTargetingPos;
    /// <summary>
    /// Vehicle 0's distance along the centre line, used as the search hint for the next frame's
    /// closest-point lookup.
    /// </summary>
    private float m_cachedEndTransitionCarTimeM;
    /// <summary>
    /// Camera's own distance along the centre line; -1 means not yet found, which makes
    /// UpdateManual skip its refinement until FollowAction seeds it.
    /// </summary>
    private float m_cachedFollowCamTimeM;
    private Vector3 m_cameraTransitionTopPos;
    private Vector3 m_transitionDownUpVector;

    /// <summary>
    /// Must run before Reset and UpdateManual, since every later step goes through the Camera
    /// component added here.
    /// </summary>
    public void Initialise(GameObject zModeGameCamera,rcMicroGame_PileUpAvoid zPileUp)
    {
        m_pileUpMicroGame = zPileUp;
        Camera = zModeGameCamera.AddComponent<rcMicroGameCameraBase>();
        Camera.LinearDamping = 3f;

        Camera.AwakeManual();
    }
    public void Reset(sCameraInit zInit)
    {
        m_init = zInit;
        m_doBankedTracksLogic = (rcObjectMgr.gameController.CurTrackLayout == rcTrackLayout.eLayout.Speedway);

        m_centreLine.spline = m_init.CentreLine;
		m_centreLine.lengthM = m_init.CentreLine.length;
		m_centreLine.invLengthM = 1.0f / m_centreLine.lengthM;
		m_targetPos = m_pileUpMicroGame.GetAvgPosition();
		// The closest-point result is a normalised time; multiplying by length puts the cursor at
		// the cars' average position in metres.
		m_centreLine.timeM = m_centreLine.spline.FindClosestTimeToPoint(m_targetPos) * m_centreLine.lengthM;
		if (m_doBankedTracksLogic)
		{
			m_insideLine.spline = m_init.InsideLine;
			m_insideLine.lengthM = m_init.InsideLine.length;
			m_insideLine.invLengthM = 1.0f / m_insideLine.lengthM;
			m_insideLine.timeM = m_insideLine.spline.FindClosestTimeToPoint(m_targetPos) * m_insideLine.lengthM;
			
			m_outsideLine.spline = m_init.OutsideLine;
			m_outsideLine.lengthM = m_init.OutsideLine.length;
			m_outsideLine.invLengthM = 1.0f / m_outsideLine.lengthM;
			m_outsideLine.timeM = m_outsideLine.spline.FindClosestTimeToPoint(m_targetPos) * m_outsideLine.lengthM;
		}
        // Starting height is the AI driving line's closest point height plus 1.8 m; TransitionUp
        // later eases it toward TargetHeight.
        m_heightAboveTrack = m_init.FullVehicleAI.GetClosestPositionOnDrivingLine().y + c_startHeight;
        m_currentZoom = m_targetZoom = m_init.StartZoom;
        // The -1 sentinel makes FollowAction search the whole centre line once before hinted
        // searches begin.
        m_cachedFollowCamTimeM = -1f;
        CurrentCameraState = CameraState.NONE;

        m_transitionTimer = 0f;
		m_transitionFactor = 0f;
		m_trackingOffsetFromCentreLine = null;
        m_transitionUpComplete = false;
        m_isRunningCrashCam = false;
    }
    public override void UpdateManual(float zRealDT, float zDT)
    {
        // A search hinted by the last known time keeps the camera's track position current for
        // getYOnSpline.
        if (m_cachedFollowCamTimeM != -1f)
        {
            m_cachedFollowCamTimeM = m_centreLine.spline.FindClosestTimeToPoint
            (
                Camera.transform.position, 
                m_cachedFollowCamTimeM, 
                2f, 1f, 3, null
            ) * m_centreLine.lengthM;
        }

        switch (CurrentCameraState)
        {
            case CameraState.NONE:
                {
                    // Only records the start time; the state logic does not move the camera on
                    // this frame.
                    m_transitionTimerStartTime = Time.realtimeSinceStartup;
                    CurrentCameraState = CameraState.FollowAction;
                    break;
                }
            case CameraState.FollowAction:
                {
                    runCameraLogic_FollowAction(zDT);
                    break;
                }
            case CameraState.TransitionUp:
                {
                    runCameraLogic_TransitionUp(zDT);
                    break;
                }
            case CameraState.BirdsEye:
                {
                    runCameraLogic_BirdsEye(zDT);
                    break;
                }
            case CameraState.TransitionDown:
                {
                    runCameraLogic_TransitionDown(zDT);
                    break;
                }
            default:
                {
                    break;
                }
        }

        // Runs after every state, including NONE and any state change made above.
        runCameraLogic_Common(zDT);
	}

    public void InitCamera()
    {
        Camera.Reset();
    }
    public void CleanUp()
    {
        // Returns the Unity camera to its built-in projection after UpdateProjectionMatrix has
        // been driving it.
        Camera.GetComponent<Camera>().ResetProjectionMatrix();
    }

    /// <summary>
    /// Height of the centre line at the camera's own cached track position, not at the point being
    /// looked at.
    /// </summary>
    private float getYOnSpline()
    {
        rcSplineBaked.DataPoint dataPoint = m_centreLine.spline.GetDataPointAtTime(m_cachedFollowCamTimeM * m_centreLine.invLengthM, rcSplineBaked.AddressMode.Clamp);
        return dataPoint.Pos.y;
    }
    private void runCameraLogic_FollowAction(float zDT)
    {
        Vector3 zAvgPosition = m_pileUpMicroGame.GetAvgPosition();
        // The lead point moves 22 m per second of game time and the camera sits 50 m behind it, so
        // after 2 s from timeM = 100 the camera is at 144 - 50 = 94 m.
        m_centreLine.timeM += c_camFollowSpeed * zDT;
        Vector3 zPos = m_centreLine.spline.GetDataPointAtTime((m_centreLine.timeM - (50f)) * m_centreLine.invLengthM, rcSplineBaked.AddressMode.Clamp).Pos;
        Vector3 position = zPos;
        if (m_cachedFollowCamTimeM == -1f)
        {
            m_cachedFollowCamTimeM = m_centreLine.spline.FindClosestTimeToPoint(position) * m_centreLine.lengthM;
        }
        if (!m_trackingOffsetFromCentreLine.HasValue)
        {
            m_trackingOffsetFromCentreLine = zAvgPosition - zPos;
        }

        float splineY = getYOnSpline();
        // The y of the sampled point is replaced by the spline height at the camera's cached
        // position plus 1.8 m.
        position.y = splineY + c_startHeight;
        Camera.transform.position = position;

        // The look target closes 2.5 × zDT of its gap to the cars' average each frame, e.g. 5% at
        // zDT = 0.02, so it lags fast movement.
        float trackingFactor = c_trackingSpeed * zDT;
        m_targetPos = Vector3.Lerp(m_targetPos, zAvgPosition,
            Easing.EaseInOut((double)trackingFactor, EasingType.Linear));

        m_bankUp = Vector3.up;
        if (m_doBankedTracksLogic)
        {
            m_insideLine.timeM = m_insideLine.spline.FindClosestTimeToPoint(Camera.transform.position,
                m_insideLine.timeM, 6f, 1f, 3, null) * m_insideLine.lengthM;
            Vector3 insidePos = m_insideLine.spline.GetDataPointAtTime(m_insideLine.timeM * m_insideLine.invLengthM,
                rcSplineBaked.AddressMode.Clamp).Pos;
            m_outsideLine.timeM = m_outsideLine.spline.FindClosestTimeToPoint(Camera.transform.position,
                m_outsideLine.timeM, 6f, 1f, 3, null) * m_outsideLine.lengthM;
            Vector3 outsidePos = m_outsideLine.spline.GetDataPointAtTime(m_outsideLine.timeM * m_outsideLine.invLengthM,
                rcSplineBaked.AddressMode.Clamp).Pos;
            Vector3 toTarget = (zAvgPosition - Camera.transform.position).normalized;

            Vector3 acrossTrack = (outsidePos - insidePos).normalized;
            // The cross product of the view direction and the inside-to-outside direction is
            // perpendicular to both, so the camera's up tilts with the track's banking.
            m_bankUp = Vector3.Cross(toTarget, acrossTrack).normalized;
        }
        Camera.transform.LookAt(m_targetPos, m_bankUp);

        // TransitionTime counts from the NONE frame, not from when the pause flag is set, so a
        // flag raised late can switch state on its first frame.
        if (m_pileUpMicroGame.m_startedPauseToDraw)
        {
            m_transitionTimer = (Time.realtimeSinceStartup - m_transitionTimerStartTime);

            if(m_transitionTimer >= m_init.TransitionTime)
            {
                CurrentCameraState = CameraState.TransitionUp;

                m_CameraTransitionUpStartPos = Camera.transform.position;
            }
        }
    }

    private void runCameraLogic_TransitionUp(float zDT)
    {
        if (!m_transitionUpComplete)
        {
            // Progress is read before the increment, so the first frame uses t = 0 and the state
            // changes only on the update after progress reaches 1, at 0.5 s.
            float progress = m_transitionFactor / m_transitionUpDuration;
            if (progress >= 1f)
            {
                m_transitionUpComplete = true;
            }

            m_transitionFactor += rcGameController.TimeRealDT;
            float t = Mathf.Clamp01(progress);

            Vector3 zAvgPosition = m_pileUpMicroGame.GetAvgPosition();
            // Lerping from the current height with a growing t converges on TargetHeight faster
            // than t alone, and lands on it exactly at t = 1.
            m_heightAboveTrack = Mathf.Lerp(m_heightAboveTrack, m_init.TargetHeight, t);
            m_centreLine.timeM = m_centreLine.spline.FindClosestTimeToPoint(zAvgPosition, m_centreLine.timeM, 6f, 1f, 3, null) * m_centreLine.lengthM;
            Vector3 pos = m_centreLine.spline.GetDataPointAtTime(m_centreLine.timeM * m_centreLine.invLengthM, rcSplineBaked.AddressMode.Clamp).Pos;
            Vector3 position = pos;
            float splineY = getYOnSpline();
            position.y = splineY + m_heightAboveTrack;
            // A point 0.5 m further along gives the track direction, which becomes the camera's up
            // at t = 1 so the track runs up the screen in the top-down view.
            float aheadTimeM = m_centreLine.timeM + 0.5f;
            rcSplineBaked.DataPoint aheadDataPoint = m_centreLine.spline.GetDataPointAtTime(aheadTimeM * m_centreLine.invLengthM, rcSplineBaked.AddressMode.Clamp);
            Vector3 trackDir = (aheadDataPoint.Pos - pos).normalized;
            Vector3 targetCamPos = position;
            Camera.transform.position = Vector3.Lerp(m_CameraTransitionUpStartPos, targetCamPos,
                Easing.EaseInOut((double)t, EasingType.Linear));
            // Sets the zoom target to the camera's own Zoom, so the common step eases toward that
            // value instead of StartZoom.
            m_targetZoom = Camera.Zoom;
            Vector3 up = Vector3.Lerp(m_bankUp, trackDir, Easing.EaseInOut((double)t, EasingType.Linear));
            Camera.transform.LookAt(zAvgPosition, up);
        }
        else
        {
            m_transitionFactor = 0f;
            CurrentCameraState = CameraState.BirdsEye;
            
            m_cameraTransitionTopPos = Camera.transform.position;
        }
    }

    private void runCameraLogic_BirdsEye(float zDT)
    {
        m_targetZoom = Camera.Zoom;

        // Stays in BirdsEye until vehicle 0 is drawn in the top 40% of the screen.
        if (hasCarPasssedTransitionPoint())
        {
            m_cachedEndTransitionCarTimeM = m_centreLine.spline.FindClosestTimeToPoint
            (
                m_pileUpMicroGame.Vehicles[0].transform.position, 
                null
            ) * m_centreLine.lengthM;

            // The look target ends 25 m ahead of the car along the centre line; it starts at a
            // point 100 m along the current view, so the look direction does not jump.
            m_transitionDownTargetPos = m_centreLine.spline.GetDataPointAtTime((m_cachedEndTransitionCarTimeM + 25f) * m_centreLine.invLengthM, rcSplineBaked.AddressMode.Clamp).Pos;
            m_transitionDownStartTarget = Camera.transform.position + (Camera.transform.forward * 100f);

            float splineY = getYOnSpline();
            m_CameraTransitionUpStartPos = m_cameraTransitionTopPos;
            // The end point keeps the top position's x and z and drops to 3.3 m above the spline
            // at the camera's cached position.
            m_CameraTransitionUpStartPos.y = splineY + c_startHeight + c_endHeightOffset;

            m_doTransitionDownFollow = false;
            
            m_transitionDownUpVector = Camera.transform.up;

            CurrentCameraState = CameraState.TransitionDown;
        }
    }

    private void runCameraLogic_TransitionDown(float zDT)
    {
        // Same read-before-increment pattern as TransitionUp; t reaches 1 after 0.65 s of real
        // time and stays clamped there.
        float t = Mathf.Clamp01(m_transitionFactor / m_transitionDownDuration);

        m_transitionFactor += rcGameController.TimeRealDT;

        // Position eases on a cubic curve from the top point to the low end point, whichever look
        // mode runs below.
        Camera.transform.position = Vector3.Lerp(m_cameraTransitionTopPos,
                m_CameraTransitionUpStartPos, Easing.EaseInOut((double)t, EasingType.Cubic));

        if (m_pileUpMicroGame.Vehicles[0].Crashed || m_pileUpMicroGame.Vehicles[0].AreAllWheelsOffTrack())
        {
            m_isRunningCrashCam = true;
        }

        Vector3 zUpTargetingVec = Vector3.up;

        if (m_isRunningCrashCam)
        {
            m_transitionDownTargetingPos = m_pileUpMicroGame.Vehicles[0].transform.position;
        }
        else
        {
            m_cachedEndTransitionCarTimeM = m_centreLine.spline.FindClosestTimeToPoint
            (
                m_pileUpMicroGame.Vehicles[0].transform.position,
                m_cachedEndTransitionCarTimeM, 
                6f, 
                1f, 
                3, 
                null
            ) * m_centreLine.lengthM;

            if (!m_doTransitionDownFollow)
            {
                m_transitionDownTargetingPos = Vector3.Lerp(m_transitionDownStartTarget, m_transitionDownTargetPos, Easing.EaseInOut((double)t, EasingType.Cubic));
                zUpTargetingVec = Vector3.Lerp(m_transitionDownUpVector, Vector3.up, t);

                // Because t is clamped, this exact comparison holds once the ratio reaches 1; the
                // final blended target becomes follow mode's starting aim point.
                if (t == 1.0f)
                {
                    m_transitionDownStartTarget = m_transitionDownTargetPos;
                    m_doTransitionDownFollow = true;
                }
            }
            else
            {
                Vector3 zPos = m_centreLine.spline.GetDataPointAtTime(m_cachedEndTransitionCarTimeM * m_centreLine.invLengthM,rcSplineBaked.AddressMode.Clamp).Pos;

                Vector3 position = zPos;

                // Follow mode only runs after t reached 1, so the offset is 3 + 7 × 0 = 3 m along
                // the car's forward; at t = 0 the formula would give 10 m.
                float zOffset = c_minCarTrackOffset + (((c_maxCarTrackOffset - c_minCarTrackOffset) * (1.0f - t)));

                position += m_pileUpMicroGame.Vehicles[0].transform.forward * zOffset;

                Vector3 nextTargetDirNoraml = (position - m_transitionDownTargetingPos).normalized;

                // The aim point moves toward the goal at a fixed 20 m/s rather than snapping, so
                // the view pans when the goal shifts.
                m_transitionDownTargetingPos += (nextTargetDirNoraml * c_endTransitionTrackSpeed * zDT);
            }
        }

        Camera.transform.LookAt(m_transitionDownTargetingPos, zUpTargetingVec);
    }

    private void runCameraLogic_Common(float zDT)
    {
        // FocusDistance is read after UpdateFirst and passed back along with the eased zoom.
        Camera.UpdateFirst();
        float focusDistance = Camera.FocusDistance;
        m_currentZoom = Mathf.Lerp(m_currentZoom, m_targetZoom, Easing.EaseIn(rcGameController.TimeRealDT, EasingType.Linear));
        Camera.UpdateByZoom(m_currentZoom, focusDistance);
        Camera.UpdateProjectionMatrix();
    }
    
    bool hasCarPasssedTransitionPoint()
	{
		// Screen y counts pixels up from the bottom, so on a 1080-pixel screen the car passes once
		// its y exceeds 648.
		if (Camera.GetComponent<Camera>().WorldToScreenPoint(m_pileUpMicroGame.Vehicles[0].transform.position).y > (float)Screen.height * 0.6f)
		{
			return true;
		}
		return false;
	}
}
