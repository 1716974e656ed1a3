/*
 * Manages the championship carousel on the buy-cars screen. On a reset Activate it can append a
 * manufacturer offer button and insert a classic championship button, rebuilding the item array
 * and reinitialising every button each time. setupChampionshipBtns then picks a ChampState per
 * item, shows that display and loads its textures. UpdateManual re-applies each stored state every
 * frame with focus and highlight.
 */
using UnityEngine;

public class rcBuyCars_ChampionshipBtnManager_V2 : rcRTMCarouselManager 
{
	/// <summary>
	/// The values double as indices into each button's display states and setters. MAX indexes the
	/// shared common display.
	/// </summary>
	public enum ChampState
	{
		Preview,
		BuyCars,
		BuyMoreCars,
		ComingSoon,
		MAX
	}
	
	
	public rcBuyCars_ChampionshipButton_V2 m_ClassicChampBtn;
    public rcBuyCars_ChampionshipButton_V2 m_ManufacOfferBtn;
    public rcBuyCars_ManufacOfferSetter_V2 m_ManufacOfferSetter;

    /// <summary>
    /// Holds one state per carousel item, in item order. It is rebuilt by setupChampionshipBtns and
    /// read by UpdateManual, so both need the same item array.
    /// </summary>
    ChampState[] m_champStates;

    rcGameController m_gameController;
    Camera m_modeGameCamera;

    /// <summary>
    /// Tracks whether the offer button is currently appended, so it is added or removed only once
    /// per change of offer.
    /// </summary>
    bool m_hasAddedOfferTab;


    public rtmChampionships.Championship GetSelectedItemChamp 
    {
      // The cast assumes every selected item is a championship button.
      get { return ((rcBuyCars_ChampionshipButton_V2)SelectedButton).m_ChampType; }
    }

    public bool IsSelectedButtonManufacOffer()
    {
      return (rcBuyCars_ChampionshipButton_V2)SelectedButton == m_ManufacOfferBtn;
    }
	
	public override void Initialise(rcGameController zController, Camera zModeGameCamera)
	{
        // Stored so that Activate can call Initialise again with the same arguments after it
        // changes the item array.
        m_gameController = zController;
        m_modeGameCamera = zModeGameCamera;

		base.Initialise(zController, zModeGameCamera);
		
		m_3DRoot.SetActive(true);
		
		// Covers every current item, including buttons added by Activate, because Activate calls
		// this again after each array change.
		for(int ii=0; ii<m_Carousel.m_CarouselItems.Length ;++ii)
		{
			rcBuyCars_ChampionshipButton_V2 theChampBtn = (rcBuyCars_ChampionshipButton_V2)m_Carousel.m_CarouselItems[ii];
			theChampBtn.Initialise();
		}
		
		m_3DRoot.SetActive(false);
	}

	public override void Activate(bool zReset, int startIndex = 0)
	{
        // overrides the startIndex value passed through as well as setting zReset to true to ensure the carousel
        // is instantiated with the right item in focus
        startIndex = rtmGameData.Instance.user.currentCar.GetHighestChampCanRaceIn() -1;

        // Items are only added, removed and given states on a reset. For example, a highest
        // raceable championship of 3 focuses index 2.
        if (zReset)
        {
          // An offer ID of -1 means there is no offer.
          if(rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID != -1 && !m_hasAddedOfferTab)
          {
            rcManufacBundleDisplay.DisplayInfoManufacturer manufac = 
                (rcManufacBundleDisplay.DisplayInfoManufacturer)rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID;

            rcIManufacBundleInfo bundleInfo = rcManufacBundleDisplay.GetManufacBundleInfo(manufac);

            if(bundleInfo.ShouldShowBundle())
            {
                // The array grows by one and the offer button goes last.
                rcRTMCarouselItem2[] champBtns = new rcRTMCarouselItem2[m_Carousel.m_CarouselItems.Length + 1];
                for(int ii =0; ii < m_Carousel.m_CarouselItems.Length; ii++)
                {
                    champBtns[ii] = m_Carousel.m_CarouselItems[ii];
                }

                champBtns[m_Carousel.m_CarouselItems.Length] = m_ManufacOfferBtn;

                m_ManufacOfferBtn.gameObject.SetActive(true);
                // Gives the offer button a championship type so its setters can colour and name
                // it.
                m_ManufacOfferBtn.m_ChampType = setManufacOfferChampType(manufac);
                //Need to turn this on if active, otherwise won't get events
                m_ManufacOfferBtn.CheckClicks = true;
                m_ManufacOfferSetter.m_DisplayInfoManufacturer = manufac;

                m_Carousel.m_CarouselItems = champBtns;

                Initialise(m_gameController, m_modeGameCamera);

                m_hasAddedOfferTab = true;
              }
          }
          else if (m_hasAddedOfferTab)
          {
            rcManufacBundleDisplay.DisplayInfoManufacturer manufac = 
                (rcManufacBundleDisplay.DisplayInfoManufacturer)rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID;
            rcIManufacBundleInfo bundleInfo = rcManufacBundleDisplay.GetManufacBundleInfo(manufac);

            if(!bundleInfo.ShouldShowBundle())
            {
              m_hasAddedOfferTab = false;
              
              m_ManufacOfferBtn.gameObject.SetActive(false);

              rcRTMCarouselItem2[] champBtns = new rcRTMCarouselItem2[m_Carousel.m_CarouselItems.Length - 1];
              for(int ii =0; ii < m_Carousel.m_CarouselItems.Length - 1; ii++)
              {
                  champBtns[ii] = m_Carousel.m_CarouselItems[ii];
              }

              m_Carousel.m_CarouselItems = champBtns;

              Initialise(m_gameController, m_modeGameCamera);
            }

            
          }
          
          // Inserts the classic button after the championships (before any offer tab) only while
          // the carousel holds no classic button yet, so it is added at most once.
          if(rcObjectMgr.playerSettings.IsChampionshipUnlocked(rtmChampionships.NUM_CHAMPIONSHIPS) &&
             m_Carousel.m_CarouselItems.Length == rtmChampionships.NUM_CHAMPIONSHIPS + (m_hasAddedOfferTab ? 1 : 0))
          {
            rcRTMCarouselItem2[] champBtns = new rcRTMCarouselItem2[m_Carousel.m_CarouselItems.Length + 1];
            for(int ii=0; ii<m_Carousel.m_CarouselItems.Length ;++ii)
            {
              champBtns[ii < rtmChampionships.NUM_CHAMPIONSHIPS ? ii : ii + 1] = m_Carousel.m_CarouselItems[ii];
            }
            
            m_ClassicChampBtn.gameObject.SetActive(true);
            champBtns[rtmChampionships.NUM_CHAMPIONSHIPS] = m_ClassicChampBtn;
            
            m_Carousel.m_CarouselItems = champBtns;

            Initialise(m_gameController, m_modeGameCamera);
          }
          // Runs after all array changes, so the state array matches the final item count.
          setupChampionshipBtns();
        }
		
		base.Activate(zReset, startIndex);
	}
	
	public override void Deactivate(bool zOnAwake)
	{
		// The awake call skips the release. Other calls release each button's state textures and
		// clear its highlight before the base deactivation.
		if(!zOnAwake)
		{
			for(int ii=0; ii<m_Carousel.m_CarouselItems.Length ;++ii)
			{
				rcBuyCars_ChampionshipButton_V2 theChampBtn = (rcBuyCars_ChampionshipButton_V2)m_Carousel.m_CarouselItems[ii];
				theChampBtn.ReleaseStateTextures();
			    theChampBtn.SetHighlightActive(false);
			}
		}
		base.Deactivate(zOnAwake);
	}

	
	/// <summary>
	/// Indexes m_champStates by item, so a reset Activate must have run setupChampionshipBtns on
	/// the current items first.
	/// </summary>
	public override void UpdateManual(float zRealDT, float zDT)
	{
		base.UpdateManual(zRealDT, zDT);
		
		for(int ii=0; ii<m_Carousel.m_CarouselItems.Length ;++ii)
		{
			setBtnState( m_champStates[ii], (ii == FocusItemIndex) , (rcBuyCars_ChampionshipButton_V2)m_Carousel.m_CarouselItems[ii]);
			((rcBuyCars_ChampionshipButton_V2)m_Carousel.m_CarouselItems[ii]).SetHighlightActive(ii == FocusItemIndex);
		}
	}
	
	
	void setupChampionshipBtns()
	{
		m_champStates = new ChampState[m_Carousel.m_CarouselItems.Length];
		
		// Picks the state in order. The offer button gets BuyCars. When a best car exists, an
		// unlocked championship gets BuyMoreCars and a locked one gets Preview. With no best car,
		// an index past the real championships gets ComingSoon with clicks off, an unlocked
		// championship gets BuyCars, and any other gets Preview.
		for(int ii=0; ii<m_Carousel.m_CarouselItems.Length ;++ii)
		{
            rcBuyCars_ChampionshipButton_V2 champBtn = (rcBuyCars_ChampionshipButton_V2)m_Carousel.m_CarouselItems[ii];
            
            ChampState state = ChampState.Preview;

            if(m_Carousel.m_CarouselItems[ii] == m_ManufacOfferBtn)
            {
              state = ChampState.BuyCars;
            }
            else
            {
                rtmCar theCar = rtmChampionships.GetBestCarForChamp(champBtn.m_ChampType, true, true);
							
				if(theCar != null)
				{
					if(rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)champBtn.m_ChampType))
					{
						state = ChampState.BuyMoreCars;
					}
					else
					{
						state = ChampState.Preview;
					}
				}
				else if(ii >= rtmChampionships.NUM_CHAMPIONSHIPS)
				{
					state = ChampState.ComingSoon;
					champBtn.CheckClicks = false;
				}
				else if(rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)champBtn.m_ChampType))
				{
					state = ChampState.BuyCars;
				}
				else
				{
					state = ChampState.Preview;
				}
            }
			setBtnState(state, (ii == FocusItemIndex) , champBtn);
			champBtn.ActivateDisplay(state);
			// LoadStateTextures also runs each setter's Initialise. The state is therefore applied
			// again below, after that pass has rewritten texts and textures.
			champBtn.LoadStateTextures();
			m_champStates[ii] = state;
			setBtnState(state, (ii == FocusItemIndex) , champBtn);
		}

        UpdateItems();
	}

    /// <summary>
    /// Unlisted manufacturers map to MAX_CHAMPIONSHIPS, which the common state names as coming
    /// soon.
    /// </summary>
    rtmChampionships.Championship setManufacOfferChampType(rcManufacBundleDisplay.DisplayInfoManufacturer zManufac)
    {
      switch(zManufac)
      {
        case rcManufacBundleDisplay.DisplayInfoManufacturer.BMW:
          return rtmChampionships.Championship.Champ5_BMW;
        case rcManufacBundleDisplay.DisplayInfoManufacturer.Ford:
          return rtmChampionships.Championship.Champ7_Ford;
        default:
          return rtmChampionships.Championship.MAX_CHAMPIONSHIPS;
      }
    }
    
    
    void setBtnState(ChampState zState, bool zEnabled, rcBuyCars_ChampionshipButton_V2 zBtn)
    {
      zBtn.UpdateStateView(zState, zEnabled);
    }
}
