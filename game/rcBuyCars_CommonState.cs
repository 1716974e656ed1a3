/*
 * Holds the shared parts of a championship button and turns a championship into a display name.
 * AwakeManual must run first so the coming-soon text is loaded.
 */
using UnityEngine;

// just holds common elements such as the rollover highlight
public class rcBuyCars_CommonState : MonoBehaviour
{
	public GameObject m_HighlightGO;
	public UILabel m_TitleLeftLabel;
	public UILabel m_TitleRightLabel;
	public UISprite m_ButtonSprite;
	public UISprite m_TabSprite;
	private string m_localisedComingSoon;

	public void AwakeManual()
	{
		m_localisedComingSoon = Localization.Get("COMING_SOON");
	}

	public string GetChampName( rtmChampionships.Championship zChampType, bool zFullName = false )
	{
		// MAX_CHAMPIONSHIPS returns the coming-soon text without looking up a championship.
		// Otherwise the full-name form gives the car name, and the short form is upper-cased.
		if( zChampType == rtmChampionships.Championship.MAX_CHAMPIONSHIPS )
		{
			return m_localisedComingSoon;
		}

		// get championship
		rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship( (int)zChampType, true );

		if( zFullName )
		{
			return champ.LocalisedCarName;
		}
		else
		{
			return champ.LocalisedName.ToUpper();
		}
	}
}
