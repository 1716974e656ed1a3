/*
 * Swaps rendering between the main camera and a camera on this object through an on-screen toggle.
 * Awake disables this camera and falls back to Camera.main, and Start applies the initial
 * isActive. OnGUI enables one camera and disables the other whenever the toggle changes.
 */
using UnityEngine;

public class rcDebugCamera : MonoBehaviour {
	public bool isActive;
	public int yMinLimit = -80;
	public int yMaxLimit = 80;
	public float mouseSensitivity;
	public float panSpeed = 0.3f;
	
	public float zoomDampening = 5.0f;

	public Camera mainCamera;
	public Texture2D targetTexture;
	
	private float xDeg = 0.0f;
	private float yDeg = 0.0f;

	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;
	private Camera debugCamera;

	private Vector2 leftJoystickAxis;
	private Vector2 rightJoystickAxis;

	void Awake()
	{
		rotation = transform.rotation;
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;

		xDeg = Vector3.Angle(Vector3.right, transform.right);
		yDeg = Vector3.Angle(Vector3.up, transform.up);

		debugCamera = GetComponent<Camera>();
		debugCamera.enabled = false;

		if (mainCamera == null) {
			mainCamera = Camera.main;
		}
	}

	void Start()
	{
		if (isActive) {
			mainCamera.enabled = false;		
			debugCamera.enabled = true;
		}
	}

	void LateUpdate()
	{
		if (isActive) {
		}
	}

	/// <summary>
	/// Wraps the angle into range once and then clamps it, so 370 becomes 10 before it is clamped
	/// to min and max.
	/// </summary>
	private static float ClampAngle (float angle,float min,float max) {
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}

	void OnGUI () 
	{
		int guiButtonW = 140;
		int guiButtonH = 24;
		int guiMarginX = 5;
		int guiCamW = guiButtonW;

		// Places the toggle in the top-right corner, 5 pixels from the right edge.
		int guiNewCamX = Screen.width - guiCamW - guiMarginX;
		int guiNewCamY = 5;
		int guiNewCamH = guiButtonH;

		int guiSeperation = guiButtonH + 4;

		bool priorState = isActive;
		isActive = GUI.Toggle(new Rect(guiNewCamX, guiNewCamY, guiCamW, guiNewCamH), isActive, "Debug Camera");
		guiNewCamY += guiSeperation;

		// The cameras switch only when the toggle changes, so they are not re-enabled on every GUI
		// event.
		if (priorState && !isActive) {
			mainCamera.enabled = true;		
			debugCamera.enabled = false;
		}
		else if (!priorState && isActive) {
			mainCamera.enabled = false;		
			debugCamera.enabled = true;
		}
	}
}
