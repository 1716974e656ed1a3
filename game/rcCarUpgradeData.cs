/*
 * Holds one car upgrade's definition: its costs for sport and race cars, its type, and the
 * facility it requires. Load fills every field from one loaded data row, and the getters then
 * expose those values. Load converts numeric columns with Convert and parses the required facility
 * by its enum name. It resolves the title and description through Localization and finally
 * replaces the race skip cost. IsAvailable is computed live from game data on each read, so its
 * answer follows the player's progress rather than anything loaded. Load must run before the
 * getters return meaningful values.
 */
using UnityEngine;

public class rcCarUpgradeData {

	#region Declarations

	public enum CarUpgradeType
	{
		NONE = 0,
		Power,
		Handling,
		Efficiency,

		MAX
	};

	#endregion Declarations

	#region Members

	private rcCarUpgradeButton.UpgradeID m_upgradeID;

	// Our localisation loads the string based on the current titleID
	private string m_titleID = string.Empty;
	private string m_descriptionID = string.Empty;

	// The originally decided text.
	private string m_originalTitle;

	// We store the localised text here.
	private string m_localisedTitle;
	private string m_localisedDescription;

	private rtmCar.CarTypes m_carType;
	private CarUpgradeType m_upgradeType;

	private int m_softCurrencyCostSport;
	private int m_premiumCurrencyCostSport;

	private int m_softCurrencyCostRace;
	private int m_premiumCurrencyCostRace;

	private int m_skipCostSport;
	private int m_skipCostRace;

	private rcFacility.FacilityType m_requiredFacility;

	#endregion Members
	
	#region Accessors

	public rcCarUpgradeButton.UpgradeID UpgradeID { get { return m_upgradeID; } }

	public string OriginalTitle { get { return m_originalTitle; } }
	public string LocalisedTitle { get { return m_localisedTitle; } }
	public string LocalisedDescription { get { return m_localisedDescription; } }
	public rtmCar.CarTypes CarType { get { return m_carType; } }
	public CarUpgradeType UpgradeType { get { return m_upgradeType; } }
	public int SoftCurrencyCostSport { get { return m_softCurrencyCostSport; } }
	public int PremiumCurrencyCostSport { get { return m_premiumCurrencyCostSport; } }
	public int SkipCostSport { get { return m_skipCostSport; } }
	public int SoftCurrencyCostRace { get { return m_softCurrencyCostRace; } }
	public int PremiumCurrencyCostRace { get { return m_premiumCurrencyCostRace; } }
	public int SkipCostRace { get { return m_skipCostRace; } }
	public rcFacility.FacilityType RequiredFacility { get { return m_requiredFacility; } }
	/// <summary>
	/// NONE means there is no prerequisite. It short-circuits the check, so rtmGameData.Instance is
	/// only consulted when a real facility is required.
	/// </summary>
	public bool IsAvailable
	{
		get
		{
			return this.RequiredFacility == rcFacility.FacilityType.NONE
					|| rtmGameData.Instance.IsFacilityUnlocked(this.RequiredFacility);
		}
	}

	#endregion Accessors

	#region Public

	/// <summary>
	/// Each missing column falls back to "0". Numeric fields then become 0, and enum fields take
	/// their zero value, such as NONE. A non-numeric value makes Convert.ToInt32 throw, and nothing
	/// here catches it.
	/// </summary>
	public void Load(rcMultiTabDataLoader.DataCluster data)
	{
		// Obtain the localisation based on the current asset. We do this in the loader so that we can cache
		// Only the currently selected localisation.
		
		m_upgradeID = (rcCarUpgradeButton.UpgradeID) System.Convert.ToInt32(data.GetValueForKey("UpgradeID", "0"));
		// These are localization keys, not display text. They are kept so the Localization lookups
		// at the end of Load can resolve them.
		m_titleID = System.Convert.ToString(data.GetValueForKey("TitleID", "0"));
		m_descriptionID = System.Convert.ToString(data.GetValueForKey("DescriptionID", "0"));
		m_carType = (rtmCar.CarTypes) System.Convert.ToInt32(data.GetValueForKey("CarType", "0"));
		m_upgradeType = (CarUpgradeType) System.Convert.ToInt32(data.GetValueForKey("UpgradeType", "0"));
		m_softCurrencyCostSport = System.Convert.ToInt32(data.GetValueForKey("SportSoftCost", "0"));
		m_premiumCurrencyCostSport = System.Convert.ToInt32(data.GetValueForKey("SportPremiumCost", "0"));
		m_skipCostSport = System.Convert.ToInt32(data.GetValueForKey("SportSkipCost", "0"));
		m_softCurrencyCostRace = System.Convert.ToInt32(data.GetValueForKey("RaceSoftCost", "0"));
		m_premiumCurrencyCostRace = System.Convert.ToInt32(data.GetValueForKey("RacePremiumCost", "0"));
		m_skipCostRace = System.Convert.ToInt32(data.GetValueForKey("RaceSkipCost", "0"));

		// This column is read as an enum name such as FAC_GYM. The default "0" still parses, as
		// NONE, because Enum.Parse accepts numeric strings. An unknown name throws, and the catch
		// below maps it to NONE.
		string facEnumName = data.GetValueForKey("RequiredFac", "0");
		try
		{
			m_requiredFacility = (rcFacility.FacilityType)System.Enum.Parse(typeof(rcFacility.FacilityType), facEnumName);
		}
		catch
		{
			// Couldn't parse the required enum. We'll use NONE.
			m_requiredFacility = rcFacility.FacilityType.NONE;
		}

		// OriginalTitle keeps the untranslated key, while the localised fields hold the
		// Localization.Get results for the current language.
		m_originalTitle = m_titleID;
		m_localisedTitle = Localization.Get(m_titleID);
		m_localisedDescription = Localization.Get(m_descriptionID);
		
		// The race skip cost is fixed at 1.
		m_skipCostRace = 1;
	}

	#endregion Public
}
