using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// Engine with a stepped gearbox. Gear 0 is reverse, 1 neutral and 2 upwards the forward
	/// gears, so State.gear above 1 drives forwards and below 1 backwards. Engine speed follows
	/// the driven wheels through the gear and final drive and never drops under idle; torque is
	/// flat up to the rev limit and cut above it. In automatic the box shifts up and down between
	/// the forward gears by engine speed.
	/// </summary>
	public class rcDrivetrainGears : rcDrivetrainBase
	{
		[Serializable]
		public class cParams
		{
			/// <summary>
			/// Indexed by gear: reverse, neutral, then the forward gears.
			/// </summary>
			public float[]	gearRatios			= new float[] { -3.0f, 0.0f, 3.2f, 2.4f, 1.9f, 1.55f, 1.3f, 1.1f };
			public float	finalDriveRatio		= 3.5f;
			public float	efficiency			= 0.9f;
			/// <summary>
			/// Newton metres at the crank.
			/// </summary>
			public float	maxTorque			= 450.0f;
			/// <summary>
			/// Drag torque at the crank with the throttle shut, at the rev limit.
			/// </summary>
			public float	engineBrakeTorque	= 60.0f;
			public float	idleRpm				= 4000.0f;
			public float	maxRpm				= 12000.0f;
			public float	shiftUpRpm			= 11000.0f;
			public float	shiftDownRpm		= 6000.0f;
			/// <summary>
			/// Throttle travel per second towards the wanted throttle.
			/// </summary>
			public float	throttleRate		= 5.0f;
		}

		public class cState
		{
			public int		gear				= 2;
			public float	rpm;
		}

		public cState State = new cState();

		cParams m_Params = new cParams();

		const float cRadsPerSec_to_Rpm = 60.0f / (2.0f * Mathf.PI);

		public rcDrivetrainGears(rcChassis zChassis) : base(zChassis)
		{
			State.rpm = m_Params.idleRpm;
		}

		public int NumGears { get { return m_Params.gearRatios.Length; } }

		public void Configure(cParams zParams, rcWheelBase[] zDrivenWheels)
		{
			m_Params = zParams;
			m_DrivenWheels = (zDrivenWheels != null) ? zDrivenWheels : new rcWheelBase[0];
			State.gear = Mathf.Clamp(State.gear, 0, NumGears - 1);
			State.rpm = m_Params.idleRpm;
		}

		public void ShiftUp()
		{
			if (State.gear < NumGears - 1)
			{
				State.gear++;
			}
		}

		public void ShiftDown()
		{
			if (State.gear > 0)
			{
				State.gear--;
			}
		}

		public override void UpdatePhysics(float zDT, int zCurIt, bool zLastIt, bool zApplyForces)
		{
			Input.throttle = Mathf.MoveTowards(Input.throttle, Mathf.Clamp01(Input.wantedThrottle), m_Params.throttleRate * zDT);

			float lOverallRatio = m_Params.gearRatios[State.gear] * m_Params.finalDriveRatio;
			float lWheelRpm = GetDrivenWheelsAngularVelocity() * cRadsPerSec_to_Rpm;
			State.rpm = Mathf.Max(Mathf.Abs(lWheelRpm * lOverallRatio), m_Params.idleRpm);

			if (Input.automatic && State.gear >= 2)
			{
				if (State.rpm > m_Params.shiftUpRpm && State.gear < NumGears - 1)
				{
					ShiftUp();
				}
				else if (State.rpm < m_Params.shiftDownRpm && State.gear > 2)
				{
					ShiftDown();
				}
				lOverallRatio = m_Params.gearRatios[State.gear] * m_Params.finalDriveRatio;
			}

			float lEngineTorque = 0.0f;
			if (State.rpm < m_Params.maxRpm)
			{
				lEngineTorque = Input.throttle * m_Params.maxTorque;
			}
			// With the throttle shut the engine holds the car back, more the faster the wheels turn
			// it; a car at rest is not pulled either way.
			float lTurnedRpm = Mathf.Abs(lWheelRpm * lOverallRatio);
			lEngineTorque -= (1.0f - Input.throttle) * m_Params.engineBrakeTorque * Mathf.Clamp01(lTurnedRpm / m_Params.maxRpm);

			// Engine braking acts against the wheels' turning, whichever way that is.
			float lWheelTorque;
			if (lEngineTorque >= 0.0f)
			{
				lWheelTorque = lEngineTorque * lOverallRatio * m_Params.efficiency;
			}
			else
			{
				lWheelTorque = lEngineTorque * Mathf.Abs(lOverallRatio) * m_Params.efficiency * Mathf.Sign(lWheelRpm);
			}
			SetDriveTorque(lWheelTorque);
		}
	}
}
