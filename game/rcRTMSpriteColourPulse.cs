/*
 * Pulses a sprite's and a label's colours back and forth between start and end values while the
 * component is enabled. Go sets the sprite name and start colours and runs DoCycle, which
 * alternates two lerps of m_cycleTime seconds each until OnDisable clears m_isActive. OnEnable
 * calls Go again when no cycle is running.
 */
using UnityEngine;
using System.Collections;

public class rcRTMSpriteColourPulse : MonoBehaviour
{
	public UISprite m_sprite;
	public UILabel	m_label;
	public string	spriteName;
	public Color	m_spriteStartColour;
	public Color	m_spriteEndColour;
	
	public Color	m_textStartColour;
	public Color	m_textEndColour;

	private bool	m_isActive;
	
	public float m_cycleTime;
	
	void Update ()
	{
	
	}
	
	public void Go()
	{
		m_sprite.spriteName = spriteName;
		m_sprite.color = m_spriteStartColour;
		m_label.color = m_textStartColour;
		
		StartCoroutine(DoCycle());
	}
	
	IEnumerator DoCycle()
	{
		m_isActive = true;
		
		while(m_isActive)
		{
			yield return StartCoroutine(DoCycle(m_spriteEndColour, m_textEndColour, m_cycleTime));
			yield return StartCoroutine(DoCycle(m_spriteStartColour, m_textStartColour, m_cycleTime));
		}
	}
	
	/// <summary>
	/// Each lerp starts from the current colours. If OnDisable stops it, the colours stay partway
	/// through instead of jumping to the end values.
	/// </summary>
	IEnumerator DoCycle(Color spriteEndColour, Color textEndColour, float timeToTake)
	{
		Color startSpriteColor = m_sprite.color;
		Color startTextColor = m_label.color;
		
		float realStartTime	= Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		while ( factor < 1.0f && m_isActive)
		{		
			m_sprite.color = Color.Lerp(startSpriteColor,spriteEndColour, factor );
			m_label.color = Color.Lerp(startTextColor,textEndColour,factor);

			yield return null;
			factor = (Time.realtimeSinceStartup - realStartTime) / timeToTake;
		}
		
		if(m_isActive)
		{
			m_sprite.color = spriteEndColour;
			m_label.color = textEndColour;
		}
	}
	
	void OnEnable()
	{
		if(!m_isActive)
			Go();
	}
	
	void OnDisable()
	{
		m_isActive = false;
	}
}
