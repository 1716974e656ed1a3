// Stand-in for the Unity engine's MeshFilter (headless): holds a shared mesh; reading mesh gives this filter its own copy, as in the engine.
using System;

namespace UnityEngine
{
	public class MeshFilter : Component
	{
		Mesh m_SharedMesh;
		bool m_OwnsMesh;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set
			{
				m_SharedMesh = value;
				m_OwnsMesh = false;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (m_SharedMesh != null && !m_OwnsMesh)
				{
					m_SharedMesh = m_SharedMesh.Copy();
					m_OwnsMesh = true;
				}
				return m_SharedMesh;
			}
			set
			{
				m_SharedMesh = value;
				m_OwnsMesh = true;
			}
		}
	}
}
