using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// Engine and transmission feeding the driven wheels. The driver asks for wantedThrottle; the
	/// throttle actually applied follows it at a limited rate, and can be cut directly.
	/// </summary>
	public abstract class rcDrivetrainBase : rcVehicleComponent
	{
		public class cInput
		{
			/// <summary>
			/// Automatic gear changes while set.
			/// </summary>
			public bool		automatic		= true;
			/// <summary>
			/// Throttle in use, 0..1.
			/// </summary>
			public float	throttle;
			/// <summary>
			/// Throttle asked for, 0..1.
			/// </summary>
			public float	wantedThrottle;
		}

		public cInput Input = new cInput();

		protected rcWheelBase[]	m_DrivenWheels	= new rcWheelBase[0];

		protected rcDrivetrainBase(rcChassis zChassis)
		{
		}

		/// <summary>
		/// Mean rim angular velocity of the driven wheels, radians per second.
		/// </summary>
		protected float GetDrivenWheelsAngularVelocity()
		{
			if (m_DrivenWheels.Length == 0)
			{
				return 0.0f;
			}

			float lSum = 0.0f;
			for (int i = 0; i < m_DrivenWheels.Length; i++)
			{
				lSum += m_DrivenWheels[i].AngularVelocity;
			}
			return lSum / m_DrivenWheels.Length;
		}

		/// <summary>
		/// Splits zTorque evenly over the driven wheels.
		/// </summary>
		protected void SetDriveTorque(float zTorque)
		{
			if (m_DrivenWheels.Length == 0)
			{
				return;
			}

			float lPerWheel = zTorque / m_DrivenWheels.Length;
			for (int i = 0; i < m_DrivenWheels.Length; i++)
			{
				m_DrivenWheels[i].DriveTorque = lPerWheel;
			}
		}
	}
}
