/*
 * Turns the newest touch in a touch area into a steering value by snapping a marker sprite to the
 * nearest point on an arc spline. Initialise must run first, because UpdateManual reads the touch
 * area and camera it stores. Each UpdateManual first updates the steering flag and current touch.
 * While steering, it maps the touch through the UI camera to a spline time and rescales that to
 * -1..1. GetSteer then turns the stored value into a clamped, negated output.
 */
using UnityEngine;

public class rcCornerOvertakeSteeringArc : rcMonoBehaviourManual {
	
	public rcSpline m_ArcSpline;
	public UISprite m_ArcPosition = null;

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
		m_currentSteer = 0.0f;
		
		// Input 0 maps to spline time 0.5, so a reset puts the marker at the arc's midpoint.
		rcSplineBaked.DataPoint baked = getDPOnSpline(0f);
		m_ArcPosition.transform.position = baked.Pos;
		m_ArcPosition.transform.rotation = baked.Rotation;
	}

	private rcSplineBaked.DataPoint getDPOnSpline(float zPos) {
		
		// zPos -1 to 1 to 0 to 1
		zPos = (zPos + 1.0f) / 2.0f;
		
		return m_ArcSpline.GetDataPointAtTime(zPos, rcSplineBaked.AddressMode.Clamp);
	}
	
	public override void UpdateManual(float zRealDT, float zDT) {
		checkIsSteering();
		if(m_isSteering) {
			doSteering(zDT);
		}
	}
	
	private void checkIsSteering() {
		// Only the newest touch is read; with no touches the flag and current touch stay as they
		// were.
		int touchIndex = m_touchArea.Count - 1;
		if(touchIndex >= 0) {
			rcInputManager.TouchArea.Touch touch = m_touchArea.GetTouch(touchIndex);
			if(touch != null) {
				// Up is tested before down, so a touch flagged both way stops steering; the touch
				// is kept either way.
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
			Vector3 vWorld = m_uiCamera.ScreenToWorldPoint(m_currentTouch.pixelPos);
			
			float time = m_ArcSpline.FindClosestTimeToPoint(vWorld, null);
			// Spline time 0..1 becomes -1..1, e.g. 0.75 gives 0.5, which getDPOnSpline maps back
			// to 0.75.
			float actualTime = time * 2 - 1;
			
			rcSplineBaked.DataPoint baked = getDPOnSpline(actualTime);
			
			m_ArcPosition.transform.position = baked.Pos;
			m_ArcPosition.transform.rotation = baked.Rotation;
			
			m_currentSteer = actualTime * rcMicroGameTweaks.cornerOvertake_DegsToFullSteeringLock;
		}
	}
	
	public float GetSteer() {
		// The tweak factor cancels out, so this is minus the arc position clamped to -1..1, e.g.
		// 0.5 gives -0.5.
		return -Mathf.Clamp(m_currentSteer / rcMicroGameTweaks.cornerOvertake_DegsToFullSteeringLock, -1.0f, 1.0f);
	}
}
