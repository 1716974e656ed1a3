/*
 * Fills the preview state of a locked championship. The awake pass picks the wreath form, picks
 * the lock sprite and applies the championship or custom colours. The later pass writes the
 * preview label, the coloured unlock requirement and the championship title.
 */
using UnityEngine;

public class rcBuyCars_PreviewSetter_V2 : rcBuyCars_BaseCarouselUISetter_V2 {
    /// <summary>
    /// Speedway, Classics and MAX have no case in GetRequirementsString and fall to its default
    /// text.
    /// </summary>
    public enum LockedCars
    {
      Compact,
      Touring,
      GT,
      Hyper,
      Speedway,
      Classics,
      MAX
    }

    string m_localisedPreviewCars;
    string m_localisedChampionshipLocked;

    public UILabel m_requirementsLabel;
    public UISprite m_spr_Locked;
    public UISprite m_spr_LockedRight;
    public UITexture m_WreathTexture;
    public UILabel m_previewLabel;
    public UISprite m_WreathSprite;
    public bool m_UseSpriteForWreath = false;
    /// <summary>
    /// Selects which requirement text GetRequirementsString shows.
    /// </summary>
    public LockedCars localisedRequiredColoured = LockedCars.Compact;
    public bool m_DoWreathsUseChampColours = true;
    public bool m_UseCentralLock = true;

    protected  override void initialise( bool zDoAwake ) 
    {
      base.initialise(zDoAwake);
      if(zDoAwake)
      {
        if(m_UseSpriteForWreath)
        {
          m_WreathSprite.color = m_primaryColour;
          //Hide the texture wreath
          if(m_WreathTexture)m_WreathTexture.gameObject.SetActive(false);
        }
        else if(m_WreathTexture)
        {
          m_WreathTexture.color = m_primaryColour;
          //Hide the sprite wreath
          if(m_WreathSprite)m_WreathSprite.gameObject.SetActive(false);
        }
        // Only one lock sprite stays: the central one when m_UseCentralLock is set, otherwise the
        // right one.
        if(!m_UseCentralLock)
        {
          if(m_spr_Locked)m_spr_Locked.gameObject.SetActive(false);
        }
        else if(m_spr_LockedRight)
        {
          m_spr_LockedRight.gameObject.SetActive(false);
        }
        
        m_Common.m_ChampionshipTitle.color = m_primaryColour;
        
        // This runs after the primary tint, so the custom colour replaces it on whichever wreath
        // form is in use, resized to 259 by 100.
        if (!m_DoWreathsUseChampColours)
        {
          if(m_UseSpriteForWreath)
          {
            if(m_WreathSprite)
            {
              m_WreathSprite.color = m_CustomWreathColour;
              m_WreathSprite.SetDimensions(259,100);
            }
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
        m_previewLabel.text = Localization.Get("LABEL_PREVIEW");
        m_requirementsLabel.text = GetRequirementsString();
        m_requirementsLabel.color = Color.white;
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
    
    string GetRequirementsString()
    {
      //Based on the required car class, get the requirements
      string finalString;
      string requirementString;
      
      switch(localisedRequiredColoured)
      {
        case LockedCars.Compact :
            requirementString = Localization.Get("COLOURED_COMPACT");
            break;
        case LockedCars.Touring :
            requirementString = Localization.Get("COLOURED_TOURING");
            break;
        case LockedCars.GT :
            requirementString = Localization.Get("COLOURED_GT");
            break;
        case LockedCars.Hyper :
            requirementString = Localization.Get("COLOURED_HYPER");
            break;
        default:
            requirementString = "MISSING LOCALISATION";
            break;
      }
      
      string col = getHexColour(m_primaryColour);
      // The whole message is wrapped in the primary colour tag. The format argument closes that
      // colour, inserts the requirement in its own colouring, then reopens the primary colour.
      // With col "FF0000" the argument is "[-]" + requirement + "[FF0000]".
      finalString = string.Format("[" + col +"]" + Localization.Get("INVITATION_UNLOCK_NEW") + "[-]" ,"[-]" + requirementString + "[" + col + "]");
      return finalString;
    }
    
    /// <summary>
    /// Alpha is dropped and each channel becomes two hex digits. (255, 128, 0) gives "FF8000".
    /// </summary>
    public static string getHexColour(Color32 colour)
    {
       string hex = colour.r.ToString("X2") + colour.g.ToString("X2") + colour.b.ToString("X2");
       return hex;
    }

}
