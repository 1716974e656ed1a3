/// <summary>
/// Builds the mechanic's staff page by setting the staff ID, caching its title and training-label
/// strings, and writing a multi-line description of the user team's mechanic. SetTexture and
/// ReleaseTexture work as a pair: one takes the mechanic's neutral portrait from the texture
/// manager, and the other clears the widget and hands the textures back.
/// </summary>
public class MechanicInfo : StaffMemberInfo
{
	public MechanicInfo() 
	{
		m_staffMemberID = StaffMember.Mechanic;
	}
	
	public override void CacheTranslatedStrings()
	{
		base.CacheTranslatedStrings();
		
		m_localisedPageTitle = Localization.Get( "STATS_MECHANIC" );
		
		m_trainingLabelType = "TEST_CAR_PARTS";
		// The key is built from the type string, giving "LABEL_TEST_CAR_PARTS".
		m_localisedTrainingLabel = Localization.Get( "LABEL_" + m_trainingLabelType );
	}
	
	public override void SetTexture( ref UITexture zTexture )
	{
		// Acquire textures for required staff member
		zTexture.mainTexture = rcRTMStaffTextureManager.Instance.AcquireTextureForCurrentStaffMember( rcRTMStaffTextureManager.StaffMember.Mechanic, rcRTMStaffTextureManager.StaffExpression.Neutral );
			
		rcRTMStaffTexture_Utility.Instance.SetUITextureForWidth( zTexture, 0 );
	}
	
	public override void ReleaseTexture( ref UITexture zTexture )
	{
		// The widget's reference is cleared before the textures are returned to the manager.
		zTexture.mainTexture = null;
		rcRTMStaffTextureManager.Instance.ReleaseTexturesForCurrentStaffMember( rcRTMStaffTextureManager.StaffMember.Mechanic );
	}
	
	public override string GetDescriptionText()
	{
		rtmMechanic mechanic = rtmGameData.Instance.user.userTeam.Mechanic;
		string returnString = string.Empty;
		
		// Each line joins a cached label with the mechanic's value; the final experience line has
		// no trailing newline.
		returnString += localisedStaffNationality + mechanic.NationalityLocalised + "\n";
		returnString += localisedTemper + mechanic.TemperLocalised + "\n";
		returnString += localisedDependability + mechanic.DependabilityLocalised + "\n";
		
		string expString = string.Empty;
		// An experience level outside these four leaves expString empty, so only its label is
		// appended.
		if ( mechanic.Experience == rtmTeamMember.ExperienceLevel.Rookie )
		{
			expString = Localization.Get( "LABEL_EXP_ROOKIE" );
		}
		else if ( mechanic.Experience == rtmTeamMember.ExperienceLevel.Intermediate )
		{
			expString = Localization.Get( "LABEL_EXP_INTER" );
		}
		else if ( mechanic.Experience == rtmTeamMember.ExperienceLevel.Expert )
		{
			expString = Localization.Get( "LABEL_EXP_EXPERT" );
		}
		else if ( mechanic.Experience == rtmTeamMember.ExperienceLevel.Legend )
		{
			expString = Localization.Get( "LABEL_EXP_LEGEND" );
		}
		
		returnString += localisedStaffExperience + expString;
		
		return returnString;
	}
}
