/*
 * Rotates this object like a steering wheel so it points at the newest touch, and derives a
 * steering value from its z rotation. Initialise must run before UpdateManual, which reads the
 * stored touch area and camera. Each update reads the newest touch the same way the arc steering
 * does. While steering, it computes the signed angle from world up to the touch and clamps it. It
 * also stops the wheel wrapping across its bottom, then sets the rotation. GetSteer turns that
 * rotation into a value in -1..1.
 */
using UnityEngine;

public class rcCornerOvertakeSteeringWheel : rcMonoBehaviourManual {
	
	private const float c_wheelRotSpeed = 100.0f;
	private const float c_maxSensitivityAtDist = 200.0f;
	private const float c_minSensitivityAtDist = 3.0f;
	
	/// <summary>
	/// Limit in degrees either side of upright; this much rotation gives full steering lock.
	/// </summary>
	private const float c_maxWheelRotation = 125.0f;
	
	private rcInputManager.TouchArea m_touchArea = null;
	private rcInputManager.TouchArea.Touch m_currentTouch = null;
	
	private bool m_isSteering = false;
	private float m_currentSteer = 0.0f;
	private Camera m_uiCamera = null;
	
	public void Initialise(rcInputManager.TouchArea zTouchArea, Camera zUICamera) {
		m_touchArea = zTouchArea;
		m_uiCamera = zUICamera;
		Reset();
	}
	
	public void Reset () {
		
		m_isSteering = false;
		m_currentTouch = null;
		
		transform.rotation = Quaternion.identity;
		m_currentSteer = 0.0f;
	}
	
	public override void UpdateManual(float zRealDT, float zDT) {
		checkIsSteering();
		if(m_isSteering) {
			doSteering(zDT);
		}
	}
	
	private void checkIsSteering() {
		int touchIndex = m_touchArea.Count - 1;
		if(touchIndex >= 0) {
			rcInputManager.TouchArea.Touch touch = m_touchArea.GetTouch(touchIndex);
			if(touch != null) {
				if (touch.up) {
					m_isSteering = false;
				} else if (touch.down) {
					m_isSteering = true;
				}
				
				m_currentTouch = touch;
			}
		}
	}
	
	private void doSteering(float zDT) {
		if(m_currentTouch != null) {
			Vector3 wheelWorld = transform.position;
			Vector3 touchWorld = m_uiCamera.ScreenToWorldPoint(m_currentTouch.pixelPos);
			
			Vector3 up = (wheelWorld + Vector3.up - wheelWorld).normalized;
			Vector3 newRel = (touchWorld - wheelWorld).normalized;
			
			Debug.DrawLine(wheelWorld, wheelWorld + Vector3.up * 3.0f, Color.red);
			Debug.DrawLine(wheelWorld, touchWorld, Color.blue);
			
			// Vector3.Angle is unsigned, 0..180, so the side of the touch supplies the sign. For
			// example, a touch straight to the right gives 90, then -90.
			float targetAngle = Vector3.Angle(up, newRel);
			float dirSign = (touchWorld.x > wheelWorld.x)?-1:1;
			targetAngle *= dirSign;
			
			if(targetAngle > 180) {
				targetAngle = -(360-targetAngle);
			}
			
			// Clamp to ±125 degrees.
			targetAngle = Mathf.Clamp(targetAngle, -c_maxWheelRotation, c_maxWheelRotation);
			
			Vector3 euler = transform.rotation.eulerAngles;
			
			// eulerAngles.z lies in 0..360. If the wheel is already past 90 degrees on one side
			// and the target flips to the other side, the wheel holds its current angle instead of
			// jumping. DeltaAngle gives that angle signed, e.g. 200 becomes -160.
			if((euler.z > 90 && euler.z < 180 && targetAngle < 0)||
			   (euler.z < 270 && euler.z > 180 && targetAngle > 0)) {
				targetAngle = Mathf.DeltaAngle(0.0f, euler.z);
			}
			
			euler.z = targetAngle;
			
			// Maps ±125 wheel degrees onto ±tweak degrees. GetSteer divides the tweak back out, so
			// a z of -90 gives a steer of 0.72.
			float ratio = rcMicroGameTweaks.cornerOvertake_DegsToFullSteeringLock / c_maxWheelRotation;
			m_currentSteer = euler.z * ratio;
			
			transform.rotation = Quaternion.Euler(euler);
		}
	}
	
	public float GetSteer() {
		return -Mathf.Clamp(m_currentSteer / rcMicroGameTweaks.cornerOvertake_DegsToFullSteeringLock, -1.0f, 1.0f);
	}
}
