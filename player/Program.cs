using System;
using System.IO;
using UnityEngine;

// The start: does the Unity player's part for the game and nothing more. It points the engine
// stand-in at the game's resources and at a data folder (the first argument, else "PlayerData"
// in the working folder), creates the init scene's one GameObject with rcRTMPurseManager,
// ProfileManager and rcRTMBootLoader, and runs frames until the boot loader is done. Then it opens
// the Fuse session, as the plug-in's own scene object does when the app starts.
public static class Program
{
	const int c_MaxFrames = 60 * 60;

	public static int Main(string[] zArgs)
	{
		Host.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		Host.PersistentDataPath = Path.GetFullPath(zArgs.Length > 0 ? zArgs[0] : "PlayerData");
		Directory.CreateDirectory(Host.PersistentDataPath);

		GameObject init = new GameObject("B0_InitScene");
		init.AddComponent<rcRTMPurseManager>();
		init.AddComponent<ProfileManager>();
		rcRTMBootLoader boot = init.AddComponent<rcRTMBootLoader>();

		for (int frame = 0; frame < c_MaxFrames && !boot.BootComplete; ++frame)
		{
			Host.RunFrames(1);
		}
		Console.WriteLine(boot.BootComplete ? "boot complete" : "boot did not complete");
		// The session's reply (session started, then remote config) reaches the game's Fuse
		// handlers, which are wired by now, and the loaded profile.
		if (boot.BootComplete)
		{
			FuseSDK.StartSession();
		}
		return boot.BootComplete ? 0 : 1;
	}
}
