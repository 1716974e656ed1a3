/*
 * Forwards Awake, Update and FixedUpdate to a chase camera's manual entry points, passing frame
 * time for both Update arguments.
 */
using UnityEngine;

public class tcTestChaseCamSetup : MonoBehaviour 
{
    public rcChaseCamera m_ChaseCamera;

    public tcTestChaseCamSetup()
    {
    }

    void Awake()
    {
        m_ChaseCamera.AwakeManual();
    }

    void Update()
    {
        m_ChaseCamera.UpdateManual(Time.deltaTime, Time.deltaTime);
    }

    void FixedUpdate()
    {
        m_ChaseCamera.FixedUpdateManual();
    }
}
