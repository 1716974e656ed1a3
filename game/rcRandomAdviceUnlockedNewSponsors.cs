/*
 * Suggests switching sponsor when another sponsor has more experience than the current one.
 * CanFire gathers such sponsors and stores a random one in chosenSponsor. Fire shows a yes/no
 * popup whose yes handler opens the hire screen for the sponsor slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class rcRandomAdviceUnlockedNewSponsors : rcRandomAdviceBase
{
	rcGameController gameController;
	CommonScreenUI commonScreenUI;
	rtmSponsor chosenSponsor;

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
			// In test mode the team's sponsor relationship is raised by 5000 before the check.
			rtmGameData.Instance.user.userTeam.AddSponsorRelationship(5000, true);
		}

		// Reset on every call so that a stale pick never makes CanFire return true.
		chosenSponsor = null;

		List<rtmSponsor> sponsorAvailabe = new List<rtmSponsor>();
		rtmSponsor currentSponsor = rtmGameData.Instance.GetSponsor();

		foreach (rtmSponsor sponsor in rtmGameData.Instance.sponsors.GetAllSponsors())
		{
			// A candidate must differ from the current sponsor, have an unlock level within the
			// current sponsor's active level, and have strictly more experience, so equal
			// experience is not enough.
			if (sponsor != currentSponsor && sponsor.UnlockLevel <= currentSponsor.GetActiveLevel() && sponsor.Experience > currentSponsor.Experience)
			{
				sponsorAvailabe.Add(sponsor);
			}
		}

		if (sponsorAvailabe.Count > 0)
		{
			// Random.Range excludes the upper bound, so each candidate is equally likely.
			chosenSponsor = sponsorAvailabe[UnityEngine.Random.Range(0, sponsorAvailabe.Count)];
		}

		return chosenSponsor != null;
	}

	public override void Fire()
	{
		rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData(true, "STATS_SPONSOR", "MESSAGING_SPONSORSWAP", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), popupStaffMember);

		popupData.m_Expression = expression;
		popupData.m_YesButtonPressed = GotoHireNewDriver;
		popupData.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popupData, 0);
	}

	void GotoHireNewDriver()
	{
		commonScreenUI.DismissPopupWindow();
		// Passes the same StaffMemberID cross data as the sponsor XP advice, but the transition
		// goes to the hire screen rather than the staff member screen.
		gameController.AddCrossData("StaffMemberID", (int)rcModeStaffMember.StaffMemberID.eSponsor);
		gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_Hire_StaffMember, true, 0.5f);

		commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
	}
}
