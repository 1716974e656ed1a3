using UnityEngine;

/// <summary>
/// A camera that chases a car from behind: its position is pulled towards a point m_Distance
/// behind and m_Height above the subject, along the subject's level heading, at the physics rate
/// (FixedUpdateManual), and each frame (UpdateManual) it turns towards a point just above the
/// subject. AwakeManual places it behind the subject at once; it does nothing until then.
/// </summary>
public class rcChaseCamera : rcMonoBehaviourManual
{
	/// <summary>
	/// The object to follow; set before AwakeManual.
	/// </summary>
	public GameObject m_Subject;
	/// <summary>
	/// Metres behind the subject, metres above it, and the height above it that the camera looks
	/// at.
	/// </summary>
	public float m_Distance = 6.0f;
	public float m_Height = 2.2f;
	public float m_LookAtHeight = 1.0f;
	/// <summary>
	/// How quickly the position and the rotation catch up, as the share of the gap closed per
	/// second.
	/// </summary>
	public float m_PositionStiffness = 6.0f;
	public float m_RotationStiffness = 8.0f;

	/// <summary>
	/// True once AwakeManual has placed the camera behind a subject, until CleanUp.
	/// </summary>
	public bool Initialised = false;

	public override void AwakeManual()
	{
		base.AwakeManual();
		if (m_Subject == null)
		{
			Initialised = false;
			return;
		}
		transform.position = getWantedPosition();
		transform.rotation = getWantedRotation();
		Initialised = true;
	}

	public override void FixedUpdateManual()
	{
		base.FixedUpdateManual();
		if (!Initialised || m_Subject == null)
		{
			return;
		}
		float blend = 1.0f - Mathf.Exp(-m_PositionStiffness * Time.fixedDeltaTime);
		transform.position = Vector3.Lerp(transform.position, getWantedPosition(), blend);
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		if (!Initialised || m_Subject == null)
		{
			return;
		}
		float blend = 1.0f - Mathf.Exp(-m_RotationStiffness * zDT);
		transform.rotation = Quaternion.Slerp(transform.rotation, getWantedRotation(), blend);
	}

	/// <summary>
	/// Lets go of the subject; the camera stays where it is and waits for the next AwakeManual.
	/// </summary>
	public void CleanUp()
	{
		Initialised = false;
		m_Subject = null;
	}

	/// <summary>
	/// The subject's heading flattened onto the ground; its forward axis when it points straight up
	/// or down.
	/// </summary>
	private Vector3 getLevelHeading()
	{
		Vector3 forward = m_Subject.transform.forward;
		Vector3 level = new Vector3(forward.x, 0.0f, forward.z);
		if (level.sqrMagnitude < 1e-6f)
		{
			return forward;
		}
		return level.normalized;
	}

	private Vector3 getWantedPosition()
	{
		return m_Subject.transform.position - getLevelHeading() * m_Distance + Vector3.up * m_Height;
	}

	private Quaternion getWantedRotation()
	{
		Vector3 lookAt = m_Subject.transform.position + Vector3.up * m_LookAtHeight;
		Vector3 dir = lookAt - transform.position;
		if (dir.sqrMagnitude < 1e-6f)
		{
			return transform.rotation;
		}
		return Quaternion.LookRotation(dir, Vector3.up);
	}
}
