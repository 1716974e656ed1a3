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
		/// Each boot starts as a new process would: ProfileManager.Awake keeps the full paths in its
		/// static file names, so they go back to the bare names, the tutorial singleton goes, and the
		/// static events of the CashPlay and Fuse plug-ins drop the last boot's managers.
		/// </summary>
		static void ForgetProcessState()
		{
			typeof(rcTutorialController).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			foreach (Type plugin in new[] { typeof(Cashplay.Client), typeof(FuseSDK) })
			{
				foreach (FieldInfo field in plugin.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
				{
					if (typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						field.SetValue(null, null);
					}
				}
			}
			foreach (string name in new[] { "profileFilename", "backupFilename", "migrationBackUpFilename" })
			{
				FieldInfo field = typeof(ProfileManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
				field.SetValue(null, Path.GetFileName((string)field.GetValue(null)));
			}
		}

		public static string Start(string zDataFolder = null)
		{
			Host.Reset();
			ForgetProcessState();
			string folder = zDataFolder ?? NewDataFolder();
			Assert.Equal(0, Program.Main(new[] { folder }));
			return folder;
		}
	}
}
