/*
 * Draws a baked spline as a flat ribbon mesh, rebuilt every LateUpdate from the spline given to
 * Set until Clear removes it and hides the renderer. Awake adds the mesh filter and renderer, so
 * SetMaterial and Clear rely on it having run.
 */
using UnityEngine;

public class rcSplineDrawer : MonoBehaviour 
{
	Mesh m_Mesh;
	MeshRenderer m_MeshRenderer;

	rcSplineBaked m_Spline;
	float m_SegmentLength;
	float m_Width;
	Vector3? m_Dir;
	float m_HeightOffset;

	void Awake()
	{
		m_Mesh = new Mesh ();
		var meshFilter = gameObject.AddComponent <MeshFilter>();
		meshFilter.mesh = m_Mesh;
		m_MeshRenderer = gameObject.AddComponent <MeshRenderer>();
	}

	public void SetMaterial(Material zMaterial)
	{
		m_MeshRenderer.material = zMaterial; 
	}

	public void Set(rcSplineBaked zSplineBaked, float zWidth, float zSegmentLength, Vector3? zDir, float zHeightOffset = 0.02f)
	{
		m_Spline = zSplineBaked;
		m_Width = zWidth;
		m_SegmentLength = zSegmentLength;
		m_Dir = zDir;
		m_HeightOffset = zHeightOffset;
	}

	public void Clear()
	{
		m_Spline = null;
		m_MeshRenderer.enabled = false;
	}

	void LateUpdate () 
	{
		if (m_Spline == null) return;

		float segmentLength = m_SegmentLength;
		float length = m_Spline.length;
		// Splines shorter than 0.25 leave the previous mesh as it was.
		if (length < 0.25f) return;

		float invLength = 1.0f / length;

		float exactSegmentCount = length / segmentLength;
		// Truncating drops any tail shorter than a segment: length 10.5 with segment 1 gives 10
		// segments, 11 samples up to distance 10, 22 vertices and 60 triangle indices.
		int segmentCount = (int)exactSegmentCount;

		float halfW = m_Width * 0.5f;

		int vertCount = 2 + (segmentCount * 2);
		Vector3[] verts = new Vector3[vertCount];
		Vector2[] uvs = new Vector2[vertCount];
		Vector3[] normals = new Vector3[vertCount];
		Color[] col = new Color[vertCount];
		int[] tris = new int[(segmentCount) * 6];

		for (int i = 0; i < vertCount; ++i)
		{
			normals[i] = Vector3.up;
		}
		int iLeft = 0;
		int iRight = 1;

		for (int i = 0; i < segmentCount + 1; ++i)
		{
			float t = i * segmentLength * invLength;
			rcSplineBaked.DataPoint dp = m_Spline.GetDataPointAtTime(t, rcSplineBaked.AddressMode.Clamp);

			Vector3 v = new Vector3(dp.Pos.x, dp.Pos.y + m_HeightOffset, dp.Pos.z);
			Vector3 dir;
			// Without a fixed direction the edges sit half the width to each side, level and
			// across the tangent; a supplied direction is used as the whole offset with no width
			// scaling.
			if (m_Dir == null)
			{
				dir = Vector3.Cross(Vector3.up, dp.Tangent).normalized;
				dir *= halfW;
			}
			else
			{
				dir = m_Dir.Value;
			}

			verts[iLeft] = v - dir;
			verts[iRight] = v + dir;
			uvs[iLeft] = new Vector2(0.0f, 0.0f);
			uvs[iRight] = new Vector2(1.0f, 0.0f);

			col[iLeft] = dp.Color;
			col[iRight] = dp.Color;

			iLeft += 2;
			iRight += 2;
		}

		int j = 0;
		for (int i = 0; i < segmentCount; ++i)
		{
			// Each segment joins sample pair v, v+1 to the next pair v+2, v+3 with two triangles.
			int v = (i * 2);
			tris[j] = v;
			tris[j + 1] = v + 3;
			tris[j + 2] = v + 1;

			tris[j + 3] = v;
			tris[j + 4] = v + 2;
			tris[j + 5] = v + 3;

			j += 6;
		}

		m_Mesh.Clear();
		m_Mesh.vertices = verts;
		m_Mesh.uv = uvs;
		m_Mesh.normals = normals;
		m_Mesh.colors = col;
		m_Mesh.triangles = tris;
		m_Mesh.RecalculateBounds ();

		m_MeshRenderer.enabled = true;
	}
}
