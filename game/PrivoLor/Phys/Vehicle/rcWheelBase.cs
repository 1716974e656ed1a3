using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// What every wheel shares: the driver's input to it, what it reports back, and the state the
	/// drivetrain and anti-roll bars work with. Angular velocity is in radians per second, positive
	/// rolling forward.
	/// </summary>
	public abstract class rcWheelBase : rcVehicleComponent
	{
		public class cInput
		{
			/// <summary>
			/// 0 none, 1 full brake torque; larger values brake harder still.
			/// </summary>
			public float brake;
			public float handbrake;
			/// <summary>
			/// -1 full left to 1 full right.
			/// </summary>
			public float steering;
		}

		public class cOutput
		{
			/// <summary>
			/// Rim speed (angular velocity times radius) after the last step, metres per second.
			/// </summary>
			public float newWheelVelocity;
		}

		/// <summary>
		/// -1 not skidding, then 0 mild, 1 medium, 2 major; the vehicle casts this to its skid
		/// effect index.
		/// </summary>
		public enum eSkiddingLevel
		{
			None = -1,
			Mild,
			Medium,
			Major,
		}

		public cInput			Input				= new cInput();
		public cOutput			Output				= new cOutput();
		public eSkiddingLevel	SkiddingLevel		= eSkiddingLevel.None;

		public float			AngularVelocity;
		public float			Radius				= 0.33f;
		/// <summary>
		/// Spin inertia, kg m².
		/// </summary>
		public float			Inertia				= 1.2f;
		/// <summary>
		/// Set by the drivetrain each step, newton metres at the hub.
		/// </summary>
		public float			DriveTorque;

		/// <summary>
		/// Suspension compression in metres, 0 when hanging free.
		/// </summary>
		public float			Compression;
		public bool				IsGrounded;
		public Vector3			ContactPoint;
		public Vector3			ContactNormal		= Vector3.up;

		/// <summary>
		/// The body this wheel carries and pushes on.
		/// </summary>
		public rcChassis Chassis { get { return m_Chassis; } }

		protected rcChassis		m_Chassis;
	}
}
