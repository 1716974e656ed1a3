/*
 * Checks the profile file through full boots: creation and reload, a save that fails and the one
 * after it, the backup beside the profile, migration from older layout versions, and safe mode on
 * an unreadable file. Older profiles are made by serializing the current ProfileData fields with
 * only the version number swapped, written straight over the profile file before the next boot.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ProfileTests
	{
		/// <summary>
		/// Writes the current profile to the profile file as ProfileData does, but stamped with an
		/// older layout version, as an older build of the game left it.
		/// </summary>
		[Serializable]
		class OlderProfile : ISerializable
		{
			int m_Version;

			public OlderProfile(int zVersion)
			{
				m_Version = zVersion;
			}

			/// <summary>
			/// Fills a second SerializationInfo from a real ProfileData, then copies every entry
			/// across with only SaveProfileVersionNumber replaced. SetType makes the formatter
			/// record the stream as ProfileData, so the game reads it back as its own type.
			/// </summary>
			public void GetObjectData(SerializationInfo zInfo, StreamingContext zContext)
			{
				SerializationInfo current = new SerializationInfo(typeof(ProfileData), new FormatterConverter());
				new ProfileData(1, ProfileManager.Instance()).GetObjectData(current, zContext);
				zInfo.SetType(typeof(ProfileData));
				foreach (SerializationEntry entry in current)
				{
					zInfo.AddValue(entry.Name, entry.Name == "SaveProfileVersionNumber" ? m_Version : entry.Value, entry.ObjectType);
				}
			}
		}

		/// <summary>
		/// Overwrites the profile file and returns its exact bytes, so a test can compare them with
		/// the migration backup.
		/// </summary>
		static byte[] WriteOlderProfile(int zVersion)
		{
#pragma warning disable SYSLIB0011
			using (Stream stream = File.Open(ProfileManager.ProfileFilename, FileMode.Create))
			{
				new BinaryFormatter().Serialize(stream, new OlderProfile(zVersion));
			}
#pragma warning restore SYSLIB0011
			return File.ReadAllBytes(ProfileManager.ProfileFilename);
		}

		static string MigrationBackup(string zFolder, int zVersion)
		{
			// The name under which a profile of the given version is kept during migration.
			return Path.Combine(zFolder, "Migration_Profile" + zVersion + ".bak");
		}

		[Fact]
		public void BootLoadsDataAndCreatesThenReloadsTheProfile()
		{
			string folder = GameBoot.Start();
			// A fresh boot writes Profile1.sav into the given folder.
			Assert.True(File.Exists(Path.Combine(folder, "Profile1.sav")));
			Assert.NotEmpty(rtmGameData.Instance.cars.GetCarList());
			rcObjectMgr.playerSettings.teamName = "Testers";
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			Assert.Equal("Testers", rcObjectMgr.playerSettings.teamName);
		}

		[Fact]
		public void AFailedSaveLeavesTheNextSaveWorking()
		{
			string folder = GameBoot.Start();
			string profile = ProfileManager.ProfileFilename;
			File.Delete(profile);
			// A directory at the profile path makes this save fail. The finally block removes it
			// even if the save throws, so the next save can write the file.
			Directory.CreateDirectory(profile);
			try
			{
				ProfileManager.Instance().Save();
				Host.RunFrames(2);
			}
			finally
			{
				Directory.Delete(profile);
			}
			rcObjectMgr.playerSettings.teamName = "Testers";
			ProfileManager.Instance().Save();
			Host.RunFrames(2);

			GameBoot.Start(folder);
			Assert.Equal("Testers", rcObjectMgr.playerSettings.teamName);
		}

		[Fact]
		public void ReloadedProfileIsCurrentBackedUpAndNotUpgraded()
		{
			string folder = GameBoot.Start();

			GameBoot.Start(folder);
			Assert.False(rcObjectMgr.playerSettings.NeedToMigrateProfile());
			Assert.False(rcObjectMgr.playerSettings.HasUpgraded());
			// After a reload, Profile1.bak holds the same bytes as the profile.
			string backup = Path.Combine(Path.GetDirectoryName(ProfileManager.ProfileFilename), "Profile1.bak");
			Assert.Equal(File.ReadAllBytes(ProfileManager.ProfileFilename), File.ReadAllBytes(backup));
		}

		[Fact]
		public void OlderProfileIsMigratedOnceToTheCurrentVersion()
		{
			string folder = GameBoot.Start();
			ProfileManager.Instance().purseManager.SetPremiumCurrency(7);
			rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.SponsorTrialReward);
			rcObjectMgr.playerSettings.seenPitstopTutorial = false;
			int zalneRen = (int)rtmCar.CarTypes.ZALNEREN - 1;
			// These values are set so the version 2 migration can be seen: premium 7 reads 70
			// afterwards, the tutorial moves to TeamName, the pitstop flag is set, and the
			// ZALNEREN stage 2 time becomes 30 × 60 = 1800.
			rcObjectMgr.playerSettings.Stage2DeliveryTimes[zalneRen] = 999;
			WriteOlderProfile(2);

			GameBoot.Start(folder);
			Assert.Equal(70, ProfileManager.Instance().purseManager.PlayerPremiumCurrency);
			Assert.Equal(rcTutorialController.TutorialState.TeamName, rcTutorialController.Instance().CurrentTutorialState);
			Assert.True(rcObjectMgr.playerSettings.seenPitstopTutorial);
			Assert.Equal(30 * 60, rcObjectMgr.playerSettings.Stage2DeliveryTimes[zalneRen]);

			// A second boot finds the profile current and premium still at 70, so the migration
			// does not run again.
			GameBoot.Start(folder);
			Assert.False(rcObjectMgr.playerSettings.NeedToMigrateProfile());
			Assert.Equal(70, ProfileManager.Instance().purseManager.PlayerPremiumCurrency);
		}

		[Fact]
		public void MigrationKeepsTheProfileOfEachVersion()
		{
			string folder = GameBoot.Start();
			string data = Path.GetDirectoryName(ProfileManager.ProfileFilename);
			// Old backups are deleted first so the asserts only see files made by this boot.
			File.Delete(MigrationBackup(data, 4));
			File.Delete(MigrationBackup(data, 5));
			byte[] version4 = WriteOlderProfile(4);

			GameBoot.Start(folder);
			Assert.Equal(version4, File.ReadAllBytes(MigrationBackup(data, 4)));
			Assert.True(File.Exists(MigrationBackup(data, 5)));
		}

		[Fact]
		public void CorruptProfileEntersSafeModeAndIsLeftForRecovery()
		{
			string folder = GameBoot.Start();
			string data = Path.GetDirectoryName(ProfileManager.ProfileFilename);
			File.WriteAllText(ProfileManager.ProfileFilename, "not a profile");
			// An unreadable profile with no backup to fall back on is what sends the next boot
			// into safe mode.
			File.Delete(Path.Combine(data, "Profile1.bak"));
			try
			{
				GameBoot.Start(folder);
				Assert.True(PlayerSettings.IsInSafeMode);
				Assert.True(rcTutorialController.Instance().IsTutorialComplete());

				ProfileManager.Instance().Save();
				Host.RunFrames(2);
				// In safe mode the save writes nothing: the corrupt text stays, and neither a
				// backup nor SafeMode.sav appears.
				Assert.Equal("not a profile", File.ReadAllText(ProfileManager.ProfileFilename));
				Assert.False(File.Exists(Path.Combine(data, "Profile1.bak")));
				Assert.False(File.Exists(Path.Combine(folder, "SafeMode.sav")));
			}
			finally
			{
				// Safe mode is static, so it is left here even when an assert fails, and the
				// corrupt file is removed.
				PlayerSettings.ExitSafeMode();
				File.Delete(ProfileManager.ProfileFilename);
			}
		}
	}
}
