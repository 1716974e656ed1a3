/*
 * Adds camera rigs and an overtake-side flag to the slipstream minigame's settings.
 */
using UnityEngine;

public class rcMicroGameConfig_SlipStream : rcMicroGameConfig
{
    public rcVehicleCameraRig[] cameraRigs;
    public bool overtakeOnLeft;
}
