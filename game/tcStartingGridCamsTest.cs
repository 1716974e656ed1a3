/*
 * Plays a starting-grid camera sequence as a state machine. It sweeps along the centre spline from
 * ahead of the pole car back toward the player, then plays three short shots around the player
 * car. Each car shot fades in from black, and the sweep and the first two shots end by fading to
 * black. Update calls the current state's handler, which sets up its shot on its first frame,
 * moves the camera on later frames and calls completeAnim when done.
 */
using UnityEngine;
using System.Collections;

public class tcStartingGridCamsTest : MonoBehaviour 
{
    public GameObject m_PlayerCar = null;
    public GameObject m_PoleCar = null;
    public GameObject[] m_AllVehicles = null;
    public Camera m_Camera = null;
    public rcSpline m_CentreSpline = null;
    public UISprite m_MakeDarkerSprite = null;

    public float m_cameraGridAnimSpeedM = 1.5f;
    /// <summary>
    /// Used as the fade duration in seconds: the factor is elapsed time divided by this, so 0.5
    /// gives a half-second fade.
    /// </summary>
    public float m_FadeToBlackSpeed = 0.5f;
    public float m_SideCamAnimSpeed = 5.0f;

    private Color m_fadeToBlackOff = new Color(0, 0, 0, 0);
    private Color m_fadeToBlackOn = new Color(0, 0, 0, 1);

    private float m_camerGridAnimTimeM = 0.0f;
    private Vector3 m_sideCamAnimDir = Vector3.zero;
    /// <summary>
    /// Shared by the three car shots: where the current shot began, used to measure distance
    /// travelled.
    /// </summary>
    private Vector3 m_sideCamStartPos = Vector3.zero;
    private float m_camDistToTravel = 0.0f;
    private float m_playerCarTimeM = 0.0f;

    private bool m_isFadingScreen = false;
    private bool m_hasFadedScreenToEndAnim = false;
    /// <summary>
    /// completeAnim advances this by one enum step, so the enum order is the playback order.
    /// </summary>
    private CameraState m_cameraState = CameraState.GridAnim;
    private bool m_hasStartedAnim = false;

    public enum CameraState
    {
        GridAnim,
        SideCarAnim,
        FrontCarAnim,
        Anim3,
        /// <summary>
        /// Update has no case for COMPLETE, so once it is reached the camera stays where the last
        /// shot left it.
        /// </summary>
        COMPLETE
    }
    
    void Start()
    {
    }

    IEnumerator fadeScreen_Coroutine(bool zFadeOn)
    {
        m_isFadingScreen = true;

        float factor = 0.0f;
        // Uses real time, so the fade keeps the same pace whatever Time.timeScale is.
        float startTime = Time.realtimeSinceStartup;

        Color startCol = zFadeOn ? m_fadeToBlackOff : m_fadeToBlackOn;
        Color endCol = zFadeOn ? m_fadeToBlackOn : m_fadeToBlackOff;

        while (factor < 1.0f)
        {
            m_MakeDarkerSprite.color = Color.Lerp(startCol, endCol, factor);
            yield return null;
            // Grows with elapsed time, e.g. 0.25 s into a 0.5 s fade gives 0.5 on the next frame.
            factor = (Time.realtimeSinceStartup - startTime) / m_FadeToBlackSpeed;
        }

        // The loop exits before lerping at factor 1, so the final colour is set exactly here.
        m_MakeDarkerSprite.color = endCol;

        m_isFadingScreen = false;
    }

    void Update()
    {
        switch(m_cameraState)
        {
            case CameraState.GridAnim:
                updateCameraGridAnim(Time.deltaTime);
                break;
            case CameraState.SideCarAnim:
                updateSideCarCameraAnim(Time.deltaTime);
                break;
            case CameraState.FrontCarAnim:
                updateFrontCarCameraAnim(Time.deltaTime);
                break;
            case CameraState.Anim3:
                updatebackCarCameraAnim(Time.deltaTime);
                break;
        }
    }

    private void completeAnim()
    {
        // Relies on consecutive enum values; from Anim3 this steps to COMPLETE.
        m_cameraState = (CameraState)((int)m_cameraState + 1);
        m_hasStartedAnim= false;
    }

    private void updateCameraGridAnim(float zDT)
    {
        if(!m_hasStartedAnim)
        {
            float poleCarTimeM = m_CentreSpline.FindClosestTimeToPoint(m_PoleCar.transform.position);
            poleCarTimeM *= m_CentreSpline.length;

            m_playerCarTimeM = m_CentreSpline.FindClosestTimeToPoint(m_PlayerCar.transform.position);
            m_playerCarTimeM *= m_CentreSpline.length;

            float invLengthOfSpline = (1.0f / m_CentreSpline.length);

            // This point is taken at the pole car's time, so the camera looks at the pole car.
            rcSplineBaked.DataPoint poleCarPoint = m_CentreSpline.GetDataPointAtTime((poleCarTimeM * invLengthOfSpline));
            
            // The sweep starts 10 units further along the spline than the pole car and 1 unit
            // above it, looking back at the pole car; that rotation is kept for the whole sweep.
            m_camerGridAnimTimeM = poleCarTimeM + 10.0f;

            rcSplineBaked.DataPoint targetPnt = m_CentreSpline.GetDataPointAtTime(m_camerGridAnimTimeM * invLengthOfSpline);

            Vector3 animPos = targetPnt.Pos;
            animPos.y += 1.0f;

            m_Camera.transform.position = animPos;
            m_Camera.transform.LookAt(poleCarPoint.Pos);

            m_hasStartedAnim = true;
        }
        else
        {
            // Sweeps backward, e.g. at 1.5 units per second with the player 30 units behind the
            // pole car, travelling from pole+10 to player+10 takes 20 s.
            m_camerGridAnimTimeM -= m_cameraGridAnimSpeedM * zDT;

            float invLengthOfSpline = (1.0f / m_CentreSpline.length);

            rcSplineBaked.DataPoint targetPnt = m_CentreSpline.GetDataPointAtTime(m_camerGridAnimTimeM * invLengthOfSpline);

            Vector3 animPos = targetPnt.Pos;
            animPos.y += 1.0f;

            m_Camera.transform.position = animPos;

            // The first frame past the end point starts the fade-out, and the first frame after it
            // finishes moves to the next shot; the camera keeps moving during the fade.
            if(m_camerGridAnimTimeM <= (m_playerCarTimeM + 10))
            {
                if(!m_hasFadedScreenToEndAnim)
                {
                    if(!m_isFadingScreen)
                    {
                        StartCoroutine(fadeScreen_Coroutine(true));
                        m_hasFadedScreenToEndAnim = true;
                    }
                }
                else if (!m_isFadingScreen)
                {
                    completeAnim();
                }
            }
        }
    }

    private void updateSideCarCameraAnim(float zDT)
    {
        if(!m_hasStartedAnim)
        {
            // work out where the start and end points are
            Vector3 startPoint = m_PlayerCar.transform.position - (m_PlayerCar.transform.forward * 3.0f) - (m_PlayerCar.transform.right * 5.0f);
            // Heights are set in world space, not relative to the car. The side shot starts 3
            // units behind and 5 to the car's left and heads toward a point 1 unit ahead on the
            // same side.
            startPoint.y = 0.5f;

            Vector3 endPoint = m_PlayerCar.transform.position + (m_PlayerCar.transform.forward * 1.0f) - (m_PlayerCar.transform.right * 5.0f);
            endPoint.y = 0.5f;

            // start the camera movement

            m_Camera.transform.position = startPoint;
            // The look direction is fixed here; afterwards the camera is only moved, not turned.
            m_Camera.transform.LookAt(m_PlayerCar.transform.position - (m_PlayerCar.transform.forward * 3.0f));
            m_sideCamStartPos = m_Camera.transform.position;
            m_sideCamAnimDir = (endPoint - m_sideCamStartPos).normalized;

            // Fades in from black; while this runs m_isFadingScreen is true, so a fade-out
            // requested meanwhile waits for it.
            StartCoroutine(fadeScreen_Coroutine(false));

            m_hasFadedScreenToEndAnim = false;
            m_hasStartedAnim = true;
        }
        else
        {
            m_Camera.transform.position += (m_sideCamAnimDir * m_SideCamAnimSpeed * zDT);

            float dist = Vector3.Distance(m_Camera.transform.position, m_sideCamStartPos);
            // The shot ends after 2 units of travel, half of the 4-unit path of a level car; at 5
            // units per second that is 0.4 s, then the fade-out.
            if(dist > 2.0f)
            {
                if(!m_hasFadedScreenToEndAnim)
                {
                    if(!m_isFadingScreen)
                    {
                        StartCoroutine(fadeScreen_Coroutine(true));
                        m_hasFadedScreenToEndAnim = true;
                    }
                }
                else if (!m_isFadingScreen)
                {
                    completeAnim();
                }
            }
        }
    }
    
    private void updateFrontCarCameraAnim(float zDT)
    {
        if(!m_hasStartedAnim)
        {
            // work out where the start and end points are
            Vector3 startPoint = m_PlayerCar.transform.position + (m_PlayerCar.transform.forward * 4.0f) + (m_PlayerCar.transform.right * 2.0f);
            // The front shot crosses 4 units in front of the car from 2 units right to 2 units
            // left at world height 1. It looks at a point 2 units to the car's right and ends like
            // the side shot.
            startPoint.y = 1.0f;

            Vector3 endPoint = m_PlayerCar.transform.position + (m_PlayerCar.transform.forward * 4.0f) - (m_PlayerCar.transform.right * 2.0f);
            endPoint.y = 1.0f;

            // start the camera movement

            m_Camera.transform.position = startPoint;
            m_Camera.transform.LookAt(m_PlayerCar.transform.position + (m_PlayerCar.transform.right * 2.0f));
            m_sideCamStartPos = m_Camera.transform.position;
            m_sideCamAnimDir = (endPoint - m_sideCamStartPos).normalized;

            StartCoroutine(fadeScreen_Coroutine(false));

            m_hasFadedScreenToEndAnim = false;
            m_hasStartedAnim = true;
        }
        else
        {
            m_Camera.transform.position += (m_sideCamAnimDir * m_SideCamAnimSpeed * zDT);

            float dist = Vector3.Distance(m_Camera.transform.position, m_sideCamStartPos);
            if(dist > 2.0f)
            {
                if(!m_hasFadedScreenToEndAnim)
                {
                    if(!m_isFadingScreen)
                    {
                        StartCoroutine(fadeScreen_Coroutine(true));
                        m_hasFadedScreenToEndAnim = true;
                    }
                }
                else if (!m_isFadingScreen)
                {
                    completeAnim();
                }
            }
        }
    }

    private void updatebackCarCameraAnim(float zDT)
    {
        if(!m_hasStartedAnim)
        {
            // work out where the start and end points are
            Vector3 startPoint = m_PlayerCar.transform.position - (m_PlayerCar.transform.forward * 6.0f);
            // The last shot drops from 6 units behind the car at world height 4 to the car's
            // position at height 1.5.
            startPoint.y = 4.0f;

            Vector3 endPoint = m_PlayerCar.transform.position;
            endPoint.y = 1.5f;

            // start the camera movement
            m_Camera.transform.position = startPoint;
            m_Camera.transform.LookAt(m_PlayerCar.transform.position);
            m_sideCamStartPos = m_Camera.transform.position;
            // Stored so the shot ends on arrival, e.g. with a level forward vector sqrt(6² + 2.5²)
            // = 6.5 units, 1.3 s at 5 units per second.
            m_camDistToTravel = (endPoint - m_sideCamStartPos).magnitude;
            m_sideCamAnimDir = (endPoint - m_sideCamStartPos).normalized;

            StartCoroutine(fadeScreen_Coroutine(false));

            m_hasFadedScreenToEndAnim = false;
            m_hasStartedAnim = true;
        }
        else
        {
            m_Camera.transform.position += (m_sideCamAnimDir * m_SideCamAnimSpeed * zDT);

            float dist = Vector3.Distance(m_Camera.transform.position, m_sideCamStartPos);
            // No fade-out here: this steps straight to COMPLETE, possibly up to one frame's
            // movement past endPoint.
            if(dist >= m_camDistToTravel)
            {
                completeAnim();
            }
        }
    }
}
