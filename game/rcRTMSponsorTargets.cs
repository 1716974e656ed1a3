/// <summary>
/// Holds up to 20 sponsor targets from the "SponsorTargetsNew" data, each stored at QualifyPos - 1,
/// so positions must be 1 to 20 and a repeated position replaces the earlier row.
/// GetSponsorTargetForPos does no clamping, so its index must be 0 to 19 and may hit null.
/// </summary>
public class rcRTMSponsorTargets {
    private rcRTMSponsorTarget[] m_sponsorTargets;

    public rcRTMSponsorTargets() {
	}

    public rcRTMSponsorTarget[] GetSponsorTargets()
    {
        return (rcRTMSponsorTarget[])m_sponsorTargets.Clone();
    }

    public rcRTMSponsorTarget GetSponsorTargetForPos(int zIndex)
    {
        return m_sponsorTargets[zIndex];
    }

    public void Load()
    {
        DataManager cZalneRen = DataManager.Instance();
        rcGenericDataLoader cLoader = cZalneRen.GetDataForKey("SponsorTargetsNew");
        m_sponsorTargets = new rcRTMSponsorTarget[20];
        foreach (rcGenericDataLoader.DataCluster cData in cLoader.DataLoaded)
        {
            rcRTMSponsorTarget cSponsorTarget = new rcRTMSponsorTarget();
            cSponsorTarget.Load(cData);
            m_sponsorTargets[cSponsorTarget.QualifyPos - 1] = cSponsorTarget;
        }
    }
}
