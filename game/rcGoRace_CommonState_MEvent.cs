/*
 * After the base awake setup, fills the invitation label with the localised LABEL_INVITATION_EVENT
 * text and tints it with a fixed entry of the primary colour palette.
 */
using UnityEngine;

public class rcGoRace_CommonState_MEvent : rcGoRace_BaseCommonState
{
	public UILabel m_InvitationEventLabel;

	private string m_localisedInvitationEvent;

	public override void AwakeManual()
	{
		base.AwakeManual();
		this.m_localisedInvitationEvent = Localization.Get("LABEL_INVITATION_EVENT");
		this.m_InvitationEventLabel.text = this.m_localisedInvitationEvent;
		this.m_InvitationEventLabel.color = rcObjectMgr.colourPicker.GetPrimaryColours()[4];
	}
}
