/*
 * Represents a sponsor as a staff member with an expectation level, an unlock level and a display
 * order. Its experience lives in the shared player settings as active and temporary values,
 * handled the same way as the mechanic's. SaveTempXp commits temporary changes, while SetActiveXP
 * and IncrementActiveXP also reset the temporary value and save the profile. GetMaxPayouts links
 * the sponsor's experience to the sponsor reward table in rtmGameValues.
 */
using System;

public class rtmSponsor : rtmStaffMember
{
    public enum ExpectationLevel
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh
    }

    public ExpectationLevel Expectation { get; protected set; }

    /// <summary>
    /// Returns the localized label for Expectation, or an empty string if the value is outside the
    /// five named levels.
    /// </summary>
    public string GetExpectationString()
    {
        string expectation = string.Empty;
        switch(Expectation)
        {
            case ExpectationLevel.VeryLow:
                expectation = Localization.Get("LABEL_SPONSOR_EXPECTATION_VERYLOW");
                break;
            case ExpectationLevel.Low:
                expectation = Localization.Get("LABEL_SPONSOR_EXPECTATION_LOW");
                break;
            case ExpectationLevel.Medium:
                expectation = Localization.Get("LABEL_SPONSOR_EXPECTATION_MEDIUM");
                break;
            case ExpectationLevel.High:
                expectation = Localization.Get("LABEL_SPONSOR_EXPECTATION_HIGH");
                break;
            case ExpectationLevel.VeryHigh:
                expectation = Localization.Get("LABEL_SPONSOR_EXPECTATION_VERYHIGH");
                break;
        }
        return expectation;
    }

    public int UnlockLevel { get; private set; }
    public int DisplayOrder { get; private set; }

    /// <summary>
    /// Compares against the active level of the user team's current sponsor. That value does not
    /// depend on this sponsor, so every sponsor is measured against the same level.
    /// </summary>
    public bool IsUnlocked() 
    {
        return UnlockLevel <= rtmGameData.Instance.user.userTeam.Sponsor.GetActiveLevel();
    }

    public rtmSponsor()
        : base(rtmTeamMember.TeamMemberType.Sponsor)
	{
	}

    /// <summary>
    /// Returns false for every sponsor.
    /// </summary>
    public override bool ShowPrice()
    {
        return false;
    }

    public override int GetActiveLevel() 
    {
        return GetLevelForXP(rcObjectMgr.playerSettings.activeSponsorXP);
    }
     
    public override int GetActiveXP()
    {
        return rcObjectMgr.playerSettings.activeSponsorXP;
    }
    
    public override int GetTempLevel() 
    {
        return GetLevelForXP(rcObjectMgr.playerSettings.tempSponsorXp);
    }
     
    public override int GetTempXP() 
    {
        return rcObjectMgr.playerSettings.tempSponsorXp;
    }

    public override void SetActiveXP(int zXP)
    {
        rcObjectMgr.playerSettings.activeSponsorXP = zXP;
        rcObjectMgr.playerSettings.tempSponsorXp = rcObjectMgr.playerSettings.activeSponsorXP;
        ProfileManager.Instance().Save(false);
    }
    
    public override void IncrementActiveXP(int zXP)
    {
        // Clamped at 0, like the mechanic's XP.
        rcObjectMgr.playerSettings.activeSponsorXP += zXP;
        if (rcObjectMgr.playerSettings.activeSponsorXP < 0)
        {
            rcObjectMgr.playerSettings.activeSponsorXP = 0;
        }
        rcObjectMgr.playerSettings.tempSponsorXp = rcObjectMgr.playerSettings.activeSponsorXP;
        ProfileManager.Instance().Save(false);
    }

    public override void IncrementTempXP(int zXP)
    {
        rcObjectMgr.playerSettings.tempSponsorXp += zXP;
        if (rcObjectMgr.playerSettings.tempSponsorXp < 0)
        {
            rcObjectMgr.playerSettings.tempSponsorXp = 0;
        }
    }
    
    /// <summary>
    /// Commits the provisional value without saving the profile.
    /// </summary>
    public override void SaveTempXp()
    {
        rcObjectMgr.playerSettings.activeSponsorXP = rcObjectMgr.playerSettings.tempSponsorXp;
    }


    public override void Load(rcGenericDataLoader.DataCluster zData)
    {
        ID = Convert.ToInt32(zData.GetValueForKey("id", "0"));
        Name = Convert.ToString(zData.GetValueForKey("name", "0"));
        TwitterName = Convert.ToString(zData.GetValueForKey("twitterName", "0"));
        TwitterHandle = Convert.ToString(zData.GetValueForKey("twitterHandle", "0"));
        string exp = Convert.ToString(zData.GetValueForKey("experience", "0"));
        // Enum.Parse ignores case here, and an unrecognized name throws ArgumentException. It also
        // accepts numeric strings, so a "0" fallback would parse as the enum's zero value, which
        // is VeryLow for Expectation.
        Experience = (ExperienceLevel)Enum.Parse(typeof(ExperienceLevel), exp, true);
        string expec = Convert.ToString(zData.GetValueForKey("expectation", "0"));
        Expectation = (ExpectationLevel)Enum.Parse(typeof(ExpectationLevel), expec, true);
        UnlockLevel = Convert.ToInt32(zData.GetValueForKey("unlockLevel", "0"));
        DisplayOrder = Convert.ToInt32(zData.GetValueForKey("displayOrder", "0"));
    }

    public override void Load(string zData)
    {
        
    }

    /// <summary>
    /// Reads the zero-based reward table in rtmGameValues: Rookie uses index 2 (expectationLevel 3
    /// in the data), Intermediate index 6 (level 7), and any other experience index 9 (level 10).
    /// LoadSponsorTargetRewards must have run first.
    /// </summary>
    public int GetMaxPayouts()
    {
        if (Experience == ExperienceLevel.Rookie)
        {
            return rtmGameData.Instance.gameValues.GetSponsorTargetReward(2);
        }
        else if (Experience == ExperienceLevel.Intermediate)
        {
            return rtmGameData.Instance.gameValues.GetSponsorTargetReward(6);
        }
        else 
        {
            return rtmGameData.Instance.gameValues.GetSponsorTargetReward(9);
        }
    }
}
