/// <summary>
/// Data for rcRTMBuyStigPopup, which needs only fixed base defaults.
/// </summary>
public class rcRTMBuyStigPopupData : rcRTMPopupDataBase
{
	public rcRTMBuyStigPopupData()
		: base(false, rcRTMStaffTextureManager.StaffMember.Mechanic, 0, string.Empty, string.Empty)
	{
	}
}
