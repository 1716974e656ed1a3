// Stand-in for the Unity engine's Renderer (headless): keeps its materials and enabled flag; draws nothing.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool[] m_Owned = new bool[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) sharedMaterials = new Material[] { value };
				else
				{
					m_Materials[0] = value;
					m_Owned[0] = false;
				}
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Owned = new bool[m_Materials.Length];
			}
		}

		/// <summary>Reading gives this renderer its own copy of the first shared material, as in the engine.</summary>
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) return null;
				Own(0);
				return m_Materials[0];
			}
			set
			{
				sharedMaterial = value;
				if (m_Owned.Length > 0) m_Owned[0] = true;
			}
		}

		/// <summary>Reading gives this renderer its own copies of all its shared materials.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) Own(i);
				return (Material[])m_Materials.Clone();
			}
			set
			{
				sharedMaterials = value;
				for (int i = 0; i < m_Owned.Length; i++) m_Owned[i] = true;
			}
		}

		void Own(int i)
		{
			if (m_Owned[i] || m_Materials[i] == null) return;
			Material copy = new Material(m_Materials[i]);
			copy.name = m_Materials[i].name + " (Instance)";
			m_Materials[i] = copy;
			m_Owned[i] = true;
		}

		/// <summary>The world-space box around the mesh of this object's MeshFilter (a point at the position if there is none).</summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 pos = t != null ? t.position : Vector3.zero;
				MeshFilter mf = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
				if (t == null || mf == null || mf.sharedMesh == null) return new Bounds(pos, Vector3.zero);
				Bounds local = mf.sharedMesh.bounds;
				Vector3 lo = local.min;
				Vector3 hi = local.max;
				Bounds world = new Bounds(t.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z);
					world.Encapsulate(t.TransformPoint(corner));
				}
				return world;
			}
		}
	}
}
