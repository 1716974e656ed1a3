/*
 * Runs the end-of-championship results screen. On the first entering transition frame it spawns
 * the ChampAnim prefab and shows either a laurel wreath or a manufacturer logo. On a later
 * entering frame it works out the place and rewards, records them with the game data and hands
 * them to m_Anim. UpdateManual then drives the animation, and once the video ends a Right press
 * moves on to the tutorial flow or to the reaction screen. On the last leaving frame the animation
 * is ended and the spawned prefab and its resources are destroyed, so creation and destruction
 * always pair across one visit.
 */
using UnityEngine;

public class rcScreen_ChampionshipResults : rcModeBase 
{
	public TextureResourceLoader	m_ChampWreathTexLoader;
	public UISprite					m_ManufacSprite;
	public rcChampionshipCompleteAnim m_Anim;
	/// <summary>
	/// Cleared on the first entering frame and set once SetupAnimation has run; while set,
	/// UpdateManual calls FinishFontWarmup every frame.
	/// </summary>
	private bool		m_setupAnim;
	/// <summary>
	/// Read from the "IsSponsorTrial" cross data on entry; it picks the fixed tutorial rewards and
	/// the tutorial exit path.
	/// </summary>
	private bool		m_isSponsorTrial;
	/// <summary>
	/// Stops repeated Right presses from starting a second transition after the first one.
	/// </summary>
	private bool		m_isExitingScreen;
	private rcRTMPlayerRacer m_playerRacer;
	/// <summary>
	/// Makes the Next bar setup run only once after the video ends; reset on each entry.
	/// </summary>
	private bool m_setBottomBar;
	private bool m_justUnlockedNextChampionship;
	
	private GameObject	m_champAnimGO;
	
	/// <summary>
	/// Taken from "rewardInfo" cross data or newly made, filled by CompleteCurrentChampionship via
	/// ref, then passed on to the reaction screen.
	/// </summary>
	private rcScreen_RaceStats.PlayerRewardInfo m_playerRewardInfo;
	
	/// <summary>
	/// Resources collected from the spawned prefab so destroyChampAnimGO can release them with it.
	/// </summary>
	private rcResourceFinder.FoundResources m_foundChampGOResources;
	
    protected override rcModeBase.Mode GetMode()
    {
        return rcModeBase.Mode.Screen_ChampionshipResults;
    }
    protected override string GetLayerName()
    {
        return "Layer_Screen_ChampionshipResults";
    }
	
	/// <summary>
	/// The background and back-button flags are set before base.AwakeManual runs.
	/// </summary>
	public override void AwakeManual()
	{
		hasBackButton = false;
		hasCheckerBackground = false;
		hasCheckerTop    = false;
		hasCheckerBottom = false;
		base.AwakeManual();
	}
	
    public override void StartManual() 
    {
		base.StartManual();
		
		UIRoot uiRoot = thisUI.uiRoot.GetComponent<UIRoot>();
		// The animation needs the UI camera and UIRoot from the shared screen UI to position
		// itself.
		m_Anim.StartManual(commonScreenUI.uiCamera.GetComponent<Camera>(), uiRoot);
	}
	
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		
		if(m_setupAnim)
		{
			m_Anim.FinishFontWarmup();
		}
		 
		if (FullyActive)
		{
			if (!commonScreenUI.PopupWindowActive)
			{
				DoCommonButtons();
				m_Anim.UpdateManual();
				
				if(m_Anim.IsVideoFinished)
				{
					if(!m_setBottomBar)
					{
						commonScreenUI.DisplayBars(false, true);
						commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Next);
						commonScreenUI.ActivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Next, 0);
						m_setBottomBar = true;
					}	
					
					// Right is handled as the Next button, and only after the video has finished.
					if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.Right) && !m_isExitingScreen)
					{
						if(m_isSponsorTrial)
						{
							// Cross data tells the black screen to show the advert, wait 0.25
							// seconds and then go to the current tutorial mode.
							if(rcObjectMgr.playerSettings.showTutorialAdvert)
							{
								// Show an ad for a different game...
								gameController.AddCrossData("Screen_After_Black", rcTutorialController.Instance().CurrentMode);
								gameController.AddCrossData("ShowAdvert", true);
								gameController.AddCrossData("Black_Wait_Time", 0.25f);
								
								StartAutoTrans(rcModeBase.Mode.Screen_Black, false, 0.5f, false);
							}
							else
							{
								StartAutoTrans(rcTutorialController.Instance().CurrentMode, false, 0.5f, false);	
							}
						}
						else
						{
							gameController.AddCrossData("completed", true);
							gameController.AddCrossData("rewardInfo", m_playerRewardInfo);
							
							StartAutoTrans(rcModeBase.Mode.Screen_Reaction, false, 0.5f, false);
						}
						
						// Set after either branch so later frames cannot start another transition.
						m_isExitingScreen = true;
					}
				}
			}
		}
		else
        {
            RunAutoTrans(zRealDT);
        }
	}
	
	/// <summary>
	/// Acts only on failure, hiding the activity indicator and going straight to the current
	/// tutorial mode.
	/// </summary>
	private void AdReady(bool success)
	{
		if(!success)
		{
			rcObjectMgr.etceteraManager.HideActivity();
			StartAutoTrans(rcTutorialController.Instance().CurrentMode, false, 0.5f, false);
		}
	}
	
	/// <summary>
	/// Whatever the outcome, hides the activity indicator and returns to the current tutorial mode.
	/// </summary>
	private void AdFinished(bool success, bool didFinish)
	{
		rcObjectMgr.etceteraManager.HideActivity();
		StartAutoTrans(rcTutorialController.Instance().CurrentMode, false, 0.5f, false);
	}
	
	/// <summary>
	/// The prefab is parented under m_Anim's parent with zero local position and identity rotation,
	/// then its resources are recorded for later destruction.
	/// </summary>
	private void createChampAnimGO()
	{
		Object champAnimPrefab = Resources.Load("SystemPrefabs/ChampAnim");
		m_champAnimGO = (GameObject)Instantiate(champAnimPrefab);
		m_champAnimGO.transform.parent = m_Anim.transform.parent;
		m_champAnimGO.transform.localPosition = Vector3.zero;
		m_champAnimGO.transform.localRotation = Quaternion.identity;
		
		rcResourceFinder.FindAllResources(out m_foundChampGOResources, m_champAnimGO);
	}
	
	private void destroyChampAnimGO()
	{
		Destroy(m_champAnimGO);
		m_champAnimGO = null;
		
		rcResourceFinder.DestroyResources(ref m_foundChampGOResources);
		m_foundChampGOResources = null;
	}
	
	/// <summary>
	/// IDs 10 to 19 never show a wreath; any other ID shows one unless it is a manufacturer event.
	/// For example ID 3 as a normal event returns true, ID 12 returns false.
	/// </summary>
	private bool shouldDisplayWreath(rtmChampionship zChamp)
	{
		
		switch(zChamp.ChampionshipID) 
		{
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
						return false;
			default:
					if(zChamp.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent) 
					{
						return false;
					}
					return true;
		}
	}
	
	public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, rcModeBase.Mode zToMode, rcModeBase.Mode zFromMode)
    {
		base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);
		
		// A positive direction means this screen is being entered.
		if(zDirection > 0)
		{
			if ( zFirstFrame )
            {
				// Create and find the various champ anim GO resources
				createChampAnimGO();
				
				m_setBottomBar = false;
				
				m_isSponsorTrial = (bool)gameController.GetCrossData("IsSponsorTrial");
			
				if(m_isSponsorTrial)
				{
					m_ManufacSprite.spriteName = string.Empty;
					m_ManufacSprite.gameObject.SetActive(false);
					m_ChampWreathTexLoader.gameObject.SetActive(true);
					
					// Sponsor trials always use the first laurel texture and the first primary
					// colour.
					m_ChampWreathTexLoader.ChangeResource("LaurelTextures/laurels_01");
					m_ChampWreathTexLoader.SetTextureColour(rcObjectMgr.colourPicker.GetPrimaryColours()[0]);
					
					rcObjectMgr.audioManager.StartMenuMusic();
				}
				else
				{
					rtmChampionship activeChamp = rtmGameData.Instance.ActiveChampionship;
					
					bool shouldDisplayWreath = this.shouldDisplayWreath(activeChamp);
				
					if(shouldDisplayWreath)
					{
						m_ManufacSprite.spriteName = string.Empty;
						m_ManufacSprite.gameObject.SetActive(false);
						m_ChampWreathTexLoader.gameObject.SetActive(true);
						
						// The texture name and colour index both follow the ID: ID 3 loads
						// "laurels_03" and uses primary colour index 2.
						m_ChampWreathTexLoader.ChangeResource("LaurelTextures/laurels_0" + rtmGameData.Instance.ActiveChampionship.ChampionshipID.ToString());
						m_ChampWreathTexLoader.SetTextureColour(rcObjectMgr.colourPicker.GetPrimaryColours()[rtmGameData.Instance.ActiveChampionship.ChampionshipID-1]);
					}
					else
					{
						if(rtmGameData.Instance.ActiveChampionship.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
						{
							m_ManufacSprite.gameObject.SetActive(true);
							// The logo comes from the manufacturer of the championship's first
							// car.
							string LogoName = rtmCar.GetManufacturerLogoName(rtmGameData.Instance.ActiveChampionship.ChampionshipCars[0].manufacturer);
							UISpriteData selectedSprite = m_ManufacSprite.atlas.GetSprite(LogoName);
							m_ManufacSprite.spriteName = LogoName;
							// With HD assets the sprite is drawn at half its atlas size, so a
							// 256-wide sprite becomes 128 wide.
							m_ManufacSprite.width = rcQualityController.UseHDAssets ? selectedSprite.width / 2 : selectedSprite.width;
							m_ManufacSprite.height = rcQualityController.UseHDAssets ? selectedSprite.height / 2 : selectedSprite.height;
						}
						
						m_ChampWreathTexLoader.gameObject.SetActive(false);
					}
				}
				
				m_setupAnim = false;
				m_isExitingScreen = false;
				// The racer may be absent from cross data; the later setup step checks for null.
				m_playerRacer = (rcRTMPlayerRacer)gameController.GetCrossData("racer");
			}
			else if(!m_setupAnim)
			{
				if(m_playerRacer != null)
				{
					rtmGameData gameData = rtmGameData.Instance;
					rtmChampionship champ = rtmGameData.Instance.ActiveChampionship;
					// One is added to the position returned for the racer, so a value of 1 means
					// first place.
					int placed = champ.GetChampionshipPosition(m_playerRacer.RacerNumber) + 1;
					
					
					int currency = 0;
					int firstWin = 0;
					
					if(gameController.GetCrossData("rewardInfo") != null)
					{
						m_playerRewardInfo = 
							(rcScreen_RaceStats.PlayerRewardInfo)gameController.GetCrossData("rewardInfo");
					}
					else
					{
						m_playerRewardInfo = new rcScreen_RaceStats.PlayerRewardInfo();
					}
					
					if(!m_isSponsorTrial)
					{
						currency = gameData.GetChampionshipPositionReward(rtmGameData.Instance.ActiveChampionship.ChampionshipID, placed);

						// First-win gold is paid only for first place in a championship not yet in
						// ChampionshipsWon.
						firstWin = (placed == 1 && !rcObjectMgr.playerSettings.ChampionshipsWon.Contains(champ.ChampionshipID)) ? gameData.GetChampionshipFirstWinGold(champ.ChampionshipID) : 0;

						gameData.CompleteCurrentChampionship(currency, firstWin, champ.GetChampionshipPosition(m_playerRacer.RacerNumber) + 1, champ.GetChampionshipPoints(m_playerRacer.RacerNumber), ref m_playerRewardInfo);
					}
					else
					{
						// In the sponsor trial the displayed place comes from the racer's current
						// race position instead.
						placed = m_playerRacer.CurrentPosition + 1;	// Messy...
						
						currency = rtmGameData.Instance.gameValues.tutorialCompleteCash;
						firstWin = 10;
						
						// Tutorial rewards are recorded only once; the flag is set right after so
						// later visits skip it.
						if(!rcTutorialController.Instance().AwardedTutorialCash)
						{
							gameData.CompleteCurrentChampionship(currency, firstWin, champ.GetChampionshipPosition(m_playerRacer.RacerNumber) + 1, champ.GetChampionshipPoints(m_playerRacer.RacerNumber), ref m_playerRewardInfo);
							rcTutorialController.Instance().AwardedTutorialCash = true;
						}
					}
					
					m_Anim.SetupAnimation(placed, currency, firstWin, m_isSponsorTrial, gameController);
					
					m_Anim.WarmUpFonts();	// When the game is loaded for he first time this is needed, otherwise the attempt to warm up the fonts in our post-load procedure is all for naught as the cameras don't exist yet!!! 
				}
				else
				{
					// With no racer, the animation shows first place, 20000 currency and no
					// first-win bonus, and nothing is recorded.
					m_Anim.SetupAnimation(1, 20000, 0, m_isSponsorTrial, gameController);
				}
				
				m_setupAnim = true;
			}
			
			if(zDone)
			{
			}
		}
		else
		{
			if(zFirstFrame)
			{
				commonScreenUI.DeactivateButtonHighlight(CommonScreenUI.eBottomBarTypes.Next, 0, true);	// In case we interrupted the Anim with the back button
			}
			
			if(zDone)
			{	
				// The animation is ended before the prefab it may use is destroyed.
				m_Anim.EndAnimation();			
				destroyChampAnimGO();
			}
		}
	}
	
}
