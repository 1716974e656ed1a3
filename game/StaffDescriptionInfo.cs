/*
 * Describes one kind of staff member for the staff screen. A base type holds the identity and the
 * localised labels, and the driver subtype fills them in, binds its portrait texture and builds
 * its description text. Callers must run CacheTranslatedStrings before reading the label
 * properties or building the description, because the headings, page title and training label are
 * only filled in there.
 */
using UnityEngine;

/// <summary>
/// Staff member info. setups data for each staff member. INCLUDES TRANSLATED STRINGS
/// </summary>
public abstract class StaffMemberInfo
{
	/// <summary>
	/// Values are cast to int and passed between screens as cross data, so Driver=0 and the order
	/// of the rest fix the numbers in use: Mechanic is 1 and Sponsor is 2.
	/// </summary>
	public enum StaffMember
	{
		Driver=0,
		Mechanic,
		Sponsor
	};
	
	#region Public
	public StaffMember StaffID
	{
		get { return m_staffMemberID; }
	}
	
	public string LocalisedPageTitle
	{
		get { return m_localisedPageTitle; }
	}
	
	/// <summary>
	/// Untranslated key of the page title, kept alongside the localised one; the staff screen
	/// passes it to its relationship-full popup.
	/// </summary>
	public string OriginalPageTitle
	{
		get {return m_originalPageTitle; }
	}
	
	public string LocalisedTrainingLabel
	{
		get { return m_localisedTrainingLabel; }
	}
	
	/// <summary>
	/// Key suffix for the training label; the driver's value TRAINING gives the lookup key
	/// LABEL_TRAINING, and the staff screen also passes it to the buy popup and the failed-purchase
	/// event.
	/// </summary>
	public string TrainingLabelType
	{
		get {return m_trainingLabelType;}
	}
	#endregion
	
	#region Protected
	protected StaffMember	m_staffMemberID;
	
	protected string	m_localisedPageTitle;
	protected string	m_originalPageTitle;
	
	protected string 	m_localisedTrainingLabel;
	
	protected string 	m_trainingLabelType;
	
	#region Cached Translated Strings
	/// <summary>
	/// Headings that are prefixed to each value in the description text; they stay null until
	/// CacheTranslatedStrings runs.
	/// </summary>
	protected string localisedStaffName;
	protected string localisedStaffNationality;
	protected string localisedStaffExperience;
	protected string localisedTemper;
	protected string localisedDependability;
	#endregion
	#endregion
	
	/// <summary>
	/// Subtypes bind their portrait into the given widget; ReleaseTexture undoes this by clearing
	/// the widget and releasing the manager's texture for that staff member.
	/// </summary>
	public abstract void SetTexture(ref UITexture zTexture);
	public abstract void ReleaseTexture(ref UITexture zTexture);
	
	public abstract string GetDescriptionText();
	
	/// <summary>
	/// Overrides call this base first, so the shared headings are set before the subtype's own
	/// labels.
	/// </summary>
	public virtual void CacheTranslatedStrings()
	{
		localisedStaffName = Localization.Get("STAFF_NAME");
		localisedStaffNationality = Localization.Get("STAFF_NATIONALITY");
		localisedStaffExperience = Localization.Get("STAFF_EXPERIENCE");
		localisedTemper = Localization.Get("STAFF_TEMPER");
		localisedDependability = Localization.Get("STAFF_DEPENDABILITY");
	}
}

public class DriverInfo : StaffMemberInfo
{
	#region Public
	public DriverInfo()
	{
		m_staffMemberID = StaffMember.Driver;
	}
	#endregion
	
	public override void CacheTranslatedStrings()
	{
		base.CacheTranslatedStrings();
		
		m_localisedPageTitle = Localization.Get("STATS_DRIVER");
		m_originalPageTitle = "STATS_DRIVER";
		m_trainingLabelType = "TRAINING";
		// Built from m_trainingLabelType so the label key always matches the type string.
		m_localisedTrainingLabel = Localization.Get("LABEL_" + m_trainingLabelType);
	}
	
	public override void SetTexture(ref UITexture zTexture)
	{
		zTexture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver, rcRTMStaffTextureManager.StaffExpression.Neutral);
				
		rcRTMStaffTexture_Utility.Instance.SetUITextureForWidth(zTexture, 0);
	}
	
	public override void ReleaseTexture (ref UITexture zTexture)
	{
		// The widget is cleared before the manager releases the driver texture, so it no longer
		// refers to that texture.
		zTexture.mainTexture = null;
		rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember(rcRTMStaffTextureManager.StaffMember.Driver);
	}
	
	public override string GetDescriptionText()
	{
		// Reads the user's current driver on each call, so the text reflects live team data; each
		// line is a cached heading followed by the driver's localised value and a newline.
		rtmDriver driver = rtmGameData.Instance.user.userTeam.Driver;
		
		string descriptionText = string.Empty;
		
		descriptionText += localisedStaffNationality + driver.NationalityLocalised + "\n";
		descriptionText += localisedTemper + driver.TemperLocalised + "\n";
		descriptionText += localisedDependability + driver.DependabilityLocalised + "\n";
		
		// Stays empty if the experience level matches none of the four branches, which leaves the
		// last line with only its heading.
		string tempExp = string.Empty;
		
		if (driver.Experience == rtmTeamMember.ExperienceLevel.Rookie)
		{
			tempExp = Localization.Get("LABEL_EXP_ROOKIE");
			
		}
		else if (driver.Experience == rtmTeamMember.ExperienceLevel.Intermediate)
		{
			tempExp = Localization.Get("LABEL_EXP_INTER");
		}
		else if (driver.Experience == rtmTeamMember.ExperienceLevel.Expert)
		{
			tempExp = Localization.Get("LABEL_EXP_EXPERT");
		}
		else if (driver.Experience == rtmTeamMember.ExperienceLevel.Legend)
		{
			tempExp = Localization.Get("LABEL_EXP_LEGEND");
		}
		
		// The experience line is last and gets no trailing newline.
		descriptionText += localisedStaffExperience + tempExp;
		
		return descriptionText;
	}
}
