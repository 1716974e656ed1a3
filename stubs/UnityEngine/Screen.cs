// Stand-in for the Unity engine's Screen (headless): a fixed landscape screen size; what is set on it is kept.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return Host.ScreenWidth; }
		}

		public static int height
		{
			get { return Host.ScreenHeight; }
		}

		// 0: the headless screen reports no density.
		public static float dpi
		{
			get { return 0f; }
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static int sleepTimeout { get; set; } = -2;
	}
}
