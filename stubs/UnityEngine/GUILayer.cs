// Stand-in for the Unity engine's GUILayer (headless): a camera component with no behaviour of its own.
using System;

namespace UnityEngine
{
	public class GUILayer : Behaviour
	{
	}
}
