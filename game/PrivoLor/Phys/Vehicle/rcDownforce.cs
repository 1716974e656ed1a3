using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// Wing downforce, growing with the square of the forward speed, pressing the car onto its
	/// wheels at a point between the axles set by the front share.
	/// </summary>
	public class rcDownforce : rcVehicleComponent
	{
		[Serializable]
		public class cParams
		{
			/// <summary>
			/// Lift coefficient times area, m².
			/// </summary>
			public float liftArea		= 2.5f;
			public float airDensity		= 1.225f;
			/// <summary>
			/// Share of the downforce on the front axle, 0..1.
			/// </summary>
			public float frontShare		= 0.45f;
			/// <summary>
			/// Local z of the front and rear axles, metres.
			/// </summary>
			public float frontAxleZ		= 1.6f;
			public float rearAxleZ		= -1.5f;
		}

		rcChassis	m_Chassis;
		cParams		m_Params = new cParams();

		public rcDownforce(rcChassis zChassis)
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

			Transform lXForm = m_Chassis.Transform;
			float lForwardSpeed = Vector3.Dot(m_Chassis.RBody.velocity, lXForm.forward);
			float lForce = 0.5f * m_Params.airDensity * m_Params.liftArea * lForwardSpeed * lForwardSpeed;

			float lZ = Mathf.Lerp(m_Params.rearAxleZ, m_Params.frontAxleZ, m_Params.frontShare);
			Vector3 lPoint = lXForm.TransformPoint(new Vector3(0.0f, 0.0f, lZ));
			m_Chassis.RBody.AddForceAtPosition(-lXForm.up * lForce, lPoint);
		}
	}
}
