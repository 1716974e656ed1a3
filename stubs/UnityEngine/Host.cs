// The engine stand-in's own host API (not the engine's): paths, screen size, frame time, running frames, Reset for tests.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static string PersistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		// Simulated seconds a frame (unscaled).
		public static float FrameTime { get; set; } = 1f / 60f;

		public static int ScreenWidth { get; set; } = 1280;

		public static int ScreenHeight { get; set; } = 720;

		// Set once Application.Quit has been called.
		public static bool QuitRequested { get; internal set; }

		// Runs n frames: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys.
		public static void RunFrames(int n)
		{
			if (EngineLoop.InFrame)
			{
				throw new InvalidOperationException("Host.RunFrames cannot be called from inside a frame.");
			}
			for (int i = 0; i < n; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		// Destroys every object without messages; resets time, coroutines, input and the resource cache.
		public static void Reset()
		{
			EngineLoop.Reset();
			QuitRequested = false;
		}
	}
}
