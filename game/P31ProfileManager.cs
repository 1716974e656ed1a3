/*
 * Saves the player profile to a binary file in the app's persistent data folder and restores it at
 * start-up. ProfileManager is a singleton that survives scene loads. In Awake it creates the
 * shared PlayerSettings, turns the file names into absolute paths and records whether the profile
 * file exists. Init then runs a coroutine that either loads that file, or resets to defaults and
 * writes a new one. ProfileData is the root object for BinaryFormatter, but it holds no player
 * fields: on save it writes a version and lets rcObjectMgr.playerSettings write itself through
 * SaveProfileUtil, and on load it pushes values back into that same shared object. A static flag
 * makes the save and deserialise coroutines take turns on the file, and a failed load switches to
 * safe mode, where normal saves, backups and deletes are skipped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

public class ProfileManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance() returns null until a ProfileManager has woken.
    /// </summary>
    private static ProfileManager instance;

    /// <summary>
    /// Static so other code can poll it; set while either load coroutine runs and cleared when it
    /// finishes.
    /// </summary>
    public static bool IsLoading
    {
        get;
        private set;
    }

    public static ProfileManager Instance()
    {
        return instance;
    }

    // version number. Remember to update when making a new build
    private const int versionNumber = 1;

    /// <summary>
    /// Holds a bare name until Awake prefixes Application.persistentDataPath, so read it only after
    /// Awake.
    /// </summary>
    private static string profileFilename = "Profile1.sav";
    private static string backupFilename = "Profile1.bak";

    /// <summary>
    /// A format pattern whose {0} is replaced by a profile version, e.g. version 2 gives
    /// Migration_Profile2.bak.
    /// </summary>
    private static string migrationBackUpFilename = "Migration_Profile{0}.bak";

    public static string ProfileFilename
    {
        get
        {
            return profileFilename;
        }
    }

    public static string ProfileBackupFilename
    {
        get
        {
            return backupFilename;
        }
    }

    /// <summary>
    /// Builds one name per version from 0 up to CurrentBuildProfileVersion - 1, e.g. a build
    /// version of 3 gives the names for 0, 1 and 2; the descending loop fills the same slots an
    /// ascending one would.
    /// </summary>
    public static string[] MigrationFilenames
    {
        get
        {
            string[] returnVal = new string[rcObjectMgr.playerSettings.CurrentBuildProfileVersion];

            for (int i = rcObjectMgr.playerSettings.CurrentBuildProfileVersion - 1; i >= 0; --i)
            {
                returnVal[i] = string.Format(migrationBackUpFilename, i);
            }

            return returnVal;
        }
    }

    private PlayerSettings playerSettings;

    public rcRTMPurseManager purseManager
    {
        get;
        private set;
    }

    /// <summary>
    /// Static, so it is shared by every instance; every exit path of the coroutines that set it
    /// clears it, including the rethrow in Save_Coroutine.
    /// </summary>
    static bool s_isAcessingSaveFile = false;
    /// <summary>
    /// Set from disk in Awake, set after a successful write in Save_Coroutine and cleared by
    /// Delete.
    /// </summary>
    bool profileExists = false;
    bool hasCheckedFileExists = false;

    // Use this for initialization
    void Awake()
    {
        // The last ProfileManager to run Awake becomes the instance.
        instance = this;

        // Ensures the profile manager persists between scenes
        DontDestroyOnLoad(gameObject);

        // The settings are published through rcObjectMgr before any load, because ProfileData
        // reads and writes rcObjectMgr.playerSettings rather than this field.
        playerSettings = new PlayerSettings();
        rcObjectMgr.playerSettings = playerSettings;
        purseManager = GetComponent<rcRTMPurseManager>();

        // From here on the file names are absolute paths.
        profileFilename = Path.Combine(Application.persistentDataPath, profileFilename);
        backupFilename = Path.Combine(Application.persistentDataPath, backupFilename);

		// Remember to update the B0_InitScene scene so this string matches the one in there to compare with.
		migrationBackUpFilename = Path.Combine(Application.persistentDataPath, migrationBackUpFilename);

        // Checking now means Load_Coroutine's wait on hasCheckedFileExists ends at once.
        checkFileExists();
    }

    /// <summary>
    /// The load runs over later frames, so callers learn it is done through IsLoading or
    /// rtmGameData.Instance.profileLoaded rather than on return.
    /// </summary>
    public void Init(BaseGameData gameData)
    {
        rcObjectMgr.playerSettings.gameData = gameData;

        //try to read data from file system
        StartCoroutine(LoadOrCreateProfile_Coroutine());
    }

    /// <summary>
    /// Both branches go through Load_Coroutine. The missing-profile branch first resets the
    /// settings to defaults, and Load_Coroutine then writes them out because profileExists is
    /// false. After the load, DoFullRaceSaveData runs, the optional callback gets the result and
    /// profileLoaded is set.
    /// </summary>
    IEnumerator LoadOrCreateProfile_Coroutine(System.Action<bool> zLoadResult = null)
    {
        IsLoading = true;

        bool loadResult = false;

        if (profileExists)
        {
            yield return StartCoroutine(Load_Coroutine(x =>
            {
                loadResult = x;
                IsLoading = false;
            }));
        }
        else
        {
            Reset();

            //assume profile does not exist.
            yield return StartCoroutine(Load_Coroutine(x =>
            {
                loadResult = x;
                IsLoading = false;
            }));
        }

        // A yield on a nested StartCoroutine already waits for that coroutine to end, so this loop
        // normally exits on its first check.
        while (IsLoading)
        {
            yield return null;
        }

        playerSettings.DoFullRaceSaveData();

        if (null != zLoadResult)
        {
            zLoadResult(loadResult);
        }

        IsLoading = false;
        rtmGameData.Instance.profileLoaded = true;
    }

    /// <summary>
    /// Fire-and-forget: the caller does not wait for the write, and an exception thrown by it
    /// surfaces inside the coroutine, not here.
    /// </summary>
    public void Save(bool zAllowProfileCreationInSafeMode = false)
    {
        StartCoroutine(Save_Coroutine(zAllowProfileCreationInSafeMode));
    }
    /// <summary>
    // Save the profile data manually
    /// </summary>
    public IEnumerator Save_Coroutine(bool zAllowProfileCreationInSafeMode = false)
    {
        // Coroutines all run on the main thread, so nothing else runs between this check and the
        // claim below.
        while (s_isAcessingSaveFile)
        {
            yield return null;
        }

        s_isAcessingSaveFile = true;

        string profileFilePath = profileFilename;

        // In safe mode a normal save is dropped. Only a call with the flag set writes, and then it
        // writes SafeMode.sav instead of the real profile.
        if (PlayerSettings.IsInSafeMode)
        {
            if (!zAllowProfileCreationInSafeMode)
            {
                s_isAcessingSaveFile = false;
                yield break;
            }

            profileFilePath = Path.Combine(Application.persistentDataPath, "SafeMode.sav");
        }

        // Constructing ProfileData sets the static version that is written to the file; the player
        // values come from rcObjectMgr.playerSettings during Serialize.
        ProfileData data = new ProfileData(versionNumber, this);

        try
        {
            // FileMode.Create replaces any existing file at this path.
            using (Stream saveStream = File.Open(profileFilePath, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();

                bf.Binder = new VersionDeserializationBinder();
                bf.Serialize(saveStream, data);
                saveStream.Close();
            }
        }
        catch
        {
            // The flag is released before rethrowing so later saves and loads are not left waiting
            // forever.
            s_isAcessingSaveFile = false;
            throw;
        }

        profileExists = true;

        // The safe-mode file is deleted straight after it is written, and no backup is made from
        // it.
        if (PlayerSettings.IsInSafeMode)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "SafeMode.sav"));
            s_isAcessingSaveFile = false;
            yield break;
        }

        // Copies the file just written to the regular backup name.
        MakeBackUp(false);
        s_isAcessingSaveFile = false;
    }

    /// <summary>
    /// make a back up of the current profile. Can be made at anytime
    /// </summary>
    public void MakeBackUp(bool zForMigration)
    {
        if (PlayerSettings.IsInSafeMode)
        {
            return;
        }

        string filePath = zForMigration ? string.Format(migrationBackUpFilename, rcObjectMgr.playerSettings.LoadedProfileVersion) : backupFilename;

        if (File.Exists(profileFilename))
        {
            File.Copy(profileFilename, filePath, true);
        }
    }

    /// <summary>
    /// Deserializing runs ProfileData's serialization constructor, which loads the values straight
    /// into rcObjectMgr.playerSettings. The only result callers get is the callback's flag, which
    /// is false when any exception is thrown.
    /// </summary>
    IEnumerator Deserialise_Coroutine(string filename, ProfileData data, System.Action<bool> zResult = null)
    {
        while (s_isAcessingSaveFile)
        {
            yield return null;
        }

        s_isAcessingSaveFile = true;

        bool success = false;

        try
        {
            //deserialise
            using(Stream stream = File.Open(filename, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new VersionDeserializationBinder();
                data = (ProfileData)bf.Deserialize(stream);
            }
            success = true;
        }
        catch (Exception e)
        {

        }

        if (null != zResult)
        {
            zResult(success);
        }

        // The file stays claimed for one more frame after the result is reported.
        yield return null;

        s_isAcessingSaveFile = false;
    }

    void setFileExists(bool zFileExists)
    {
        profileExists = zFileExists;
        hasCheckedFileExists = true;
    }

    void checkFileExists()
    {
        profileExists = File.Exists(profileFilename);
        hasCheckedFileExists = true; // always true from here on
    }

    /// <summary>
    /// Load the profile data manually
    /// </summary>
    public IEnumerator Load_Coroutine(System.Action<bool> zSuccessResult)
    {
        IsLoading = true;
        bool success = false;
        if (!PlayerSettings.IsInSafeMode) // Dont load the profile if we have an error
        {
            while (!hasCheckedFileExists)
            {
                yield return null;
            }

            if (profileExists)
            {
                ProfileData data = new ProfileData(versionNumber, this);
                bool isDeserialisingProfile = true;
                bool deserialisedProfile = false;
                yield return StartCoroutine(Deserialise_Coroutine(profileFilename, data, x =>
                {
                    deserialisedProfile = x;
                    isDeserialisingProfile = false;
                }));

                while (isDeserialisingProfile)
                {
                    yield return null;
                }

                // On a failed read, safe mode is entered, Save(true) writes the safe-mode file,
                // the tutorial is forced to Complete, and the fresh settings are handed to
                // rcObjectMgr.
                if (!deserialisedProfile)
                {
                    playerSettings = new PlayerSettings();
                    PlayerSettings.EnterSafeMode();

                    Save(true);

                    rcTutorialController.Instance().ForceChangeTutorial(rcTutorialController.TutorialState.Complete);

                    rcObjectMgr.ForceResetPlayerSettings(playerSettings);
                }

                if (deserialisedProfile)
                {
                    // Always make a back copy. The migration check is so that we don't overwrite the migrated back up
                    MakeBackUp(false);

                    if (rcObjectMgr.playerSettings.NeedToMigrateProfile())
                    {
                        rcObjectMgr.playerSettings.MigratePlayerSettings();
                    }
                }
            }
            else
            {
                // Save starts its own coroutine, and profileExists becomes true only once that
                // write succeeds.
                Save(false);
            }

            success = true;
        }

        if (null != zSuccessResult)
        {
            zSuccessResult(success);
        }

        IsLoading = false;
    }


    /// <summary>
    /// Fully delete the profile.
    /// </summary>
    public void Delete()
    {
        if (PlayerSettings.IsInSafeMode)
        {
            return;
        }

        if (profileExists)
        {
            File.Delete(profileFilename);
            profileExists = false;
        }
    } 

    /// <summary>
    /// Replace the current profile data with a new (default) one
    /// </summary>
    public void Reset()
    {
        playerSettings.OnResetProfileData();
    }

    public void DebugMenu_Reset_Profile()
    {
        Reset();
    }

    public void DebugMenu_Profile_Save()
    {
        Save(false);
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
    }
}

/// <summary>
/// Implementing ISerializable makes BinaryFormatter call GetObjectData on save and the
/// (SerializationInfo, StreamingContext) constructor on load.
/// </summary>
[Serializable]
public class ProfileData : ISerializable
{
    /// <summary>
    /// Static, so the version set by the last normal constructor is both what GetObjectData writes
    /// and what a load compares against.
    /// </summary>
    private static int g_profileVersion = 1;

    public static bool HasLoadedProfileData { get; private set; }
    public static bool DidLoadSucceed { get; private set; }

    private bool m_dataCorrupt;

    public ProfileData(int profileVersion, ProfileManager profileManager)
    {
        g_profileVersion = profileVersion;
    }

    /// <summary>
    /// A missing or unreadable "ProfileVersion" becomes -1. The settings are loaded first, so a
    /// version mismatch then runs OnFixupProfileData on the loaded values and marks the data
    /// corrupt, e.g. a file with version 0 read when the current version is 1.
    /// </summary>
    public ProfileData(SerializationInfo info, StreamingContext ctxt)
    {
        int loadedProfileVersion = -1;

        try
        {
            loadedProfileVersion = (int)info.GetValue("ProfileVersion", typeof(int));
        }
        catch (System.Exception e)
        {
            System.Exception _exception = e;

            loadedProfileVersion = -1;
        }

        LoadProfileUtil loader = new LoadProfileUtil(info);
        rcObjectMgr.playerSettings.OnLoadProfileData(loader);

        if (loadedProfileVersion != g_profileVersion)
        {
            rcObjectMgr.playerSettings.OnFixupProfileData(loader);
            m_dataCorrupt = true;
        }
    }

    /// <summary>
    /// The version is written under a fixed key, and the settings then add their own entries
    /// through SaveProfileUtil.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("ProfileVersion", g_profileVersion);

        SaveProfileUtil saver = new SaveProfileUtil(info);
        rcObjectMgr.playerSettings.OnSaveProfileData(saver);
    }

    public bool IsDataCorrupt()
    {
        return m_dataCorrupt;
    }
}

/// <summary>
/// Convenience class for serialising and deserialising profile data
/// </summary>
public class SaveProfileUtil : BaseSerialiseProfileUtil
{
    private SerializationInfo m_info;

    public SaveProfileUtil(SerializationInfo info)
    {
        m_info = info;
    }

    /// <summary>
    /// Each name is stored with m_completePath in front by plain concatenation, e.g. a path of "A/"
    /// and a name of "Laps" give the key "A/Laps".
    /// </summary>
    protected void AddValue(string valueName, object value, System.Type type)
    {
        m_info.AddValue(m_completePath + valueName, value, type);
    }

    /// <summary>
    /// Records typeof(T), the compile-time type of the argument, not its runtime type.
    /// </summary>
    public void AddValue<T>(string valueName, T value)
    {
        AddValue(valueName, value, typeof(T));
    }
}
