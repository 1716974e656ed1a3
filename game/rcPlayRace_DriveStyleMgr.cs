/*
 * Polls the race screen's driving-style buttons each frame once the screen has transitioned in,
 * and applies the chosen style to the player's racer through the race manager. Each accepted press
 * fires a menu event and counts a style change. During the first sponsor trial race, a style is
 * applied only after the drive style tutorial has been seen; until then the buttons are reset
 * instead. Start must run before Update, which relies on the cached race screen component.
 */
using UnityEngine;

public class rcPlayRace_DriveStyleMgr : MonoBehaviour {

    private rcScreen_PlayRace playRaceMgr;
    public rtmRacer.DrivingStyle currentStyle;

    // prevent what's in the tutorial for not getting incorrectly stuck in the tutorial
    public bool canChooseAgressive = true;
    public bool canChooseNormal = true;
    public bool canChooseSafe = true;

	void Start () 
    {
        // The race screen component is expected on the same GameObject; without it playRaceMgr
        // stays null and Update would throw.
        playRaceMgr = GetComponent<rcScreen_PlayRace>();
	}


    // tutorial callback
    public void SetTutorialStyleAggressive()
    {
        // Unlike the button path, this sets aggressive without calling UpdateDriveStyle.
        playRaceMgr.RaceManager.SetPlayerDrivingStyle(rtmRacer.DrivingStyle.aggressive, false);
    }
	
    void Update() 
    {
        // At most one button is handled per frame: the else-if chain checks aggressive, then
        // normal, then cautious, so an earlier pressed button wins. A pressed button whose
        // canChoose flag is false falls through to the next check.
        if (playRaceMgr.HasTransitionedIn)
        {
            if (playRaceMgr.CheckButtons(rcRTMButton.eButton.Race_Aggressive) && canChooseAgressive)
            {

                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_AGGRESSIVE");
                // The counter rises even when the tutorial check below blocks the style change.
                rcObjectMgr.playerSettings.numTimesDrivingStyleChangedThisRace++;

                // choosing the drive styles in race 1 needs to trigger the tutorial
                if (rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.SponsorTrial_Race1 ||
                    playRaceMgr.SeenDriveStyleTutorial)
                {
                    playRaceMgr.RaceManager.SetPlayerDrivingStyle(rtmRacer.DrivingStyle.aggressive, false);
                    playRaceMgr.UpdateDriveStyle(true);
                }
                else
                {
                    playRaceMgr.ResetDriveStyleButtons();
                }
            }
            else if (playRaceMgr.CheckButtons(rcRTMButton.eButton.Race_Normal) && canChooseNormal)
            {

                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_NORMAL");
                rcObjectMgr.playerSettings.numTimesDrivingStyleChangedThisRace++;

                // choosing the drive styles in race 1 needs to trigger the tutorial
                if (rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.SponsorTrial_Race1 ||
                    playRaceMgr.SeenDriveStyleTutorial)
                {
                    playRaceMgr.RaceManager.SetPlayerDrivingStyle(rtmRacer.DrivingStyle.normal, false);
                    playRaceMgr.UpdateDriveStyle(true);
                }
                else
                {
                    playRaceMgr.ResetDriveStyleButtons();
                }
            }
            else if (playRaceMgr.CheckButtons(rcRTMButton.eButton.Race_Cautious) && canChooseSafe)
            {

                rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_CAUTIOUS");
                rcObjectMgr.playerSettings.numTimesDrivingStyleChangedThisRace++;

                // choosing the drive styles in race 1 needs to trigger the tutorial
                if (rcTutorialController.Instance().CurrentTutorialState != rcTutorialController.TutorialState.SponsorTrial_Race1 ||
                    playRaceMgr.SeenDriveStyleTutorial)
                {
                    playRaceMgr.RaceManager.SetPlayerDrivingStyle(rtmRacer.DrivingStyle.safe, false);
                    playRaceMgr.UpdateDriveStyle(true);
                }
                else
                {
                    playRaceMgr.ResetDriveStyleButtons();
                }
            }
        }
    }
}
