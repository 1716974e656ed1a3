using UnityEngine;

// IMPORTANT: DO NOT COMMIT EXECUTE IN EDIT MODE REMAINING ON! (Unless need to permanently enable for a prefab)
[ExecuteInEditMode]
public class rcRTMSplineObject : MonoBehaviour
{
    // ┌──────────────────────────────────────────────────────┐
    // │	     Real-Time-Movement on a spline (RTM).          │
    // └──────────────────────────────────────────────────────┘
    public float splineTime;
    public rcSpline spline;

    virtual protected rcSpline GetSpline()
    {
        return null;
    }

    /// <summary>
    /// Only in the editor, outside play mode, this snaps the object to the nearest point on the
    /// spline and faces it along the tangent. In play mode it does nothing.
    /// </summary>
    void Update()
    {
        rcSpline lSpline = spline;

        if (Application.isPlaying == true) // Define separate routine, even if it means duplicates. Cleaner. :D
        {
        }
        else if (Application.isEditor == true)
        {
            if (lSpline == null)
            {
                // No local settings. Pick from car.
                lSpline = GetSpline();

                if (lSpline == null)
                {
                    return;
                }
            }

            splineTime = lSpline.FindClosestTimeToPoint(transform.position, null);
            rcSplineBaked.DataPoint zDataPoint = lSpline.GetDataPointAtTime(splineTime, rcSplineBaked.AddressMode.Clamp);

            transform.position = zDataPoint.Pos;
            transform.forward = zDataPoint.Tangent;
        }
    }
}
