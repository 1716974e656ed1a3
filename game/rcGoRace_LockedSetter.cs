using System.Collections;
using UnityEngine;

public class rcGoRace_LockedSetter : rcGoRace_BaseSetter_Standard
{
		
	public UILabel m_PreviewLabel;
	public UILabel m_ChampTitleLabel;
	public UISprite m_ChampTitleBlurSprite;
	public UISprite m_LockedSprite;
	public UITexture m_WreathTexture;
	public UISprite m_FlareSprite;
	
	private string  m_localisedPreview;
	private Vector3	m_padlockInitialScale;
	private Vector3 m_padlockMinScale = Vector3.zero;
	private Vector3	m_padlockMaxScale;
	/// <summary>
	/// Padlock grow and shrink phases last 0.2 s and 0.3 s; the flare follows the same timing.
	/// </summary>
	private float m_padlockScaleUpAnimTime = 0.2f;
	private float m_padlockScaleDownAnimTime = 0.3f;
	
	private Vector3	m_flareInitialScale;
	private Vector3 m_flareMinScale = Vector3.zero;
	private Vector3	m_flareMaxScale;
	private Color	m_whiteNoAlpha = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	
	
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if(zDoAwake)
		{
			m_localisedPreview = Localization.Get("LABEL_PREVIEW"); // Needs to be localised, as it is runtime switched from time to time.
			
			m_ChampTitleLabel.color = m_primaryColour;
			m_WreathTexture.color = m_primaryColour;
			
			// Setup padlock pulse using the padlock initial scale parameters
			m_padlockInitialScale = m_LockedSprite.transform.localScale;
			// The padlock swells to 1.2 times its scale, and the flare below to 1.8 times, before
			// both shrink to zero.
			m_padlockMaxScale = m_padlockInitialScale * 1.2f;
			
			// The flare starts hidden and fully transparent, and is shown only while the unlock
			// animation runs.
			m_FlareSprite.color = m_whiteNoAlpha;
			m_FlareSprite.gameObject.SetActive(false);
			m_flareInitialScale = m_FlareSprite.transform.localScale;
			m_flareMaxScale = m_flareInitialScale * 1.8f;
		}
		else
		{
			// Restores the padlock after an earlier unlock animation shrank it and hid it.
			m_LockedSprite.transform.localScale = m_padlockInitialScale;
			m_LockedSprite.gameObject.SetActive(true);
			
			// Need to do these local in case user changes language
			m_ChampTitleLabel.text 		= ((rcGoRace_CommonState)m_Common).GetChampName(ChampionshipID, true);
			m_WreathTexture.mainTexture = m_wreathTexture;
			
			bool isUnlocked = rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)ChampionshipID);
			// The preview text appears only while the championship is not unlocked.
			m_PreviewLabel.text = isUnlocked? string.Empty : m_localisedPreview;
		}
	}
	
	protected override void setEnabledState()
	{
		base.setEnabledState();
	}
	
	protected override void setDisabledState()
	{
		base.setDisabledState();
	}
	
	#region Animation Handling
	
	// Setting the various actions needed to complete the animation - the actual animating process itself is basically to be done within the rcGo_BaseStateM class.
	public IEnumerator DoPadlockUnlock_Coroutine()
	{
		// Uses real time rather than scaled game time, so the animation still runs when the time
		// scale is changed.
		float startTime = Time.realtimeSinceStartup;
		float factor = 0.0f;
		
		m_FlareSprite.gameObject.SetActive(true);
		
		while(factor < 1.0f)
		{
			m_LockedSprite.transform.localScale = Vector3.Lerp(m_padlockInitialScale, m_padlockMaxScale, factor);
			m_FlareSprite.transform.localScale = Vector3.Lerp(m_flareInitialScale, m_flareMaxScale, factor);
			m_FlareSprite.color = Color.Lerp(m_whiteNoAlpha, Color.white, factor);
			yield return null;
			// The factor is updated after the yield, so the last frame of a phase can overshoot
			// past 1 before the loop ends. Lerp clamps, so the end scale is held.
			factor = (Time.realtimeSinceStartup - startTime) / m_padlockScaleUpAnimTime;
		}
		
		startTime = Time.realtimeSinceStartup;
		factor = 0.0f;
		
		while(factor < 1.0f)
		{
			m_LockedSprite.transform.localScale = Vector3.Lerp(m_padlockMaxScale, m_padlockMinScale, factor);
			m_FlareSprite.transform.localScale = Vector3.Lerp(m_flareMaxScale, m_flareMinScale, factor);
			m_FlareSprite.color = Color.Lerp(Color.white, m_whiteNoAlpha, factor);
			yield return null;
			factor = (Time.realtimeSinceStartup - startTime) / m_padlockScaleDownAnimTime;
		}

		// Both sprites end hidden; the card only shows the padlock again on its next non-awake
		// initialise.
		m_LockedSprite.gameObject.SetActive(false);
		m_FlareSprite.gameObject.SetActive(false);
	}
	
	#endregion
}
