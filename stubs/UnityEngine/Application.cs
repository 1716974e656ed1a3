// Stand-in for the Unity engine's Application (headless): the persistent data path from Host, no network, scene loads only logged.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Host.PersistentDataPath);
				return Host.PersistentDataPath;
			}
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.NotReachable; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// Scenes are not part of this build: a load names the scene in a warning, creates nothing and is done at once.
		public static void LoadLevel(string name)
		{
			NoScene("LoadLevel", name);
		}

		public static void LoadLevelAdditive(string name)
		{
			NoScene("LoadLevelAdditive", name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			NoScene("LoadLevelAdditiveAsync", levelName);
			return new AsyncOperation();
		}

		private static void NoScene(string zCall, string zScene)
		{
			Debug.LogWarning("Application." + zCall + ": scene '" + zScene + "' is not part of this build; nothing was loaded.");
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			if (Host.QuitRequested)
			{
				return;
			}
			Host.QuitRequested = true;
			EngineLoop.SendToAll("OnApplicationQuit", null);
		}

		internal static void Reset()
		{
			targetFrameRate = -1;
		}
	}
}
