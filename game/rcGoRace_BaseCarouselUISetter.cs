/*
 * Base for a carousel panel that sits under a championship button and colours its title labels.
 * AwakeManual reads the championship from the parent button, picks the primary and secondary
 * colours, caches the championship data, and then calls the subclass's initialise(true).
 * Initialise later calls initialise(false). SetUIForState switches between the enabled and
 * disabled variants, and both end in setCommonColours. Update also reapplies those colours on
 * every frame through updateManual.
 */
using UnityEngine;

public abstract class rcGoRace_BaseCarouselUISetter : MonoBehaviour
{
    public rcGoRace_BaseCommonState m_Common;

    protected rcColourPicker m_colourPicker;
    protected Color m_primaryColour;
    protected Color m_secondaryColour;    


    public rtmChampionships.Championship ChampionshipID { get; private set; }
    public rtmChampionship Championship { get; private set; }

    public abstract void LoadTextures();
    public abstract void ReleaseTextures();
    protected abstract void initialise(bool zDoAwake);

    public void AwakeManual()
    {
        // The parent object must carry an rcGoRace_ChampionshipButton, because both this line and
        // setCommonColours read it.
        ChampionshipID = transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_Championship;
        m_colourPicker = rcObjectMgr.colourPicker;
        // MAX_CHAMPIONSHIPS marks the placeholder slot, which has no colour entry, so it is shown
        // in red.
        if (ChampionshipID == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
        {
            m_primaryColour = Color.red;
            m_secondaryColour = Color.red;
        }
        else
        {
            // The colour tables are indexed from zero and the IDs from one, so a championship
            // whose value is 1 reads entry 0.
            m_primaryColour = m_colourPicker.GetPrimaryColours()[(int)ChampionshipID-1];
            m_secondaryColour = m_colourPicker.GetSecondaryColours()[(int)ChampionshipID-1];
        }
        Championship = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);

        initialise(true);
    }

    public void Initialise()
    {
        initialise(false);
    }

    public void SetUIForState(bool zEnabled)
    {
        if (zEnabled)
        {
            setEnabledState();
        }
        else
        {
            setDisabledState();
        }
    }

    protected virtual void setEnabledState()
    {
        // Clears the right title text and hides the right "new" markers in the enabled state.
        m_Common.m_TitleRightLabel.text = string.Empty;

        // Allows for UI without the title new thing
        if (m_Common.m_rightTitleNew != null &&
            m_Common.m_rightNewSprite != null)
        {
            m_Common.m_rightTitleNew.gameObject.SetActive(false);
        }

        if (m_Common.m_rightNewSprite != null)
        {
            m_Common.m_rightNewSprite.gameObject.SetActive(false);
        }

        setCommonColours();
    }

    protected virtual void setDisabledState()
    {
        setCommonColours();
    }

    protected virtual void setCommonColours()
    {
        // A championship in the UnlockedStarted state gets black titles, and every other state
        // gets the primary colour.
        if (transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
        {
            m_Common.m_TitleLeftLabel.color = Color.black;
            m_Common.m_TitleRightLabel.color = Color.black;
        }
        else
        {
            m_Common.m_TitleLeftLabel.color = m_primaryColour;
            m_Common.m_TitleRightLabel.color = m_primaryColour;
        }
    }

    protected virtual void updateManual()
    {
        setCommonColours();
    }

    private void Update() { updateManual(); }
}
