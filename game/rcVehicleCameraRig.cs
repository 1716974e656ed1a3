/*
 * A camera rig that can slide a marker object along a spline and aim its child camera. Awake hides
 * all child renderers and caches the child camera along with its starting rotation. Each Update
 * does nothing while Off is set. Otherwise it advances the normalized spline time, moves
 * splinePoint to that spline position, and, if UseFocusPos is set, turns the camera horizontally
 * toward FocusPos. Reset restarts the spline run.
 */
using UnityEngine;
[ExecuteInEditMode]
public class rcVehicleCameraRig : MonoBehaviour
{
    public bool splineMovement;
    public float splineTravelTime;    // Same time as the vehicle
    public GameObject splinePoint;
    public rcSpline spline;

    /// <summary>
    /// Found in Awake with GetComponentInChildren, which also searches the rig's own object.
    /// </summary>
    Camera gameCamera;
    public Camera GameCamera
    {
        get { return gameCamera; }
    }

    // As we don't have a start line
    // We are reusing the slipstream tracking split cam (obviously cleaner to branch and work this out in the respository).
    public float SplineMovementMul { get; set; }

    /// <summary>
    /// Normalized position along the spline, held between 0 and 1.
    /// </summary>
    float m_SplineTime;
    Renderer[] m_Renderers;

    public bool UseFocusPos { get; set; }
    public Vector3 FocusPos { get; set; }
    public bool Off { get; set; }
    Vector3 m_InitialEuler;

    void Awake()
    {
        m_Renderers = GetComponentsInChildren<Renderer>();
        Show(false);
        gameCamera = GetComponentInChildren<Camera>();
        // Saved so focus aiming can restore the original pitch and roll.
        m_InitialEuler = gameCamera.transform.eulerAngles;
    }

    /// <summary>
    /// The next Update places splinePoint back at the start of the spline.
    /// </summary>
    public void Reset()
    {
        m_SplineTime = 0.0f;
    }

    void Update()
    {
        if (Off)
        {
            return;
        }

        // Example: splineTravelTime 4 and SplineMovementMul 1 advance the time by 0.25 per second,
        // reaching the end after 4 seconds and then holding at 1. SplineMovementMul defaults to 0,
        // so nothing moves until it is set.
        if (splineMovement && splinePoint && splineTravelTime != 0.0f)
        { 
            float travelTimeDelta = 1.0f / splineTravelTime;
            travelTimeDelta *= SplineMovementMul;
            m_SplineTime = Mathf.Clamp01(m_SplineTime + travelTimeDelta * Time.deltaTime);
            rcSplineBaked.DataPoint zDataPoint = spline.GetDataPointAtTime(m_SplineTime, rcSplineBaked.AddressMode.Clamp);
            splinePoint.transform.position = zDataPoint.Pos;
            splinePoint.transform.forward = zDataPoint.Tangent;
        }

        // After looking straight at FocusPos, pitch and roll are reset to their initial values, so
        // only the yaw follows the target.
        if (UseFocusPos)
        {
            gameCamera.transform.forward = (FocusPos - gameCamera.transform.position).normalized;
            var eulers = gameCamera.transform.eulerAngles;
            eulers.x = m_InitialEuler.x;
            eulers.z = m_InitialEuler.z;
            gameCamera.transform.eulerAngles = eulers;
        }
    }

    /// <summary>
    /// Called only from Awake, and only with false, so the rig's renderers start hidden.
    /// </summary>
    void Show(bool zShow)
    {
        for (int i = 0; i < m_Renderers.Length; ++i)
        {
            m_Renderers[i].enabled = zShow;
        }
    }
}
