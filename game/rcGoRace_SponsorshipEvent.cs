using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sponsor event panel of the Go Race screen: the name of the first sponsor event on offer, or
/// a "no race available" text, and the current sponsor's logo. The screen refreshes it each time it
/// comes up.
/// </summary>
public class rcGoRace_SponsorshipEvent : MonoBehaviour
{
	public UILabel m_EventNameLabel;
	public UITexture m_SponsorTexture;

	private bool m_holdsSponsorTexture;

	public void RefreshDisplay()
	{
		List<rtmRaceEvent> sponsorEvents = rtmGameData.Instance.GetSponsorEvents();
		bool hasEvent = (sponsorEvents.Count > 0);

		if (m_EventNameLabel != null)
		{
			m_EventNameLabel.text = hasEvent ? sponsorEvents[0].raceEventName : Localization.Get("DESCRIPTION_NO_RACE_AVAILABLE");
		}

		if (m_SponsorTexture != null)
		{
			releaseSponsorTexture();
			m_SponsorTexture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor, rcRTMStaffTextureManager.StaffExpression.Neutral);
			m_holdsSponsorTexture = true;
		}
	}

	private void OnDisable()
	{
		releaseSponsorTexture();
	}

	private void releaseSponsorTexture()
	{
		if (!m_holdsSponsorTexture)
		{
			return;
		}
		m_SponsorTexture.mainTexture = null;
		rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor);
		m_holdsSponsorTexture = false;
	}
}
