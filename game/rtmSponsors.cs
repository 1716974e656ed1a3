/*
 * Loads every row of the "Sponsors" data table into rtmSponsor objects and offers lookups over
 * that list by id or experience level. Load must run before any lookup, as the list is created
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class rtmSponsors   
{
    private List<rtmSponsor> sponsorsList;

	public rtmSponsors(){}
	
	public void Load()
	{
        sponsorsList = new List<rtmSponsor>();
        DataManager dataMgr = DataManager.Instance();
        rcGenericDataLoader loader = dataMgr.GetDataForKey("Sponsors");
        foreach (var item in loader.DataLoaded) {
            rtmSponsor sponsor = new rtmSponsor();
            sponsor.Load(item);
            sponsorsList.Add(sponsor);
        }
    }

	public List<rtmSponsor> GetAllSponsors()
	{
		// Hands out the internal list itself, so changes made by callers affect later lookups.
		return sponsorsList;
	}

	/// <summary>
	/// Returns the first sponsor with the id, or null.
	/// </summary>
	public rtmSponsor GetSponsor(int id)
    {
        foreach (rtmSponsor sponsor in sponsorsList) {
            if (sponsor.ID == id) {
				return sponsor;
			}
        }	
		return null;
	}

    public List<rtmSponsor> GetSponsorForExpectation(rtmTeamMember.ExperienceLevel expectation)
    {
        List<rtmSponsor> returnList = new List<rtmSponsor>();
        foreach (rtmSponsor sponsor in sponsorsList) {
            if (sponsor.Experience == expectation) {
                returnList.Add(sponsor);
            }	
        }
        return returnList;
    }

}
