// Stand-in for the Unity engine's Gizmos (headless): editor drawing; keeps the colour, draws nothing.
using System;

namespace UnityEngine
{
	public class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
