/*
 * Drives the object along world z at a speed set by the right stick.
 */
using UnityEngine;

public class tcTestVehInput : MonoBehaviour 
{
    private Vector3 m_velocity = Vector3.zero;
    private float c_maxSpeed = 100.0f;
    private Vector3 c_velocityDelta = new Vector3(0.0f, 0.0f, 0.15f);

    void Update()
    {
        float stickY = Input.GetAxis("Pad_RS_AxisY");

        // Stick -1 over 0.02 s adds 0.003 to z speed, clamped to 0..100; the whole velocity is
        // added to the position each frame.
        m_velocity += c_velocityDelta * Time.deltaTime * -stickY;
        m_velocity.z = Mathf.Clamp(m_velocity.z, 0.0f, c_maxSpeed);
        
        transform.position += m_velocity;
    }
}
