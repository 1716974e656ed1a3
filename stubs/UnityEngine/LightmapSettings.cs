// Stand-in for the Unity engine's LightmapSettings (headless): keeps the scene's lightmaps.
using System;

namespace UnityEngine
{
	public class LightmapSettings : Object
	{
		static LightmapData[] s_Lightmaps = new LightmapData[0];

		/// <summary>Copied in and out, as in the engine.</summary>
		public static LightmapData[] lightmaps
		{
			get { return (LightmapData[])s_Lightmaps.Clone(); }
			set { s_Lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
		}
	}
}
