/*
 * A staff member of driver type whose XP lives in player settings as an active value and a
 * temporary value. Temp XP can grow during play and is copied to active by SaveTempXp, while
 * SetActiveXP and IncrementActiveXP also reset temp to match and save the profile. Levels come
 * from the base class's GetLevelForXP. Drivers load either from a data cluster or from a
 * tab-separated string.
 */
using UnityEngine;
using System;

public class rtmDriver : rtmStaffMember
{
    public rtmDriver() : base(TeamMemberType.Driver)
	{
	}
	
	public override int GetActiveLevel()
	{
		return GetLevelForXP(rcObjectMgr.playerSettings.activeDriverXP);
	}
	
	public override int GetActiveXP()
	{
		return rcObjectMgr.playerSettings.activeDriverXP;
	}
	
	public override int GetTempLevel()
	{
		return GetLevelForXP(rcObjectMgr.playerSettings.tempDriverXp);
	}
	
	public override int GetTempXP()
	{
		return rcObjectMgr.playerSettings.tempDriverXp;
	}
	
	public override void SetActiveXP(int zXP)
	{
		rcObjectMgr.playerSettings.activeDriverXP = zXP;
		// Temp is reset to the new active value so both start equal.
		rcObjectMgr.playerSettings.tempDriverXp = rcObjectMgr.playerSettings.activeDriverXP;
		ProfileManager.Instance().Save(false);
	}
	
	public override void IncrementActiveXP(int zXP)
	{
		rcObjectMgr.playerSettings.activeDriverXP += zXP;
		// Clamped at zero: 50 XP plus -80 gives 0, not -30.
		if(rcObjectMgr.playerSettings.activeDriverXP < 0)
		{
			rcObjectMgr.playerSettings.activeDriverXP = 0;
		}
		rcObjectMgr.playerSettings.tempDriverXp = rcObjectMgr.playerSettings.activeDriverXP;
		ProfileManager.Instance().Save(false);
	}
	
	public override void IncrementTempXP(int zXP)
	{
		rcObjectMgr.playerSettings.tempDriverXp += zXP;
		if(rcObjectMgr.playerSettings.tempDriverXp < 0)
		{
			rcObjectMgr.playerSettings.tempDriverXp = 0;
		}
	}
	
	public override void SaveTempXp()
	{
		// Unlike SetActiveXP, no profile save is made here.
		rcObjectMgr.playerSettings.activeDriverXP = rcObjectMgr.playerSettings.tempDriverXp;
	}
	
	public override void Load(rcGenericDataLoader.DataCluster zData)
	{
		base.Load(zData);
		string lower = Name.ToLower();
        // A name "RACER" gives TwitterName "Racer" and TwitterHandle "@racer".
        TwitterName = char.ToUpper(lower[0]) + lower.Substring(1);
		TwitterHandle = '@' + lower;
	}
	

	/// <summary>
	/// Reads tab-separated fields in fixed order: ID, name, experience, rating, cash cost, premium
	/// cost, portrait, colour, nationality, temper, and everything after the last tab as
	/// dependability.
	/// </summary>
	public override void Load(string zData)
	{
		int delim = zData.IndexOf('\t');
		string tid = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		ID = Convert.ToInt32(tid);
		ID = 99;
		
		delim = zData.IndexOf('\t');
		string tname = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		Name = tname;
		
		delim = zData.IndexOf('\t');
		string exp = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		Experience = ExperienceLevel.Rookie;
		// Text is matched against the enum names Expert and Intermediate; any other text leaves
		// Rookie.
		if(exp.Equals(ExperienceLevel.Expert.ToString("G")))
		{
			Experience = ExperienceLevel.Expert;
		}
		if(exp.Equals(ExperienceLevel.Intermediate.ToString("G")))
		{
			Experience = ExperienceLevel.Intermediate;
		}
		
		delim = zData.IndexOf('\t');
		string rat = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		Rating = Convert.ToInt32(rat);
		
		delim = zData.IndexOf('\t');
		string cashp = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		CashCost = Convert.ToInt32(cashp);
		
		delim = zData.IndexOf('\t');
		string premp = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		PremiumCost = Convert.ToInt32(premp);
		
		delim = zData.IndexOf('\t');
		string portr = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		Portrait = portr;
		
		delim = zData.IndexOf('\t');
		string color = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		Colour = color;
		
		delim = zData.IndexOf('\t');
		string nationalityloc = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		NationalityLocalised = nationalityloc;
		
		delim = zData.IndexOf('\t');
		string temperloc = zData.Substring(0, delim);
		zData = zData.Substring(delim+1);
		TemperLocalised = temperloc;
		
		DependabilityLocalised = zData;
	}
}
