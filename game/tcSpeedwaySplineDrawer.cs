/*
 * Turns a finger gesture into a drawn line. While a gesture is in progress, its world points are
 * resampled at even spacing, built into a baked spline and passed to a spline drawer. Awake
 * registers the input and adds the helper components before Update uses them.
 */
using System.Collections.Generic;
using UnityEngine;

public class tcSpeedwaySplineDrawer : MonoBehaviour 
{
    /// <summary>
    /// Resampling spacing is half the line width, 1.8 * 0.5 = 0.9; C# constants may refer to one
    /// declared after them.
    /// </summary>
    private const float c_SpacedPointsSegmentLength = c_VisibleLineWidth * 0.5f;
    private const float c_VisibleLineWidth = 1.8f;

    public Material m_LineMaterial = null;
    public Camera m_Camera = null;

    private rcSplineDrawer m_SplineDrawer = null;

    private rcInputManager.Gesture m_Gesture = null;
    private rcInputManager.TouchArea m_TouchArea = null;

    private rcSpacedPoints m_SpacedPoints = null;
    private rcSplineBaked m_SplineBaked = null;

    public tcSpeedwaySplineDrawer()
    {
    }

	void Awake () 
    {
        // The touch area and gesture come from the game controller's input manager, which must
        // already exist when Awake runs.
        m_TouchArea = rcObjectMgr.gameController.InputManager.RegTouchArea();

        m_Gesture = rcObjectMgr.gameController.InputManager.RegGesture();
        m_Gesture.WorldCamera = m_Camera;
        m_Gesture.Reset();
        m_Gesture.EnableTouch();
        
        m_TouchArea.Enable(true);

        m_SpacedPoints = gameObject.AddComponent<rcSpacedPoints>();
        // Capacities are fixed here: 128 spaced points, and 256 baked points holding position,
        // direction, camera distance and vertex data.
        m_SpacedPoints.Allocate(128);

        m_SplineDrawer = gameObject.AddComponent<rcSplineDrawer>();
        m_SplineDrawer.SetMaterial(m_LineMaterial);

        m_SplineBaked = gameObject.AddComponent<rcSplineBaked>();

        m_SplineBaked.AllocatePoints(256, rcSplineBaked.DataFlags.Pos | rcSplineBaked.DataFlags.Dir | rcSplineBaked.DataFlags.CamDistance | rcSplineBaked.DataFlags.Vertex);
        m_SplineBaked.bakedSeperation[0] = 0.5f;
	}

    void Update()
    {
        runLineLogic();
    }

    private void runLineLogic()
    {
        if (m_Gesture.GestureStarted && !m_Gesture.GestureEnded)
        {
            List<Vector3> points = m_Gesture.GetWorldPoints();
            Vector3[] pnts = points.ToArray();

            m_SpacedPoints.Build(pnts, pnts.Length, c_SpacedPointsSegmentLength);

            bool isSplineClosed;
            bool buildSplineSuccess = m_SpacedPoints.BuildSpline_PileupAvoid(m_SplineBaked, 0.0f, 0.0f, out isSplineClosed);

            // When the build fails, the drawer is not updated this frame.
            if(buildSplineSuccess)
            {
                m_SplineDrawer.Set(m_SplineBaked, c_VisibleLineWidth, c_SpacedPointsSegmentLength, Vector3.zero, 0.02f);
            }
        }
    }  
}
