/*
 * Fills a championship carousel entry with a preview image of the best car for that championship,
 * or of its first-time loan car, and sets a laurel wreath and the title colours. Texture loading
 * is reference counted: LoadTextures and ReleaseTextures are expected in matching pairs, and only
 * the first load and the last release touch the texture manager. Title colours and the tab sprite
 * follow the parent button's previewed state. Titles turn black while a started championship is
 * shown, or while the information pane is open over one.
 */
using UnityEngine;

public class rcGoRace_BaseSetter_Champs_V2 : rcGoRace_BaseCarouselUISetter
{
	protected Texture2D m_carTexture { get; private set; }

	public void CheckLoadedCar()
	{
	}

	public override void LoadTextures()
	{
		// Example: two loads then two releases move the count 0→1→2→1→0; the car texture is
		// acquired on the first load and released on the last release.
		if (this.m_textureLoadCount == 0)
		{
			this.m_loadedCar = rtmChampionships.GetBestCarForChamp(this.Championship, true, false);
			if (this.m_loadedCar == null)
			{
				// With no owned car suited to the championship, the loan car is shown instead, if
				// one is still on offer.
				this.m_loadedCar = this.getToBeLoanedCar();
			}
			if (this.m_loadedCar != null)
			{
				this.m_carTexture = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(this.m_loadedCar), rcRTMCarTextureManager.CarView.ThreeQuarters);
			}
			else
			{
				this.m_carTexture = null;
			}
			if (this.m_usesWreath)
			{
				this.m_wreathTexture.ChangeResource("LaurelTextures/" + this.getLaurelSpriteName());
			}
			this.m_textureLoadCount++;
		}
		else
		{
			this.m_textureLoadCount++;
		}
	}

	public override void ReleaseTextures()
	{
		if (this.m_textureLoadCount == 1)
		{
			if (this.m_loadedCar != null)
			{
				rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(this.m_loadedCar));
				this.m_loadedCar = null;
			}
			this.m_textureLoadCount--;
		}
		else
		{
			this.m_textureLoadCount--;
		}
	}

	/// <summary>
	/// On awake both tabs are hidden and tinted with the primary colour; setCommonColours turns the
	/// left tab back on when needed.
	/// </summary>
	protected override void initialise(bool zDoAwake)
	{
		if (zDoAwake)
		{
			this.m_Common.m_TabSprite.gameObject.SetActive(false);
			this.m_Common.m_TabSprite.color = this.m_primaryColour;
			if (((rcGoRace_CommonState_V2)this.m_Common).m_tabRight != null)
			{
				((rcGoRace_CommonState_V2)this.m_Common).m_tabRight.gameObject.SetActive(false);
				((rcGoRace_CommonState_V2)this.m_Common).m_tabRight.color = this.m_primaryColour;
			}
		}
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();
		this.m_Common.m_leftTitleNew.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		this.m_Common.m_TitleLeftLabel.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		this.setAdditionalCommonColours();
		// The info button sprite is reset to its default unless the information pane is the state
		// being previewed.
		if (base.transform.parent.GetComponent<rcGoRace_ChampionshipButton_V2>().m_CurrentPreviewedState != rcGoRace_CarouselManager.ChampState.Infomation)
		{
			((rcGoRace_CommonState_V2)this.m_Common).m_infoButton.spriteName = "info";
			((rcGoRace_CommonState_V2)this.m_Common).m_infoButton.GetComponent<UIButton>().normalSprite = "info";
		}
	}

	protected override void setDisabledState()
	{
		this.m_Common.m_leftTitleNew.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		this.m_Common.m_rightTitleNew.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		this.setAdditionalCommonColours();
		this.m_Common.m_TitleLeftLabel.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		this.m_Common.m_TitleRightLabel.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		base.setDisabledState();
	}

	/// <summary>
	/// Started championships get black titles; other states use the primary colour and keep the
	/// right tab hidden.
	/// </summary>
	private void setAdditionalCommonColours()
	{
		if (base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted)
		{
			this.m_Common.m_leftTitleNew.color = Color.black;
			this.m_Common.m_rightTitleNew.color = Color.black;
		}
		else
		{
			this.m_Common.m_leftTitleNew.color = this.m_primaryColour;
			this.m_Common.m_rightTitleNew.color = this.m_primaryColour;
			if (((rcGoRace_CommonState_V2)this.m_Common).m_tabRight != null)
			{
				((rcGoRace_CommonState_V2)this.m_Common).m_tabRight.gameObject.SetActive(false);
			}
		}
	}

	public void TurnOffAllTitles()
	{
		this.m_Common.m_leftNewSprite.gameObject.SetActive(false);
		this.m_Common.m_rightNewSprite.gameObject.SetActive(false);
		this.m_Common.m_leftTitleNew.gameObject.SetActive(false);
		this.m_Common.m_rightTitleNew.gameObject.SetActive(false);
		this.m_Common.m_TitleLeftLabel.gameObject.SetActive(false);
		this.m_Common.m_TitleRightLabel.gameObject.SetActive(false);
	}

	private rtmCar getToBeLoanedCar()
	{
		if (this.Championship == null)
		{
			return null;
		}
		rtmCar result = null;
		// An OfferLoanCarFirstTime of -1 means no loan car; otherwise the car is returned only
		// while the player has not yet been offered a loan for this championship.
		if (this.Championship.OfferLoanCarFirstTime != -1 && !rcObjectMgr.playerSettings.ActiveChampionshipOfferedLoan[this.Championship.ChampionshipID])
		{
			result = rtmGameData.Instance.cars.GetCarWithID(this.Championship.OfferLoanCarFirstTime);
		}
		return result;
	}

	private string getLaurelSpriteName()
	{
		// Pads the ID to two digits, so championship 3 gives laurels_03 and 12 gives laurels_12.
		return string.Format("laurels_{0}", ((int)this.ChampionshipID).ToString("D2"));
	}

	protected override void setCommonColours()
	{
		if (base.transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_CurrentPreviewedState == rcGoRace_CarouselManager.ChampState.UnlockedStarted || base.transform.parent.GetComponent<rcGoRace_ChampionshipButton_V2>().ShouldShowSidebarInInfoPane())
		{
			this.m_Common.m_TitleLeftLabel.color = Color.black;
			this.m_Common.m_TitleRightLabel.color = Color.black;
			this.m_Common.m_TabSprite.gameObject.SetActive(true);
		}
		else
		{
			this.m_Common.m_TitleLeftLabel.color = this.m_primaryColour;
			this.m_Common.m_TitleRightLabel.color = this.m_primaryColour;
			this.m_Common.m_TabSprite.gameObject.SetActive(false);
		}
	}

	public TextureResourceLoader m_wreathTexture;

	public bool m_usesWreath = true;

	private rtmCar m_loadedCar;

	/// <summary>
	/// Number of LoadTextures calls not yet matched by ReleaseTextures.
	/// </summary>
	protected int m_textureLoadCount;
}
