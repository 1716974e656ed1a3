/*
 * Drives the buy-cars carousel of championship buttons, giving each button one display state based
 * on what the player owns and has unlocked. Initialise briefly turns on the 3D root so every
 * button can gather its widgets and wake its state setters. Activate with reset may append the
 * classic button, then works out each button's state and loads its textures. UpdateManual pushes
 * the stored states and the focus highlight every frame, and Deactivate releases the textures.
 * m_champStates lines up with the carousel items by index, so it must be rebuilt whenever the item
 * list changes.
 */
using System;

using UnityEngine;

public class rcBuyCars_ChampionshipBtnManager : rcRTMCarouselManager
{
	public enum ChampState
	{
		Preview = 0,
		BuyCars,
		BuyMoreCars,
		ComingSoon,
		MAX
	};

	public rcBuyCars_ChampionshipButton m_ClassicChampBtn;

	private ChampState[] m_champStates;
	private rcGameController m_gameController;
	private Camera m_modeGameCamera;

	public rtmChampionships.Championship GetSelectedItemChamp { get { return ((rcBuyCars_ChampionshipButton)SelectedButton).m_ChampType; } }

	public override void Initialise( rcGameController zController, Camera zModeGameCamera )
	{
		m_gameController = zController;
		m_modeGameCamera = zModeGameCamera;

		base.Initialise( zController, zModeGameCamera );
		// Button Initialise needs its objects active to find their child widgets, so the root is
		// shown only for this loop.
		m_3DRoot.SetActive( true );

		for( int ii = 0; ii < m_Carousel.m_CarouselItems.Length; ++ii )
		{
			rcBuyCars_ChampionshipButton currButton = (rcBuyCars_ChampionshipButton)m_Carousel.m_CarouselItems[ii];
			currButton.Initialise();
		}

		m_3DRoot.SetActive( false );
	}

	public override void Activate( bool zReset, int startIndex = 0 )
	{
		// The caller's start index is ignored. The carousel opens on the highest championship the
		// current car can race in, minus one to make it an index, so 3 gives index 2.
		startIndex = rtmGameData.Instance.user.currentCar.GetHighestChampCanRaceIn() - 1;

		if( zReset )
		{
			if( rcObjectMgr.playerSettings.IsChampionshipUnlocked( rtmChampionships.NUM_CHAMPIONSHIPS ) )
			{
				// The length check stops the classic button from being appended again on later
				// activations. After the swap, Initialise runs again so the new button is set up
				// too.
				if( m_Carousel.m_CarouselItems.Length == rtmChampionships.NUM_CHAMPIONSHIPS )
				{
					rcRTMCarouselItem2[] tempNewList = new rcRTMCarouselItem2[rtmChampionships.NUM_CHAMPIONSHIPS + 1];

					for( int ii = 0; ii < rtmChampionships.NUM_CHAMPIONSHIPS; ++ii )
					{
						tempNewList[ii] = m_Carousel.m_CarouselItems[ii];
					}

					// enable the classic championship button
					m_ClassicChampBtn.gameObject.SetActive( true );

					tempNewList[rtmChampionships.NUM_CHAMPIONSHIPS] = m_ClassicChampBtn;

					m_Carousel.m_CarouselItems = tempNewList;

					Initialise( m_gameController, m_modeGameCamera );
				}
			}

			setupChampionshipBtns();
		}

		base.Activate( zReset, startIndex );
	}

	public override void Deactivate( bool zOnAwake )
	{
		if(!zOnAwake)
		{
			// On awake no state textures have been loaded yet, so releasing them is skipped.
			for( int ii = 0; ii < m_Carousel.m_CarouselItems.Length; ++ii )
			{
				rcBuyCars_ChampionshipButton currButton = (rcBuyCars_ChampionshipButton)m_Carousel.m_CarouselItems[ii];
				currButton.ReleaseStateTextures();
				currButton.SetHighlightActive(false);
			}
		}

		base.Deactivate( zOnAwake );
	}


	public override void UpdateManual( float zRealDT, float zDT )
	{
		base.UpdateManual( zRealDT, zDT );

		for( int ii = 0; ii < m_Carousel.m_CarouselItems.Length; ++ii )
		{
			setBtnState( m_champStates[ii], ii == FocusItemIndex, (rcBuyCars_ChampionshipButton)m_Carousel.m_CarouselItems[ii] );
			((rcBuyCars_ChampionshipButton)m_Carousel.m_CarouselItems[ii]).SetHighlightActive( ii == FocusItemIndex );
		}
	}

	private void setupChampionshipBtns()
	{
		m_champStates = new ChampState[m_Carousel.m_CarouselItems.Length];

		for( int ii = 0; ii < m_Carousel.m_CarouselItems.Length; ++ii )
		{
			rcBuyCars_ChampionshipButton currButton = (rcBuyCars_ChampionshipButton)m_Carousel.m_CarouselItems[ii];

			ChampState btnState = ChampState.Preview;

			// Owning a car from this button's block of four car IDs decides the state before any
			// unlock check is made.
			rtmCar carOwned = getSelectedCar( ii );

			if( carOwned != null )
			{
				// if you own a car in that championship, display the buy more cars view.
				btnState = ChampState.BuyMoreCars;
			}
			else
			{
				// if it is a "classic" championship, display "COMING SOON"
				if( ii >= rtmChampionships.NUM_CHAMPIONSHIPS )
				{
					// not in a championship, classic button
					btnState = ChampState.ComingSoon;

					// Clicks are turned off so the coming-soon classic button cannot be selected.
					currButton.CheckClicks = false;
				}
				else
				{
					if( rcObjectMgr.playerSettings.IsChampionshipUnlocked( (int)currButton.m_ChampType ) )
					{
						btnState = ChampState.BuyCars;
					}
					else
					{
						btnState = ChampState.Preview;
					}
				}
			}

			setBtnState( btnState, ii == FocusItemIndex, currButton );
			currButton.ActivateDisplay( btnState );
			currButton.LoadStateTextures();

			m_champStates[ii] = btnState;

			setBtnState( btnState, ii == FocusItemIndex, currButton );
		}

		// ensure items are initialised (i.e. not off at either side due to high forward velocity)
		UpdateItems();
	}

	private void setBtnState( ChampState zState, bool zEnabled, rcBuyCars_ChampionshipButton zBtn )
	{
		zBtn.UpdateStateView( zState, zEnabled );
	}

	private rtmCar getSelectedCar()
	{
		return getSelectedCar( FocusItemIndex );
	}

	private rtmCar getSelectedCar( int zButtonID )
	{
		// Each button covers four consecutive car IDs. For button 2 the loop checks IDs 9 to 12
		// and returns the first one in the garage, or null if none are there.
		int firstCarID = (zButtonID * 4) + 1; // 1 or 5 or 9 or 13 or 17

		for( int ii = firstCarID; ii < firstCarID + 4; ++ii )
		{
			if( rcObjectMgr.playerSettings.userGarage.Contains( ii ) )
			{
				return rtmGameData.Instance.cars.GetCarWithID( ii );
			}
		}

		return null;
	}
}
