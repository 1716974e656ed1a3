/*
 * Moves m_currentValue toward m_valTo each frame with a critically damped spring, stepped by
 * explicit Euler integration. SetTarget makes the current value the new start, so ValueNormalised
 * reports progress from start to target. m_speed scales the time step.
 */
using UnityEngine;

public class rcCriticallyDampedSpring : MonoBehaviour
{
	//======================================================================
	//
	//======================================================================
	public float m_valFrom = 0.0f;
	public float m_valTo = 0.0f;
	public float m_springVel = 0.0f;
	public float m_currentValue = 0.0f;

	public float m_smoothTime = 0.3f; 
	public float m_quadraticCoef = 0.48f; 
	public float m_cubicCoef = 0.235f;

	public bool m_canJump = true;

	public float m_speed = 1.0f;

	//======================================================================
	//
	//======================================================================
	public float ValueNormalised
	{
		get
		{
			// Returns 0 when start equals target instead of dividing by zero. For example, from 2
			// to 6 with a current value of 3 gives 0.25, and an overshoot gives more than 1.
			float range = m_valTo - m_valFrom;
			float normalisedVal = 0.0f;
			if(range != 0)
			{
				normalisedVal = (m_currentValue-m_valFrom)/range;
			}
			return normalisedVal;
		}
	}
	//======================================================================
	//
	//======================================================================
	void Start () 
	{
	}
	//======================================================================
	//
	//======================================================================
	public void SetTarget(float target)
	{
		m_valFrom = m_currentValue;
		m_valTo = target;
	}
	//======================================================================
	//
	//======================================================================
	public void Update()
	{
		// Frame time is scaled by m_speed and a fixed factor of about 5.63. At 60 fps with speed
		// 1, dt is about 0.094.
		float dt = Time.deltaTime * m_speed * 3.75f / 0.666f;

		// When m_canJump is set, a step of 1 or more snaps to the target and stops the motion
		// instead of integrating.
		if(dt >= 1.0f && m_canJump)
		{
			m_currentValue = m_valTo;
			m_springVel = 0.0f;
		}
		else
		{
			float desiredDelta = m_valTo-m_currentValue;
			// Unit stiffness with damping of twice the velocity gives the critical case. Position
			// advances with the old velocity before the velocity is updated.
			float accel = desiredDelta - 2.0f * m_springVel;
			m_currentValue += m_springVel * dt;
			m_springVel += accel * dt;
		}
	}
}
