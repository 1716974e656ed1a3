/// <summary>
/// Base of the game's own block of profile data (SavedGameData). PlayerSettings hands it the
/// profile first on every save, load, fix-up after a version change and reset; the base keeps
/// nothing itself, so each step here does nothing and a subclass adds its values after calling
/// the base.
/// </summary>
public class BaseGameData
{
	public virtual void OnSaveProfileData(SaveProfileUtil zProfile)
	{
	}

	public virtual void OnLoadProfileData(LoadProfileUtil zProfile)
	{
	}

	public virtual void OnFixupProfileData(LoadProfileUtil zProfile)
	{
	}

	public virtual void OnResetProfileData()
	{
	}
}
