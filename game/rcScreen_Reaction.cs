using UnityEngine;

/// <summary>
/// After a race or a finished championship, shows the current driver's reaction to the place
/// reached. Next goes on to the challenge progress while challenges are active, else to the race
/// stats; the cross data those screens read stays in the buffer, and what was read here is put back.
/// </summary>
public class rcScreen_Reaction : rcModeBase
{
	public UITexture m_ReactionTexture;
	private bool m_isExitingScreen;
	private bool m_completed;
	private rcRTMRacer m_racer;
	private rcScreen_RaceStats.PlayerRewardInfo m_playerRewardInfo;

	protected override Mode GetMode()
	{
		return Mode.Screen_Reaction;
	}

	protected override string GetLayerName()
	{
		return "Layer_Screen_Reaction";
	}

	public override void AwakeManual()
	{
		hasBackButton = false;
		base.AwakeManual();
	}

	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);

		if (FullyActive)
		{
			if (!commonScreenUI.PopupWindowActive)
			{
				DoCommonButtons();
				if (commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Right) && !m_isExitingScreen)
				{
					rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
					gameController.AddCrossData("racer", m_racer);
					gameController.AddCrossData("rewardInfo", m_playerRewardInfo);
					if (rcObjectMgr.playerSettings.GetNumberActiveChallenges() > 0)
					{
						StartAutoTrans(Mode.Screen_ChallengeProgress, false, 0.5f, false);
					}
					else
					{
						StartAutoTrans(Mode.Screen_RaceStats, false, 0.5f, false);
					}
					m_isExitingScreen = true;
				}
			}
		}
		else
		{
			RunAutoTrans(zRealDT);
		}
	}

	/// <summary>
	/// 0-based place: the championship place when the championship was completed, else the race
	/// place. Bands as the standings screen's celebration: 0 to 4 success, 15 and above fail.
	/// </summary>
	private rcRTMStaffTextureManager.StaffExpression getExpression()
	{
		int place = m_completed ? rtmGameData.Instance.ActiveChampionship.GetChampionshipPosition(m_racer.RacerNumber) : m_racer.CurrentPosition;
		if (place < 5)
		{
			return rcRTMStaffTextureManager.StaffExpression.Success;
		}
		if (place > 14)
		{
			return rcRTMStaffTextureManager.StaffExpression.Fail;
		}
		return rcRTMStaffTextureManager.StaffExpression.Disappointment;
	}

	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
	{
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

		if (zDirection > 0)
		{
			if (zFirstFrame)
			{
				m_isExitingScreen = false;
				m_completed = gameController.GetCrossData("completed") != null && (bool)gameController.GetCrossData("completed");
				m_racer = (rcRTMRacer)gameController.GetCrossData("racer");
				m_playerRewardInfo = (rcScreen_RaceStats.PlayerRewardInfo)gameController.GetCrossData("rewardInfo");
				commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Next);
			}
			// The standings screen releases the one reaction texture when its own transition
			// finishes, in this same frame and before this screen; so it is acquired here.
			if (zDone)
			{
				m_ReactionTexture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentDriverReaction(getExpression());
			}
		}
		else if (zDone)
		{
			m_ReactionTexture.mainTexture = null;
			rcRTMStaffTextureManager.Instance.ReleaseTextureForCurrentDriverReaction();
		}
	}
}
