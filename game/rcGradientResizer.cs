/*
 * Widens a child "button_glow" by the sprite's width over 154 once the sprite has anchored,
 * polling in Update until done.
 */
using UnityEngine;

public class rcGradientResizer : MonoBehaviour {

    public bool HasResized
    {
        get { return m_hasResized; }
    }

    /// <summary>
    /// Marks the work done, so no resize happens.
    /// </summary>
    public void Disable()
    {
        m_hasResized = true;
    }
    
	void resizeGradient()
    {
		UISprite sprite = GetComponent<UISprite>();
		if(!sprite.hasAnchored)
		{
			return;
		}
		
		float defaultSize = c_defaultWidth;
		float scaleAmount = sprite.width/defaultSize;
		Transform glow = transform.Find("button_glow");
		if(glow)
		{
			// Multiplies the current x scale, e.g. width 308 doubles it, so it must run only once.
			glow.localScale = new Vector3(scaleAmount * glow.localScale.x, glow.localScale.y, 1);
		}
		
		m_hasResized = true;
    }
	
	void Update()
	{
		if(!m_hasResized)
		{
			resizeGradient();
		}	
	}

    const int c_defaultWidth = 154;
    bool m_hasResized = false;
}
