/*
 * Sets up an unlocked carousel entry. initialise decides whether the entry counts as new, which is
 * the case when any championship reachable through its child carousel is unlocked but not yet
 * played, and then shows either the "new" title label and sprite or the plain title. The enabled
 * state shows the enter button in white, and the disabled state hides it and picks the right-hand
 * title variant from the same flag. m_isNew is only computed in initialise, so a disabled state
 * applied before initialise sees its default of false.
 */
using UnityEngine;

public class rcGoRace_UnlockedSetter_Main : rcGoRace_BaseSetter_Main 
{
    public GameObject m_enterButton;

    public bool m_isNew = false;

    public rcGoRace_ChampsCarouselManager childCarouselManager;

    protected override void setCommonColours()
    {
        // The tab sprite is hidden only when a colour picker is assigned; otherwise it is left as
        // it was.
        if (m_colourPicker != null)
        {
            m_Common.m_TabSprite.enabled = false;
        }
    }
    protected override void initialise(bool zDoAwake)
    {
        // Reset on every initialise so an earlier result does not carry over; it stays false when
        // there is no child carousel.
        m_isNew = false;
        if (childCarouselManager != null)
        {
            // Passing true includes inactive children, so championships on hidden carousel items
            // are checked too.
            rcGoRaceBtnAction_ChampSelect_V2[] zActions = childCarouselManager.GetComponentsInChildren<rcGoRaceBtnAction_ChampSelect_V2>(true);
            foreach (rcGoRaceBtnAction_ChampSelect_V2 champSelectAction in zActions)
            {
                rtmChampionships.Championship zChampToStart = champSelectAction.m_ChampionshipToStart;

                // For example, if the second action's championship is unlocked and has never been
                // played, the flag becomes true and the loop stops at the break without checking
                // the rest.
                if (rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)zChampToStart) &&
                    !rcObjectMgr.playerSettings.hasPlayedChampionship[(int)zChampToStart])
                {
                    //This thing also counts as a "NEW!"
                    m_isNew = true;
                    break;
                }
            }
        }
			
		// The "new" variant is used only when both the new label and the new sprite are assigned;
		// otherwise the plain left title is forced visible.
		if( m_Common.m_leftTitleNew != null && m_Common.m_leftNewSprite != null )
		{
		    m_Common.m_leftTitleNew.gameObject.SetActive( m_isNew );
		    // The new label copies the plain title's text, so both variants read the same
		    // whichever is shown.
		    m_Common.m_leftTitleNew.text = m_Common.m_TitleLeftLabel.text;
	        m_Common.m_TitleLeftLabel.gameObject.SetActive( !m_isNew );
            m_Common.m_TitleLeftLabel.text = m_Common.m_TitleLeftLabel.text;
	        m_Common.m_leftNewSprite.gameObject.SetActive( m_isNew );
		}
		else
		{
            m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
            m_Common.m_TitleLeftLabel.text = m_Common.m_TitleLeftLabel.text;	
		}
    }

    protected override void setEnabledState()
    {
        base.setEnabledState();
        if (m_enterButton != null)
        {
            m_enterButton.SetActive(true);
            // After enabling, the button's default colour and its sprite are both reset to white.
            m_enterButton.GetComponent<UIButton>().defaultColor = Color.white;
            m_enterButton.GetComponent<UISprite>().color = Color.white;
        }
    }

    protected override void setDisabledState()
    {
        base.setDisabledState();
        if (m_enterButton != null)
        {
            m_enterButton.SetActive(false);
        }
		
		// Uses m_isNew from the last initialise to choose between the right-hand new label with
		// its sprite and the plain right label, both taking the left title's text.
		if ( m_Common.m_rightTitleNew != null && m_Common.m_rightNewSprite != null)
		{

		    m_Common.m_rightTitleNew.gameObject.SetActive(m_isNew);
		    m_Common.m_rightTitleNew.text = m_Common.m_TitleLeftLabel.text;
		    m_Common.m_TitleRightLabel.gameObject.SetActive(!m_isNew);
		    m_Common.m_TitleRightLabel.text = m_Common.m_TitleLeftLabel.text;
		    m_Common.m_rightNewSprite.gameObject.SetActive(m_isNew);
		}
		else
		{
	        m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	        m_Common.m_TitleRightLabel.text = m_Common.m_TitleLeftLabel.text;
		}
    }
}
