/*
 * Sets up one vehicle for the pile-up avoid mode, all of it in Initialise. Every car gets its base
 * line offset. AI cars copy the steering-kill, slow-motion, camera-move and braking-lockup
 * settings into the state object. The player car gets a forward target offset and lower grip on
 * all four wheels. UpdateFixed does nothing, so these values stay as Initialise left them unless
 * outside code changes them through InputPileUpAvoid.
 */
using PrivoLor;
using PrivoLor.Phys;
using PrivoLor.Phys.Vehicle;
using UnityEngine;

public class rcVehicleInputPileUpAvoid_FullAI : rcVehicleInputFullAIBase
{
    public class cInputPileUpAvoid
    {
        public class AI
        {
            public bool doBrakingLockupLeft;
            public bool doBrakingLockupRight;
            public float doBrakingLockupUntilKPH;
            public bool isBrakingTimeBased;
            public float brakingLockupTime;
        }
        
        public bool killSteering;
        public float killSteeringAtTime;
        
        public float slowMoAtSpeed;
        public float moveCamAtSpeed;

        /// <summary>
        /// Created only for AI cars, and left null for the player.
        /// </summary>
        public AI ai;
    }

    private cInputPileUpAvoid m_InputPileUpAvoid;

    public cInputPileUpAvoid InputPileUpAvoid
    {
        get { return m_InputPileUpAvoid; }
    }

    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_InputPileUpAvoid = new cInputPileUpAvoid();

        zInput.OffsetFromLine = zInput.m_DrivingLineBaseOffset;

        if (!zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            m_InputPileUpAvoid.killSteering = zInput.m_Settings.killSteering;
            m_InputPileUpAvoid.killSteeringAtTime = zInput.m_Settings.killSteeringTime;

            // Both speeds are interpolated between their Low and High settings by the vehicle
            // upgrade mod, which Mathf.Lerp clamps to 0..1.
            m_InputPileUpAvoid.slowMoAtSpeed = Mathf.Lerp(zInput.m_Settings.pileupSlowTimeAtCrashSpeed_Low, zInput.m_Settings.pileupSlowTimeAtCrashSpeed_High, rcPlaceable_Vehicle.s_VehUpgradeMod);
            m_InputPileUpAvoid.moveCamAtSpeed = Mathf.Lerp(zInput.m_Settings.pileupMoveCamAtCrashSpeed_Low, zInput.m_Settings.pileupMoveCamAtCrashSpeed_High, rcPlaceable_Vehicle.s_VehUpgradeMod);

            m_InputPileUpAvoid.ai = new cInputPileUpAvoid.AI();

            m_InputPileUpAvoid.ai.doBrakingLockupLeft = zInput.m_Settings.pileUpAvoidBrakingLockupLeft;
            m_InputPileUpAvoid.ai.doBrakingLockupRight = zInput.m_Settings.pileUpAvoidBrakingLockupRight;
            // The setting is in MPH and is stored in KPH, e.g. 30 MPH becomes about 48.3 KPH.
            m_InputPileUpAvoid.ai.doBrakingLockupUntilKPH = zInput.m_Settings.pileUpAvoidBrakingLockupUntilMPH * PrivoLor.Phys.Math.cMPH_to_KPH;
            m_InputPileUpAvoid.ai.isBrakingTimeBased = zInput.m_Settings.pileUpAvoidUseTimeBasedBrakingLockup;
            m_InputPileUpAvoid.ai.brakingLockupTime = zInput.m_Settings.pileupAvoidBrakingLockupAfterTime;
        }
        else
        {
            // Set only for the player; AI cars keep whatever forward offset they already had.
            zInput.ForwardTargetOffsetM = 10.0f;

            float lGripPercent = Mathf.Lerp(zInput.m_Settings.pileUpAvoidGripPercent_Low, zInput.m_Settings.pileUpAvoidGripPercent_High, rcPlaceable_Vehicle.s_VehUpgradeMod);
            lGripPercent /= 100.0f;
            
            rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BL] as rcWheel;
            rcWheel lRearRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_BR] as rcWheel;
            rcWheel lFrontLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FL] as rcWheel;
            rcWheel lFrontRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[rcVehicleBase.WHEEL_FR] as rcWheel;

            // Unlike the other modes, each axle is scaled from its own grip, read from the left
            // wheel and applied to both sides. For example, 90% turns a front grip of 1.0 into 0.9
            // and a rear grip of 1.2 into 1.08. Because of Clamp01, grip can only fall or stay the
            // same.
            float lNewFrontGrip = Mathf.Clamp01(lGripPercent) * lFrontLeftWheel.GetGrip();
            float lNewRearGrip = Mathf.Clamp01(lGripPercent) * lRearLeftWheel.GetGrip();
            
            lFrontLeftWheel.ChangeGrip(lNewFrontGrip);
            lFrontRightWheel.ChangeGrip(lNewFrontGrip);
            
            lRearLeftWheel.ChangeGrip(lNewRearGrip);
            lRearRightWheel.ChangeGrip(lNewRearGrip);
        }
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
    }

    public override float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.pileUpAvoid_VehToVehCrashDetectionMPH;
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.pileUpAvoid_VehToBarCrashDetectionMPH;
    }
}
