using UnityEngine;

/// <summary>
/// Block mode: the master opponent comes up behind the player and overtakes on one side; the
/// player swipes to block it. side is the lane, 1 left, -1 right, 0 the driving line; the mode
/// logic sets the lanes and the opponent's braking, and this input turns them into line offsets,
/// grip and the opponent's target speed.
/// </summary>
public class rcVehicleInputBlock_FullAI : rcVehicleInputFullAIBase
{
    /// <summary>
    /// Width of one lane step, metres.
    /// </summary>
    private const float c_LaneOffsetM = 3.0f;

    /// <summary>
    /// Seconds the opponent takes to ease back onto the line from the side it braked on.
    /// </summary>
    private const float c_BrakeSteerReturnTime = 1.0f;

    public class cInputBlock
    {
        public class Player
        {
            /// <summary>
            /// Set once the opponent has picked its side; the player's block counts from then.
            /// </summary>
            public bool inBlockWindow;
        }

        public class AI
        {
            public float distToPlayer;

            public float targetSpeedKPH;
            public float wantedTargetSpeedKPH;

            /// <summary>
            /// The opponent follows the player's lane once it has reacted to the swipe.
            /// </summary>
            public bool isTracking;
            /// <summary>
            /// A feint towards the other side before the real move.
            /// </summary>
            public bool doDummyMovement;
            public bool overtakeOnLeft;
            /// <summary>
            /// Running in the player's slipstream until it brakes.
            /// </summary>
            public bool isSlipstreaming;

            public bool isBraking;
            /// <summary>
            /// Set with isBraking; the braking rear grip is applied once and this is cleared.
            /// </summary>
            public bool isBrakingOnce;
            /// <summary>
            /// Seconds since the braking began.
            /// </summary>
            public float brakeTimeLine;
            public float brakingRearGrip;
            /// <summary>
            /// The lane the opponent left when it braked; it eases back from that side.
            /// </summary>
            public float brakeSteerMul;
            public bool doneSecondBrake;
        }

        public int side;
        /// <summary>
        /// Half a lane to one side, -1, 0 or 1, while the opponent waits to commit.
        /// </summary>
        public int halfSide;
        /// <summary>
        /// Extra offset in metres for the feint.
        /// </summary>
        public int dummyLaneOffset;

        public Player pl;
        public AI ai;
    }

    private cInputBlock m_InputBlock;

    public cInputBlock InputBlock
    {
        get { return m_InputBlock; }
    }

    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_InputBlock = new cInputBlock();

        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            m_InputBlock.pl = new cInputBlock.Player();
            m_InputBlock.pl.inBlockWindow = false;
        }
        else
        {
            m_InputBlock.ai = new cInputBlock.AI();
            // Starts at float.MaxValue so any measured distance compares as smaller.
            m_InputBlock.ai.distToPlayer = float.MaxValue;
            m_InputBlock.ai.targetSpeedKPH = zInput.m_AI.targetSpeedKPH;
            m_InputBlock.ai.wantedTargetSpeedKPH = zInput.m_AI.targetSpeedKPH;
            m_InputBlock.ai.doDummyMovement = true;
            m_InputBlock.ai.overtakeOnLeft = Random.Range(0.0f, 1.0f) < 0.5f;
            m_InputBlock.ai.isSlipstreaming = true;

            PrivoLor.Phys.Vehicle.rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BL] as PrivoLor.Phys.Vehicle.rcWheel;
            m_InputBlock.ai.brakingRearGrip = lRearLeftWheel.GetGrip();
        }
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
        m_InputBlock.side = Mathf.Clamp(m_InputBlock.side, -1, 1);
        m_InputBlock.halfSide = Mathf.Clamp(m_InputBlock.halfSide, -1, 1);

        // Side 1 is left, and a positive line offset is to the right, hence the minus.
        float lLanes = m_InputBlock.side;
        float lExtraM = 0.0f;

        if (m_InputBlock.ai != null)
        {
            cInputBlock.AI lAI = m_InputBlock.ai;

            lLanes += 0.5f * m_InputBlock.halfSide;
            lExtraM = m_InputBlock.dummyLaneOffset;

            if (lAI.isBraking)
            {
                lAI.isSlipstreaming = false;
                lAI.brakeTimeLine += zDT;

                if (lAI.isBrakingOnce)
                {
                    PrivoLor.Phys.Vehicle.rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BL] as PrivoLor.Phys.Vehicle.rcWheel;
                    PrivoLor.Phys.Vehicle.rcWheel lRearRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BR] as PrivoLor.Phys.Vehicle.rcWheel;
                    lRearLeftWheel.ChangeGrip(lAI.brakingRearGrip);
                    lRearRightWheel.ChangeGrip(lAI.brakingRearGrip);
                    lAI.isBrakingOnce = false;
                }

                // Eases from the lane it braked in back to the line.
                lLanes += lAI.brakeSteerMul * (1.0f - Mathf.Clamp01(lAI.brakeTimeLine / c_BrakeSteerReturnTime));
            }
        }

        zInput.OffsetFromLine = -(lLanes * c_LaneOffsetM + lExtraM) + zInput.m_DrivingLineBaseOffset;
    }

    public override float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.block_VehToVehCrashDetectionMPH;
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        // No barrier threshold of its own: the vehicle keeps the one it has.
        return zCurSpeedMPH;
    }
}
