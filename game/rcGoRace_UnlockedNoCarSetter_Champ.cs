/// <summary>
/// Carousel item for an unlocked championship the player has no car for. On awake it caches the
/// localised "new championship" text and the upper-cased buy-cars text, and colours the title. Each
/// later initialise fills in the labels, wreath and colours. Both flares are set to the title blur
/// sprite's depth and turned off on every initialise and state change. DoUnlock_Coroutine sweeps
/// one flare across the title and one across the buy-cars label, and ends when both have stopped.
/// </summary>
public class rcGoRace_UnlockedNoCarSetter_Champ : rcGoRace_BaseSetter_Champs 
{
	public UILabel m_BuyCarsLabel;
	public UILabel m_ChampTitleLabel;
	public UILabel m_NewChampLabel;
	public UISprite m_BigTitleBlurSprite;
	public UITexture m_WreathTexture;
	public rcRTMFlare m_TopFlare;
	public rcRTMFlare m_BottomFlare;
	private string m_localisedNewChamp;
	private string m_localisedBuyCars;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if (zDoAwake)
		{
			m_localisedNewChamp = Localization.Get("TITLE_NEW_CHAMP");
			m_localisedBuyCars = Localization.Get("CHAMPIONSHIP_BUY_CARS").ToUpper();
			m_ChampTitleLabel.color = m_primaryColour;
		}
		else
		{
			m_BuyCarsLabel.text = m_localisedBuyCars;
			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, true);
			m_NewChampLabel.text = m_localisedNewChamp;
			m_WreathTexture.mainTexture = m_wreathTexture;
			m_WreathTexture.color = m_primaryColour;
			setFlares();
		}
	}
	
	protected override void setEnabledState()
	{
		base.setEnabledState();
		setFlares();
	}
	
	protected override void setDisabledState()
	{
		base.setDisabledState();
		setFlares();
	}
	
	private void setFlares()
	{
		// Reads the blur sprite's depth on each call, which comes after the base state setters
		// have run.
		m_TopFlare.SetDepth(m_BigTitleBlurSprite.depth);
		m_BottomFlare.SetDepth(m_BigTitleBlurSprite.depth);
		m_TopFlare.TurnOff(false);
		m_BottomFlare.TurnOff(false);
	}
	
	public System.Collections.IEnumerator DoUnlock_Coroutine(UnityEngine.Camera zCommonCamera)
	{
		const float flareSpeed = 0.45f;
		// Takes the label centre into screen space, steps half the label width left and one full
		// width right to get its ends, then maps both back to world space; a label 200 wide
		// centred at x 500 spans x 400 to 600.
		UnityEngine.Vector3 leftPos = zCommonCamera.WorldToScreenPoint(m_ChampTitleLabel.transform.position);
		leftPos -= new UnityEngine.Vector3(m_ChampTitleLabel.width / 2, 0f, 0f);
		UnityEngine.Vector3 rightPos = leftPos + new UnityEngine.Vector3(m_ChampTitleLabel.width, 0f, 0f);		
		UnityEngine.Vector3 newLeftPos = zCommonCamera.ScreenToWorldPoint(leftPos);
		UnityEngine.Vector3 newRightPos = zCommonCamera.ScreenToWorldPoint(rightPos);				
		m_TopFlare.AnimateFlare(newLeftPos, newRightPos, flareSpeed);
		
		leftPos = zCommonCamera.WorldToScreenPoint(m_BuyCarsLabel.transform.position);
		leftPos -= new UnityEngine.Vector3(m_BuyCarsLabel.width / 2, 0f, 0f);
		rightPos = leftPos + new UnityEngine.Vector3(m_BuyCarsLabel.width, 0f, 0f);		
		newLeftPos = zCommonCamera.ScreenToWorldPoint(leftPos);
		newRightPos = zCommonCamera.ScreenToWorldPoint(rightPos);				
		m_BottomFlare.AnimateFlare(newLeftPos, newRightPos, flareSpeed);
		
		// Yields each frame until neither flare is running, so a caller that yields on this
		// coroutine waits for both.
		while (m_TopFlare.IsFlareRunning || m_BottomFlare.IsFlareRunning)
		{
			yield return null;
		}	
		
	}
}
