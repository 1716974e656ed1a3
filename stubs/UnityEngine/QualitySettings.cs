// Stand-in for the Unity engine's QualitySettings (headless): keeps the values set on it.
using System;

namespace UnityEngine
{
	public class QualitySettings : Object
	{
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int masterTextureLimit { get; set; }
		public static int vSyncCount { get; set; } = 1;
	}
}
