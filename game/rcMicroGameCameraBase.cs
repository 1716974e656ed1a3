/*
 * Drives a perspective camera whose field of view comes from a zoom factor and a focus distance,
 * and moves it as a rigid body that translates but does not rotate. UpdateFirst must run before
 * the zoom maths, because it sets the near plane, the aspect ratio and the base height that
 * ComputeZoomFromFov and UpdateByZoom scale by or divide by. UpdateByZoom turns zoom into a field
 * of view and near-plane extents. UpdateNormal goes the other way, from a stored field of view.
 * UpdateProjectionMatrix then builds a frustum from those extents. Optional depth-of-field and
 * motion-blur components are added at wake and tuned by the zoom and framing methods.
 */
using PrivoLor.Phys;
using UnityEngine;

public class rcMicroGameCameraBase : rcBodyBase
{
    public rcRBody RBody
    {
        get { return m_RBody; }
    }

    // PUBLIC

    public Camera UnityCamera;

    public bool WantPostProcessing { get; set; }

    /// <summary>
    /// Declared with new, so these hide base members, and which one runs depends on the static type
    /// of the reference used.
    /// </summary>
    public new int NumIts { get { return m_NumIts; } }

    public new int PhysicsUpdateCount { get { return m_PhysicsUpdateCount; } }

    public new int FixedUpdateCount { get { return m_FixedUpdateCount; } }

    public new int UpdateCount { get { return m_UpdateCount; } }

    public float NearZ { get { return m_NearZ; } }

    public float FarZ { get { return m_FarZ; } }

    /// <summary>
    /// Pixel width divided by pixel height, set in UpdateFirst; it stays 0 until then.
    /// </summary>
    public new float AspectRatioWbyH { get { return m_AspectRatioWbyH; } }

    public float HalfPlateWidth { get { return m_HalfPlateWidth; } }

    public float HalfPlateHeight { get { return m_HalfPlateHeight; } }

    public float FocusDistance { get { return m_FocusDistance; } }

    public float Zoom { get { return m_Zoom; } }

    public float BaseHeight { get { return m_BaseHeight; } }

    public float FovDegs { get { return m_FovDegs; } }

    /// <summary>
    /// Only read when UpdateFirst rebuilds m_BaseHeight, so a change takes effect on its next call.
    /// </summary>
    public float FovBaseDegs { get { return m_FovBaseDegs; } set { m_FovBaseDegs = value; } }

    /// <summary>
    /// Passed to the body only in AwakeManual; this class does not forward later changes to the
    /// existing body.
    /// </summary>
    public float LinearDamping { get { return m_LinearDamping; } set { m_LinearDamping = value; } }

    // PRIVATE

    float m_NearZ;
    float m_FarZ;
    float m_AspectRatioWbyH;
    /// <summary>
    /// Full near-plane height at the base field of view; at 60 degrees and near 0.3 this is
    /// 2·tan(30°)·0.3 ≈ 0.346.
    /// </summary>
    float m_BaseHeight;
    float m_FovDegs;
    float m_FovBaseDegs = 60.0f;
    float m_HalfPlateWidth;
    float m_HalfPlateHeight;
    float m_Zoom;
    float m_FocusDistance;
    float m_LinearDamping = 1.5f;

    rcRtmMotionBlur m_MotionBlur;
    rcRtmDof m_Dof;

    public bool m_MotionBlurOn;
    public bool m_DofOn;

    // METHODS

    public void SetZoom(float zZoom)
    {
        // Stores the value only; field of view and plate extents stay as they are until
        // UpdateByZoom or UpdateNormal runs.
        m_Zoom = zZoom;
    }

    void InitPostProcessing()
    {
        //ENABLING MOTION BLUR ON ZOOM, THIS CAUSES THE SCENE WHEN USING A BLUR SHADER ON RENDER ON TEXTURE.
        m_MotionBlurOn = true;

        m_MotionBlurOn = false;

        m_DofOn = true;

        // Components are added only when the quality setting allows; otherwise both fields stay
        // null and every later post-processing branch is skipped by its null check. With
        // m_MotionBlurOn left false above, only the depth-of-field component is created.
        if (rcQualityController.UseMicroGamePostProccessing)
        {
            if (m_MotionBlurOn)
            {
                m_MotionBlur = gameObject.AddComponent<rcRtmMotionBlur>();
                m_MotionBlur.enabled = true;
            }

            if (m_DofOn)
            {
                m_Dof = gameObject.AddComponent<rcRtmDof>();
                m_Dof.m_MaxBlurSize = 4.0f;
                m_Dof.m_HighResMode = false;
            }
        }
    }

    public void MotionBlur_Clear()
    {
        // Unity's bool conversion of a component is false for null or destroyed objects, so calls
        // before post-processing setup do nothing.
        if (m_MotionBlur)
        {
            m_MotionBlur.ClearObjects();
        }
    }

    public void MotionBlur_Add(rcRtmMotionBlurObject zObject)
    {
        if (m_MotionBlur)
        {
            m_MotionBlur.AddObject(zObject);
        }
    }

    /// <summary>
    /// Also the name of Unity's editor Reset message, so the editor can invoke it when the
    /// component is reset.
    /// </summary>
    public void Reset()
    {
        m_Zoom = 1.0f;
        m_FocusDistance = 2.0f;

        UnityCamera = GetComponent<Camera>();
    }

    public float ComputeZoomFromFov(float zFovDegs, float zFocusDistance)
    {
        // Converts a horizontal FOV to a vertical one through the aspect ratio, then zoom = base
        // height / (tan(half vertical) · near · focus). With aspect 1, 60 degrees and focus 2:
        // 0.577·0.3·2 ≈ 0.346, which equals the base height, giving zoom 1. UpdateByZoom is the
        // inverse of this step.
        var targetVerticalFovDeg = 2.0f * Mathf.Atan(Mathf.Tan(zFovDegs * 0.5f * Mathf.Deg2Rad) / AspectRatioWbyH) * Mathf.Rad2Deg;
        var verticalHalfDisplayAngle = Mathf.Tan(((targetVerticalFovDeg * 0.5f) * Mathf.Deg2Rad)) * 1.0f;
        var verticalDisplayHeight = verticalHalfDisplayAngle * m_NearZ * zFocusDistance;
        var zoom = m_BaseHeight * (1.0f / verticalDisplayHeight);
        return zoom;
    }

    public float ComputeFovFromEdges(Vector3 zLeftEdge, Vector3 zRightEdge)
    {
        // Passes the two edge directions as unit vectors, with world up as the reference axis for
        // the angle.
        return rcMath.Angle(zLeftEdge.normalized, zRightEdge.normalized, Vector3.up);
    }

    /// <summary>
    ///   Zoom Automatically from a 2d sphere
    /// </summary>
    public void ComputeFovEdgesFromSphere(Vector4 zSphere, out Vector3 zLeftEdge, out Vector3 zRightEdge)
    {
        // The sphere is packed as centre in xyz and radius in w.
        Vector3 posA = new Vector3(zSphere.x, zSphere.y, zSphere.z);
        float rad = zSphere.w;

        Vector3 camPos = transform.position;
        // Height is dropped so the side vector stays horizontal; if the centre is straight above
        // or below the camera, the normalized vector is zero and both edges fall on the centre.
        Vector3 toCenter = posA - camPos; toCenter.y = 0.0f;
        Vector3 toCenterNorm = toCenter.normalized;
        // For a view direction of +z, Cross gives (-1,0,0), and the negation makes it (1,0,0), so
        // sideVec points to the right of the camera-to-centre line.
        Vector3 sideVec = -Vector3.Cross(toCenterNorm, Vector3.up).normalized;

        // Both edges are returned as offsets from the camera, one radius to each side of the
        // centre.
        zLeftEdge = posA - sideVec * rad - camPos;
        zRightEdge = posA + sideVec * rad - camPos;

        if (m_Dof)
        {
            // Depth of field focuses on the sphere centre, with an aperture equal to its diameter.
            m_Dof.m_UseFocalPoint = true;
            m_Dof.m_FocalPoint = posA;
            m_Dof.m_Aperture = rad * 2;
        }
    }

    public void UpdateFirst()
    {
        // Near and far are reset to fixed values on each call.
        m_NearZ = 0.3f;
        m_FarZ = 20000.0f;

        Camera cam = GetComponent<Camera>();
        m_AspectRatioWbyH = (float)cam.pixelWidth / cam.pixelHeight;
        m_BaseHeight = 2.0f * Mathf.Tan(m_FovBaseDegs * Mathf.Deg2Rad * 0.5f) * m_NearZ;
    }

    public void UpdateByZoom(float zZoom, float zFocusDistance)
    {
        m_Zoom = zZoom;
        m_FocusDistance = zFocusDistance;

        // This is the tangent of the half vertical angle, and it needs zoom·focus to be nonzero.
        // With base height 0.346, zoom 2 and focus 2: 1.155/4 ≈ 0.289, which gives a field of view
        // of about 32.2 degrees.
        float verticalHalfDisplayAngle = m_BaseHeight / m_NearZ / (zZoom * zFocusDistance);
        m_FovDegs = Mathf.Atan(verticalHalfDisplayAngle * 1) * 2 * Mathf.Rad2Deg;
        // Half extents of the image plate at the near plane; UpdateProjectionMatrix uses them as
        // frustum bounds.
        m_HalfPlateWidth = verticalHalfDisplayAngle * m_NearZ * m_AspectRatioWbyH;
        m_HalfPlateHeight = verticalHalfDisplayAngle * m_NearZ;

        GetComponent<Camera>().fieldOfView = m_FovDegs;

        if (m_Dof)
        {
            // Blur grows as the zoom drops below 1: zoom 1 gives 1, and zoom 0.5 gives 1 + (2 −
            // 1)·4 = 5.
            m_Dof.m_MaxBlurSize = 1.0f + ((1.0f / m_Zoom) - 1.0f) * 4.0f;
            // Both switches compare floats exactly, so only a zoom of exactly 1.0 counts as
            // unzoomed: depth of field turns off and motion blur turns on.
            m_Dof.enabled = (m_Zoom != 1.0f);
        }

        if (m_MotionBlur)
        {
            m_MotionBlur.enabled = (m_Zoom == 1.0f);
        }
    }

    public void UpdateNormal()
    {
        // Works from the stored m_FovDegs instead of the zoom, then derives the focus distance
        // from it.
        float fov_rad = m_FovDegs * Mathf.Deg2Rad;
        float half_angle_tan = Mathf.Tan(fov_rad * 0.5f);
        m_HalfPlateWidth = half_angle_tan * m_NearZ * m_AspectRatioWbyH;
        m_HalfPlateHeight = half_angle_tan * m_NearZ;
        // Because m_HalfPlateHeight = tan·near, this reduces to 2·near/zoom whatever the FOV,
        // giving 0.6 at zoom 1.
        m_FocusDistance = m_HalfPlateHeight * 2 / (m_Zoom * half_angle_tan);

        GetComponent<Camera>().fieldOfView = m_FovDegs;
    }

    public void UpdateProjectionMatrix()
    {
        // Symmetric frustum from the plate extents; one of the Update methods must have run first,
        // or the extents are zero.
        Matrix4x4 projMatrix = rcMath.PerspectiveOffCenter(-m_HalfPlateWidth, m_HalfPlateWidth, -m_HalfPlateHeight, m_HalfPlateHeight, m_NearZ, m_FarZ);
        // Assigning projectionMatrix replaces the matrix Unity builds from fieldOfView.
        GetComponent<Camera>().projectionMatrix = projMatrix;
    }

    #region UNITY FUNCTIONS

    public override void AwakeManual()
    {
        base.AwakeManual();

        // WantPostProcessing has to be set before this call for the components to be created.
        if (WantPostProcessing)
        {
            InitPostProcessing();
        }

        Reset();
        {
            // Mass 1, centre of mass at the origin, no angular damping; the body may translate but
            // not rotate.
            m_RBody = new rcRBody(transform, false, false);
            const float mass = 1.0f;
            Vector3 com = Vector3.zero;
            const float angular_damping = 0.0f;
            Vector3 scale = Vector3.one;

            var translate = true;
            var rotate = false;

            m_RBody.Configure(mass, com, m_LinearDamping, angular_damping, scale, translate, rotate);
        }
    }

    public override void StartManual()
    {
        base.StartManual();
    }

    protected override void UpdatePhysics(float zDT, int zCurIt, bool zLastIt)
    {
        // Each physics iteration steps the body by its time slice.
        m_RBody.UpdatePhysics_RBody(zDT);
    }

    public override void FixedUpdateManual()
    {
        base.FixedUpdateManual();
    }

    public override void UpdateManual(float zRealDT, float zDT)
    {
        base.UpdateManual(zRealDT, zDT);
    }

    public override void LateUpdateManual()
    {
        base.LateUpdateManual();
    }

    #endregion
}
