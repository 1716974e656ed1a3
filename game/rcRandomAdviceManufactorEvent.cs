/*
 * Advice tip that offers a manufacturer-event championship the player has unlocked, owns every car
 * for and has not yet played. Init collects the candidate championships once. CanFire picks one
 * and stores it in chosenChamp, and both Fire and AcceptedAdvice read that stored pick, so CanFire
 * must run before Fire. Accepting records the championship as cross data and moves to the go-race
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// rcRandomAdviceManufactorEvent
/// </summary>
[Serializable]
public class rcRandomAdviceManufactorEvent : rcRandomAdviceBase
{
	//---------------------------------------------------------------------------------------------------
	// rcRandomAdviceManufactorEvent
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceManufactorEvent()
	{
	}

	private rcGameController				gameController;
	private CommonScreenUI					commonScreenUI;
	/// <summary>
	/// Filled by Init with championships whose event type is ManufacEvent. If Init never runs it
	/// stays empty, and CanFire can only return false.
	/// </summary>
	private List<rtmChampionship>			manufactorChamps	= new List<rtmChampionship>();
	/// <summary>
	/// Set by CanFire and read by Fire and AcceptedAdvice.
	/// </summary>
	private rtmChampionship					chosenChamp;

	//---------------------------------------------------------------------------------------------------
	// Init
	//---------------------------------------------------------------------------------------------------
	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);

		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;

		// Scans championship IDs 0 to 20, which is 21 lookups; championships outside that range
		// never become candidates.
		for(int i=0; i<21; i++)
		{
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, true);
			if(champ.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
				manufactorChamps.Add(champ);
		}
	}

	//---------------------------------------------------------------------------------------------------
	// CanFire
	//---------------------------------------------------------------------------------------------------
	public override bool CanFire()
	{
		// Cleared first, so a false result never leaves an earlier pick behind.
		chosenChamp = null;

		// Test mode changes the player's data: it unlocks Champ20_Chevrolet and adds the cars with
		// IDs 17 and 18 to the garage before the normal check runs.
		if(doTest)
		{
			rcObjectMgr.playerSettings.UnlockChampionship((int)rtmChampionships.Championship.Champ20_Chevrolet);
			rtmCar camaro = rtmGameData.Instance.cars.GetCarWithID(17);
			rtmGameData.Instance.user.AddCarToGarage(camaro, 0);
			rtmCar starhawk = rtmGameData.Instance.cars.GetCarWithID(18);
			rtmGameData.Instance.user.AddCarToGarage(starhawk, 0);
		}

		// There is no break, so when several championships qualify, the last one in list order
		// wins; because Init adds them in ID order, that is the highest qualifying ID.
		for(int i=0; i<manufactorChamps.Count; i++)
		{
			rtmChampionship champ = manufactorChamps[i];
			// Check that we want to do something for the player based on their playersettings
			if( rcObjectMgr.playerSettings.IsChampionshipUnlocked(champ.ChampionshipID) 	&& 
				champ.DoesUserHaveAllCarsForMEvent() 										&& 
				rcObjectMgr.playerSettings.hasPlayedChampionship[champ.ChampionshipID] == false)
				chosenChamp = champ;
		}
		return chosenChamp != null;
	}
	
	//---------------------------------------------------------------------------------------------------
	// Fire
	//---------------------------------------------------------------------------------------------------
	public override void Fire()
	{
		// The localized text gets the chosen championship's name as its format argument.
		string messageText = String.Format(Localization.Get("ADVICE_INVITATIONAL"), chosenChamp.LocalisedName);
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("ADVICE_INVITATIONAL_TITLE", messageText, Localization.Get("BUTTON_OK"), Localization.Get("NO_THANKS_CAPS"),popupStaffMember);
		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = AcceptedAdvice;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;
		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData);
	}

	/// <summary>
	/// Dismisses the popup and stores the championship ID as LastChampionship cross data before
	/// starting the transition, so the data is in place when the go-race screen begins.
	/// </summary>
	public void AcceptedAdvice()
	{
		commonScreenUI.DismissPopupWindow();
		gameController.AddCrossData("LastChampionship",chosenChamp.ChampionshipID);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_GoRace);
	}
}
