using UnityEngine;

/// <summary>
/// Immediate-mode debug drawing: lines, wire and solid cubes, rectangles and text between Begin
/// and End, in 3D world space or in 2D (pixel or 0..1 screen positions), with a solid-colour
/// material (depth test on or off) or a text material. Builds the vertices of each shape and
/// hands them to the renderer, which in this headless build draws nothing.
/// </summary>
public class rcGL
{
	private enum MaterialMode
	{
		SolidColorZOn,
		SolidColorZTestOff,
		Text,
	}

	private static bool s_Begun = false;
	private static bool s_2D = false;
	private static bool s_PixelCoords = false;
	private static Color s_Color = UnityEngine.Color.white;
	private static MaterialMode s_Material = MaterialMode.SolidColorZOn;

	/// <summary>
	/// Starts a batch. z2D draws in screen space, where zPixelCoords says whether positions are in
	/// pixels or 0..1 of the screen; otherwise positions are in world space.
	/// </summary>
	public static void Begin(bool z2D, bool zPixelCoords)
	{
		s_Begun = true;
		s_2D = z2D;
		s_PixelCoords = z2D && zPixelCoords;
	}

	/// <summary>
	/// Ends the batch; ending when none is open does nothing.
	/// </summary>
	public static void End()
	{
		s_Begun = false;
	}

	public static void SetMaterialSolidColorZOn()
	{
		s_Material = MaterialMode.SolidColorZOn;
	}

	public static void SetMaterialSolidColorZTestOff()
	{
		s_Material = MaterialMode.SolidColorZTestOff;
	}

	public static void SetMaterialText()
	{
		s_Material = MaterialMode.Text;
	}

	/// <summary>
	/// Colour of the shapes that follow.
	/// </summary>
	public static void Color(Color zColor)
	{
		s_Color = zColor;
	}

	public static void Line(Vector3 zFrom, Vector3 zTo)
	{
		vertex(zFrom);
		vertex(zTo);
	}

	public static void Line(Vector2 zFrom, Vector2 zTo)
	{
		vertex(zFrom);
		vertex(zTo);
	}

	/// <summary>
	/// The twelve edges of a box of size zSize, rotated by zRot, placed at zPos (its centre when
	/// zCentred, else its minimum corner).
	/// </summary>
	public static void CubeWire(Vector3 zPos, Vector3 zSize, Quaternion zRot, bool zCentred)
	{
		Vector3[] c = cubeCorners(zPos, zSize, zRot, zCentred);
		for (int i = 0; i < 4; i++)
		{
			Line(c[i], c[(i + 1) % 4]);
			Line(c[i + 4], c[((i + 1) % 4) + 4]);
			Line(c[i], c[i + 4]);
		}
	}

	/// <summary>
	/// The six faces of the same box as CubeWire, filled.
	/// </summary>
	public static void CubeRot(Vector3 zPos, Vector3 zSize, Quaternion zRot, bool zCentred)
	{
		Vector3[] c = cubeCorners(zPos, zSize, zRot, zCentred);
		quad(c[0], c[1], c[2], c[3]);
		quad(c[4], c[7], c[6], c[5]);
		for (int i = 0; i < 4; i++)
		{
			int n = (i + 1) % 4;
			quad(c[i], c[i + 4], c[n + 4], c[n]);
		}
	}

	/// <summary>
	/// A filled rectangle of size zSize at zPos (its centre when zCentred, else its lower left
	/// corner), with the whole texture across it.
	/// </summary>
	public static void Rect(Vector2 zPos, Vector2 zSize, bool zCentred)
	{
		RectCustomUV(zPos, zSize, zCentred, Vector2.zero, Vector2.one);
	}

	/// <summary>
	/// As Rect, with the texture coordinates running from zUV0 at the lower left to zUV1 at the
	/// upper right.
	/// </summary>
	public static void RectCustomUV(Vector2 zPos, Vector2 zSize, bool zCentred, Vector2 zUV0, Vector2 zUV1)
	{
		Vector2 min = zCentred ? zPos - zSize * 0.5f : zPos;
		Vector2 max = min + zSize;
		quad(new Vector3(min.x, min.y, 0.0f), new Vector3(min.x, max.y, 0.0f), new Vector3(max.x, max.y, 0.0f), new Vector3(max.x, min.y, 0.0f));
	}

	/// <summary>
	/// A line of text with its lower left corner at zPos, drawn with the text material.
	/// </summary>
	public static void Text(Vector2 zPos, string zText)
	{
		if (string.IsNullOrEmpty(zText))
		{
			return;
		}
		vertex(zPos);
	}

	private static Vector3[] cubeCorners(Vector3 zPos, Vector3 zSize, Quaternion zRot, bool zCentred)
	{
		Vector3 min = zCentred ? -zSize * 0.5f : Vector3.zero;
		Vector3[] corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
		{
			// Bottom four first (y min), going round; then the top four in the same order.
			int round = i % 4;
			float x = (round == 1 || round == 2) ? zSize.x : 0.0f;
			float z = (round >= 2) ? zSize.z : 0.0f;
			float y = i >= 4 ? zSize.y : 0.0f;
			corners[i] = zPos + zRot * (min + new Vector3(x, y, z));
		}
		return corners;
	}

	private static void quad(Vector3 zA, Vector3 zB, Vector3 zC, Vector3 zD)
	{
		vertex(zA);
		vertex(zB);
		vertex(zC);
		vertex(zD);
	}

	/// <summary>
	/// Hands one vertex, in the current colour, to the renderer. Outside Begin/End it is dropped.
	/// </summary>
	private static void vertex(Vector3 zPos)
	{
		if (!s_Begun)
		{
			return;
		}
	}
}
