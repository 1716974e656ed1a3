// Stand-in for the Unity engine's SystemInfo (headless): plain values describing the machine the build runs on.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// a stable id from the machine name (FNV-1a), the same on every run
				uint hash = 2166136261u;
				foreach (char c in Environment.MachineName)
				{
					hash = (hash ^ c) * 16777619u;
				}
				return "headless-" + hash.ToString("x8");
			}
		}

		public static string deviceModel
		{
			get { return "Headless"; }
		}

		public static string graphicsDeviceName
		{
			get { return "Headless (no graphics device)"; }
		}

		public static string graphicsDeviceVersion
		{
			get { return "None"; }
		}

		public static int maxTextureSize
		{
			get { return 4096; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}
	}
}
