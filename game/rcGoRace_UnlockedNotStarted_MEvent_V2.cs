/*
 * Sets up the panel for a championship that has not been started. The awake pass stores and shows
 * the localised start-series text, and each initialise pass shows both titles. The enabled state
 * writes the championship name to the left title only, while the disabled state writes it to both;
 * both states keep the two titles visible.
 */
using UnityEngine;


public class rcGoRace_UnlockedNotStarted_MEvent_V2 : rcGoRace_BaseSetter_MEvent_V2
{
    public UILabel m_StartLabel;


    private string m_localisedStart;


    protected override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);

        if (zDoAwake)
        {
            m_localisedStart = Localization.Get( "LABEL_START_SERIES" );

            m_StartLabel.text = m_localisedStart;
        }

        TurnOffAllTitles();
        m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
        m_Common.m_TitleRightLabel.gameObject.SetActive(true);
    }


    protected override void setEnabledState()
    {
        base.setEnabledState();
       
        TurnOffAllTitles();
        m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID);
        m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
        m_Common.m_TitleRightLabel.gameObject.SetActive(true);
    }


    protected override void setDisabledState()
    {
        base.setDisabledState();

        TurnOffAllTitles();
        m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(ChampionshipID);
        m_Common.m_TitleRightLabel.text = m_Common.GetChampName(ChampionshipID);
        m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
        m_Common.m_TitleRightLabel.gameObject.SetActive(true);
    }
}
