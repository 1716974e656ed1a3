/*
 * Fills the manufacturer offer state. The manager sets the manufacturer before the button is
 * reinitialised. The awake pass tints the labels, and the later pass sets the manufacturer sprite
 * and titles. The enabled and disabled views hide the shared title labels and show this state's
 * own labels and sprites in their place.
 */
using UnityEngine;

public class rcBuyCars_ManufacOfferSetter_V2 : rcBuyCars_BaseCarouselUISetter_V2 
{
    string m_localisedBuyCars;
    public UILabel m_BuyCarsLabel;
    public UISprite m_ManufacSprite;

    public UILabel m_TitleRight_New;
    public UILabel m_TitleLeft_New;
    public UISprite m_LeftSprite_New;
    public UISprite m_RightSprite_New;

    public rcManufacBundleDisplay.DisplayInfoManufacturer m_DisplayInfoManufacturer;

    protected  override void initialise(bool zDoAwake)
    {
        base.initialise(zDoAwake);
        if(zDoAwake)
        {
          m_localisedBuyCars = Localization.Get("TITLE_BUY_CARS");
          m_BuyCarsLabel.text = m_localisedBuyCars;
          m_Common.m_ChampionshipTitle.color = m_primaryColour;

          m_TitleRight_New.color = m_primaryColour;
          m_TitleLeft_New.color = m_primaryColour;

        }
        else
        {
          // The sprite depends on m_DisplayInfoManufacturer, which the manager assigns before
          // reinitialising the carousel.
          setManufacSprite();
          m_Common.m_ChampionshipTitle.text = m_Common.GetChampName(m_champType, false);

          m_TitleRight_New.text = m_Common.GetChampName(m_champType, false);
          m_TitleLeft_New.text = m_Common.GetChampName(m_champType, false);
        }
    }

    protected override void setEnabledState()
    {
      base.setEnabledState();
      // The shared labels are hidden but their colours, already set by the base's
      // setCommonColours, are copied onto this state's own labels.
      m_Common.m_TitleLeftLabel.enabled = false;
      m_Common.m_TitleRightLabel.enabled = false;

      m_TitleRight_New.color = m_Common.m_TitleRightLabel.color;
      m_TitleLeft_New.color = m_Common.m_TitleLeftLabel.color;

      // The enabled view shows only the left title and sprite.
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

      // The disabled view shows both titles and both sprites.
      m_TitleRight_New.enabled = true;
      m_TitleLeft_New.enabled = true;

      m_LeftSprite_New.enabled = true;
      m_RightSprite_New.enabled = true;
    }

    private void setManufacSprite()
    {
      switch(m_DisplayInfoManufacturer)
      {
        case rcManufacBundleDisplay.DisplayInfoManufacturer.BMW:
            m_ManufacSprite.spriteName = "bmw";
            break;
        case rcManufacBundleDisplay.DisplayInfoManufacturer.Ford:
            m_ManufacSprite.spriteName = "ford";
            break;
        default:
            m_ManufacSprite.spriteName = string.Empty;
            break;
      }

      UISpriteData spriteData = m_ManufacSprite.GetAtlasSprite();
      // Keeps the atlas aspect at the current height. A 200 by 100 sprite at height 50 becomes 100
      // wide.
      float ratio = (float)spriteData.width / (float)spriteData.height;
      m_ManufacSprite.width = (int)(m_ManufacSprite.height * ratio);
    }
}
