/// <summary>
/// The ids the staff screens (rcScreen_StaffMember, rcScreen_Hire_StaffMember) read from the
/// "StaffMemberID" cross data to know which staff member to open on. They are the values of
/// StaffMemberInfo.StaffMember.
/// </summary>
public class rcModeStaffMember
{
	public enum StaffMemberID
	{
		eDriver = (int)StaffMemberInfo.StaffMember.Driver,
		eMechanic = (int)StaffMemberInfo.StaffMember.Mechanic,
		eSponsor = (int)StaffMemberInfo.StaffMember.Sponsor
	}
}
