using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcGoRace_ChampsCarouselManager : rcRTMCarouselManager
{
	private rcGameController 	m_gameController = null;
	private Camera 				m_modeGameCamera = null;
	
	private List<rcGoRace_CarouselManager.ChampState>	m_champStates = new List<rcGoRace_CarouselManager.ChampState>();
	
	private bool	m_doChampionshipUnlockAnim 	= false;
	private bool	m_startedUnlockAnim 		= false;
	private int		m_champToBeUnlocked			= 0;
	
	private int			m_prevFocusIndex = 0;
	
	public bool			m_isAnimating;
	private float		m_pauseBeforeSwipeTime = 1.0f;
	
	public rtmChampionships.Championship GetSelectedItemChampionship 
	{ 
		get
		{
			return ((rcGoRace_ChampionshipButton)SelectedButton).m_Championship;
		}
	}
	
	public bool   	RunningUnlockSequence 		{ get { return m_doChampionshipUnlockAnim; } }
	
	public override bool IsRunningAnimation()
	{
		return RunningUnlockSequence;
	}
	
	public void DoChampionshipUnlockAnim( int zForChamp )
	{
		m_doChampionshipUnlockAnim 	= true;
		m_champToBeUnlocked			= zForChamp;
		m_startedUnlockAnim = false;
	}
		
	public rcGoRace_CarouselManager.ChampState CurrentSelectionChampState()
	{
		return m_champStates[FocusItemIndex];
	}
	
	public bool HasCarForChampionship()
	{
		return (getSelectedCar()!=null);
	}
	
	public bool UpdateCarToChampionship(int champId)
	{
		rtmCar car = getSelectedCar();
		
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(champId, true);
		
		if (car != null)
		{
			// for ME events we need to use the car ID, not the car Type
			if (champ == null)
			{
				return false;
			}
			
			if (champ.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
			{
				if (car.carID != rtmGameData.Instance.user.currentCar.carID)
				{
					swapCars(rtmGameData.Instance.user.currentCar, car);
					return true;
				}
			}
			else if (car.carType != rtmGameData.Instance.user.currentCar.carType)
			{
				swapCars(rtmGameData.Instance.user.currentCar, car);
				return true;
			}
		}
		
		return false;
	}
	
	private void swapCars(rtmCar zOldCar, rtmCar zNewCar)
	{
		rtmGameData.Instance.user.SetCurrentCar_NEW(zNewCar, (int)zNewCar.carType);			
	}
	
	public override void Initialise(rcGameController zController, Camera zModeGameCamera)
	{
		m_gameController		= zController;
		m_modeGameCamera		= zModeGameCamera;
		
		// Grab Button Components
		base.Initialise(zController, zModeGameCamera);


		m_3DRoot.SetActive(true);
		for (int buttonID = 0; buttonID < m_Carousel.m_CarouselItems.Length; buttonID++)
		{
			rcGoRace_ChampionshipButton _btn = (rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[buttonID];
			_btn.Initialise();
		}
		m_3DRoot.SetActive(false);
	}
	
	public override void Activate(bool zReset, int startIndex = 0)
	{
		// set the focus to the relevant index
		if (zReset && rtmGameData.Instance.GetUserCurrentCar().CanRaceInChamp(rtmGameData.Instance.ActiveChampionship.ChampionshipID))
		{
			startIndex = rtmGameData.Instance.ActiveChampionship.ChampionshipID - 1;
		}
		else
		{
			startIndex = rtmGameData.Instance.user.currentCar.GetHighestChampCanRaceIn() - 1;
		}
		
		if (m_doChampionshipUnlockAnim)
		{
			startIndex = Mathf.Clamp(m_champToBeUnlocked - 2, 0, m_Carousel.m_CarouselItems.Length);	
		}
		
		if (zReset)
		{
			// Add New ME event if we are dynamically unlocking it
			if (rcObjectMgr.playerSettings.IsChampionshipUnlocked(rtmChampionships.NUM_CHAMPIONSHIPS) && m_Carousel.m_CarouselItems.Length == rtmChampionships.NUM_CHAMPIONSHIPS)
			{
				// Create new Array
				rcRTMCarouselItem2[] newArray = new rcRTMCarouselItem2[rtmChampionships.NUM_CHAMPIONSHIPS + 1];
				for (int champIndex = 0; champIndex < rtmChampionships.NUM_CHAMPIONSHIPS; champIndex++)
				{
					newArray[champIndex] = m_Carousel.m_CarouselItems[champIndex];	
				}

				m_Carousel.m_CarouselItems = newArray;
				
				Initialise(m_gameController, m_modeGameCamera);
			}
			
			setupChampionshipBtns();
		}
		
		base.Activate(zReset, startIndex);
		
		if (zReset)
		{
			SetCarouselAllowInput(!m_doChampionshipUnlockAnim);
		}
		
	}
	
	  
	public override void Deactivate (bool zOnAwake)
	{
		if (!zOnAwake)
		{
			for (int buttonID = 0; buttonID < m_Carousel.m_CarouselItems.Length; buttonID++)
			{
				rcGoRace_ChampionshipButton _btn = (rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[buttonID];
				_btn.ReleaseStateTextures();
				_btn.SetHighlightActive(false);
			}
			
			if (!m_doChampionshipUnlockAnim)
				resetUnlockSequence();
		}
			
		base.Deactivate(zOnAwake);
	}
	
	private void setupChampionshipBtns()
	{
		m_champStates.Clear();
		
		// Iterate over all carousel items ( champ btns );
		for (int btnID = 0; btnID < m_Carousel.m_CarouselItems.Length; btnID++)
		{
			rcGoRace_ChampionshipButton _btn 	= (rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[btnID];
			rcGoRace_CarouselManager.ChampState _state 	= rcGoRace_CarouselManager.ChampState.NONE;
			
			if (m_Carousel.m_CarouselItems[btnID].ForceUnlockStarted == true)
			{
				rcGoRaceBtnAction_ZalneRenSelect zalneRenAction = _btn.gameObject.GetComponent<rcGoRaceBtnAction_ZalneRenSelect>();
				if (zalneRenAction != null)
				{
					// Run Lock Code for this button.
					if (zalneRenAction.m_EventType == rcGoRaceBtnAction_ZalneRenSelect.ZalneRenEventType.SlalomFinal && rcObjectMgr.playerSettings.zalneRenSlalomChallengeUnlocked == false)
					{
						_state = rcGoRace_CarouselManager.ChampState.Locked;
						_btn.ActivateDisplay(_state);
						_btn.LoadStateTextures();
						_btn.InitialiseStates();
					}
					else
					{
						// Run UnlockedStarted anyway, as we early out on other checks.
						_state = rcGoRace_CarouselManager.ChampState.UnlockedStarted;
				
						_btn.ActivateDisplay(_state);
						_btn.LoadStateTextures();
						_btn.InitialiseStates();
					}
				}
				else
				{
					// Run UnlockedStarted anyway, as we early out on other checks.
					_state = rcGoRace_CarouselManager.ChampState.UnlockedStarted;
				
					_btn.ActivateDisplay(_state);
					_btn.LoadStateTextures();
					_btn.InitialiseStates();
				}
			}
			else
			{
				_state = rcGoRace_CarouselManager.ChampState.NONE;
				
				// Get Car
				rtmCar _car = getSelectedCar( btnID );
				
				if (m_doChampionshipUnlockAnim && btnID == m_champToBeUnlocked -1 && btnID < rtmChampionships.NUM_CHAMPIONSHIPS)
				{
					_car = null;
					_state = rcGoRace_CarouselManager.ChampState.Locked;
				}
				else
				{
					if (_car != null && rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)_btn.m_Championship))
					{
						// Get current Champ state
						
						// completed
						if (rcObjectMgr.playerSettings.HasChampBeenCompleted((int)_btn.m_Championship) && 
							rcObjectMgr.playerSettings.carChampionships[(int)_btn.m_Championship].RaceNumber == 1)
						{
							_state = rcGoRace_CarouselManager.ChampState.UnlockedCompleted;
						}
						// Started
						else if (rcObjectMgr.playerSettings.ChampionshipsStarted[(int)_btn.m_Championship] && 
								 rcObjectMgr.playerSettings.carChampionships[(int)_btn.m_Championship].RaceNumber != 1)
						{
							_state = rcGoRace_CarouselManager.ChampState.UnlockedStarted;
						}
						// NotStarted
						else
						{
							_state = rcGoRace_CarouselManager.ChampState.UnlockedNotStarted;
						}
					}
					else if (btnID >= rtmChampionships.NUM_CHAMPIONSHIPS)
					{
						_state = rcGoRace_CarouselManager.ChampState.ComingSoon;
						_btn.CheckClicks = false;
					}
					else if (rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)_btn.m_Championship))
					{
						rtmChampionship _champ 	= rtmGameData.Instance.championships.GetChampionship((int)_btn.m_Championship, true);
						
						if (_champ.OfferLoanCarFirstTime != -1 && rcObjectMgr.playerSettings.ActiveChampionshipOfferedLoan[_champ.ChampionshipID] == false && rcObjectMgr.playerSettings.carChampionships[(int)_btn.m_Championship].RaceNumber == 1)
							_state = rcGoRace_CarouselManager.ChampState.UnlockedNotStarted;
						else if (rcObjectMgr.playerSettings.carChampionships[(int)_btn.m_Championship].RaceNumber <= 1)
						{
							_state = rcGoRace_CarouselManager.ChampState.UnlockedNoCar;
						}
						else if (_champ.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
						{
							_state = rcGoRace_CarouselManager.ChampState.UnlockedNoCar;
						}
						else
						{
							_state = rcGoRace_CarouselManager.ChampState.UnlockedStarted;														
						}
					}
					else if (m_Carousel.m_CarouselItems[btnID].GetComponent<rcGoRaceBtnAction_ChampSelect_V2>().m_IsMEventBtn == true)
					{
						_state = rcGoRace_CarouselManager.ChampState.UnlockedNoCar;
					}
					else
					{
						_state = rcGoRace_CarouselManager.ChampState.Locked;
					}
				}
				
				#if (UNITY_ANDROID && GO_DEMO) || UNITY_WEBPLAYER
				if (_btn.m_Championship == rtmChampionships.Championship.Nissan)
				{
					_state = rcGoRace_CarouselManager.ChampState.UnlockedNoCar;
				}
				#endif
				
				// Activate Team display
				_btn.ActivateDisplay(_state);
				_btn.LoadStateTextures();
				_btn.InitialiseStates();
			}
			
			// Add state to cache so we know for when we set the focus item below.
			m_champStates.Add(_state);
		}
		
		// Update Carousel Player
		UpdateItems();
				
		// Iterate over all champs again and update their state view
		for (int btnID = 0; btnID < m_Carousel.m_CarouselItems.Length; btnID++)
		{
			rcGoRace_ChampionshipButton _btn 	= (rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[btnID];
			
			setBtnState(m_champStates[btnID], btnID == FocusItemIndex, _btn);
		}
		
		// Update cached index
		m_prevFocusIndex = FocusItemIndex;
	}
	
	public override void UpdateManual (float zRealDT, float zDT) 
	{
		base.UpdateManual(zRealDT, zDT);
		
		
		for (int buttonID = 0; buttonID < m_Carousel.m_CarouselItems.Length; buttonID++)
		{
			if (m_prevFocusIndex != FocusItemIndex)
			{
				setBtnState(m_champStates[buttonID], buttonID == FocusItemIndex, (rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[buttonID]);
			}
			((rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[buttonID]).SetHighlightActive(buttonID == FocusItemIndex);
		}
		
		if (rcObjectMgr.playerSettings.doGoRaceUnlockAnimations)
		{
			if (m_doChampionshipUnlockAnim && !m_startedUnlockAnim && this.gameObject.activeInHierarchy)
			{
				StartCoroutine(doUnlockAnimation_Coroutine());
				m_startedUnlockAnim = true;
			}
		}
		
		// Update cached index
		m_prevFocusIndex = FocusItemIndex;
	}
	
	// Animations
	
	private IEnumerator doUnlockAnimation_Coroutine()
	{		
		// Flag that we are animating 
		m_isAnimating = true;

		// Get unlock state
		rtmCar champCar = getSelectedCar(FocusItemIndex + 1);
		
		rcGoRace_CarouselManager.ChampState unlockState;
		if (champCar == null)
		{
			unlockState = rcGoRace_CarouselManager.ChampState.UnlockedNoCar;
		}
		else
		{
			unlockState = rcGoRace_CarouselManager.ChampState.UnlockedNotStarted;
		}


		
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(m_pauseBeforeSwipeTime));
		
		// Swipe to Unlock Position;
		ChangeSelection(FocusItemIndex + 1);
		
		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(1.0f));
		
		// Run Unlock Animations on Btn
		rcGoRace_ChampionshipButton _btn = (rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[FocusItemIndex];
		
		if (_btn.m_Championship != rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
		{		
			
			yield return StartCoroutine(_btn.RunChampionshipUnlockAnimPart1_Coroutine(unlockState));
			
			// Update Focused Item.
			UpdateItems();		
			
			// update the state
			m_champStates[FocusItemIndex] = unlockState;
			
			// Finally update state UI
			setBtnState(unlockState, true, _btn);
		}

		// reset
		resetUnlockSequence();
		
		m_isAnimating = false;
	}
	
	private void resetUnlockSequence()
	{
		SetCarouselAllowInput(true);
		
		m_doChampionshipUnlockAnim = false;
		m_startedUnlockAnim 		= false;				
	}
	
	// Sets a buttons state.
	private void setBtnState(rcGoRace_CarouselManager.ChampState zState, bool zEnabled, rcGoRace_ChampionshipButton zBtn)
	{		
		// Update UI
		zBtn.UpdateStateView(zState, zEnabled);
	}
	
	private rtmCar getSelectedCar()
	{
		return getSelectedCar(FocusItemIndex);
	}
	
	private rtmCar getSelectedCar(int zButtonID)  
	{
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(((rcGoRace_ChampionshipButton)m_Carousel.m_CarouselItems[zButtonID]).m_Championship);
		
		if (champ == null)
		{
			return null;
		}
		
		return rtmChampionships.GetBestCarForChamp(champ.GetChampEnum(), true, false);
	}
}
