/// <summary>
/// Contract every driving mode fills: setup and a fixed-step update on shared input data, plus two
/// crash-detection speed queries.
/// </summary>
public abstract class rcVehicleInputFullAIBase
{
    public abstract void Initialise(ref rcFullVehicleAI.cInputData zInput);

    public abstract void UpdateFixed(ref rcFullVehicleAI.cInputData zInput, float zDT);

    public abstract float GetVehToVehCrashDetectionSpeedMPH(float zCurSpeedMPH);

    public abstract float GetVehToBarCrashDetectionSpeedMPH(float zCurSpeedMPH);
}
