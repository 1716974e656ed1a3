public class rcRivalSponsorMappings      // Note that this MUST have a unique class name throughout the project! We have been careful to select something unlikely to be in rival code
{
	//////////////////////////
	#region PUBLIC INTERFACE

	/*
	 * client will pass in the championship tier and the player's own sponsor name
	 * - each call rotates through the sponsors available for that tier
	 * - a sponsor matching the player's sponsor is skipped
	 * return an empty string to show nothing
	**/
	public static string Get(int champId, string zPlayerSponsorName)
	{
		int available = 3;
		int tier = champId;
		// Tiers past the last row reuse the last row, so any champId from 4 upward shares one
		// counter.
		if (tier >= m_SponsorIndexByTier.Length)
			tier = m_SponsorIndexByTier.Length - 1;
		// Three sponsors per tier; the per-tier counter is taken modulo 3, so calls for tier 1
		// give rows 3, 4, 5, 3 and so on. Every call advances the counter, including the retry
		// below.
		int sprIdx = m_SponsorIndexByTier[tier] % available;
		m_SponsorIndexByTier[tier]++;

		// sequential indexing through the grid for each tier
		sprIdx = tier * available + sprIdx;

		// Only reached if the table holds fewer rows than the counter array; an empty string means
		// show nothing.
		if (sprIdx >= m_SponsorsNames.Length)
			return string.Empty;

		string sprName = m_SponsorsNames[sprIdx];

		// The retry passes "*" so it cannot match again, and because the counter has already moved
		// it returns the next name in the row.
		if (sprName == zPlayerSponsorName)
		{
			// No rival to show with same name as player brand: ask for a replacement!
			sprName = Get(champId, "*");
		}

		return sprName;
	}

	#endregion
	//////////////////////////
	#region PRIVATE IMPLEMENTATION

	// Branded teamwear which allows you to change sponsor per brand inside a championship tier.
	static int[] m_SponsorIndexByTier = new int[5];

	static string[] m_SponsorsNames = new string[] 
	{
		"castrol", "eibach", "alpinestars", 
		"rockoil", "dread", "piaa",
		"autoglym", "momo", "freestyle",
		"castrol", "eibach", "alpinestars",
		"castrol", "eibach", "alpinestars",
	};
	
	#endregion
}
