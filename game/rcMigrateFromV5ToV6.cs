/// <summary>
/// Marks the pit-stop tutorial as seen for any profile whose tutorial state number is above 1.
/// </summary>
public class rcMigrateFromV5ToV6 : rcIPlayerSettingsVersionMigrator
{
	#region rcIPlayerSettingsVersionMigrator
	
	public void MigrateVersion()
	{
		migratePitNowTutorial();
	}
	
	#endregion
	
	private void migratePitNowTutorial()
	{
		if((int)rcTutorialController.Instance().CurrentTutorialState > 1)
		{
			rcObjectMgr.playerSettings.seenPitstopTutorial = true;
		}
	}
}
