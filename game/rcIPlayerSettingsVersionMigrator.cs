/// <summary>
/// One step of the profile migration. PlayerSettings finds the class "rcMigrateFromV&lt;n&gt;ToV&lt;n+1&gt;"
/// by name, creates it with its parameterless constructor and calls MigrateVersion, which
/// rewrites rcObjectMgr.playerSettings from the old layout to the next one.
/// </summary>
public interface rcIPlayerSettingsVersionMigrator
{
	void MigrateVersion();
}
