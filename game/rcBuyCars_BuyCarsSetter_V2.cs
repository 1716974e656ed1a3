/*
 * Extends the carousel setter with a buy-cars caption, a wreath drawn either as a sprite or as a
 * texture, and a second pair of title labels and sprites that stand in for the base labels. After
 * each base state method has set text and colours on the shared labels, the override hides those
 * labels and copies their colours onto the new ones, so the base call must come first.
 */
using UnityEngine;

public class rcBuyCars_BuyCarsSetter_V2 : rcBuyCars_BaseCarouselUISetter_V2
{
    public UILabel m_BuyCarsLabel;
    public UITexture m_WreathTexture;
    public UISprite m_WreathSprite;
    public bool m_UseSpriteForWreath;

    public bool m_DoWreathsUseChampColours = true;
    public bool m_ForceDefaultDimensions = true;

    public UILabel m_TitleRight_New;
    public UILabel m_TitleLeft_New;
    public UISprite m_LeftSprite_New;
    public UISprite m_RightSprite_New;

    private string m_localisedBuyCars;

    protected override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);

        // Awake path: localise the caption and tint the wreath, hiding whichever of sprite or
        // texture is not used; the texture and the sprite hiding are null-checked, the sprite tint
        // is not.
        if(zDoAwake)
        {
            m_localisedBuyCars = Localization.Get("TITLE_BUY_CARS");
            m_BuyCarsLabel.text = m_localisedBuyCars;
            if(m_UseSpriteForWreath)
            {
                m_WreathSprite.color = m_primaryColour;
                if(m_WreathTexture)
                    m_WreathTexture.gameObject.SetActive(false);
            }
            else
            {
                if(m_WreathTexture)
                    m_WreathTexture.color = m_primaryColour;
                if (m_WreathSprite)
                    m_WreathSprite.gameObject.SetActive(false);
            }
            m_Common.m_ChampionshipTitle.color = m_primaryColour;

            m_TitleRight_New.color = m_primaryColour;
            m_TitleLeft_New.color = m_primaryColour;

            // With champion colours off, the custom colour overrides the tint just set, and
            // m_ForceDefaultDimensions also resizes the wreath to 259 by 100.
            if(!m_DoWreathsUseChampColours)
            {
                if(m_UseSpriteForWreath)
                {
                    m_WreathSprite.color = m_CustomWreathColour;

                    if(m_ForceDefaultDimensions)
                        m_WreathSprite.SetDimensions(259,100);
                }
                else if(m_WreathTexture)
                {
                    m_WreathTexture.color = m_CustomWreathColour;

                    if(m_ForceDefaultDimensions)
                        m_WreathTexture.SetDimensions(259,100);
                }
            }
        }
        else
        {
            // Later initialise calls only refresh the three championship title texts.
            m_Common.m_ChampionshipTitle.text = m_Common.GetChampName(m_champType, false);

            m_TitleRight_New.text = m_Common.GetChampName(m_champType, false);
            m_TitleLeft_New.text = m_Common.GetChampName(m_champType, false);
        }
    }

    protected override void setEnabledState()
    {
        base.setEnabledState();
        // The base labels stay hidden; the copied colours come from setCommonColours, black for
        // the active championship and the primary colour otherwise.
        m_Common.m_TitleLeftLabel.enabled = false;
        m_Common.m_TitleRightLabel.enabled = false;
        m_TitleRight_New.color = m_Common.m_TitleRightLabel.color;
        m_TitleLeft_New.color = m_Common.m_TitleLeftLabel.color;
        // The enabled layout shows only the left title and sprite; the disabled layout below shows
        // both sides.
        m_TitleRight_New.enabled = false;
        m_TitleLeft_New.enabled = true;
        m_LeftSprite_New.enabled = true;
        m_RightSprite_New.enabled = false;
    }

    protected override void setDisabledState()
    {
        base.setDisabledState();
        m_Common.m_TitleLeftLabel.enabled = false;
        m_Common.m_TitleRightLabel.enabled = false;
        m_TitleRight_New.color = m_Common.m_TitleRightLabel.color;
        m_TitleLeft_New.color = m_Common.m_TitleLeftLabel.color;
        m_TitleRight_New.enabled = true;
        m_TitleLeft_New.enabled = true;
        m_LeftSprite_New.enabled = true;
        m_RightSprite_New.enabled = true;
    }
}
