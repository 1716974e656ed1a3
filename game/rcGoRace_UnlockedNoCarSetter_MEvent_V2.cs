/*
 * Drives a championship panel whose label reads either buy or preview, depending on the selected
 * cars. The localised strings are fetched on the awake pass, and the label is recomputed on every
 * initialise pass after that. The enabled and disabled states both show the two titles with the
 * championship name; the enabled state sets only the left title's text.
 */
using UnityEngine;
using System;


public class rcGoRace_UnlockedNoCarSetter_MEvent_V2 : rcGoRace_BaseSetter_MEvent_V2
{
    public UILabel m_BuyCarsLabel;


	string m_localisedBuyCars;
	string m_localisedPreviewCars;


    protected override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);

        if (zDoAwake)
        {
            m_localisedBuyCars = Localization.Get( "TITLE_BUY_CARS" );
            m_localisedPreviewCars = Localization.Get( "LABEL_PREVIEW" );
        }

        // Correct label only if one or more selected cars are locked
        CorrectedBuyCarsLabel();

        TurnOffAllTitles();
        m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
        m_Common.m_TitleRightLabel.gameObject.SetActive(true);
    }


    // Corrected Buy Cars label, only display "BUY CARS" if one or more selected cars are locked
    private void CorrectedBuyCarsLabel()
    {
        bool atLeastOneLockedCarAssigned = false;

        rtmCar[] selectedCars = getSelectedCars();
 
        foreach(rtmCar car in selectedCars)
        {
            // A car counts as locked only when it is missing from the garage and its carType, as
            // an int, is in the unlocked list. An empty selection leaves the flag false, so the
            // preview text is shown.
            if ((!rcObjectMgr.playerSettings.userGarage.Contains(car.carID)) && (rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains((int)car.carType)))
            {
                atLeastOneLockedCarAssigned = true;
            }
        }

        if (atLeastOneLockedCarAssigned)
        {
            m_BuyCarsLabel.text = m_localisedBuyCars; 
        }
        else
        {
            m_BuyCarsLabel.text = m_localisedPreviewCars; 
        }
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
