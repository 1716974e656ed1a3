/*
 * Lets the mouse stand in for touch. Pressing T toggles mouse mode. While it is on, each
 * PatchInMouse call writes the clamped cursor position and a wheel-driven direction into the given
 * TouchTracker.
 */
using UnityEngine;

public class rcTouchMouseControl : MonoBehaviour
{
    bool mouseControl;		
    float mouseRotation;
	
    public bool InUse { get { return mouseControl; } }
    
    public Vector2 GetPos()
    {
		Vector2 pos = new Vector3(Mathf.Clamp(Input.mousePosition.x, 0, Screen.width),
		                                Mathf.Clamp(Input.mousePosition.y, 0, Screen.height));
		return pos;
    }
	
    public void PatchInMouse(TouchTracker zTouchTracker)
    {
        if(Input.GetKeyDown("t"))
            mouseControl = !mouseControl;

        if(mouseControl)
        {
            bool button2Down = Input.GetMouseButton(2);

            if(!button2Down)
            {
                // Use mouse as virtual touch
                mouseRotation = Mathf.Repeat(mouseRotation-Input.GetAxis("Mouse ScrollWheel")*10.0f*20.0f, 360.0f);
                // Each scroll-wheel unit turns the direction by 200 degrees, wrapped into 0 to
                // 360. An angle of 0 gives a forward vector of (0,1).
                float angle = mouseRotation*Mathf.Deg2Rad;

                Vector3 pos = new Vector3(Mathf.Clamp(Input.mousePosition.x, 0, Screen.width),
                                                Mathf.Clamp(Input.mousePosition.y, 0, Screen.height), 0.0f);
                zTouchTracker.InputScreenSpacePosition = new Vector3(pos.x, pos.y, 0.0f);
                zTouchTracker.InputScreenSpaceForward = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0.0f);
            }
            // Holding the middle button leaves position and direction unchanged and marks the
            // tracker uncalibrated.
            zTouchTracker.InputCalibrated = !button2Down;
        }

    }
}
