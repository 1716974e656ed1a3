/*
 * Drives one vehicle on the starting grid. The player car gets front grip fixed at 80% of rear
 * grip and steers through the gamepad input at full throttle. AI cars follow their base line
 * offset plus a random offset that outside code sets or adds to. Initialise caches the car type,
 * which later selects the car-to-car crash threshold tier.
 */
using UnityEngine;

public class rcVehicleInputStartingGrid_FullAI : rcVehicleInputFullAIBase
{
    public class cInputStartingGrid
    {
        public float steer;
    }

    private cInputStartingGrid m_InputStartingGrid;

    /// <summary>
    /// Read only by the AI branch of UpdateFixed, which adds it to the base offset every fixed
    /// step. It starts at zero and builds up through AddRandomOffset.
    /// </summary>
    private float m_RandomOffset;

    private rtmCar.CarTypes m_cachedCarType;

    public cInputStartingGrid InputStartingGrid
    {
        get { return m_InputStartingGrid; }
    }

    public float CurRandomOffset
    {
        get { return m_RandomOffset; }
    }

    public void SetRandomOffset(float zOffset)
    {
        m_RandomOffset = zOffset;
    }

    public void AddRandomOffset(float zOffset)
    {
        // Repeated calls add up, e.g. 0.5 and then -0.2 leaves 0.3 when the offset started at
        // zero.
        m_RandomOffset += zOffset;
    }

    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_InputStartingGrid = new cInputStartingGrid();

        m_cachedCarType = zInput.m_CarType;

        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            // Front Grip.
            float GripPercentTweak = 80.0f;
            GripPercentTweak /= 100.0f;
            
            // Rear Grip.
            PrivoLor.Phys.Vehicle.rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lFrontLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lFrontRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FR] as PrivoLor.Phys.Vehicle.rcWheel;
            float lRearGrip = lRearLeftWheel.GetGrip();
            // Example: a rear-left grip of 1.0 gives 0.8 on both front wheels. The rear wheels are
            // unchanged.
            float lFrontGrip = lRearGrip * Mathf.Clamp01(GripPercentTweak);
            lFrontLeftWheel.ChangeGrip(lFrontGrip);
            lFrontRightWheel.ChangeGrip(lFrontGrip);
        }
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            // The clamped value is stored back, so a steer value set out of range is corrected in
            // place before it is scaled by the starting-grid gyro sensitivity.
            m_InputStartingGrid.steer = Mathf.Clamp(m_InputStartingGrid.steer, -1.0f, 1.0f);
            
            zInput.m_FullVehicleAI.DoInputGamepad(rcMicroGameTweaks.startingGrid_GyroSteeringSensitivity,
                                                  m_InputStartingGrid.steer * rcMicroGameTweaks.startingGrid_GyroSteeringSensitivity,
                                                  1.0f, // <- Throttle
                                                  true,
                                                  false
                                                 );
        }
        else
        {
            zInput.OffsetFromLine = zInput.m_DrivingLineBaseOffset + m_RandomOffset;
        }
    }

    public override float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        // Tutorial, Compact, Touring and GT map to Tiers 0 to 3, and any other car type uses
        // Tier4.
        switch (m_cachedCarType)
        {
            case rtmCar.CarTypes.TUTORIAL:  return rcMicroGameTweaks.startingGrid_VehToVehCrashDetectionMPH_Tier0;
            case rtmCar.CarTypes.COMPACT:   return rcMicroGameTweaks.startingGrid_VehToVehCrashDetectionMPH_Tier1;
            case rtmCar.CarTypes.TOURING:   return rcMicroGameTweaks.startingGrid_VehToVehCrashDetectionMPH_Tier2;
            case rtmCar.CarTypes.GT:        return rcMicroGameTweaks.startingGrid_VehToVehCrashDetectionMPH_Tier3;
            default:                        return rcMicroGameTweaks.startingGrid_VehToVehCrashDetectionMPH_Tier4;
        }
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.startingGrid_VehToBarCrashDetectionMPH;
    }
}
