/*
 * Fills one selectable button for a team member or sponsor. Awake looks up the labels, sprites,
 * avatar texture and progress bar by fixed child names and caches the upper background's width.
 * SetButton then sets text, colours and icons for one rtmTeamMember, and switches between the
 * sponsor and team-member backgrounds and avatar framing. Select and Unselect toggle IsSelected
 * unless the buy-currency screen is showing. SetButton must run after Awake, since every field it
 * touches is assigned there.
 */
using UnityEngine;

public class rcStaffSelectButton : MonoBehaviour {

	public UILabel NameLabel { get; private set; }
	public UILabel PriceLabel { get; private set; }
	public UISprite HighlightBackground { get; private set; }
	public UISprite SponsorBackground { get; private set; }
	public UISprite TeamMemberBackgroundU { get; private set; }
	public UISprite TeamMemberBackgroundL { get; private set; }
	public UITexture Avatar { get; private set; }
	public rcRTMProgressBar ProgressBar { get; private set; }
	public UILabel ProgressLabel { get; private set; }

	public UISprite SpriteSoft { get; private set; }
	public UISprite SpritePremium { get; private set; }

    public UISprite SpriteGrey {get; private set;}
    public UISprite SpriteLocked {get; private set;}

	public int Width { get; private set; }

	public bool IsSelected { get; private set; }

	/// <summary>
	/// Passed as the inner offset for every member; sponsors also derive their outer offset from
	/// it.
	/// </summary>
	private float m_imageBorder = 0.265f;

	public void Awake() 
	{
		// Each lookup needs a child with exactly this name carrying the right component; a missing
		// child makes FindChild return null, and the GetComponent call then throws.
		NameLabel = transform.FindChild("LabelName").GetComponent<UILabel>();
		PriceLabel = transform.FindChild("LabelPrice").GetComponent<UILabel>();
		Avatar = transform.FindChild("Button_Texture").GetComponent<UITexture>();
		ProgressBar = transform.FindChild("RTMProgressBar").GetComponent<rcRTMProgressBar>();
		ProgressLabel = transform.FindChild("LvlLbl").GetComponent<UILabel>();
		
		SpriteSoft = transform.FindChild("SpriteSoft").GetComponent<UISprite>();
		SpritePremium = transform.FindChild("SpritePremium").GetComponent<UISprite>();
		
		// Width is read only once here, so later resizes of Background_u are not reflected.
		Width = transform.FindChild("Background_u").GetComponent<UIWidget>().width;
		TeamMemberBackgroundU = transform.FindChild("Background_u").GetComponent<UISprite>();
		TeamMemberBackgroundL = transform.FindChild("Background_l").GetComponent<UISprite>();
		SponsorBackground = transform.FindChild("Background_s").GetComponent<UISprite>();
        SpriteGrey  = transform.FindChild("Sprite_grey").GetComponent<UISprite>();
        SpriteLocked= transform.FindChild("Sprite_locked").GetComponent<UISprite>();
	}

	public void SetButton(string zNameText, string zPriceText, bool zIsSoftCurrency, string zProgressText, float zProgressVal, Texture zTexture, rtmTeamMember zStaffMember)
	{
		// The type branch below sets the bar and level label again: sponsors always hide them and
		// others always show them, so in the end only the price follows ShowPrice.
		PriceLabel.gameObject.SetActive(zStaffMember.ShowPrice());
		ProgressLabel.gameObject.SetActive(zStaffMember.ShowXP());
		ProgressBar.gameObject.SetActive(zStaffMember.ShowXP());

		// text
		NameLabel.text = zNameText;
		PriceLabel.text = zPriceText;
		ProgressLabel.text = zProgressText;
		ProgressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, zProgressVal, 0.0f);

		// colour
		PriceLabel.color = zIsSoftCurrency ? rcObjectMgr.colourPicker.m_SoftCurrencyGreen : rcObjectMgr.colourPicker.m_PremiumCurrencyYellow;

		// currency icon
		SpriteSoft.gameObject.SetActive(zStaffMember.ShowPrice() && zIsSoftCurrency);
		SpritePremium.gameObject.SetActive(zStaffMember.ShowPrice() && !zIsSoftCurrency);

		// texture
		Avatar.mainTexture = zTexture;

		// background
		float zXTrimFactor;
		float zYScaleFactor;
		float zYShiftFactor;
		float zImageBorder;
		float zImageBorderScaleFactor;

		if (zStaffMember.TeamMember == rtmTeamMember.TeamMemberType.Sponsor)
		{
			// Sponsor outer offset is 0.265 times 0.68, giving 0.1802; team members use 0.
			zImageBorder = m_imageBorder * 0.68f;
			zImageBorderScaleFactor = 0.2655f;

			zXTrimFactor = -0.5f;
			zYShiftFactor = -0.37f;
			zYScaleFactor = 1.75f;

			SponsorBackground.gameObject.SetActive(true);
			TeamMemberBackgroundU.gameObject.SetActive(false);
			TeamMemberBackgroundL.gameObject.SetActive(false);

            ProgressBar.gameObject.SetActive(false);
            ProgressLabel.gameObject.SetActive(false);

            // A Sponsor-type member must be an rtmSponsor, or this cast throws
            // InvalidCastException; a locked sponsor shows both the grey and the lock sprites.
            rtmSponsor sponsor = (rtmSponsor)zStaffMember;
            bool locked = !sponsor.IsUnlocked();
            SpriteGrey.gameObject.SetActive(locked);
            SpriteLocked.gameObject.SetActive(locked);
		}
		else
		{
			zImageBorder = 0.0f;
			zImageBorderScaleFactor = 0.265f;

			zXTrimFactor = 0.15f;
			zYShiftFactor = 0.1f;
			zYScaleFactor = 0.85f;

			SponsorBackground.gameObject.SetActive(false);
			TeamMemberBackgroundU.gameObject.SetActive(true);
			TeamMemberBackgroundL.gameObject.SetActive(true);
            SpriteGrey.gameObject.SetActive(false);
            SpriteLocked.gameObject.SetActive(false);
            ProgressBar.gameObject.SetActive(true);
            ProgressLabel.gameObject.SetActive(true);
		}
		
		// Sponsors pass a negative x trim and y shift with a 1.75 y length, while other members
		// pass 0.15, 0.1 and 0.85.
		rcRTMStaffTexture_Utility.Instance.SetTextureRoundedBottomMaterial(Avatar, 0.06f, // avatar border
		                                                                   m_imageBorder, // inner offset
		                                                                   zImageBorder,  // outer offset
		                                                                   zYShiftFactor, // y dist from avatar/sponsor
		                                                                   zXTrimFactor, // x dist from avatar/sponsor
		                                                                   zYScaleFactor, // y length
		                                                                   zImageBorderScaleFactor); // inner border scale factor
		
		// Flags the widget as changed after its texture and material inputs were replaced.
		Avatar.MarkAsChanged();
	}

	public void DestroyAvatarTex()
	{
		// Only drops the reference; nothing here destroys the texture.
		Avatar.mainTexture = null;
	}
	
	public void Select()
	{
		// While the buy-currency screen is showing, the call is ignored and IsSelected keeps its
		// previous value; Unselect follows the same rule.
		if ( rcObjectMgr.gameController.CommonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen == false )
		{
			IsSelected = true;
		}
	}
	
	public void Unselect()
	{
		if ( rcObjectMgr.gameController.CommonScreenUI.BuyCurrency.IsBuyCurrencyOnScreen == false )
		{
			IsSelected = false;
		}
	}
	
}
