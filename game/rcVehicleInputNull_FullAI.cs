/// <summary>
/// Mode with no behaviour: Initialise and UpdateFixed do nothing, and both crash-detection speed
/// queries hand back the current speed they are given.
/// </summary>
public class rcVehicleInputNull_FullAI : rcVehicleInputFullAIBase
{
    public override void Initialise(ref rcFullVehicleAI.cInputData zInput)
    {
    }

    public override void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT)
    {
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
