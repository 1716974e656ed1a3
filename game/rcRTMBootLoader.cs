using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The boot component of the init scene, beside ProfileManager and rcRTMPurseManager. On start it
/// brings the game up in the order the data and profile code needs: quality settings, the
/// services, the game data objects and their tables, then the profile, then the profile's part of
/// the game data; then it hands over to the game scene.
/// </summary>
public class rcRTMBootLoader : MonoBehaviour
{
	public const string c_GameSceneName = "TheGame";

	/// <summary>
	/// True once the profile is loaded and the game scene has been asked for.
	/// </summary>
	public bool BootComplete { get; private set; }

	/// <summary>
	/// The mode the loading screen boots into: a player stopped at the tutorial's hire-driver step
	/// goes straight back to hiring a driver, everyone else to the home garage.
	/// </summary>
	public static rcModeBase.Mode GetModeToBootTo()
	{
		if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.HireDriver)
		{
			return rcModeBase.Mode.Screen_Hire_StaffMember;
		}
		return rcModeBase.Mode.Screen_HomeGarage;
	}

	IEnumerator Start()
	{
		Debug.Log("rcRTMBootLoader : quality settings");
		rcQualityController.Init();

		Debug.Log("rcRTMBootLoader : services");
		rcObjectMgr.ForceCreate();

		Debug.Log("rcRTMBootLoader : game data objects");
		GameObject dataObject = new GameObject("GameData");
		dataObject.AddComponent<LoadedGameData>().AwakeManual();
		dataObject.AddComponent<rtmGameData>().AwakeManual();

		Debug.Log("rcRTMBootLoader : loading tables");
		rtmGameData.Instance.LoadData();

		Debug.Log("rcRTMBootLoader : " + (File.Exists(ProfileManager.ProfileFilename) ? "loading profile " : "creating profile ") + ProfileManager.ProfileFilename);
		ProfileManager.Instance().Init(new SavedGameData());
		while (!rtmGameData.Instance.profileLoaded)
		{
			yield return null;
		}

		Debug.Log("rcRTMBootLoader : loading profile data");
		rtmGameData.Instance.LoadProfileData();

		Debug.Log("rcRTMBootLoader : starting " + c_GameSceneName + " in " + GetModeToBootTo());
		Application.LoadLevel(c_GameSceneName);
		BootComplete = true;
	}
}
