// Stand-in for the Unity engine's CapsuleCollider (headless): keeps its radius.
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}
}
