/*
 * Plays a pre-race camera sequence in four stages, run one per frame by UpdateManual according to
 * m_cameraState: a sweep back along the centre spline from ahead of the pole car towards the
 * player car, then side, front and rear shots of the player car. Each stage spends its first frame
 * placing and aiming the camera and returns, then moves the camera on every later frame. The grid,
 * side and front stages fade to black once far enough along, wait for that fade to end, then call
 * completeAnim to step to the next enum value. The side, front and rear stages begin with a fade
 * in from black, all fades share m_isFadingScreen, and the rear stage ends at the bonnet camera
 * spot with no fade out.
 */
using System.Collections;
using UnityEngine;

public class rcMicroGame_StartingGrid_CameraSequence : rcMonoBehaviourManual
{
    public enum CameraState
    {
        GridAnim,
        SideCarAnim,
        FrontCarAnim,
        BackCarAnim,
        COMPLETE,
    };

    /// <summary>
    /// Overlay sprite whose colour is faded between clear and opaque black to hide the cuts between
    /// stages; DisableAnimation resets it to clear.
    /// </summary>
    public UISprite m_MakeDarkerSprite;

    /// <summary>
    /// Used as a duration, not a speed: fades last 0.3 real seconds, since factor = elapsed / 0.3.
    /// </summary>
    private const float m_fadeToBlackSpeed = 0.3f;
    /// <summary>
    /// Metres along the spline per second of zDT that the grid camera moves back.
    /// </summary>
    private const float m_cameraGridAnimSpeedM = 17.5f;
    /// <summary>
    /// Camera travel speeds in world units per second of zDT; side and front start fading after 2
    /// m, so each takes about 1 s to reach the fade.
    /// </summary>
    private const float m_sideCamSpeed = 2.0f;
    private const float m_frontCamSpeed = 2.0f;
    private const float m_backCamSpeed = 6.0f;

    private readonly Color m_fadeToBlackOff = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    private readonly Color m_fadeToBlackOn = new Color(0.0f, 0.0f, 0.0f, 1.0f);

    /// <summary>
    /// Current stage; completeAnim relies on the enum order to step to the next one, so COMPLETE
    /// must stay last.
    /// </summary>
    private CameraState m_cameraState;
    /// <summary>
    /// Player car's distance along the centre spline in metres, fixed on the grid stage's setup
    /// frame.
    /// </summary>
    private float m_playerCarTimeM;
    /// <summary>
    /// Grid camera's current distance along the spline in metres; it decreases every frame.
    /// </summary>
    private float m_camerGridAnimTimeM;

    /// <summary>
    /// False means the current stage has yet to run its setup frame; completeAnim clears it so the
    /// next stage sets itself up.
    /// </summary>
    private bool m_hasStartedAnim;
    /// <summary>
    /// Set once a stage has started its fade to black, so later frames wait for that fade to finish
    /// instead of starting another.
    /// </summary>
    private bool m_hasFadedScreenToEndAnim;
    /// <summary>
    /// True while fadeScreen_Coroutine runs; stages neither start a new fade nor finish while it is
    /// set.
    /// </summary>
    private bool m_isFadingScreen;

    /// <summary>
    /// Only set and read by the rear stage.
    /// </summary>
    private float m_camDistToTravel;
    private Vector3 m_camStartPos;
    private Vector3 m_camDir;

    private float m_bonnetCamHeight;
    private float m_bonnetCamDist;

    private Camera m_camera;
    private GameObject m_poleCarGO;
    private GameObject m_playerCarGO;
    private rcSpline m_centreSpline;

    public bool IsRunningCameraSequence
    {
        get { return (m_cameraState != CameraState.COMPLETE); }
    }

    public void Initialise(GameObject zPoleCarGO, GameObject zPlayerCarGO, rcSpline zCentreSpline, Camera zCamera, float zBonnetCamHeight, float zBonnetCamDist)
    {
        m_poleCarGO = zPoleCarGO;
        m_playerCarGO = zPlayerCarGO;
        m_centreSpline = zCentreSpline;
        m_camera = zCamera;
        m_bonnetCamHeight = zBonnetCamHeight;
        m_bonnetCamDist = zBonnetCamDist;


        // Leaves the sequence idle: UpdateManual does nothing and IsRunningCameraSequence is false
        // until m_cameraState is set to GridAnim.
        m_cameraState = CameraState.COMPLETE;
        m_hasStartedAnim = false;
        m_hasFadedScreenToEndAnim = false;
    }

    void completeAnim()
    {
        // Steps to the next enum value, e.g. BackCarAnim becomes COMPLETE, which ends the
        // sequence.
        m_cameraState++;
        m_hasStartedAnim = false;
    }

    public void DisableAnimation()
    {
        // Stopping the coroutines halts any fade mid-way, so the overlay colour is reset by hand.
        StopAllCoroutines();
        m_MakeDarkerSprite.color = m_fadeToBlackOff;
        m_cameraState = CameraState.COMPLETE;
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        // COMPLETE has no case, so a finished or disabled sequence does nothing here.
        switch (m_cameraState)
        {
            case CameraState.GridAnim:
                updateCameraGridAnim(zDT);
                break;

            case CameraState.SideCarAnim:
                updateSideCarCameraAnim(zDT);
                break;

            case CameraState.FrontCarAnim:
                updateFrontCarCameraAnim(zDT);
                break;

            case CameraState.BackCarAnim:
                updatebackCarCameraAnim(zDT);
                break;
        }
    }

    /// <summary>
    /// Lerps the overlay between clear and opaque black over m_fadeToBlackSpeed seconds of real
    /// time, so time scale doesn't affect it; the exact end colour is set after the loop because
    /// the last factor is rarely exactly 1.
    /// </summary>
    IEnumerator fadeScreen_Coroutine(bool zFadeOn)
    {
        m_isFadingScreen = true;

        float factor = 0.0f;
        float startTime = Time.realtimeSinceStartup;
        Color startCol = zFadeOn ? m_fadeToBlackOff : m_fadeToBlackOn;
        Color endCol = zFadeOn ? m_fadeToBlackOn : m_fadeToBlackOff;

        while (factor < 1.0f)
        {
            m_MakeDarkerSprite.color = Color.Lerp(startCol, endCol, factor);
            yield return null;
            factor = (Time.realtimeSinceStartup - startTime) / m_fadeToBlackSpeed;
        }

        m_MakeDarkerSprite.color = endCol;
        m_isFadingScreen = false;
    }

    void updateCameraGridAnim(float zDT)
    {
        if (!m_hasStartedAnim)
        {
            // Spline times are scaled by length so the work is done in metres; startTime is the
            // pole car's distance along the spline.
            float startTime = m_centreSpline.FindClosestTimeToPoint(m_poleCarGO.transform.position) * m_centreSpline.length;
            m_playerCarTimeM = m_centreSpline.FindClosestTimeToPoint(m_playerCarGO.transform.position) * m_centreSpline.length;
            rcSplineBaked.DataPoint startDataPoint = m_centreSpline.GetDataPointAtTime(startTime * (1.0f / m_centreSpline.length));

            // The camera starts 10 m further along the spline than the pole car, 1 m above the
            // spline, looking back at the pole car's spline point; its rotation is not updated
            // afterwards.
            m_camerGridAnimTimeM = startTime + 10f;
            rcSplineBaked.DataPoint camDataPoint = m_centreSpline.GetDataPointAtTime(m_camerGridAnimTimeM * (1.0f / m_centreSpline.length));
            Vector3 endCamPosition = camDataPoint.Pos;
            endCamPosition.y += 1.0f;
            m_camera.transform.position = endCamPosition;
            m_camera.transform.LookAt(startDataPoint.Pos);

            m_hasStartedAnim = true;
            // Setup frame only; movement begins on the next frame.
            return;
        }

        // Example: pole car at 100 m and player at 40 m gives a camera moving from 110 m down to
        // 50 m, 60 m at 17.5 m/s, about 3.4 s.
        m_camerGridAnimTimeM -= m_cameraGridAnimSpeedM * zDT;
        {
            rcSplineBaked.DataPoint camDataPoint = m_centreSpline.GetDataPointAtTime(m_camerGridAnimTimeM * (1.0f / m_centreSpline.length));
            Vector3 endCamPosition = camDataPoint.Pos;
            endCamPosition.y += 1.0f;
            m_camera.transform.position = endCamPosition;
        }

        // Once the camera is within 10 m of the player car on the spline, a fade to black starts
        // after any running fade ends, and the stage only completes after that fade finishes.
        if (m_camerGridAnimTimeM <= m_playerCarTimeM + 10f)
        {
            if (!m_hasFadedScreenToEndAnim)
            {
                if (!m_isFadingScreen)
                {
                    StartCoroutine(fadeScreen_Coroutine(true));
                    m_hasFadedScreenToEndAnim = true;
                }
            }
            else
            {
                if (!m_isFadingScreen)
                {
                    completeAnim();
                }
            }
        }
    }

    void updateSideCarCameraAnim(float zDT)
    {
        if (!m_hasStartedAnim)
        {
            // The camera starts 3 m behind and 5 m to the car's left at a fixed world height of
            // 0.5 and slides towards a point 1 m ahead, a 4 m path of which only 2 m is used
            // before the fade.
            Vector3 startCamPosition = m_playerCarGO.transform.position - m_playerCarGO.transform.forward * 3.0f - m_playerCarGO.transform.right * 5.0f;
            startCamPosition.y = 0.5f;
            Vector3 endCamPosition = m_playerCarGO.transform.position + m_playerCarGO.transform.forward * 1.0f - m_playerCarGO.transform.right * 5.0f;
            endCamPosition.y = 0.5f;

            m_camera.transform.position = startCamPosition;
            // Aimed once at a point 3 m behind the car; the view direction stays fixed while the
            // camera slides.
            m_camera.transform.LookAt(m_playerCarGO.transform.position - m_playerCarGO.transform.forward * 3.0f);

            m_camStartPos = m_camera.transform.position;
            m_camDir = (endCamPosition - m_camStartPos).normalized;

            // Fades in from the black left by the previous stage and re-arms the fade-out flag for
            // this stage.
            StartCoroutine(fadeScreen_Coroutine(false));
            m_hasFadedScreenToEndAnim = false;

            m_hasStartedAnim = true;

            return;
        }

        m_camera.transform.position += m_camDir * m_sideCamSpeed * zDT;

        // At 2 m/s the 2 m limit is passed after about 1 s; the fade-then-advance steps match the
        // grid stage.
        if (Vector3.Distance(m_camera.transform.position, m_camStartPos) > 2.0f)
        {
            if (!m_hasFadedScreenToEndAnim)
            {
                if (!m_isFadingScreen)
                {
                    StartCoroutine(fadeScreen_Coroutine(true));
                    m_hasFadedScreenToEndAnim = true;
                }
            }
            else
            {
                if (!m_isFadingScreen)
                {
                    completeAnim();
                }
            }
        }
    }

    void updateFrontCarCameraAnim(float zDT)
    {
        if (!m_hasStartedAnim)
        {
            // The camera sits 4 m ahead of the car and 2 m to its right at world height 1, and
            // slides 4 m across towards the left side while looking back at the point 2 m right of
            // the car.
            Vector3 startCamPosition = m_playerCarGO.transform.position + m_playerCarGO.transform.forward * 4.0f + m_playerCarGO.transform.right * 2.0f;
            startCamPosition.y = 1.0f;
            Vector3 endCamPosition = m_playerCarGO.transform.position + m_playerCarGO.transform.forward * 4.0f - m_playerCarGO.transform.right * 2.0f;
            endCamPosition.y = 1.0f;

            m_camera.transform.position = startCamPosition;
            m_camera.transform.LookAt(m_playerCarGO.transform.position + m_playerCarGO.transform.right * 2.0f);

            m_camStartPos = m_camera.transform.position;
            m_camDir = (endCamPosition - m_camStartPos).normalized;

            StartCoroutine(fadeScreen_Coroutine(false));
            m_hasFadedScreenToEndAnim = false;

            m_hasStartedAnim = true;

            return;
        }

        m_camera.transform.position += m_camDir * m_frontCamSpeed * zDT;

        if (Vector3.Distance(m_camera.transform.position, m_camStartPos) > 2.0f)
        {
            if (!m_hasFadedScreenToEndAnim)
            {
                if (!m_isFadingScreen)
                {
                    StartCoroutine(fadeScreen_Coroutine(true));
                    m_hasFadedScreenToEndAnim = true;
                }
            }
            else
            {
                if (!m_isFadingScreen)
                {
                    completeAnim();
                }
            }
        }
    }

    void updatebackCarCameraAnim(float zDT)
    {
        if (!m_hasStartedAnim)
        {
            // Starts 5 m behind at world height 5 and moves to the bonnet camera spot,
            // m_bonnetCamDist behind the car and m_bonnetCamHeight above the car's own height,
            // since that y is added to rather than set.
            Vector3 startCamPosition = m_playerCarGO.transform.position - m_playerCarGO.transform.forward * 5.0f;
            startCamPosition.y = 5.0f;
            Vector3 endCamPosition = m_playerCarGO.transform.position - m_playerCarGO.transform.forward * m_bonnetCamDist;
            endCamPosition.y += m_bonnetCamHeight;

            m_camera.transform.position = startCamPosition;
            m_camera.transform.LookAt(m_playerCarGO.transform.position);

            m_camStartPos = m_camera.transform.position;
            // The stored length lets the update stop once the camera has covered the whole path;
            // with a zero length it stops on the next frame.
            m_camDistToTravel = (endCamPosition - m_camStartPos).magnitude;
            m_camDir = (endCamPosition - m_camStartPos).normalized;

            StartCoroutine(fadeScreen_Coroutine(false));
            m_hasFadedScreenToEndAnim = false;

            m_hasStartedAnim = true;

            return;
        }

        m_camera.transform.position += m_camDir * m_backCamSpeed * zDT;

        // The check runs after the move, so the camera can overshoot the end point by up to one
        // frame's step (6 m/s times zDT); there is no fade out, so completeAnim takes the state
        // straight to COMPLETE.
        if (Vector3.Distance(m_camera.transform.position, m_camStartPos) >= m_camDistToTravel)
        {
            completeAnim();
        }
    }
}
