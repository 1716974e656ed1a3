/*
 * Runs the buy-currency screen, a scrolling list of purchase buttons: one per store product that
 * has a display ID, led by a button that rewards watching a video advert. Start builds the list
 * once while it is hidden off screen. DisplayBuyCurrency checks connectivity and the store product
 * list, then wipes the current screen away and slides the list on. Update polls the buttons each
 * frame: a selected product asks for confirmation in a Yes/No popup before the store purchase
 * starts, and the video button shows a reward advert whose callbacks grant a random cash or gold
 * prize. m_pendingPurchaseButton carries the chosen button between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMBuyCurrency : MonoBehaviour
{	
	public GameObject							m_BuyCurrencyScrollViewContainer;
	public GameObject							m_SpecialOfferContainer;
	public Camera								popupsCamera;
	public rcScreenWiper						m_ScreenWiper;	     
	public rcFadePanel							m_FadePanel;
	public Transform							m_ScrollViewGrid;
	public rcRTMButton							iapBackButton;
	public UILabel								SpecialOfferTitle;
	public UILabel								SpecialOfferText;
	private rcGameController					m_gameController;
	
	private float m_wipeDuration = 0.3f;
	/// <summary>
	/// The pause times are never assigned in this class, so they stay 0 when they are passed to the
	/// wipes.
	/// </summary>
	private float m_timeToPauseBeforeWipeOn;
	private float m_timeToPauseBeforeWipeOff;
	private float m_timeToPauseAfterWipeOn;
	private float m_timeToPauseAfterWipeOff;
	
	/// <summary>
	/// World x position the container was authored at, recorded before it is moved off screen so
	/// that the wipe on returns it there.
	/// </summary>
	private float m_positionToWipeOnScreen;
	
	private rcRTMCurrencyButton[] m_currencyButtons;
	
	/// <summary>
	/// Button whose action is waiting on a popup answer or an advert callback. It is cleared when a
	/// purchase starts or an advert finishes or fails.
	/// </summary>
	private rcRTMCurrencyButton m_pendingPurchaseButton;
	private string m_originalPopupCashTitle;
	private string m_originalPopupGoldTitle;
	
	private string m_messageKeyPopupPurchaseConfirm;
	private string m_localisedButtonYes;
	private string m_localisedButtonNo;
	private string m_localisedWait;
	
	/// <summary>
	/// Store products that have a display ID, sorted by that ID. Entry i here backs button i+1.
	/// </summary>
	private List<rcIAPManager.rcIAPProductInfo> productInfo = new List<rcIAPManager.rcIAPProductInfo>();
			
	public bool IsBuyCurrencyOnScreen
	{
		private set;
		get;
	}

	void Start()
	{
		m_gameController = FindObjectOfType<rcGameController>();
		
		UIRoot uiRoot = m_gameController.CommonScreenUI.uiRoot.GetComponent<UIRoot>();
		if( uiRoot )
		{
		    m_ScreenWiper.Initialise( popupsCamera, uiRoot );		
		}
		else
		{
		}
		m_positionToWipeOnScreen = m_BuyCurrencyScrollViewContainer.transform.position.x;

		// Parked off screen, so the list stays hidden until a wipe brings it to
		// m_positionToWipeOnScreen.
		m_ScreenWiper.MoveOffScreenImmediateH( m_BuyCurrencyScrollViewContainer, rcScreenWiper.AnchorType.Centre, rcScreenWiper.ScreenSide.Left );
		
		// The container is active only while setupButtons instantiates the buttons under it, and
		// is then hidden until it is displayed.
		m_BuyCurrencyScrollViewContainer.SetActive( true );
		
		setupButtons();
		
		m_BuyCurrencyScrollViewContainer.SetActive( false );
		
		// These stay localisation keys, unlike the strings below, which are localised here.
		m_originalPopupCashTitle = "TITLE_BUY_CREDITS";
		m_originalPopupGoldTitle = "TITLE_BUY_CREDITS_GOLD";
		
		m_messageKeyPopupPurchaseConfirm = Localization.Get( "UPGRADE_POPUP_PURCHASE_CONFIRM" );
		
		m_localisedButtonYes = Localization.Get( "BUTTON_YES" );
		m_localisedButtonNo = Localization.Get( "BUTTON_NO" );
		m_localisedWait = Localization.Get( "MESSAGE_WAIT" );
		
		iapBackButton.gameObject.SetActive( false );

		m_SpecialOfferContainer.SetActive( false );
	}
	
	void SetButtonCosts()
	{
		for( int i=0; i<m_currencyButtons.Length; ++i )
		{
			m_currencyButtons[i].SetButtonCost();	
		}
	}
	
	void setupButtons()
	{
		if( !rcObjectMgr.iapManager.Initialised )
		{
			rcObjectMgr.iapManager.ReInitialiseIfNecessary();
		}
		
		productInfo = new List<rcIAPManager.rcIAPProductInfo>();
		for( int i=0; i<rcObjectMgr.iapManager.m_iapProductInfo.Count; ++i )
		{
			rcIAPManager.rcIAPProductInfo info = rcObjectMgr.iapManager.m_iapProductInfo[i];
			// A display ID of -1 keeps a product out of the list.
			if( info.m_DisplayID != -1 )
			{
				productInfo.Add( info );
			}
		}
		
		productInfo.Sort( (rcIAPManager.rcIAPProductInfo info1, rcIAPManager.rcIAPProductInfo info2) =>
		{
			return info1.m_DisplayID.CompareTo( info2.m_DisplayID );
		});
		
		// One extra slot, because index 0 is the video prize button. Three listed products give
		// four buttons, at y 0, -100, -200 and -300.
		m_currencyButtons = new rcRTMCurrencyButton[1 + productInfo.Count];
		
		Object asset = Resources.Load( "SystemPrefabs/PurchaseButton");
		
		float y = 0.0f;             
		for( int i=0; i<m_currencyButtons.Length; ++i )
		{
			GameObject buttonGO = (GameObject)Instantiate( asset );
			buttonGO.transform.parent = m_ScrollViewGrid;
			buttonGO.transform.localPosition = new Vector3( 0, y, 0 );
			buttonGO.transform.localScale = Vector3.one;

			if( i==0 )
			{
				m_currencyButtons[i] = buttonGO.GetComponent<rcRTMCurrencyButton>();
				m_currencyButtons[i].SetupVideoForPrizeButton(i);
			}
			else
			{
				m_currencyButtons[i] = buttonGO.GetComponent<rcRTMCurrencyButton>();
				m_currencyButtons[i].SetupButton( productInfo[i-1], i );
			}

			y -= 100.0f;
		}
	}
	
	void Update()
	{
		checkButtonsSelected();	
	}

	/// <summary>
	/// On failure, hides the activity spinner, reports the failure and forgets the pending button.
	/// On success it does nothing and leaves the rest to AdFinished.
	/// </summary>
	void AdReady( bool success )
	{
		if( !success )
		{
			rcObjectMgr.etceteraManager.HideActivity();
			rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get( "ADVERT_FAILED_TITLE" ), Localization.Get( "ADVERT_FAILED_MESSAGE" ), new string[]{ Localization.Get( "BUTTON_OK" ) } );	
			m_pendingPurchaseButton = null;
		}
	}

	/// <summary>
	/// A prize comes only when the advert succeeded, was watched to the end, and the pending button
	/// is the video prize button. A skipped video earns nothing, but any successful advert, skipped
	/// or not, still counts toward numRewardAdvertsSeen and saves the profile.
	/// </summary>
	void AdFinished( bool success, bool didFinish )
	{
		rcObjectMgr.etceteraManager.HideActivity();
		if( success )
		{
			if( !didFinish )
			{
				rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get( "VIDEO_SKIPPED_TITLE" ), Localization.Get( "VIDEO_SKIPPED_DESC" ), new string[]{ Localization.Get( "BUTTON_OK" ) } );	
			}
			else if( m_pendingPurchaseButton!=null && m_pendingPurchaseButton.m_IsPrizeForVideo )
			{
				// Gold or cash with even odds, since integer Random.Range excludes its upper
				// bound. Gold is 1 to m_MaxGoldValue (a maximum of 5 gives 1 to 5); cash is a
				// random entry of m_CashValues.
				bool isGoldAward = Random.Range(0,2) == 0;
				int award = isGoldAward ? 
					Random.Range(0,m_pendingPurchaseButton.m_MaxGoldValue)+1 : 
					m_pendingPurchaseButton.m_CashValues[ Random.Range(0,m_pendingPurchaseButton.m_CashValues.Count) ];

				rcRTMOKPopupData popupData = new rcRTMOKPopupData(
					isGoldAward ? "GOLD AWARDED" : "CASH AWARDED",
					string.Format( isGoldAward ? Localization.Get( "You have been awarded [FEDD5B]{0} Gold.[-]" ) : Localization.Get( "You have been awarded [97FE00][$]{0}.[-]" ), award ),
					Localization.Get( "BUTTON_OK" ),
					rcRTMStaffTextureManager.StaffMember.Mechanic,
					0
				);
				// The currency is granted only when the player presses OK, not when the popup
				// appears.
				popupData.m_OKButtonPressed = () =>
				{
					m_gameController.CommonScreenUI.DismissPopupWindow();
					if( isGoldAward )
					{
						ProfileManager.Instance().purseManager.EarnPremiumCurrency( award, true, false );
					} else {
						ProfileManager.Instance().purseManager.EarnSoftCurrency( award, true, false );
					}
				};

				// If another popup is open, this one is queued instead of shown.
				if( !m_gameController.CommonScreenUI.PopupWindowActive )
				{
					m_gameController.CommonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.OK, popupData, 458 );
				}
				else
				{
					m_gameController.CommonScreenUI.AddPopupToQueue( new BaseUI.QueuedPopup( BaseUI.ePopupWindowType.OK, popupData, 458 ) );
				}

				FuseSDK.RegisterEvent( "game", "PrizeBundle", "Video", "Count", 1 );
				rcObjectMgr.googleAnalyticsManager.LogEvent( "Advertisement", isGoldAward ? "PrizeBundle_Gold" : "PrizeBundle_Cash", "Video", award );
			}

			rcObjectMgr.playerSettings.numRewardAdvertsSeen++;			
			ProfileManager.Instance().Save(false);
		}
		else
		{
			rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get( "ADVERT_FAILED_TITLE" ), Localization.Get( "ADVERT_FAILED_MESSAGE" ), new string[]{ Localization.Get( "BUTTON_OK" ) } );	
		}
		m_pendingPurchaseButton = null;
	}

	/// <summary>
	/// Each selected button hides this screen, starts its action, and has its flag cleared so that
	/// it acts only once. The pending button is recorded after the action starts; spendMoney and
	/// the advert callbacks read it.
	/// </summary>
	void checkButtonsSelected()
	{
		foreach( rcRTMCurrencyButton button in m_currencyButtons )
		{
			if( button.m_Selected )
			{
				RemoveBuyCurrency();
				if( button.m_IAPProductInfo != null )
				{
					// A product with a cash value above 0 is a cash pack and any other is a gold
					// pack; this only picks the popup title.
					bool isCash = button.m_IAPProductInfo.m_CurrencyCashValue > 0;
					
					string messageTitleKey = isCash ? m_originalPopupCashTitle : m_originalPopupGoldTitle;
					rcRTMYesNoPopupData popupData = new rcRTMYesNoPopupData( 
						true, 
						messageTitleKey,
						m_messageKeyPopupPurchaseConfirm,
						m_localisedButtonYes,
						m_localisedButtonNo, 
						rcRTMStaffTextureManager.StaffMember.Mechanic,
						0 );
					popupData.m_YesButtonPressed = new rcRTMPopupBase.PopupButtonPressed( spendMoney );
					popupData.m_NoButtonPressed = new rcRTMPopupBase.PopupButtonPressed( dismissPopup );	
					
					m_gameController.CommonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.YesNo, popupData, 100 );
				} 
				else if( button.m_IsPrizeForVideo )
				{
					rcObjectMgr.etceteraManager.ShowActivity( m_localisedWait, rcEtceteraManager.ActivityPos.CENTRE );
					rcObjectMgr.fuseManager.ShowRewardAd( AdReady, AdFinished );
				}

				m_pendingPurchaseButton = button;
				button.m_Selected = false;
			}
		}
	}
	
	/// <summary>
	/// A No answer closes the popup and brings the currency list back on screen.
	/// </summary>
	void dismissPopup()
	{
		m_gameController.CommonScreenUI.DismissPopupWindow();	
		DisplayBuyCurrency();	
	}
	
	/// <summary>
	/// A Yes answer starts a store purchase of one unit of the pending product, clears the pending
	/// button and closes the popup. With no pending button, it only closes the popup.
	/// </summary>
	void spendMoney()
	{
		if( m_pendingPurchaseButton!=null )
		{
			rcObjectMgr.iapManager.StartPurchase( m_pendingPurchaseButton.m_IAPProductInfo.m_StoreProductName, 1, true, PurchaseComplete );
			m_pendingPurchaseButton = null;
		}

		m_gameController.CommonScreenUI.DismissPopupWindow();	
	}

	private void PurchaseComplete( bool success )
	{
	}

	/// <summary>
	/// Closes any popup, then does one of three things: reports no internet, reports that the store
	/// product list hasn't arrived, or starts the slide-on sequence. Either message popup is queued
	/// if a popup is still reported active.
	/// </summary>
	public void DisplayBuyCurrency()
	{
		int popupId = 964;	

		m_gameController.CommonScreenUI.DismissPopupWindow();

		bool hasInternetAccess = Application.internetReachability != NetworkReachability.NotReachable;
		
		if( !hasInternetAccess )
		{
			rcRTMOKPopupData popupData = new rcRTMOKPopupData( "IAP_NOINTERNET_TITLE", Localization.Get( "IAP_NOINTERNET_MSG" ), Localization.Get( "BUTTON_OK" ), rcRTMStaffTextureManager.StaffMember.Mechanic, 0 );
			popupData.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed( m_gameController.CommonScreenUI.DismissPopupWindow );	
			
			if (!m_gameController.CommonScreenUI.PopupWindowActive)
			{
				m_gameController.CommonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.OK, popupData, popupId );
			}
			else
			{
				//Add to the queue
				m_gameController.CommonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.OK, popupData, popupId));
			}

		}
		else if( !rcObjectMgr.iapManager.ReceivedProductList )
		{
			rcRTMOKPopupData popupData = new rcRTMOKPopupData( "IAP_NOT_READY_TITLE", Localization.Get( "IAP_NOT_READY_MSG" ), Localization.Get( "BUTTON_OK" ), rcRTMStaffTextureManager.StaffMember.Mechanic, 0 );
			popupData.m_OKButtonPressed = new rcRTMPopupBase.PopupButtonPressed( m_gameController.CommonScreenUI.DismissPopupWindow );	
			
			if (!m_gameController.CommonScreenUI.PopupWindowActive)
			{
				m_gameController.CommonScreenUI.ActivatePopupWindow( BaseUI.ePopupWindowType.OK, popupData, popupId );
			}
			else
			{
				//Add to the queue
				m_gameController.CommonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.OK, popupData, popupId));
			}
		}
		else
		{		
			StartCoroutine( DisplayBuyCurrency_Coroutine() );
		}
	}
	
	/// <summary>
	/// Prices are refreshed on every display. The first wait lasts only while a wipe is running and
	/// a popup is open at the same time. Then the current screen's items are wiped off, and the
	/// list is wiped on together with the fade panel and the back button.
	/// </summary>
	public IEnumerator DisplayBuyCurrency_Coroutine()
	{
		SetButtonCosts();
		
		IsBuyCurrencyOnScreen = true;
		
		while( m_ScreenWiper.AnimsInProgress && m_gameController.CommonScreenUI.PopupWindowActive )
		{
			yield return null;	
		}
		
		yield return StartCoroutine( m_gameController.WipeItemsOffCurrentScreen() );
		
		m_BuyCurrencyScrollViewContainer.SetActive( true );
		
		
		UIScrollView scrollview = m_ScrollViewGrid.transform.parent.GetComponent<UIScrollView>();
		scrollview.UpdatePosition();
		
		m_ScreenWiper.WipeOnScreenHorizontal( m_BuyCurrencyScrollViewContainer, m_positionToWipeOnScreen, m_wipeDuration, m_timeToPauseBeforeWipeOn, m_timeToPauseAfterWipeOn ); 
		m_FadePanel.Activate();
		iapBackButton.gameObject.SetActive( true );     
		
		while( m_ScreenWiper.AnimsInProgress )
		{
			yield return null;	
		}
		
		m_BuyCurrencyScrollViewContainer.transform.localPosition = Vector3.zero;
	}
	
	public void RemoveBuyCurrency()
	{
		StartCoroutine( RemoveBuyCurrency_Coroutine() );	
	}
	
	/// <summary>
	/// Waits for any running wipe before starting its own. It then hides the container and wipes
	/// the current screen's items back on. IsBuyCurrencyOnScreen turns false only at the very end,
	/// so it stays true during the whole removal.
	/// </summary>
	public IEnumerator RemoveBuyCurrency_Coroutine()
	{
		while( m_ScreenWiper.AnimsInProgress )
		{
			yield return null;	
		}

		m_SpecialOfferContainer.SetActive( false );
		m_ScreenWiper.WipeOffScreenHorizontal( m_BuyCurrencyScrollViewContainer, m_wipeDuration, m_timeToPauseBeforeWipeOff, m_timeToPauseAfterWipeOff );
		m_FadePanel.Deactivate();        
		iapBackButton.gameObject.SetActive( false ); 
			
		while( m_ScreenWiper.AnimsInProgress )
		{
			yield return null;	
		}
		
		m_BuyCurrencyScrollViewContainer.SetActive( false );
		
		yield return StartCoroutine( m_gameController.WipeItemsOnCurrentScreen() );
		
		IsBuyCurrencyOnScreen = false;
	}
}
