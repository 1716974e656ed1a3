/*
 * Announces an unlocked championship. Init finds the championship by champId and fills the title,
 * optional name and reward from localisation keys set on the component. It loads the image and
 * hides both buttons until FinishedAnim shows them; before that point SetActive leaves the remove
 * button alone. The go button reaches the race screen by way of the black screen, using cross
 * data. The unlock reward is paid in OnDestroy rather than on a button press, and the pending
 * unlocked-championships list is cleared there.
 */
using System;
using UnityEngine;


public class rcWhatsHotElementChampUnlocked : rcWhatsHotElement
{
	public UILabel title;

	public UILabel buttonText;
	public UILabel rewardText;
	public UILabel champName;
	
	public GameObject removeButton;
	public GameObject goButton;

	public TextureResourceLoader imageTexture;
	public string imageTextureName;
	public int champId = -1;
	public int goRacePanelId = -1;
	
	public string localisedTitle;
	public string localisedName;
	public string localisedButtonText;
	
	/// <summary>
	/// Set by Init. OnDestroy reads its reward, so Init must have run before the object is
	/// destroyed.
	/// </summary>
	private rtmChampionship unlockedChamp = null;

	/// <summary>
	/// Stops SetActive from showing the remove button before the intro animation has finished.
	/// </summary>
	bool showingButtons = false;

	public rcWhatsHotElementChampUnlocked()
	{
	}

	public override void Init()
	{
		// base call
		base.Init();
		
		rcObjectMgr.gameController.AddCrossData("LastChampionship", -1);
		unlockedChamp = rtmGameData.Instance.championships.GetChampionship(champId, true);
		
		title.text = string.Format( Localization.Get("TITLE_UNLOCKED_CHAMP"), Localization.Get(localisedTitle) );
		
		buttonText.text = Localization.Get(localisedButtonText);
		
		// set the name of the champ if the string is set
		if(!string.IsNullOrEmpty(localisedName))
		{
			champName.text = Localization.Get(localisedName);
			
			champName.gameObject.SetActive(true);
		}
		else
		{
			champName.gameObject.SetActive(false);
		}
		
		rewardText.text = string.Format( Localization.Get("UNLOCK_REWARD"), unlockedChamp.UnlockReward) ;
		
		// The reward line is hidden when the reward is zero or less.
		rewardText.gameObject.SetActive(unlockedChamp.UnlockReward > 0);
		
		imageTexture.ChangeResource("WhatsUnlocked/HD/" + imageTextureName);
		
		goButton.gameObject.SetActive(false);
		removeButton.gameObject.SetActive(false);
		
		showingButtons = false;
	}
	
	public override void FinishedAnim()
	{
		goButton.gameObject.SetActive(true);
		removeButton.gameObject.SetActive(true);
		
		showingButtons = true;
	}
	
	public override void SetActive(bool active)
	{
		// base call
		base.SetActive(active);
		
		if(showingButtons)
		{
			removeButton.gameObject.SetActive(active);
		}
	}
	
	public void GoRaceButtonPressed()
	{
		rcObjectMgr.gameController.CommonScreenUI.WhatsHot.HideOverlay();
		
		rcObjectMgr.gameController.AddCrossData("LastChampionship", -1);
		// Cross data read by the following screens: the race panel to open, the wait on the black
		// screen and the screen that comes after it.
		rcObjectMgr.gameController.AddCrossData ("GotoUnlockedChamp", goRacePanelId);

		rcObjectMgr.gameController.AddCrossData("SkipDilemna", true);

		rcObjectMgr.gameController.AddCrossData("Black_Wait_Time", 0.5f);
		rcObjectMgr.gameController.AddCrossData("Screen_After_Black", rcModeBase.Mode.Screen_GoRace);
		
		rcObjectMgr.gameController.CurrentActiveMode.StartAutoTrans(rcModeBase.Mode.Screen_Black, true, 0.5f, false);
	}
	
	
	private void OnDestroy()
	{
		rtmGameData.Instance.GetSponsor().ReleaseTextures();
		
		rcObjectMgr.playerSettings.lastPlayTimeStamp = System.DateTime.Now.Ticks;

		ProfileManager.Instance().purseManager.EarnSoftCurrency (unlockedChamp.UnlockReward, true, false);
		
		rcObjectMgr.playerSettings.nextChampsUnlocked.Clear();
	}
}
