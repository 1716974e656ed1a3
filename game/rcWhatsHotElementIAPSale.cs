/*
 * Panel advertising a timed IAP sale. Init fills the title, message, store label and image. Update
 * recomputes the countdown to the sale end every frame with the shared time formatter, also
 * passing it the last-chance text. The store button closes this panel as a success only when the
 * IAP overlay actually opens.
 */
using System;
using UnityEngine;


public class rcWhatsHotElementIAPSale : rcWhatsHotElement
{
	public GameObject removeButton;
	
	public UILabel title;
	public UILabel message;
	public UILabel expires;
	public UILabel storeLabel;
	
	public TextureResourceLoader texture;
	
	// localisations
	private string m_storeLabelLocalisation;
	
	private void Awake()
	{
		m_storeLabelLocalisation = Localization.Get("GOTO_STORE");
	}
	
	public void StoreButtonPressed()
	{
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");
		
		// fire off the popup
		if (rcObjectMgr.gameController.CommonScreenUI.IAP.ActivateOverlay())
		{
			// when the pop up becomes active remove it
			RemoveButtonPressed(true);
		}
	}
	
	private void Update()
	{
		// The span turns negative once the sale end has passed, and it is handed to
		// GetTimeRemaining as it is.
		System.TimeSpan ts = rcObjectMgr.playerSettings.iapSaleEndDateTime - System.DateTime.Now;
		expires.text = rcObjectMgr.playerSettings.GetTimeRemaining(ts, rcObjectMgr.playerSettings.m_lastChanceLocalisation);
	}
	
	public override void Init()
	{
		// base call
		base.Init();
		
		title.text = Localization.Get("IAP_SALE_TITLE");
		
		message.text = Localization.Get("IAP_SALE_MESSAGE");
		
		storeLabel.text = m_storeLabelLocalisation;
		
		// Also computed in Init so the label is filled before the first Update.
		System.TimeSpan ts = rcObjectMgr.playerSettings.iapSaleEndDateTime - System.DateTime.Now;
		expires.text = rcObjectMgr.playerSettings.GetTimeRemaining(ts, rcObjectMgr.playerSettings.m_lastChanceLocalisation);

		texture.ChangeResource("Shop/" + (rcQualityController.UseHDAssets ? "HD/" : "SD/" ) + "cash-gold");
	}
	
	public override void SetActive(bool active)
	{
		// base call
		base.SetActive(active);

		removeButton.gameObject.SetActive(active);
	}
}
