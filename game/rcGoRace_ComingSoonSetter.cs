/*
 * Fills the coming-soon label with localised text once, in the awake pass, after the standard
 * setter's own initialisation has run.
 */
using UnityEngine;

public class rcGoRace_ComingSoonSetter : rcGoRace_BaseSetter_Standard
{
	public UISprite m_CarSprite;
	public UILabel m_ComingSoonLabel;
	
	private string m_localisedComingSoon;
	
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if(zDoAwake)
		{
			m_localisedComingSoon = Localization.Get("COMING_SOON");
			m_ComingSoonLabel.text = m_localisedComingSoon;
		}
		else
		{
		}
	}
}
