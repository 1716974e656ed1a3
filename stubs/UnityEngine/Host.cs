// The engine stand-in's own host API (not the engine's): paths, platform, frame time, running frames, feeding input, Reset for tests.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static string PersistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;

		// Simulated seconds a frame (unscaled).
		public static float FrameTime { get; set; } = 1f / 60f;

		public static int ScreenWidth { get; set; } = 1280;

		public static int ScreenHeight { get; set; } = 720;

		// Set once Application.Quit has been called.
		public static bool QuitRequested { get; internal set; }

		public static int FrameCount
		{
			get { return Time.s_FrameCount; }
		}

		// Runs n frames: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, destroys.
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

		// A key is down (Input.GetKeyDown) during the next frame.
		public static void PressKey(KeyCode key)
		{
			Input.PressKey(key);
		}

		public static void SetMousePosition(Vector3 position)
		{
			Input.SetMouse(position);
		}

		public static void SetMouseButton(int button, bool down)
		{
			Input.SetMouseButton(button, down);
		}

		public static void SetAxis(string axisName, float value)
		{
			Input.SetAxis(axisName, value);
		}

		// OnApplicationPause(bool) / OnApplicationFocus(bool) to every active script, as the player does.
		public static void SendApplicationPause(bool paused)
		{
			EngineLoop.SendToAll("OnApplicationPause", paused);
		}

		public static void SendApplicationFocus(bool focused)
		{
			EngineLoop.SendToAll("OnApplicationFocus", focused);
		}

		// Destroys every object without messages; resets time, coroutines, invokes, input and the resource cache.
		public static void Reset()
		{
			EngineLoop.Reset();
			QuitRequested = false;
		}
	}
}
