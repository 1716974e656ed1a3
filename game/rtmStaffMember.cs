/*
 * Shared base for hireable staff, adding rating, prices, portrait, colour, localised profile text
 * and social names to the team member and filling them from a data row. XP adds the subclass's
 * active XP to the fixed Rating, so shown XP starts at the rating. Acquiring and releasing
 * portrait textures both pass the ID and the member type to the staff texture manager.
 */
using System;
using UnityEngine;

public abstract class rtmStaffMember
    : rtmTeamMember
{
    public int Rating { get; protected set; }
    public int CashCost { get; protected set; }
    public int PremiumCost { get; protected set; }
    public string Portrait { get; protected set; }
    public string Colour { get; protected set; }
    public string NationalityLocalised { get; protected set; }
    public string TemperLocalised { get; protected set; }
    public string DependabilityLocalised { get; protected set; }
    public string TwitterName { get; protected set; }
    public string TwitterHandle { get; protected set; }
    public int XP
    {
        get { return GetActiveXP() + Rating; }
    }

    public abstract void Load(string zData);

    public rtmStaffMember(TeamMemberType zType)
        : base(zType)
    {
    }

    /// <summary>
    /// Reads a tutorial rating from the game values by index; zID must be within that array, as
    /// must the index passed to TutorialCashCost.
    /// </summary>
    public int TutorialXP(int zID)
    {
        return rtmGameData.Instance.gameValues.TutorialStaffRatings[zID];
    }

    public int TutorialCashCost(int zID)
    {
        return rtmGameData.Instance.gameValues.TutorialStaffPrices[zID];
    }

    public virtual Texture AcquireTexture()
    {
        return rcRTMStaffTextureManager.Instance.AcquireTextureForStaffMember(ID, (rcRTMStaffTextureManager.StaffMember)TeamMember, rcRTMStaffTextureManager.StaffExpression.Neutral);
    }

    public virtual void ReleaseTextures()
    {
        rcRTMStaffTextureManager.Instance.ReleaseTextures(ID, (rcRTMStaffTextureManager.StaffMember)TeamMember);
    }

    public override void Load(rcGenericDataLoader.DataCluster zData)
    {
        ID = Convert.ToInt32(zData.GetValueForKey("id", "0"));
        Name = Convert.ToString(zData.GetValueForKey("name", "0"));

        // Trimmed and compared with the enum names; anything unmatched stays Rookie. The three
        // checks cannot overlap, since the names differ.
        string expr = Convert.ToString(zData.GetValueForKey("experience", "0")).Trim();
        Experience = ExperienceLevel.Rookie;
        if (expr.Equals( ExperienceLevel.Expert.ToString("G")) )
            Experience = ExperienceLevel.Expert;
        if (expr.Equals( ExperienceLevel.Intermediate.ToString("G")) )
            Experience = ExperienceLevel.Intermediate;
        if (expr.Equals(ExperienceLevel.Legend.ToString("G")))
            Experience = ExperienceLevel.Legend;

        Rating = Convert.ToInt32(zData.GetValueForKey("rating", "0"));
        CashCost = Convert.ToInt32(zData.GetValueForKey("cashCost", "0"));
        PremiumCost = Convert.ToInt32(zData.GetValueForKey("premiumCost", "0"));
        Portrait = Convert.ToString(zData.GetValueForKey("portrait", "0"));
        Colour = Convert.ToString(zData.GetValueForKey("colour", "0"));

        // These keys are resolved through Localization once at load time, so the stored text is in
        // the language active then.
        NationalityLocalised = Localization.Get(Convert.ToString(zData.GetValueForKey("nationality", "0")));
        TemperLocalised = Localization.Get(Convert.ToString(zData.GetValueForKey("temper", "0")));
        DependabilityLocalised = Localization.Get(Convert.ToString(zData.GetValueForKey("dependability", "0")));
    }
}
