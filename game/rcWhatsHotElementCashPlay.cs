/*
 * Panel promoting a cash-play race. Init sets the message and button text and shows the go button,
 * and SetActive toggles the remove button. Going to race hides the overlay, stores 500 as
 * LastChampionship cross data and starts an automatic transition to the race screen.
 */
using UnityEngine;


public class rcWhatsHotElementCashPlay : rcWhatsHotElement
{
	public UILabel message;
	public UILabel buttonText;
	
	public GameObject removeButton;
	public GameObject goButton;
	
	public rcWhatsHotElementCashPlay()
	{
	}
	
	public override void Init()
	{
		// base call
		base.Init();
		
		message.text = Localization.Get("WHATSHOT_CASH_PLAY");
		buttonText.text = Localization.Get("TITLE_GO_RACE");
		
		goButton.gameObject.SetActive(true);
	}
	
	public override void SetActive(bool active)
	{
		// base call
		base.SetActive(active);

		removeButton.gameObject.SetActive(active);
	}
	
	public void GoRaceButtonPressed()
	{
		rcObjectMgr.gameController.CommonScreenUI.WhatsHot.HideOverlay();
		
		rcObjectMgr.gameController.AddCrossData("LastChampionship", 500);
		rcObjectMgr.gameController.CurrentActiveMode.StartAutoTrans(rcModeBase.Mode.Screen_GoRace, true, 0.5f, false);
	}
}
