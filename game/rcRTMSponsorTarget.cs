/*
 * Describes the sponsor objective for one qualifying position: the finishing position each sponsor
 * experience tier must reach, the localised text for it, and the payout earned. A target position
 * is worked out from a sponsor's experience and cached in m_targetPos, which GetTargetString and
 * HasPassedTarget share. Rewards come from the sponsor payout table, shifted by the user's sponsor
 * modifier.
 */
using System;

public class rcRTMSponsorTarget {
    private string m_localsiedFinishPos;
    private string m_localisedPodiumFinish;
    private string m_localisedPosition2nd;
    private string m_localisedPosition3rd;
    private string m_localisedPosition4th;

    /// <summary>
    /// -1 marks that no target has been computed yet.
    /// </summary>
    private int m_targetPos = -1;

    public rcRTMSponsorTarget() {
	}

    public int QualifyPos { get; private set; }
    public int MinQualifyLow { get; private set; }
    public int MinQualifyIntermediate { get; private set; }
    public int MinQualifyHigh { get; private set; }
    public int SponsorReward { get; private set; }

    public void Load(rcGenericDataLoader.DataCluster zData)
    {
        QualifyPos = Convert.ToInt32(zData.GetValueForKey("Position", "0"));
        MinQualifyLow = Convert.ToInt32(zData.GetValueForKey("Low", "0"));
        MinQualifyIntermediate = Convert.ToInt32(zData.GetValueForKey("Medium", "0"));
        MinQualifyHigh = Convert.ToInt32(zData.GetValueForKey("High", "0"));
        // These texts are fetched only here, so Load must run before GetTargetString.
        m_localsiedFinishPos = Localization.Get("SPONSOR_OBJECTIVE_POSITION");
        m_localisedPodiumFinish = Localization.Get("SPONSOR_OBJECTIVE_POSITION_FIRST");
        m_localisedPosition2nd = Localization.Get("POSITION_2ND");
        m_localisedPosition3rd = Localization.Get("POSITION_3RD");
        m_localisedPosition4th = Localization.Get("POSITION_4TH");
    }

    public string GetTargetString()
    {
        rtmSponsor cSponsor = rtmGameData.Instance.user.userTeam.Sponsor;
        return GetTargetString(cSponsor);
    }

    public string GetTargetString(rtmSponsor zSponsor)
    {
        getTarget(zSponsor);
        // A target of 1 has its own text; 2 and 3 get their own suffixes, and every other value,
        // including 5 or more, gets the 4th suffix. For a target of 5 the format receives "5"
        // followed by that suffix.
        if (m_targetPos == 1)
        {
            return m_localisedPodiumFinish;
        }
        string ordinalSuffix;
        if (m_targetPos == 2)
        {
            ordinalSuffix = m_localisedPosition2nd;
        }
        else if (m_targetPos == 3)
        {
            ordinalSuffix = m_localisedPosition3rd;
        }
        else
        {
            ordinalSuffix = m_localisedPosition4th;
        }
        return string.Format(m_localsiedFinishPos, m_targetPos + ordinalSuffix);
    }

    private void getTarget()
    {
        rtmSponsor cSponsor = rtmGameData.Instance.user.userTeam.Sponsor;
        getTarget(cSponsor);
    }

    private void getTarget(rtmSponsor zSponsor)
    {
        // Experience levels outside the three cases keep the default target of 1.
        m_targetPos = 1;
        switch (zSponsor.Experience)
        {
            case rtmTeamMember.ExperienceLevel.Rookie:
                m_targetPos = MinQualifyLow;
                break;
            case rtmTeamMember.ExperienceLevel.Intermediate:
                m_targetPos = MinQualifyIntermediate;
                break;
            case rtmTeamMember.ExperienceLevel.Expert:
                m_targetPos = MinQualifyHigh;
                break;
        }
    }

    public void CalculateSponsorReward()
    {
        int sponsorID = rtmGameData.Instance.user.userTeam.Sponsor.ID;
        SponsorReward = GetSponsorReward(sponsorID);
    }

    public bool HasPassedTarget(int zFinishPos)
    {
        // Once set, the cached target is reused, even when GetTargetString computed it for another
        // sponsor.
        if (m_targetPos == -1)
        {
            getTarget();
        }
        // Lower finish numbers are better: with a target of 4, finishing 3rd passes and 5th fails.
        return zFinishPos <= m_targetPos;
    }

    public int GetSponsorReward(int zSponsorID, int zExtraOffset = 0)
    {
        int modifier = -rtmGameData.Instance.user.GetSponsorModifier();
        modifier += zExtraOffset;
        // Example: QualifyPos 5 with a sponsor modifier of 1 and no offset gives index 3, the
        // payout row for position 4; the payout table clamps the index into range.
        int index = QualifyPos - 1;
        rcRTMSponsorPayout cPayouts = rtmGameData.Instance.sponsorPayouts.GetSponsorPayoutForPos(index + modifier);
        return cPayouts.GetPayoutForSponsor(zSponsorID);
    }

    public int GetNextSponsorReward(int zSponsorID)
    {
        // Offset -1 reads the row one index lower, so with the numbers above it reads index 2.
        return GetSponsorReward(zSponsorID, -1);
    }
}
