// Stand-in for the Unity engine's MeshRenderer (headless): a renderer with no behaviour of its own.
using System;

namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
