/*
 * Caches where a marker sits along a track spline, in metres and as a percentage. The values are
 * recomputed only when the spline's length changes.
 */
using UnityEngine;

public class rcPlaceable_TrackPoint : MonoBehaviour
{
    public enum TrackPointType
    {
        Speed,
        Distance
    }

    [HideInInspector]
    public float m_PositionOnTrack; //as a percentage

    [HideInInspector]
    public float m_SplineTimeM;

    [HideInInspector]
    public rcSpline m_TrackSpline;

    [HideInInspector]
    public TrackPointType m_TrackPointType;

    [HideInInspector]
    public float m_SplineLength = -1.0f;



    public void RecreateDataIfNeeded()
    {
        // -1 is the never-computed marker; otherwise the data is rebuilt only when the spline's
        // length differs from the cached one.
        if ((m_TrackSpline.splineLength != m_SplineLength) || (m_SplineLength == -1.0f))
        {
            // The closest spline time is scaled by the length: a time of 0.25 on a 400 m spline
            // gives 100.
            m_SplineTimeM = m_TrackSpline.FindClosestTimeToPoint(transform.position, null) * m_TrackSpline.splineLength;
            // Reduces to 100 times the spline time, so the example gives 25.
            m_PositionOnTrack = (100.0f) * (m_SplineTimeM / m_TrackSpline.splineLength);

            m_SplineLength = m_TrackSpline.splineLength;
        }
    }
}
