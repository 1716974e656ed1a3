/// <summary>
/// Migrates the tutorial state of a version-0 profile. The stored number is read through the old V0
/// order. A player at ServiceExplanation or later has the tutorial marked Complete, while anyone
/// earlier gets ForceResetAllNoneseentilData and restarts at Start.
/// </summary>
public class rcMigrateFromV0ToV1 : rcIPlayerSettingsVersionMigrator
{
	/// <summary>
	/// The member order must match the numbers stored by version-0 profiles.
	/// </summary>
	private enum V0TutorialStates
	{
		Start,
		SponsorTrial_Race1,
		SponsorTrial_Race2,
		SponsorTrialReward,
		TeamName,
		BuyCar,
		HireDriver,
		ServiceExplanation,
		RaceReport,
		IntroducePileUp,
		UpgradesExplanation,
		PreStaff,
		StaffExplanation,
		PreFacilities,
		FacilitiesExplanation,
		RaceEvents,
		Complete,
		MAX
	};

	#region rcIPlayerSettingsVersionMigrator

	public void MigrateVersion()
	{
		int intTutorialState =(int)rcTutorialController.Instance().CurrentTutorialState;
		V0TutorialStates tutorialState = (V0TutorialStates)intTutorialState;
		
		if(tutorialState >= V0TutorialStates.ServiceExplanation)
		{
			rcTutorialController.Instance().ForceChangeTutorial( rcTutorialController.TutorialState.Complete );
		}
		else
		{
			rcObjectMgr.playerSettings.ForceResetAllNoneseentilData();
			
			rcTutorialController.Instance().ForceChangeTutorial( rcTutorialController.TutorialState.Start );
		}
	}
	#endregion
}
