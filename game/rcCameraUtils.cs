using UnityEngine;

/// <summary>
/// Camera helpers for turning screen input into world positions.
/// </summary>
public class rcCameraUtils
{
	/// <summary>
	/// World position under a screen pixel on the horizontal ground plane (y = 0), as a swipe drawn
	/// over the track maps onto the road. The line of sight through the pixel starts
	/// zDistFromCamera in front of the camera and is followed to the plane. When it never reaches
	/// the plane (the pixel is at or above the horizon), that starting point is given instead.
	/// </summary>
	public static Vector3 GetInputWorldSpacePositionHorizontal(Camera zCamera, Vector3 zScreenPos, float zDistFromCamera)
	{
		Vector3 near = zCamera.ScreenToWorldPoint(new Vector3(zScreenPos.x, zScreenPos.y, zDistFromCamera));
		Vector3 far = zCamera.ScreenToWorldPoint(new Vector3(zScreenPos.x, zScreenPos.y, zDistFromCamera + 1.0f));
		Vector3 dir = far - near;

		// Looking level or upwards, or starting below the plane already: no crossing ahead.
		if (dir.y >= -1e-6f || near.y <= 0.0f)
		{
			return near;
		}
		float t = -near.y / dir.y;
		return near + dir * t;
	}
}
