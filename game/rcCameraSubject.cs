using UnityEngine;

/// <summary>
/// Wraps a GameObject for the camera. zSubject must not be null, and the velocity getters need it
/// to carry a Rigidbody.
/// </summary>
public class rcCameraSubject
{
    private GameObject m_subject;
    private Rigidbody m_rigidbody;

    public rcCameraSubject(GameObject zSubject)
    {
        m_subject = zSubject;
        m_rigidbody = zSubject.GetComponent<Rigidbody>();
    }

    public Transform GetTransform
    {
        get { return m_subject.transform; }
    }

    /// <summary>
    /// The linear velocity of the object, in the world's reference frame.
    /// </summary>
    public Vector3 GetLinearVelocity
    {
        get { return m_rigidbody.velocity; }
    }

    /// <summary>
    /// A matrix that gives the axes of the ground plane. When the camera is not airborne, it will locked to this frame.
    /// </summary>
    public Matrix4x4 GetGroundAxes
    {
        get
        {
            // Always identity, so the ground axes are the world axes.
            return Matrix4x4.identity;
        }
    }

    /// <summary>
    /// The linear (non-rotational) velocity of the object, in the object's ground reference frame.
    /// </summary>
    public Vector3 GetGroundVelocity
    {
        get
        {
            // Rotates world velocity into the subject's own axes, ignoring position and scale;
            // moving straight ahead at 10 gives (0, 0, 10). Uses the transform's rotation, not
            // GetGroundAxes.
            return GetTransform.InverseTransformDirection(GetLinearVelocity);
        }
    }

    /// <summary>
    /// True if car is a bike and currently powersliding.
    /// </summary>
    public bool GetIsPowersliding
    {
        get
        {
            // This and the getters below are constants: never powersliding, always zero.
            return false;
        }
    }

    public float GetPowerslidingTime
    {
        get
        {
            return 0f;
        }
    }

    public float GetSideslipDEG
    {
        get
        {
            return 0f;
        }
    }

    public float GetInAirTime
    {
        get
        {
            return 0f;
        }
    }

    public float GetTimeToLanding
    {
        get
        {
            return 0f;
        }
    }

    public float GetHighSpeedScale
    {
        get
        {
            return 0f;
        }
    }

}
