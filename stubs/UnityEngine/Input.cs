// Stand-in for the Unity engine's Input (headless): no keys, buttons, axes or pointer are ever fed.
namespace UnityEngine
{
	public static class Input
	{
		private static Gyroscope s_Gyro;

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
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
			return false;
		}

		public static bool GetKeyDown(string name)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		internal static void Reset()
		{
			s_Gyro = null;
		}
	}
}
