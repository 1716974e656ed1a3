/*
 * Runs the settings menu screen. Each frame while the screen is fully active, button clicks become
 * actions; otherwise the frame advances the screen transition. Music and rumble toggles flip
 * player settings, refresh the labels and save the profile straight away. Social login,
 * achievements, save upload and save download run as coroutines that poll manager state each
 * frame. All label text comes from strings cached by cacheTranslatedStrings, so that cache needs
 * filling before SetText runs. Save upload sends profile files one at a time, using
 * m_isUploadingFile as a handshake with the uploader's completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class rcScreen_Settings : rcModeBase {

  public UILabel m_legalLabel;
  public UILabel m_creditsLabel;
  public UILabel m_musicLabel;
  public UILabel m_rumbleLabel;
  public UILabel m_facebookLabel;
  public UILabel m_achievementsLabel;
  public UILabel m_uploadSaveLabel;
  public UILabel m_downloadSaveLabel;

  /// <summary>
  /// True from the start of a logout coroutine until Logout has been called; while it is set,
  /// SetText shows the logging-out text and ToggleFacebookLogin ignores further clicks.
  /// </summary>
  private bool m_isLoggingOutOfFacebook;
  /// <summary>
  /// Upload handshake: sendSaveFile sets it when an upload starts and onUploadComplete clears it,
  /// while SendSaveFilesAsync polls it to wait for each file in turn.
  /// </summary>
  private bool m_isUploadingFile;
  /// <summary>
  /// Exit flag for the upload loop in SendSaveFilesAsync; reset at the start of each run.
  /// </summary>
  private bool m_hasUploadedAllFiles;
  /// <summary>
  /// Sticky failure flag: onUploadComplete ORs each failure into it, so one failed file ends the
  /// run; only SendSaveFilesAsync resets it.
  /// </summary>
  private bool m_uploadFailed;

  /// <summary>
  /// Localized text filled by cacheTranslatedStrings and read by SetText, Transition and the save
  /// dialogs.
  /// </summary>
  private string m_SETTINGS_TITLE;
  private string m_SETTINGS_CREDITS;
  private string m_SETTINGS_LEGAL;
  private string m_SETTINGS_TURN_MUSIC_ON;
  private string m_SETTINGS_TURN_MUSIC_OFF;
  private string m_SETTINGS_TURN_RUMBLE_ON;
  private string m_SETTINGS_TURN_RUMBLE_OFF;
  private string m_SETTINGS_FACEBOOK_LOGIN;
  private string m_SETTINGS_FACEBOOK_LOGGINGIN;
  private string m_SETTINGS_FACEBOOK_LOGOUT;
  private string m_SETTINGS_FACEBOOK_LOGGINGOUT;
  private string m_SETTINGS_VIEW_ACHIEVEMENTS;
  private string m_SETTING_UPLOAD_SAVE;
  private string m_SETTING_UPLOAD_SAVE_PROGRESS;
  private string m_SETTING_DOWNLOAD_SAVE;
  private string m_SETTING_DOWNLOAD_SAVE_PROGRESS;
  private string m_SETTINGS_BUTTON_OK;
  private string m_SETTINGS_UPLOADSAVE_SUCCESS_TITLE;
  private string m_SETTINGS_UPLOADSAVE_SUCCESS_MESSAGE;
  private string m_SETTINGS_DOWNLOADSAVE_SUCCESS_TITLE;
  private string m_SETTINGS_DOWNLOADSAVE_SUCCESS_MESSAGE;
  private string m_SETTINGS_DOWNLOADSAVE_FAILED;

  protected override Mode GetMode() {
    return Mode.Screen_Settings;
  }

  protected override string GetLayerName() {
    return "Layer_Screen_Settings";
  }

  // boot up
  public override void AwakeManual() {
    base.AwakeManual();
    hasBackButton = true;
  }

  // called each frame
  public override void UpdateManual( float zRealDT, float zDT ) {
    base.UpdateManual( zRealDT, zDT );

    DoCommonButtons();

    // Clicks are handled only once the screen is fully shown; during a transition the frame
    // advances the automatic transition instead. The checks are separate ifs, so every button
    // clicked in the same frame is handled, each firing the menu select event first.
    if( FullyActive ) {
			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_Legal ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				DisplayLegal();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_Credits ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				StartAutoTrans( Mode.Screen_Credits );
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_ToggleMusic ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				// Flipped and saved at once so the choice persists; SetText then swaps the label
				// to the opposite action.
				rcObjectMgr.playerSettings.enableMusic = !rcObjectMgr.playerSettings.enableMusic;
				SetText();
				ProfileManager.Instance().Save();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_ToggleRumble ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				rcObjectMgr.playerSettings.enableRumble = !rcObjectMgr.playerSettings.enableRumble;
				SetText();
				ProfileManager.Instance().Save();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_ToggleFacebook ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				// SetText runs straight after the toggle; a logout coroutine has already set
				// m_isLoggingOutOfFacebook before its first yield, so the label reflects the new
				// state at once.
				ToggleFacebookLogin();
				SetText();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_Achievements ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				ViewAchievements();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_SendSaveFile ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				SendSaveFile();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_Enter_Promo_Code ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				EnterPromoCode();
			}

			if( thisUI.OnClicks.Contains( rcRTMButton.eButton.Settings_DownloadSaveFile ) )
			{
				rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
				DownloadSaveFile();
			}
		} else {
      RunAutoTrans( zRealDT );
    }
  }

	private void EnterPromoCode()
	{
		rcRTMEnterPromoCodePopupData zData = new rcRTMEnterPromoCodePopupData(
			"PROMOCODE_DIALOG_TITLE",
			Localization.Get("PROMOCODE_DIALOG_MESSAGE"),
			Localization.Get("PROMOCODE_DIALOG_CONFIRM"),
			Localization.Get("PROMOCODE_DIALOG_SKIP"),
			rcRTMStaffTextureManager.StaffMember.Mechanic,
			0);

		// Both the skip and the valid-code paths only close the popup; nothing else happens here
		// on a valid code.
		zData.m_SkipButtonPressed = commonScreenUI.DismissPopupWindow;
		zData.m_ValidCodeEntered = commonScreenUI.DismissPopupWindow;

		commonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.EnterPromoCode, zData, 0 );
	}

	/// <summary>
	/// Each label names the action its button would take, so an enabled setting shows the turn-off
	/// text. The social label has four states: logged in shows logout, or logging out while the
	/// logout coroutine waits; logged out shows login, or logging in while a login is in progress.
	/// </summary>
	private void SetText()
	{
		if (rcObjectMgr.playerSettings.enableMusic)
		{
			m_musicLabel.text = m_SETTINGS_TURN_MUSIC_OFF;
		}
		else
		{
			m_musicLabel.text = m_SETTINGS_TURN_MUSIC_ON;
		}

		if (rcObjectMgr.playerSettings.enableRumble)
		{
			m_rumbleLabel.text = m_SETTINGS_TURN_RUMBLE_OFF;
		}
		else
		{
			m_rumbleLabel.text = m_SETTINGS_TURN_RUMBLE_ON;
		}

		if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
		{
			if (!m_isLoggingOutOfFacebook)
			{
				m_facebookLabel.text = m_SETTINGS_FACEBOOK_LOGOUT;
			}
			else
			{
				m_facebookLabel.text = m_SETTINGS_FACEBOOK_LOGGINGOUT;
			}
		}
		else if (!rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
		{
			m_facebookLabel.text = m_SETTINGS_FACEBOOK_LOGIN;
		}
		else
		{
			m_facebookLabel.text = m_SETTINGS_FACEBOOK_LOGGINGIN;
		}

		// The remaining labels are fixed text, rewritten on each call.
		m_achievementsLabel.text = m_SETTINGS_VIEW_ACHIEVEMENTS;
		m_uploadSaveLabel.text = m_SETTING_UPLOAD_SAVE;
		m_downloadSaveLabel.text = m_SETTING_DOWNLOAD_SAVE;
	}

  // transition handling
	public override void Transition( int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode ) {
    base.Transition( zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode );

		// Only entry does work. On the first frame of an incoming transition the bars, title and
		// labels are set, and m_isUploadingFile is cleared so no stale upload state carries over
		// from an earlier visit.
		if( zDirection > 0 ) {
			if( zFirstFrame ) {
				commonScreenUI.SetBottomBar( CommonScreenUI.eBottomBarTypes.Menu );
				commonScreenUI.SetPageTitle( m_SETTINGS_TITLE );
				m_isUploadingFile = false;
				m_legalLabel.text = m_SETTINGS_LEGAL;
				m_creditsLabel.text = m_SETTINGS_CREDITS;
				SetText();
			}

			if( zDone )
			{
			}
		}
    else {
			if( zFirstFrame ) {
			}

			if( zDone )
			{
			}
		}
  }

	private void DisplayLegal()
	{
		// Shows a page bundled with the app through the web page helper.
		string legalUrl = "file:///android_asset/RTMLegalLines.htm";
		rcObjectMgr.etceteraManager.ShowWebPage(legalUrl);
	}

	private void ToggleFacebookLogin()
	{
		// A click while a login or logout is already under way falls through both branches and
		// does nothing, so repeated taps cannot start a second request.
		if (rcObjectMgr.facebookManager.FacebookManager.IsLoggedIn)
		{
			if (!m_isLoggingOutOfFacebook)
			{
				StartCoroutine(logOutOfFacebook_Coroutine());
			}
		}
		else if (!rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
		{
			rcObjectMgr.facebookManager.StartLogin();
			// The login itself runs elsewhere; this coroutine only waits for it to finish and then
			// refreshes the label.
			StartCoroutine(updateLoginText_Coroutine());
		}
	}

	private void ViewAchievements()
	{
		StartCoroutine(ViewAchievementsAsync());
	}

	private IEnumerator ViewAchievementsAsync()
	{
		// Starts a login only if none is active or pending, then polls each frame until the login
		// attempt settles.
		if (!rcObjectMgr.gameServicesManager.GameServices.IsLoggedIn && !rcObjectMgr.gameServicesManager.GameServices.IsLoggingIn)
		{
			rcObjectMgr.gameServicesManager.GameServices.Login();
		}

		while (rcObjectMgr.gameServicesManager.GameServices.IsLoggingIn)
		{
			yield return null;
		}

		// Still not logged in after waiting, the player gets an error dialog instead of the
		// achievements view.
		if (!rcObjectMgr.gameServicesManager.GameServices.IsLoggedIn)
		{
			string platformMessage = Localization.Get("GAME_SERVICES_FAILED_LOGIN_GOOGLEPLAY");
			rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("VIEW_ACHIEVEMENTS_ERROR_TITLE"), platformMessage, new string[] { Localization.Get("BUTTON_OK") });
		}
		else
		{
			rcObjectMgr.gameServicesManager.GameServices.ShowAchievements();
		}
	}

	private void DownloadSaveFile()
	{
		StartCoroutine(DownloadSaveFilesAsync());
	}

	private IEnumerator DownloadSaveFilesAsync()
	{
		// The download name includes this device's unique identifier, so each device fetches its
		// own patched profile.
		string filename = "Patched_Profile_" + SystemInfo.deviceUniqueIdentifier + ".pat";

		rcObjectMgr.etceteraManager.ShowActivity(m_SETTING_DOWNLOAD_SAVE_PROGRESS, rcEtceteraManager.ActivityPos.CENTRE);

		WWW www = new WWW("http://www.savefiles.example/download/" + filename);
		// Yielding the request suspends the coroutine until the download finishes.
		yield return www;

		bool success = false;

		// Only a request without an error goes on to write the bytes; FileMode.Create replaces any
		// existing profile file.
		if (www.error == null)
		{
			byte[] bytes = www.bytes;

			// A write exception is swallowed and leaves success false, so no reload happens and
			// the failure message is shown.
			try
			{
				FileStream filestream = new FileStream(ProfileManager.ProfileFilename, FileMode.Create);
				filestream.Write(bytes, 0, bytes.Length);
				filestream.Close();
				success = true;
			}
			catch (Exception)
			{
			}

			if (success)
			{
				// Waits for the profile to be reloaded from the new file before the busy indicator
				// is hidden.
				yield return StartCoroutine(applyDownloadedSaveFile());
			}
		}

		// The indicator is hidden on every path, success or not.
		rcObjectMgr.etceteraManager.HideActivity();

		string[] ok = new string[] { m_SETTINGS_BUTTON_OK };
		// Only the message depends on the outcome; the dialog title is the same in both cases.
		string message = success ? m_SETTINGS_DOWNLOADSAVE_SUCCESS_MESSAGE : m_SETTINGS_DOWNLOADSAVE_FAILED;
		rcObjectMgr.etceteraManager.ShowSystemMessage(m_SETTINGS_DOWNLOADSAVE_SUCCESS_TITLE, message, ok);
	}

	private IEnumerator applyDownloadedSaveFile()
	{
		// Leaves safe mode before reloading. The load is started on ProfileManager's own instance,
		// and this coroutine polls a local flag that the load callback clears, whatever the load
		// result.
		PlayerSettings.ExitSafeMode();

		bool isLoading = true;
		ProfileManager.Instance().StartCoroutine(ProfileManager.Instance().Load_Coroutine((bool loaded) => { isLoading = false; }));

		while (isLoading)
		{
			yield return null;
		}
	}

	private void SendSaveFile()
	{
		StartCoroutine(SendSaveFilesAsync());
	}

	private IEnumerator SendSaveFilesAsync()
	{
		// Both flags are reset so an earlier failed run does not end this one at once.
		m_hasUploadedAllFiles = false;
		m_uploadFailed = false;

		// Files are gathered as migration files, then the backup, then the current profile, and
		// the index walks from the end, so the current profile is sent first. With two migration
		// files the list has four entries, sent in this order: profile, backup, second migration,
		// first migration. After the last one the index is -1 and the loop stops.
		List<string> filenamesToSend = new List<string>();
		filenamesToSend.AddRange(ProfileManager.MigrationFilenames);
		filenamesToSend.Add(ProfileManager.ProfileBackupFilename);
		filenamesToSend.Add(ProfileManager.ProfileFilename);

		int curFilename = filenamesToSend.Count - 1;

		rcObjectMgr.etceteraManager.ShowActivity(m_SETTING_UPLOAD_SAVE_PROGRESS, rcEtceteraManager.ActivityPos.CENTRE);

		while (!m_hasUploadedAllFiles)
		{
			// Post-decrement: the file at the current index is sent and the index moves down. A
			// missing file starts no upload, so the wait below ends at once and the next file is
			// tried.
			sendSaveFile(filenamesToSend[curFilename--]);

			while (m_isUploadingFile)
			{
				yield return null;
			}

			// Stops after the first list entry or on the first failed upload; any remaining files
			// are not sent.
			if (curFilename < 0 || m_uploadFailed)
			{
				m_hasUploadedAllFiles = true;
			}
		}

		rcObjectMgr.etceteraManager.HideActivity();

		// On failure the indicator is hidden and no dialog is shown.
		if (m_uploadFailed)
		{
			yield break;
		}

		string[] ok = new string[] { m_SETTINGS_BUTTON_OK };
		// The success message is formatted with the device identifier as its first argument.
		rcObjectMgr.etceteraManager.ShowSystemMessage(m_SETTINGS_UPLOADSAVE_SUCCESS_TITLE, string.Format(m_SETTINGS_UPLOADSAVE_SUCCESS_MESSAGE, SystemInfo.deviceUniqueIdentifier), ok);
	}

	private void onUploadComplete(bool zSuccess)
	{
		// OR keeps an earlier failure set; clearing m_isUploadingFile releases the wait in
		// SendSaveFilesAsync.
		m_uploadFailed |= !zSuccess;
		m_isUploadingFile = false;
	}

	private void sendSaveFile(string zFilename)
	{
		// Returning without setting m_isUploadingFile lets the caller skip missing files.
		if (!File.Exists(zFilename))
		{
			return;
		}

		m_isUploadingFile = true;

		// Backup files keep .bak; any other file gets .sav in its upload name.
		string extension = ".sav";
		if (Path.GetExtension(zFilename) == ".bak")
		{
			extension = ".bak";
		}

		// Inserts a timestamp and the device identifier before the extension, so profile.sav
		// uploads as profile_<yyyyMMddHHmmss>_<device id>.sav. Replace changes every occurrence of
		// the extension and leaves a name without it unchanged.
		string uploadName = Path.GetFileName(zFilename).Replace(extension, "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + SystemInfo.deviceUniqueIdentifier + extension);

		// The result arrives through onUploadComplete.
		rcObjectMgr.httpUploader.StartUpload("http://www.savefiles.example/upload_file.php", zFilename, uploadName, "application/octet-stream", "http://www.savefiles.example/upload/", onUploadComplete);
	}

	private IEnumerator updateLoginText_Coroutine()
	{
		// Polls until the login attempt ends, then refreshes the labels so the button no longer
		// shows logging in.
		while (rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
		{
			yield return null;
		}

		SetText();
	}

	private IEnumerator logOutOfFacebook_Coroutine()
	{
		// Set before the first yield so SetText and the toggle see the logout as under way; the
		// coroutine then waits until the social manager is no longer busy before calling Logout.
		m_isLoggingOutOfFacebook = true;

		while (rcObjectMgr.facebookManager.FacebookManager.IsBusy)
		{
			yield return null;
		}

		rcObjectMgr.facebookManager.Logout();
		m_isLoggingOutOfFacebook = false;
		SetText();
	}

	protected override void cacheTranslatedStrings()
	{
		// Caching here lets SetText and the dialogs reuse these lookups instead of querying
		// Localization each time.
		base.cacheTranslatedStrings();

		m_SETTINGS_TITLE = Localization.Get("SETTINGS_TITLE");
		m_SETTINGS_CREDITS = Localization.Get("SETTINGS_CREDITS");
		m_SETTINGS_LEGAL = Localization.Get("SETTINGS_LEGAL");
		m_SETTINGS_TURN_MUSIC_ON = Localization.Get("SETTINGS_TURN_MUSIC_ON");
		m_SETTINGS_TURN_MUSIC_OFF = Localization.Get("SETTINGS_TURN_MUSIC_OFF");
		m_SETTINGS_TURN_RUMBLE_ON = Localization.Get("SETTINGS_TURN_RUMBLE_ON");
		m_SETTINGS_TURN_RUMBLE_OFF = Localization.Get("SETTINGS_TURN_RUMBLE_OFF");
		m_SETTINGS_FACEBOOK_LOGIN = Localization.Get("SETTINGS_FACEBOOK_LOGIN");
		m_SETTINGS_FACEBOOK_LOGGINGIN = Localization.Get("SETTINGS_FACEBOOK_LOGGINGIN");
		m_SETTINGS_FACEBOOK_LOGOUT = Localization.Get("SETTINGS_FACEBOOK_LOGOUT");
		m_SETTINGS_FACEBOOK_LOGGINGOUT = Localization.Get("SETTINGS_FACEBOOK_LOGGINGOUT");
		m_SETTINGS_VIEW_ACHIEVEMENTS = Localization.Get("SETTINGS_VIEW_ACHIEVEMENTS");
		m_SETTING_UPLOAD_SAVE = Localization.Get("SETTINGS_UPLOADSAVE");
		m_SETTING_UPLOAD_SAVE_PROGRESS = Localization.Get("SETTINGS_UPLOADSAVE_INPROGRESS");
		m_SETTING_DOWNLOAD_SAVE = Localization.Get("SETTINGS_DOWNLOADSAVE");
		m_SETTING_DOWNLOAD_SAVE_PROGRESS = Localization.Get("SETTINGS_DOWNLOADSAVE_INPROGRESS");
		m_SETTINGS_BUTTON_OK = Localization.Get("GENERAL_BUTTON_OK");
		m_SETTINGS_UPLOADSAVE_SUCCESS_TITLE = Localization.Get("SETTINGS_UPLOADSAVE_SUCCESS_TITLE");
		m_SETTINGS_UPLOADSAVE_SUCCESS_MESSAGE = Localization.Get("SETTINGS_UPLOADSAVE_SUCCESS_MESSAGE");
		m_SETTINGS_DOWNLOADSAVE_SUCCESS_TITLE = Localization.Get("SETTINGS_DOWNLOADSAVE_SUCCESS_TITLE");
		m_SETTINGS_DOWNLOADSAVE_SUCCESS_MESSAGE = Localization.Get("SETTINGS_DOWNLOADSAVE_SUCCESS_MESSAGE");
		m_SETTINGS_DOWNLOADSAVE_FAILED = Localization.Get("SETTINGS_DOWNLOADSAVE_FAILED");
	}
}
