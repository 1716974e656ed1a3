/*
 * Drives one championship button in a carousel, keeping one child GameObject per championship
 * state plus a final shared "common" object for the highlight and widgets shown in every state.
 * Initialise must run first: it caches each state's depth-modifier widgets and per-state UI
 * setters, and the other methods fail on the still-null caches without it. ActivateDisplay picks
 * which state object is visible and records it in m_CurrentPreviewedState, which SetActive then
 * uses to restack and enable that state's widgets together with the common ones. Texture loading
 * is guarded by IsActivated so it happens once until released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcGoRace_ChampionshipButton  : rcRTMCarouselItem2 
{
	public rtmChampionships.Championship m_Championship;	
	public GameObject[]					  m_displayStates;
	
	public rcBaseGoRaceBtnAction ButtonAction
	{
		get;
		private set;	
	}
	
	public void SetHighlightActive(bool zActive)
	{
		// The last display state is the common state, so the highlight is toggled regardless of
		// which championship state is showing.
		rcGoRace_BaseCommonState _commonState = m_displayStates[m_displayStates.Length - 1].GetComponent<rcGoRace_BaseCommonState>();
		_commonState.m_HighlightGO.SetActive(zActive);
	}
	
	
	public bool IsActivated;
	
	// Widget Info Stuff
	private Dictionary<rcGoRace_CarouselManager.ChampState, List<rcGoRace_BtnWidgetDepthModifier>>	  m_widgetInfoDictionary;
	
	public void Initialise()
	{
		// Setup widget info stuff
		m_widgetInfoDictionary = new Dictionary<rcGoRace_CarouselManager.ChampState, List<rcGoRace_BtnWidgetDepthModifier>>();
		// Runs through index MAX inclusive so the common object's widgets are stored under the MAX
		// key, which SetActive reads; a null entry gets no key at all.
		for (int displayStateID = 0; displayStateID < (int)rcGoRace_CarouselManager.ChampState.MAX + 1; displayStateID++)
		{
			GameObject _stateGO	= m_displayStates[displayStateID];
			if (_stateGO == null)
				continue;
			bool activeState = m_displayStates[displayStateID].activeSelf;
			// GetComponentsInChildren skips inactive objects by default, so the state is briefly
			// activated to collect its widgets and then restored to its previous active flag.
			m_displayStates[displayStateID].SetActive(true);
			rcGoRace_BtnWidgetDepthModifier[] widgetInfos	  		 = m_displayStates[displayStateID].GetComponentsInChildren<rcGoRace_BtnWidgetDepthModifier>();
			List<rcGoRace_BtnWidgetDepthModifier>	 widgetInfoList = new List<rcGoRace_BtnWidgetDepthModifier>();
			widgetInfoList.AddRange(widgetInfos);
			m_widgetInfoDictionary[(rcGoRace_CarouselManager.ChampState)displayStateID] = widgetInfoList;
			m_displayStates[displayStateID].SetActive(activeState);
		}
				
		// Get state setters
		m_stateSetters = new rcGoRace_BaseCarouselUISetter[m_displayStates.Length - 1]; // -1 as last one is common state
		for (int displayStateID = 0; displayStateID < m_displayStates.Length - 1; displayStateID++) // -1 as last one is common state
		{
			if (m_displayStates[displayStateID] == null)
				continue;
			m_stateSetters[displayStateID] = m_displayStates[displayStateID].GetComponent<rcGoRace_BaseCarouselUISetter>();
			m_stateSetters[displayStateID].AwakeManual();
		}
		
		// Get common state setter
		rcGoRace_BaseCommonState _commonState = m_displayStates[m_displayStates.Length - 1].GetComponent<rcGoRace_BaseCommonState>();
		_commonState.AwakeManual();
		
		// We need this to grab Unlock Anim ID
		ButtonAction = this.GetComponent<rcBaseGoRaceBtnAction>();
	}
	
	
	public rcGoRace_CarouselManager.ChampState 		m_CurrentPreviewedState = rcGoRace_CarouselManager.ChampState.UnlockedStarted;
	
	protected rcGoRace_BaseCarouselUISetter[]  m_stateSetters;
	
	public void UpdateStateView(rcGoRace_CarouselManager.ChampState zState, bool zEnabled)
	{		
		if (m_stateSetters[(int)zState] == null)
			return;
		
		m_stateSetters[(int)zState].SetUIForState(zEnabled);
	}
	
	public virtual IEnumerator RunChampionshipUnlockAnimPart1_Coroutine(rcGoRace_CarouselManager.ChampState zUnlockState)
	{
		int lockedID = (int)rcGoRace_CarouselManager.ChampState.Locked;
		
		// Only Standard and ManufacEvent championships play a padlock animation, each through its
		// own setter type; any other event type switches display straight away.
		if (m_stateSetters[lockedID].Championship.EventType == rtmChampionship.ChampionshipEventType.Standard)
		{
			rcGoRace_LockedSetter_Champ lockedSetter = (rcGoRace_LockedSetter_Champ)m_stateSetters[lockedID];
			yield return StartCoroutine(lockedSetter.DoPadlockUnlock_Coroutine());	
		}
		else if (m_stateSetters[lockedID].Championship.EventType == rtmChampionship.ChampionshipEventType.ManufacEvent)
		{
			rcGoRace_LockedSetter_MEvent lockedSetter = (rcGoRace_LockedSetter_MEvent)m_stateSetters[lockedID];
			yield return StartCoroutine(lockedSetter.DoPadlockUnlock_Coroutine());
		}
		
		this.ActivateDisplay(zUnlockState);
	}
	
	public void ActivateDisplay(rcGoRace_CarouselManager.ChampState zState)
	{
		int stateID = (int)zState;
		
		// Stops before MAX so the common object is never hidden; for UnlockedStarted only that
		// state's object ends up active among the per-state objects.
		for (int displayStateID = 0; displayStateID < (int)rcGoRace_CarouselManager.ChampState.MAX; displayStateID++)
		{
			if (m_displayStates[displayStateID] == null)
				continue;
			
			m_displayStates[displayStateID].SetActive(displayStateID == stateID);
		}
		
		m_CurrentPreviewedState = zState;
	}
	
	public override void SetActive(bool zActive, int zDepth)
	{
		List<rcGoRace_BtnWidgetDepthModifier> _currentInfo = m_widgetInfoDictionary[m_CurrentPreviewedState];
		List<rcGoRace_BtnWidgetDepthModifier> _commonInfo  = m_widgetInfoDictionary[rcGoRace_CarouselManager.ChampState.MAX];
		List<rcGoRace_BtnWidgetDepthModifier> _wigInfoList = new List<rcGoRace_BtnWidgetDepthModifier>();
		// Common widgets come first, then those of the current state, and both get the same depth
		// and enable handling.
		_wigInfoList.AddRange(_commonInfo);
		_wigInfoList.AddRange(_currentInfo);
		
		
		for (int infoID = 0; infoID < _wigInfoList.Count; infoID++)
		{
			// Set depth
			_wigInfoList[infoID].GetComponent<UIWidget>().depth = zDepth + _wigInfoList[infoID].m_DepthModifier;
				
			// Set widget enabled state
			bool _enabledWidget;
			if (_wigInfoList[infoID].m_DoNotAffectEnable)
				_enabledWidget = _wigInfoList[infoID].enabled;
			else
			{
				// An inactive button keeps a widget enabled only when m_DisableOnInactive is
				// false; an active button enables every such widget.
				_enabledWidget = (zActive) || (!zActive && !_wigInfoList[infoID].m_DisableOnInactive);	
			}
			_wigInfoList[infoID].GetComponent<UIWidget>().enabled = _enabledWidget;
		}
	}
	
	public void InitialiseStates()
	{
		for (int displayStateID = 0; displayStateID < m_stateSetters.Length; displayStateID++)
		{
			if (m_stateSetters[displayStateID] == null)
				continue;
			m_stateSetters[displayStateID].Initialise();	
		}
	}
	
	public void LoadStateTextures()
	{
		// Repeat calls load nothing until ReleaseStateTextures clears the flag.
		if (!IsActivated)
		{
			for (int displayStateID = 0; displayStateID < m_stateSetters.Length; displayStateID++)
			{
				if (m_stateSetters[displayStateID] == null)
					continue;
				m_stateSetters[displayStateID].LoadTextures();
			}
			IsActivated = true;
		}		
	}
	
	public void ReleaseStateTextures()
	{
		for (int displayStateID = 0; displayStateID < m_stateSetters.Length; displayStateID++)
		{
			if (m_stateSetters[displayStateID] == null)
				continue;
			m_stateSetters[displayStateID].ReleaseTextures();
		}
		// Cleared even when nothing was loaded, so the next LoadStateTextures always loads.
		IsActivated = false;
	}
}
