/*
 * Scales the nearest ancestor UISprite up and down in a repeating pulse and can move a hand sprite
 * down and back in step. DoCycle finds the sprite and its original scale once and records the
 * hand's position after a 0.1 s wait. It then repeats a quick grow and a slow shrink until
 * OnDisable clears m_isActive and restores the scales.
 */
using UnityEngine;
using System.Collections;

public class rcRTMSpritePulse : MonoBehaviour 
{  
	public UISprite m_handSprite;
	private float pulseSize = 1.1f;
	private float pulseTime = 1.0f;
	private float waitTime = 0.0f;
	
	private bool	m_isActive;
	
	private Vector3 m_keepSpritePos;
	private Vector3 m_keepSpriteNewPos;
	private UISprite m_sprite;
	private Vector3 m_spriteOrigScale;

    public void Go()
    {
		StartCoroutine(DoCycle());
    }

	/// <summary>
	/// The search starts at the parent, so a UISprite on this object itself is never used.
	/// </summary>
	private UISprite FindParentSprite(GameObject obj)
	{
		UISprite spriteToTest = obj.transform.parent.GetComponent<UISprite>();
		if(spriteToTest!= null)
		{
			return spriteToTest;
		}
		return FindParentSprite(obj.transform.parent.gameObject);
	}
	
    private IEnumerator DoCycle()
    {
		// Looked up only on the first run, so re-enabling keeps the scale captured before any
		// pulse.
		if(m_sprite == null)
		{
			m_sprite = FindParentSprite(gameObject);
			
			m_spriteOrigScale = m_sprite.transform.localScale;
		}

		yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.1f));

		if( m_handSprite != null )
		{        	
			m_keepSpritePos = m_handSprite.transform.position;
			m_keepSpriteNewPos = new Vector3(m_keepSpritePos.x,m_keepSpritePos.y-0.02f,m_keepSpritePos.z);
		}	

		m_isActive = true;

		while(m_isActive)
		{
			yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(waitTime)); 
			// With the defaults the sprite grows to 1.1 times over 0.05 s, then returns to 1.0
			// over 0.95 s, with no wait between pulses.
			yield return StartCoroutine(DoCycle(pulseSize, pulseTime*0.05f,true));
			yield return StartCoroutine(DoCycle(1.0f, pulseTime*0.95f,false));
		}
    }
	
	private IEnumerator DoCycle(float endScaleFloat,float timeToTake, bool expand)
    {
		Vector3 startScale = m_sprite.transform.localScale;
		Vector3 endScale = m_spriteOrigScale * endScaleFloat;
		
        float realStartTime = Time.realtimeSinceStartup;
        float factor = 0.0f;

        while (factor < 1.0f && m_isActive)
        {
			m_sprite.transform.localScale = Vector3.Lerp(startScale,endScale, factor );

			if(m_handSprite!= null)
			{
				// Set to the inverse of the sprite's x scale; at the 1.1 peak this gives about
				// 0.91.
				m_handSprite.transform.localScale = (1f / m_sprite.transform.localScale.x) * Vector3.one;
				
				// The hand moves 0.02 down while the sprite grows and back up while it shrinks.
				Vector3 newPos = Vector3.Lerp(m_keepSpritePos,m_keepSpriteNewPos,  expand ? factor : 1f - factor);
				m_handSprite.transform.position = newPos;
            }

            yield return null;
            factor = (Time.realtimeSinceStartup - realStartTime) / timeToTake;
        }
        if (m_isActive)
        {
			m_sprite.transform.localScale = endScale;
        }
	}

	void OnEnable()
	{
		if(!m_isActive)
			Go();
	}
	
	void OnDisable()
	{
		bool wasActive = m_isActive;
		m_isActive = false;
		m_sprite.transform.localScale = m_spriteOrigScale;
		if( m_handSprite != null )
		{        	
			m_handSprite.transform.localScale = Vector3.one;
			// Put back after the sprite's scale, which the hand's world position depends on.
			if( wasActive )
			{
				m_handSprite.transform.position = m_keepSpritePos;
			}
		}	
	}
 }
