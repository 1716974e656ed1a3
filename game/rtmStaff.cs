/// <summary>
/// The kinds of staff a team has, with the same values as rtmTeamMember.TeamMemberType (the
/// staff screens receive them as ints).
/// </summary>
public class rtmStaff
{
	public enum StaffType
	{
		Driver = (int)rtmTeamMember.TeamMemberType.Driver,
		Mechanic = (int)rtmTeamMember.TeamMemberType.Mechanic,
		Sponsor = (int)rtmTeamMember.TeamMemberType.Sponsor
	}
}
