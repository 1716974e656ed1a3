/*
 * Builds the face of an unlocked championship button whose title and main button use the "new"
 * title set, with two flare effects. The awake pass caches uppercase buy and preview strings that
 * the other pass uses, so the awake pass must come first or the button text is null.
 * DoUnlock_Coroutine sweeps one flare across the title label and one across the button text, then
 * waits until both finish.
 */
using UnityEngine;
using System.Collections;

public class rcGoRace_UnlockedNoCarSetter_V2 : rcGoRace_BaseSetter_Champs_V2
{

	public UILabel m_ChampTitleLabel;

	public rcRTMFlare m_TopFlare;
	public rcRTMFlare m_BottomFlare;

	public UILabel m_BigButtonText;

	private string m_localisedBuyCars;
	private string m_localisedPreviewCars;

	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		if (zDoAwake)
		{
			m_localisedBuyCars = Localization.Get("TITLE_BUY_CARS").ToUpper();
			m_localisedPreviewCars = Localization.Get("LABEL_PREVIEW").ToUpper();
			m_ChampTitleLabel.color = m_primaryColour;
		}
		else
		{
			// Starts from the buy text and switches to preview when the championship's cars cannot
			// be bought.
			m_BigButtonText.text = m_localisedBuyCars;
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(ChampionshipID);
			if(!(champ.CanCarsBeBought()))
			{
				m_BigButtonText.text = m_localisedPreviewCars;
			}

			m_ChampTitleLabel.text = m_Common.GetChampName(ChampionshipID, false);

			setFlares();
		}

		if(m_usesWreath)
		{
			m_wreathTexture.SetTextureColour(m_primaryColour);
		}

		TurnOffAllTitles();
		m_Common.m_leftNewSprite.gameObject.SetActive(true);
		m_Common.m_rightNewSprite.gameObject.SetActive(true);
		m_Common.m_leftTitleNew.gameObject.SetActive(true);
		m_Common.m_rightTitleNew.gameObject.SetActive(true);
	}

	protected override void setEnabledState()
	{

		base.setEnabledState();

		TurnOffAllTitles();
		m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_leftNewSprite.gameObject.SetActive(true);
		m_Common.m_leftTitleNew.gameObject.SetActive(true);

	}

	protected override void setDisabledState()
	{

		base.setDisabledState();

		TurnOffAllTitles();
		m_Common.m_leftTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_rightTitleNew.text = m_Common.GetChampName(ChampionshipID, false);
		m_Common.m_leftNewSprite.gameObject.SetActive(true);
		m_Common.m_rightNewSprite.gameObject.SetActive(true);
		m_Common.m_leftTitleNew.gameObject.SetActive(true);
		m_Common.m_rightTitleNew.gameObject.SetActive(true);

	}

	/// <summary>
	/// Puts both flares at the title label's depth before turning them off.
	/// </summary>
	private void setFlares()
	{
		m_TopFlare.SetDepth(m_ChampTitleLabel.depth);
		m_BottomFlare.SetDepth(m_ChampTitleLabel.depth);

		m_TopFlare.TurnOff(false);
		m_BottomFlare.TurnOff(false);
	}

	/// <summary>
	/// Each flare runs from the label's left edge to its right edge. The code projects the label
	/// centre to screen space, moves it left by half the widget width (integer division, so width
	/// 301 moves it 150), adds the full width for the right end, and projects both points back to
	/// world space. For example, a centre at screen x 400 with width 200 gives ends at 300 and 500.
	/// </summary>
	public IEnumerator DoUnlock_Coroutine(Camera zCommonCamera)
	{
		
		Vector3 leftPos = zCommonCamera.WorldToScreenPoint(m_ChampTitleLabel.transform.position);
		
		leftPos -= new Vector3(m_ChampTitleLabel.width / 2, 0.0f, 0.0f);
		Vector3 rightPos = leftPos + new Vector3(m_ChampTitleLabel.width, 0.0f, 0.0f);
		
		Vector3 newLeftPos = zCommonCamera.ScreenToWorldPoint(leftPos);
		Vector3 newRightPos = zCommonCamera.ScreenToWorldPoint(rightPos);
		
		m_TopFlare.AnimateFlare(newLeftPos, newRightPos, 0.45f);
		
		leftPos = zCommonCamera.WorldToScreenPoint(m_BigButtonText.transform.position);
		
		leftPos -= new Vector3(m_BigButtonText.width / 2, 0.0f, 0.0f);
		rightPos = leftPos + new Vector3(m_BigButtonText.width, 0.0f, 0.0f);
		
		newLeftPos = zCommonCamera.ScreenToWorldPoint(leftPos);
		newRightPos = zCommonCamera.ScreenToWorldPoint(rightPos);
		
		m_BottomFlare.AnimateFlare(newLeftPos, newRightPos, 0.45f);

		// Yields each frame until neither flare reports running, so a caller that yields on this
		// coroutine resumes only after both animations end.
		while(m_TopFlare.IsFlareRunning || m_BottomFlare.IsFlareRunning)
		{
			yield return null;
		}

	}
}
