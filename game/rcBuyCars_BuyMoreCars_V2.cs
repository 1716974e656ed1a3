/*
 * Fills the buy-more-cars state. The awake pass localises the enter label, keeps only one wreath
 * form (sprite or texture) and tints the parts in the primary colour. The later pass assigns the
 * car texture and championship title once textures are loaded.
 */
using UnityEngine;

public class rcBuyCars_BuyMoreCars_V2 : rcBuyCars_BaseCarouselUISetter_V2 {
  
  public UITexture m_WreathTexture;
  public UITexture m_CarTexture;
  public UILabel m_EnterLabel;
  string m_localisedBuyMoreCars;

  public UISprite m_WreathSprite;
  public bool m_UseSpriteForWreath = false;
  public bool m_DoWreathsUseChampColours = true;
  
  protected  override void initialise( bool zDoAwake )
  {
    base.initialise(zDoAwake);
    
    if(zDoAwake)
    {
      m_localisedBuyMoreCars = Localization.Get("LABEL_BUY_MORE");
      
      // Only one wreath form stays visible. The other object is deactivated.
      if(m_UseSpriteForWreath)
      {
        m_WreathSprite.color = m_primaryColour;
        //Hide the texture wreath
        if(m_WreathTexture)m_WreathTexture.gameObject.SetActive(false);
      }
      else
      {
        if(m_WreathTexture)m_WreathTexture.color = m_primaryColour;
        //Hide the sprite wreath
        if(m_WreathSprite)m_WreathSprite.gameObject.SetActive(false);
      }
      
      m_CarTexture.color = m_primaryColour;
      m_Common.m_ChampionshipTitle.color = m_primaryColour;
      m_EnterLabel.text = m_localisedBuyMoreCars;
      
      // This runs after the primary tint above, so the custom colour replaces it. The wreath is
      // also resized to 259 by 100.
      if (!m_DoWreathsUseChampColours)
      {
        if(m_UseSpriteForWreath)
        {
          m_WreathSprite.color = m_CustomWreathColour;
          m_WreathSprite.SetDimensions(259,100);
        }
        else if(m_WreathTexture)
        {
          m_WreathTexture.color = m_CustomWreathColour;
          m_WreathTexture.SetDimensions(259,100);
        }
      }
    }
    else
    {
      // In the button's LoadStateTextures this pass follows LoadTextures, so the car texture is
      // already available.
      m_CarTexture.mainTexture = m_carTexture;   
      m_Common.m_ChampionshipTitle.text = m_Common.GetChampName(m_champType, false);
    }
  }

  protected override void setEnabledState()
  {
    base.setEnabledState();
  }

  protected override void setDisabledState()
  {
    base.setDisabledState();
  }
}
