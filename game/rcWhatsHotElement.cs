/*
 * Base for What's Hot overlay panels; Init, FinishedAnim and SetActive are empty hooks for
 * subclasses. Each frame, Escape dismisses the overlay as a non-success. RemoveButtonPressed logs
 * the analytics event only for a non-success and then hides the overlay.
 */
using UnityEngine;


public class rcWhatsHotElement : rcMonoBehaviourBase
{
	public rcWhatsHotElement()
	{
	}
	
	public virtual void Init()
	{
	}

	public virtual void FinishedAnim()
	{
	}
	public virtual void SetActive(bool active)
	{
	}
	
	protected override void UpdateVirtual()
	{
		base.UpdateVirtual();
		
		// come out when escape is hit
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			RemoveButtonPressed(false);
		}
	}
	
	public void RemoveButtonPressed(bool success)
	{
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
		
		if(!success)
		{
			rcObjectMgr.googleAnalyticsManager.LogEvent("PopUpWindow", "RemoveButton_Clicked", "WhatsHotNotification", 0);
		}

		rcObjectMgr.gameController.CommonScreenUI.WhatsHot.HideOverlay();
	}
}
