using System.Collections.Generic;

/// <summary>
/// Names of the sponsor pictures: the sponsor logos in the staff screens and the decals on the cars
/// (rcVehicleFactory.ConvertSponsorNameToDecalTextureName turns an alias into the decal name).
/// An alias is the sponsor's name in lower case without spaces, e.g. "Rock Oil" gives "rockoil".
/// </summary>
public class rcRTMStaffTexture
{
	/// <summary>
	/// One alias per sponsor of the "Sponsors" table, indexed by sponsor id - 1 (the championships'
	/// rivalSponsors hold the ids already made 0-based). Built from the loaded table on each read.
	/// </summary>
	public static string[] SponsorTextureAliases
	{
		get
		{
			List<rtmSponsor> sponsors = rtmGameData.Instance.sponsors.GetAllSponsors();
			int maxID = 0;
			foreach (rtmSponsor sponsor in sponsors)
			{
				if (sponsor.ID > maxID)
				{
					maxID = sponsor.ID;
				}
			}

			string[] aliases = new string[maxID];
			for (int i = 0; i < aliases.Length; i++)
			{
				aliases[i] = string.Empty;
			}
			foreach (rtmSponsor sponsor in sponsors)
			{
				if (sponsor.ID > 0)
				{
					aliases[sponsor.ID - 1] = getAliasForSponsorName(sponsor.Name);
				}
			}
			return aliases;
		}
	}

	/// <summary>
	/// The alias of the team's current sponsor, or an empty string (no decals) when the team has
	/// none.
	/// </summary>
	public static string GetCurrentSponsorFilename()
	{
		rtmSponsor sponsor = rtmGameData.Instance.user.userTeam.Sponsor;
		if (sponsor == null)
		{
			return string.Empty;
		}
		return getAliasForSponsorName(sponsor.Name);
	}

	private static string getAliasForSponsorName(string zName)
	{
		if (string.IsNullOrEmpty(zName))
		{
			return string.Empty;
		}
		return zName.Replace(" ", string.Empty).ToLowerInvariant();
	}
}
