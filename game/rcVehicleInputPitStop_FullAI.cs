/// <summary>
/// Lowers rear grip on request in the pit-stop mode. Outside code sets ChangeGrip through
/// InputPitStop, and the next UpdateFixed sets both rear wheels to 75% of the front-left wheel's
/// grip, so 1.2 becomes 0.9. It then clears the flag, so the change happens once per request.
/// Initialise must run first to create the state object. Both crash-detection speeds return the
/// current speed passed in.
/// </summary>
public class rcVehicleInputPitStop_FullAI : rcVehicleInputFullAIBase
{
    public class cInputPitStop
    {
        public bool ChangeGrip;
    }

    private cInputPitStop m_inputPitStop;

    public cInputPitStop InputPitStop {get {return m_inputPitStop;}}

    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
        m_inputPitStop = new cInputPitStop();
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
        if (m_inputPitStop.ChangeGrip)
        {
            PrivoLor.Phys.Vehicle.rcWheel lRearLeftWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BL] as PrivoLor.Phys.Vehicle.rcWheel;
            PrivoLor.Phys.Vehicle.rcWheel lRearRightWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_BR] as PrivoLor.Phys.Vehicle.rcWheel;

            PrivoLor.Phys.Vehicle.rcWheel lFrontOuterWheel = zInput.m_PhysicsModelInfo.vehicleWheels[PrivoLor.rcVehicleBase.WHEEL_FL] as PrivoLor.Phys.Vehicle.rcWheel;
            float lNewRearGrip = lFrontOuterWheel.GetGrip() * 0.75f;
            lRearLeftWheel.ChangeGrip(lNewRearGrip);
            lRearRightWheel.ChangeGrip(lNewRearGrip);

            m_inputPitStop.ChangeGrip = false;
        }
    }

    public override float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return zCurSpeedMPH;
    }

    public override float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH)
    {
        return zCurSpeedMPH;
    }
}
