using UnityEngine;

/// <summary>
/// Geometry for reading a toy placed on the screen: its pegs touch the screen, and two of them
/// (the back axle) fix a frame in which the other pegs are compared with known footprints.
/// </summary>
public static class PlayerInput
{
	/// <summary>
	/// zPos in the axle's frame: the origin is the middle of zAxle0-zAxle1, x runs along the
	/// axle from zAxle0 to zAxle1 and y at right angles to it (x turned a quarter anticlockwise).
	/// Distances are kept, so local positions compare in screen units.
	/// </summary>
	public static Vector2 CalcLocalCoord(Vector2 zAxle0, Vector2 zAxle1, Vector2 zPos)
	{
		Vector2 axis = zAxle1 - zAxle0;
		float length = axis.magnitude;
		Vector2 xAxis = length > 0f ? axis / length : new Vector2(1f, 0f);
		Vector2 yAxis = new Vector2(-xAxis.y, xAxis.x);

		Vector2 offset = zPos - (zAxle0 + zAxle1) * 0.5f;
		return new Vector2(Vector2.Dot(offset, xAxis), Vector2.Dot(offset, yAxis));
	}

	/// <summary>
	/// Which way zA, zB, zTip turn: above 0 clockwise, below 0 anticlockwise, 0 in a line.
	/// </summary>
	public static float CalcWinding(Vector2 zA, Vector2 zB, Vector2 zTip)
	{
		Vector2 ab = zB - zA;
		Vector2 aTip = zTip - zA;
		return aTip.x * ab.y - aTip.y * ab.x;
	}

	/// <summary>
	/// The size of the triangle of the axle and the tip, measured the way footprints measure
	/// their pegs: the distances of every ordered pair added up, so each side counts twice.
	/// </summary>
	public static float CalcAccumulatedDist(Vector2 zAxle0, Vector2 zAxle1, Vector2 zTip)
	{
		return rcFootprintInfo.CalcAccumulatedDist(new Vector2[] { zAxle0, zAxle1, zTip }, 3);
	}
}
