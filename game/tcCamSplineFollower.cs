/*
 * Moves an object along a centre spline each frame and rolls it so its up vector is perpendicular
 * to both its travel direction and the line from an inside spline to an outside spline. Each
 * spline keeps its own position, found from the object's position and advanced at the same speed.
 * Start places the object and seeds the three positions, and Update then advances them.
 */
using UnityEngine;

public class tcCamSplineFollower : MonoBehaviour 
{
    public rcSpline m_CentreSpline = null;
    public rcSpline m_InsideSpline = null;
    public rcSpline m_OutsideSpline = null;

    /// <summary>
    /// Distance moved along each spline per second, in spline length units.
    /// </summary>
    public float m_CamSpeed = 0.0f;

    /// <summary>
    /// Positions along each spline in length units, i.e. a found normalised time multiplied by that
    /// spline's length.
    /// </summary>
    private float m_camTimeM_Centre;
    private float m_camTimeM_Inside;
    private float m_camTimeM_Outside;
    /// <summary>
    /// Reciprocals of each spline's length, cached once here and never recomputed, so later length
    /// changes are not picked up.
    /// </summary>
    private float m_invSplineLength_Centre;
    private float m_invSplineLength_Inside;
    private float m_invSplineLength_Outside;

	void Start () 
    {
        m_camTimeM_Centre = m_CentreSpline.FindClosestTimeToPoint(transform.position);
        m_camTimeM_Centre *= m_CentreSpline.length;
        m_invSplineLength_Centre = 1.0f / m_CentreSpline.length;
        // Each snap moves the object, so the inside search starts from the centre point and the
        // outside search from the inside point; after Start the object sits on the outside spline.
        transform.position = m_CentreSpline.GetDataPointAtTime(m_camTimeM_Centre * m_invSplineLength_Centre, rcSplineBaked.AddressMode.Wrap).Pos;

        m_camTimeM_Inside = m_InsideSpline.FindClosestTimeToPoint(transform.position);
        m_camTimeM_Inside *= m_InsideSpline.length;
        m_invSplineLength_Inside = 1.0f / m_InsideSpline.length;
        transform.position = m_InsideSpline.GetDataPointAtTime(m_camTimeM_Inside * m_invSplineLength_Inside, rcSplineBaked.AddressMode.Wrap).Pos;
	    
        m_camTimeM_Outside = m_OutsideSpline.FindClosestTimeToPoint(transform.position);
        m_camTimeM_Outside *= m_OutsideSpline.length;
        m_invSplineLength_Outside = 1.0f / m_OutsideSpline.length;
        transform.position = m_OutsideSpline.GetDataPointAtTime(m_camTimeM_Outside * m_invSplineLength_Outside, rcSplineBaked.AddressMode.Wrap).Pos;
    }
	
	void Update () 
    {
        // Center
        m_camTimeM_Centre = m_CentreSpline.FindClosestTimeToPoint(transform.position, m_camTimeM_Centre, 2.0f, 1.0f, 3);
        m_camTimeM_Centre *= m_CentreSpline.length;

        // Advances by speed times frame time, e.g. 20 units per second over 0.05 s adds 1 unit, or
        // 0.0025 of a 400-unit spline; Wrap keeps positions past the end on the spline.
        float targetCamTime_Center = m_camTimeM_Centre + (m_CamSpeed * Time.deltaTime);
        float normTargetCamTime_Center = targetCamTime_Center * m_invSplineLength_Centre;
        rcSplineBaked.DataPoint targetPnt_Centre = m_CentreSpline.GetDataPointAtTime(normTargetCamTime_Center, rcSplineBaked.AddressMode.Wrap);
        
        // Inside
        m_camTimeM_Inside = m_InsideSpline.FindClosestTimeToPoint(transform.position, m_camTimeM_Inside, 2.0f, 1.0f, 3);
        m_camTimeM_Inside *= m_InsideSpline.length;

        float targetCamTime_Inside = m_camTimeM_Inside + (m_CamSpeed * Time.deltaTime);
        float normTargetCamTime_Inside = targetCamTime_Inside * m_invSplineLength_Inside;
        rcSplineBaked.DataPoint targetPnt_Inside = m_InsideSpline.GetDataPointAtTime(normTargetCamTime_Inside, rcSplineBaked.AddressMode.Wrap);

        // Outside
        m_camTimeM_Outside = m_OutsideSpline.FindClosestTimeToPoint(transform.position, m_camTimeM_Outside, 2.0f, 1.0f, 3);
        m_camTimeM_Outside *= m_OutsideSpline.length;

        float targetCamTime_Outside = m_camTimeM_Outside + (m_CamSpeed * Time.deltaTime);
        float normTargetCamTime_Outside = targetCamTime_Outside * m_invSplineLength_Outside;
        rcSplineBaked.DataPoint targetPnt_Outside = m_OutsideSpline.GetDataPointAtTime(normTargetCamTime_Outside, rcSplineBaked.AddressMode.Wrap);

        Vector3 forward = targetPnt_Centre.Pos;
        Vector3 dirToTargetPnt_Centre = (forward - transform.position).normalized;
        Vector3 dirToTargetPnt_InsideToOutside = (targetPnt_Outside.Pos - targetPnt_Inside.Pos).normalized;
        // The cross product of the direction to the centre target and the inside-to-outside
        // direction, so it is perpendicular to both.
        Vector3 up = Vector3.Cross(dirToTargetPnt_Centre, dirToTargetPnt_InsideToOutside).normalized;

        Debug.DrawLine(transform.position, transform.position + dirToTargetPnt_Centre * 2.0f, Color.blue);
        Debug.DrawLine(transform.position, transform.position + dirToTargetPnt_InsideToOutside * 2.0f, Color.red);
        Debug.DrawLine(transform.position, transform.position + up * 2.0f, Color.green);
        
        transform.LookAt(forward, up);

        // The rotation is computed from the old position before the object jumps onto the centre
        // target, so after the first Update it sits on the centre spline.
        transform.position = forward;
	}
}
