/*
 * Drives one racer's marker on the position strip: a fractional bar position is pulled each frame
 * toward the racer's race position divided by the racer count, and nudged by the gap between that
 * position and the marker's on-screen place. The display manager creates and initialises it, then
 * calls UpdateManual each frame; the marker asks the manager how many markers are ahead and where
 * its bar position lands in pixels. Its label shows the on-screen place, and its arrow, pit icon
 * and label fade toward transparent away from the strip's centre, except for the player's marker,
 * which is also enlarged and drawn at a higher depth.
 */
using System.Collections.Generic;
using UnityEngine;

public class rcPlayRace_PositionMarker_NEW
    :
    rcMonoBehaviourManual
{
    public UILabel  m_PositionLabel;
    public UISprite m_ArrowSprite;
    public UISprite m_PitIconSprite;

    /// <summary>
    /// Fractional slot on the strip where a smaller value is further ahead; aimed at race position
    /// over racer count and clamped to plus or minus 1.25.
    /// </summary>
    private float   m_currentBarPosition;
    /// <summary>
    /// Per-frame step added to the bar position: clamped to plus or minus 0.05, applied, then cut
    /// to 30% each frame.
    /// </summary>
    private float   m_currentBarMomentum;
    /// <summary>
    /// Number of markers currently ahead on screen, 0-based; indexes positionStrings.
    /// </summary>
    private int     m_currentRacePosition;

    /// <summary>
    /// Raises the player's marker 11 units; zero for other racers.
    /// </summary>
    private Vector3 m_playerIconOffset = Vector3.zero;
	private rcRTMRacer m_racer;
	private rcPlayRace_PositionDisplayManager_NEW m_positionDisplay;
	private bool m_isInitialised;
    private bool m_triggerOut;
	private Vector3 m_arrowStartPos;
	private Vector3 m_pitIconStartPos;
	private Vector3 m_startScale;
	private bool m_isPlayer;

	private Color m_startPitIconColour = Color.white;
	private Color m_startArrowColour = Color.white;
	/// <summary>
	/// Faded colours are the start colours with alpha 0, the end points of updateAlpha's lerp.
	/// </summary>
	private Color m_fadedPitIconColour;
	private Color m_fadedArrowColour;
	private Color m_startPositionColour;
	private Color m_fadedPositionColour;
	private float m_localOffsetToStartFade;
	private float m_localOffsetFadeLength;

    private List<string> positionStrings;

	public rcRTMRacer Racer
	{
		get
		{
			return m_racer;
		}
	}

    public float CurrentBarPosition
    {
        get
        {
            return m_currentBarPosition;
        }
    }

    /// <summary>
    /// The racer's real position, read live on every access.
    /// </summary>
    private int m_goalRacePosition
    {
        get
        {
            return m_racer.CurrentPosition;
        }
    }

	public void Initialise(rcRTMRacer zAssignedRacer, rcPlayRace_PositionDisplayManager_NEW zDisplayController, bool zIsPlayer, float zOffsetToStartFade, float zOffsetFadeLength, List<string> zPositionStrings)
    {
		m_isInitialised				= false;
		m_arrowStartPos = m_ArrowSprite.transform.localPosition;
		m_startScale = transform.localScale;
		m_pitIconStartPos = m_PitIconSprite.transform.localPosition;
		m_localOffsetToStartFade = zOffsetToStartFade;
		m_localOffsetFadeLength = zOffsetFadeLength;

		m_positionDisplay			= zDisplayController;
        m_racer                     = zAssignedRacer;
        m_currentRacePosition       = zAssignedRacer.CurrentPosition;
        // Must follow the assignments of m_positionDisplay and m_racer, because AimedBarPosition
        // reads both; starting here with no momentum makes the marker appear already in place.
        m_currentBarPosition        = AimedBarPosition();
        m_currentBarMomentum        = 0.0f;
		m_isInitialised				= true;
		m_PositionLabel.gameObject.SetActive(true);

		m_isPlayer					= zIsPlayer;
		if (m_isPlayer)
		{
			transform.localScale = m_startScale * 2.0f;
			// Moves the arrow and pit icon toward the marker's origin, to three quarters of their
			// start y offset.
			m_ArrowSprite.transform.localPosition = m_arrowStartPos - new Vector3(0.0f, m_arrowStartPos.y * 0.25f, 0.0f);
			m_PitIconSprite.transform.localPosition = m_pitIconStartPos - new Vector3(0.0f, m_pitIconStartPos.y * 0.25f, 0.0f);
			m_PositionLabel.depth = 60;
			m_ArrowSprite.depth = 60;
			m_PositionLabel.color = Color.white;
			m_PositionLabel.effectColor = Color.black;
			
			m_playerIconOffset = new Vector3(0.0f, 11.0f, 0.0f);
		}
		else
		{
			transform.localScale = m_startScale;
			m_ArrowSprite.transform.localPosition = m_arrowStartPos;
			m_PositionLabel.depth = 45;
			m_ArrowSprite.depth = 45;
			m_PositionLabel.color = Color.black;
			m_PositionLabel.effectColor = Color.white;
			
			m_playerIconOffset = Vector3.zero;
		}

		m_fadedPitIconColour =				getFadedColour(m_startPitIconColour);
		m_fadedArrowColour =				getFadedColour(m_startArrowColour);

		// Captured after the player or non-player label colour is set, so fading keeps that
		// colour.
		m_startPositionColour =				m_PositionLabel.color;		
		m_fadedPositionColour =				getFadedColour(m_startPositionColour);

		transform.localPosition = Vector3.zero + m_playerIconOffset;
		// Hidden at start; UpdateManual sets it from the racer's ShouldDisplayPitIcon on each
		// frame.
		m_PitIconSprite.enabled = false;

        positionStrings = zPositionStrings;
    }

	public override void UpdateManual(float zRealDT, float zDT)
    {
        if (m_isInitialised)
        {
            // The on-screen place is counted first so movement_Order and the label use this
            // frame's order.
            m_currentRacePosition = racePositionOnScreen();

            movement_Stablise();
            movement_Order();
            movement_Flock();
            
            if (m_PositionLabel.text != positionStrings[m_currentRacePosition])
            {
                m_PositionLabel.text = positionStrings[m_currentRacePosition];
            }

            // Because momentum is cut to 30% after use, a steady pull p per frame settles at p /
            // 0.7 per frame.
            m_currentBarMomentum = Mathf.Clamp(m_currentBarMomentum, -0.05f, 0.05f);
            m_currentBarPosition += m_currentBarMomentum;
            m_currentBarPosition = Mathf.Clamp(m_currentBarPosition, -1.25f, 1.25f);
            
            Vector3 locPos = m_positionDisplay.LocalPositionFromBarPosition(m_currentBarPosition, m_racer.CurrentPosition, m_isPlayer);
            locPos += m_playerIconOffset;
            // Floored to whole units, as the strip itself is.
            locPos.x = Mathf.Floor(locPos.x);
            locPos.y = Mathf.Floor(locPos.y);
            locPos.z = Mathf.Floor(locPos.z);
            transform.localPosition = locPos;

			// The player's marker is never faded.
			bool ignorePosition = m_isPlayer;
			updateAlpha(ignorePosition);

            m_currentBarMomentum *= 0.3f;

			// Recomputed every frame, so it overrides SetPit on the next update.
			m_PitIconSprite.enabled = m_racer.ShouldDisplayPitIcon && !m_isPlayer;
            
            if (m_triggerOut)
            {
                nextMarkerDown();
                nextMarkerUp();
                m_triggerOut = false;
            }
        }
    }

	/// <summary>
	/// The fade factor rises from 0 at m_localOffsetToStartFade from the origin to 1 a further
	/// m_localOffsetFadeLength out, e.g. start 300 and length 100 at x = -350 give 0.5; it reads
	/// the position set just before in UpdateManual.
	/// </summary>
	private void updateAlpha (bool zFullAlpha)
	{
		float distFromCentre = Mathf.Abs(transform.localPosition.x);

		float alphaFactor = Mathf.Clamp01((distFromCentre - m_localOffsetToStartFade) / m_localOffsetFadeLength);

		if (zFullAlpha)
        {
            alphaFactor = 0.0f;
        }

		m_PitIconSprite.color =			Color.Lerp(m_startPitIconColour, m_fadedPitIconColour, alphaFactor);
		m_ArrowSprite.color =			Color.Lerp(m_startArrowColour, m_fadedArrowColour, alphaFactor);
		m_PositionLabel.color =			Color.Lerp(m_startPositionColour, m_fadedPositionColour, alphaFactor);
	}

	private Color getFadedColour (Color zStartColour)
	{
		Color result = zStartColour;
		result.a = 0.0f;

		return result;
	}

	public void SetPit (bool zIsPitting)
	{
		m_PitIconSprite.enabled = zIsPitting;
	}

    private void movement_Stablise()
    {
        // Spring toward the aimed position, e.g. a gap of 0.2 at 60 frames per second adds 0.2 ×
        // 0.15 × 0.0167 × 10, about 0.005, per frame.
        m_currentBarMomentum += (AimedBarPosition() - m_currentBarPosition) * 0.15f * Time.deltaTime * 10.0f;
    }

    private void movement_Order()
    {
        // Each place of difference adds 0.0025 per tenth of a second; a negative difference pushes
        // the marker toward smaller bar positions, that is, ahead.
        m_currentBarMomentum += (m_goalRacePosition - m_currentRacePosition) * 0.0025f * Time.deltaTime * 10.0f;
    }

    private void movement_Flock()
    {
    }

    private int racePositionOnScreen()
    {
        return m_positionDisplay.PositionDisplayedOnScreen(this);
    }

    private rcPlayRace_PositionMarker_NEW nextMarkerUp()
    {
        return m_positionDisplay.PositionMarkerOneAhead(this);
    }

    private rcPlayRace_PositionMarker_NEW nextMarkerDown()
    {
        return m_positionDisplay.PositionMarkerOneBehind(this);
    }

    public float AimedBarPosition()
    {
        // Example: position 3 of 8 racers aims at 0.375.
        return (float)m_goalRacePosition / (float)m_positionDisplay.numberOfRacers;
    }

    public bool AtCorrectPosition()
    {
        // Compares the racer's live position with the count of markers ahead taken at the last
        // update.
        return (m_currentRacePosition == m_goalRacePosition);
    }
}
