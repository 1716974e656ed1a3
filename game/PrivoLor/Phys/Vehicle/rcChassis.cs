using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// The vehicle's body: an rcRBody on the vehicle's transform that also carries the engine
	/// Rigidbody, so speed and isKinematic can be read and set through either.
	/// </summary>
	public class rcChassis : rcVehicleComponent
	{
		[Serializable]
		public class cParams
		{
			/// <summary>
			/// kg
			/// </summary>
			public float	mass			= 700.0f;
			/// <summary>
			/// Local space, metres; kept low so the car does not tip easily.
			/// </summary>
			public Vector3	centreOfMass	= new Vector3(0.0f, 0.25f, 0.0f);
			/// <summary>
			/// Box the inertia is worked out from, metres.
			/// </summary>
			public Vector3	inertiaBoxSize	= new Vector3(1.8f, 0.9f, 4.8f);
			public float	linearDamping	= 0.0f;
			public float	angularDamping	= 0.5f;
		}

		public rcRBody RBody { get { return m_RBody; } }

		public Transform Transform { get { return m_Transform; } }

		Transform	m_Transform;
		rcRBody		m_RBody;
		cParams		m_Params = new cParams();

		public rcChassis(Transform zTransform, bool zKinematic)
		{
			m_Transform = zTransform;
			m_RBody = new rcRBody(zTransform, zKinematic, true);
			Configure(m_Params);
		}

		public void Configure(cParams zParams)
		{
			m_Params = zParams;
			m_RBody.Configure(zParams.mass, zParams.centreOfMass, zParams.linearDamping, zParams.angularDamping, zParams.inertiaBoxSize, true, true);
		}
	}
}
