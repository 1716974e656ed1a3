/*
 * Persists the last boot time as part of the saved profile. Saving writes DateTime.Now as a
 * culture-formatted string, loading reads it back with an empty-string default, and resetting
 * clears it; each override runs the base class handler first.
 */
using System;

public class SavedGameData : BaseGameData
{
    #region Public Properties
    public string lastBootTime;
    #endregion
    public SavedGameData()
    {
    }

    #region Overrides

    public override void OnSaveProfileData(SaveProfileUtil profile)
    {
        base.OnSaveProfileData(profile);

        // Update startup time
        profile.AddValue<string>("LastBootTime", DateTime.Now.ToString());
    }

    public override void OnLoadProfileData(LoadProfileUtil profile)
    {
        base.OnLoadProfileData(profile);

        #region Load

        // Settings
        lastBootTime = profile.GetValue<string>("LastBootTime", string.Empty);

        #endregion
    }

    public override void OnFixupProfileData(LoadProfileUtil profile)
    {
        base.OnFixupProfileData(profile);
    }

    public override void OnResetProfileData()
    {
        base.OnResetProfileData();

        #region Reset

        lastBootTime = string.Empty;

        #endregion
    }

    #endregion
}
