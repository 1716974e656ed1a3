/*
 * Records one swipe from touch input as world-space points, resamples it into evenly spaced curve
 * points, and can copy that curve into a baked spline. UpdateManual waits for a touch-down in
 * TouchArea. It then samples touch 0 each frame until that touch lifts or disappears, resamples at
 * 0.5-unit steps and sets SwipeAvailable. After that, updates return at once until Reset is
 * called. BuildSpline reads the curve, so it belongs after SwipeAvailable turns true. TouchArea
 * and GameCamera are used without null checks and must be set first.
 */
using UnityEngine;
//-----------------------------------------------------------------------------
public class rcSwipeController : rcMonoBehaviourManual
{
    //-----------------------------------------
    public rcInputManager.TouchArea TouchArea { get; set; }
    public Camera GameCamera { get; set; }

    /// <summary>
    /// Once true, this stays true until Reset and blocks further sampling.
    /// </summary>
    public bool SwipeAvailable { get; private set; }
    //-----------------------------------------
    bool swipeStarted;
    struct RawPoint
    {
        public Vector2 screenPos;
        public Vector3 worldPos;

        /// <summary>
        /// Divides by the screen size, so a touch at x 540 on a 1080-wide screen gives 0.5.
        /// </summary>
        public Vector2 screenPosNormalized
        {
            get { return new Vector2(screenPos.x / Screen.width, screenPos.y / Screen.height); }
        }
    }

    int rawPointCount = 0;
    /// <summary>
    /// This has a fixed capacity of 64 samples; when it is full, further samples are dropped, but
    /// lifting the touch still ends the swipe.
    /// </summary>
    RawPoint[] rawPoints = new RawPoint[64];

    public class Curve
    {
        public int pointCount;
        /// <summary>
        /// Resampling stops adding points once all 256 slots are used.
        /// </summary>
        public Vector3[] worldPos = new Vector3[256];
    }

    public Curve curve = new Curve();

    protected rcDebug dbg = new rcDebug();

	public void Reset()
    {
        SwipeAvailable = false;
        swipeStarted = false;
        rawPointCount = 0;
        curve.pointCount = 0;
        dbg.Clear();
    }
    //=================================================================================================================
    public override void UpdateManual(float zRealDT, float zDT)
    {
        if(SwipeAvailable)   return;

        if(!swipeStarted)
        {
            // Any touch going down starts the swipe, but only touch 0 is sampled afterwards.
            for(int i = 0; i < TouchArea.Count; i++)
            {
                var touch = TouchArea.GetTouch(i);

                if(touch.down)
                {
                    swipeStarted = true;
                }
            }
        }
        if(!swipeStarted) return;

        rcInputManager.TouchArea.Touch swipeTouch = null;
        if(TouchArea.Count != 0)
        {
            swipeTouch = TouchArea.GetTouch(0);
        }

        if(swipeTouch != null && rawPointCount < rawPoints.Length && swipeTouch != null)
        {
           
            float distFromCamera = 0.01f;

            var inputWordPos = rcCameraUtils.GetInputWorldSpacePositionHorizontal(GameCamera,
                                                                            new Vector3(swipeTouch.pixelPos.x, swipeTouch.pixelPos.y, 0), distFromCamera);

            rawPoints[rawPointCount].screenPos = new Vector2(swipeTouch.pixelPos.x, swipeTouch.pixelPos.y);
            rawPoints[rawPointCount].worldPos = inputWordPos;
            rawPointCount++;
        }
        // A lifted or vanished touch finishes the swipe and converts the raw samples into the
        // curve.
        if(swipeTouch == null || swipeTouch.up)
        {
            swipeStarted = false;
            float curveSampleDist = 0.5f;
            float sampleDistAccumulator = 0;

            curve.pointCount = 0;
            curve.worldPos[curve.pointCount++] = rawPoints[0].worldPos;

            // Fit a curve to the input data;
            Vector3 pathPos = curve.worldPos[0];
            for(int i = 0; i < rawPointCount - 1; ++i)
            {
                if(curve.pointCount > curve.worldPos.Length - 1)  break;

                Vector3 startPos = rawPoints[i].worldPos;
                Vector3 endPos = rawPoints[i + 1].worldPos;

                Vector3 dirToEnd = endPos - startPos;
                float distToEnd = dirToEnd.magnitude;
                // Adds the distance left over from the previous segment, since the accumulator
                // holds it negated. For example, a 1.2 segment emits two points and carries 0.2,
                // so a following 0.4 segment counts as 0.6 and emits one point.
                distToEnd -= sampleDistAccumulator;
                while(distToEnd > curveSampleDist)
                {
                    if(curve.pointCount > curve.worldPos.Length - 1)  break;

                    dirToEnd.Normalize();
                    // Steps from the last emitted point along the current segment's direction
                    // rather than from startPos, so spacing stays exactly 0.5.
                    pathPos = pathPos + (dirToEnd * curveSampleDist);

                    curve.worldPos[curve.pointCount++] = pathPos;

                    distToEnd -= curveSampleDist;
                }
                sampleDistAccumulator = -distToEnd;
            }

            SwipeAvailable = true;
        }
        dbg.Clear();
        DebugLines();
    }

    public bool BuildSpline(rcSplineBaked zSpline)
    {
        // Fails when the curve exceeds the spline's capacity, or has under two points and so gives
        // no direction for a tangent.
        if(curve.pointCount > zSpline.maxDataPoints) return false;
        if(curve.pointCount < 2) return false;

        for(int i = 0; i < curve.pointCount; ++i)
        {
            zSpline.dataPoints_Pos[i] = curve.worldPos[i];
        }
        zSpline.numDataPoints = curve.pointCount;
        zSpline.dataFlags |= rcSplineBaked.DataFlags.Pos;

        for(int i = 0; i < curve.pointCount - 1; ++i)
        {
            Vector3 toNext = curve.worldPos[i + 1] - curve.worldPos[i];
            Vector3 dirToNext = toNext.normalized;

            zSpline._dataPoints_Tangent[i] = dirToNext;
        }
        int lastIndex = curve.pointCount;
        // The last point has no successor, so it copies its predecessor's tangent.
        zSpline._dataPoints_Tangent[lastIndex - 1] = zSpline._dataPoints_Tangent[lastIndex - 2];

        zSpline.dataFlags |= rcSplineBaked.DataFlags.Tangent;

        float alpha = .5f;
        for(int i = 0; i < curve.pointCount; ++i)
        {
            // Fades from opaque green toward red; with 4 points, i=2 gives t=0.5 and colour (0.5,
            // 0.5, 0, 0.5), and t never reaches 1.
            float t = (float)i / (float)curve.pointCount;
            alpha = 1 - t;

            zSpline._dataPoints_Color[i] = Color.Lerp(new Color(0,1,0, alpha), new Color(1,0,0, alpha), t);
        }
        zSpline.dataFlags |= rcSplineBaked.DataFlags.Color;

        return true;
    }
    

    //=================================================================================================================
    void OnRenderObject()
    {
        if(dbg != null) 
            dbg.Draw();
    }

    void DebugLines()
    {
    }
    //=================================================================================================================
}
