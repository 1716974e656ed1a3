/*
 * Drives a championship tile that shows the championship's cars in either a two-car or a three-car
 * layout. Each car the player owns gets a tick and full colour, and the others get a dimmed tint.
 * LoadTextures fetches the car textures and the manufacturer logo names once, and ReleaseTextures
 * hands the textures back. initialise runs in two passes: the awake pass finds the child textures
 * and tick boxes for the layout that matches the car count, and the later pass fills them from
 * m_carTextures and the player's garage. The enabled and disabled states switch the ticked sprites
 * on or off, then defer to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rcGoRace_BaseSetter_MEvent_V2 : rcGoRace_BaseSetter_Champs_V2
{
	/// <summary>
	/// Cars whose textures are currently held, kept so ReleaseTextures releases the same car models
	/// that LoadTextures acquired.
	/// </summary>
	private rtmCar[] m_loadedCars;

	/// <summary>
	/// Set in the awake pass from the championship's car count: exactly two cars picks the two-car
	/// layout, and any other count picks the three-car one.
	/// </summary>
	protected bool m_isTwoCarChamp;

	public GameObject m_TwoCarSetup;

	public GameObject m_ThreeCarSetup;

	public UISprite m_ManufacturerLogoSprite;

	private UITexture m_twoCar_LeftTex;

	private UITexture m_twoCar_RightTex;

	private rcGoRace_BaseSetter_MEvent_V2.TickBox m_twoCar_LeftTickBox;

	private rcGoRace_BaseSetter_MEvent_V2.TickBox m_twoCar_RightTickBox;

	private UITexture m_threeCar_LeftTex;

	private UITexture m_threeCar_CentreTex;

	private UITexture m_threeCar_RightTex;

	private rcGoRace_BaseSetter_MEvent_V2.TickBox m_threeCar_LeftTickBox;

	private rcGoRace_BaseSetter_MEvent_V2.TickBox m_threeCar_CentreTickBox;

	private rcGoRace_BaseSetter_MEvent_V2.TickBox m_threeCar_RightTickBox;

	/// <summary>
	/// One three-quarter-view texture per loaded car, in the championship's car order, so index 0
	/// fills the left slot.
	/// </summary>
	protected Texture2D[] m_carTextures
	{
		get;
		private set;
	}

	protected string manufacSprite
	{
		get;
		private set;
	}

	/// <summary>
	/// Logo name of the first car of the following championship, or null when there is no following
	/// one.
	/// </summary>
	protected string nextManufacSprite
	{
		get;
		private set;
	}

	/// <summary>
	/// Guarded by m_textureLoadCount so only a call made at count 0 acquires anything. The count
	/// then becomes 1, and further calls do nothing until ReleaseTextures brings it back to 0.
	/// </summary>
	public override void LoadTextures()
	{
		if (this.m_textureLoadCount == 0)
		{
			this.m_loadedCars = this.getSelectedCars();
			if (this.m_loadedCars != null)
			{
				this.m_carTextures = new Texture2D[this.m_loadedCars.Length];
				for (int i = 0; i < this.m_carTextures.Length; i++)
				{
					this.m_carTextures[i] = rcRTMCarTextureManager.Instance.AcquireTextureForView(rcVehicleFactory.GetCarModel(this.m_loadedCars[i]), rcRTMCarTextureManager.CarView.ThreeQuarters);
				}
			}
			this.manufacSprite = rtmCar.GetManufacturerLogoName(this.m_loadedCars[0].manufacturer);
			// Only looks ahead while the next ID is below MAX_CHAMPIONSHIPS. For example, when the
			// current ID is one below the maximum, the sum equals it and the next logo is null.
			if ((int)this.ChampionshipID + 1 < (int)rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
			{
				rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship((int)this.ChampionshipID + 1, true);
				this.nextManufacSprite = rtmCar.GetManufacturerLogoName(championship.ChampionshipCars[0].manufacturer);
			}
			else
			{
				this.nextManufacSprite = null;
			}
			this.m_textureLoadCount++;
		}
	}

	public override void ReleaseTextures()
	{
		// Releases only when one load is outstanding, so a call made at count 0 leaves the counter
		// unchanged instead of letting it go negative.
		if (this.m_textureLoadCount == 1)
		{
			if (this.m_loadedCars != null)
			{
				for (int i = 0; i < this.m_loadedCars.Length; i++)
				{
					rcRTMCarTextureManager.Instance.ReleaseTextures(rcVehicleFactory.GetCarModel(this.m_loadedCars[i]));
					this.m_loadedCars[i] = null;
					// Entries are cleared as each model is released, so nothing here keeps
					// referring to textures the manager has taken back.
					this.m_carTextures[i] = null;
				}
				this.m_loadedCars = null;
				this.m_carTextures = null;
			}
			this.m_textureLoadCount--;
		}
	}

	/// <summary>
	/// Called with zDoAwake true to cache the layout's children, and with false to refresh the
	/// textures, ticks and tints. The refresh pass relies on the awake pass having chosen a layout
	/// and built its tick boxes.
	/// </summary>
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		// Same hue as the primary colour at 0.1 alpha, used to dim the cars the player does not
		// own.
		this.m_secondaryColour = new Color(this.m_primaryColour.r, this.m_primaryColour.g, this.m_primaryColour.b, 0.1f);
		if (zDoAwake)
		{
			rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship(this.ChampionshipID);
			// Without a championship for this ID, no layout is prepared.
			if (championship == null)
			{
				return;
			}
			this.m_isTwoCarChamp = (championship.ChampionshipCars.Count == 2);
			if (this.m_isTwoCarChamp)
			{
				if (this.m_TwoCarSetup != null)
				{
					// Children are found by name, so the setup object must contain tex_CarLeft and
					// tex_CarRight, each holding its own tick box sprites.
					this.m_twoCar_LeftTex = this.m_TwoCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
					this.m_twoCar_LeftTex.color = this.m_primaryColour;
					this.m_twoCar_RightTex = this.m_TwoCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
					this.m_twoCar_RightTex.color = this.m_primaryColour;
					this.m_twoCar_LeftTickBox = new rcGoRace_BaseSetter_MEvent_V2.TickBox(this.m_twoCar_LeftTex.transform, false, this.m_primaryColour);
					this.m_twoCar_RightTickBox = new rcGoRace_BaseSetter_MEvent_V2.TickBox(this.m_twoCar_RightTex.transform, false, this.m_primaryColour);
					// Only one layout stays visible; the three-car setup is hidden for a two-car
					// championship.
					this.m_ThreeCarSetup.SetActive(false);
				}
			}
			else if (this.m_ThreeCarSetup != null)
			{
				this.m_threeCar_LeftTex = this.m_ThreeCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
				this.m_threeCar_LeftTex.color = this.m_primaryColour;
				this.m_threeCar_CentreTex = this.m_ThreeCarSetup.transform.Find("tex_CarCentre").GetComponent<UITexture>();
				this.m_threeCar_CentreTex.color = this.m_primaryColour;
				this.m_threeCar_RightTex = this.m_ThreeCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
				this.m_threeCar_RightTex.color = this.m_primaryColour;
				this.m_threeCar_LeftTickBox = new rcGoRace_BaseSetter_MEvent_V2.TickBox(this.m_threeCar_LeftTex.transform, false, this.m_primaryColour);
				this.m_threeCar_CentreTickBox = new rcGoRace_BaseSetter_MEvent_V2.TickBox(this.m_threeCar_CentreTex.transform, false, this.m_primaryColour);
				this.m_threeCar_RightTickBox = new rcGoRace_BaseSetter_MEvent_V2.TickBox(this.m_threeCar_RightTex.transform, false, this.m_primaryColour);
				this.m_TwoCarSetup.SetActive(false);
			}
		}
		else
		{
			// Skipped until LoadTextures has filled the textures. Without them, only the logo
			// sprite is updated.
			if (this.m_carTextures != null)
			{
				// Ownership is tested by looking up each championship car's carID in the player's
				// garage list.
				List<int> userGarage = rcObjectMgr.playerSettings.userGarage;
				if (this.m_isTwoCarChamp)
				{
					if (this.m_TwoCarSetup != null)
					{
						this.m_twoCar_LeftTex.mainTexture = this.m_carTextures[0];
						this.m_twoCar_RightTex.mainTexture = this.m_carTextures[1];
						bool[] ownsCar = new bool[2];
						ownsCar[0] = userGarage.Contains(this.Championship.ChampionshipCars[0].carID);
						ownsCar[1] = userGarage.Contains(this.Championship.ChampionshipCars[1].carID);
						this.m_twoCar_LeftTickBox.SetTick(ownsCar[0]);
						this.m_twoCar_RightTickBox.SetTick(ownsCar[1]);
						// Owned cars keep the full primary colour, and the others get the faint
						// secondary tint.
						if (ownsCar[0])
						{
							this.m_twoCar_LeftTex.color = this.m_primaryColour;
						}
						else
						{
							this.m_twoCar_LeftTex.color = this.m_secondaryColour;
						}
						if (ownsCar[1])
						{
							this.m_twoCar_RightTex.color = this.m_primaryColour;
						}
						else
						{
							this.m_twoCar_RightTex.color = this.m_secondaryColour;
						}
					}
				}
				else if (this.m_ThreeCarSetup != null)
				{
					this.m_threeCar_LeftTex.mainTexture = this.m_carTextures[0];
					this.m_threeCar_CentreTex.mainTexture = this.m_carTextures[1];
					this.m_threeCar_RightTex.mainTexture = this.m_carTextures[2];
					bool[] ownsCar = new bool[3];
					// Slots 0 to 2 are left, centre and right, in the championship's car order.
					for (int i = 0; i < 3; i++)
					{
						ownsCar[i] = userGarage.Contains(this.Championship.ChampionshipCars[i].carID);
					}
					this.m_threeCar_LeftTickBox.SetTick(ownsCar[0]);
					this.m_threeCar_CentreTickBox.SetTick(ownsCar[1]);
					this.m_threeCar_RightTickBox.SetTick(ownsCar[2]);
					if (ownsCar[0])
					{
						this.m_threeCar_LeftTex.color = this.m_primaryColour;
					}
					else
					{
						this.m_threeCar_LeftTex.color = this.m_secondaryColour;
					}
					if (ownsCar[1])
					{
						this.m_threeCar_CentreTex.color = this.m_primaryColour;
					}
					else
					{
						this.m_threeCar_CentreTex.color = this.m_secondaryColour;
					}
					if (ownsCar[2])
					{
						this.m_threeCar_RightTex.color = this.m_primaryColour;
					}
					else
					{
						this.m_threeCar_RightTex.color = this.m_secondaryColour;
					}
				}
			}
			// Applies the logo name that LoadTextures chose.
			this.m_ManufacturerLogoSprite.spriteName = this.manufacSprite;
		}
	}

	/// <summary>
	/// Sets the left title to the championship name and turns the ticked sprites' rendering back on
	/// before the base class applies its own enabled state.
	/// </summary>
	protected override void setEnabledState()
	{
		this.m_Common.m_TitleLeftLabel.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		// The centre tick box exists only after a three-car awake pass, so it stands for all
		// three. Likewise, the left two-car tick box stands for the pair.
		if (this.m_threeCar_CentreTickBox != null)
		{
			this.m_threeCar_CentreTickBox.m_TickBoxOn.enabled = true;
			this.m_threeCar_LeftTickBox.m_TickBoxOn.enabled = true;
			this.m_threeCar_RightTickBox.m_TickBoxOn.enabled = true;
		}
		if (this.m_twoCar_LeftTickBox != null)
		{
			this.m_twoCar_LeftTickBox.m_TickBoxOn.enabled = true;
			this.m_twoCar_RightTickBox.m_TickBoxOn.enabled = true;
		}
		base.setEnabledState();
	}

	/// <summary>
	/// Mirrors setEnabledState, but fills both title labels and stops the ticked sprites from
	/// rendering.
	/// </summary>
	protected override void setDisabledState()
	{
		this.m_Common.m_TitleLeftLabel.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		this.m_Common.m_TitleRightLabel.text = this.m_Common.GetChampName(this.ChampionshipID, false);
		if (this.m_threeCar_CentreTickBox != null)
		{
			this.m_threeCar_CentreTickBox.m_TickBoxOn.enabled = false;
			this.m_threeCar_LeftTickBox.m_TickBoxOn.enabled = false;
			this.m_threeCar_RightTickBox.m_TickBoxOn.enabled = false;
		}
		if (this.m_twoCar_LeftTickBox != null)
		{
			this.m_twoCar_LeftTickBox.m_TickBoxOn.enabled = false;
			this.m_twoCar_RightTickBox.m_TickBoxOn.enabled = false;
		}
		base.setDisabledState();
	}

	/// <summary>
	/// Copies the championship's car list into a new array, so clearing m_loadedCars later leaves
	/// the championship's list untouched.
	/// </summary>
	public rtmCar[] getSelectedCars()
	{
		List<rtmCar> championshipCars = this.Championship.ChampionshipCars;
		return championshipCars.ToArray();
	}

	/// <summary>
	/// Pairs the ticked and unticked sprites found under a car texture, tinting both with the given
	/// colour.
	/// </summary>
	private class TickBox
	{
		public UISprite m_TickBoxOn;

		public UISprite m_TickBoxOff;

		public TickBox(Transform zParentTransform, bool zTicked, Color zColour)
		{
			this.m_TickBoxOn = zParentTransform.Find("spr_tickBoxOn").GetComponent<UISprite>();
			this.m_TickBoxOn.color = zColour;
			this.m_TickBoxOff = zParentTransform.Find("spr_tickBoxOff").GetComponent<UISprite>();
			this.m_TickBoxOff.color = zColour;
			this.SetTick(zTicked);
		}

		/// <summary>
		/// The ticked sprite's GameObject is active exactly when the flag is set.
		/// </summary>
		public void SetTick(bool zTicked)
		{
			this.m_TickBoxOn.gameObject.SetActive(zTicked);
			this.m_TickBoxOff.gameObject.SetActive(false);
		}
	}
}
