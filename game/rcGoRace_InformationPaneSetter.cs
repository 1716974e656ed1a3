using UnityEngine;

/// <summary>
/// The information side of a championship card (display state Infomation of an
/// rcGoRace_ChampionshipButton_V2). The card's info button turns it to this side and back: the
/// side it came from is kept in previousState and shown again on the way back, and the info
/// button shows a back arrow while the pane is up.
/// </summary>
public class rcGoRace_InformationPaneSetter : rcGoRace_BaseSetter_Champs_V2
{
	public string m_InfoSpriteName = "info";
	public string m_BackSpriteName = "back";

	[HideInInspector]
	public rcGoRace_CarouselManager.ChampState previousState = rcGoRace_CarouselManager.ChampState.UnlockedStarted;

	/// <summary>
	/// zOriginState is the side showing now: Infomation turns the card back to previousState, any
	/// other side turns it to the pane and is remembered.
	/// </summary>
	public void ToggleInfoPane(rcGoRace_CarouselManager.ChampState zOriginState)
	{
		rcGoRace_ChampionshipButton card = transform.parent.GetComponent<rcGoRace_ChampionshipButton>();
		if (zOriginState == rcGoRace_CarouselManager.ChampState.Infomation)
		{
			card.ActivateDisplay(previousState);
			setInfoButtonSprite(m_InfoSpriteName);
		}
		else
		{
			previousState = zOriginState;
			card.ActivateDisplay(rcGoRace_CarouselManager.ChampState.Infomation);
			setInfoButtonSprite(m_BackSpriteName);
		}
	}

	private void setInfoButtonSprite(string zSpriteName)
	{
		rcGoRace_CommonState_V2 common = m_Common as rcGoRace_CommonState_V2;
		if (common == null || common.m_infoButton == null)
		{
			return;
		}
		common.m_infoButton.spriteName = zSpriteName;
		UIButton button = common.m_infoButton.GetComponent<UIButton>();
		if (button != null)
		{
			button.normalSprite = zSpriteName;
		}
	}
}
