/// <summary>
/// Carousel item for a locked championship. On awake it records the padlock and flare starting
/// scales and derives their targets: the padlock grows to 1.2x and the flare to 1.8x, and both
/// later shrink to zero. The flare starts hidden as transparent white. Each later initialise
/// restores and shows the padlock, sets the title and wreath, and shows the preview text only while
/// the championship is not unlocked. DoPadlockUnlock_Coroutine plays the unlock in two timed phases
/// and hides both sprites at the end.
/// </summary>
public class rcGoRace_LockedSetter_Champ : rcGoRace_BaseSetter_Champs
{
	public UILabel m_PreviewLabel;
	public UILabel m_ChampTitleLabel;
	public UISprite m_ChampTitleBlurSprite;
	public UISprite m_LockedSprite;
	public UITexture m_WreathTexture;
	public UISprite m_FlareSprite;
	private string m_localisedPreview;
	private string m_localisedRequirements;	
	private UnityEngine.Vector3 m_padlockInitialScale;
	private UnityEngine.Vector3 m_padlockMinScale = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_padlockMaxScale;
	private float m_padlockScaleUpAnimTime = 0.2f;
	private float m_padlockScaleDownAnimTime = 0.3f;
	private UnityEngine.Vector3 m_flareInitialScale;
	private UnityEngine.Vector3 m_flareMinScale = UnityEngine.Vector3.zero;
	private UnityEngine.Vector3 m_flareMaxScale;
	private UnityEngine.Color m_whiteNoAlpha = new UnityEngine.Color(1f, 1f, 1f, 0f);
	
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if (zDoAwake)
		{
			m_localisedPreview = Localization.Get("LABEL_PREVIEW");
			m_ChampTitleLabel.color = m_primaryColour;
			m_WreathTexture.color = m_primaryColour;
			
			m_padlockInitialScale = m_LockedSprite.transform.localScale;
			m_padlockMaxScale = m_padlockInitialScale * 1.2f;
			
			m_FlareSprite.color = m_whiteNoAlpha;
			m_FlareSprite.gameObject.SetActive(false);
			m_flareInitialScale = m_FlareSprite.transform.localScale;
			m_flareMaxScale = m_flareInitialScale * 1.8f;
		}	
		else
		{	
			// Restores the scale and visibility that an earlier unlock animation shrank to zero
			// and hid.
			m_LockedSprite.transform.localScale = m_padlockInitialScale;
			m_LockedSprite.gameObject.SetActive(true);
			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, true);
			m_WreathTexture.mainTexture = m_wreathTexture;
			bool champIsUnlocked = rcObjectMgr.playerSettings.IsChampionshipUnlocked((int)ChampionshipID);
			m_PreviewLabel.text = champIsUnlocked ? string.Empty : m_localisedPreview;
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
	
	public System.Collections.IEnumerator DoPadlockUnlock_Coroutine()
	{
		// realtimeSinceStartup keeps the animation on real time; in the 0.2 s scale-up, after 0.1
		// s the factor is 0.5 and the padlock is at 1.1x its starting scale.
		float startTime = UnityEngine.Time.realtimeSinceStartup;
		float factor = 0f;
		m_FlareSprite.gameObject.SetActive(true);
		while (factor < 1f)
		{
			m_LockedSprite.transform.localScale = UnityEngine.Vector3.Lerp(m_padlockInitialScale, m_padlockMaxScale, factor);
			m_FlareSprite.transform.localScale = UnityEngine.Vector3.Lerp(m_flareInitialScale, m_flareMaxScale, factor);
			m_FlareSprite.color = UnityEngine.Color.Lerp(m_whiteNoAlpha, UnityEngine.Color.white, factor);
			yield return null;
			// The factor is computed after the yield, so the last frame drawn in this phase can be
			// below 1; the next phase starts from the max values anyway.
			factor = (UnityEngine.Time.realtimeSinceStartup - startTime) / m_padlockScaleUpAnimTime;
		}
		
		startTime = UnityEngine.Time.realtimeSinceStartup;
		factor = 0f;
		// Over 0.3 s the padlock shrinks from 1.2x to zero, and the flare shrinks from 1.8x to
		// zero while fading from white to transparent.
		while (factor < 1f)
		{
			m_LockedSprite.transform.localScale = UnityEngine.Vector3.Lerp(m_padlockMaxScale, m_padlockMinScale, factor);
			m_FlareSprite.transform.localScale = UnityEngine.Vector3.Lerp(m_flareMaxScale, m_flareMinScale, factor);
			m_FlareSprite.color = UnityEngine.Color.Lerp(UnityEngine.Color.white, m_whiteNoAlpha, factor);
			yield return null;
			factor = (UnityEngine.Time.realtimeSinceStartup - startTime) / m_padlockScaleDownAnimTime;
		}
		
		// Both sprites are hidden at the end because the last loop frame may not reach exactly
		// zero.
		m_LockedSprite.gameObject.SetActive(false);
		m_FlareSprite.gameObject.SetActive(false);
	}
}
