using System;
using UnityEngine;

/// <summary>
/// A path stored as points a fixed distance apart (bakedSeperation[0] metres), with a tangent and
/// a colour at each point. Time along the path runs 0..1 over its length; a data point at any
/// time is blended from the two stored points around it. The stored points are in world space
/// unless a subclass keeps them in its own space (rcSpline does), in which case they follow the
/// transform.
/// </summary>
public class rcSplineBaked : MonoBehaviour
{
	/// <summary>
	/// What a time outside 0..1 means: Clamp holds the ends, Wrap goes round a closed path.
	/// </summary>
	public enum AddressMode
	{
		Clamp,
		Wrap,
		Clamped	= Clamp,
		Closed	= Wrap,
	}

	/// <summary>
	/// The kinds of data a path holds per point.
	/// </summary>
	[Flags]
	public enum DataFlags
	{
		None		= 0,
		Pos			= 1 << 0,
		Tangent		= 1 << 1,
		Color		= 1 << 2,
		Dir			= 1 << 3,
		CamDistance	= 1 << 4,
		Vertex		= 1 << 5,
		Width		= 1 << 6,
	}

	public class DataPoint
	{
		public Vector3		Pos;
		/// <summary>
		/// Unit direction of travel.
		/// </summary>
		public Vector3		Tangent;
		/// <summary>
		/// Looking along the tangent, up as near world up as it can be.
		/// </summary>
		public Quaternion	Rotation	= Quaternion.identity;
		public Color		Color		= Color.white;
	}

	/// <summary>
	/// The path closes from its last point back to its first.
	/// </summary>
	public bool			autoClose;

	public DataFlags	dataFlags;

	/// <summary>
	/// Element 0 is the distance between neighbouring points, metres.
	/// </summary>
	public float[]		bakedSeperation			= new float[] { 1.0f };

	/// <summary>
	/// Points in use, at most maxDataPoints.
	/// </summary>
	public int			numDataPoints;

	public Vector3[]	_dataPoints_Pos			= new Vector3[0];
	public Vector3[]	_dataPoints_Tangent		= new Vector3[0];
	public Color[]		_dataPoints_Color		= new Color[0];

	public Vector3[] dataPoints_Pos
	{
		get
		{
			EnsureBaked();
			return _dataPoints_Pos;
		}
	}

	public int maxDataPoints
	{
		get { return _dataPoints_Pos.Length; }
	}

	/// <summary>
	/// Path length in metres: the point spacing times the number of gaps.
	/// </summary>
	public float length
	{
		get
		{
			EnsureBaked();
			return NumSegments * bakedSeperation[0];
		}
	}

	/// <summary>
	/// Points are in the transform's space rather than world space.
	/// </summary>
	protected bool m_DataInLocalSpace;

	int NumSegments
	{
		get
		{
			if (numDataPoints < 2)
			{
				return 0;
			}
			return autoClose ? numDataPoints : (numDataPoints - 1);
		}
	}

	/// <summary>
	/// Makes room for zMaxPoints points and empties the path. Positions, tangents and colours
	/// are always kept; zFlags records what the caller means to fill in.
	/// </summary>
	public void AllocatePoints(int zMaxPoints, DataFlags zFlags)
	{
		_dataPoints_Pos = new Vector3[zMaxPoints];
		_dataPoints_Tangent = new Vector3[zMaxPoints];
		_dataPoints_Color = new Color[zMaxPoints];
		numDataPoints = 0;
		dataFlags = zFlags | DataFlags.Pos;
	}

	/// <summary>
	/// A subclass that builds its points on demand does it here.
	/// </summary>
	protected virtual void EnsureBaked()
	{
	}

	public DataPoint GetDataPointAtTime(float zTime)
	{
		return GetDataPointAtTime(zTime, autoClose ? AddressMode.Wrap : AddressMode.Clamp);
	}

	public DataPoint GetDataPointAtTime(float zTime, AddressMode zMode)
	{
		DataPoint lPoint = GetDataPointInDataSpace(zTime, zMode);
		if (m_DataInLocalSpace)
		{
			lPoint.Pos = transform.TransformPoint(lPoint.Pos);
			lPoint.Tangent = transform.TransformDirection(lPoint.Tangent);
			lPoint.Rotation = MakeRotation(lPoint.Tangent);
		}
		return lPoint;
	}

	/// <summary>
	/// The data point in the transform's own space; Rotation is then relative to the transform.
	/// </summary>
	public DataPoint GetDataPointAtTimeLS(float zTime, AddressMode zMode)
	{
		DataPoint lPoint = GetDataPointInDataSpace(zTime, zMode);
		if (!m_DataInLocalSpace)
		{
			lPoint.Pos = transform.InverseTransformPoint(lPoint.Pos);
			lPoint.Tangent = transform.InverseTransformDirection(lPoint.Tangent);
		}
		lPoint.Rotation = MakeRotation(lPoint.Tangent);
		return lPoint;
	}

	DataPoint GetDataPointInDataSpace(float zTime, AddressMode zMode)
	{
		EnsureBaked();

		DataPoint lPoint = new DataPoint();
		if (numDataPoints == 0)
		{
			lPoint.Pos = m_DataInLocalSpace ? Vector3.zero : transform.position;
			lPoint.Tangent = m_DataInLocalSpace ? Vector3.forward : transform.forward;
			lPoint.Rotation = MakeRotation(lPoint.Tangent);
			return lPoint;
		}

		int lIndex0;
		int lIndex1;
		float lFrac;
		FindSegment(zTime * NumSegments, zMode, out lIndex0, out lIndex1, out lFrac);

		lPoint.Pos = Vector3.Lerp(_dataPoints_Pos[lIndex0], _dataPoints_Pos[lIndex1], lFrac);
		lPoint.Tangent = Vector3.Lerp(GetTangent(lIndex0), GetTangent(lIndex1), lFrac).normalized;
		lPoint.Rotation = MakeRotation(lPoint.Tangent);
		lPoint.Color = Color.Lerp(_dataPoints_Color[lIndex0], _dataPoints_Color[lIndex1], lFrac);
		return lPoint;
	}

	/// <summary>
	/// Time 0..1 of the point on the path nearest zPoint, searching the whole path.
	/// </summary>
	public float FindClosestTimeToPoint(Vector3 zPoint)
	{
		return FindClosestTimeToPoint(zPoint, null);
	}

	/// <summary>
	/// As above; zOut, if given, is filled with the data point found.
	/// </summary>
	public float FindClosestTimeToPoint(Vector3 zPoint, DataPoint zOut)
	{
		EnsureBaked();

		float lLength = length;
		float lBest = 0.0f;
		if (lLength > 0.0f)
		{
			Vector3 lPoint = ToDataSpace(zPoint);
			float lBestDistSq = float.MaxValue;
			int lSegments = NumSegments;
			for (int i = 0; i < lSegments; i++)
			{
				Vector3 a = _dataPoints_Pos[i];
				Vector3 b = _dataPoints_Pos[(i + 1) % numDataPoints];
				Vector3 ab = b - a;
				float lLenSq = ab.sqrMagnitude;
				float u = (lLenSq > 0.0f) ? Mathf.Clamp01(Vector3.Dot(lPoint - a, ab) / lLenSq) : 0.0f;
				float lDistSq = (a + ab * u - lPoint).sqrMagnitude;
				if (lDistSq < lBestDistSq)
				{
					lBestDistSq = lDistSq;
					lBest = (i + u) / lSegments;
				}
			}
		}

		FillOut(zOut, lBest);
		return lBest;
	}

	/// <summary>
	/// Time 0..1 of the nearest point within zRangeM metres from zStartM metres along the path:
	/// sampled every zStepM metres, then zIterations times more finely (a quarter of the step each
	/// time) around the best sample. The range goes round a closed path and is cut at the ends of
	/// an open one.
	/// </summary>
	public float FindClosestTimeToPoint(Vector3 zPoint, float zStartM, float zRangeM, float zStepM, int zIterations, DataPoint zOut = null)
	{
		EnsureBaked();

		float lLength = length;
		if (lLength <= 0.0f)
		{
			FillOut(zOut, 0.0f);
			return 0.0f;
		}

		Vector3 lPoint = ToDataSpace(zPoint);
		float lStep = Mathf.Max(zStepM, 0.01f);
		float lFrom = zStartM;
		float lTo = zStartM + Mathf.Max(zRangeM, 0.0f);
		if (!autoClose)
		{
			lFrom = Mathf.Clamp(lFrom, 0.0f, lLength);
			lTo = Mathf.Clamp(lTo, 0.0f, lLength);
		}

		float lBestM = lFrom;
		float lBestDistSq = DistSqAtMetres(lPoint, lFrom, lLength);

		for (int lPass = 0; lPass <= Mathf.Max(zIterations, 0); lPass++)
		{
			for (float m = lFrom; m <= lTo + 0.0001f; m += lStep)
			{
				float lDistSq = DistSqAtMetres(lPoint, m, lLength);
				if (lDistSq < lBestDistSq)
				{
					lBestDistSq = lDistSq;
					lBestM = m;
				}
			}

			lFrom = lBestM - lStep;
			lTo = lBestM + lStep;
			if (!autoClose)
			{
				lFrom = Mathf.Max(lFrom, 0.0f);
				lTo = Mathf.Min(lTo, lLength);
			}
			lStep *= 0.25f;
		}

		float lTime = autoClose ? Mathf.Repeat(lBestM, lLength) / lLength : Mathf.Clamp01(lBestM / lLength);
		FillOut(zOut, lTime);
		return lTime;
	}

	float DistSqAtMetres(Vector3 zPoint, float zMetres, float zLength)
	{
		int lIndex0;
		int lIndex1;
		float lFrac;
		FindSegment((zMetres / zLength) * NumSegments, autoClose ? AddressMode.Wrap : AddressMode.Clamp, out lIndex0, out lIndex1, out lFrac);
		Vector3 lPos = Vector3.Lerp(_dataPoints_Pos[lIndex0], _dataPoints_Pos[lIndex1], lFrac);
		return (lPos - zPoint).sqrMagnitude;
	}

	/// <summary>
	/// The two stored points around a position counted in gaps from the first point.
	/// </summary>
	void FindSegment(float zSegmentPos, AddressMode zMode, out int zIndex0, out int zIndex1, out float zFrac)
	{
		int lSegments = NumSegments;
		if (lSegments == 0)
		{
			zIndex0 = 0;
			zIndex1 = 0;
			zFrac = 0.0f;
			return;
		}

		float f;
		if (zMode == AddressMode.Wrap)
		{
			f = Mathf.Repeat(zSegmentPos, lSegments);
		}
		else
		{
			f = Mathf.Clamp(zSegmentPos, 0.0f, lSegments);
		}

		zIndex0 = Mathf.Min(Mathf.FloorToInt(f), lSegments - 1);
		zFrac = f - zIndex0;
		zIndex1 = (zIndex0 + 1) % numDataPoints;
	}

	/// <summary>
	/// The stored tangent, or, where none was stored, the direction to the next point.
	/// </summary>
	Vector3 GetTangent(int zIndex)
	{
		Vector3 lTangent = (zIndex < _dataPoints_Tangent.Length) ? _dataPoints_Tangent[zIndex] : Vector3.zero;
		if (lTangent.sqrMagnitude > 0.0f || numDataPoints < 2)
		{
			return lTangent;
		}

		int lNext = zIndex + 1;
		if (lNext >= numDataPoints)
		{
			lNext = autoClose ? 0 : zIndex;
		}
		int lPrev = (lNext == zIndex) ? zIndex - 1 : zIndex;
		return (_dataPoints_Pos[lNext] - _dataPoints_Pos[lPrev]).normalized;
	}

	Vector3 ToDataSpace(Vector3 zWorldPoint)
	{
		return m_DataInLocalSpace ? transform.InverseTransformPoint(zWorldPoint) : zWorldPoint;
	}

	void FillOut(DataPoint zOut, float zTime)
	{
		if (zOut == null)
		{
			return;
		}

		DataPoint lPoint = GetDataPointAtTime(zTime, AddressMode.Clamp);
		zOut.Pos = lPoint.Pos;
		zOut.Tangent = lPoint.Tangent;
		zOut.Rotation = lPoint.Rotation;
		zOut.Color = lPoint.Color;
	}

	static Quaternion MakeRotation(Vector3 zTangent)
	{
		if (zTangent.sqrMagnitude <= 0.0f)
		{
			return Quaternion.identity;
		}
		return Quaternion.LookRotation(zTangent, Vector3.up);
	}
}
