// Stand-in for the Unity engine's Rigidbody (headless): keeps its settings; with no physics step, forces change nothing.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		/// <summary>No physics step runs in the stand-in, so the force is not applied.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
		}
	}
}
