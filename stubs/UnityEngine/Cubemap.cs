// Stand-in for the Unity engine's Cubemap (headless): a texture with no behaviour of its own.
using System;

namespace UnityEngine
{
	public class Cubemap : Texture
	{
	}
}
