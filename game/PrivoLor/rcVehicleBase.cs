using System;
using System.Collections.Generic;
using UnityEngine;
using PrivoLor.Phys;
using PrivoLor.Phys.Vehicle;

namespace PrivoLor
{
	/// <summary>
	/// The physics vehicle: a chassis body with four wheels, a drivetrain, anti-roll bars and aero
	/// parts, which a subclass builds and lists in m_Components. Each FixedUpdateManual steps the
	/// parts in list order and then the body, m_NumIts times with an equal share of the fixed
	/// step, and times how long the car has been in the air or on the ground. The wheel arrays
	/// follow WheelNames: front left, front right, back left, back right.
	/// </summary>
	public class rcVehicleBase : rcMonoBehaviourManual
	{
		public const int WHEEL_FL = 0;
		public const int WHEEL_FR = 1;
		public const int WHEEL_BL = 2;
		public const int WHEEL_BR = 3;

		public static readonly string[] WheelNames = new string[] { "FL", "FR", "BL", "BR" };

		/// <summary>
		/// Seconds since the last wheel left the ground, 0 while any wheel is on it.
		/// </summary>
		public float InAirTime { get; private set; }

		/// <summary>
		/// Seconds since a wheel touched the ground, 0 while every wheel is in the air.
		/// </summary>
		public float OnGroundTime { get; private set; }

		public bool ReverseMode { get { return m_ReverseMode; } }

		/// <summary>
		/// World velocity of the body, metres per second.
		/// </summary>
		public Vector3 Velocity { get { return (m_RBody != null) ? m_RBody.velocity : Vector3.zero; } }

		protected rcChassis					m_Chassis;
		protected rcWheelBase[]				m_Wheels;
		protected rcDrivetrainBase			m_Drivetrain;
		protected rcAntiRollBar				m_AntiRollBarFront;
		protected rcAntiRollBar				m_AntiRollBarRear;
		protected rcAerodynamicResistance	m_AeroRes;
		protected rcDownforce				m_Downforce;
		protected rcRBody					m_RBody;
		protected Collider[]				m_Colliders;
		protected List<rcVehicleComponent>	m_Components		= new List<rcVehicleComponent>();

		/// <summary>
		/// Physics sub-steps per fixed update.
		/// </summary>
		protected int						m_NumIts			= 4;

		/// <summary>
		/// Counted by subclasses, which turn them into rates.
		/// </summary>
		protected int						m_FixedUpdateCount;
		protected int						m_UpdateCount;

		bool								m_ReverseMode;
		bool								m_DebugEnabled;

		public override void AwakeManual()
		{
			base.AwakeManual();

			InAirTime = 0.0f;
			OnGroundTime = 0.0f;
			m_ReverseMode = false;
		}

		public void SetReverseMode(bool zReverse)
		{
			m_ReverseMode = zReverse;
		}

		/// <summary>
		/// Turns on the debug report: the set-up is logged now and gear, speed and engine speed
		/// once a second while the car runs.
		/// </summary>
		public void Debug_Init()
		{
			m_DebugEnabled = true;
			m_DebugTimer = 0.0f;
			Debug.Log(string.Format("rcVehicleBase {0}: {1} parts, {2} wheels, {3} sub-steps", name, m_Components.Count, (m_Wheels != null) ? m_Wheels.Length : 0, m_NumIts));
		}

		float m_DebugTimer;

		public override void FixedUpdateManual()
		{
			base.FixedUpdateManual();

			float lFixedDT = Time.fixedDeltaTime;
			int lNumIts = Mathf.Max(m_NumIts, 1);
			float lDT = lFixedDT / lNumIts;

			for (int lIt = 0; lIt < lNumIts; lIt++)
			{
				bool lLastIt = (lIt == lNumIts - 1);
				for (int i = 0; i < m_Components.Count; i++)
				{
					m_Components[i].UpdatePhysics(lDT, lIt, lLastIt, true);
				}
				if (m_RBody != null)
				{
					m_RBody.UpdatePhysics_RBody(lDT);
				}
			}

			bool lAnyGrounded = false;
			if (m_Wheels != null)
			{
				for (int i = 0; i < m_Wheels.Length; i++)
				{
					lAnyGrounded |= m_Wheels[i].IsGrounded;
				}
			}

			if (lAnyGrounded)
			{
				OnGroundTime += lFixedDT;
				InAirTime = 0.0f;
			}
			else
			{
				InAirTime += lFixedDT;
				OnGroundTime = 0.0f;
			}

			if (m_DebugEnabled)
			{
				m_DebugTimer += lFixedDT;
				if (m_DebugTimer >= 1.0f)
				{
					m_DebugTimer -= 1.0f;
					rcDrivetrainGears lGears = m_Drivetrain as rcDrivetrainGears;
					Debug.Log(string.Format("rcVehicleBase {0}: {1:F1} km/h, gear {2}, {3:F0} rpm, grounded {4}",
						name, Velocity.magnitude * Phys.Math.cMetersPerSec_to_KPH,
						(lGears != null) ? lGears.State.gear : -1, (lGears != null) ? lGears.State.rpm : 0.0f, lAnyGrounded));
				}
			}
		}
	}
}
