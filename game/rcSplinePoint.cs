using UnityEngine;

/// <summary>
/// rcSpline point used to genersate the shape of a rcSpline object.
/// rcSplinePoint objects are connected through parenting to the rcSpline object.
/// </summary>
public class rcSplinePoint:MonoBehaviour {
	/// rcSpline object this rcSplinPoint is attached to
	public rcSpline parentSpline {
		get {
			// Needs a parent; with no parent this throws. It returns null if the parent has no
			// rcSpline.
			return transform.parent.GetComponent<rcSpline>();
		}
	}
	/// Offset of first control point. The control points are forming the slope between this point and the next in the rcSpline.
    public Vector3 bezierControlOffset = new Vector3(0, 0, 5.0f);
}
