/*
 * Drives one vehicle in the gates mode. Initialise caches the car type and, for the player, lowers
 * front grip to a share of rear grip. UpdateFixed sends the clamped steer, scaled by the gates
 * gyro steering sensitivity tweak, to the gamepad input at full throttle. When killSteering is
 * set, or for AI cars, UpdateFixed holds the car on its base line offset instead. Crash thresholds
 * are fixed gates tweak values.
 */
using UnityEngine;

public class rcVehicleInputGates_FullAI : rcVehicleInputFullAIBase
{
    public class cInputGates
    {
        public float steer;
        
        public bool killSteering;
    }

    private cInputGates m_InputGates;

    /// <summary>
    /// Kept from Initialise so the car-to-car threshold can be chosen later without the input data.
    /// </summary>
    private rtmCar.CarTypes m_cacheedCarType;
    
    public cInputGates InputGates
    {
        get { return m_InputGates; }
    }

    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_InputGates = new cInputGates();

        m_cacheedCarType = zInput.m_CarType;

        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            // Adjust the grip of the front wheels to under-steer.
            float GripPercentTweak = Mathf.Lerp(zInput.m_Settings.gatesFrontGripPercentOfRear_Low, zInput.m_Settings.gatesFrontGripPercentOfRear_High, rcPlaceable_Vehicle.s_VehUpgradeMod);
            // Example: Low 60, High 80 and upgrade mod 0.5 give 70, so the value here is 0.7. A
            // rear grip of 1.0 then sets both front wheels to 0.7.
            GripPercentTweak /= 100.0f;
            
            PrivoLor.Phys.Vehicle.rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lFrontLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lFrontRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FR] as PrivoLor.Phys.Vehicle.rcWheel;

            // Rear Grip.
            float lRearGrip = lRearLeftWheel.GetGrip();
            float lFrontGrip = lRearGrip * Mathf.Clamp01(GripPercentTweak);
            lFrontLeftWheel.ChangeGrip(lFrontGrip);
            lFrontRightWheel.ChangeGrip(lFrontGrip);
        }
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
        // Setting killSteering skips the gamepad call for a player car and applies the AI line
        // offset to it instead.
        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer && m_InputGates.killSteering == false)
        {
            // The clamped value is stored back, so a steer value set out of range from outside is
            // corrected in place.
            m_InputGates.steer = Mathf.Clamp(m_InputGates.steer, -1.0f, 1.0f);
        
            zInput.m_FullVehicleAI.DoInputGamepad(rcMicroGameTweaks.gates_GyroSteeringSensitivity,
                                                  m_InputGates.steer * rcMicroGameTweaks.gates_GyroSteeringSensitivity,
                                                  1.0f, // <- Throttle
                                                  true,
                                                  false
                                                 );
        }
        else
        {
            // AI Steering.
            zInput.OffsetFromLine = zInput.m_DrivingLineBaseOffset;     
        }
    }

    public override float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        // Every car type shares the Tier0 threshold, the only car-to-car one Gates has.
        switch (m_cacheedCarType)
        {
            case rtmCar.CarTypes.TUTORIAL:  return rcMicroGameTweaks.gates_VehToVehCrashDetectionMPH_Tier0;
            case rtmCar.CarTypes.COMPACT:   return rcMicroGameTweaks.gates_VehToVehCrashDetectionMPH_Tier0;
            case rtmCar.CarTypes.TOURING:   return rcMicroGameTweaks.gates_VehToVehCrashDetectionMPH_Tier0;
            case rtmCar.CarTypes.GT:        return rcMicroGameTweaks.gates_VehToVehCrashDetectionMPH_Tier0;
            default:                        return rcMicroGameTweaks.gates_VehToVehCrashDetectionMPH_Tier0;
        }
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.gates_VehToBarCrashDetectionMPH;
    }
}
