/*
 * Describes an unlockable facility: its soft and premium costs, its unlock level, and a bonus that
 * is either passive or activated. Load fills every field from one data row and maps the
 * Passive/Activate text pair onto a single flag. The getters return the loaded values unchanged.
 * IsPremiumFacility is the exception, being derived from the premium cost. FacilityType values
 * also serve as a car upgrade's required facility, where NONE means no requirement.
 */
using UnityEngine;

public class rcFacility {
	#region Declarations
	
	// The facility ID types that will be populated in the game data.
	public enum FacilityType
	{
		NONE = 0,
		FAC_TRANSPORTER,
		FAC_GYM,
		FAC_WORKSHOP,
		FAC_VIP,
		FAC_WIND,
		FAC_RANDD,
		FAC_MANUFAC,
		FAC_TRACK,
		FAC_LOGISTICS,
		FAC_CONTROL_CENTRE,

		MAX, 
	};
	#endregion Declarations.
	
	#region Members

	private FacilityType m_facilityID;
	
	private string m_facilityTitleID = string.Empty;
	private string m_facilityDescriptionID = string.Empty;
	
	private int m_softCurrencyCost;
	private int m_premiumCurrencyCost;
	/// <summary>
	/// The default of 1 only lasts until Load runs. A row without UnlockLevel sets it to 0, and a
	/// negative string makes ToUInt32 throw.
	/// </summary>
	private uint m_unlockLevel = 1;
	
	// Facility bonus information
	private bool m_isPassive = true; // false == activated
	private int m_activationCost;
	private int m_bonusNumUses;
	private int m_bonusValue;
	private int m_displayOrder;
	private string m_spriteID;
	private rcUserBonus.Category m_bonusCategory;
	
	#endregion Members
	
	#region Accessors

	public FacilityType FacilityID { get { return m_facilityID; } }
	
	public string TitleID { get { return m_facilityTitleID; } }
	public string DescriptionID { get { return m_facilityDescriptionID; } }
	public int SoftCurrencyCost { get { return m_softCurrencyCost; } }
	public int PremiumCurrencyCost { get { return m_premiumCurrencyCost; } }
	public uint UnlockLevel { get { return m_unlockLevel; } }
	
	public bool IsPassive { get { return m_isPassive; } }

	public int ActivationCost { get { return m_activationCost; } }
	public int BonusNumUses { get { return m_bonusNumUses; } }
	public int BonusValue { get { return m_bonusValue; } }
	public int DisplayOrder { get { return m_displayOrder; } }
	public string SpriteID { get { return m_spriteID; } }
	public rcUserBonus.Category BonusCategory { get { return m_bonusCategory; } }

	/// <summary>
	/// A facility with a premium cost of 0 reports false. For example, one costing 500 soft and 0
	/// premium is not premium.
	/// </summary>
	public bool IsPremiumFacility { get { return this.PremiumCurrencyCost > 0; } }

	#endregion Accessors

	#region Public

	public void Load(rcGenericDataLoader.DataCluster data)
	{
		m_facilityID = (FacilityType) System.Convert.ToInt32(data.GetValueForKey("FacilityID", "0"));
		
		m_facilityTitleID = System.Convert.ToString(data.GetValueForKey("TitleID", "0"));
		m_facilityDescriptionID = System.Convert.ToString(data.GetValueForKey("DescriptionID", "0"));
		m_softCurrencyCost = System.Convert.ToInt32(data.GetValueForKey("SoftCurrencyCost", "0"));
		m_premiumCurrencyCost = System.Convert.ToInt32(data.GetValueForKey("PremiumCurrencyCost", "0"));
		m_unlockLevel = System.Convert.ToUInt32(data.GetValueForKey("UnlockLevel", "0"));
		
		string passiveStr = System.Convert.ToString(data.GetValueForKey("Passive", "0"));
		string activateStr = System.Convert.ToString(data.GetValueForKey("Activate", "0"));
		// Only the exact pairs Yes/No and No/Yes change the flag. Any other combination, including
		// missing columns (both "0"), leaves it at its current value, which is true on a fresh
		// object.
		if(passiveStr == "Yes" && activateStr == "No")
		{
			m_isPassive = true;
		}
		else if (passiveStr == "No" && activateStr == "Yes")
		{
			m_isPassive = false;
		}
		
		m_activationCost = System.Convert.ToInt32(data.GetValueForKey("ActivationCost", "0"));
		m_bonusNumUses = System.Convert.ToInt32(data.GetValueForKey("BonusNumUses", "0"));
		m_bonusValue = System.Convert.ToInt32(data.GetValueForKey("BonusValue", "0"));
		m_displayOrder = System.Convert.ToInt32(data.GetValueForKey("DisplayOrder", "0"));
		// SpriteID is stored as raw text without conversion, so a row without the column yields
		// the string "0".
		m_spriteID = data.GetValueForKey("SpriteID", "0");
		// The BonusAffects column is numeric and is cast directly to rcUserBonus.Category.
		m_bonusCategory = (rcUserBonus.Category) System.Convert.ToInt32(data.GetValueForKey("BonusAffects", "0"));
	}
	#endregion Public

}
