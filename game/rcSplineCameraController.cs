using UnityEngine;

/// <summary>
/// Runs a camera along a spline: the follower on the camera moves it, Play starts it from the
/// beginning and Stop holds it where it is.
/// </summary>
public class rcSplineCameraController : MonoBehaviour
{
	public rcSplineFollower m_CameraSplineFollower;

	public void Play()
	{
		if (m_CameraSplineFollower == null)
		{
			return;
		}
		m_CameraSplineFollower.orientAlongSpline = true;
		m_CameraSplineFollower.Reset();
		m_CameraSplineFollower.enabled = true;
	}

	public void Stop()
	{
		if (m_CameraSplineFollower == null)
		{
			return;
		}
		m_CameraSplineFollower.enabled = false;
	}
}
