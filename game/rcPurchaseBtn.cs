/*
 * Plays a ripple on a purchase button when it is selected. The ripple sprite grows from the back
 * sprite's size to its own authored size while fading from opaque white to transparent. Awake
 * records the authored size and hides the ripple. RunButtonSelectAnim shows it and starts both
 * coroutines, which run side by side on unscaled real time.
 */
using UnityEngine;
using System.Collections;

public class rcPurchaseBtn : MonoBehaviour
{
	public UISprite m_BackSprite;
	public UISprite m_RippleSprite;
	
	/// <summary>
	/// Target size for the scale, captured in Awake before any animation changes the sprite.
	/// </summary>
	private Vector2 m_rippleDimensions;
	
	// Use this for initialization
	void Awake ()
	{
		m_rippleDimensions = new Vector2(m_RippleSprite.width,m_RippleSprite.height);
		m_RippleSprite.enabled = false;
	}
	
	public void RunButtonSelectAnim()
	{
		m_RippleSprite.enabled = true;
		StartCoroutine( e_scaleRipple() );
		StartCoroutine( e_fadeRipple() );
	}
	
	IEnumerator e_scaleRipple()
	{
		float scaleTime = 0.2f;
		
		Vector2 startDimensions = new Vector2(m_BackSprite.width,m_BackSprite.height);
		m_RippleSprite.width = (int)startDimensions.x;
		m_RippleSprite.height = (int)startDimensions.y;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		Vector2 newDimensions;
		
		while( factor < 1.0f )
		{
			// An eased factor of 0.5, with a 100x50 back sprite and a 300x150 ripple, gives a
			// ripple of 200x100.
			newDimensions = Vector2.Lerp( startDimensions, m_rippleDimensions, Easing.EaseInOut( (double)factor, EasingType.Linear ) );
			m_RippleSprite.width = (int) newDimensions.x;
			m_RippleSprite.height = (int) newDimensions.y;
			yield return null;
			// The factor is recomputed after the yield, so the last pass can draw a size just
			// short of the end. The lines after the loop snap to the exact authored size.
			factor = (Time.realtimeSinceStartup - startTime) / scaleTime;	
		}
		m_RippleSprite.width = (int) m_rippleDimensions.x;
		m_RippleSprite.height = (int) m_rippleDimensions.y;
	}
	
	IEnumerator e_fadeRipple()
	{
		float fadeTime = 0.366f;
		
		Color colour = Color.white;
		m_RippleSprite.color = colour;
		
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;

		while( factor < 1.0f )
		{
			m_RippleSprite.color = Color.Lerp( Color.white, new Color(1.0f,1.0f,1.0f,0.0f), Easing.EaseInOut( (double)factor, EasingType.Linear ) );
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / fadeTime;	
		}
		m_RippleSprite.color = new Color(1.0f,1.0f,1.0f,0.0f);
		
		m_RippleSprite.enabled = true;
	}	
}
