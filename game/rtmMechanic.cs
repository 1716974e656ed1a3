/*
 * Represents the mechanic staff member, whose experience is kept in the shared player settings as
 * an active value and a temporary one. IncrementTempXP applies provisional changes to the
 * temporary value, and SaveTempXp copies it into the active value. SetActiveXP and
 * IncrementActiveXP change the active value, reset the temporary one to match, and save the
 * profile. The two Load overloads build the mechanic either from a data cluster or from a
 * tab-separated text record.
 */
using System;

public class rtmMechanic : rtmStaffMember
{
    public rtmMechanic()
        : base(rtmTeamMember.TeamMemberType.Mechanic)
    {
    }

    public override int GetActiveLevel()
    {
        return GetLevelForXP(rcObjectMgr.playerSettings.activeMechanicXP);
    }
    public override int GetActiveXP() 
    {
        return rcObjectMgr.playerSettings.activeMechanicXP;
    }
    public override int GetTempLevel() 
    {
        return GetLevelForXP(rcObjectMgr.playerSettings.tempMechanicXp);
    }
    public override int GetTempXP() 
    {
        return rcObjectMgr.playerSettings.tempMechanicXp;
    }
    public override void SetActiveXP(int zXP) 
    {
        rcObjectMgr.playerSettings.activeMechanicXP = zXP;
        rcObjectMgr.playerSettings.tempMechanicXp = rcObjectMgr.playerSettings.activeMechanicXP;
        ProfileManager.Instance().Save(false);
    }
    public override void IncrementActiveXP(int zXP)
    {
        // XP is clamped at 0, so a penalty larger than the current XP leaves 0 rather than a
        // negative value.
        rcObjectMgr.playerSettings.activeMechanicXP += zXP;
        if (rcObjectMgr.playerSettings.activeMechanicXP < 0)
        {
            rcObjectMgr.playerSettings.activeMechanicXP = 0;
        }
        rcObjectMgr.playerSettings.tempMechanicXp = rcObjectMgr.playerSettings.activeMechanicXP;
        ProfileManager.Instance().Save(false);
    }
    public override void IncrementTempXP(int zXP)
    {
        rcObjectMgr.playerSettings.tempMechanicXp += zXP;
        if (rcObjectMgr.playerSettings.tempMechanicXp < 0)
        {
            rcObjectMgr.playerSettings.tempMechanicXp = 0;
        }
    }
    /// <summary>
    /// Commits the provisional value without calling ProfileManager Save, so it reaches stored data
    /// only on a later save.
    /// </summary>
    public override void SaveTempXp() 
    {
        rcObjectMgr.playerSettings.activeMechanicXP = rcObjectMgr.playerSettings.tempMechanicXp;
   }

    public override void Load(rcGenericDataLoader.DataCluster zData)
    {
        base.Load(zData);
        // Builds TwitterName and TwitterHandle from Name: "ACE" gives "Ace" and "@ace". An empty
        // Name throws at tempLower[0].
        string tempLower = Name.ToLower();
        TwitterName = Char.ToUpper(tempLower[0]) + tempLower.Substring(1);
        TwitterHandle = '@' + tempLower;
    }

    /// <summary>
    /// Reads tab-ended fields in this order: ID, name, experience, rating, cash cost, premium cost,
    /// portrait, colour, nationality and temper, and the remaining text becomes the dependability.
    /// If a tab is missing, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
    /// </summary>
    public override void Load(string zData)
    {

        int index = zData.IndexOf('\t');
        string strID = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        ID = Convert.ToInt32(strID);
        // The first field must still parse as a number, but the mechanic built here always ends
        // with ID 99, which is the ID GetMechanic finds it by.
        ID = 99;

        index = zData.IndexOf('\t');
        string strName = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        Name = strName;

        index = zData.IndexOf('\t');
        string strExperience = zData.Substring(0, index);
        zData = zData.Substring(index + 1);

        // Defaults to Rookie; only an exact, case-sensitive match of "Expert" or "Intermediate"
        // changes it.
        Experience = ExperienceLevel.Rookie;
        if (strExperience.Equals(ExperienceLevel.Expert.ToString("G")))
        {
            Experience = ExperienceLevel.Expert;
        }
        if (strExperience.Equals(ExperienceLevel.Intermediate.ToString("G")))
        {
            Experience = ExperienceLevel.Intermediate;
        }

        index = zData.IndexOf('\t');
        string strRating = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        Rating = Convert.ToInt32(strRating);

        index = zData.IndexOf('\t');
        string strCashCost = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        CashCost = Convert.ToInt32(strCashCost);

        index = zData.IndexOf('\t');
        string strPremiumCost = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        PremiumCost = Convert.ToInt32(strPremiumCost);

        index = zData.IndexOf('\t');
        string strPortrait = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        Portrait = strPortrait;

        index = zData.IndexOf('\t');
        string strColour = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        Colour = strColour;

        index = zData.IndexOf('\t');       
        string strCountry = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        NationalityLocalised = strCountry;

        index = zData.IndexOf('\t');
        string strTemper = zData.Substring(0, index);
        zData = zData.Substring(index + 1);
        TemperLocalised = strTemper;

        DependabilityLocalised = zData;
    }

}
