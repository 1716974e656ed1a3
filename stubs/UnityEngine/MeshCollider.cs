// Stand-in for the Unity engine's MeshCollider (headless): a collider with no behaviour of its own.
using System;

namespace UnityEngine
{
	public class MeshCollider : Collider
	{
	}
}
