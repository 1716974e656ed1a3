/*
 * Fades a UIPanel's alpha between 0 and 1 over half a second of real time. A child darkening
 * sprite is shown during the fade and stays active only after a fade-in. Each fade runs as a
 * coroutine that waits while another is running, so fades play one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class rcFadePanel : MonoBehaviour
{
	private UIPanel m_panel;
	private UISprite m_makeDarkerSprite;
	private bool m_runningPanelFade = false;
	
	void Awake()
	{
		m_panel = GetComponent<UIPanel>();
		m_makeDarkerSprite = GetComponentInChildren<UISprite>();
		GetComponentInChildren<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0);
		Deactivate(true); // de activate immediate!
	}

	public void Activate ()
	{
		StartCoroutine(fadeInMakeDarkerPanel_Coroutine(true));
	}

	public void Deactivate (bool zImmediate = false)
	{
		if (zImmediate)
		{
			m_panel.alpha = 0;
			m_makeDarkerSprite.gameObject.SetActive(false);
		}
		else
		{
			StartCoroutine(fadeInMakeDarkerPanel_Coroutine(false));
		}
	}

	IEnumerator fadeInMakeDarkerPanel_Coroutine(bool zFadeIn)
	{
		while (m_runningPanelFade)
			yield return null;


		m_runningPanelFade = true;
		m_makeDarkerSprite.gameObject.SetActive(true); // ensure this is on!

		float duration = 0.5f;
		float startVal = zFadeIn ? 0.0f : 1.0f;
		float endVal = zFadeIn ? 1.0f : 0.0f;

		// Real time is used, so the fade still progresses when Time.timeScale is zero.
		float startTime = Time.realtimeSinceStartup;
		float factor = 0;
		
		while(factor < 1)
		{
			m_panel.alpha = Mathf.Lerp(startVal, endVal, factor);
			yield return null;
			factor = (Time.realtimeSinceStartup-startTime) / duration;
		}
		
		m_panel.alpha = endVal;
		m_makeDarkerSprite.gameObject.SetActive(zFadeIn);
		m_runningPanelFade = false;
	}
}
