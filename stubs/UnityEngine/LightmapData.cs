// Stand-in for the Unity engine's LightmapData (headless): keeps one lightmap's textures.
using System;

namespace UnityEngine
{
	public class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
	}
}
