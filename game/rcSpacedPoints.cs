/*
 * Resamples a polyline into points a fixed distance apart and copies them into a baked spline,
 * filling tangents and per-point colours used when the spline is drawn. Allocate sets the capacity
 * and must come before Build. Build fills m_Points, and the BuildSpline methods then append only
 * the points the spline does not yet hold, starting at its numDataPoints.
 * BuildSpline_PileupAvoidEnd instead extends the spline past its last point, steering toward a
 * target.
 */
using System;
using UnityEngine;

// spacing points
public class rcSpacedPoints : rcMonoBehaviourManual
{
	// position data
	public Vector3[] m_Points;
	public int m_PointCount;

	float m_SegmentLength;

	public void Allocate (int zPointCount)
	{
		m_Points = new Vector3[zPointCount];
		m_PointCount = 0;
	}
	
	public void Reset ()
	{
		m_PointCount = 0;
	}

	/// <summary>
	/// Steps from the last emitted point along each edge's direction, carrying leftover distance
	/// into the next edge. With segment length 1 and two edges of 2.5, points land at distances 0,
	/// 1, 2, 3 and 4, and none at 5 because the loop needs strictly more than one segment left.
	/// </summary>
	public void Build (Vector3[] zSrcPoints, int zSrcPointCount, float zSegmentLength)
	{
		m_SegmentLength = zSegmentLength;
		float prevSegmentLength = zSegmentLength;
		float remainder = 0.0f;
		
		m_PointCount = 0;
		
		m_Points[m_PointCount++] = zSrcPoints[0];
		Vector3 prevPoint = m_Points[0];
		
		for (int i = 0; i < zSrcPointCount - 1; ++i)
		{
			// Output stops once m_Points is full, leaving the rest of the source unsampled.
			if (m_PointCount > m_Points.Length - 1)
			{
				break;
			}
			
			Vector3 p0 = zSrcPoints[i];
			Vector3 p1 = zSrcPoints[i + 1];
			
			Vector3 edge = (p1 - p0);
			float distance = edge.magnitude;
			distance -= remainder;
			
			while (distance > prevSegmentLength)
			{
				if (m_PointCount > m_Points.Length - 1)
				{
					break;
				}
				
				edge.Normalize ();
				
				prevPoint += (edge * prevSegmentLength);
				
				// allocate positions
				m_Points[m_PointCount++] = prevPoint;

				distance -= prevSegmentLength;
			}
			
			// Remainder is minus the uncovered length, so subtracting it on the next edge adds
			// that length back.
			remainder = -distance;
		}
	}

	public bool BuildSpline_PileupAvoid(rcSplineBaked zSpline, float zWorldZTop, float zWorldZBottom, out bool zPassed)
	{
		zPassed = false;
		if (m_PointCount < 2) return false;

		// store segment length
		zSpline.bakedSeperation[0] = m_SegmentLength;

		// copy positions across
		int count = zSpline.numDataPoints;
		int maxCount = zSpline.maxDataPoints;

		// Copying starts at the spline's existing count, so earlier points are kept and only new
		// ones are appended.
		int startIndex = count;
		while (count < m_PointCount && count < maxCount)
		{
			zSpline._dataPoints_Pos[count] = m_Points[count];
			count++;
		}
		zSpline.numDataPoints = count;

		// Tangents restart one point back so the former last point, which held a copied tangent,
		// gets the real direction to the new point.
		int tangentIndex = (startIndex == 0 ? 0 : (startIndex - 1));
		for (int i = tangentIndex; i < zSpline.numDataPoints - 1; i++)
		{
			zSpline._dataPoints_Tangent[i] = (m_Points[i + 1] - m_Points[i]).normalized;
		}

		zSpline._dataPoints_Tangent[zSpline.numDataPoints - 1] = zSpline._dataPoints_Tangent[zSpline.numDataPoints - 2];

		// set up colours
		float colourStrength = 0.5f;
		for (int i = startIndex; i < zSpline.numDataPoints; i++)
		{
			Color col = new Color(0.0f,0.7f, 1.0f, colourStrength);

			zSpline._dataPoints_Color[i] = col;
		}

		// Alpha ramps from 0 to 0.5 across the first half of the points: with 10 points, index 2
		// gets 0.2 and index 5 onward gets 0.5.
		for (int i = 0; i < zSpline.numDataPoints; i++)
		{
			float t = ((float)(i + 0) / (float)(zSpline.numDataPoints));

			Color col = zSpline._dataPoints_Color[i];
			col.a = (Mathf.Clamp01(t * 2.0f) * colourStrength);
			zSpline._dataPoints_Color[i] = col;
		}

		return true;
	}

	public bool BuildSpline_PileupAvoidEnd(rcSplineBaked zSpline, int zExtraPoints,float m_StartLength, float m_BlendOutLength,Vector3 zTargetPos,float zDT)
	{
		if (m_PointCount < 3) return false;

		// store segment length
		zSpline.bakedSeperation[0] = m_SegmentLength;

		// copy positions across
		int count = zSpline.numDataPoints;
		int maxCount = zSpline.maxDataPoints;

		int startIndex = count;
		int extendPtCount = count + zExtraPoints;
		// aim towards target position
		Vector3 lengthenAimDir = (zTargetPos - zSpline.dataPoints_Pos[count - 1]).normalized;

		while (count < extendPtCount && count < maxCount)
		{
			Vector3 aimDirLast = (zSpline._dataPoints_Pos[count - 1] - zSpline._dataPoints_Pos[count - 2]);
			// Each new point bends the last segment's direction toward the target by 10 × zDT and
			// steps by segment length × 50 × zDT; at zDT = 0.02 that is a weight of 0.2 and
			// exactly one segment.
			float targetStrength = 10.0f * zDT;
			aimDirLast += (lengthenAimDir * targetStrength);
			aimDirLast.Normalize();

			float extensionSegmentFactor = 50.0f * zDT;
			zSpline._dataPoints_Pos[count] = zSpline._dataPoints_Pos[count - 1] + (aimDirLast * (m_SegmentLength * extensionSegmentFactor));

			//colour output
			float iW = (float)count * m_SegmentLength;
			iW -= m_StartLength;
			iW /= m_BlendOutLength;
			float colourStrength = 0.5f;
			float fade = (1.0f - Mathf.Clamp01(iW)) * colourStrength;

			zSpline._dataPoints_Color[count] = new Color(0.0f,0.7f,1.0f,fade);

			count++;
		}
		zSpline.numDataPoints = count;

		int tangentIndex = (startIndex == 0 ? 0 : (startIndex - 1));
		for (int i = tangentIndex; i < zSpline.numDataPoints - 1; i++)
		{
			zSpline._dataPoints_Tangent[i] = (zSpline.dataPoints_Pos[i + 1] - zSpline.dataPoints_Pos[i]).normalized;
		}

		zSpline._dataPoints_Tangent[zSpline.numDataPoints - 1] = zSpline._dataPoints_Tangent[zSpline.numDataPoints - 2];

		return true;
	}

	public bool BuildSpline(rcSplineBaked zSpline)
	{
		if (m_PointCount < 2) return false;

		// store segment length
		zSpline.bakedSeperation[0] = m_SegmentLength;

		// copy positions across
		int count = zSpline.numDataPoints;
		int maxCount = zSpline.maxDataPoints;

		while (count < m_PointCount && count < maxCount)
		{
			zSpline.dataPoints_Pos[count] = m_Points[count];
			count++;
		}
		zSpline.numDataPoints = count;

		// set up tangents
		for (int i = 0; i < zSpline.numDataPoints - 1; i++)
		{
			Vector3 tan = m_Points[i + 1] - m_Points[i];
			Vector3 n = tan.normalized;
			zSpline._dataPoints_Tangent[i] = n;
		}
		if (zSpline.numDataPoints > 1)
		{
			zSpline._dataPoints_Tangent[zSpline.numDataPoints - 1] = zSpline._dataPoints_Tangent[zSpline.numDataPoints - 2];
		}

		// set up colours
		float colourStrength = 0.5f;
		for (int i = 0; i < zSpline.numDataPoints; i++)
		{
			// Colour runs from red at the first point toward cyan near the last, at alpha 0.5.
			float t = (float)(i) / (float)(zSpline.numDataPoints);
			zSpline._dataPoints_Color[i] = Color.Lerp(new Color(0.0f,0.7f,1.0f,colourStrength), new Color(1.0f, 0.0f, 0.0f, colourStrength), 1.0f - t);
		}

		return true;
	}
}
