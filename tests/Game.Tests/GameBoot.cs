using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Starts the game as the player does, in a fresh data folder or in a given one.
	/// </summary>
	public static class GameBoot
	{
		public static string NewDataFolder()
		{
			return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// A process runs ProfileManager.Awake once, and Awake keeps the full paths in its static
		/// file names; each boot here starts again from the bare names, as a new process would.
		/// </summary>
		static void ForgetProfilePaths()
		{
			foreach (string name in new[] { "profileFilename", "backupFilename", "migrationBackUpFilename" })
			{
				FieldInfo field = typeof(ProfileManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
				field.SetValue(null, Path.GetFileName((string)field.GetValue(null)));
			}
		}

		public static string Start(string zDataFolder = null)
		{
			Host.Reset();
			ForgetProfilePaths();
			string folder = zDataFolder ?? NewDataFolder();
			Assert.Equal(0, Program.Main(new[] { folder }));
			return folder;
		}
	}
}
