using UnityEngine;

/// <summary>
/// Moves its object along a spline at a steady speed while enabled, turned along the path.
/// timeM is the distance come so far, in metres; it stops at the end of the spline.
/// </summary>
public class rcSplineFollower : MonoBehaviour
{
	public rcSpline spline;

	/// <summary>
	/// Metres per second.
	/// </summary>
	public float speed = 300.0f;

	/// <summary>
	/// Also turn the object to face along the path.
	/// </summary>
	public bool orientAlongSpline = false;

	public float timeM;

	/// <summary>
	/// Back to the start of the spline.
	/// </summary>
	public void Reset()
	{
		timeM = 0.0f;
		Place();
	}

	void Update()
	{
		if (spline == null)
		{
			return;
		}

		timeM = Mathf.Min(timeM + speed * Time.deltaTime, spline.splineLength);
		Place();
	}

	void Place()
	{
		if (spline == null)
		{
			return;
		}

		float lLength = spline.splineLength;
		float lTime = (lLength > 0.0f) ? (timeM / lLength) : 0.0f;
		rcSplineBaked.DataPoint lPoint = spline.GetDataPointAtTime(lTime, rcSplineBaked.AddressMode.Clamp);
		transform.position = lPoint.Pos;
		if (orientAlongSpline)
		{
			transform.rotation = lPoint.Rotation;
		}
	}
}
