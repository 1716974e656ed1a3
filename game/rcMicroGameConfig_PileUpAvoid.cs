/*
 * Holds tuning values for a pile-up-avoid micro game, mostly camera timings, offsets, zoom limits
 * and speeds, plus a track width that only the editor gizmo here reads. When the object is drawn
 * in the editor, it looks for a child named Vehicle_Player and finds the spline that matches that
 * vehicle's driving line. It then takes the point on that spline closest to the vehicle and draws
 * a red line across the track there, m_TrackWidth wide.
 */
using UnityEngine;

public class rcMicroGameConfig_PileUpAvoid : rcMicroGameConfig
{
    public float        CameraStartZRotation;
    public float        CameraTransitionTime    = 1.1f;
    public float        CameraStartOffset       = -12f;
    public float        CameraTargetHeight      = 30.0f;
    public float        CameraTargetOffset      = -5f;
    public float        CameraTransitionSpeed   = 20f;
    public float        CameraSlowMoTime        = 2.0f;
    public float        CameraStartZoom         = 3f;
    public float        CameraMaxEndZoom        = 15f;
    public float        ThresholdBeforeEndZoom  = 50.0f;
    public float        EndZoomSpeed            = 50;
    public float        CameraFollowSpeed       = 75;
    /// <summary>
    /// Full width; the gizmo puts half of it on each side of the spline point.
    /// </summary>
    public float m_TrackWidth = 18f;

 void  OnDrawGizmos()
 {
     // Debug helper for showing track width

     Transform p = transform.Find("Vehicle_Player");
     // Transform.Find with a plain name searches only direct children, so the player vehicle must
     // sit right under this object.
     if (p != null)
     {
         rcPlaceable_Vehicle v = p.GetComponent<rcPlaceable_Vehicle>();
         if (v != null)
         {
             rcPlaceable_Vehicle.eDrivingLine drivingLine = v.drivingLine;
             rcSpline spline = getSplineFromTracklayout(drivingLine);
             if (spline != null)
             {
                 // Two-step lookup: first the spline time nearest the vehicle's world position,
                 // then the baked position and tangent at that time.
                 float zTimeOnTrack = spline.FindClosestTimeToPoint(v.transform.position);
                 rcSplineBaked.DataPoint dataPoint = spline.GetDataPointAtTime(zTimeOnTrack);
                 Vector3 position = dataPoint.Pos;
                 Vector3 tangent = dataPoint.Tangent.normalized;
                 // Crossing the tangent with world up gives a horizontal sideways axis; for
                 // tangent (0,0,1) it is (-1,0,0), so with width 18 the edges land 9 units either
                 // side on x. A vertical tangent would give a zero vector and both edges would
                 // collapse onto the point.
                 Vector3 lateral = Vector3.Cross(tangent, Vector3.up).normalized;
                 Vector3 trackEdgeLeft = position + lateral * (-m_TrackWidth / 2.0f);
                 Vector3 trackEdgeRight = position + lateral * (m_TrackWidth / 2.0f);
                 Gizmos.color = Color.red;
                 Gizmos.DrawLine(trackEdgeLeft, trackEdgeRight);
             }
         }
     }
 }

 private rcSpline getSplineFromTracklayout(rcPlaceable_Vehicle.eDrivingLine zDrivingLine)
 {
     // Searched on every gizmo draw, and takes whichever single layout Unity returns.
     rcTrackLayout t = FindObjectOfType<rcTrackLayout>();

     if (t != null)
     {
         if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.CentreLine)
         {
             return t.m_CentreLine;
         }
         else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.RacingLine)
         {
             return t.RacingLine;
         }
         else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.OutsideLine)
         {
             return t.OutsideLine;
         }
         else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.InsideLine)
         {
             return t.InsideLine;
         }
         else if (zDrivingLine == rcPlaceable_Vehicle.eDrivingLine.ZalneRenRunway)
         {
             return t.ZalneRenRunway;
         }
     }

     // Reached with no layout or an unmatched driving line; the gizmo then draws nothing.
     return null;
 }
}
