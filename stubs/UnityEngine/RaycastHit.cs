// Stand-in for the Unity engine's RaycastHit (headless): what a ray hit; the stand-in's physics hits nothing, so these stay as set.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public Collider collider { get { return m_Collider; } }
	}
}
