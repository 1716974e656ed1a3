using UnityEngine;

/// <summary>
/// Immediate-mode drawing for rcDebug and rcVignetterRenderer: lines, wire and solid cubes,
/// rectangles and text between Begin and End. This headless build has no renderer, so every call
/// does nothing.
/// </summary>
public class rcGL
{
	public static void Begin(bool z2D, bool zPixelCoords)
	{
	}

	public static void End()
	{
	}

	public static void SetMaterialSolidColorZOn()
	{
	}

	public static void SetMaterialSolidColorZTestOff()
	{
	}

	public static void SetMaterialText()
	{
	}

	public static void Color(Color zColor)
	{
	}

	public static void Line(Vector3 zFrom, Vector3 zTo)
	{
	}

	public static void CubeWire(Vector3 zPos, Vector3 zSize, Quaternion zRot, bool zCentred)
	{
	}

	public static void CubeRot(Vector3 zPos, Vector3 zSize, Quaternion zRot, bool zCentred)
	{
	}

	public static void Rect(Vector2 zPos, Vector2 zSize, bool zCentred)
	{
	}

	public static void RectCustomUV(Vector2 zPos, Vector2 zSize, bool zCentred, Vector2 zUV0, Vector2 zUV1)
	{
	}

	public static void Text(Vector2 zPos, string zText)
	{
	}
}
