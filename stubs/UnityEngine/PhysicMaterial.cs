// Stand-in for the Unity engine's PhysicMaterial (headless): keeps its friction and bounce settings.
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial()
		{
		}

		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float dynamicFriction2 { get; set; }
		public float staticFriction2 { get; set; }
		public Vector3 frictionDirection2 { get; set; }
		public float bounciness { get; set; }
		public PhysicMaterialCombine frictionCombine { get; set; }
		public PhysicMaterialCombine bounceCombine { get; set; }
	}
}
