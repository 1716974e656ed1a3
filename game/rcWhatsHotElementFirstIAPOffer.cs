/*
 * Panel offering two first-time bundles side by side. Init instantiates the IAP element prefab
 * twice under its anchors and binds the copies to the regular soft and premium bundles, with
 * ButtonPressed as the callback. A press opens a confirmation popup titled for cash or gold;
 * confirming starts the store purchase with the element's factor and closes the popup.
 * PurchaseComplete ignores failures. On success it disables both buttons, hides the banner and
 * closes the panel as a success, which skips the analytics log.
 */
using UnityEngine;


public class rcWhatsHotElementFirstIAPOffer : rcWhatsHotElement
{
	public GameObject removeButton;
	
	public GameObject iapElement1Anchor;
	public GameObject iapElement2Anchor;
	
	public GameObject iapElementPrefab;

	private IAPElement iapElement1;
	private IAPElement iapElement2;

	/// <summary>
	/// The title stays a key because the confirmation popup receives it unlocalised; the other
	/// strings are localised up front in Awake.
	/// </summary>
	private string m_originalPopupCashTitle;
	private string m_originalPopupGoldTitle;
	private string m_localisedPopupPurchaseConfirm;
	private string m_localisedButtonYes;
	private string m_localisedButtonNo;
	private string m_localisedTitle;
	
	public UILabel orText;
	
	public UILabel title;
	public GameObject titleBanner;
	
	private void Awake()
	{
		m_originalPopupCashTitle = "TITLE_BUY_CREDITS";
		m_originalPopupGoldTitle = "TITLE_BUY_CREDITS_GOLD";
		m_localisedPopupPurchaseConfirm = Localization.Get("DESCRIPTION_ARE_YOU_SURE_YOU_WANT_TO_BUY");
		m_localisedButtonYes = Localization.Get("BUTTON_YES");
		m_localisedButtonNo = Localization.Get("BUTTON_NO");
		m_localisedTitle = Localization.Get("FIRST_TIME_OFFER");
	}

	private void PurchaseComplete(bool success)
	{
		if(success)
		{
			// uncheck the buttons permanently
			iapElement1.UpdateButton(false);
			iapElement2.UpdateButton(false);
			
			titleBanner.gameObject.SetActive(false);
			
			RemoveButtonPressed(success);
		}
	}
	
	private void ButtonPressed(rcIAPManager.rcIAPProductInfo info, float factor)
	{
		// Gold or Cash
		bool isCash = info.m_CurrencyCashValue > 0;
		
		string originalPopupTitle = isCash ? m_originalPopupCashTitle : m_originalPopupGoldTitle;
		
		rcRTMConfirmIAPPopupData data = new rcRTMConfirmIAPPopupData(
			originalPopupTitle,
			m_localisedPopupPurchaseConfirm,
			info,
			factor,
			m_localisedButtonYes,
			m_localisedButtonNo,
			rcRTMStaffTextureManager.StaffMember.Mechanic,
			0);
		
		data.m_Expression = rcRTMStaffTextureManager.StaffExpression.Happy;
		// info and factor are captured by the delegate, so each popup buys the product it was
		// opened for; the purchase is started before the popup is dismissed.
		data.m_YesButtonPressed = delegate() { rcObjectMgr.iapManager.StartPurchase(info.m_StoreProductName, 1, true, PurchaseComplete, factor);
			                                       rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow(); };
		data.m_NoButtonPressed = rcObjectMgr.gameController.CommonScreenUI.DismissPopupWindow;
		rcObjectMgr.gameController.CommonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.ConfirmIAP, data, 100);
	}

	public override void Init()
	{
		// base call
		base.Init();
		
		iapElement1 = (Instantiate(iapElementPrefab) as GameObject).GetComponent<IAPElement>();
		// Parenting and then zeroing the local position with unit local scale puts each copy on
		// its anchor at the prefab's own size relative to the anchor.
		iapElement1.gameObject.transform.parent = iapElement1Anchor.transform;
		iapElement1.gameObject.transform.localPosition = Vector3.zero;
		iapElement1.gameObject.transform.localScale = Vector3.one;

		iapElement2 = (Instantiate(iapElementPrefab) as GameObject).GetComponent<IAPElement>();
		iapElement2.gameObject.transform.parent = iapElement2Anchor.transform;
		iapElement2.gameObject.transform.localPosition = Vector3.zero;
		iapElement2.gameObject.transform.localScale = Vector3.one;
	
		titleBanner.gameObject.SetActive(true);
		title.text = m_localisedTitle;
		
		rcIAPManager.rcIAPProductInfo info1 = rcObjectMgr.iapManager.GetIAPByName("CURRENCY_SOFT_BUNDLE_REGULAR");
		iapElement1.Init(info1, ButtonPressed);
	
		rcIAPManager.rcIAPProductInfo info2 = rcObjectMgr.iapManager.GetIAPByName("CURRENCY_PREMIUM_BUNDLE_REGULAR");
		iapElement2.Init(info2, ButtonPressed);
		
		orText.text = Localization.Get("OR_OPTIONS");
	}
	
	public override void SetActive(bool active)
	{
		// base call
		base.SetActive(active);

		removeButton.gameObject.SetActive(active);
	}
}
