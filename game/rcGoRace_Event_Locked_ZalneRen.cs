/*
 * Shows the locked ZalneRen event. initialise fills the requirement label by formatting a
 * localized line with the slalom title. The enabled state shows the enter button, lock sprite and
 * requirement, and re-enables the button's collider if it was off. The disabled state hides these
 * and copies the left title into the right one.
 */
using UnityEngine;

/// <summary>
/// Panel for the locked ZalneRen event, showing the lock sprite and the unlock requirement.
/// </summary>
public class rcGoRace_Event_Locked_ZalneRen : rcGoRace_BaseSetter_Main
{
    public GameObject m_enterButton;
    public UILabel m_requirementsLabel;

    public UISprite m_lockedSprite;

    /// <summary>
    /// The tab sprite is hidden only when a colour picker is assigned, and no colours are applied
    /// here.
    /// </summary>
    protected override void setCommonColours()
    {
        if (m_colourPicker != null)
        {
            m_Common.m_TabSprite.enabled = false;
        }
    }

    protected override void initialise(bool zDoAwake)
    {
        m_requirementsLabel.text = string.Format(Localization.Get("INVITATION_UNLOCK_LINE_BREAK"), Localization.Get("SLALOM_DRAG_TITLE"));
    }

    protected override void setEnabledState()
    {
        base.setEnabledState();

        m_enterButton.SetActive(true);
        m_lockedSprite.gameObject.SetActive(true);
        m_requirementsLabel.gameObject.SetActive(true);

        if (!m_enterButton.GetComponent<Collider>().enabled)
        {
            m_enterButton.GetComponent<Collider>().enabled = true;
        }
    }

    protected override void setDisabledState()
    {
        base.setDisabledState();
        m_enterButton.SetActive(false);
        m_Common.m_TitleRightLabel.text = m_Common.m_TitleLeftLabel.text;

        m_lockedSprite.gameObject.SetActive(false);
        m_requirementsLabel.gameObject.SetActive(false);
    }

}
