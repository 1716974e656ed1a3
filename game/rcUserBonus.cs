/// <summary>
/// Holds a bonus made of remaining uses, a value, a category and a facility type. Save and Load
/// store those four values under profile keys suffixed by the bonus's index. UseBonus spends one
/// use and reports when none are left. The properties are set only by the constructors and Load.
/// </summary>
public class rcUserBonus
{
    // constructors
    public rcUserBonus()
    {
        UsesLeft = 0;
        Value = 0;
        BonusCategory = rcUserBonus.Category.NONE;
        FacilityType = rcFacility.FacilityType.NONE;
    }

    public rcUserBonus(int numUses, int val, Category category, rcFacility.FacilityType facType)
    {
        UsesLeft = numUses;
        Value = val;
        BonusCategory = category;
        FacilityType = facType;
    }

    public enum Category
    {
        Driver,
        Mechanic,
        Sponsor,
        Power,
        Handling,
        Efficiency,
        Stmaina,
        Car,
        NONE
    }
	
	// members and accessors
    public int UsesLeft { get; private set; }
    public Category BonusCategory { get; private set; }
    public rcFacility.FacilityType FacilityType { get; private set; }
    public int Value { get; private set; }

	// member functions

    public bool UseBonus()
    {
        // Returns true once the count reaches zero or below, with no lower bound. For example, 1
        // becomes 0 and returns true, while 0 becomes -1 and also returns true.
        --UsesLeft;

        if (UsesLeft <= 0)
        {
            return true;
        }
        return false;
    }

    // Save/load functions

    public void Save(SaveProfileUtil profile, int index)
    {
        // The index keeps several bonuses apart in one profile, so Load must be called with the
        // same index used when saving.
        profile.AddValue("FacilityUnlockedBonus_UsesLeft" + index.ToString(), UsesLeft);
        profile.AddValue("FacilityUnlockedBonus_Category" + index.ToString(), (int)BonusCategory);
        profile.AddValue("FacilityUnlockedBonus_Type" + index.ToString(), (int)FacilityType);
        profile.AddValue("FacilityUnlockedBonus_Value" + index.ToString(), Value);
    }

    public void Load(LoadProfileUtil profile, int index)
    {
        // Missing keys read as 0, so a missing category loads as Driver (the first enum member),
        // not NONE as in the default constructor.
        UsesLeft = profile.GetValue("FacilityUnlockedBonus_UsesLeft" + index.ToString(), 0);
        BonusCategory = (Category)profile.GetValue("FacilityUnlockedBonus_Category" + index.ToString(), 0);
        FacilityType = (rcFacility.FacilityType)profile.GetValue("FacilityUnlockedBonus_Type" + index.ToString(), 0);
        Value = profile.GetValue("FacilityUnlockedBonus_Value" + index.ToString(), 0);
    }
}
