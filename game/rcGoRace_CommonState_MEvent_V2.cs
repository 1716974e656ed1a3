/*
 * After the base awake setup, titles the invitation label with the championship name taken from
 * the championship button on the parent object, tinted with a fixed primary palette entry.
 */
using UnityEngine;

public class rcGoRace_CommonState_MEvent_V2 : rcGoRace_CommonState_V2
{
	public UILabel m_InvitationEventLabel;

	private string m_localisedInvitationEvent;

	public override void AwakeManual()
	{
		base.AwakeManual();
		this.m_localisedInvitationEvent = this.GetChampName(base.transform.parent.GetComponent<rcGoRace_ChampionshipButton_V2>().m_Championship, true);
		this.m_InvitationEventLabel.text = this.m_localisedInvitationEvent;
		this.m_InvitationEventLabel.color = rcObjectMgr.colourPicker.GetPrimaryColours()[4];
	}
}
