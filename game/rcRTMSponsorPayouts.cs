/*
 * Builds the table of sponsor payouts by qualifying position, one entry per data row, each stored
 * at QualifyPos - 1 in a 20-slot array; Load must run first.
 */
using UnityEngine;

public class rcRTMSponsorPayouts {
    private rcRTMSponsorPayout[] m_sponsorPayouts;

    public rcRTMSponsorPayouts() {
	}

    public rcRTMSponsorPayout[] GetSponsorPayouts()
    {
        return (rcRTMSponsorPayout[])m_sponsorPayouts.Clone();
    }

    public rcRTMSponsorPayout GetSponsorPayoutForPos(int zIndex)
    {
        // Out-of-range indexes snap to the nearest end, so -2 reads slot 0 and 25 reads slot 19,
        // and a slot no row filled is null.
        zIndex = Mathf.Clamp(zIndex, 0, m_sponsorPayouts.Length - 1);
        return m_sponsorPayouts[zIndex];
    }

    public void Load()
    {
        DataManager cZalneRen = DataManager.Instance();
        rcGenericDataLoader cLoader = cZalneRen.GetDataForKey("SponsorPayouts");
        m_sponsorPayouts = new rcRTMSponsorPayout[20];
        foreach (rcGenericDataLoader.DataCluster cData in cLoader.DataLoaded)
        {
            rcRTMSponsorPayout cSponsorPayouts = new rcRTMSponsorPayout();
            cSponsorPayouts.Load(cData);
            // A position outside 1 to 20 throws, and a repeated position replaces the earlier row.
            m_sponsorPayouts[cSponsorPayouts.QualifyPos - 1] = cSponsorPayouts;
        }
    }
}
