// Stand-in for the Unity engine's RenderSettings (headless): keeps the values set on it.
using System;

namespace UnityEngine
{
	public class RenderSettings : Object
	{
		public static float flareFadeSpeed { get; set; } = 3f;
		public static float flareStrength { get; set; } = 1f;
		public static float haloStrength { get; set; } = 0.5f;
		public static Material skybox { get; set; }
	}
}
