/*
 * Runs the in-game currency store overlay. ActivateOverlay opens it only when the device has a
 * network connection and the IAP manager has received its product list. It then spawns the
 * top-level cash and gold buttons, an optional free-video button, and one product button per
 * configured store product, and shows the first screen. Update polls for Back or Escape, steps
 * from a product screen back to the first screen or closes the overlay, and refreshes the sale
 * countdown each frame. HideOverlay restores the previous page title and destroys everything that
 * was spawned, so the next activation rebuilds from current data. Product buttons open a confirm
 * popup that starts a purchase, and the video button runs a reward ad that grants random currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMIAP : MonoBehaviour
{
	public bool isActive;
	
	public GameObject container;
	
	public GameObject screen1;
	public GameObject screenCash;
	public GameObject screenGold;
	public GameObject elementsContainer;
	
	public UIPanel		panel;
	public UIWidget		topLevelProxy;
	
	
	
	
	public GameObject cashButtonPrefab;
	public UIScrollView cashScrollView;
	public GameObject cashGrid;
	public UIWidget cashProxy;
	
	public GameObject goldButtonPrefab;
	public UIScrollView goldScrollView;
	public GameObject goldGrid;
	public UIWidget goldProxy;
	
	public UISprite saleBanner;
	public UILabel saleBannerText;
	
	private string oldPageTitle;
	
	private List<GameObject> topLevelButtons = new List<GameObject>();
	private List<IAPElement> buttons = new List<IAPElement>();
	/// <summary>
	/// Holds 1 while the top-level choice screen shows and 2 while either the cash or the gold
	/// product screen shows; Update uses it to decide whether Back returns to the first screen or
	/// closes the overlay.
	/// </summary>
	private int screen = 0;
	
	private string m_localisedWait;
	private string m_localisedWatchVideo;
	private string m_localisedCash;
	private string m_localisedGold;
	private string m_localisedStore;
	private string m_localisedFreeCurrency;
	
	//used to confirm purchases
	private string m_originalPopupCashTitle;
	/// <summary>
	/// These two hold the raw title keys rather than Localization.Get results like the other cached
	/// strings; ButtonPressed hands them to the confirm popup as they are.
	/// </summary>
	private string m_originalPopupGoldTitle;
	private string m_localisedPopupPurchaseConfirm;
	private string m_localisedButtonYes;
	private string m_localisedButtonNo;
	
	private string m_localisedSale;
	
	private bool m_hasCachedStrings = false;

	
	/// <summary>
	/// The overlay starts hidden unless ActivateOverlay has already opened it. Strings are cached
	/// here unless ActivateOverlay has already cached them.
	/// </summary>
	private void Start()
	{
		if (!isActive)
		{
			container.SetActive(false);
		}
		
		if (!m_hasCachedStrings)
		{
			cacheStrings();
		}
	}
	
	private void cacheStrings()
	{
		m_localisedWait = Localization.Get("MESSAGE_WAIT");
		m_localisedCash = Localization.Get("CASH_TITLE");
		m_localisedGold = Localization.Get("GOLD_TITLE");
		m_localisedWatchVideo = Localization.Get("VIDEO_TITLE");
		m_localisedStore = Localization.Get("CURRENCY_STORE_BUTTON");
		m_localisedFreeCurrency = Localization.Get("CURRENCY_FREE_TITLE");
		
		m_originalPopupCashTitle = "TITLE_BUY_CREDITS";
		m_originalPopupGoldTitle = "TITLE_BUY_CREDITS_GOLD";
		m_localisedPopupPurchaseConfirm = Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY");
		m_localisedButtonYes = Localization.Get("BUTTON_YES");
		m_localisedButtonNo = Localization.Get("BUTTON_NO");
		
		m_localisedSale = Localization.Get("IAP_SALE_REMAINING");
		
		m_hasCachedStrings = true;
	}

	/// <summary>
	/// Returns whether the overlay is open after the call. If it is already open, nothing is
	/// rebuilt and true is returned. If the device is offline, or the product list has not arrived,
	/// a system message is shown and false is returned.
	/// </summary>
	public bool ActivateOverlay()
	{
		if (!m_hasCachedStrings)
		{
			cacheStrings();
		}
		
		if (!isActive)
		{
			bool isConnected = (Application.internetReachability != NetworkReachability.NotReachable);
			
			// no internet
			if (!isConnected)
			{
				rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("IAP_NOINTERNET_TITLE"), 
					Localization.Get("IAP_NOINTERNET_MSG"),
					new string[]{Localization.Get("BUTTON_OK")});
			}
			// not done a products request yet, device can't contact the billing system
			else if (!rcObjectMgr.iapManager.ReceivedProductList)
			{
				rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("IAP_NOT_READY_TITLE"), 
					Localization.Get("IAP_NOT_READY_MSG"),
					new string[]{Localization.Get("BUTTON_OK")});
			}
			// ready to show
			else
			{
				isActive = true;
				
				RecacheOffers();
				
				// The current title is saved before it is replaced so HideOverlay can put it back.
				oldPageTitle = rcObjectMgr.gameController.CommonScreenUI.pageTitle.text;
				
				rcObjectMgr.gameController.CommonScreenUI.SetPageTitle(Localization.Get("CURRENCY_TITLE"));
				rcObjectMgr.gameController.CommonScreenUI.HideBuyCurrencyButton();
				rcObjectMgr.gameController.CommonScreenUI.ShowMakeTopDarker(true);
				
				// The buttons are built while the container is still hidden, and the first screen
				// is selected only after the container is shown.
				SetupTopLevelButtons();
				SetupLevel2Buttons();
				
				container.SetActive(true);
				
				SetScreen1();

				// The banner text is set here and again in every Update, but the banner's
				// visibility is decided only here, from isIAPSaleActive at opening time.
				TimeSpan remainingSaleTime = rcObjectMgr.playerSettings.iapSaleEndDateTime - DateTime.Now;
				saleBannerText.text = String.Format(m_localisedSale, rcObjectMgr.playerSettings.GetTimeRemaining(remainingSaleTime, rcObjectMgr.playerSettings.m_lastChanceLocalisation));
				saleBanner.gameObject.SetActive(rcObjectMgr.playerSettings.isIAPSaleActive);
			}
		}
		
		return isActive;
	}
	
	/// <summary>
	/// Calls Recache on every offer the offer manager holds; this runs on opening and again
	/// whenever a product screen is entered.
	/// </summary>
	private void RecacheOffers()
	{
		for (int i = 0; i < rcObjectMgr.IAPOfferManager.Offers.Count; ++i)
		{
			rcIAPOfferManager.WhatsHotOffer whatsHotOffer = rcObjectMgr.IAPOfferManager.Offers[i];
			whatsHotOffer.Recache();
		}
	}
	
	/// <summary>
	/// Does nothing when the overlay is closed. The spawned buttons are destroyed and both lists
	/// are cleared, so a later ActivateOverlay starts from empty lists.
	/// </summary>
	public void HideOverlay()
	{
		if (isActive)
		{
			rcObjectMgr.gameController.CommonScreenUI.SetPageTitle(oldPageTitle);
			
			container.SetActive(false);
			rcObjectMgr.gameController.CommonScreenUI.ShowMakeTopDarker(false);
			rcObjectMgr.gameController.CommonScreenUI.ShowBuyCurrencyButton();
			
			for (int i = 0; i < topLevelButtons.Count; i++)
			{
				DestroyImmediate(topLevelButtons[i].gameObject);
			}
			for (int i = 0; i < buttons.Count; i++)
			{
				DestroyImmediate(buttons[i].gameObject);
			}
			
			topLevelButtons.Clear();
			buttons.Clear();
			isActive = false;
		}
	}
	
	/// <summary>
	/// Centres zNumButtons buttons across the effective screen width, with equal gaps before,
	/// between and after them, and returns each button's centre x measured from the screen middle.
	/// Example: width 1200, button width 294 and three buttons use 882, leaving 318; the gap is
	/// 318/4 truncated to 79. The first centre is -600+79+147 = -374, and the next two are -1 and
	/// 372.
	/// </summary>
	private int[] getTopLayerButtonPositions(int zButtonWidth, int zNumButtons)
	{
		UIRoot uiRoot = rcObjectMgr.gameController.CommonScreenUI.uiRoot.GetComponent<UIRoot>();
		int screenWidth = rtmLeaderboardHelper.GetScreenEffectiveWidth(uiRoot, panel);

		
		int totalButtonWidths = zButtonWidth * zNumButtons;
		float remainingRoom = screenWidth - totalButtonWidths;
		int insertWidths = (int)(remainingRoom / (zNumButtons + 1));
		
		int pos = -(screenWidth / 2) + insertWidths + (zButtonWidth/2);
		int[] resultArray = new int[zNumButtons];
		for (int i = 0; i < resultArray.Length; i++)
		{
			resultArray[i] = pos;
			pos += insertWidths + zButtonWidth;
		}
		
		return resultArray;
	}

	public void SetScreen1()
	{
		screen = 1;
		screen1.SetActive(true);
		screenCash.SetActive(false);
		screenGold.SetActive(false);
	}
	
	public void SetScreenCash()
	{
		// Offers are recached each time a product screen is entered, not only when the overlay
		// opens.
		RecacheOffers();
		
		screen = 2;
		screen1.SetActive(false);
		screenCash.SetActive(true);
		screenGold.SetActive(false);
		
		// The scroll view is reset so the list starts from its first product each time this screen
		// is shown.
		cashScrollView.ResetPosition();
	}
	
	public void SetScreenGold()
	{
		RecacheOffers();
		
		screen = 2;
		screen1.SetActive(false);
		screenCash.SetActive(false);
		screenGold.SetActive(true);
		
		goldScrollView.ResetPosition();
	}

	private void Update()
	{
		if (!isActive)
			return;
		
		// Back or Escape returns to the first screen from a product screen, and closes the overlay
		// from the first screen. The profile is saved in both cases.
		if (rcObjectMgr.gameController.CommonScreenUI.OnClicks.Contains(rcRTMButton.eButton.IAP_Back) || Input.GetKeyDown(KeyCode.Escape))
		{
			if (screen == 2)
			{
				SetScreen1();
			}
			else
			{
				HideOverlay();
			}
			ProfileManager.Instance().Save();
		}
		
		// The countdown is recomputed every frame as the sale end date minus local time, then
		// formatted through the localised sale string.
		TimeSpan remainingSaleTime = rcObjectMgr.playerSettings.iapSaleEndDateTime - DateTime.Now;
		saleBannerText.text = String.Format(m_localisedSale, rcObjectMgr.playerSettings.GetTimeRemaining(remainingSaleTime, rcObjectMgr.playerSettings.m_lastChanceLocalisation));
	}
	
	private void CashButtonPressed()
	{
		SetScreenCash();
	}
	
	private void GoldButtonPressed()
	{
		SetScreenGold();
	}
	
	/// <summary>
	/// The wait indicator stays up until AdReady reports a failure or AdFinished runs.
	/// </summary>
	private void VideoButtonPressed()
	{
		rcObjectMgr.etceteraManager.ShowActivity(m_localisedWait, rcEtceteraManager.ActivityPos.CENTRE);
		rcObjectMgr.fuseManager.ShowRewardAd(AdReady, AdFinished);
	}
	
	/// <summary>
	/// Only a failed ad load is handled here; on success the activity indicator stays up for
	/// AdFinished.
	/// </summary>
	private void AdReady(bool success)
	{
		if (!success)
		{
			rcObjectMgr.etceteraManager.HideActivity();
			rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("ADVERT_FAILED_TITLE"), 
					Localization.Get("ADVERT_FAILED_MESSAGE"),
					new string[]{Localization.Get("BUTTON_OK")});
		}
	}
	
	/// <summary>
	/// Called when the ad ends. If unsuccessful, a failure message is shown. If successful but not
	/// watched to the end, a skipped message is shown and nothing is awarded. If fully watched, a
	/// reward is picked and shown in an OK popup, and the currency is credited only when OK is
	/// pressed. The popup is queued if another popup is already showing.
	/// </summary>
	private void AdFinished(bool success, bool didFinish)
	{
		rcObjectMgr.etceteraManager.HideActivity();
		
		if (success)
		{		
			if (!didFinish)
			{
				rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("VIDEO_SKIPPED_TITLE"), 
					Localization.Get("VIDEO_SKIPPED_DESC"),
					new string[]{Localization.Get("BUTTON_OK")});
			}
			else
			{
				// award them
				bool isGoldAward = UnityEngine.Random.Range(0,2) == 0; // 50% of the time
				
				// If first time users
				if (!rcObjectMgr.playerSettings.hasSeenRandomVideo)
				{
					isGoldAward = true;
				}
				
				// The gold award is 1 to maxRewardVideoGoldValue inclusive, because integer
				// Random.Range excludes its upper bound before the +1; with a max of 5 this gives
				// 1 to 5. The cash award is a random entry of rewardVideoCashValue.
				int award = isGoldAward ? UnityEngine.Random.Range(0, rcObjectMgr.playerSettings.maxRewardVideoGoldValue) + 1 : 
					rcObjectMgr.playerSettings.rewardVideoCashValue[UnityEngine.Random.Range(0, rcObjectMgr.playerSettings.rewardVideoCashValue.Count)];
				
				// A player's first watched video always awards gold at the maximum value,
				// overriding both random picks.
				if (!rcObjectMgr.playerSettings.hasSeenRandomVideo)
				{
					award = rcObjectMgr.playerSettings.maxRewardVideoGoldValue;
				}
				
				rcRTMOKPopupData childData = new rcRTMOKPopupData(isGoldAward ? "GOLD AWARDED" : "CASH AWARDED", 
				                                                  String.Format(isGoldAward ? Localization.Get("REWARD_VIDEO_GOLD") : Localization.Get("REWARD_VIDEO_CASH"), award), 
						Localization.Get("BUTTON_OK"), rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
				childData.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
				// The delegate captures isGoldAward and award, so the amount credited is the same
				// as the amount shown in the popup.
				childData.m_OKButtonPressed = delegate() {
					rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
					
					if (isGoldAward)
					{
						ProfileManager.Instance().purseManager.EarnPremiumCurrency(award, true, false);
					}
					else
					{
						ProfileManager.Instance().purseManager.EarnSoftCurrency(award, true, false);
					}
					return;
				};
				
				if (!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
				{
					rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, childData, 458);
				}
				else
				{
					rcObjectMgr.gameController.CommonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.OK, childData, 458));
				}
				
				FuseSDK.RegisterEvent("game", "PrizeBundle", "Video", "Count", 1);
				rcObjectMgr.googleAnalyticsManager.LogEvent("Advertisement", isGoldAward ? "PrizeBundle_Gold" : "PrizeBundle_Cash", "VideoForRewards", award);
				
				// Marks the first-video bonus as used, counts the ad, and saves so neither change
				// is lost.
				rcObjectMgr.playerSettings.hasSeenRandomVideo = true;
				rcObjectMgr.playerSettings.numRewardAdvertsSeen++;
				ProfileManager.Instance().Save();
			}
		}
		else
		{
			rcObjectMgr.etceteraManager.ShowSystemMessage(Localization.Get("ADVERT_FAILED_TITLE"), 
					Localization.Get("ADVERT_FAILED_MESSAGE"),
					new string[]{Localization.Get("BUTTON_OK")});
		}
	}
	
	/// <summary>
	/// Loads the shared top-level prefab from Resources, wires its size proxy and press delegate,
	/// and places it under elementsContainer at localX. It is then recorded for HideOverlay to
	/// destroy.
	/// </summary>
	private void SetupTopLevelButton(string titleLabel, string buttonLabel, string spriteName, int localX, rcTopLevelIAPElement.TopLevelButtonPressed zButtonPressedDelegate)
	{		
		UnityEngine.Object buttonPrefab = Resources.Load("SystemPrefabs/TopLevelIAPElement");
		GameObject buttonObj = (GameObject)Instantiate(buttonPrefab);
		rcScrollElementWidthHeightSetter scrollElement = buttonObj.GetComponent<rcScrollElementWidthHeightSetter>();
		scrollElement.proxy = topLevelProxy;
		rcTopLevelIAPElement topLevelEle = buttonObj.GetComponent<rcTopLevelIAPElement>();
		topLevelEle.Init(titleLabel, buttonLabel, spriteName, zButtonPressedDelegate);
		
		// Assigning transform.parent keeps the world transform, so the local scale and position
		// are set afterwards.
		buttonObj.transform.parent = elementsContainer.transform;
		buttonObj.transform.localScale = Vector3.one;
		buttonObj.transform.localPosition = new Vector3(localX, 0, 0);
		topLevelButtons.Add(buttonObj);
	}
	
	private void SetupTopLevelButtons()
	{
		topLevelButtons.Clear();
		
		// The free-video button is added only when showTutorialAdvert is set. Positions are
		// computed for that same count so that two or three buttons are spread evenly.
		int numButtons = rcObjectMgr.playerSettings.showTutorialAdvert ? 3 : 2;
		int[] xPositions = getTopLayerButtonPositions(294, numButtons);
		
		SetupTopLevelButton(m_localisedCash, m_localisedStore, "cash1", xPositions[0], CashButtonPressed);
		SetupTopLevelButton(m_localisedGold, m_localisedStore, "gold2", xPositions[1], GoldButtonPressed);
		
		if(rcObjectMgr.playerSettings.showTutorialAdvert)
		{
			SetupTopLevelButton(m_localisedFreeCurrency, m_localisedWatchVideo, "free", xPositions[2], VideoButtonPressed);
		}		
	}
	
	/// <summary>
	/// The success flag is not read; every product button is refreshed after any purchase outcome.
	/// </summary>
	private void PurchaseComplete(bool success)
	{
		for (int i = 0; i < buttons.Count; ++i)
		{
			buttons[i].UpdateButton(false);
		}
	}
	
	/// <summary>
	/// Ignored while any popup is open. A product counts as cash when m_CurrencyCashValue is above
	/// zero, and as gold otherwise. Yes starts a one-unit purchase of the store product with the
	/// button's factor and closes the popup; No only closes it.
	/// </summary>
	private void ButtonPressed(rcIAPManager.rcIAPProductInfo info, float factor)
	{
		if (!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
		{	
			bool isCash = info.m_CurrencyCashValue > 0;
			string title = (isCash) ? m_originalPopupCashTitle : m_originalPopupGoldTitle;
			rcRTMConfirmIAPPopupData childData = new rcRTMConfirmIAPPopupData(title, m_localisedPopupPurchaseConfirm, info, factor, m_localisedButtonYes, m_localisedButtonNo, rcRTMStaffTextureManager.StaffMember.Mechanic, 0);
			childData.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
			childData.m_YesButtonPressed = delegate() {
				//start purchase
				rcObjectMgr.iapManager.StartPurchase(info.m_StoreProductName, 1, true, PurchaseComplete, factor);
				rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
				return;
			};
			childData.m_NoButtonPressed = delegate() {
				rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow();
				return;
			};
			rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.ConfirmIAP, childData, 100);
		}
	}
	
	private void SetupLevel2Button(GameObject prefab, UIWidget proxy, UIScrollView scrollView, GameObject grid, rcIAPManager.rcIAPProductInfo info, string spriteName, int localX, IAPElement.IAPButtonButtonPressed zButtonPressedDelegate)
	{		
		GameObject buttonObj = (GameObject)Instantiate(prefab);
		rcScrollElementWidthHeightSetter scrollElement = buttonObj.GetComponent<rcScrollElementWidthHeightSetter>();
		scrollElement.proxy = proxy;
		IAPElement buttonEle = buttonObj.GetComponent<IAPElement>();
		buttonEle.Init(info, zButtonPressedDelegate);
		
		buttonObj.transform.parent = grid.transform;
		buttonObj.transform.localScale = Vector3.one;
		buttonObj.transform.localPosition = new Vector3(localX, 0, 0);
		
		buttons.Add(buttonEle);
	}
	
	/// <summary>
	/// Products with a positive cash value go to the cash grid and all others to the gold grid;
	/// products whose m_DisplayID is -1 are skipped. Each grid places its buttons 300 units apart
	/// starting from x 0, independently of the other. For products cash, gold, cash, the cash
	/// buttons land at 0 and 300 and the gold one at 0.
	/// </summary>
	private void SetupLevel2Buttons()
	{
		buttons.Clear();
		int gridCashX = 0;
		int gridGoldX = 0;
		
		for (int i = 0; i < rcObjectMgr.iapManager.m_iapProductInfo.Count; i++)
		{
			rcIAPManager.rcIAPProductInfo productInfo = rcObjectMgr.iapManager.m_iapProductInfo[i];
			if (productInfo.m_CurrencyCashValue > 0)
			{
				// If the product has been setup for this device
				if (productInfo.m_DisplayID != -1)
				{
					SetupLevel2Button(cashButtonPrefab, cashProxy, cashScrollView, cashGrid, productInfo, "dollar_large_green", gridCashX, ButtonPressed);
					gridCashX += 300;
				}
			}
			else
			{
				// If the product has been setup for this device
				if (productInfo.m_DisplayID != -1)
				{
					SetupLevel2Button(goldButtonPrefab, goldProxy, goldScrollView, goldGrid, productInfo, "gold_bar_large", gridGoldX, ButtonPressed);
					gridGoldX += 300;
				}
			}
			
		}
		
		// Both scroll views are reset after filling so each starts at its first element.
		cashScrollView.ResetPosition();
		goldScrollView.ResetPosition();
	}
	
	public void SetupCashButton()
	{
		
	}
	
	public void SetupGoldButton()
	{
		
	}

}
