/*
 * Drives one championship button in the buy-cars carousel. AwakeManual reads the championship from
 * the parent button, picks the primary and secondary colours, then calls the overridable
 * initialise. SetUIForState later routes to the enabled or disabled layout, and both layouts share
 * setCommonColours, which highlights the title and tab only when the game's active championship
 * maps to this button's type. LoadTextures and ReleaseTextures form a counted pair, so several
 * users can share the car views and the wreath request without loading twice. Subclasses extend
 * initialise and the two state methods and call the base versions first.
 */
using UnityEngine;

public abstract class rcBuyCars_BaseCarouselUISetter_V2 : MonoBehaviour
{
    public Color m_CustomWreathColour;
    public rcBuyCars_CommonState_V2 m_Common;
    protected Texture2D m_carTexture
    {
        get;
        private set;
    }

    protected Texture2D m_carTopTexture
    {
        get;
        private set;
    }

    protected Texture2D m_carBottomTexture
    {
        get;
        private set;
    }

    protected rtmChampionships.Championship m_champType;
    protected rcColourPicker m_colourPicker;
    protected Color m_primaryColour;
    protected Color m_secondaryColour;

    /// <summary>
    /// Kept so ReleaseTextures frees the views of the same car that LoadTextures acquired; null
    /// when no car was found or after release.
    /// </summary>
    private rtmCar m_loadedCar;
    /// <summary>
    /// Number of LoadTextures calls not yet matched by ReleaseTextures.
    /// </summary>
    protected int m_textureLoadCount;

    public TextureResourceLoader m_wreathTextureLoader;

    public void AwakeManual()
    {
        // Requires the parent object to carry rcBuyCars_ChampionshipButton_V2, otherwise this line
        // throws.
        m_champType = transform.parent.GetComponent<rcBuyCars_ChampionshipButton_V2>().m_ChampType;

        m_colourPicker = rcObjectMgr.colourPicker;

        // Two types get fixed colours; every other type indexes the picker arrays by its numeric
        // value minus one, so a type with value 3 reads entry 2.
        if (m_champType == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
        {
            m_primaryColour = Color.red;
            m_secondaryColour = Color.red;
        }
        else if (m_champType == rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
        {
            m_primaryColour = m_colourPicker.m_RTMBlue;
            m_secondaryColour = m_colourPicker.m_RTMBlue;
        }
        else
        {
            m_primaryColour = m_colourPicker.GetPrimaryColours()[(int)m_champType-1];
            m_secondaryColour = m_colourPicker.GetSecondaryColours()[(int)m_champType-1];
        }

        // true selects the first-time path, where the tab sprites are also tinted.
        initialise(true);
    }

    public void Initialise()
    {
        initialise(false);
    }

    /// <summary>
    /// Both paths hide the two tab sprites; only the awake path tints them with the primary colour
    /// first. setCommonColours and setDisabledState show them again when needed.
    /// </summary>
    protected virtual void initialise(bool zDoAwake)
    {
        if (zDoAwake)
        {
            m_Common.m_TabSprite.color = m_primaryColour;
            m_Common.m_TabRightSprite.color = m_primaryColour;

            m_Common.m_TabSprite.gameObject.SetActive(false);
            m_Common.m_TabRightSprite.gameObject.SetActive(false);
        }
        else
        {
            m_Common.m_TabSprite.gameObject.SetActive(false);
            m_Common.m_TabRightSprite.gameObject.SetActive(false);
        }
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

    /// <summary>
    /// Only the first call of a counted pair acquires; for example Load, Load, Release, Release
    /// moves the count 0 to 1 to 2 to 1 to 0, and only the final Release frees the car textures.
    /// </summary>
    public void LoadTextures()
    {
        if (m_textureLoadCount == 0)
        {
            // If no car is returned, the three texture properties keep whatever they held.
            m_loadedCar = rtmChampionships.GetBestCarForChamp(m_champType, true, true);

            if(m_loadedCar != null)
            {
                m_carTopTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.Top);
                m_carBottomTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.Side);
                m_carTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.ThreeQuarters);
            }

            if(m_wreathTextureLoader != null)
                m_wreathTextureLoader.ChangeResource("LaurelTextures/" + getLaurelSpriteName());

            ++m_textureLoadCount;
        }
        else
        {
            ++m_textureLoadCount;
        }
    }

    public void ReleaseTextures()
    {
        // Only the call that takes the count from 1 to 0 frees textures; other calls only
        // decrement.
        if (m_textureLoadCount == 1)
        {
            if(m_loadedCar != null)
            {
                rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCar));
                rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCar));
                m_loadedCar = null;
            }

            --m_textureLoadCount;
        }
        else
        {
            --m_textureLoadCount;
        }
    }

    protected virtual void setEnabledState()
    {
        // The right title is blanked here; the disabled layout fills both sides.
        m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(m_champType, false);
        m_Common.m_TitleRightLabel.text = "";
        setCommonColours();
        m_Common.m_TabRightSprite.gameObject.SetActive(false);
    }

    protected virtual void setDisabledState()
    {
        m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(m_champType, false);
        m_Common.m_TitleRightLabel.text = m_Common.GetChampName(m_champType, false);

        setCommonColours();

        // The right-hand tab appears only for the active championship and is layered above the
        // button using the depth offset found on the left tab's rcGoRace_BtnWidgetDepthModifier.
        if(this.GetActiveChampionshipType() == (int)m_champType)
        {
            m_Common.m_TabRightSprite.gameObject.SetActive(true);
            m_Common.m_TabRightSprite.depth = m_Common.m_ButtonSprite.depth + m_Common.m_TabSprite.gameObject.GetComponent<rcGoRace_BtnWidgetDepthModifier>().m_DepthModifier;
        }
        else
        {
            m_Common.m_TabRightSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Active button: black titles and a visible tab drawn at the button depth plus the modifier.
    /// Any other button: titles in the primary colour and the tab hidden.
    /// </summary>
    private void setCommonColours()
    {
        if(this.GetActiveChampionshipType() == (int)m_champType)
        {
            m_Common.m_TitleLeftLabel.color = Color.black;
            m_Common.m_TitleRightLabel.color = Color.black;

            m_Common.m_TabSprite.gameObject.SetActive(true);
            m_Common.m_TabSprite.depth = m_Common.m_ButtonSprite.depth + m_Common.m_TabSprite.gameObject.GetComponent<rcGoRace_BtnWidgetDepthModifier>().m_DepthModifier;
        }
        else
        {
            m_Common.m_TitleLeftLabel.color = m_primaryColour;
            m_Common.m_TitleRightLabel.color = m_primaryColour;

            m_Common.m_TabSprite.gameObject.SetActive(false);
        }
    }


    private string getLaurelSpriteName()
    {
        return "laurels_0" + (int)m_champType;
    }

    /// <summary>
    /// Folds the active championship ID into the value compared with (int)m_champType: for instance
    /// IDs 2 and 17 both give 2, and 12, 13 and 14 give 12; unlisted IDs give -1.
    /// </summary>
    private int GetActiveChampionshipType()
    {
        switch(rtmGameData.Instance.ActiveChampionship.ChampionshipID)
        {
            case 0:
            case 1:
            case 10:
                return 1;

            case 2:
            case 17:
                return 2;

            case 3:
            case 18:
                return 3;

            case 4:
            case 19:
                return 4;

            case 11:
            case 15:
            case 16:
                return 11;

            case 12:
            case 13:
            case 14:
                return 12;

            default:
                return -1;
        }
    }
}
