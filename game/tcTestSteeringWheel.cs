/*
 * Creates its own input manager and shares one touch area between a steering wheel and a steering
 * arc, ticking all three by hand each frame.
 */
using UnityEngine;

public class tcTestSteeringWheel : MonoBehaviour 
{
    public rcCornerOvertakeSteeringWheel m_SteeringWheel;
    public rcCornerOvertakeSteeringArc m_SteeringArc;
    public Camera UICamera;

    public rcInputManager InputManager { get; private set; }

    private rcInputManager.TouchArea m_TouchArea;

    public tcTestSteeringWheel()
    {

    }

    void Start()
    {
        InputManager = gameObject.AddComponent<rcInputManager>();
        InputManager.AwakeManual();

        m_TouchArea = InputManager.RegTouchArea();

        m_SteeringWheel.Initialise(m_TouchArea, this.UICamera);
        m_SteeringArc.Initialise(m_TouchArea, this.UICamera);
    }

    void Update()
    {
        // The input manager updates first so the wheel and arc read this frame's touches; its late
        // update runs after both.
        InputManager.UpdateManual(Time.deltaTime, Time.deltaTime);
        m_SteeringWheel.UpdateManual(Time.deltaTime, Time.deltaTime);
        m_SteeringArc.UpdateManual(Time.deltaTime, Time.deltaTime);
    }

    void LateUpdate()
    {
        InputManager.LateUpdateManual();
    }
}
