/*
 * Drives one display state of a championship carousel button: the state's labels, colours and
 * textures. AwakeManual reads the championship from the parent button, picks its primary and
 * secondary colours, then runs the awake pass of initialise. LoadTextures and ReleaseTextures use
 * a counter so that acquiring and releasing stay paired. SetUIForState picks the enabled or
 * disabled virtual. Both virtuals fill the title labels and then share setCommonColours, which
 * marks the championship the player is racing.
 */
using UnityEngine;

public abstract class rcBuyCars_BaseCarouselUISetter : MonoBehaviour {

  public rcBuyCars_CommonState m_Common;
  protected rtmChampionships.Championship m_champType;
  protected rcColourPicker m_colourPicker;
  protected Color m_primaryColour;
  protected Color m_secondaryColour;
  
  private rtmCar m_loadedCar;
  protected int m_textureLoadCount = 0;

  protected Texture2D m_carTopTexture
  {
    get; private set;
  }
  protected Texture2D m_carBottomTexture
  {
    get; private set;
  }
  protected Texture2D m_wreathTexture
  {
    get; private set;
  }

  public void AwakeManual()
  {
    m_champType = transform.parent.GetComponent<rcBuyCars_ChampionshipButton>().m_ChampType;
		m_colourPicker = rcObjectMgr.colourPicker;

		// MAX_CHAMPIONSHIPS is the placeholder type. It gets plain red and never indexes the
		// colour arrays.
		if(m_champType == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
		{
			m_primaryColour = Color.red;
			m_secondaryColour = Color.red;
		}
		else
		{
			// Colour arrays start at index zero while championship values are offset by one. A
			// championship with value 3 reads entry 2.
			m_primaryColour = m_colourPicker.GetPrimaryColours()[(int)m_champType - 1];
			m_secondaryColour = m_colourPicker.GetSecondaryColours()[(int)m_champType - 1];
		}

    initialise(true);
  }
  
  public void Initialise()
  {
    initialise(false);
  }
  
  /// <summary>
  /// Subclasses call this base first. The true pass comes from AwakeManual. The false pass comes
  /// from Initialise, usually after LoadTextures.
  /// </summary>
  protected virtual void initialise(bool zDoAwake)
  {
    if(zDoAwake)
    {
      m_Common.m_TabSprite.color = m_primaryColour;
    }
  }
    
  public void SetUIForState( bool zEnabled )
  {
	if(zEnabled)
	{
		setEnabledState();
	}
	else
	{
		setDisabledState();
	}
  }
  
  public void LoadTextures()
  {
    // Loads only while the count is 0, so a second call does not acquire textures twice until
    // ReleaseTextures brings the count back down.
    if(m_textureLoadCount == 0)
    {
      // The car is kept so that ReleaseTextures releases textures for the same car model that was
      // acquired here.
      m_loadedCar = getSelectedCar();

      if(m_loadedCar != null)
      {
        m_carTopTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView( rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.Top);
        m_carBottomTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView( rcVehicleFactory.GetCarModel(m_loadedCar), rcRTMCarTextureManager.CarView.Side);
      }

      // The wreath loads even when no car of the championship is owned, in which case the car
      // textures stay as before.
      m_wreathTexture = Resources.Load<Texture2D>("LaurelTextures/"+getLaurelSpriteName());
      m_textureLoadCount++;
    }
  }
  
  public void ReleaseTextures()
  {
    // Only a count of exactly 1 releases, which mirrors the single load allowed by LoadTextures.
    if(m_textureLoadCount == 1)
    {
      if(m_loadedCar != null)
      {
        // Called twice, once for each of the two views acquired in LoadTextures.
        rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCar));
        rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(m_loadedCar));
        m_loadedCar = null;
      }
      Resources.UnloadAsset(m_wreathTexture);
      m_wreathTexture = null;
      m_textureLoadCount--;
    }
  }

	protected virtual void setEnabledState()
	{
		m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(m_champType, false);
		m_Common.m_TitleRightLabel.text = string.Empty;
		setCommonColours();
	}

	protected virtual void setDisabledState()
	{
		m_Common.m_TitleLeftLabel.text = m_Common.GetChampName(m_champType, false);
        m_Common.m_TitleRightLabel.text = m_Common.GetChampName(m_champType, false);
		setCommonColours();
	}
	
	void setCommonColours()
	{
		// The championship currently being raced shows black titles and its tab sprite. Any other
		// championship shows titles in its primary colour with no tab.
		if(rtmGameData.Instance.ActiveChampionship.ChampionshipID == (int)m_champType)
		{
			m_Common.m_TitleLeftLabel.color = Color.black;
			m_Common.m_TitleRightLabel.color = Color.black;
			m_Common.m_TabSprite.enabled = true;
		}
		else
		{
			m_Common.m_TitleLeftLabel.color = m_primaryColour;
			m_Common.m_TitleRightLabel.color = m_primaryColour;
			m_Common.m_TabSprite.enabled = false;
		}
	}
	
	rtmCar getSelectedCar()
	{
		// Each championship owns four consecutive car IDs. For championship 2 the IDs are 5 to 8.
		// The first owned ID wins, and null means none is owned.
		int firstCarID = ((int)m_champType-1)*4 + 1;
		
		for(int ii=firstCarID; ii<(firstCarID + 4); ++ii)
		{
			if(rcObjectMgr.playerSettings.userGarage.Contains(ii))
			{
				return rtmGameData.Instance.cars.GetCarWithID(ii);
			}
		}
		
		return null;
	}
	
	string getLaurelSpriteName()
	{
		// The number is appended after "laurels_0". Championship 3 gives "laurels_03" and
		// championship 12 gives "laurels_012".
		return "laurels_0"  + ((int)m_champType).ToString();
	}
}
