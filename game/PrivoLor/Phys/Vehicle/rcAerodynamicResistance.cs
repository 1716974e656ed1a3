using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// Air drag on the body, against its velocity and growing with its square, plus a small
	/// rolling resistance, both at the centre of mass.
	/// </summary>
	public class rcAerodynamicResistance : rcVehicleComponent
	{
		[Serializable]
		public class cParams
		{
			/// <summary>
			/// Drag coefficient times frontal area, m².
			/// </summary>
			public float dragArea				= 0.9f;
			/// <summary>
			/// kg/m³
			/// </summary>
			public float airDensity				= 1.225f;
			/// <summary>
			/// Newtons per metre per second of speed.
			/// </summary>
			public float rollingResistance		= 12.0f;
		}

		rcChassis	m_Chassis;
		cParams		m_Params = new cParams();

		public rcAerodynamicResistance(rcChassis zChassis)
		{
			m_Chassis = zChassis;
		}

		public void Configure(cParams zParams)
		{
			m_Params = zParams;
		}

		public override void UpdatePhysics(float zDT, int zCurIt, bool zLastIt, bool zApplyForces)
		{
			if (!zApplyForces)
			{
				return;
			}

			Vector3 lVel = m_Chassis.RBody.velocity;
			float lSpeed = lVel.magnitude;
			if (lSpeed < Math.REAL_APPROX_ZERO)
			{
				return;
			}

			float lDrag = 0.5f * m_Params.airDensity * m_Params.dragArea * lSpeed * lSpeed + m_Params.rollingResistance * lSpeed;
			m_Chassis.RBody.AddForce(-lVel * (lDrag / lSpeed));
		}
	}
}
