/// <summary>
/// Keeps three staff members in ranked slots (top, middle, low) plus a race countdown that shows
/// when an event is due. The constructor picks one of three orderings at random, and TopStaffMember
/// and BottomStaffMember move a member into a slot by swapping it with the member already there.
/// FinishedARace counts down, and IncCountdown pushes the next event 2 to 4 races further away.
/// </summary>
public class StaffEventManager
{
	// Use this for initialization
	public StaffEventManager()
	{
		// Each of the three orderings covers about a third of the 0 to 10 range.
		float staffRand = UnityEngine.Random.Range(0f, 10f);

		if (staffRand < 3.33f)
		{
			staffTop = rcRTMStaffTextureManager.StaffMember.Driver;
			staffMid = rcRTMStaffTextureManager.StaffMember.Mechanic;
			staffLow = rcRTMStaffTextureManager.StaffMember.Sponsor;
		}
		else if (staffRand < 6.66f)
		{
			staffTop = rcRTMStaffTextureManager.StaffMember.Mechanic;
			staffMid = rcRTMStaffTextureManager.StaffMember.Sponsor;
			staffLow = rcRTMStaffTextureManager.StaffMember.Driver;
		}
		else
		{
			staffTop = rcRTMStaffTextureManager.StaffMember.Sponsor;
			staffMid = rcRTMStaffTextureManager.StaffMember.Mechanic;
			staffLow = rcRTMStaffTextureManager.StaffMember.Driver;
		}
	}

	/// <summary>
	/// The field initializers run before the constructor body, which always overwrites all three.
	/// </summary>
	public rcRTMStaffTextureManager.StaffMember staffTop;
	public rcRTMStaffTextureManager.StaffMember staffMid = rcRTMStaffTextureManager.StaffMember.Mechanic;
	public rcRTMStaffTextureManager.StaffMember staffLow = rcRTMStaffTextureManager.StaffMember.Sponsor;

	/// <summary>
	/// eventWaiting becomes true only below zero, so from 3 it takes four FinishedARace calls (3 to
	/// -1).
	/// </summary>
	public int countdown = 3;

	public bool eventWaiting 
	{
		get
		{
			return countdown < 0;
		}
	}

	/// <summary>
	/// A swap, e.g. top Driver, mid Mechanic, low Sponsor, then BottomStaffMember(Driver) gives top
	/// Sponsor, mid Mechanic, low Driver.
	/// </summary>
	public void BottomStaffMember (rcRTMStaffTextureManager.StaffMember staffMember)
	{
		if (staffLow != staffMember)
		{
			rcRTMStaffTextureManager.StaffMember tempStaff = staffLow;
			staffLow = staffMember;
			if (staffMid == staffMember)
			{
				staffMid = tempStaff;
			}
			else if (staffTop == staffMember)
			{
				staffTop = tempStaff;
			}
		}
	}
	
	public void TopStaffMember (rcRTMStaffTextureManager.StaffMember staffMember)
	{
		if (staffTop != staffMember)
		{
			rcRTMStaffTextureManager.StaffMember tempStaff = staffTop;
			staffTop = staffMember;
			if (staffMid == staffMember)
			{
				staffMid = tempStaff;
			}
			else if (staffLow == staffMember)
			{
				staffLow = tempStaff;
			}
		}
	}

	public void FinishedARace()
	{
		countdown--;
	}

	public void IncCountdown()
	{
		// Adds 2 with 25% chance, 3 with 50% and 4 with 25%, on top of the current value: from -1,
		// adding 3 gives 2, so three more races until the next event.
		float incRand = UnityEngine.Random.Range(0f, 1f);

		if (incRand < 0.25f)
		{
			countdown = countdown + 2;
		}
		else if (incRand < 0.75f)
		{
			countdown = countdown + 3;
		}
		else
		{
			countdown = countdown + 4;
		}
	}
}
