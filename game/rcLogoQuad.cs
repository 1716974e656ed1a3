using UnityEngine;

public class rcLogoQuad : rcMonoBehaviourManual {
	
	public Transform m_UIRoot;
	public Color m_LeftColour;
	public Color m_RightColour;
	public Camera m_Camera;
    public bool m_InitialsieOnAwake;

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

        // Left colour on vertices 0 and 3 and right on 1 and 2 gives a horizontal gradient. The
        // mesh needs at least four vertices.
        colours[0] = m_LeftColour;
        colours[1] = m_RightColour;
        colours[2] = m_RightColour;
        colours[3] = m_LeftColour;

        // Mesh
        mesh.colors = colours;

        // Camera
        m_Camera = zCamera;

        // We're using orthographic, therefore the quad fits the camera's viewing angle.
        // Make Quad fill Camera screen space resolution (may not be how mesh was created)
        Vector3 scaleFactor = Vector3.one;
    
        //QuadScreenSpace = Camera veiw width * aspect ratio
        scaleFactor.y = m_Camera.orthographicSize * 2.0f;
        // Orthographic size 5 on a 1920x1080 screen gives y 10 and x about 17.78.
        scaleFactor.x = (scaleFactor.y * Screen.width) / Screen.height;
        scaleFactor *= scaleMultiplier;

        // Dividing by the UI root's scale cancels it for the child. A zero scale counts as 1 to
        // avoid dividing by zero.
        float xScale = m_UIRoot.localScale.x==0.0f?1.0f:m_UIRoot.localScale.x;
        float yScale = m_UIRoot.localScale.y==0.0f?1.0f:m_UIRoot.localScale.y;
        scaleFactor = new Vector3(scaleFactor.x/xScale, scaleFactor.y/yScale, 1.0f);

        transform.localScale = scaleFactor;
    }
}
