/*
 * Shows the unlocked-championship card for a player who owns none of its cars. The awake pass
 * caches localised strings and the title colour. The later pass fills the labels, the wreath
 * texture and its tint, then sets up the flares. Each enable or disable re-layers both flares
 * against the big title's blur sprite and switches them off again. DoUnlock_Coroutine sweeps one
 * flare across the title and one across the buy-cars text, and finishes only when both have
 * stopped.
 */
using System.Collections;
using UnityEngine;

public class rcGoRace_UnlockedNoCarSetter : rcGoRace_BaseSetter_Standard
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
		
		if(zDoAwake)
		{
			m_localisedNewChamp = Localization.Get("TITLE_NEW_CHAMP");
			// The buy-cars text is upper-cased once here, and that cached copy is reused on every
			// later refresh.
			m_localisedBuyCars = Localization.Get("CHAMPIONSHIP_BUY_CARS").ToUpper();
			
			m_ChampTitleLabel.color = m_primaryColour;
		}
		else
		{
			m_BuyCarsLabel.text = m_localisedBuyCars;	
			m_ChampTitleLabel.text = ((rcGoRace_CommonState)m_Common).GetChampName(ChampionshipID, true);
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
	
	/// <summary>
	/// Gives both flares the blur sprite's current depth, so they follow that sprite when the
	/// card's layering changes; each flare is then switched off until an unlock animation runs.
	/// </summary>
	void setFlares()
	{
		m_TopFlare.SetDepth(m_BigTitleBlurSprite.depth);
		m_BottomFlare.SetDepth(m_BigTitleBlurSprite.depth);
		
		m_TopFlare.TurnOff(false);
		m_BottomFlare.TurnOff(false);
	}
	
	#region Animation Handling
	
	// Setting the various actions needed to complete the animation - the actual animating process itself is basically to be done within the rcGo_BaseStateM class.
	public IEnumerator DoUnlock_Coroutine(Camera zCommonCamera)
	{
		// Top Flare - moving from left to right across big heading text.
		Vector3 leftPos = zCommonCamera.WorldToScreenPoint(m_ChampTitleLabel.transform.position);
		// Steps from the label centre in screen space to its left edge. For example, a label 200
		// wide centred at x = 500 gives a start of 400 and an end of 600. width / 2 is integer
		// division, so an odd width rounds down. Both points are mapped back to world space for
		// the flare.
		leftPos -= new Vector3((float)(m_ChampTitleLabel.width / 2), 0, 0);
		Vector3 rightPos = leftPos + new Vector3(m_ChampTitleLabel.width, 0, 0);
		Vector3 newLeftPos = zCommonCamera.ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = zCommonCamera.ScreenToWorldPoint(rightPos);
		m_TopFlare.AnimateFlare(newLeftPos, newRightPos, 0.45f);
		
		// Bottom Flare - moving from left to right across buy cars text.
		leftPos = zCommonCamera.WorldToScreenPoint(m_BuyCarsLabel.transform.position);
		leftPos -= new Vector3((float)(m_BuyCarsLabel.width / 2), 0, 0);
		rightPos = leftPos + new Vector3(m_BuyCarsLabel.width, 0, 0);
		newLeftPos = zCommonCamera.ScreenToWorldPoint(leftPos);
		newRightPos = zCommonCamera.ScreenToWorldPoint(rightPos);
		m_BottomFlare.AnimateFlare(newLeftPos, newRightPos, 0.45f);
		
		// Waits frame by frame until neither flare reports running, so a caller yielding on this
		// coroutine resumes only after both sweeps end.
		while(m_TopFlare.IsFlareRunning || m_BottomFlare.IsFlareRunning)
			yield return null;
	}
	
	#endregion
}
