/*
 * Fades a highlight's tint colour in or out over 0.6 seconds of real time. Initialise must run
 * first: it writes the tint to the material and derives the transparent copy used as the fade's
 * other end. Without it, both ends stay at the default all-zero colour. A fade out ends by
 * deactivating the GameObject.
 */
using UnityEngine;
using System.Collections;

public class rcRTMButtonHighlight: MonoBehaviour
{		
	private Color m_startColour;
	private Color m_startColourNoAlpha;
	private float m_timeToFadeColour = 0.6f;
	
	public CommonScreenUI.eBottomBarTypes m_BottomBarType;
	public int m_ButtonID;
	
	public Color m_tintColour = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	
	public void Initialise()
	{
		GetComponent<Renderer>().material.SetColor( "_TintColor", m_tintColour );
		m_startColour = m_tintColour;
		m_startColourNoAlpha = new Color( m_startColour.r, m_startColour.g, m_startColour.b, 0.0f );
	}
	
	public void ActivateHighlight()
	{
		gameObject.SetActive( true );
		StartCoroutine( fadeHighlight_Coroutine( true ) );
	}
	
	public void DeactivateHighlight()
	{
		StartCoroutine( fadeHighlight_Coroutine( false ) );
	}
	
	public void DeactivateHighlightImmediate()
	{
		GetComponent<Renderer>().material.SetColor( "_TintColor", m_startColourNoAlpha );
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Timing uses realtimeSinceStartup, so the fade ignores Time.timeScale and still runs while
	/// the game is paused.
	/// </summary>
	IEnumerator fadeHighlight_Coroutine( bool zFadeIn )
	{
		Color startColour    = zFadeIn ? m_startColourNoAlpha : m_startColour;
		Color endColour = zFadeIn ? m_startColour : m_startColourNoAlpha;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		while( factor < 1.0f )
		{	
			GetComponent<Renderer>().material.SetColor( "_TintColor", Color.Lerp( startColour, endColour, Easing.EaseIn( factor, EasingType.Linear ) ) );
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / m_timeToFadeColour;	
		}
		
		// Writes the exact end colour, because the last loop pass leaves the factor just under 1.
		GetComponent<Renderer>().material.SetColor( "_TintColor", endColour );
		
		if( !zFadeIn )
		{
			gameObject.SetActive( false );
		}
	}
}
