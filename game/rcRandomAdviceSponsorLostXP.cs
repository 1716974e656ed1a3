/*
 * Offers sponsor advice when a recent race lost sponsor XP, using a yes/no popup that names the
 * current sponsor. CanFire reads only the player's race history. Fire builds the popup, and its
 * yes handler dismisses it and moves to the staff member screen for the sponsor.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceSponsorLostXP : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;

	public int overHowManyRaces = 1;
	/// <summary>
	/// CanFire succeeds when any of the last overHowManyRaces races has sponsorXPGain at or below
	/// this value, so the default of -5 needs a loss of at least five.
	/// </summary>
	public int xpDiff = -5;

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);

		gameController = zGameController;
		commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		if (doTest)
		{
			return true;
		}

		bool success = false;

		if (rcObjectMgr.playerSettings.raceHistory.Count >= overHowManyRaces)
		{
			success = false;

			// Walks newest-first over overHowManyRaces entries: with 4 races and overHowManyRaces
			// 1, raceIndex starts at 3 and stops before 2. A value of 0 or less runs no iterations
			// and returns false.
			for (int raceIndex = rcObjectMgr.playerSettings.raceHistory.Count - 1; raceIndex > rcObjectMgr.playerSettings.raceHistory.Count - 1 - overHowManyRaces; --raceIndex)
			{
				success = rcObjectMgr.playerSettings.raceHistory[raceIndex].sponsorXPGain <= xpDiff;
				// Breaking on the first hit keeps success true; otherwise an older race checked
				// later could set it back to false.
				if (success)
				{
					break;
				}
			}
		}

		return success;
	}

	public override void Fire()
	{
		rtmSponsor sponsor = rtmGameData.Instance.GetSponsor();

		string messagingText = string.Format(Localization.Get("MESSAGING_SPONSORUP1"), sponsor.Name);
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData("STATS_SPONSOR", messagingText, Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoTrainSponsor;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}

	void GotoTrainSponsor()
	{
		commonScreenUI.DismissPopupWindow();
		// Both sponsor advices pass eSponsor as StaffMemberID.
		gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eSponsor);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_StaffMember, true, 0.5f);

		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
