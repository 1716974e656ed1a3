using System;
using UnityEngine;

/// <summary>
/// Geometry and projection helpers.
/// </summary>
public class rcMath
{
	/// <summary>
	/// A 2D line segment from start to end.
	/// </summary>
	public class Line
	{
		public Vector2 start;
		public Vector2 end;

		public Line(Vector2 zStart, Vector2 zEnd)
		{
			start = zStart;
			end = zEnd;
		}
	}

	/// <summary>
	/// Angle in degrees from zFrom to zTo, signed by the turn about zAxis: positive when turning
	/// from zFrom to zTo goes clockwise looking down zAxis (as Unity turns about up).
	/// </summary>
	public static float Angle(Vector3 zFrom, Vector3 zTo, Vector3 zAxis)
	{
		float lAngle = Vector3.Angle(zFrom, zTo);
		float lSide = Vector3.Dot(zAxis, Vector3.Cross(zFrom, zTo));
		return (lSide < 0.0f) ? -lAngle : lAngle;
	}

	/// <summary>
	/// The point of the segment nearest zPoint. True, with that point, only when zPoint lies
	/// beside the segment (its projection falls between start and end); otherwise false, and the
	/// nearer end is given.
	/// </summary>
	public static bool ClosestPointOnLine2D(Line zLine, Vector2 zPoint, out Vector2 zClosest)
	{
		Vector2 lDir = zLine.end - zLine.start;
		float lLengthSq = lDir.sqrMagnitude;
		if (lLengthSq <= 0.0f)
		{
			zClosest = zLine.start;
			return false;
		}

		float t = Vector2.Dot(zPoint - zLine.start, lDir) / lLengthSq;
		if (t < 0.0f)
		{
			zClosest = zLine.start;
			return false;
		}
		if (t > 1.0f)
		{
			zClosest = zLine.end;
			return false;
		}

		zClosest = zLine.start + lDir * t;
		return true;
	}

	/// <summary>
	/// The point nearest zPoint on the infinite line through the segment.
	/// </summary>
	public static void ClosestPointOnLine2D_NoLimit(Line zLine, Vector2 zPoint, out Vector2 zClosest)
	{
		Vector2 lDir = zLine.end - zLine.start;
		float lLengthSq = lDir.sqrMagnitude;
		if (lLengthSq <= 0.0f)
		{
			zClosest = zLine.start;
			return;
		}

		float t = Vector2.Dot(zPoint - zLine.start, lDir) / lLengthSq;
		zClosest = zLine.start + lDir * t;
	}

	/// <summary>
	/// Left-handed orthographic projection of a zWidth by zHeight view centred on the axis, depth
	/// zNear..zFar mapped to 0..1.
	/// </summary>
	public static Matrix4x4 OrthoLH(float zWidth, float zHeight, float zNear, float zFar)
	{
		Matrix4x4 m = Matrix4x4.identity;
		m.m00 = 2.0f / zWidth;
		m.m11 = 2.0f / zHeight;
		m.m22 = 1.0f / (zFar - zNear);
		m.m23 = -zNear / (zFar - zNear);
		return m;
	}

	/// <summary>
	/// Perspective projection of the near-plane rectangle left..right, bottom..top, in the
	/// engine's camera convention (looking down -z, depth to -1..1).
	/// </summary>
	public static Matrix4x4 PerspectiveOffCenter(float zLeft, float zRight, float zBottom, float zTop, float zNear, float zFar)
	{
		Matrix4x4 m = Matrix4x4.zero;
		m.m00 = 2.0f * zNear / (zRight - zLeft);
		m.m02 = (zRight + zLeft) / (zRight - zLeft);
		m.m11 = 2.0f * zNear / (zTop - zBottom);
		m.m12 = (zTop + zBottom) / (zTop - zBottom);
		m.m22 = -(zFar + zNear) / (zFar - zNear);
		m.m23 = -(2.0f * zFar * zNear) / (zFar - zNear);
		m.m32 = -1.0f;
		return m;
	}
}
