/*
 * Configuration for the pit-stop fuel micro-game that holds drive-in and drive-off splines, a
 * right-side filling point and a camera target, and turns sector use off.
 */
using UnityEngine;

//=====================================================================================================================
public class rcMicroGameConfig_PitStopFuel : rcMicroGameConfig
{
	//-------------------------------------------------------------------------
	public rcSpline m_DriveInSpline;
	public rcSpline m_DriveOffSpline;
	public GameObject m_FillingPoint_Right;


	public Transform m_targetCameraPosition;
	//-------------------------------------------------------------------------
	public override void AwakeManual()
	{
		base.AwakeManual();
		// This is assigned after the base call, so this value is what remains once base setup has
		// run.
		UseSectors = false;
	}
	//-------------------------------------------------------------------------
}
