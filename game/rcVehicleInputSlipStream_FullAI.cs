/*
 * Controls lane choice, and for the player also target speed, in the slipstream mode. Outside code
 * sets side through InputSlipStream. Each fixed step clamps side to -1..1 and moves the car that
 * many lane offsets from its base line. For the player, side 0 sets the target to the slipstream
 * speed, and any other side eases the target back toward the slow target speed.
 */
using UnityEngine;

public class rcVehicleInputSlipStream_FullAI : rcVehicleInputFullAIBase
{
    public class cInputSlipStream
    {
        public class Player
        {
            public float slowTargetSpeedKPH;
            public float slipStreamSpeedKPH;
            public float targetSpeedKPH;

            public bool isInFront;
        }
        
        public class AI
        {
            public float distToPlayer;
        }
        
        public int side;

        public Player pl;
        /// <summary>
        /// Initialise creates only one of these: pl for the player and ai for AI cars. The other
        /// stays null.
        /// </summary>
        public AI ai;
    }

    private cInputSlipStream m_InputSlipStream;

    public cInputSlipStream InputSlipStream
    {
        get { return m_InputSlipStream; }
    }
    
    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_InputSlipStream = new cInputSlipStream();

        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            m_InputSlipStream.pl = new cInputSlipStream.Player();
            m_InputSlipStream.pl.targetSpeedKPH = zInput.m_AI.targetSpeedKPH;
            m_InputSlipStream.pl.slowTargetSpeedKPH = zInput.m_AI.targetSpeedKPH;
            m_InputSlipStream.pl.slipStreamSpeedKPH = zInput.m_Settings.SlipStreamSpeedKPH;
            m_InputSlipStream.pl.isInFront = false;
        }
        else
        {
            m_InputSlipStream.ai = new cInputSlipStream.AI();
            m_InputSlipStream.ai.distToPlayer = float.MaxValue;
        }

        // Applied to player and AI cars alike.
        zInput.ForwardTargetOffsetM = 40.0f;
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
        m_InputSlipStream.side = Mathf.Clamp(m_InputSlipStream.side, -1, 1);

        if (zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer)
        {
            if (m_InputSlipStream.side == 0)
            {
                m_InputSlipStream.pl.targetSpeedKPH = m_InputSlipStream.pl.slipStreamSpeedKPH;

                // No slipstream, if hit someone.
                if (zInput.m_PhysicsModelInfo.vehicleHModel.NumCollisions != 0)
                {
                    m_InputSlipStream.pl.targetSpeedKPH = 0.0f;
                }
            }
            else
            {
                float lSpeedGapKPH = m_InputSlipStream.pl.slowTargetSpeedKPH - m_InputSlipStream.pl.targetSpeedKPH;
                // This closes 40% of the gap per second. Example: slow target 100, target 140 and
                // dt 0.02 give 140 + (-40 × 0.02 × 0.4) = 139.68.
                m_InputSlipStream.pl.targetSpeedKPH += lSpeedGapKPH * zDT * 0.4f;
            }
        }

        float lSlipStreamOffset = zInput.m_PhysicsModelInfo.vehicleHModel.IsPlayer ? rcMicroGameTweaks.slipStream_PlayerChangeLaneOffset : rcMicroGameTweaks.slipStream_AIChangeLaneOffset;
        // Example: side -1 with a lane offset of 3 gives the base offset minus 3, and side 0 keeps
        // the base offset.
        float lNewOffsetFromLine = m_InputSlipStream.side * lSlipStreamOffset + zInput.m_DrivingLineBaseOffset;
        zInput.OffsetFromLine = lNewOffsetFromLine;
    }

    public override float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.slipStream_VehToVehCrashDetectionMPH;
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return rcMicroGameTweaks.slipStream_VehToBarCrashDetectionMPH;
    }
}
