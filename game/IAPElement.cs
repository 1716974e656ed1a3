/*
 * Drives one shop entry for an in-app purchase product. Init stores the product info and the press
 * callback, fills the name and cost labels, looks up the product's special offer and loads its
 * image. It then calls UpdateButton, which Update repeats every frame. UpdateButton recomputes the
 * offer factor, the shown values, the currency colours, which value panels are visible and the
 * info banner text. OnButtonPressed either shows a "not ready" system message or passes the
 * product and current factor to the callback. Init must run before the first Update, because
 * UpdateButton reads productInfo without a null check.
 */
using System;
using UnityEngine;

public class IAPElement : MonoBehaviour
{
    /// <summary>
    /// Callback signature: receives the product and the price factor in force when the button was
    /// pressed.
    /// </summary>
    public delegate void IAPButtonButtonPressed(rcIAPManager.rcIAPProductInfo info, float factor);

    #region Variables
    #region Public
    [Header("Text Fields")]
    public UILabel nameLabel;

    [Header("Offer Fields")]
    public GameObject normalValueRoot;
    public UILabel valueLabel;

    public GameObject offerValueRoot;
    public UILabel oldValueLabel;
    public UILabel newValueLabel;
    public UISprite offerCurrencySprite;

    public GameObject multiValueRoot;
    public UILabel multiValueCashLabel;
    public UILabel multiValueGoldLabel;

    public UILabel costLabel;

    [Header("Image Sprites")]
    public UISprite imageSprite;
    public TextureResourceLoader texture;
    public UISprite currencySprite;
    
    [Header("Information Overlay")]
    public UISprite infoSprite;
    public UILabel infoLabel;
    public UISprite saleSprite;
    public UILabel saleLabel;

    #endregion
    #region Protected
    /// <summary>
    /// Assigned only by Init; UpdateButton dereferences it every frame.
    /// </summary>
    private rcIAPManager.rcIAPProductInfo productInfo;
    /// <summary>
    /// Can be null when no offer matches the product's special offer name; every use checks for
    /// null first.
    /// </summary>
    private rcIAPOfferManager.WhatsHotOffer offer;

    /// <summary>
    /// A value of 1 means no offer multiplier is active; this value is also what the button
    /// callback receives.
    /// </summary>
    private float factor = 1f;
    /// <summary>
    /// Cached localized text, used both as the label text and as the marker for the not-ready
    /// state, which is detected by comparing it against costLabel.text.
    /// </summary>
    private string m_shopNotReadyLocalisation;

    private IAPButtonButtonPressed buttonPressedDelegate = null;

    #endregion
    #endregion // Variables

    #region Methods
    #region Public
    public virtual void Init( rcIAPManager.rcIAPProductInfo info, IAPButtonButtonPressed zButtonPressedDelegate )
    {
        productInfo = info;
        buttonPressedDelegate = zButtonPressedDelegate;

        nameLabel.text = Localization.Get(productInfo.m_Name).ToUpper();

        offer = rcObjectMgr.IAPOfferManager.GetOffer( productInfo.m_SpecialOfferName );

        m_shopNotReadyLocalisation = Localization.Get("IAP_NOT_READY_TITLE");

        // The real price is shown only when m_RealCost is non-empty and differs from the fixed
        // "£££" string; otherwise the label shows the not-ready title.
        if(productInfo.m_RealCost != "£££" && !string.IsNullOrEmpty(productInfo.m_RealCost))
        {
            costLabel.text = productInfo.m_RealCost;
        }
        else
        {
            costLabel.text = m_shopNotReadyLocalisation;
        }

        
        imageSprite.spriteName = productInfo.m_iapSprite;
        if( texture != null ) {
            // The folder is chosen by quality setting, e.g. sprite "pack1" with HD assets loads
            // "Shop/HD/pack1", otherwise "Shop/SD/pack1".
            texture.ChangeResource("Shop/"+(rcQualityController.UseHDAssets ? "HD/" : "SD/")+productInfo.m_iapSprite);
        }
        // The initial flag is true here, so GetOfferBannerText receives false on this first pass
        // and true on every per-frame call.
        UpdateButton(true);
    }

    /// <summary>
    /// Runs every frame, so offer expiry and a price that arrives late both show up without calling
    /// Init again.
    /// </summary>
    void Update()
    {
        UpdateButton(false);
    }

    public void UpdateButton(bool initial)
    {
        // setup buy button
        if (offer != null && offer.IsOfferValid())
        {
            // The offer's factor applies only while the offer reports itself valid; an expired
            // offer falls back to 1.
            factor = offer.factor;
        }
        else
        {
            factor = 1f;
        }

        // check to see if this is a cash or gold item!
        bool isCash = productInfo.m_CurrencyCashValue > 0 ? true : false;
        // get values
        int oldValue = isCash ? productInfo.m_CurrencyCashValue : productInfo.m_CurrencyGoldValue;
        // A product with any cash value is treated as cash, even if it also has gold; otherwise
        // the gold values are used.
        int newValue = isCash ? productInfo.m_CurrencyCashSaleValue : productInfo.m_CurrencyGoldSaleValue;

        if (factor != 1f) {
            // An active factor overrides the configured sale value and truncates toward zero, e.g.
            // oldValue 100 with factor 1.5 gives newValue 150.
            newValue = (int)(oldValue * factor);
        }

        // get the sale percent
        int salePercent = (int)(((float)(newValue - oldValue) / (float)oldValue) * 100.0f);
        // The percent is the change relative to oldValue, e.g. 100 to 150 gives 50; flooring an
        // integer divided by 1 leaves it unchanged.
        salePercent = (int)Mathf.Floor( salePercent / 1f ) * 1;

        // update the sale label
        string saleString = string.Format( Localization.Get("SALE_EXTRA"), salePercent );
        // The localized SALE_EXTRA format string receives salePercent as its {0} argument.
        this.saleLabel.text = saleString;

        // update offer values!
        oldValueLabel.text = oldValue.ToString();
        // The offer panel shows both the old and new values, coloured green for cash and yellow
        // for gold.
        newValueLabel.text = newValue.ToString();
        Color currencyColour = isCash ? rcObjectMgr.colourPicker.m_SoftCurrencyGreen : rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
        oldValueLabel.color = currencyColour;
        newValueLabel.color = currencyColour;
        offerCurrencySprite.spriteName = isCash ? "dollar_Vsmall_green" : "gold_bar_Vsmall";

        // The multi-value panel is optional; when it is present, it always shows both the cash and
        // gold amounts, whatever isCash says.
        if (multiValueRoot != null) {
            multiValueCashLabel.text = productInfo.m_CurrencyCashValue.ToString();
            multiValueCashLabel.color = rcObjectMgr.colourPicker.m_SoftCurrencyGreen;

            multiValueGoldLabel.text = productInfo.m_CurrencyGoldValue.ToString();
            multiValueGoldLabel.color = rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
        }


        // update normal values
        valueLabel.text = oldValue.ToString();
        // The normal panel shows the undiscounted value in the colour of the chosen currency.
        valueLabel.color = isCash ? rcObjectMgr.colourPicker.m_SoftCurrencyGreen : rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;
        currencySprite.spriteName = isCash ? "dollar_Vsmall_green" : "gold_bar_Vsmall";

        // hasOffer reflects only the configured sale values and ignores the offer factor.
        bool hasOffer =  (productInfo.m_CurrencyCashSaleValue > 0) || (productInfo.m_CurrencyGoldSaleValue > 0);
        bool showSaleSprite = false;

        // Plain state: no active factor and no sale values configured.
        if (factor == 1 && !hasOffer)
        {
            // A product with both cash and gold uses the multi-value panel instead of the
            // single-value one.
            bool showMultiValueRoot = (productInfo.m_CurrencyCashValue > 0 && productInfo.m_CurrencyGoldValue > 0);

            // Normal Currency Value
            normalValueRoot.SetActive(!showMultiValueRoot);

            if (multiValueRoot != null) {
                multiValueRoot.SetActive(showMultiValueRoot);
            }

            // Hide Offer Values
            offerValueRoot.SetActive(false);

            // Hide Sale Sprite
            saleSprite.gameObject.SetActive(false);
        }

        else
        {

            // Normal Currency Value
            normalValueRoot.SetActive(false);

            if (multiValueRoot != null) {
                multiValueRoot.SetActive(false);
            }

            // Show Offer Values
            offerValueRoot.SetActive(true);

            // Sale text is flagged for the banner only when the discount comes from configured
            // sale values rather than from an offer factor.
            if (factor == 1)
            {
                showSaleSprite = true;
            }
            saleSprite.gameObject.SetActive( factor == 1 );
        }
        saleSprite.gameObject.SetActive(false);

        // update item info sprite
        if( showSaleSprite ) {
            // The banner follows a fixed priority: sale text first, then a valid offer's banner,
            // then most popular, then best value, and is hidden when none apply.
            infoSprite.gameObject.SetActive(true);
            infoLabel.text = saleString;
        }
        // update item info sprite
        else if (offer != null && offer.IsOfferValid()) {
            infoSprite.gameObject.SetActive(true);
            infoLabel.text = offer.GetOfferBannerText(!initial);
        } else if (productInfo.m_mostPopular) {
            infoSprite.gameObject.SetActive(true);
            infoLabel.text = Localization.Get("MOST_POPULAR");
        } else if (productInfo.m_bestValue) {
            infoSprite.gameObject.SetActive(true);
            infoLabel.text = Localization.Get("BEST_VALUE");
        } else {
            infoSprite.gameObject.SetActive(false);
        }
        // Swaps the not-ready text for the real price once the product's cost becomes valid, so a
        // shop that finishes loading after Init still shows prices.
        if (costLabel.text == m_shopNotReadyLocalisation && productInfo.m_RealCost != "£££" && !string.IsNullOrEmpty(productInfo.m_RealCost))
        {
            costLabel.text = productInfo.m_RealCost;
        }

    }

    public void OnButtonPressed()
    {
        // Presses are ignored while a popup window is active.
        if (!rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
        {
            // The not-ready state is detected by the label text, so the message appears until
            // UpdateButton has replaced that text.
            if( costLabel.text == m_shopNotReadyLocalisation )
            {
                rcObjectMgr.etceteraManager.ShowSystemMessage( Localization.Get ("IAP_NOT_READY_TITLE"),
                                                                Localization.Get ("IAP_NOT_READY_MSG"),
                                                                new string[]{ Localization.Get ("BUTTON_OK")} );
            }
            else if(buttonPressedDelegate != null)
            {
                // Passes the factor from the most recent UpdateButton, so an offer that expired
                // since the last frame may still apply here.
                buttonPressedDelegate(productInfo, factor);

            }    
            
            
        }
    }
    #endregion
    #region Protected
    #endregion
    #endregion // Methods

    #region Functions
    #endregion // Functions
}
