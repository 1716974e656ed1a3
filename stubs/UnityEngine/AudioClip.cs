// Stand-in for the Unity engine's AudioClip (headless): a named clip with no samples.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip()
		{
		}
	}
}
