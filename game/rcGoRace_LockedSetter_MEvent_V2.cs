/*
 * Extends the championship setter for a locked invitation tile, adding a padlock and flare unlock
 * animation and a requirements label. That label is built from INVITATION_UNLOCK and the
 * championship name picked by localisedRequiredColoured. The awake pass records the animation
 * scales and the preview text, and the later pass builds the coloured requirements text. Both
 * passes, and both enabled states, end by turning off all titles and reactivating only the left
 * and right ones.
 */
using System.Collections;
using UnityEngine;

public class rcGoRace_LockedSetter_MEvent_V2 : rcGoRace_BaseSetter_MEvent_V2
{
	/// <summary>
	/// Picks which COLOURED_ localisation key fills the requirements label. MAX, or any value
	/// without a case, falls back to the placeholder text.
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

	public UILabel m_PreviewCarsLabel;

	public UISprite m_LockedSprite;

	public UISprite m_FlareSprite;

	public UILabel m_RequirementsLabel;

	public bool m_unlockAnimationRun;

	private Vector3 m_padlockInitialScale;

	private Vector3 m_padlockMaxScale;

	private Vector3 m_flareInitialScale;

	private Vector3 m_flareMaxScale;

	private Vector3 m_padlockMinScale = Vector3.zero;

	private float m_padlockScaleUpAnimTime = 0.2f;

	private float m_padlockScaleDownAnimTime = 0.3f;

	private Vector3 m_flareMinScale = Vector3.zero;

	private Color m_whiteNoAlpha = new Color(1f, 1f, 1f, 0f);

	private string m_localisedPreviewCars;

	private string m_localisedRequirements;

	/// <summary>
	/// Public, so each instance can choose its required championship; defaults to Hyper.
	/// </summary>
	public rcGoRace_LockedSetter_MEvent_V2.LockedChampionship localisedRequiredColoured = rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Hyper;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			this.m_localisedPreviewCars = Localization.Get("LABEL_PREVIEW");
			this.m_padlockInitialScale = this.m_LockedSprite.transform.localScale;
			this.m_padlockMaxScale = this.m_padlockInitialScale * 1.2f;
			this.m_FlareSprite.color = this.m_whiteNoAlpha;
			this.m_FlareSprite.gameObject.SetActive(false);
			this.m_flareInitialScale = this.m_FlareSprite.transform.localScale;
			this.m_flareMaxScale = this.m_flareInitialScale * 1.8f;
		}
		else
		{
			string requiredChampionshipName;
			switch (this.localisedRequiredColoured)
			{
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Compact:
				requiredChampionshipName = Localization.Get("COLOURED_COMPACT");
				break;
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Touring:
				requiredChampionshipName = Localization.Get("COLOURED_TOURING");
				break;
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.GT:
				requiredChampionshipName = Localization.Get("COLOURED_GT");
				break;
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Hyper:
				requiredChampionshipName = Localization.Get("COLOURED_HYPER");
				break;
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Speedway_Trucks:
				requiredChampionshipName = Localization.Get("COLOURED_SPEEDWAY_TRUCKS");
				break;
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Classics_ME:
				requiredChampionshipName = Localization.Get("COLOURED_CLASSICS_ME");
				break;
			case rcGoRace_LockedSetter_MEvent_V2.LockedChampionship.Classics_EU:
				requiredChampionshipName = Localization.Get("COLOURED_CLASSICS_EU");
				break;
			default:
				requiredChampionshipName = "MISSING LOCALISATION";
				break;
			}
			// Builds NGUI colour markup: the whole unlock sentence is wrapped in the primary
			// colour, and the inserted name closes that colour with [-] and reopens it afterwards.
			// The name therefore shows in the label's own colour. With hex FF8000 and name N, the
			// argument reads [-]N[FF8000].
			string hexColour = rcGoRace_LockedSetter_MEvent_V2.getHexColour(m_primaryColour);
			this.m_localisedRequirements = string.Format(string.Concat(new object[]
			{
				"[",
				hexColour,
				"]",
				Localization.Get("INVITATION_UNLOCK"),
				"[-]"
			}), string.Concat(new object[]
			{
				"[-]",
				requiredChampionshipName,
				"[",
				hexColour,
				"]"
			}));
			this.m_RequirementsLabel.text = this.m_localisedRequirements;
			// White is the colour the inserted name falls back to between the closing and
			// reopening tags.
			this.m_RequirementsLabel.color = Color.white;
			this.m_PreviewCarsLabel.text = this.m_localisedPreviewCars;
		}
		// Runs after either pass so that only the left and right titles stay visible, whatever the
		// base setup turned on.
		this.TurnOffAllTitles();
		this.m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		this.m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Applies the base state first, then the same title reset, so any title changes made by the
	/// base are undone.
	/// </summary>
	protected override void setEnabledState()
	{
		base.setEnabledState();
		this.TurnOffAllTitles();
		this.m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		this.m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	}

	protected override void setDisabledState()
	{
		base.setDisabledState();
		this.TurnOffAllTitles();
		this.m_Common.m_TitleLeftLabel.gameObject.SetActive(true);
		this.m_Common.m_TitleRightLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Uses the same two-phase animation on real time. For 0.2 s the padlock grows to 1.2 times and
	/// the flare to 1.8 times as it fades in. For 0.3 s both then shrink to zero as the flare fades
	/// out, and both objects end inactive.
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
		this.m_LockedSprite.gameObject.SetActive(false);
		this.m_FlareSprite.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Formats the red, green and blue bytes as six uppercase hex digits and drops alpha. A Color
	/// argument is converted to Color32 first, so bytes 255, 128 and 0 give FF8000.
	/// </summary>
	public static string getHexColour(Color32 colour)
	{
		return colour.r.ToString("X2") + colour.g.ToString("X2") + colour.b.ToString("X2");
	}
}
