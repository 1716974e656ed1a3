// Stand-in for the Unity engine's Light (headless): keeps its type; lights nothing.
using System;

namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
	}
}
