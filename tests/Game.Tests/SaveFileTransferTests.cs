using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Settings: save files sent to support and a patched one fetched back, through the save-file
	/// server stand-in on a free loopback port, reached as the HTTP proxy as the README sets it.
	/// </summary>
	public class SaveFileTransferTests : IDisposable
	{
		private readonly IWebProxy m_Proxy = HttpClient.DefaultProxy;
		private readonly string m_ServerFolder = GameBoot.NewDataFolder();
		private WebApplication m_Server;

		public SaveFileTransferTests()
		{
			m_Server = SaveFileServer.Start(0, m_ServerFolder);
			HttpClient.DefaultProxy = new WebProxy(m_Server.Urls.First());
		}

		public void Dispose()
		{
			StopServer();
			HttpClient.DefaultProxy = m_Proxy;
		}

		/// <summary>The proxy setting still names the port, with nothing behind it.</summary>
		private void StopServer()
		{
			if (m_Server != null)
			{
				m_Server.StopAsync().Wait();
				m_Server = null;
			}
		}

		private static void RunUntil(Func<bool> zDone)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!zDone() && clock.Elapsed < TimeSpan.FromSeconds(20))
			{
				Host.RunFrames(1);
				Thread.Sleep(1);
			}
			Assert.True(zDone());
		}

		/// <summary>The settings screen's own button handler, on a screen outside the scene, run until its closing message.</summary>
		private static void Press(string zHandler)
		{
			StartHandler(zHandler);
			RunUntil(() => EtceteraAndroid.IsAlertShowing);
			EtceteraAndroid.CancelAlert();
		}

		private static void StartHandler(string zHandler)
		{
			rcScreen_Settings screen = new GameObject("Settings").AddComponent<rcScreen_Settings>();
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			typeof(rcScreen_Settings).GetMethod("cacheTranslatedStrings", flags).Invoke(screen, null);
			EtceteraAndroid.CancelAlert();
			typeof(rcScreen_Settings).GetMethod(zHandler, flags).Invoke(screen, null);
		}

		private static void SaveProfile(long zBestLapMS)
		{
			rcObjectMgr.playerSettings.bestFastestLapTimeMS = zBestLapMS;
			ProfileManager.Instance().Save();
			Host.RunFrames(2);
		}

		[Fact]
		public void SaveFileArrivesWholeAndAPatchedFileIsTheNextStartsProfile()
		{
			string folder = GameBoot.Start();
			SaveProfile(54321);
			byte[] patched = File.ReadAllBytes(ProfileManager.ProfileFilename);
			File.WriteAllBytes(Path.Combine(m_ServerFolder, "download", "Patched_Profile_" + SystemInfo.deviceUniqueIdentifier + ".pat"), patched);
			SaveProfile(0);

			Press("SendSaveFile");
			string[] arrived = Directory.GetFiles(Path.Combine(m_ServerFolder, "upload"), "Profile1_*.sav");
			Assert.Single(arrived);
			Assert.Equal(File.ReadAllBytes(ProfileManager.ProfileFilename), File.ReadAllBytes(arrived[0]));

			Press("DownloadSaveFile");
			Assert.Equal(54321, rcObjectMgr.playerSettings.bestFastestLapTimeMS);
			GameBoot.Start(folder);
			Assert.Equal(54321, rcObjectMgr.playerSettings.bestFastestLapTimeMS);
		}

		[Fact]
		public void WithoutAPatchedFileOrTheServerNothingComesDownAndTheUploadFails()
		{
			GameBoot.Start();
			byte[] profile = File.ReadAllBytes(ProfileManager.ProfileFilename);

			// the server answers 404: nothing was placed for this device
			Press("DownloadSaveFile");
			Assert.Equal(profile, File.ReadAllBytes(ProfileManager.ProfileFilename));

			StopServer();
			Press("DownloadSaveFile");
			Assert.Equal(profile, File.ReadAllBytes(ProfileManager.ProfileFilename));

			bool? sent = null;
			rcObjectMgr.httpUploader.StartUpload("http://www.savefiles.example/upload_file.php", ProfileManager.ProfileFilename, "Profile1.sav", "application/octet-stream", "http://www.savefiles.example/upload/", (bool zSent) => sent = zSent);
			RunUntil(() => sent.HasValue);
			Assert.False(sent.Value);

			// the settings screen's upload stops at the failure and reports no success
			StartHandler("SendSaveFile");
			RunUntil(() => !rcEtceteraManager.IsShowingActivity);
			Assert.False(EtceteraAndroid.IsAlertShowing);
		}
	}
}
