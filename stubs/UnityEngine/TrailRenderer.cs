// Stand-in for the Unity engine's TrailRenderer (headless): a renderer with no behaviour of its own.
using System;

namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
