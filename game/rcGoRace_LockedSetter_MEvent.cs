/*
 * Drives a locked championship tile that shows the two or three championship cars with a tick on
 * each one the player owns, a manufacturer logo, a padlock and a flare. The awake pass of
 * initialise finds the layout's children, hides the unused layout, prepares the preview and unlock
 * texts, and records the padlock and flare scales. The later pass fills the car textures, ticks
 * and label using the base-class textures and the player's garage. DoPadlockUnlock_Coroutine then
 * animates the padlock and flare away, using the scales recorded in the awake pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcGoRace_LockedSetter_MEvent : rcGoRace_BaseSetter_MEvent
{
	public GameObject m_TwoCarSetup;

	public GameObject m_ThreeCarSetup;

	public UISprite m_ManufacturerLogoSprite;

	public UILabel m_PreviewCarsLabel;

	public UISprite m_LockedSprite;

	public UISprite m_FlareSprite;

	private UITexture m_twoCar_LeftTex;

	private UITexture m_twoCar_RightTex;

	private rcGoRace_LockedSetter_MEvent.TickBox m_twoCar_LeftTickBox;

	private rcGoRace_LockedSetter_MEvent.TickBox m_twoCar_RightTickBox;

	private UITexture m_threeCar_LeftTex;

	private UITexture m_threeCar_CentreTex;

	private UITexture m_threeCar_RightTex;

	private rcGoRace_LockedSetter_MEvent.TickBox m_threeCar_LeftTickBox;

	private rcGoRace_LockedSetter_MEvent.TickBox m_threeCar_CentreTickBox;

	private rcGoRace_LockedSetter_MEvent.TickBox m_threeCar_RightTickBox;

	private Vector3 m_padlockInitialScale;

	private Vector3 m_padlockMaxScale;

	private Vector3 m_flareInitialScale;

	private Vector3 m_flareMaxScale;

	/// <summary>
	/// The padlock and flare both shrink to these zero scales in the second animation phase.
	/// </summary>
	private Vector3 m_padlockMinScale = Vector3.zero;

	/// <summary>
	/// Durations, in seconds, of the grow phase and the shrink phase.
	/// </summary>
	private float m_padlockScaleUpAnimTime = 0.2f;

	private float m_padlockScaleDownAnimTime = 0.3f;

	private Vector3 m_flareMinScale = Vector3.zero;

	/// <summary>
	/// White with zero alpha, so lerping towards white fades the flare in without shifting its
	/// colour.
	/// </summary>
	private Color m_whiteNoAlpha = new Color(1f, 1f, 1f, 0f);

	private bool m_isTwoCarChamp;

	private string m_localisedPreviewCars;

	private string m_localisedUnlockMessage;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			rtmChampionship championship = rtmGameData.Instance.championships.GetChampionship(this.ChampionshipID);
			if (championship == null)
			{
				return;
			}
			this.m_isTwoCarChamp = (championship.ChampionshipCars.Count == 2);
			if (this.m_isTwoCarChamp)
			{
				// Layout children are found by name, and each layout hides the other so that only
				// one stays visible.
				this.m_twoCar_LeftTex = this.m_TwoCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
				this.m_twoCar_LeftTex.color = this.m_primaryColour;
				this.m_twoCar_RightTex = this.m_TwoCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
				this.m_twoCar_RightTex.color = this.m_primaryColour;
				this.m_twoCar_LeftTickBox = new rcGoRace_LockedSetter_MEvent.TickBox(this.m_twoCar_LeftTex.transform, false, this.m_primaryColour);
				this.m_twoCar_RightTickBox = new rcGoRace_LockedSetter_MEvent.TickBox(this.m_twoCar_RightTex.transform, false, this.m_primaryColour);
				this.m_ThreeCarSetup.SetActive(false);
			}
			else
			{
				this.m_threeCar_LeftTex = this.m_ThreeCarSetup.transform.Find("tex_CarLeft").GetComponent<UITexture>();
				this.m_threeCar_LeftTex.color = this.m_primaryColour;
				this.m_threeCar_CentreTex = this.m_ThreeCarSetup.transform.Find("tex_CarCentre").GetComponent<UITexture>();
				this.m_threeCar_CentreTex.color = this.m_primaryColour;
				this.m_threeCar_RightTex = this.m_ThreeCarSetup.transform.Find("tex_CarRight").GetComponent<UITexture>();
				this.m_threeCar_RightTex.color = this.m_primaryColour;
				this.m_threeCar_LeftTickBox = new rcGoRace_LockedSetter_MEvent.TickBox(this.m_threeCar_LeftTex.transform, false, this.m_primaryColour);
				this.m_threeCar_CentreTickBox = new rcGoRace_LockedSetter_MEvent.TickBox(this.m_threeCar_CentreTex.transform, false, this.m_primaryColour);
				this.m_threeCar_RightTickBox = new rcGoRace_LockedSetter_MEvent.TickBox(this.m_threeCar_RightTex.transform, false, this.m_primaryColour);
				this.m_TwoCarSetup.SetActive(false);
			}
			this.m_localisedPreviewCars = Localization.Get("LABEL_PREVIEW");
			// The unlock message names the championship whose ID is one below this one, inserted
			// through the localised INVITATION_UNLOCK format string.
			rtmChampionship previousChampionship = rtmGameData.Instance.championships.GetChampionship(championship.ChampionshipID - 1, true);
			this.m_localisedUnlockMessage = string.Format(Localization.Get("INVITATION_UNLOCK"), previousChampionship.LocalisedName);
			this.m_padlockInitialScale = this.m_LockedSprite.transform.localScale;
			// Grow targets: the padlock peaks at 1.2 times and the flare at 1.8 times their scene
			// scales, so a padlock at scale 1 peaks at 1.2.
			this.m_padlockMaxScale = this.m_padlockInitialScale * 1.2f;
			// The flare starts invisible and inactive until the unlock coroutine turns it on.
			this.m_FlareSprite.color = this.m_whiteNoAlpha;
			this.m_FlareSprite.gameObject.SetActive(false);
			this.m_flareInitialScale = this.m_FlareSprite.transform.localScale;
			this.m_flareMaxScale = this.m_flareInitialScale * 1.8f;
		}
		else
		{
			// Textures come from the base class. When they are absent, the ticks and label stay as
			// they are and only the logo is refreshed.
			if (this.m_carTextures != null)
			{
				List<int> userGarage = rcObjectMgr.playerSettings.userGarage;
				if (this.m_isTwoCarChamp)
				{
					this.m_twoCar_LeftTex.mainTexture = this.m_carTextures[0];
					this.m_twoCar_RightTex.mainTexture = this.m_carTextures[1];
					bool[] ownsCar = new bool[2];
					ownsCar[0] = userGarage.Contains(this.Championship.ChampionshipCars[0].carID);
					ownsCar[1] = userGarage.Contains(this.Championship.ChampionshipCars[1].carID);
					this.m_twoCar_LeftTickBox.SetTick(ownsCar[0]);
					this.m_twoCar_RightTickBox.SetTick(ownsCar[1]);
					// Owning every car switches the label to the unlock message; missing any car
					// keeps the preview text.
					if (ownsCar[0] && ownsCar[1])
					{
						this.m_PreviewCarsLabel.text = this.m_localisedUnlockMessage;
					}
					else
					{
						this.m_PreviewCarsLabel.text = this.m_localisedPreviewCars;
					}
				}
				else
				{
					this.m_threeCar_LeftTex.mainTexture = this.m_carTextures[0];
					this.m_threeCar_CentreTex.mainTexture = this.m_carTextures[1];
					this.m_threeCar_RightTex.mainTexture = this.m_carTextures[2];
					bool[] ownsCar = new bool[3];
					for (int i = 0; i < 3; i++)
					{
						ownsCar[i] = userGarage.Contains(this.Championship.ChampionshipCars[i].carID);
					}
					this.m_threeCar_LeftTickBox.SetTick(ownsCar[0]);
					this.m_threeCar_CentreTickBox.SetTick(ownsCar[1]);
					this.m_threeCar_RightTickBox.SetTick(ownsCar[2]);
					if (ownsCar[0] && ownsCar[1] && ownsCar[2])
					{
						this.m_PreviewCarsLabel.text = this.m_localisedUnlockMessage;
					}
					else
					{
						this.m_PreviewCarsLabel.text = this.m_localisedPreviewCars;
					}
				}
			}
			// The sprite size is taken from its atlas entry and halved when HD assets are used. A
			// 200×100 entry is drawn at 100×50 with HD assets, and at 200×100 otherwise.
			UISpriteData sprite = this.m_ManufacturerLogoSprite.atlas.GetSprite(this.manufacSprite);
			this.m_ManufacturerLogoSprite.spriteName = this.manufacSprite;
			this.m_ManufacturerLogoSprite.width = ((!rcQualityController.UseHDAssets) ? sprite.width : (sprite.width / 2));
			this.m_ManufacturerLogoSprite.height = ((!rcQualityController.UseHDAssets) ? sprite.height : (sprite.height / 2));
		}
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();
	}

	protected override void setDisabledState()
	{
		base.setDisabledState();
	}

	/// <summary>
	/// Runs in two timed phases on real time, so Time.timeScale does not slow it. Over 0.2 s the
	/// padlock grows to its maximum while the flare grows and fades in. Over the next 0.3 s both
	/// shrink to zero as the flare fades out, and then both objects are deactivated. The awake pass
	/// must have recorded the scales before this starts.
	/// </summary>
	public IEnumerator DoPadlockUnlock_Coroutine()
	{
		float startTime_S = Time.realtimeSinceStartup;
		float factor = 0f;
		this.m_FlareSprite.gameObject.SetActive(true);
		while (factor < 1f)
		{
			this.m_LockedSprite.transform.localScale = Vector3.Lerp(this.m_padlockInitialScale, this.m_padlockMaxScale, factor);
			this.m_FlareSprite.transform.localScale = Vector3.Lerp(this.m_flareInitialScale, this.m_flareMaxScale, factor);
			this.m_FlareSprite.color = Color.Lerp(this.m_whiteNoAlpha, Color.white, factor);
			yield return null;
			// The factor is elapsed time divided by the phase duration. At 0.1 s into the 0.2 s
			// phase it is 0.5, giving a padlock at 1.1 times and a flare at 1.4 times scale at
			// half alpha. The loop ends once the factor reaches 1, so the last frame drawn may
			// stop short of the end values.
			factor = (Time.realtimeSinceStartup - startTime_S) / this.m_padlockScaleUpAnimTime;
		}
		startTime_S = Time.realtimeSinceStartup;
		factor = 0f;
		while (factor < 1f)
		{
			this.m_LockedSprite.transform.localScale = Vector3.Lerp(this.m_padlockMaxScale, this.m_padlockMinScale, factor);
			this.m_FlareSprite.transform.localScale = Vector3.Lerp(this.m_flareMaxScale, this.m_flareMinScale, factor);
			this.m_FlareSprite.color = Color.Lerp(Color.white, this.m_whiteNoAlpha, factor);
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime_S) / this.m_padlockScaleDownAnimTime;
		}
		// Deactivated at the end so the zero-scale padlock and flare do not linger in the
		// hierarchy.
		this.m_LockedSprite.gameObject.SetActive(false);
		this.m_FlareSprite.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Pairs the ticked and unticked sprites under a car texture, tinted with the given colour.
	/// After SetTick, exactly one of the two is active.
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

		public void SetTick(bool zTicked)
		{
			this.m_TickBoxOn.gameObject.SetActive(zTicked);
			this.m_TickBoxOff.gameObject.SetActive(!zTicked);
		}
	}
}
