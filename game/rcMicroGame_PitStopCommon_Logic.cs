/*
 * Runs the shared part of a pit stop for the player's car. On drive-in it brakes once near the end
 * point and then freezes the car. On drive-off it releases the body and hands the car back to its
 * AI on a new spline. UpdateDriveIn_Main is meant to be called each frame until it returns true.
 * Its one-shot brake flag lives on the instance and is never cleared here.
 */
using UnityEngine;

public class rcMicroGame_PitStopCommon_Logic
{
	/// <summary>
	/// Braking starts this far before the drive-in end, e.g. an end of 100 triggers braking at a
	/// track time of 97.5 or beyond.
	/// </summary>
	private const float c_trackTimeMEpsilon = 2.5f;

	private bool m_hasAppliedBreaks;

	public rcMicroGame_PitStopCommon_Logic()
	{
	}

	public bool UpdateDriveIn_Main(float zDT, cCommonPitStopInput_DriveIn zCommonInput)
	{
		bool carHeld = false;
		// Because of the else, the speed check is skipped on the frame the brakes are applied and
		// only runs on later frames.
		if (!this.m_hasAppliedBreaks && zCommonInput.m_PlayerVehicleAI.CentreTrackTimeM >= zCommonInput.m_DriveInEndTrackTimeM - c_trackTimeMEpsilon)
		{
			zCommonInput.m_PlayerVehicleAI.targetBreak = 50f;
			this.m_hasAppliedBreaks = true;
		}
		else if (zCommonInput.m_PlayerVehicle.GetCurrentSpeedMPH() <= 3f)
		{
			// A kinematic body no longer moves under physics, which holds the car in place;
			// UpdateDriveOff_Setup turns this back off.
			zCommonInput.m_PlayerVehicle.GetComponent<Rigidbody>().isKinematic = true;
			carHeld = true;
		}
		// Runs every frame, including after the car is held.
		this.enforceNoRotationOnVehicle(zCommonInput);
		return carHeld;
	}

	public void UpdateDriveOff_Setup(float zDT, cCommonPitStopInput_DriveOff zCommonInput)
	{
		zCommonInput.m_PitStopInput.InputPitStop.ChangeGrip = true;
		zCommonInput.m_PlayerVehicle.GetComponent<Rigidbody>().isKinematic = false;
		zCommonInput.m_PlayerVehicle.GetComponent<Rigidbody>().angularDrag = 0f;
		zCommonInput.m_PlayerVehicle.GetComponent<Rigidbody>().drag = 0f;
		// Clearing drag and brake lets the car pull away; the AI is rebuilt with one target speed
		// so it follows the drive-off spline.
		zCommonInput.m_PlayerVehicleAI.targetBreak = 0f;
        rcFullVehicleAI_Init aiInit = new rcFullVehicleAI_Init();
		aiInit.drivingLine = zCommonInput.m_DriveOffSpline;
		aiInit.targetSpeedsKPH = new float[]
		{ zCommonInput.m_DriveOffSpeed };
		aiInit.DontSetTargetBasedOnSpeed = true;
		aiInit.DisableTargetDPLooping = true;
		aiInit.m_Settings = zCommonInput.m_CachedVehicleSettings;
		aiInit.m_CarType = zCommonInput.m_CachedCarType;
		zCommonInput.m_PlayerVehicle.VehicleAI.Initialise(aiInit);
	}

	/// <summary>
	/// Zeroes only the x Euler angle and keeps the other two, so the car does not tip forward or
	/// back while braking.
	/// </summary>
	private void enforceNoRotationOnVehicle(cCommonPitStopInput_DriveIn zCommonInput)
	{
		Vector3 eulerAngles = zCommonInput.m_PlayerVehicle.transform.rotation.eulerAngles;
		eulerAngles.x = 0f;
		zCommonInput.m_PlayerVehicle.transform.rotation = Quaternion.Euler(eulerAngles);
	}

	/// <summary>
	/// The private parameterless constructor forces callers to supply all three values.
	/// </summary>
	public class cCommonPitStopInput_DriveIn
	{
		public cCommonPitStopInput_DriveIn(rcFullVehicleAI zVehicleAI, rcVehicle_HModel zPlayerVehicle, float zDriveInEndTrackTimeM)
		{
			this.m_PlayerVehicleAI = zVehicleAI;
			this.m_PlayerVehicle = zPlayerVehicle;
			this.m_DriveInEndTrackTimeM = zDriveInEndTrackTimeM;
		}

		private cCommonPitStopInput_DriveIn()
		{
		}

		public rcFullVehicleAI m_PlayerVehicleAI;

		public rcVehicle_HModel m_PlayerVehicle;

		public float m_DriveInEndTrackTimeM;
	}

	public class cCommonPitStopInput_DriveOff
	{
		public cCommonPitStopInput_DriveOff(rcFullVehicleAI zVehicleAI, rcVehicleInputPitStop_FullAI zPitStopInput, rcVehicle_HModel zPlayerVehicle, rcPlaceable_Vehicle zCachedSettings, global::rtmCar.CarTypes zCachedCarType, rcSpline zDriveOffSpline, float zDriveOffSpeed)
		{
			this.m_PlayerVehicleAI = zVehicleAI;
			this.m_PitStopInput = zPitStopInput;
			this.m_PlayerVehicle = zPlayerVehicle;
			this.m_CachedVehicleSettings = zCachedSettings;
			this.m_CachedCarType = zCachedCarType;
			this.m_DriveOffSpline = zDriveOffSpline;
			this.m_DriveOffSpeed = zDriveOffSpeed;
		}

		private cCommonPitStopInput_DriveOff()
		{
		}

		public rcFullVehicleAI m_PlayerVehicleAI;

		public rcVehicleInputPitStop_FullAI m_PitStopInput;

		public rcVehicle_HModel m_PlayerVehicle;

		public rcPlaceable_Vehicle m_CachedVehicleSettings;

		public global::rtmCar.CarTypes m_CachedCarType;

		public rcSpline m_DriveOffSpline;

		public float m_DriveOffSpeed;
	}
}
