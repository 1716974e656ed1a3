/*
 * Configures the tyre pit stop with drive-in and drive-off splines and a camera offset, and turns
 * sectors off on manual awake.
 */
using UnityEngine;

public class rcMicroGameConfig_PitStopTyres : rcMicroGameConfig
{
	public rcSpline m_DriveInSpline;
			
	public rcSpline m_DriveOffSpline;

	public float m_CameraOffsetFromDriveInEnd = -5;

	public override void AwakeManual()
	{
		base.AwakeManual();
		UseSectors = false;
	}

};
