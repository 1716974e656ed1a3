using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// Links the suspension of a left and right wheel: the difference in their compression pushes
	/// the more compressed side up and the other down, which resists body roll in corners. Acts
	/// only while both wheels are on the ground.
	/// </summary>
	public class rcAntiRollBar : rcVehicleComponent
	{
		[Serializable]
		public class cParams
		{
			/// <summary>
			/// Newtons per metre of compression difference.
			/// </summary>
			public float stiffness = 40000.0f;
		}

		rcWheelBase	m_WheelLeft;
		rcWheelBase	m_WheelRight;
		cParams		m_Params = new cParams();

		public rcAntiRollBar(rcWheelBase zWheelLeft, rcWheelBase zWheelRight)
		{
			m_WheelLeft = zWheelLeft;
			m_WheelRight = zWheelRight;
		}

		public void Configure(cParams zParams)
		{
			m_Params = zParams;
		}

		public override void UpdatePhysics(float zDT, int zCurIt, bool zLastIt, bool zApplyForces)
		{
			rcChassis lChassis = m_WheelLeft.Chassis;
			if (!zApplyForces || lChassis == null || !m_WheelLeft.IsGrounded || !m_WheelRight.IsGrounded)
			{
				return;
			}

			float lForce = (m_WheelLeft.Compression - m_WheelRight.Compression) * m_Params.stiffness;
			Vector3 lUp = lChassis.Transform.up;

			lChassis.RBody.AddForceAtPosition(lUp * lForce, m_WheelLeft.ContactPoint);
			lChassis.RBody.AddForceAtPosition(-lUp * lForce, m_WheelRight.ContactPoint);
		}
	}
}
