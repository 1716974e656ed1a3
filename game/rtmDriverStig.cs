/*
 * A fixed special driver named STIG, expert, with ID int.MaxValue, whose textures come from the
 * manager's dedicated Stig calls, whose XP and price are hidden, which always reports level 1 and
 * 1000 XP, and which ignores every XP change.
 */
using UnityEngine;

public class rtmDriverStig : rtmDriver
{
    public rtmDriverStig()
	{
		Name = "STIG";
		Experience = ExperienceLevel.Expert;
		ID = int.MaxValue;
	}
	
	override public Texture AcquireTexture()
	{
		return rcRTMStaffTextureManager.Instance.AcquireTextureForStig(rcRTMStaffTextureManager.StaffExpression.Neutral);
	}
	
	override public void ReleaseTextures()
	{
		rcRTMStaffTextureManager.Instance.ReleaseTexturesForStig();
	}
	
	public override bool ShowXP()
	{
		return false;
	}
	public override bool ShowPrice()
	{
		return false;
	}
	
	public override int GetActiveLevel()
	{
		return 1;
	}
	
	public override int GetActiveXP()
	{
		return 1000;
	}
	
	public override int GetTempLevel()
	{
		return 1;
	}
	
	public override int GetTempXP()
	{
		return 1000;
	}
	
	/// <summary>
	/// Left empty, so nothing is written to player settings.
	/// </summary>
	public override void SetActiveXP(int zXP)
	{
		
	}
	
	public override void IncrementActiveXP(int zXP)
	{
	}
	
	public override void IncrementTempXP(int zXP)
	{
	}
	
	public override void SaveTempXp()
	{
	}
}
