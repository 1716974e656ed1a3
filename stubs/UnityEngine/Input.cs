// Stand-in for the Unity engine's Input (headless): no keys, buttons or axes unless Host feeds them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static readonly HashSet<int> s_MouseButtons = new HashSet<int>();
		private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		private static Vector3 s_MousePosition;
		private static Gyroscope s_Gyro;

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static Gyroscope gyro
		{
			get
			{
				if (s_Gyro == null)
				{
					s_Gyro = new Gyroscope();
				}
				return s_Gyro;
			}
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		public static bool GetKeyDown(string name)
		{
			return s_Down.Contains(KeyFromName(name));
		}

		public static bool GetMouseButton(int button)
		{
			return s_MouseButtons.Contains(button);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		// The engine's key names: "a", "1", "space", "escape", "up", "f1"...
		internal static KeyCode KeyFromName(string zName)
		{
			string n = (zName ?? "").Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
			{
				return KeyCode.A + (n[0] - 'a');
			}
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
			{
				return KeyCode.Alpha0 + (n[0] - '0');
			}
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
			}
			KeyCode key;
			if (Enum.TryParse(n, true, out key))
			{
				return key;
			}
			throw new ArgumentException("Input Key named: " + zName + " is unknown");
		}

		internal static void PressKey(KeyCode zKey)
		{
			s_PendingDown.Add(zKey);
		}

		internal static void SetMouse(Vector3 zPosition)
		{
			s_MousePosition = zPosition;
		}

		internal static void SetMouseButton(int zButton, bool zDown)
		{
			if (zDown)
			{
				s_MouseButtons.Add(zButton);
			}
			else
			{
				s_MouseButtons.Remove(zButton);
			}
		}

		internal static void SetAxis(string zName, float zValue)
		{
			s_Axes[zName] = zValue;
		}

		// A pressed key is "down" for exactly one frame.
		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Down.UnionWith(s_PendingDown);
			s_PendingDown.Clear();
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
		}

		internal static void Reset()
		{
			s_PendingDown.Clear();
			s_Down.Clear();
			s_MouseButtons.Clear();
			s_Axes.Clear();
			s_MousePosition = Vector3.zero;
			s_Gyro = null;
		}
	}
}
