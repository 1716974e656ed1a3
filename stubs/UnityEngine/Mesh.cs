// Stand-in for the Unity engine's Mesh (headless): keeps its vertex channels and triangles; bounds and normals are computed for real.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		public Mesh()
		{
		}

		/// <summary>A copy with its own channel arrays (what a renderer's own mesh instance is).</summary>
		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.m_Vertices = (Vector3[])m_Vertices.Clone();
			m.m_Normals = (Vector3[])m_Normals.Clone();
			m.m_Tangents = (Vector4[])m_Tangents.Clone();
			m.m_Uv = (Vector2[])m_Uv.Clone();
			m.m_Uv2 = (Vector2[])m_Uv2.Clone();
			m.m_Colors = (Color[])m_Colors.Clone();
			m.m_Triangles = (int[])m_Triangles.Clone();
			m.bounds = bounds;
			m.bindposes = (Matrix4x4[])bindposes.Clone();
			m.boneWeights = (BoneWeight[])boneWeights.Clone();
			return m;
		}

		static T[] CopyOf<T>(T[] value)
		{
			return value == null ? new T[0] : (T[])value.Clone();
		}

		/// <summary>The channels are copied in and out, as in the engine.</summary>
		public Vector3[] vertices { get { return CopyOf(m_Vertices); } set { m_Vertices = CopyOf(value); } }
		public Vector3[] normals { get { return CopyOf(m_Normals); } set { m_Normals = CopyOf(value); } }
		public Vector4[] tangents { get { return CopyOf(m_Tangents); } set { m_Tangents = CopyOf(value); } }
		public Vector2[] uv { get { return CopyOf(m_Uv); } set { m_Uv = CopyOf(value); } }
		public Vector2[] uv2 { get { return CopyOf(m_Uv2); } set { m_Uv2 = CopyOf(value); } }
		public Color[] colors { get { return CopyOf(m_Colors); } set { m_Colors = CopyOf(value); } }
		public int[] triangles { get { return CopyOf(m_Triangles); } set { m_Triangles = CopyOf(value); } }
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];

		/// <summary>The stand-in keeps every mesh on the CPU side.</summary>
		public bool isReadable = true;

		public Bounds bounds { get; set; }

		public int vertexCount { get { return m_Vertices.Length; } }

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_Uv = new Vector2[0];
			m_Uv2 = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
			bounds = b;
		}

		/// <summary>Each vertex normal is the normalised sum of its triangles' (area-weighted) normals.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
			{
				int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>Nothing to reorder for the stand-in.</summary>
		public void Optimize()
		{
		}

		internal int ByteSize
		{
			get
			{
				return m_Vertices.Length * 12 + m_Normals.Length * 12 + m_Tangents.Length * 16 + m_Uv.Length * 8 + m_Uv2.Length * 8
					+ m_Colors.Length * 16 + m_Triangles.Length * 4 + bindposes.Length * 64 + boneWeights.Length * 32;
			}
		}
	}
}
