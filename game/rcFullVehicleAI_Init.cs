/*
 * Plain data holder extending rcVehicleAI_Init with a vehicle's splines, line-following switches,
 * speed and time arrays and dynamic driving-line settings; it has no behaviour.
 */
using UnityEngine;

public class rcFullVehicleAI_Init : rcVehicleAI_Init
{
    public rcSpline drivingLine;
    public rcSpline centerLine;

    public bool snapToDrivingLine;
    public bool keepOffsetFromDrivingLine;

    public float[] targetSpeedsKPH;
    public float[] trackTimesM;

    public bool DontSetTargetBasedOnSpeed = false;
    public bool DisableTargetDPLooping = false;

    public bool UseDynamicDrivingLines;
    public rcFullVehicleAI.sDynamicDriveLineInfo[] DynamicDriveInfo;
}
