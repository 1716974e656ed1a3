using System;
using UnityEngine;

namespace PrivoLor.Phys.Vehicle
{
	/// <summary>
	/// One part of a vehicle model (chassis, wheel, drivetrain, anti-roll bar, aero). The vehicle
	/// keeps its parts in one list and steps them in list order once per physics sub-step, then
	/// steps the body. zLastIt marks the last sub-step of a fixed update; with zApplyForces false a
	/// part updates its own state but pushes nothing onto the body.
	/// </summary>
	public abstract class rcVehicleComponent
	{
		public virtual void UpdatePhysics(float zDT, int zCurIt, bool zLastIt, bool zApplyForces)
		{
		}
	}
}
