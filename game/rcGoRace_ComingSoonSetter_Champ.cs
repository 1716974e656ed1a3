/// <summary>
/// A championship carousel item shown as coming soon; on awake it caches the localised text and
/// puts it on its label.
/// </summary>
public class rcGoRace_ComingSoonSetter_Champ : rcGoRace_BaseSetter_Champs
{
	public UISprite m_CarSprite;
	public UILabel m_ComingSoonLabel;
	private string m_localisedComingSoon;
	
	protected override void initialise(bool zDoAwake)
	{
		base.initialise(zDoAwake);
		
		if (zDoAwake)
		{
			m_localisedComingSoon = Localization.Get("COMING_SOON");
			m_ComingSoonLabel.text = m_localisedComingSoon;
		}
	}
}
