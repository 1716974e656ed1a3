using UnityEngine;

/// <summary>
/// Stores the build settings of a spline path plane or fence style mesh shaped by a rcSpline object.
/// </summary>
public class rcSplinePathMesh : MonoBehaviour {
	/// The rcSpline to define the general shape of the rcSplinePathMesh object.
	public rcSpline spline;
	/// The mesh generated for the spline path
	public Mesh mesh;

	//### Stored build settings ###
	/// Do the spline Mesh should have a collider
	[HideInInspector]
	public bool[] addCollider = new bool[1];
	/// Do the spline Mesh normals need smoothing
	[HideInInspector]
	public bool[] smoothNormals = new bool[1];
	/// Scale X uvs over full spline
	[HideInInspector]
	public bool[] towersUVs = new bool[1];
	/// Size of each mesh segment.
	[HideInInspector]
	public float[] stepSize = {0.5f};

	#region rc road
	/// <summary>
	/// Road settings. Width defaults to 4, every V texture scale to 1, and all other widths,
	/// offsets and flags to 0 or false.
	/// </summary>
	[HideInInspector]
	public float[] roadWidth = {4f};
	[HideInInspector]
	public bool[] roadCenterSplit = new bool[1];
	[HideInInspector]
	public float[] roadTexScaleV = {1f};
	[HideInInspector]
	public float[] roadMiddleLineWidth = new float[1];
	[HideInInspector]
	public float[] roadMiddleLineTexScaleV = {1f};
	/// <summary>
	/// Left and right edge strips have their own width, U mirroring, V scale and Y offset. A width
	/// of 0 is the default.
	/// </summary>
	[HideInInspector]
	public float[] leftEdgeWidth = new float[1];
	[HideInInspector]
	public bool[] leftEdgeTexMirrorU = new bool[1];
	[HideInInspector]
	public float[] leftEdgeTexScaleV = {1f};
	[HideInInspector]
	public float[] leftEdgeYOffset = new float[1];
	[HideInInspector]
	public float[] rightEdgeWidth = new float[1];
	[HideInInspector]
	public bool[] rightEdgeTexMirrorU = new bool[1];
	[HideInInspector]
	public float[] rightEdgeTexScaleV = {1f};
	[HideInInspector]
	public float[] rightEdgeYOffset = new float[1];
	#endregion
}
