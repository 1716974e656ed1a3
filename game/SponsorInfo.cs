/*
 * Supplies the sponsor's staff page: cached localised labels, the sponsor portrait texture, and a
 * description that pairs the sponsor's expectation with average challenge payouts at its active
 * level and the next one. CacheTranslatedStrings must run before GetDescriptionText, because the
 * description is built from the cached labels.
 */
using UnityEngine;

public class SponsorInfo : StaffMemberInfo
{
	private string m_localisedExpectation;
	private string m_localisedPayout;
	private string m_localisedAvg;
	
	public SponsorInfo()
	{
		m_staffMemberID = StaffMember.Sponsor;
	}
	
	public override void CacheTranslatedStrings()
	{
		base.CacheTranslatedStrings();
		m_localisedPageTitle = Localization.Get("STATS_SPONSOR");
		m_trainingLabelType 		= "THRILL_RIDE";
		// The key is built from the label type, so this looks up LABEL_THRILL_RIDE.
		m_localisedTrainingLabel	= Localization.Get("LABEL_" + m_trainingLabelType);
		m_localisedExpectation = Localization.Get("LABEL_SPONSOR_EXPECTATION");
		m_localisedPayout = Localization.Get("SPONSOR_PAYOUT_LEVEL_REWARDS");
		m_localisedAvg = Localization.Get("CHALLENGE_AVERAGE");
	}
	
	public override void SetTexture(ref UITexture zTexture)
	{
	    rcRTMStaffTextureManager texManager = rcRTMStaffTextureManager.Instance;
		// The material is cleared before the texture is assigned, so no earlier material stays on
		// the widget.
		zTexture.material = null;
	    zTexture.mainTexture = texManager.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor, rcRTMStaffTextureManager.StaffExpression.Neutral);
		rcRTMStaffTexture_Utility.Instance.SetUITextureForWidth(zTexture, 0 );
	}
	
	public override void ReleaseTexture(ref UITexture zTexture)
	{
	    zTexture.mainTexture = null;
	    // Pairs with SetTexture and releases the sponsor textures acquired there.
	    rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Sponsor );
	}
	
	public override string GetDescriptionText()
	{
		// Describes the sponsor of the current user's team.
		return GetDescriptionText(rtmGameData.Instance.user.userTeam.Sponsor);
	}
	public string GetDescriptionText( rtmSponsor sponsor )
	{
		string description = string.Empty;
		string expectation = sponsor.GetExpectationString();
		int level = sponsor.GetActiveLevel();
		// For an active level of 3, the text shows payouts for levels 3 and 4.
		int nextLevel = sponsor.GetActiveLevel() + 1;
		int activeAvg = rcObjectMgr.playerSettings.CalculateAvgChallengePayout( sponsor,level);
		int nextAvg = rcObjectMgr.playerSettings.CalculateAvgChallengePayout(sponsor, nextLevel);
		
		description += m_localisedExpectation + expectation;
		// The payout label is a format string that takes the level number. The average amount goes
		// inside markup tags and is followed by the average label.
		description += "\n\n" + string.Format(m_localisedPayout,level) + "\n[A5F40D][$]"+ activeAvg +"[-] " + m_localisedAvg; 
		description += "\n\n" + string.Format(m_localisedPayout,nextLevel) + "\n[A5F40D][$]"+ nextAvg +"[-] " + m_localisedAvg; 

		return description;
	}
}
