using System;
using UnityEngine;

namespace PrivoLor.Phys
{
	/// <summary>
	/// Rigid body integrated by this library, not by the engine: forces and torques are gathered
	/// with AddForce/AddForceAtPosition and applied in UpdatePhysics_RBody, which moves the
	/// transform. A body made with zAttachUnityBody also carries an engine Rigidbody (added if the
	/// object has none); its velocity is the body's velocity, and its isKinematic, useGravity and
	/// drag are honoured, so code that talks to the Rigidbody sees and steers this body.
	/// </summary>
	public class rcRBody
	{
		public static Vector3 cGravity = new Vector3(0.0f, -9.81f, 0.0f);

		public Transform transform;

		public Vector3 velocity
		{
			get { return (m_UnityBody != null) ? m_UnityBody.velocity : m_Velocity; }
			set
			{
				m_Velocity = value;
				if (m_UnityBody != null)
				{
					m_UnityBody.velocity = value;
				}
			}
		}

		/// <summary>
		/// World space, radians per second.
		/// </summary>
		public Vector3 angularVelocity;

		public float Mass { get { return m_Mass; } }

		public bool IsKinematic
		{
			get { return m_Kinematic || (m_UnityBody != null && m_UnityBody.isKinematic); }
		}

		public Vector3 WorldCentreOfMass { get { return transform.TransformPoint(m_CentreOfMassLS); } }

		Rigidbody	m_UnityBody;
		Vector3		m_Velocity;
		float		m_Mass				= 1.0f;
		float		m_InvMass			= 1.0f;
		Vector3		m_CentreOfMassLS;
		Vector3		m_InvInertiaLS		= Vector3.one;
		float		m_LinearDamping;
		float		m_AngularDamping;
		bool		m_CanTranslate		= true;
		bool		m_CanRotate			= true;
		bool		m_Kinematic;

		Vector3		m_Force;
		Vector3		m_Torque;

		public rcRBody(Transform zTransform, bool zKinematic, bool zAttachUnityBody)
		{
			transform = zTransform;
			m_Kinematic = zKinematic;

			if (zAttachUnityBody)
			{
				m_UnityBody = zTransform.GetComponent<Rigidbody>();
				if (m_UnityBody == null)
				{
					m_UnityBody = zTransform.gameObject.AddComponent<Rigidbody>();
					m_UnityBody.useGravity = true;
				}
				m_UnityBody.isKinematic = zKinematic;
			}
		}

		/// <summary>
		/// zSize is the box the inertia is worked out from (a solid box of zMass). The damping
		/// values are fractions of the velocity removed per second.
		/// </summary>
		public void Configure(float zMass, Vector3 zCentreOfMass, float zLinearDamping, float zAngularDamping, Vector3 zSize, bool zTranslate, bool zRotate)
		{
			m_Mass = Mathf.Max(zMass, Math.REAL_APPROX_ZERO);
			m_InvMass = 1.0f / m_Mass;
			m_CentreOfMassLS = zCentreOfMass;
			m_LinearDamping = zLinearDamping;
			m_AngularDamping = zAngularDamping;
			m_CanTranslate = zTranslate;
			m_CanRotate = zRotate;

			Vector3 lInertia = Math.CalcIneritaTensorOfCube(zSize, m_Mass);
			m_InvInertiaLS = new Vector3(InvOrZero(lInertia.x), InvOrZero(lInertia.y), InvOrZero(lInertia.z));
		}

		public void SetKinematic(bool zKinematic)
		{
			m_Kinematic = zKinematic;
			if (m_UnityBody != null)
			{
				m_UnityBody.isKinematic = zKinematic;
			}
			if (zKinematic)
			{
				m_Force = Vector3.zero;
				m_Torque = Vector3.zero;
			}
		}

		public void AddForce(Vector3 zForce)
		{
			m_Force += zForce;
		}

		public void AddForceAtPosition(Vector3 zForce, Vector3 zPosition)
		{
			m_Force += zForce;
			m_Torque += Vector3.Cross(zPosition - WorldCentreOfMass, zForce);
		}

		/// <summary>
		/// Velocity of a world point fixed to the body.
		/// </summary>
		public Vector3 GetPointVelocity(Vector3 zWorldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, zWorldPoint - WorldCentreOfMass);
		}

		/// <summary>
		/// One explicit step: gathered forces change the velocities, the velocities move and turn
		/// the transform about the centre of mass, and the gathered forces are cleared. A kinematic
		/// body drops its forces and stays where it is put.
		/// </summary>
		public void UpdatePhysics_RBody(float zDT)
		{
			if (IsKinematic || zDT <= 0.0f)
			{
				m_Force = Vector3.zero;
				m_Torque = Vector3.zero;
				return;
			}

			Vector3 lComBefore = WorldCentreOfMass;

			if (m_CanTranslate)
			{
				Vector3 lVel = velocity;
				Vector3 lAccel = m_Force * m_InvMass;
				if (m_UnityBody != null && m_UnityBody.useGravity)
				{
					lAccel += cGravity;
				}
				lVel += lAccel * zDT;

				float lDamping = m_LinearDamping + ((m_UnityBody != null) ? m_UnityBody.drag : 0.0f);
				lVel *= 1.0f / (1.0f + zDT * lDamping);
				velocity = lVel;
			}
			else
			{
				velocity = Vector3.zero;
			}

			if (m_CanRotate)
			{
				Quaternion lRot = transform.rotation;
				Quaternion lInvRot = Quaternion.Inverse(lRot);
				Vector3 lTorqueLS = lInvRot * m_Torque;
				Vector3 lAngVelLS = lInvRot * angularVelocity;
				lAngVelLS += Vector3.Scale(lTorqueLS, m_InvInertiaLS) * zDT;
				angularVelocity = lRot * lAngVelLS;

				float lDamping = m_AngularDamping + ((m_UnityBody != null) ? m_UnityBody.angularDrag : 0.0f);
				angularVelocity *= 1.0f / (1.0f + zDT * lDamping);

				float lAngle = angularVelocity.magnitude * zDT;
				if (lAngle > Math.REAL_APPROX_ZERO)
				{
					transform.rotation = Quaternion.AngleAxis(lAngle * Mathf.Rad2Deg, angularVelocity.normalized) * lRot;
				}
			}
			else
			{
				angularVelocity = Vector3.zero;
			}

			// Turning happened about the centre of mass, so the transform is put back under it
			// before the move.
			Vector3 lComAfterTurn = WorldCentreOfMass;
			transform.position += (lComBefore - lComAfterTurn) + velocity * zDT;

			m_Force = Vector3.zero;
			m_Torque = Vector3.zero;
		}

		static float InvOrZero(float zValue)
		{
			return (zValue > Math.REAL_APPROX_ZERO) ? (1.0f / zValue) : 0.0f;
		}
	}
}
