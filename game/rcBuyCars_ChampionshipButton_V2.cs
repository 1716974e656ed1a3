/*
 * A carousel item for one championship. It has one display object per ChampState plus a final
 * shared common display. Initialise collects the depth modifiers for each display, wakes each
 * state's setter and then the common state. The manager calls ActivateDisplay to choose which
 * display shows and UpdateStateView to refresh the chosen setter. SetActive restacks widget depths
 * for the common display together with the current one.
 */
using UnityEngine;
using System.Collections.Generic;

public class rcBuyCars_ChampionshipButton_V2 : rcRTMCarouselItem2 
{
    public rtmChampionships.Championship m_ChampType;
    /// <summary>
    /// The order follows ChampState. Index MAX, the last entry, must hold rcBuyCars_CommonState_V2.
    /// </summary>
    public GameObject[] m_displayStates;

    Dictionary<rcBuyCars_ChampionshipBtnManager_V2.ChampState, List<rcGoRace_BtnWidgetDepthModifier>> m_widgetInfoDictionary;
    /// <summary>
    /// Has one setter per non-common display, indexed by ChampState.
    /// </summary>
    rcBuyCars_BaseCarouselUISetter_V2[] m_stateSetters;
    public rcBuyCars_ChampionshipBtnManager_V2.ChampState m_CurrentPreviewedState;


    public override bool IsPreview()
    {
      return m_CurrentPreviewedState == rcBuyCars_ChampionshipBtnManager_V2.ChampState.Preview;
    }

    public void SetHighlightActive(bool zActive)
    {
        rcBuyCars_CommonState_V2 commonState = m_displayStates[m_displayStates.Length-1].GetComponent<rcBuyCars_CommonState_V2>();
        commonState.m_HighlightGO.SetActive(zActive);
    }
    
    public void Initialise()
    {
      m_widgetInfoDictionary = new Dictionary<rcBuyCars_ChampionshipBtnManager_V2.ChampState, List<rcGoRace_BtnWidgetDepthModifier>>();
      // Five entries, ChampState values 0 to MAX inclusive. Each display is activated while its
      // modifiers are gathered, because GetComponentsInChildren without includeInactive skips
      // inactive objects. The display then gets back its previous active flag.
      for(int ii = 0; ii < 5; ii++)
      {
          bool activeState = m_displayStates[ii].activeSelf;
          m_displayStates[ii].SetActive(true);
          
          rcGoRace_BtnWidgetDepthModifier[] modifiers = m_displayStates[ii].GetComponentsInChildren<rcGoRace_BtnWidgetDepthModifier>();
          List<rcGoRace_BtnWidgetDepthModifier> modifierList = new List<rcGoRace_BtnWidgetDepthModifier>();
          modifierList.AddRange(modifiers);

          m_widgetInfoDictionary[(rcBuyCars_ChampionshipBtnManager_V2.ChampState)ii] = modifierList;

          m_displayStates[ii].SetActive(activeState);
      }
      
      m_stateSetters = new rcBuyCars_BaseCarouselUISetter_V2[m_displayStates.Length-1];
      for(int ii=0; ii<(m_displayStates.Length-1) ; ++ii)
      {
        m_stateSetters[ii] = m_displayStates[ii].GetComponent<rcBuyCars_BaseCarouselUISetter_V2>();
        m_stateSetters[ii].AwakeManual();
      }

      rcBuyCars_CommonState_V2 commonState = m_displayStates[m_displayStates.Length-1].GetComponent<rcBuyCars_CommonState_V2>();
      commonState.AwakeManual();
    }
    
    public void UpdateStateView(rcBuyCars_ChampionshipBtnManager_V2.ChampState zState, bool zEnabled)
    {
      // Passing MAX would index past the setter array.
      m_stateSetters[(int)zState].SetUIForState(zEnabled);
    }
    
    public void ActivateDisplay(rcBuyCars_ChampionshipBtnManager_V2.ChampState zState)
    {
      int newIndex = (int)zState;
      // Stops before index MAX, so the common display is never hidden here.
      for(int ii=0; ii<(int)rcBuyCars_ChampionshipBtnManager_V2.ChampState.MAX; ++ii)
      {
        m_displayStates[ii].SetActive(ii == newIndex);
      }
      
      m_CurrentPreviewedState = zState;
    }
    
    public override void SetActive(bool zActive, int zDepth)
    {
      List<rcGoRace_BtnWidgetDepthModifier> currentStateMods = m_widgetInfoDictionary[m_CurrentPreviewedState];
      List<rcGoRace_BtnWidgetDepthModifier> maxModifierList = m_widgetInfoDictionary[rcBuyCars_ChampionshipBtnManager_V2.ChampState.MAX];
      List<rcGoRace_BtnWidgetDepthModifier> combinedMods = new List<rcGoRace_BtnWidgetDepthModifier>();
      combinedMods.AddRange(maxModifierList);
      combinedMods.AddRange(currentStateMods);

      for(int ii=0 ; ii<combinedMods.Count ; ++ii)
      {
        // The depth is offset from the carousel depth. A depth of 10 with a modifier of 2 gives
        // 12.
        combinedMods[ii].GetComponent<UIWidget>().depth = zDepth + combinedMods[ii].m_DepthModifier;

        // This reduces to enabling the widget when active, or when it is not flagged to disable
        // while inactive.
        bool enabled = zActive || (
                                    !zActive && 
                                    !combinedMods[ii].m_DisableOnInactive);

        combinedMods[ii].GetComponent<UIWidget>().enabled = enabled;
      }

    }
    
    public void LoadStateTextures()
    {
      for(int ii=0; ii<m_stateSetters.Length ; ++ii)
      {
        // Loading comes first so that Initialise's non-awake pass sees the loaded textures.
        m_stateSetters[ii].LoadTextures();
        m_stateSetters[ii].Initialise();
      }
    }
    
    public void ReleaseStateTextures()
    {
      for(int ii=0; ii<m_stateSetters.Length ; ++ii)
      {
        m_stateSetters[ii].ReleaseTextures();
      }
    }
}
