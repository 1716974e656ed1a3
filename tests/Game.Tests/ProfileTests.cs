using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ProfileTests
	{
		[Fact]
		public void BootLoadsDataAndCreatesThenReloadsTheProfile()
		{
			string folder = GameBoot.Start();
			Assert.True(File.Exists(Path.Combine(folder, "Profile1.sav")));
			Assert.NotEmpty(rtmGameData.Instance.cars.GetCarList());
			rcObjectMgr.playerSettings.teamName = "Testers";
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			Assert.Equal("Testers", rcObjectMgr.playerSettings.teamName);
		}
	}
}
