/*
 * Shows the what's-hot overlay whenever newly unlocked championships are waiting in
 * nextChampsUnlocked. CanFire ignores doTest, and Fire only activates the overlay.
 */
using System;
using UnityEngine;

[Serializable]
public class rcRandomAdviceUnlockedNewChampionship : rcRandomAdviceBase
{
	CommonScreenUI commonScreenUI;
	int reward;

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
		commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		bool success = false;

		if (rcObjectMgr.playerSettings.nextChampsUnlocked.Count > 0)
		{
			success = true;
		}

		return success;
	}

	public override void Fire()
	{
		rcObjectMgr.gameController.CommonScreenUI.WhatsHot.ActivateOverlay();
	}

	void AcknowledgeNewChampionship()
	{
		commonScreenUI.DismissPopupWindow();

		// Emptying nextChampsUnlocked makes CanFire return false until another championship is
		// unlocked; lastChampPlayed is set to -1 alongside it.
		rcObjectMgr.playerSettings.nextChampsUnlocked.Clear();
		rcObjectMgr.playerSettings.lastChampPlayed = -1;

		ProfileManager.Instance().purseManager.EarnSoftCurrency(reward, true, true);
	}
}
