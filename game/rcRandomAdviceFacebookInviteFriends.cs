/*
 * Prompts the player to invite friends when none have been invited yet. Fire shows a yes/no popup.
 * If Facebook is logged in, yes goes straight to the invite friends screen. Otherwise yes shows a
 * Facebook login popup, whose completion callback dismisses it and then makes the same transition.
 */
using System;

[Serializable]
public class rcRandomAdviceFacebookInviteFriends : rcRandomAdviceBase
{
	private rcGameController gameController;

	private CommonScreenUI commonScreenUI;

	public rcRandomAdviceFacebookInviteFriends()
	{
	}

	public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
	{
		base.Init(zGameController, zCommonScreenUI);
		this.gameController = zGameController;
		this.commonScreenUI = zCommonScreenUI;
	}

	public override bool CanFire()
	{
		// Only a count of exactly 0 fires the advice. doTest forces it on.
		return (this.doTest ? true : rcObjectMgr.playerSettings.numFriendsInvited == 0);
	}

	public override void Fire()
	{
        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData(true, "INVITE_FRIEND_SEND_BUTTON", "ADVICE_INVITE", Localization.Get("INVITE_FRIEND_SEND_BUTTON"), Localization.Get("NO_THANKS_CAPS"), this.popupStaffMember, 0)
        {
            m_Expression = this.expression
        };
        popup.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed(InviteFriends);
		popup.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(this.commonScreenUI.DismissPopupWindow);
        this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popup, 0);
	}

	public void InviteFriends()
	{
		// The advice popup is dismissed before either branch, so both paths start without it.
		this.commonScreenUI.DismissPopupWindow();
		if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
		{
			this.gameController.GetMode(this.gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_InviteFriends, true, 0.5f, false);
		}
		else
		{
            rcRTMLoginFacebookPopupData popupData = new rcRTMLoginFacebookPopupData("MESSAGE_FACEBOOK_INVITE_FRIENDS", Localization.Get("FACEBOOK_LOGIN_INVITE_FRIENDS_MESSAGE"), Localization.Get("MESSAGE_FACEBOOK_CONNECT"), Localization.Get("BUTTON_CANCEL"), Localization.Get("MESSAGE_FACEBOOK_CONNECTING"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
			// When login finishes, this dismisses the login popup and moves to the invite friends
			// screen, as the logged-in branch does.
			popupData.m_LoginFinished = () => {
                commonScreenUI.DismissPopupWindow();
                gameController.GetMode(gameController.CurrentMode).StartAutoTrans(rcModeBase.Mode.Screen_InviteFriends, true, 0.5f, false);
            };
            // Cancelling only dismisses the login popup, leaving the player on the current screen.
            popupData.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed(() => {
                commonScreenUI.DismissPopupWindow();
            });
			// If a popup is still active or fully active, the login popup is queued rather than
			// activated over it.
			if (!this.commonScreenUI.PopupWindowActive && !this.commonScreenUI.PopupWindowFullyActive)
			{
				this.commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.FacebookLogin, popupData, 475);
			}
			else
			{
				this.commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.FacebookLogin, popupData, 475));
			}
		}
	}
}
