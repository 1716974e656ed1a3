/*
 * Holds, for one qualifying position, the sponsor payout for each championship and each sponsor
 * experience tier, read from a data cluster, and returns the amount for the active championship.
 * Load must run before GetPayoutForSponsor, which indexes the arrays that Load fills.
 */
using System;

public class rcRTMSponsorPayout
{
    private int[] LowTargetPayouts;
    private int[] IntermediateTargetPayouts;
    private int[] HighTargetPayouts;

    public rcRTMSponsorPayout()
    {
    }

    public int QualifyPos { get; private set; }

    /// <summary>
    /// Each championship's payout-type number chooses its keys: a type with value 2 reads "Low2",
    /// "Medium2" and "High2", and a missing key gives 0. Slot i belongs to championship ID i + 1.
    /// </summary>
    public void Load(rcGenericDataLoader.DataCluster zData)
    {
        QualifyPos = Convert.ToInt32(zData.GetValueForKey("Position", "0"));
        LowTargetPayouts = new int[rtmChampionships.NUM_CHAMPIONSHIPS];
        IntermediateTargetPayouts = new int[rtmChampionships.NUM_CHAMPIONSHIPS];
        HighTargetPayouts = new int[rtmChampionships.NUM_CHAMPIONSHIPS];
        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS; i++)
        {
            rtmChampionship cChamp = rtmGameData.Instance.championships.GetChampionship(i + 1, false);
            int payoutTypeNumber = (Int32)cChamp.SponsorPayoutType;
            LowTargetPayouts[i] = Convert.ToInt32(zData.GetValueForKey("Low" + payoutTypeNumber, "0"));
            IntermediateTargetPayouts[i] = Convert.ToInt32(zData.GetValueForKey("Medium" + payoutTypeNumber, "0"));
            HighTargetPayouts[i] = Convert.ToInt32(zData.GetValueForKey("High" + payoutTypeNumber, "0"));
        }
    }

    public int GetPayoutForSponsor(int zSponsorID)
    {
        int champIndex = rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1;
        // An active championship ID of 0 gives index -1, which means no payout.
        if (champIndex == -1)
        {
            return 0;
        }
        rtmSponsor cSponsor = rtmGameData.Instance.sponsors.GetSponsor(zSponsorID);
        
        switch (cSponsor.Experience)
        {
            case rtmTeamMember.ExperienceLevel.Rookie:
                return LowTargetPayouts[champIndex];
            case rtmTeamMember.ExperienceLevel.Intermediate:
                return IntermediateTargetPayouts[champIndex];
            case rtmTeamMember.ExperienceLevel.Expert:
                return HighTargetPayouts[champIndex];
        }
        // Any experience level other than the three handled earns nothing.
        return 0;
    }

    public enum SponsorPayoutType
    {
        NONE,
        Compact,
        Touring,
        GT,
        Hyper
    }
}
