/*
 * Builds the face of a championship button that is still locked: a coloured title, a requirements
 * line made from localised text with inline colour tags, and a padlock that can play an unlock
 * animation. initialise runs in two modes. The awake pass caches colours, scales and the enter
 * button. The other pass fills in text and restores the padlock from those cached values, so the
 * awake pass has to come first. DoPadlockUnlock_Coroutine then grows the padlock and a flare,
 * shrinks both to nothing, and hides them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static rtmChampionships;

public class rcGoRace_LockedSetter_Champ_V2 : rcGoRace_BaseSetter_Champs_V2
{
	public UILabel m_ChampTitleLabel;
	public UISprite m_ChampTitleBlurSprite;
	public UISprite m_LockedSprite;
	public UISprite m_FlareSprite;
	public UILabel m_RequirementsLabel;

	public GameObject m_enterButton;

	/// <summary>
	/// Selects which localisation key names the required championship in the requirements line.
	/// MAX, or any other value, falls to the default branch and shows the placeholder text.
	/// </summary>
	public enum LockedChampionship
	{
		Compact,
		Touring,
		GT,
		Hyper,
		Speedway_Trucks,
		Classics_ME,
		Classics_EU,
		MAX
	}

	/// <summary>
	/// Filled only by the awake pass. Until then it holds Vector3.zero, so the restore in the
	/// non-awake pass would shrink the padlock to nothing.
	/// </summary>
	private Vector3 m_padlockInitialScale;
	private Vector3 m_padlockMaxScale;

	private Vector3 m_padlockMinScale = Vector3.zero;

	private float m_padlockScaleUpAnimTime = 0.2f;
	private float m_padlockScaleDownAnimTime = 0.3f;

	private Vector3 m_flareInitialScale;
	private Vector3 m_flareMaxScale;
	private Vector3 m_flareMinScale = Vector3.zero; 


	public bool m_unlockAnimationRun;

	private bool hasDoneUnlockCheck = false;
	/// <summary>
	/// White with zero alpha, so the flare fades in and out without changing its tint.
	/// </summary>
	private Color m_whiteNoAlpha = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	public LockedChampionship localisedRequiredColoured;
	public bool lineBreakRequired;
	private string m_localisedRequirements;

	/// <summary>
	/// The awake pass caches and colours things. The other pass rebuilds the title, the
	/// requirements text and the enter-button visibility. Both passes end by recolouring the wreath
	/// and showing only the left and right title labels.
	/// </summary>
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			m_ChampTitleLabel.color = m_primaryColour;

			m_RequirementsLabel.color = m_primaryColour;

			// Set once: true if the championship was already in the player's unlocked list at the
			// first awake pass. Later awake passes do not refresh it.
			if(!hasDoneUnlockCheck)
			{
				m_unlockAnimationRun = rcObjectMgr.playerSettings.ChampionshipsUnlocked.Contains((int)ChampionshipID);
				hasDoneUnlockCheck = true;
			}

			// Get the Enter button.
			
			m_enterButton = transform.Find("EnterButton").gameObject;

			m_padlockInitialScale = m_LockedSprite.transform.localScale;
			m_padlockMaxScale = m_padlockInitialScale * 1.2f;

			m_FlareSprite.color = m_whiteNoAlpha;
			m_FlareSprite.gameObject.SetActive(false);
			m_flareInitialScale = m_FlareSprite.transform.localScale;
			m_flareMaxScale = m_flareInitialScale * 1.8f;
		}
		else
		{
			// Restores the full-size, visible padlock, because a finished unlock animation leaves
			// it at zero scale and inactive.
			m_LockedSprite.transform.localScale = m_padlockInitialScale;
			m_LockedSprite.gameObject.SetActive(true);
			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, false);

			string localisedRequired;
			switch (localisedRequiredColoured) {
				case LockedChampionship.Compact:
					localisedRequired = Localization.Get("COLOURED_COMPACT");
					break;
				case LockedChampionship.Touring:
					localisedRequired = Localization.Get("COLOURED_TOURING");
					break;
				case LockedChampionship.GT:
					localisedRequired = Localization.Get("COLOURED_GT");
					break;
				case LockedChampionship.Hyper:
					localisedRequired = Localization.Get("COLOURED_HYPER");
					break;
				case LockedChampionship.Speedway_Trucks:
					localisedRequired = Localization.Get("COLOURED_SPEEDWAY_TRUCKS");
					break;
				case LockedChampionship.Classics_ME:
					localisedRequired = Localization.Get("COLOURED_CLASSICS_ME");
					break;
				case LockedChampionship.Classics_EU:
					localisedRequired = Localization.Get("COLOURED_CLASSICS_EU");
					break;
				default:
					localisedRequired = "MISSING LOCALISATION";
					break;
			}
			// Six hex digits with no alpha, used in colour tags of the form [RRGGBB] text [-]. For
			// example, a primary colour of (255,128,0) gives "[FF8000]".
			string colourStr = getHexColour(m_primaryColour);
			if(lineBreakRequired)
			{
				// The template is wrapped in the primary colour. The inserted argument closes that
				// colour before the championship name and reopens it after, so the name keeps its
				// own colouring. If the localised template has no {0}, the name is left out.
				m_localisedRequirements = string.Format("["+colourStr+"]"+Localization.Get("INVITATION_UNLOCK_LINE_BREAK")+"[-]", "[-]"+localisedRequired+"["+colourStr+"]");
			}
			else
			{
				m_localisedRequirements = string.Format("["+colourStr+"]"+Localization.Get("INVITATION_UNLOCK_NEW")+"[-]", "[-]"+localisedRequired+"["+colourStr+"]");
			}
			Championship champ = transform.parent.GetComponent<rcGoRace_ChampionshipButton>().m_Championship;
			// For the classic championships, counts every CLASSICS car as required and the garage
			// hits as owned. With 10 classics and 9 owned, the enter button is hidden. With 8 or
			// 10 owned, this code leaves it as it was.
			if(champ == rtmChampionships.Championship.Champ12_Classic_ME || champ == rtmChampionships.Championship.Champ13_Classic_EURO || champ == rtmChampionships.Championship.Champ14_Classic_US)
			{
				int currentCars = 0;
				int requiredCars = 0;
				List<rtmCar> cars = rtmGameData.Instance.cars.GetCarListForType(rtmCar.CarTypes.CLASSICS);
				foreach(rtmCar car in cars)
				{
					requiredCars++;
					if(rcObjectMgr.playerSettings.userGarage.Contains(car.carID))
					{
						currentCars++;
					}
				}

				if(currentCars == requiredCars-1)
				{
					m_enterButton.SetActive(false);
				}
			}

			m_RequirementsLabel.text = m_localisedRequirements;
			// Untagged parts of the markup now render white, while the tags still supply the
			// primary colour.
			m_RequirementsLabel.color = Color.white;
		}

		if(m_usesWreath)
		{
			m_wreathTexture.SetTextureColour(m_primaryColour);
		}

		TurnOffAllTitles();
		m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	}

	protected override void setEnabledState()
	{
		base.setEnabledState();

		TurnOffAllTitles();
		m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		m_Common.m_TitleRightLabel.gameObject.SetActive(true);

	}

	protected override void setDisabledState()
	{
		base.setDisabledState();

		TurnOffAllTitles();
		m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		m_Common.m_TitleRightLabel.gameObject.SetActive(true);

	}

	/// <summary>
	/// Times both phases with real time, so Time.timeScale has no effect. For 0.2 s the padlock
	/// grows to 1.2x and the flare to 1.8x while fading in. For 0.3 s both shrink to zero while the
	/// flare fades out. A loop exits once factor reaches 1 without drawing that frame, and the next
	/// phase starts exactly from the max values.
	/// </summary>
	public IEnumerator DoPadlockUnlock_Coroutine()
	{
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;

		m_FlareSprite.gameObject.SetActive(true);
		while(factor < 1.0f)
		{
			m_LockedSprite.transform.localScale = Vector3.Lerp(m_padlockInitialScale, m_padlockMaxScale, factor);
			m_FlareSprite.transform.localScale = Vector3.Lerp(m_flareInitialScale, m_flareMaxScale, factor);
			m_FlareSprite.color = Color.Lerp(m_whiteNoAlpha, Color.white, factor);
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / m_padlockScaleUpAnimTime;
		}


		startTime = Time.realtimeSinceStartup;
		factor = 0.0f;

		while(factor < 1.0f)
		{
			m_LockedSprite.transform.localScale = Vector3.Lerp(m_padlockMaxScale, m_padlockMinScale, factor);
			m_FlareSprite.transform.localScale = Vector3.Lerp(m_flareMaxScale, m_flareMinScale, factor);
			m_FlareSprite.color = Color.Lerp(Color.white, m_whiteNoAlpha, factor);
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / m_padlockScaleDownAnimTime;
		}

		m_LockedSprite.gameObject.SetActive(false);
		m_FlareSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// A Color passed in converts to Color32, giving 0–255 channels. Each channel becomes two
	/// uppercase hex digits, so (255,128,0) gives "FF8000".
	/// </summary>
	public static string getHexColour(Color32 colour)
	{
		string hexStr = string.Concat(new string[]
        {
            colour.r.ToString("X2"),
            colour.g.ToString("X2"),
            colour.b.ToString("X2")
        });

		return hexStr;

	}

}
