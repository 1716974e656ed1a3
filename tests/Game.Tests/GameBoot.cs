using System;
using System.IO;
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

		public static string Start(string zDataFolder = null)
		{
			Host.Reset();
			string folder = zDataFolder ?? NewDataFolder();
			Assert.Equal(0, Program.Main(new[] { folder }));
			return folder;
		}
	}
}
