using System;
using System.Collections.Generic;
using UnityEngine;
using PrivoLor.Phys.Vehicle;

/// <summary>
/// The handling set-up of one car: the parameters its chassis, wheels, drivetrain, anti-roll bars
/// and aero are configured from. Set-ups are registered by name, and UpdateCurrentSetup copies
/// one into the fields the vehicle reads.
/// </summary>
public class rcVehicleParams : MonoBehaviour
{
	public enum Setups
	{
		Normal,
	}

	public class cSetup
	{
		public rcChassis.cParams				chassis					= new rcChassis.cParams();
		public rcDrivetrainGears.cParams		drivetrain				= new rcDrivetrainGears.cParams();
		public rcWheel.cParams					wheelFront				= new rcWheel.cParams();
		public rcWheel.cParams					wheelRear				= new rcWheel.cParams();
		public rcAntiRollBar.cParams			antiRollBarFront		= new rcAntiRollBar.cParams();
		public rcAntiRollBar.cParams			antiRollBarRear			= new rcAntiRollBar.cParams();
		public rcAerodynamicResistance.cParams	aeroRes					= new rcAerodynamicResistance.cParams();
		public rcDownforce.cParams				downforce				= new rcDownforce.cParams();
		/// <summary>
		/// Highest target speed a computer driver keeps with every wheel off the track.
		/// </summary>
		public float							maxSpeedOffTrackKph		= 100.0f;
	}

	public rcChassis.cParams				ChassisParams;
	public rcDrivetrainGears.cParams		DrivetrainParams;
	public rcWheel.cParams					WheelFrontParams;
	public rcWheel.cParams					WheelRearParams;
	public rcAntiRollBar.cParams			AntiRollBarFrontParams;
	public rcAntiRollBar.cParams			AntiRollBarRearParams;
	public rcAerodynamicResistance.cParams	AeroResParams;
	public rcDownforce.cParams				DownforceParams;
	public float							MaxSpeedOffTrackKph;

	Dictionary<Setups, cSetup>	m_Setups		= new Dictionary<Setups, cSetup>();
	Setups						m_CurrentSetup	= Setups.Normal;

	/// <summary>
	/// Registers every set-up for a car of this kind: a rear-driven car steered by the front
	/// axle, the same for the player and computer cars in every challenge. Registering again
	/// replaces the set-ups.
	/// </summary>
	public void RegisterSetups(bool zIsPlayer, rcRtmVehicleBase.eMicroGame zMicroGame)
	{
		m_Setups.Clear();

		cSetup lNormal = new cSetup();
		lNormal.wheelFront.drive = false;
		lNormal.wheelFront.maxSteerAngleDegs = 20.0f;
		lNormal.wheelFront.maxHandbrakeTorque = 0.0f;
		lNormal.wheelRear.drive = true;
		lNormal.wheelRear.maxSteerAngleDegs = 0.0f;
		lNormal.wheelRear.maxHandbrakeTorque = 3000.0f;
		// The rear takes less of the braking, so the car stays straight under hard braking.
		lNormal.wheelRear.maxBrakeTorque = lNormal.wheelFront.maxBrakeTorque * 0.7f;
		lNormal.antiRollBarRear.stiffness = lNormal.antiRollBarFront.stiffness * 0.75f;
		m_Setups[Setups.Normal] = lNormal;

		UpdateCurrentSetup(m_CurrentSetup);
	}

	/// <summary>
	/// Makes zSetup current. A set-up that was never registered leaves the fields as they are.
	/// </summary>
	public void UpdateCurrentSetup(Setups zSetup)
	{
		cSetup lSetup;
		if (!m_Setups.TryGetValue(zSetup, out lSetup))
		{
			return;
		}

		m_CurrentSetup = zSetup;
		ChassisParams = lSetup.chassis;
		DrivetrainParams = lSetup.drivetrain;
		WheelFrontParams = lSetup.wheelFront;
		WheelRearParams = lSetup.wheelRear;
		AntiRollBarFrontParams = lSetup.antiRollBarFront;
		AntiRollBarRearParams = lSetup.antiRollBarRear;
		AeroResParams = lSetup.aeroRes;
		DownforceParams = lSetup.downforce;
		MaxSpeedOffTrackKph = lSetup.maxSpeedOffTrackKph;
	}
}
