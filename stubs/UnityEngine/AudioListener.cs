// Stand-in for the Unity engine's AudioListener (headless): a component with no behaviour of its own; nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
	}
}
