/*
 * Drives one vehicle in the corner-overtake mode: Initialise lowers the player car's front grip to
 * a share of its rear grip, and UpdateFixed either sends the player's steer value to the gamepad
 * input at full throttle or holds an AI car on its base line offset. Outside code sets steer and
 * enableInput through InputCornerOvertake, and UpdateFixed reads them each fixed step. Initialise
 * must run first. Crash thresholds are tweak values chosen by championship collision difficulty
 * and track layout.
 */
using UnityEngine;

public class rcVehicleInputCornerOvertake_FullAI : rcVehicleInputFullAIBase
{
    public class cInputCornerOvertake
    {
        public float steer;
        
        public bool enableInput = true;
    }
    
    /// <summary>
    /// Created in Initialise and null until then, so both the property and UpdateFixed depend on
    /// Initialise having run.
    /// </summary>
    private cInputCornerOvertake m_InputCornerOvertake;

    public cInputCornerOvertake InputCornerOvertake
    {
        get { return m_InputCornerOvertake; }
    }
    
    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_InputCornerOvertake = new cInputCornerOvertake();

        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            // Adjust the grip of the front wheels to under-steer.
            PrivoLor.Phys.Vehicle.rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lRearRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BR] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lFrontLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lFrontRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FR] as PrivoLor.Phys.Vehicle.rcWheel;
            
            // On ZalneRen the rear grip is raised by half before the front is derived from it, so
            // both axles end up grippier than on other layouts.
            if (rcObjectMgr.gameController.CurTrackLayout == rcTrackLayout.eLayout.ZalneRen)
            {
                float lRearGrip = lRearLeftWheel.GetGrip();
                lRearGrip = lRearGrip * 1.5f; // Increase rear grip on this layout.
                lRearLeftWheel.ChangeGrip(lRearGrip);
                lRearRightWheel.ChangeGrip(lRearGrip);

                // Front Grip.
                float GripPercentTweak = Mathf.Lerp(zInput.m_Settings.cornerOvertakeFrontGripPercentOfRear_Low, zInput.m_Settings.cornerOvertakeFrontGripPercentOfRear_High, rcPlaceable_Vehicle.s_VehUpgradeMod);
                GripPercentTweak /= 100.0f;
                // Example: a rear grip of 1.0 becomes 1.5 above; with Low 70, High 90 and upgrade
                // mod 0.5 the Lerp gives 80, so the front grip is 1.5 × 0.8 = 1.2. Clamp01 keeps
                // the front grip at or below the raised rear grip.
                float lFrontGrip = lRearGrip * Mathf.Clamp01(GripPercentTweak);
                lFrontLeftWheel.ChangeGrip(lFrontGrip);
                lFrontRightWheel.ChangeGrip(lFrontGrip);
            }
            else
            {
                // Front Grip.
                float GripPercentTweak = Mathf.Lerp(zInput.m_Settings.cornerOvertakeFrontGripPercentOfRear_Low, zInput.m_Settings.cornerOvertakeFrontGripPercentOfRear_High, rcPlaceable_Vehicle.s_VehUpgradeMod);
                GripPercentTweak /= 100.0f;

                // Rear Grip.
                float lRearGrip = lRearLeftWheel.GetGrip();
                // Front grip is the unchanged rear-left grip times the clamped percentage, e.g.
                // 1.0 × 0.8 = 0.8. The rear wheels keep their grip.
                float lFrontGrip = lRearGrip * Mathf.Clamp01(GripPercentTweak);
                lFrontLeftWheel.ChangeGrip(lFrontGrip);
                lFrontRightWheel.ChangeGrip(lFrontGrip);
            }
        }
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            // Player Steering.
            m_InputCornerOvertake.steer = m_InputCornerOvertake.enableInput ? Mathf.Clamp(m_InputCornerOvertake.steer, -1.0f, 1.0f) : 0.0f;
            
            // The sensitivity table is indexed by the current track type cast to int, so it needs
            // an entry for every track type value. The same entry is passed in and also scales the
            // steer.
            zInput.m_FullVehicleAI.DoInputGamepad(rcTrackFactory.s_TrackSteeringSensitivities[(int)rcObjectMgr.gameController.CurTrackType],
                                                  m_InputCornerOvertake.steer * rcTrackFactory.s_TrackSteeringSensitivities[(int)rcObjectMgr.gameController.CurTrackType], 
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
        // Collision difficulty 0 to 4 picks the matching tier. Any other value falls back to the
        // block-mode threshold.
        switch (rtmGameData.Instance.ActiveChampionship.ChampionshipCollisionDifficulty)
        {
            case 0: return rcMicroGameTweaks.cornerOvertake_VehToVehCrashDetectionMPH_Tier0;
            case 1: return rcMicroGameTweaks.cornerOvertake_VehToVehCrashDetectionMPH_Tier1;
            case 2: return rcMicroGameTweaks.cornerOvertake_VehToVehCrashDetectionMPH_Tier2;
            case 3: return rcMicroGameTweaks.cornerOvertake_VehToVehCrashDetectionMPH_Tier3;
            case 4: return rcMicroGameTweaks.cornerOvertake_VehToVehCrashDetectionMPH_Tier4; 
        }
        return rcMicroGameTweaks.block_VehToVehCrashDetectionMPH;
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        // Speedway layouts get their own barrier threshold, and every other layout uses the
        // default corner value.
        return (rcObjectMgr.gameController.CurTrackLayout == rcTrackLayout.eLayout.Speedway) ? rcMicroGameTweaks.cornerOvertake_VehToBarCrashDetectionMPH_CornerSpeedway : rcMicroGameTweaks.cornerOvertake_VehToBarCrashDetectionMPH_CornerDefault;
    }
}
