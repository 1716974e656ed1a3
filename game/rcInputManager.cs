using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input. Screens and microgames register the controls they need (a touch area, a
/// swipe stick, a drawn gesture, the tilt of the device, a ray into the scene, a key or pad
/// button) and read them each frame. The owner drives it by hand: UpdateManual reads the
/// engine's Input at the start of the frame and updates every control, LateUpdateManual ends
/// the frame (touches that were released are dropped, one-frame flags clear).
/// The pointer is the engine's mouse pointer, which on a touch screen follows the first touch.
/// </summary>
public class rcInputManager : rcMonoBehaviourManual
{
	#region Pointer

	/// <summary>
	/// The pointer as read this frame.
	/// </summary>
	internal class PointerState
	{
		public bool isDown;
		public bool wentDown;
		public bool wentUp;
		public Vector3 pixelPos;
	}

	#endregion

	#region Pad

	/// <summary>
	/// Buttons of a game pad, numbered as the engine numbers joystick buttons.
	/// </summary>
	public enum PadButtons
	{
		TrgL = 4,
		Back = 6,
		Start = 7,
	}

	// The engine's key codes of joystick buttons: any pad's button N is 330 + N, pad P's
	// (P from 1) is 330 + 20 * P + N.
	private const int c_KeyCodeJoystickButton0 = 330;
	private const int c_KeyCodesPerJoystick = 20;

	#endregion

	#region Controls

	/// <summary>
	/// A key and/or pad button; down is true on the frame one of them is pressed.
	/// </summary>
	public class Button
	{
		public bool down;

		private List<string> m_Keys = new List<string>();
		private List<KeyCode> m_PadKeys = new List<KeyCode>();

		public void EnableKey(char zKey)
		{
			m_Keys.Add(zKey.ToString());
		}

		/// <summary>
		/// zPad is the pad number from 0, or -1 for any pad.
		/// </summary>
		public void EnablePad(int zPad, PadButtons zButton)
		{
			int code = c_KeyCodeJoystickButton0 + (int)zButton;
			if (zPad >= 0)
			{
				code += c_KeyCodesPerJoystick * (zPad + 1);
			}
			m_PadKeys.Add((KeyCode)code);
		}

		internal void UpdateManual()
		{
			down = false;
			for (int i = 0; i < m_Keys.Count && !down; i++)
			{
				down = Input.GetKeyDown(m_Keys[i]);
			}
			for (int i = 0; i < m_PadKeys.Count && !down; i++)
			{
				down = Input.GetKeyDown(m_PadKeys[i]);
			}
		}

		internal void EndFrame()
		{
			down = false;
		}
	}

	/// <summary>
	/// The touches on the screen while the area is enabled. A touch stays in the list from the
	/// frame it goes down (down true) to the frame it is released (up true) and keeps the same
	/// object all the while, so a reader may hold on to it.
	/// </summary>
	public class TouchArea
	{
		public class Touch
		{
			public bool down;
			public bool up;
			public Vector3 pixelPos;
		}

		private bool m_Enabled;
		private List<Touch> m_Touches = new List<Touch>();

		public int Count
		{
			get { return m_Touches.Count; }
		}

		public Touch GetTouch(int zIndex)
		{
			if (zIndex < 0 || zIndex >= m_Touches.Count)
			{
				return null;
			}
			return m_Touches[zIndex];
		}

		/// <summary>
		/// Disabling forgets the touches held.
		/// </summary>
		public void Enable(bool zEnable)
		{
			m_Enabled = zEnable;
			if (!zEnable)
			{
				m_Touches.Clear();
			}
		}

		internal void UpdateManual(PointerState zPointer)
		{
			if (!m_Enabled)
			{
				return;
			}

			if (zPointer.wentDown)
			{
				Touch touch = new Touch();
				touch.down = true;
				touch.pixelPos = zPointer.pixelPos;
				m_Touches.Add(touch);
			}
			else if (m_Touches.Count > 0)
			{
				Touch touch = m_Touches[m_Touches.Count - 1];
				touch.pixelPos = zPointer.pixelPos;
				touch.up = zPointer.wentUp;
			}
		}

		internal void EndFrame()
		{
			m_Touches.RemoveAll(delegate(Touch zTouch) { return zTouch.up; });
			for (int i = 0; i < m_Touches.Count; i++)
			{
				m_Touches[i].down = false;
			}
		}
	}

	/// <summary>
	/// A swipe: while touch is enabled and the screen is touched, the axes are how far the touch
	/// has moved since it went down, as a fraction of the screen's width (x) and height (y);
	/// 0 when nothing touches the screen.
	/// </summary>
	public class Stick
	{
		public float axisX;
		public float axisY;

		private bool m_TouchEnabled;
		private bool m_Tracking;
		private Vector3 m_StartPos;

		public void EnableTouch()
		{
			m_TouchEnabled = true;
		}

		public void DisableTouch()
		{
			m_TouchEnabled = false;
			m_Tracking = false;
			axisX = 0f;
			axisY = 0f;
		}

		internal void UpdateManual(PointerState zPointer)
		{
			if (!m_TouchEnabled)
			{
				return;
			}

			if (zPointer.wentDown)
			{
				m_Tracking = true;
				m_StartPos = zPointer.pixelPos;
			}

			if (m_Tracking && (zPointer.isDown || zPointer.wentUp))
			{
				axisX = (zPointer.pixelPos.x - m_StartPos.x) / Mathf.Max(1, Screen.width);
				axisY = (zPointer.pixelPos.y - m_StartPos.y) / Mathf.Max(1, Screen.height);
			}
			else
			{
				axisX = 0f;
				axisY = 0f;
			}

			if (zPointer.wentUp)
			{
				m_Tracking = false;
			}
		}
	}

	/// <summary>
	/// A line drawn with one finger. With touch enabled, the first touch starts the gesture
	/// (GestureStarted), every frame adds the touch's position, and the release ends it
	/// (GestureEnded); then nothing more is taken until Reset.
	/// </summary>
	public class Gesture
	{
		public bool GestureStarted;
		public bool GestureEnded;

		/// <summary>
		/// The camera through which GetWorldPoints projects the line onto the ground.
		/// </summary>
		public Camera WorldCamera;

		private bool m_TouchEnabled;
		private List<Vector3> m_RawPixelPoints = new List<Vector3>();

		public void EnableTouch()
		{
			m_TouchEnabled = true;
		}

		public void DisableTouch()
		{
			m_TouchEnabled = false;
		}

		public void Reset()
		{
			GestureStarted = false;
			GestureEnded = false;
			m_RawPixelPoints.Clear();
		}

		public List<Vector3> GetRawPixelPoints()
		{
			return m_RawPixelPoints;
		}

		/// <summary>
		/// The drawn points where WorldCamera's rays through them meet the ground plane (y = 0);
		/// points whose ray misses the ground are left out.
		/// </summary>
		public List<Vector3> GetWorldPoints()
		{
			List<Vector3> worldPoints = new List<Vector3>();
			if (WorldCamera == null)
			{
				return worldPoints;
			}

			Plane ground = new Plane(Vector3.up, Vector3.zero);
			for (int i = 0; i < m_RawPixelPoints.Count; i++)
			{
				Ray ray = WorldCamera.ScreenPointToRay(m_RawPixelPoints[i]);
				float distance;
				if (ground.Raycast(ray, out distance))
				{
					worldPoints.Add(ray.GetPoint(distance));
				}
			}
			return worldPoints;
		}

		internal void UpdateManual(PointerState zPointer)
		{
			if (!m_TouchEnabled || GestureEnded)
			{
				return;
			}

			if (!GestureStarted)
			{
				if (!zPointer.wentDown)
				{
					return;
				}
				GestureStarted = true;
			}

			if (zPointer.isDown || zPointer.wentUp)
			{
				m_RawPixelPoints.Add(zPointer.pixelPos);
			}

			if (zPointer.wentUp)
			{
				GestureEnded = true;
			}
		}
	}

	/// <summary>
	/// The device's tilt. With the hardware enabled, rotation is the gyroscope's attitude; with
	/// the game pad allowed (the default), the pad's horizontal axis tilts it instead while the
	/// hardware is off, up to c_PadMaxRoll degrees of roll either way.
	/// </summary>
	public class Gyro
	{
		private const float c_PadMaxRoll = 90f;

		public Quaternion rotation = Quaternion.identity;

		private bool m_HardwareEnabled;
		private bool m_GamepadEnabled = true;

		public void EnableHardware(bool zEnable)
		{
			m_HardwareEnabled = zEnable;
		}

		public void DisableGamepad()
		{
			m_GamepadEnabled = false;
		}

		internal void UpdateManual()
		{
			if (m_HardwareEnabled)
			{
				rotation = Input.gyro.attitude;
			}
			else if (m_GamepadEnabled)
			{
				rotation = Quaternion.Euler(0f, 0f, -Input.GetAxis("Horizontal") * c_PadMaxRoll);
			}
		}
	}

	/// <summary>
	/// What the pointer points at in the 3D scene seen by the camera. hits is what the ray
	/// through the pointer struck, or null when nothing touches the screen or the ray struck
	/// nothing; isTouch is true while the screen is touched, justTouched on the frame it went
	/// down, released on the frame it was let go.
	/// </summary>
	public class RaycastHitInfo
	{
		public RaycastHit[] hits;
		public bool isTouch;
		public bool justTouched;
		public bool released;

		private Camera m_Camera;

		public RaycastHitInfo(Camera zCamera)
		{
			m_Camera = zCamera;
		}

		internal void UpdateManual(PointerState zPointer, bool zShowRay)
		{
			isTouch = zPointer.isDown;
			justTouched = zPointer.wentDown;
			released = zPointer.wentUp;
			hits = null;

			if (m_Camera == null || !(zPointer.isDown || zPointer.wentUp))
			{
				return;
			}

			Ray ray = m_Camera.ScreenPointToRay(zPointer.pixelPos);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				hits = new RaycastHit[] { hit };
			}

			if (zShowRay)
			{
				Debug.DrawLine(ray.origin, ray.origin + ray.direction * m_Camera.farClipPlane, Color.yellow);
			}
		}

		internal void EndFrame()
		{
			justTouched = false;
			released = false;
		}
	}

	#endregion

	#region Fields

	/// <summary>
	/// Debug drawing of the rays of the RaycastHitInfo controls.
	/// </summary>
	public bool ShowInputRay;

	/// <summary>
	/// Debug drawing of the touch areas (they cover the whole screen).
	/// </summary>
	public bool ShowInputRects;

	private PointerState m_Pointer = new PointerState();

	private List<Button> m_Buttons = new List<Button>();
	private List<TouchArea> m_TouchAreas = new List<TouchArea>();
	private List<Stick> m_Sticks = new List<Stick>();
	private List<Gesture> m_Gestures = new List<Gesture>();
	private List<Gyro> m_Gyros = new List<Gyro>();
	private List<RaycastHitInfo> m_Raycasts = new List<RaycastHitInfo>();

	#endregion

	#region Registration

	public Button RegButton()
	{
		Button button = new Button();
		m_Buttons.Add(button);
		return button;
	}

	/// <summary>
	/// A touch area starts disabled.
	/// </summary>
	public TouchArea RegTouchArea()
	{
		TouchArea area = new TouchArea();
		m_TouchAreas.Add(area);
		return area;
	}

	public Stick RegStick()
	{
		Stick stick = new Stick();
		m_Sticks.Add(stick);
		return stick;
	}

	public Gesture RegGesture()
	{
		Gesture gesture = new Gesture();
		m_Gestures.Add(gesture);
		return gesture;
	}

	public Gyro RegGyro()
	{
		Gyro gyro = new Gyro();
		m_Gyros.Add(gyro);
		return gyro;
	}

	public RaycastHitInfo RegRaycast(Camera zCamera)
	{
		RaycastHitInfo raycast = new RaycastHitInfo(zCamera);
		m_Raycasts.Add(raycast);
		return raycast;
	}

	#endregion

	#region Frame

	public override void AwakeManual()
	{
		base.AwakeManual();
		m_Pointer = new PointerState();
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);

		bool isDown = Input.GetMouseButton(0);
		m_Pointer.wentDown = isDown && !m_Pointer.isDown;
		m_Pointer.wentUp = !isDown && m_Pointer.isDown;
		m_Pointer.isDown = isDown;
		m_Pointer.pixelPos = Input.mousePosition;

		for (int i = 0; i < m_Buttons.Count; i++)
		{
			m_Buttons[i].UpdateManual();
		}
		for (int i = 0; i < m_TouchAreas.Count; i++)
		{
			m_TouchAreas[i].UpdateManual(m_Pointer);
		}
		for (int i = 0; i < m_Sticks.Count; i++)
		{
			m_Sticks[i].UpdateManual(m_Pointer);
		}
		for (int i = 0; i < m_Gestures.Count; i++)
		{
			m_Gestures[i].UpdateManual(m_Pointer);
		}
		for (int i = 0; i < m_Gyros.Count; i++)
		{
			m_Gyros[i].UpdateManual();
		}
		for (int i = 0; i < m_Raycasts.Count; i++)
		{
			m_Raycasts[i].UpdateManual(m_Pointer, ShowInputRay);
		}
	}

	public override void LateUpdateManual()
	{
		base.LateUpdateManual();

		for (int i = 0; i < m_Buttons.Count; i++)
		{
			m_Buttons[i].EndFrame();
		}
		for (int i = 0; i < m_TouchAreas.Count; i++)
		{
			m_TouchAreas[i].EndFrame();
		}
		for (int i = 0; i < m_Raycasts.Count; i++)
		{
			m_Raycasts[i].EndFrame();
		}
	}

	#endregion
}
