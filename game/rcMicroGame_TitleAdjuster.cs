/*
 * Keeps a pit stop title label within a width limit. On enable it sets the label's x position by
 * game mode and lets the label resize freely. Each frame in either pit stop mode, it clamps an
 * oversize width to maximumSize and lets the height grow instead.
 */
using UnityEngine;

public class rcMicroGame_TitleAdjuster : rcMonoBehaviourManual
{
	private UILabel TitleToCheck;
	public float maximumSize;
	private bool hasBeenChecked = false;

	public void Awake()
	{
		TitleToCheck = GetComponent<UILabel>();
	}
	
	public void Update()
	{
		if (!hasBeenChecked)
		{
			if (rcObjectMgr.gameController.CurrentMode == rcModeBase.Mode.MicroGame_PitStopFuel ||
			    rcObjectMgr.gameController.CurrentMode == rcModeBase.Mode.MicroGame_PitStopTyres)
			{
				if (TitleToCheck.localSize.x >= maximumSize)
				{
					TitleToCheck.SetDimensions((int)maximumSize, (int)TitleToCheck.localSize.y);
					TitleToCheck.overflowMethod = UILabel.Overflow.ResizeHeight;
				}
			}
		}
	}
	
	public void OnEnable()
	{
		// When the real-time delta is exactly zero, the position, overflow mode and check flag all
		// stay as they were.
		if (rcGameController.TimeRealDT != 0f)
		{
			if (rcObjectMgr.gameController.CurrentMode == rcModeBase.Mode.MicroGame_PitStopFuel ||
				rcObjectMgr.gameController.CurrentMode == rcModeBase.Mode.MicroGame_PitStopTyres)
			{
				transform.localPosition = new Vector3(50, transform.localPosition.y, transform.localPosition.z);
			}
			else
			{
				transform.localPosition = new Vector3(2, transform.localPosition.y, transform.localPosition.z);
			}
			TitleToCheck.overflowMethod = UILabel.Overflow.ResizeFreely;
			hasBeenChecked = false;
		}
	}
}
