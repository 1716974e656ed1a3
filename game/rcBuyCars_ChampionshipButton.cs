/*
 * One carousel button whose child objects each show a different championship state, with the last
 * child holding shared elements such as the highlight. Initialise must run first: it records which
 * depth-modifier widgets belong to each state and wakes one UI setter per state. ActivateDisplay
 * then picks the visible state. SetActive uses that choice to set depths and enabled flags for the
 * shared widgets and the visible state's widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcBuyCars_ChampionshipButton : rcRTMCarouselItem2
{
	public rtmChampionships.Championship m_ChampType;

	public GameObject[] m_displayStates;

	private Dictionary<rcBuyCars_ChampionshipBtnManager.ChampState, List<rcGoRace_BtnWidgetDepthModifier>> m_widgetInfoDictionary;

	private rcBuyCars_BaseCarouselUISetter[] m_stateSetters;
	public  rcBuyCars_ChampionshipBtnManager.ChampState m_CurrentPreviewedState;

	// Called from manager
	public void SetHighlightActive( bool zActive )
	{
		rcBuyCars_CommonState state = m_displayStates[m_displayStates.Length-1].GetComponent<rcBuyCars_CommonState>();
		state.m_HighlightGO.SetActive(zActive);
	}

	public void Initialise()
	{
		// gather all the depth information while we can
		m_widgetInfoDictionary = new Dictionary<rcBuyCars_ChampionshipBtnManager.ChampState, List<rcGoRace_BtnWidgetDepthModifier>>();

		// The loop runs MAX plus one times so the shared child at index MAX is gathered too. Each
		// child is switched on briefly because GetComponentsInChildren without its
		// include-inactive flag skips inactive objects.
		for( int ii = 0; ii <= (int)rcBuyCars_ChampionshipBtnManager.ChampState.MAX; ++ii )
		{
			// set active for awake
			bool wasActive = m_displayStates[ii].activeSelf;
			m_displayStates[ii].SetActive( true );

			rcGoRace_BtnWidgetDepthModifier[] widgets = m_displayStates[ii].GetComponentsInChildren<rcGoRace_BtnWidgetDepthModifier>();
			List<rcGoRace_BtnWidgetDepthModifier> widgetList = new List<rcGoRace_BtnWidgetDepthModifier>();
			widgetList.AddRange( widgets );

			m_widgetInfoDictionary[((rcBuyCars_ChampionshipBtnManager.ChampState)ii)] = widgetList;

			m_displayStates[ii].SetActive( wasActive );
		}

		// The shared child has no setter, so the setters match the states Preview to ComingSoon by
		// index.
		m_stateSetters = new rcBuyCars_BaseCarouselUISetter[m_displayStates.Length-1];

		for( int ii = 0; ii < m_displayStates.Length-1; ++ii )
		{
			m_stateSetters[ii] = m_displayStates[ii].GetComponent<rcBuyCars_BaseCarouselUISetter>();
			m_stateSetters[ii].AwakeManual();
		}

		rcBuyCars_CommonState state = m_displayStates[m_displayStates.Length-1].GetComponent<rcBuyCars_CommonState>();
		state.AwakeManual();
	}

	public void UpdateStateView( rcBuyCars_ChampionshipBtnManager.ChampState zState, bool zEnabled )
	{
		m_stateSetters[((int)zState)].SetUIForState( zEnabled );
	}

	public void ActivateDisplay( rcBuyCars_ChampionshipBtnManager.ChampState zState )
	{
		int idx = ((int)zState);

		// The shared child at index MAX is left as it is; only the state children are switched.
		for( int ii = 0; ii < (int)rcBuyCars_ChampionshipBtnManager.ChampState.MAX; ++ii )
		{
			m_displayStates[ii].SetActive( ii == idx );
		}

		m_CurrentPreviewedState = zState;
	}

	public override void SetActive( bool zActive, int zDepth )
	{
		// depths
		List<rcGoRace_BtnWidgetDepthModifier> depthList = m_widgetInfoDictionary[m_CurrentPreviewedState];
		List<rcGoRace_BtnWidgetDepthModifier> sharedDepthList = m_widgetInfoDictionary[rcBuyCars_ChampionshipBtnManager.ChampState.MAX];

		List<rcGoRace_BtnWidgetDepthModifier> finalDepthList = new List<rcGoRace_BtnWidgetDepthModifier>();
		finalDepthList.AddRange(sharedDepthList);
		finalDepthList.AddRange(depthList);

		for( int ii = 0; ii < finalDepthList.Count; ++ii )
		{
			// Depth is the carousel depth plus the widget's modifier, so 10 plus 2 gives 12.
			// Shared widgets are handled along with the visible state's own widgets.
			finalDepthList[ii].GetComponent<UIWidget>().depth = zDepth + finalDepthList[ii].m_DepthModifier;

			// A widget is turned off only when the item is inactive and the widget is marked to
			// disable on inactive.
			bool widgetEnabled = zActive || (!zActive && !finalDepthList[ii].m_DisableOnInactive);
			finalDepthList[ii].GetComponent<UIWidget>().enabled = widgetEnabled;
		}
	}

	public void LoadStateTextures()
	{
		for( int ii = 0; ii < m_stateSetters.Length; ++ii )
		{
			m_stateSetters[ii].LoadTextures();

			m_stateSetters[ii].Initialise();
		}
	}

	public void ReleaseStateTextures()
	{
		for( int ii = 0; ii < m_stateSetters.Length; ++ii )
		{
			m_stateSetters[ii].ReleaseTextures();
		}
	}
}
