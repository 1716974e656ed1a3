/*
 * Keeps the list of mechanics. Load builds it from the Mechanics data set, then appends one extra
 * mechanic parsed from the text stored in player settings when that text is present. The lookups
 * walk the list in order and either return the first match or build a new list, so Load must run
 * before any of them.
 */
using System.Collections.Generic;

public class rtmMechanics
{
    private List<rtmMechanic> mechanics;
    public void Load()
    {
        mechanics = new List<rtmMechanic>();

        DataManager dataInstance = DataManager.Instance();
        rcGenericDataLoader loader = dataInstance.GetDataForKey("Mechanics");
        foreach (rcGenericDataLoader.DataCluster cluster in loader.DataLoaded)
        {
            rtmMechanic currMech = new rtmMechanic();
            currMech.Load(cluster);
            mechanics.Add(currMech);
        }

        // A null or empty stored record adds nothing; otherwise its tab-separated text goes
        // through rtmMechanic.Load(string).
        string star = rcObjectMgr.playerSettings.starMechanic;
        if (string.IsNullOrEmpty(star))
        {
        }
        else
        {
            rtmMechanic starMech = new rtmMechanic();
            starMech.Load(star);
            mechanics.Add(starMech);
        }
        
    }
    /// <summary>
    /// Linear scan that returns the first mechanic with a matching ID, or null when none matches.
    /// </summary>
    public rtmMechanic GetMechanic(int id)
    {
        foreach (rtmMechanic mechanic in mechanics)
        {
            if (mechanic.ID == id)
            {
                return mechanic;
            }
        }
        return null;
    }
    public List<rtmMechanic> GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel experience)
    {
        List<rtmMechanic> exList = new List<rtmMechanic>();
        foreach (rtmMechanic mechanic in mechanics)
        {
            if (mechanic.Experience == experience)
            {
                exList.Add(mechanic);
            }
        }
        return exList;
    }
    public List<rtmMechanic> GetMechanicsNotWithExperience(rtmTeamMember.ExperienceLevel experience)
    {
        List<rtmMechanic> exList = new List<rtmMechanic>();
        foreach (rtmMechanic mechanic in mechanics)
        {
            if (mechanic.Experience != experience)
            {
                exList.Add(mechanic);
            }
        }
        return exList;
    }
}
