using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path shaped by its rcSplinePoint children, in child order: between each point and the next
/// runs a cubic Bezier whose control points sit bezierControlOffset (turned with each point)
/// ahead of the first and behind the second. The curve is baked once, on first use, into evenly
/// spaced points in the spline's own space, so moving the spline's transform moves the whole path.
/// </summary>
public class rcSpline : rcSplineBaked
{
	/// <summary>
	/// Samples per Bezier segment when measuring the curve.
	/// </summary>
	const int cSamplesPerSegment = 32;

	/// <summary>
	/// Length of the curve in metres.
	/// </summary>
	public float splineLength
	{
		get { return length; }
	}

	bool m_Baked;

	protected override void EnsureBaked()
	{
		if (m_Baked)
		{
			return;
		}
		m_Baked = true;
		m_DataInLocalSpace = true;
		Bake();
	}

	void Bake()
	{
		List<rcSplinePoint> lControl = new List<rcSplinePoint>();
		foreach (Transform lChild in transform)
		{
			rcSplinePoint lPoint = lChild.GetComponent<rcSplinePoint>();
			if (lPoint != null)
			{
				lControl.Add(lPoint);
			}
		}

		if (lControl.Count == 0)
		{
			return;
		}

		// Dense polyline through the curve, in the spline's space.
		List<Vector3> lDense = new List<Vector3>();
		int lSegments = autoClose ? lControl.Count : (lControl.Count - 1);
		lDense.Add(ToLocal(lControl[0].transform.position));
		for (int i = 0; i < lSegments; i++)
		{
			rcSplinePoint lA = lControl[i];
			rcSplinePoint lB = lControl[(i + 1) % lControl.Count];
			Vector3 p0 = lA.transform.position;
			Vector3 p1 = p0 + lA.transform.rotation * lA.bezierControlOffset;
			Vector3 p3 = lB.transform.position;
			Vector3 p2 = p3 - lB.transform.rotation * lB.bezierControlOffset;

			for (int s = 1; s <= cSamplesPerSegment; s++)
			{
				lDense.Add(ToLocal(Bezier(p0, p1, p2, p3, (float)s / cSamplesPerSegment)));
			}
		}

		float[] lDistances = new float[lDense.Count];
		for (int i = 1; i < lDense.Count; i++)
		{
			lDistances[i] = lDistances[i - 1] + (lDense[i] - lDense[i - 1]).magnitude;
		}
		float lCurveLength = lDistances[lDense.Count - 1];

		if (lCurveLength <= 0.0f)
		{
			AllocatePoints(1, DataFlags.Pos | DataFlags.Tangent | DataFlags.Color);
			_dataPoints_Pos[0] = lDense[0];
			_dataPoints_Tangent[0] = Vector3.forward;
			_dataPoints_Color[0] = Color.white;
			numDataPoints = 1;
			return;
		}

		// The spacing is trimmed so the gaps fit the curve exactly.
		float lWantedSpacing = Mathf.Max(bakedSeperation[0], 0.01f);
		int lGaps = Mathf.Max(1, Mathf.RoundToInt(lCurveLength / lWantedSpacing));
		float lSpacing = lCurveLength / lGaps;
		int lCount = autoClose ? lGaps : (lGaps + 1);

		AllocatePoints(lCount, DataFlags.Pos | DataFlags.Tangent | DataFlags.Color);
		bakedSeperation[0] = lSpacing;

		int lDenseIndex = 0;
		for (int i = 0; i < lCount; i++)
		{
			float lAt = i * lSpacing;
			while (lDenseIndex < lDense.Count - 2 && lDistances[lDenseIndex + 1] < lAt)
			{
				lDenseIndex++;
			}
			float lSpan = lDistances[lDenseIndex + 1] - lDistances[lDenseIndex];
			float lFrac = (lSpan > 0.0f) ? Mathf.Clamp01((lAt - lDistances[lDenseIndex]) / lSpan) : 0.0f;
			Vector3 lDir = lDense[lDenseIndex + 1] - lDense[lDenseIndex];

			_dataPoints_Pos[i] = Vector3.Lerp(lDense[lDenseIndex], lDense[lDenseIndex + 1], lFrac);
			_dataPoints_Tangent[i] = lDir.normalized;
			_dataPoints_Color[i] = Color.white;
		}
		numDataPoints = lCount;
	}

	Vector3 ToLocal(Vector3 zWorld)
	{
		return transform.InverseTransformPoint(zWorld);
	}

	static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1.0f - t;
		return (u * u * u) * p0 + (3.0f * u * u * t) * p1 + (3.0f * u * t * t) * p2 + (t * t * t) * p3;
	}
}
