/*
 * A micro-game config that carries camera rigs; rcPlaceable_Vehicle.ConfigFor recognises it by
 * type.
 */
using UnityEngine;

public class rcMicroGameConfig_Block : rcMicroGameConfig
{
	public rcVehicleCameraRig[] cameraRigs;
}
