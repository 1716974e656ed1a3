using System;
using UnityEngine;

namespace PrivoLor.Phys
{
	/// <summary>
	/// A behaviour carrying one rcRBody, stepped from the manual lifecycle: each
	/// FixedUpdateManual splits the fixed step into m_NumIts equal sub-steps and runs
	/// UpdatePhysics for each, the last with zLastIt set. The counters count calls since Awake.
	/// </summary>
	public class rcBodyBase : rcMonoBehaviourManual
	{
		protected rcRBody	m_RBody;
		protected int		m_NumIts				= 1;
		protected int		m_PhysicsUpdateCount;
		protected int		m_FixedUpdateCount;
		protected int		m_UpdateCount;

		public override void AwakeManual()
		{
			base.AwakeManual();

			m_PhysicsUpdateCount = 0;
			m_FixedUpdateCount = 0;
			m_UpdateCount = 0;
		}

		/// <summary>
		/// The default steps the body alone; a subclass adds its own forces first.
		/// </summary>
		protected virtual void UpdatePhysics(float zDT, int zCurIt, bool zLastIt)
		{
			if (m_RBody != null)
			{
				m_RBody.UpdatePhysics_RBody(zDT);
			}
		}

		public override void FixedUpdateManual()
		{
			base.FixedUpdateManual();

			m_FixedUpdateCount++;

			int lNumIts = Mathf.Max(m_NumIts, 1);
			float lDT = Time.fixedDeltaTime / lNumIts;
			for (int lIt = 0; lIt < lNumIts; lIt++)
			{
				UpdatePhysics(lDT, lIt, lIt == lNumIts - 1);
				m_PhysicsUpdateCount++;
			}
		}

		public override void UpdateManual(float zRealDT, float zDT)
		{
			base.UpdateManual(zRealDT, zDT);

			m_UpdateCount++;
		}
	}
}
