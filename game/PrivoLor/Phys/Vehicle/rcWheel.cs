using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// A suspended, steerable wheel with a friction-circle tyre. Each step it finds the ground
	/// under its hub (the engine's raycast, or the y = 0 floor plane when s_useFloorPlaneRaycast is
	/// set), pushes the body up with a spring and damper, spins with the drive and brake torques,
	/// and grips the road: the tyre asks for the force that would stop the rim slipping and the
	/// wheel sliding sideways within the step, and gets at most grip times the load.
	/// </summary>
	public class rcWheel : rcWheelBase
	{
		[Serializable]
		public class cParams
		{
			/// <summary>
			/// Whether the drivetrain turns this axle.
			/// </summary>
			public bool		drive				= false;
			public float	radius				= 0.33f;
			public float	inertia				= 1.2f;
			/// <summary>
			/// Friction coefficient of the tyre on tarmac.
			/// </summary>
			public float	grip				= 2.0f;
			/// <summary>
			/// Travel up and down from the hub's rest position, metres.
			/// </summary>
			public float	suspensionTravel	= 0.08f;
			/// <summary>
			/// N/m and N s/m.
			/// </summary>
			public float	springRate			= 90000.0f;
			public float	damperRate			= 6000.0f;
			public float	maxSteerAngleDegs	= 0.0f;
			/// <summary>
			/// Newton metres at full brake and full handbrake input.
			/// </summary>
			public float	maxBrakeTorque		= 2500.0f;
			public float	maxHandbrakeTorque	= 0.0f;
		}

		/// <summary>
		/// Global: when set, every wheel finds the ground on the world's y = 0 plane instead of by
		/// raycast against colliders.
		/// </summary>
		public static bool s_useFloorPlaneRaycast = false;

		/// <summary>
		/// A crash leaves this share of the configured grip.
		/// </summary>
		public static float cCrashGripScale = 0.5f;

		/// <summary>
		/// Fraction of the sideways sliding that one step removes; below 1 keeps the four wheels
		/// from over-correcting one another.
		/// </summary>
		const float cLateralRelaxation = 0.5f;

		/// <summary>
		/// Sliding speeds, metres per second, at which the skid levels start.
		/// </summary>
		const float cSkidMildSpeed		= 1.5f;
		const float cSkidMediumSpeed	= 4.0f;
		const float cSkidMajorSpeed		= 8.0f;

		Transform				m_Hub;
		Transform				m_Model;
		rcVehicle_HModel		m_Vehicle;
		cParams					m_Params		= new cParams();
		float					m_Grip;
		float					m_MassShare		= 175.0f;
		float					m_SpinDegs;

		public rcWheel(Transform zHub, Transform zModel, rcChassis zChassis, rcVehicle_HModel zVehicle)
		{
			m_Hub = zHub;
			m_Model = zModel;
			m_Chassis = zChassis;
			m_Vehicle = zVehicle;
			Configure(m_Params, 4);
		}

		public void Configure(cParams zParams, int zNumWheels)
		{
			m_Params = zParams;
			m_Grip = zParams.grip;
			Radius = zParams.radius;
			Inertia = zParams.inertia;
			m_MassShare = m_Chassis.RBody.Mass / Mathf.Max(zNumWheels, 1);
		}

		public float GetGrip()
		{
			return m_Grip;
		}

		public void ChangeGrip(float zGrip)
		{
			m_Grip = zGrip;
		}

		public void ChangeGripDueToCrash()
		{
			m_Grip = m_Params.grip * cCrashGripScale;
		}

		public override void UpdatePhysics(float zDT, int zCurIt, bool zLastIt, bool zApplyForces)
		{
			if (zDT <= 0.0f)
			{
				return;
			}

			rcRBody lBody = m_Chassis.RBody;
			Transform lChassisXForm = m_Chassis.Transform;
			Vector3 lUp = lChassisXForm.up;

			float lSteerDegs = Mathf.Clamp(Input.steering, -1.0f, 1.0f) * m_Params.maxSteerAngleDegs;
			Quaternion lHeading = lChassisXForm.rotation * Quaternion.AngleAxis(lSteerDegs, Vector3.up);
			Vector3 lForward = lHeading * Vector3.forward;
			Vector3 lSide = lHeading * Vector3.right;

			// Suspension: the ray starts one travel above the hub and reaches one travel below
			// the tyre's rest contact.
			Vector3 lOrigin = m_Hub.position + lUp * m_Params.suspensionTravel;
			float lRestDist = m_Params.suspensionTravel + m_Params.radius;
			float lRayLength = lRestDist + m_Params.suspensionTravel;

			float lHitDist;
			Vector3 lHitPoint;
			Vector3 lHitNormal;
			bool lHit = CastToGround(lOrigin, -lUp, lRayLength, out lHitDist, out lHitPoint, out lHitNormal);

			float lPrevCompression = Compression;
			Compression = lHit ? Mathf.Min(Mathf.Max(lRestDist - lHitDist, 0.0f), 2.0f * m_Params.suspensionTravel) : 0.0f;
			IsGrounded = lHit && Compression > 0.0f;

			float lSuspensionForce = 0.0f;
			if (IsGrounded)
			{
				ContactPoint = lHitPoint;
				ContactNormal = lHitNormal;
				float lCompressionVel = (Compression - lPrevCompression) / zDT;
				lSuspensionForce = Mathf.Max(0.0f, m_Params.springRate * Compression + m_Params.damperRate * lCompressionVel);
			}
			else
			{
				ContactPoint = m_Hub.position - lUp * m_Params.radius;
			}

			// Spin: drive torque first, then the brakes, which slow the wheel but never turn it
			// backwards.
			AngularVelocity += DriveTorque / Inertia * zDT;

			float lBrakeTorque = Mathf.Max(0.0f, Input.brake) * m_Params.maxBrakeTorque + Mathf.Max(0.0f, Input.handbrake) * m_Params.maxHandbrakeTorque;
			float lBrakeDelta = lBrakeTorque / Inertia * zDT;
			if (Mathf.Abs(AngularVelocity) <= lBrakeDelta)
			{
				AngularVelocity = 0.0f;
			}
			else
			{
				AngularVelocity -= Mathf.Sign(AngularVelocity) * lBrakeDelta;
			}

			float lLongForce = 0.0f;
			float lLatForce = 0.0f;
			float lSlideSpeed = 0.0f;

			if (IsGrounded && zApplyForces)
			{
				// The tyre works in the ground's plane; the spring pushes along the ground's normal.
				lForward = (lForward - ContactNormal * Vector3.Dot(lForward, ContactNormal)).normalized;
				lSide = (lSide - ContactNormal * Vector3.Dot(lSide, ContactNormal)).normalized;

				Vector3 lPointVel = lBody.GetPointVelocity(ContactPoint);
				float lVelForward = Vector3.Dot(lPointVel, lForward);
				float lVelSide = Vector3.Dot(lPointVel, lSide);

				float lSlip = AngularVelocity * Radius - lVelForward;

				// Forces that would take out the rim slip and the sideways slide in this step.
				lLongForce = lSlip * Inertia / (Radius * Radius * zDT);
				lLatForce = -lVelSide * m_MassShare / zDT * cLateralRelaxation;

				float lLimit = m_Grip * lSuspensionForce;
				float lWanted = Mathf.Sqrt(lLongForce * lLongForce + lLatForce * lLatForce);
				if (lWanted > lLimit)
				{
					float lScale = (lWanted > Math.REAL_APPROX_ZERO) ? (lLimit / lWanted) : 0.0f;
					lLongForce *= lScale;
					lLatForce *= lScale;
					lSlideSpeed = Mathf.Sqrt(lSlip * lSlip + lVelSide * lVelSide);
				}

				// The road pushes back on the rim.
				AngularVelocity -= lLongForce * Radius / Inertia * zDT;

				lBody.AddForceAtPosition(lForward * lLongForce + lSide * lLatForce + ContactNormal * lSuspensionForce, ContactPoint);
			}

			// Without the road pushing back, an undriven wheel simply rolls with the body.
			if (!zApplyForces && !m_Params.drive)
			{
				AngularVelocity = Vector3.Dot(lBody.GetPointVelocity(ContactPoint), lForward) / Radius;
			}

			if (lSlideSpeed > cSkidMajorSpeed)
			{
				SkiddingLevel = eSkiddingLevel.Major;
			}
			else if (lSlideSpeed > cSkidMediumSpeed)
			{
				SkiddingLevel = eSkiddingLevel.Medium;
			}
			else if (lSlideSpeed > cSkidMildSpeed)
			{
				SkiddingLevel = eSkiddingLevel.Mild;
			}
			else
			{
				SkiddingLevel = eSkiddingLevel.None;
			}

			Output.newWheelVelocity = AngularVelocity * Radius;

			m_SpinDegs = Math.Wrap(m_SpinDegs + AngularVelocity * zDT * Mathf.Rad2Deg, 0.0f, 360.0f);
			if (zLastIt && m_Model != null && !(m_Vehicle != null && m_Vehicle.IsFarAway))
			{
				m_Model.localRotation = Quaternion.Euler(m_SpinDegs, lSteerDegs, 0.0f);
			}
		}

		/// <summary>
		/// Distance along zDir to the ground, if it lies within zLength, with the point hit and the
		/// ground's normal there.
		/// </summary>
		static bool CastToGround(Vector3 zOrigin, Vector3 zDir, float zLength, out float zDist, out Vector3 zPoint, out Vector3 zNormal)
		{
			zDist = 0.0f;
			zPoint = Vector3.zero;
			zNormal = Vector3.up;

			if (s_useFloorPlaneRaycast)
			{
				if (zDir.y > -Math.REAL_APPROX_ZERO)
				{
					return false;
				}
				float lDist = zOrigin.y / -zDir.y;
				if (lDist < 0.0f || lDist > zLength)
				{
					return false;
				}
				zDist = lDist;
				zPoint = zOrigin + zDir * lDist;
				return true;
			}

			RaycastHit lHit;
			if (Physics.Raycast(new Ray(zOrigin, zDir), out lHit, zLength))
			{
				zPoint = lHit.point;
				if (lHit.normal.sqrMagnitude > 0.0f)
				{
					zNormal = lHit.normal.normalized;
				}
				zDist = Vector3.Dot(lHit.point - zOrigin, zDir);
				return true;
			}
			return false;
		}
	}
}
