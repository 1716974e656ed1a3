/*
 * Sets the main progress bar once, then each key animates it. Keys q, w and e pass 0.3, 0.6 and
 * 0.9, keys a, s and d pass their negatives, and every key uses the same remaining arguments.
 */
using UnityEngine;

public class ProgBarTest : MonoBehaviour 
{
    public rcRTMProgressBar m_ProgressBar = null;

	void Start () 
    {
        m_ProgressBar.SetProgressBar(rcRTMProgressBar.ProgressBarType.Main, 0.5f, 0.0f);
        // Subscribes the empty refillDelegate to the bar's refill notification, so a refill is
        // accepted but has no effect here.
        m_ProgressBar.m_BarRefilledDelegate += refillDelegate; 
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if(Input.GetKeyDown("q"))
        {
            m_ProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, 0.3f, 0.5f, 0.0f, 0.0f, true, true);
        }
        if (Input.GetKeyDown("w"))
        {
            m_ProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, 0.6f, 0.5f, 0.0f, 0.0f, true, true);
        }
        if (Input.GetKeyDown("e"))
        {
            m_ProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, 0.9f, 0.5f, 0.0f, 0.0f, true, true);
        }

        if (Input.GetKeyDown("a"))
        {
            m_ProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, -0.3f, 0.5f, 0.0f, 0.0f, true, true);
        }
        if (Input.GetKeyDown("s"))
        {
            m_ProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, -0.6f, 0.5f, 0.0f, 0.0f, true, true);
        }
        if (Input.GetKeyDown("d"))
        {
            m_ProgressBar.AnimateBar(rcRTMProgressBar.ProgressBarType.Main, -0.9f, 0.5f, 0.0f, 0.0f, true, true);
        }
	}

    void refillDelegate ()
    {
    }
}
