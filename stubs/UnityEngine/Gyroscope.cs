// Stand-in for the Unity engine's Gyroscope (headless): there is no device, so the attitude stays at rest.
using System;

namespace UnityEngine
{
	public class Gyroscope
	{
		public Quaternion attitude { get { return Quaternion.identity; } }
	}
}
