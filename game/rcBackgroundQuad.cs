/*
 * Tints the four corners of a quad mesh with separate colours and scales the quad to the UI's
 * effective screen width and to the UI root's active height minus a crop border at the top and
 * bottom. Awake runs Initialise only when m_InitialsieOnAwake is set; otherwise a caller must pass
 * the camera in.
 */
using UnityEngine;

public class rcBackgroundQuad : rcMonoBehaviourManual {
	
	public Transform m_UIRoot;
	public Color m_TopLeftColour;
	public Color m_TopRightColour;
	public Color m_BottomLeftColour;
	public Color m_BottomRightColour;
	public Camera m_Camera;
	public float yCropBorder;
    public bool m_InitialsieOnAwake;
    public bool m_Debug;

    public float scaleMultiplier = 1.0f;

	// Use this for initialization
	public void Awake () {

        if (m_InitialsieOnAwake)
        {
            Initialise(m_Camera);
        }
	}

    public void Initialise(Camera zCamera)
    {
        Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
        Vector3[] vertices = mesh.vertices;
        Color[] colours = new Color[vertices.Length];

        // Indices 0 to 3 take bottom-left, top-right, bottom-right and top-left in that order, so
        // the mesh needs at least four vertices laid out that way.
        colours[0] = m_BottomLeftColour;
        colours[1] = m_TopRightColour;
        colours[2] = m_BottomRightColour;
        colours[3] = m_TopLeftColour;

        // Mesh
        mesh.colors = colours;

        // Camera
        m_Camera = zCamera;

        Vector3 scaleFactor = Vector3.one;

        UIRoot root = rcObjectMgr.gameController.CommonScreenUI.uiRoot.GetComponent<UIRoot>();
        // The height drops by the border twice: an activeHeight of 720 with yCropBorder 20 gives
        // 680.
        scaleFactor = new Vector3((float)rtmLeaderboardHelper.GetScreenEffectiveWidth(root, rcObjectMgr.gameController.CommonScreenUI.uiPanel), root.activeHeight - (yCropBorder * 2), 1.0f);

        transform.localScale = scaleFactor;
    }
}
