/*
 * Drives three child labels on the qualifying screen: a top line, a bottom line and a signed
 * modifier. Awake finds the labels by child name and records the top label's starting colour and
 * position. The Set methods fill in text for each qualifying step, and the three coroutines fade
 * the labels in or out. DoingTextFade is shared by the coroutines: each one waits until no other
 * fade is running, so fades that start together run one after another. FadeOutLabel can slide the
 * top label up, and SetDriverLabel puts it back.
 */
using UnityEngine;
using System.Collections;

public class rcQualifyLabels : MonoBehaviour {
	
	UILabel m_topLabel;
	UILabel m_bottomLabel2;
	UILabel m_modifierLabel;
	
	/// <summary>
	/// True while a fade coroutine owns the labels. The other fades poll it each frame before they
	/// start.
	/// </summary>
	public bool DoingTextFade { get; private set; }
	
	/// <summary>
	/// Restore targets captured by ResetLabels. FadeInLabel returns the top label to this colour,
	/// and SetDriverLabel returns it to this position.
	/// </summary>
	Color m_topLabelStartColour;
	Vector3 m_topLabelStartPos;
	
	/// <summary>
	/// White at zero alpha, used as the fully faded end of the bottom and modifier label fades.
	/// </summary>
	Color m_whiteNoAlpha = new Color( 1, 1, 1, 0 );

    /// <summary>
    /// Already-localised strings from Initialise, shown by SetSponsorTarget.
    /// </summary>
    string m_localisedSponsorTitle;
    string m_localisedSponsorTarget;

	/// <summary>
	/// The children must be named exactly as given, or Find returns null and GetComponent throws.
	/// </summary>
	void Awake() {
		m_topLabel = transform.Find( "1.MainLabelTop" ).gameObject.GetComponent<UILabel>();
		m_bottomLabel2 = transform.Find( "2.2MainLabelBottom" ).gameObject.GetComponent<UILabel>();
		m_modifierLabel = transform.Find( "3.MainLabelModifier" ).gameObject.GetComponent<UILabel>();
		
		ResetLabels();
	}
    public void Initialise(string zTopText, string zBottomText)
    {
        m_localisedSponsorTitle = zTopText;
        m_localisedSponsorTarget = zBottomText;
    }
    /// <summary>
    /// Clears all three texts and then records the top label's current colour and position. If this
    /// runs after a fade-out, the faded colour becomes the colour that FadeInLabel restores.
    /// </summary>
    public void ResetLabels()
    {
		m_topLabel.text = string.Empty;
		m_bottomLabel2.text = string.Empty;
		m_modifierLabel.text = string.Empty;

		m_topLabelStartColour = m_topLabel.color;
		m_topLabelStartPos = m_topLabel.transform.localPosition;
    }
    public void SetStigLabel()
    {
		m_bottomLabel2.text = Localization.Get("STIG_POS");
		m_modifierLabel.text = string.Empty;
    }
    public void SetMechanicLabel(int zModifier)
    {
		m_bottomLabel2.text = Localization.Get("STATS_MECHANIC");
		
		// Zero and positive values get a "+" sign, and negative values keep the minus sign from
		// ToString. Example: 3 shows "+3", 0 shows "+0" and -2 shows "-2".
		string plusSign = (zModifier >= 0 ? "+" : string.Empty);
		m_modifierLabel.text = plusSign + zModifier.ToString();
    }
    public void SetDriverAvg(int zModifier)
    {
		int driverLevel;
		int gridAverage;
		// During the SponsorTrial_Race2 tutorial, fixed values stand in for the driver level and
		// grid average.
		if (rcTutorialController.Instance().IsOnTutorial( rcTutorialController.TutorialState.SponsorTrial_Race2 ))
		{
			driverLevel = 3;
			gridAverage = 0;
		}
		else
		{
			driverLevel = rtmGameData.Instance.user.userTeam.Driver.GetActiveLevel();
			gridAverage = rtmGameData.Instance.ActiveChampionship.ChampStaffXP;
		}
        m_topLabel.text = string.Format(Localization.Get("QUALIFY_GRID_AVG"), gridAverage);
        m_bottomLabel2.text = string.Format(Localization.Get("QUALIFY_DRIVER"), driverLevel);
    }
    public void SetSponsorTarget()
    {
		m_topLabel.text = m_localisedSponsorTitle;
        m_bottomLabel2.text = m_localisedSponsorTarget;
    }
    public void SetDriverLabel(int zModifier)
    {
		// Resets the top label's position, which FadeOutLabel may have moved up, and makes the
		// bottom label opaque white before new text is shown.
		rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_RACE_NOTIFICATION");
		
		m_topLabel.transform.localPosition = m_topLabelStartPos;
		m_bottomLabel2.color = Color.white;
		
		// Only tutorial states after HireDriver show the grid-position text. Earlier states show
		// the sponsor strings passed to Initialise.
		if ((int)rcTutorialController.Instance().CurrentTutorialState > (int)rcTutorialController.TutorialState.HireDriver)
		{
	        m_topLabel.text = Localization.Get("MESSAGE_GRID_POSITION");
	        m_bottomLabel2.text = Localization.Get("STATS_DRIVER");
			string plusSign = (zModifier >= 0 ? "+" : string.Empty);
			m_modifierLabel.text = plusSign + zModifier.ToString();
		}
		else
		{
			SetSponsorTarget();
		}
    }
	/// <summary>
	/// The elapsed time is measured with Time.realtimeSinceStartup, so time scaling does not affect
	/// the fade. Example: with zTimeToChange 0.5 and 0.25 s elapsed, factor is 0.5 and the colour
	/// is halfway. A duration of zero ends the loop after one frame, and the colour then snaps to
	/// white.
	/// </summary>
	public IEnumerator FadeInModifierLabel( float zTimeToChange )
	{
		while (DoingTextFade)
		{
			yield return null;
		}
		DoingTextFade = true;

		Color startColour = m_modifierLabel.color;
		Color targetColour = Color.white;

		float startTime = Time.realtimeSinceStartup;
		float factor = 0;
		while (factor < 1)
		{
			m_modifierLabel.color = Color.Lerp( startColour, targetColour, factor );
			
			yield return null;
			
			factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange;
		}
		
		m_modifierLabel.color = targetColour;
		
		DoingTextFade = false;
	}

	/// <summary>
	/// Always fades the bottom label, and the modifier label copies its colour each frame. The top
	/// label fades from the bottom label's starting colour to that colour at zero alpha. With
	/// zMoveBack, the top label also rises 20 units.
	/// </summary>
	public IEnumerator FadeOutLabel(bool zCarLabel, float zTimeToChange, bool zMoveBack = false)
    {
        while (DoingTextFade)
        {
            yield return null;
        }
        DoingTextFade = true;

        UILabel label;
			label = m_bottomLabel2;

		Color startColour = label.color;
        Color targetColour = startColour;
        targetColour.a = 0;

        float startTime = Time.realtimeSinceStartup;
        float factor = 0;
		
		Vector3 startPos = m_topLabel.transform.localPosition;
		Vector3 targetPos = zMoveBack ? m_topLabel.transform.localPosition + new Vector3(0, 20, 0) : startPos;
		
        while (factor < 1)
        {
			if (zMoveBack)
			{
				m_topLabel.transform.localPosition = Vector3.Lerp( startPos, targetPos, factor );
			}
		
            m_topLabel.color = Color.Lerp(startColour, targetColour, factor);
            label.color = Color.Lerp(Color.white, m_whiteNoAlpha, factor);
			m_modifierLabel.color = label.color;
            yield return null;

            factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange;
        }
		
		if (zMoveBack)
		{
			m_topLabel.transform.localPosition = targetPos;
		}

        m_topLabel.color = targetColour;
        label.color = m_whiteNoAlpha;
		m_modifierLabel.color = label.color;

        DoingTextFade = false;
    }

    /// <summary>
    /// Fades the top label back to the colour captured by ResetLabels, and fades the bottom and
    /// modifier labels from transparent to white.
    /// </summary>
    public IEnumerator FadeInLabel(float zTimeToChange)
    {
        while (DoingTextFade)
        {
            yield return null;
        }
        DoingTextFade = true;

        Color startColour = m_topLabel.color;
        Color targetColour = m_topLabelStartColour;

        float startTime = Time.realtimeSinceStartup;
        float factor = 0;
			
        while (factor < 1)
        {
            m_topLabel.color = Color.Lerp(startColour, targetColour, factor);
			m_bottomLabel2.color = Color.Lerp(m_whiteNoAlpha, Color.white, factor);
			m_modifierLabel.color = m_bottomLabel2.color;
				
            yield return null;

            factor = (Time.realtimeSinceStartup - startTime) / zTimeToChange;
        }

        m_topLabel.color = targetColour;
        m_bottomLabel2.color = Color.white;

        DoingTextFade = false;
    }
}
