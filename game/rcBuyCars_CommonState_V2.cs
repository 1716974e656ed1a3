/*
 * Holds the widgets every display state of a button shares, such as the title labels, tab sprites,
 * highlight and championship title. It also resolves championship names for the state setters.
 */
using UnityEngine;

public class rcBuyCars_CommonState_V2 : MonoBehaviour {

  string m_localisedComingSoon;
	public GameObject m_HighlightGO;
	public UILabel m_TitleLeftLabel;
	public UILabel m_TitleRightLabel;
	public UISprite m_ButtonSprite;
	public UISprite m_TabSprite;
  public UISprite m_TabRightSprite;
	public UILabel m_ChampionshipTitle;

	public Texture2D m_ClassicTexture;
	public Texture2D m_SpeedwayTexture;
	public Texture2D m_ZalneRenTexture;
    
    public void AwakeManual()
    {
      // Must run before GetChampName is asked for MAX_CHAMPIONSHIPS, since that case returns this
      // cached string.
      m_localisedComingSoon = Localization.Get("COMING_SOON");
      m_TabSprite.gameObject.SetActive(false);
      m_TabRightSprite.gameObject.SetActive(false);
    }

    
	public string GetChampName(rtmChampionships.Championship zChampType, bool zFullName = false)
	{
		//Returns the name for the specific championship
		if(zChampType == rtmChampionships.Championship.MAX_CHAMPIONSHIPS)
		{
			return m_localisedComingSoon;
		}

		// These championships use fixed localisation keys and skip the championship lookup.
		if(zChampType == rtmChampionships.Championship.Champ11_OvalStockTrucks)
		{
			return Localization.Get("GO_RACE_TITLE_3");
		}

		if(zChampType == rtmChampionships.Championship.Champ12_Classic_ME)
		{
			return Localization.Get("GO_RACE_TITLE_4");
		}

		if(zChampType == rtmChampionships.Championship.Champ10_ZalneRenCompactRace)
		{
			return Localization.Get("GO_RACE_TITLE_2");
		}

		rtmChampionship theChamp = rtmGameData.Instance.championships.GetChampionship( (int)zChampType, true );

		// The full name returns the car name as stored. Otherwise the championship name comes back
		// in upper case.
		if(zFullName)
		{
			return theChamp.LocalisedCarName;
		}
		return theChamp.LocalisedName.ToUpper();
	}
}
