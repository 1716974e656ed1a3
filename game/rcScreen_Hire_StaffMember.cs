/*
 * Runs the hire screen, which lists drivers, mechanics or sponsors as a horizontal row of buttons
 * and handles the hire popup that opens when one is tapped. When the screen transitions in,
 * Transition reads the staff type, a legend ID and a focus ID from the previous screen's cross
 * data, then applies any tutorial overrides. initialiseScreen then builds the buttons from the
 * list that getStaffMembers returns. Each frame, UpdateManual either handles clicks in an open
 * popup (cash hire, premium hire, cancel) or polls the buttons through checkButtons and
 * selectStaffButton, which record the selection that a later hire click uses. When the outward
 * transition finishes, destroyStaffButtons releases the buttons and their textures, so button
 * creation and teardown must stay paired.
 */
using UnityEngine;
using System.Collections.Generic;

/// //////////////////////////////////////////////////////////
/// NOTE: This is the same Hire UI screen used when you first
/// start the game (when you have no sponsor or driver).
/// //////////////////////////////////////////////////////////

public class rcScreen_Hire_StaffMember : rcModeBase
{	
	/// <summary>
	/// Reset to its start position before buttons are built, then moved so that a requested legend
	/// or focused member is in view.
	/// </summary>
	public UIScrollView m_ScrollView;
	/// <summary>
	/// Parent of every instantiated staff button; createStaffButtons sets each button's local x
	/// offset itself.
	/// </summary>
	public GameObject m_Grid;
	
	/// <summary>
	/// Filled in the same order as the staff list, so index i here matches staffMembers[i] in
	/// createStaffButtons; the focus scrolling depends on that.
	/// </summary>
	private List<rcStaffSelectButton> m_staffButtons;
	/// <summary>
	/// Maps each button to the member it shows; selectStaffButton uses it to look up a tapped
	/// button, and destroyStaffButtons uses it to release textures.
	/// </summary>
	private Dictionary<rcStaffSelectButton, rtmStaffMember> m_staffMemberDictionary;

	/// <summary>
	/// Chosen category: Driver, Mechanic or Sponsor. It is set from cross data or the tutorial
	/// state in Transition, or by doTutorialReset, and it drives getStaffMembers, the page title
	/// and the popup texture type.
	/// </summary>
	private rtmTeamMember.TeamMemberType m_teamMemberType;
	/// <summary>
	/// Set by selectStaffButton once a selectable member is tapped and read by the popup hire
	/// handlers; initialiseScreen sets it back to null.
	/// </summary>
	private rtmTeamMember m_selectedTeamMember;
	/// <summary>
	/// True only while in the HireDriver or ChooseSponsor tutorial. After a hire it sends the
	/// player back to the tutorial flow instead of Screen_StaffMember, and its negation is passed
	/// as the last argument of HireDriver/HireMechanic on a cash hire.
	/// </summary>
	private bool m_exitToTutorial;
	/// <summary>
	/// True in either tutorial state. It picks the tutorial slot mapping and tutorial costs, and it
	/// stops the HasChangedTeamMember flag and sponsor analytics from being set.
	/// </summary>
	private bool m_inTutorial;
	/// <summary>
	/// XP passed to the hire calls. selectStaffButton sets it from GetActiveXP for sponsors and
	/// from TutorialXP or XP for drivers and mechanics.
	/// </summary>
	private int m_selectedXP = 0;
	/// <summary>
	/// Slot index 0, 1 or 2 passed to TutorialCashCost and TutorialXP; selectStaffButton derives it
	/// from the tutorial ID or the experience level.
	/// </summary>
	private int m_selectedID;
	/// <summary>
	/// Sponsor ID recorded when entering the ChooseSponsor tutorial; UpdateManual finishes that
	/// tutorial once playerSettings.sponsorID differs from it.
	/// </summary>
	private int m_startSponsorID;

	// Legend the player is hiring
	private int legendIdToShow = -1;
	/// <summary>
	/// Set when the previous screen passed a LegendId. getStaffMembers then picks that legend by ID
	/// instead of a random one, and createStaffButtons scrolls toward the end of the row.
	/// </summary>
	private bool showSpecificLegend = false;

	// Focus the player just bought
	private int focusIdToShow = -1;

	// Localised strings
	private string m_localisedBtnOk;
	/// <summary>
	/// The three page titles are picked by getLocalisedPageTitle according to m_teamMemberType.
	/// </summary>
	private string m_localisedDriverPageTitle;
	private string m_localisedMechanicPageTitle;
	private string m_localisedSponsorPageTitle;
	/// <summary>
	/// Format string whose first placeholder is filled with the locked sponsor's UnlockLevel.
	/// </summary>
	private string m_localisedSponsorUnavailable;
	/// <summary>
	/// Holds the raw key "TITLE_LOCKED" rather than looked-up text; it is passed as the popup title
	/// in the same way the ChooseSponsor popup passes "STATS_SPONSOR".
	/// </summary>
	private string m_originalLocked;
	/// <summary>
	/// Shown as the price text on any button whose cost works out to zero.
	/// </summary>
	private string m_localisedFree;
	/// <summary>
	/// Returned as the page title whenever the tutorial state is ChooseSponsor, whatever
	/// m_teamMemberType is.
	/// </summary>
	private string m_chooseSponsorTutorialPageTitle;

	// Bonus drivers
	private rtmStaffMember stig = new rtmDriverStig();

	///
	/// Mode ID override
	///
	protected override rcModeBase.Mode GetMode()
	{
		// Identifies this screen to the mode system; other screens reach it through this value.
		return rcModeBase.Mode.Screen_Hire_StaffMember;
	}

	protected override string GetLayerName ()
	{
		// Name of the scene layer that holds this screen's UI.
		return "Layer_Screen_Hire_StaffMember";
	}

	/// <summary>
	/// IDs of the three tutorial staff members; selectStaffButton maps ID 1 to slot 0, ID 2 to slot
	/// 1 and every other ID to slot 2.
	/// </summary>
	public static int TutorialStaffId1 { get { return 1; } }
	public static int TutorialStaffId2 { get { return 2; } }
	public static int TutorialStaffId3 { get { return 3; } }

	/// <summary>
	/// Appends a focused or bonus member to the list for its experience level, skipping it if that
	/// list already contains it. This prevents a duplicate button when the random pick already
	/// included it. Members at any other level, such as Legend, are not added by this method.
	/// </summary>
	private void AddFocusStaff( rtmStaffMember staffMember, List<rtmStaffMember> rookies, List<rtmStaffMember> intermediates, List<rtmStaffMember> experts )
	{
		// Make sure to add the owned staff member at the correct location in the list
		if( staffMember.Experience == rtmTeamMember.ExperienceLevel.Rookie && !rookies.Contains( staffMember ) )
		{
			// Rookies
			rookies.Add( staffMember );
		}
		// Experience holds a single level, so at most one of these three checks matches.
		if( staffMember.Experience == rtmTeamMember.ExperienceLevel.Intermediate && !intermediates.Contains( staffMember ) )
		{
			// Intermediates
			intermediates.Add( staffMember );
		}
		if( staffMember.Experience == rtmTeamMember.ExperienceLevel.Expert && !experts.Contains( staffMember ) )
		{
			// Experts
			experts.Add( staffMember );
		}
	}

    // outputs the list of staff members available for hire
    private List<rtmStaffMember> getStaffMembers()
    {
        // Not yet ordered per experience level, for randomisation purposes
        List<rtmStaffMember> rookies = new List<rtmStaffMember>();            
        // These per-level lists are merged and re-sorted at the end, so their own order only
        // affects which members get picked.
        List<rtmStaffMember> intermediates = new List<rtmStaffMember>();      
        List<rtmStaffMember> experts = new List<rtmStaffMember>();            

        // Fully ordered list
        List<rtmStaffMember> staffMembers = new List<rtmStaffMember>();

        // For cycling through staff members to pick a couple of each XP level
        rtmStaffMember legend = null;
        // Counts members taken at the current level; each loop stops at two, and the counter is
        // set back to zero before the next level.
        int count = 0;

        // Get a list of the available staff which is not the player's current member
        bool isTutorial = rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.HireDriver) ||
            rcTutorialController.Instance().IsOnTutorial(rcTutorialController.TutorialState.ChooseSponsor);

        // isTutorial is true in the HireDriver or ChooseSponsor tutorial state. It lifts the
        // two-per-level cap on rookie drivers and turns off shuffling for the higher driver
        // levels.
        switch (m_teamMemberType)
        {
            case rtmTeamMember.TeamMemberType.Driver:
                List<rtmDriver> driverList;            

                // Get rookies
                driverList = rtmGameData.Instance.drivers.GetDriversWithExperience(rtmTeamMember.ExperienceLevel.Rookie);
                // Rookie drivers are shuffled even in the tutorial, but there the cap below does
                // not apply, so every rookie except the current driver is added.
                driverList.Shuffle();
                foreach (rtmDriver driver in driverList)
                {
                    // Skips the player's current driver, which is read from userTeam.Driver, so
                    // the team must have a driver assigned here.
                    if (driver.ID != rtmGameData.Instance.user.userTeam.Driver.ID)
                    {
						rookies.Add((rtmStaffMember)driver);
                        count++;
                        // Outside the tutorial only two rookies are kept; with five eligible
                        // rookies, the first two after the shuffle are added and the loop breaks.
                        if (!isTutorial && count == 2)
                        {
                            count = 0;
                            break;
                        }
                    }
                }

                // Get intermediates
                count = 0;
                // Intermediate drivers keep their stored order in the tutorial, so the same first
                // two are offered every time; outside it, two random ones are offered.
                driverList = rtmGameData.Instance.drivers.GetDriversWithExperience(rtmTeamMember.ExperienceLevel.Intermediate);
                // Shuffle if we're not in the tutorial
                if (!isTutorial)
                {
                    driverList.Shuffle();
                }
                foreach (rtmDriver driver in driverList)
                {
                    // Skips the current driver; a skipped entry does not count toward the two.
                    if (driver.ID != rtmGameData.Instance.user.userTeam.Driver.ID)
                    {
						intermediates.Add((rtmStaffMember)driver);
                        count++;
                        if (count == 2)
                        {
                            count = 0;
                            break;
                        }
                    }
                }

                // Get experts
                count = 0;
                // Experts follow the same rule as intermediates: shuffled outside the tutorial and
                // capped at two in every case.
                driverList = rtmGameData.Instance.drivers.GetDriversWithExperience(rtmTeamMember.ExperienceLevel.Expert);
                if (!isTutorial)
                {
                    driverList.Shuffle();
                }
                foreach (rtmDriver driver in driverList)
                {
                    if (driver.ID != rtmGameData.Instance.user.userTeam.Driver.ID)
                    {
						experts.Add((rtmStaffMember)driver);
                        count++;
                        if (count == 2)
                        {
                            count = 0;
                            break;
                        }
                    }
                }

                // Get Legend
                driverList = rtmGameData.Instance.drivers.GetDriversWithExperience(rtmTeamMember.ExperienceLevel.Legend);
                // At most one legend driver is offered; its shuffle is also skipped in the
                // tutorial.
                if (!isTutorial)
                {
                    driverList.Shuffle();
                }
                // Without a requested legend, the first entry that is not the current driver is
                // used. With one, the entry whose ID matches legendIdToShow is used, without the
                // current-driver check. If nothing matches, legend stays null and no legend button
                // appears.
                if (!showSpecificLegend)
                {
                    foreach (rtmDriver driver in driverList)
                    {
                        if (driver.ID != rtmGameData.Instance.user.userTeam.Driver.ID)
                        {
                            legend = driver;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (rtmDriver driver in driverList)
                    {
                        if (driver.ID == legendIdToShow)
                        {
                            legend = driver;
                            break;
                        }
                    }
                }

				// Add drivers to focus on on this screen
				rtmDriver focusDriver = null;
				// A member the player just bought may not have been among the two picked for its
				// level, so it is fetched by ID and added to its level's list when missing.
				if( focusIdToShow != -1 )
				{
					focusDriver = rtmGameData.Instance.drivers.GetDriver(focusIdToShow);
					AddFocusStaff(focusDriver, rookies, intermediates, experts);
				}

                // Add stig
                if( rcObjectMgr.playerSettings.SeenStigTutorial )
                {
                    // The bonus driver is offered only after the player has seen the Stig
                    // tutorial. The same field instance is added on every rebuild, which lets
                    // selectStaffButton recognise it by reference.
                    AddFocusStaff(stig, rookies, intermediates, experts);
                }
                break;
            // Mechanics follow the driver rules except that every level is shuffled and capped at
            // two regardless of the tutorial state, and no bonus member is added.
            case rtmTeamMember.TeamMemberType.Mechanic:
                List<rtmMechanic> mechList;     
       
				// Get rookies
                mechList = rtmGameData.Instance.mechanics.GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel.Rookie);
                mechList.Shuffle();
                foreach (rtmMechanic mech in mechList)
                {
                    // Skips the current mechanic, read from userTeam.Mechanic.
                    if (mech.ID != rtmGameData.Instance.user.userTeam.Mechanic.ID)
                    {
						rookies.Add((rtmStaffMember)mech);
                        count++;
                        if (count == 2)
                        {
                            count = 0;
                            break;
                        }
                    }
                }

                // Get intermediates
                count = 0;
                mechList = rtmGameData.Instance.mechanics.GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel.Intermediate);
                mechList.Shuffle();
                foreach (rtmMechanic mech in mechList)
                {
                    if (mech.ID != rtmGameData.Instance.user.userTeam.Mechanic.ID)
                    {
						intermediates.Add((rtmStaffMember)mech);
                        count++;
                        if (count == 2)
                        {
                            count = 0;
                            break;
                        }
                    }
                }

                // Get experts
                count = 0;
                mechList = rtmGameData.Instance.mechanics.GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel.Expert);
                mechList.Shuffle();
                foreach (rtmMechanic mech in mechList)
                {
                    if (mech.ID != rtmGameData.Instance.user.userTeam.Mechanic.ID)
                    {
						experts.Add((rtmStaffMember)mech);
                        count++;
                        if (count == 2)
                        {
                            count = 0;
                            break;
                        }
                    }
                }

                // Get Legend
                mechList = rtmGameData.Instance.mechanics.GetMechanicsWithExperience(rtmTeamMember.ExperienceLevel.Legend);
                // The legend mechanic list is shuffled in every case, so without a requested
                // legend the choice is random even in the tutorial.
                mechList.Shuffle();
                
                if (!showSpecificLegend)
                {
                    foreach (rtmMechanic mech in mechList)
                    {
                        if (mech.ID != rtmGameData.Instance.user.userTeam.Mechanic.ID)
                        {
                            legend = mech;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (rtmMechanic mech in mechList)
                    {
                        if (mech.ID == legendIdToShow)
                        {
                            legend = mech;
                            break;
                        }
                    }
                }

				// Add mechanics to focus on on this screen
				rtmMechanic focusMech = null;
				if( focusIdToShow != -1 )
				{
					// Fetches the bought mechanic by ID and adds it to its level if it is not
					// already listed.
					focusMech = rtmGameData.Instance.mechanics.GetMechanic(focusIdToShow);
					AddFocusStaff(focusMech, rookies, intermediates, experts);
				}
                break;

            // Sponsors are grouped by expectation level rather than experience. Every sponsor
            // except the current one is included, with no cap, no shuffle and no legend.
            case rtmTeamMember.TeamMemberType.Sponsor:
                List<rtmSponsor> sponsorList;                

                // Get rookies
                sponsorList = rtmGameData.Instance.sponsors.GetSponsorForExpectation(rtmTeamMember.ExperienceLevel.Rookie);
                // Skips the sponsor the team currently has.
                foreach (rtmSponsor sponsor in sponsorList)
                    if (sponsor.ID != rtmGameData.Instance.user.userTeam.Sponsor.ID)
                        rookies.Add(sponsor);

                // Get intermediates
                sponsorList = rtmGameData.Instance.sponsors.GetSponsorForExpectation(rtmTeamMember.ExperienceLevel.Intermediate);
                foreach (rtmSponsor sponsor in sponsorList)
                    if (sponsor.ID != rtmGameData.Instance.user.userTeam.Sponsor.ID)
						intermediates.Add((rtmStaffMember)sponsor);

                // Get experts
                sponsorList = rtmGameData.Instance.sponsors.GetSponsorForExpectation(rtmTeamMember.ExperienceLevel.Expert);
                foreach (rtmSponsor sponsor in sponsorList)
                    if (sponsor.ID != rtmGameData.Instance.user.userTeam.Sponsor.ID)
						experts.Add((rtmStaffMember)sponsor);
                break;
        }

        // Populate list
        staffMembers.AddRange(rookies);
        staffMembers.AddRange(intermediates);
        staffMembers.AddRange(experts);
        if (legend != null)
            staffMembers.Add(legend);

		// Sponsors are ordered by DisplayOrder; the cast to rtmSponsor holds because only sponsors
		// were collected in this branch.
		if( m_teamMemberType == rtmTeamMember.TeamMemberType.Sponsor )
		{
			staffMembers.Sort(delegate(rtmStaffMember sponsor1, rtmStaffMember sponsor2) { 
				return ((rtmSponsor)sponsor1).DisplayOrder.CompareTo(((rtmSponsor)sponsor2).DisplayOrder);
				}
			);
		}
		else
		{
			// Order by ID (lowest to highest)
			staffMembers.Sort(delegate(rtmStaffMember staff1, rtmStaffMember staff2) { return staff1.ID.CompareTo(staff2.ID); });			
		}
        // Drivers and mechanics end up ordered by ascending ID, which replaces the level grouping
        // built by AddRange. For example, picks with IDs 7, 2, 12 and legend 5 come out as 2, 5,
        // 7, 12.
        return staffMembers;
    }
	
	// Creating the staff select buttons
	private void createStaffButtons()
	{	
		// Created lazily because destroyStaffButtons sets both collections to null, so each
		// rebuild after a teardown starts from fresh ones.
		if( m_staffButtons == null )
		{
			m_staffButtons = new List<rcStaffSelectButton>();
		}
		
		if( m_staffMemberDictionary == null )
		{
			m_staffMemberDictionary = new Dictionary<rcStaffSelectButton, rtmStaffMember>();
		}
		
	    List<rtmStaffMember> staffMembers = getStaffMembers();
	
		// Reset scrollview
	    m_ScrollView.transform.localPosition = Vector3.zero;
	    // The scroll view is reset before buttons are placed so that the MoveRelative offsets
	    // below are measured from the start of the row.
	    m_ScrollView.ResetPosition();		
		
		// Create the staff buttons
		Object staffButtonPrefab = Resources.Load("SystemPrefabs/StaffSelectButton");
		
		// Running x offset: each button is placed at the current value, which then grows by that
		// button's Width plus 20. With 200-wide buttons, they sit at 0, 220 and 440.
		float width = 0;
		
		for(int i = 0; i < staffMembers.Count; ++i)
		{	
			GameObject staffButtonObject = (GameObject)Instantiate(staffButtonPrefab);
			staffButtonObject.transform.parent = m_Grid.transform;
			staffButtonObject.transform.localScale = Vector3.one;
			staffButtonObject.transform.localPosition = new Vector3(width, 0, 0);
			
			rcStaffSelectButton staffSelectButton = staffButtonObject.GetComponent<rcStaffSelectButton>();
						
			// Legends can only be bought with premium currency, so their price comes from
			// PremiumCost and SetButton receives false for the cash flag.
			bool premiumOnly = staffMembers[i].Experience == rtmTeamMember.ExperienceLevel.Legend;
			string name = staffMembers[i].Name;
			int purchaseCost = premiumOnly ? staffMembers[i].PremiumCost : staffMembers[i].CashCost;
			string priceString = string.Empty;
			
			int xpForShow = staffMembers[i].XP;    
			
			int startingLvl;
			float startingLvlProgress;
				
			// In the HireDriver tutorial the first three buttons (after the ID sort) are free and
			// show ratings from TutorialStaffRatings[0..2], so that table needs at least three
			// entries.
			if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.HireDriver && i < 3)
			{
				purchaseCost = 0;		
				xpForShow = rtmGameData.Instance.gameValues.TutorialStaffRatings[i];			
				startingLvl = staffMembers[i].GetLevelForXP(xpForShow);
				// The progress value is the result of GetActiveForXPAsPercentage minus the level;
				// if that returns 3.4 for level 3, the bar gets 0.4.
				startingLvlProgress = staffMembers[i].GetActiveForXPAsPercentage(xpForShow) - startingLvl;				
			}
			else
			{
				startingLvl = staffMembers[i].GetLevelForXP(staffMembers[i].XP);
				// Outside the tutorial, the level and bar come from the member's own XP; xpForShow
				// is left unused on this path.
				startingLvlProgress = staffMembers[i].GetActiveForXPAsPercentage(staffMembers[i].XP) - startingLvl;				
			}			
			
			// Remove levelbar for sponsors
			if (m_teamMemberType == rtmTeamMember.TeamMemberType.Sponsor)
			{
				// Sponsors have no levels, so the progress bar and the child named "LvlLbl" are
				// hidden; the prefab must contain both, otherwise this throws.
				staffButtonObject.GetComponentInChildren<rcRTMProgressBar>().gameObject.SetActive(false);
				staffButtonObject.transform.Find("LvlLbl").gameObject.SetActive(false);
			}
			
			// Create Description String
			priceString = purchaseCost != 0 ? purchaseCost.ToString() : m_localisedFree;
			
			// just use setter for these, the bar would be better inside a seperate script    
			Texture avatarTexture = staffMembers[i].AcquireTexture();
			// The avatar texture is acquired here for every button and released in
			// destroyStaffButtons through the dictionary.
			staffSelectButton.SetButton(name, priceString, !premiumOnly, startingLvl.ToString(), startingLvlProgress, avatarTexture, staffMembers[i]);
			
			m_staffButtons.Add(staffSelectButton);
			// Adding the same button twice would throw, but each instantiated button is a new key.
			m_staffMemberDictionary.Add(staffSelectButton, staffMembers[i]);
			
			// Add next button width
			width += staffSelectButton.Width + 20.0f;
		}

        // buttonWidth is the spacing between the first two buttons, so at least two buttons must
        // exist. drag is how many buttons fit across Screen.width, and limit is the row length
        // minus one screen of buttons plus a tenth of a button. With spacing 220, screen 1100 and
        // 8 buttons, limit = 1760 - 1100 + 22 = 682.
        if(showSpecificLegend)
        {
            // Find button width and how many buttons the ui screen covers.
            float buttonWidth = m_staffButtons[1].transform.localPosition.x - m_staffButtons[0].transform.localPosition.x;

            float screenWidth = (float)Screen.width;

            float drag = (screenWidth / buttonWidth);

            float limit = (buttonWidth * m_staffButtons.Count) - (drag * buttonWidth) + (buttonWidth * 0.1f);

            // Position list of staff so the legend is in front of the player's eyes
            m_ScrollView.MoveRelative(new Vector3(-limit, 0, 0));

			// No need to highlight here, the player has been taken to the legend hiring screen
			commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
        }
		else if( focusIdToShow != -1 )
		{
			// Find button width and how many buttons the onscreen area covers.
            float buttonWidth = m_staffButtons[1].transform.localPosition.x - m_staffButtons[0].transform.localPosition.x;

            float screenWidth = (float)Screen.width;

            float drag = (screenWidth / buttonWidth);

            // Computed as in the legend case, but here it only caps how far the row scrolls.
            float limit = (buttonWidth * m_staffButtons.Count) - (drag * buttonWidth) + (buttonWidth * 0.1f);

			// Stays 0 if the focused ID is not in the list, so the row then stays at its first
			// button.
			int buttonIndex = 0;
			for( int i = 0; i < staffMembers.Count; ++i )
			{
				if( staffMembers[i].ID == focusIdToShow )
				{
					buttonIndex = i;
					break;
				}
			}

            // Position list of staff so the focus is in front of the player's eyes
			float pos = m_staffButtons[buttonIndex].transform.localPosition.x;
			// Scrolls by the focused button's x but never past limit; a button at x = 1320 with
			// limit 682 scrolls the row by 682.
			if( pos > limit ) // Don't over-extend scroll
			{
				pos = limit;
			}
            m_ScrollView.MoveRelative(new Vector3(-pos, 0, 0 ));

			// No need to highlight here, the player has been taken to the driver or mechanic hiring screen
			commonScreenUI.mainButtonGrid.EnableAllButtons(rcRTMMainButtonGrid.MainMenuBarButtons.Staff);
		}
	}
	
	/// <summary>
	/// Releases the textures held by each button and its member, then destroys the buttons. The
	/// collections are set to null at the end, so createStaffButtons must have run since the
	/// previous call.
	/// </summary>
	private void destroyStaffButtons()
	{
		// detroy textures
		foreach (KeyValuePair<rcStaffSelectButton, rtmStaffMember> entry in m_staffMemberDictionary)
        {			
			entry.Key.DestroyAvatarTex();
			entry.Value.ReleaseTextures();			
        }
		
		m_staffMemberDictionary.Clear();
		m_staffMemberDictionary = null;
		
		for(int i = 0; i < m_staffButtons.Count; ++i)
		{
			Destroy(m_staffButtons[i].gameObject);
		}
		m_staffButtons.Clear();
		m_staffButtons = null;
	}
	
	/// <summary>
	/// Switches between the driver and mechanic lists and rebuilds the row. The title is refreshed
	/// afterwards because getLocalisedPageTitle reads the new m_teamMemberType.
	/// </summary>
	private void doTutorialReset (bool zForDriver)
	{
		if (zForDriver)
		{
			m_teamMemberType = rtmTeamMember.TeamMemberType.Driver;			
		}
		else
		{
			m_teamMemberType = rtmTeamMember.TeamMemberType.Mechanic;	
		}
		
		destroyStaffButtons();
		
		initialiseScreen();

		commonScreenUI.SetPageTitle(getLocalisedPageTitle());
		
	}	

    // Update once per frame
    public override void UpdateManual(float zRealDT, float zDT)
    {
        // The base class update runs first; the rest of this method handles input only while the
        // screen is fully active.
        base.UpdateManual(zRealDT, zDT);

        // While the screen is still transitioning, only the automatic transition is advanced.
        if (FullyActive)
        {
            // Buttons are unselected every frame while a popup is up, so a tap behind the popup
            // never queues a selection.
            if(commonScreenUI.PopupWindowActive)
            {
                // Deselect all staff selection buttons
                foreach(rcStaffSelectButton button in m_staffButtons )
                {
                    button.Unselect();
                }
                
                // Only capture buton clicks if popup is on-screen
                if(commonScreenUI.PopupWindowFullyActive)
                {
                    // Handle popup window OK button click
                    if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.TutorialConfirm))
                    {
                        // Handle button Sfx
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

                        // hide the window
                        commonScreenUI.DismissPopupWindow();
                    }

                    // Handle popup window Cash hire click
                    if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HirePersonCash))
                    {
                        // Handle button Sfx
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

                        // hide the window
                        commonScreenUI.DismissPopupWindow();

						// The tutorial premium sponsor is slightly random, so we need to be more clever with the cost
						
						bool success = true;
											
						// Uses the member recorded by selectStaffButton; the sponsor branch below
						// casts it to rtmSponsor.
						rtmStaffMember staffMember = (rtmStaffMember)m_selectedTeamMember;
						// Only tutorial rookies get the slot-based tutorial price; every other
						// member uses CashCost.
						bool onStaffTutorial = m_inTutorial && staffMember.Experience == rtmTeamMember.ExperienceLevel.Rookie;
						int purchaseCost = onStaffTutorial ? staffMember.TutorialCashCost(m_selectedID) : staffMember.CashCost;
						
                        // Sponsors are charged and hired through a separate branch below.
                        if (m_selectedTeamMember.TeamMember != rtmTeamMember.TeamMemberType.Sponsor)
                        {
                            // A price equal to the soft currency balance is allowed; anything
                            // above it marks the purchase as failed without hiring.
                            if ( purchaseCost <= ProfileManager.Instance().purseManager.PlayerSoftCurrency )
                            {
								if(staffMember.TeamMember == rtmTeamMember.TeamMemberType.Driver)
						        {				
									// The last argument is false during the tutorial and true
									// otherwise.
									rtmGameData.Instance.HireDriver((rtmDriver)staffMember, purchaseCost, 0, m_selectedXP, !m_exitToTutorial);
						        }
						        else
						        {
									rtmGameData.Instance.HireMechanic((rtmMechanic)staffMember, purchaseCost, 0, m_selectedXP, !m_exitToTutorial);
						        }
					
								// The HasChangedTeamMember flag is set only for hires outside the
								// tutorial.
								if (!m_inTutorial)
								{
									rcObjectMgr.playerSettings.HasChangedTeamMember = 1;
								}
								
								// The profile is saved before leaving the screen so the hire
								// persists.
								ProfileManager.Instance().Save(false);
								
								if(!m_exitToTutorial)
								{
	                             	// Stores 0 when the staff type's enum value is 0 and 1
	                             	// otherwise, under the same key that Transition maps to Driver
	                             	// and Mechanic.
	                             	gameController.AddCrossData("StaffMemberID", (int)staffMember.TeamMember == 0 ? 0 : 1);
	                             	StartAutoTrans(Mode.Screen_StaffMember, false, 0.5f, false);
								}
								else
								{
									// end the tutorial
									rcTutorialController.Instance().CompleteCurrentTutorial();
									// The tutorial is completed first, so CurrentMode below
									// already gives the mode that follows it; the black screen
									// then moves there without waiting.
									rcObjectMgr.fuseManager.PostUserFunnelEvent("End Hire Driver", false);
									gameController.AddCrossData("Screen_After_Black" , rcTutorialController.Instance().CurrentMode);
									gameController.AddCrossData("Black_Wait_Time" , 0.0f);
									StartAutoTrans(Mode.Screen_Black, false, 0.5f, false);
								}
	                        }
                            else
                            {
                                // Puchase failed because of insufficient funds
								success = false;
                            }

                        }
						else
						{
							// Buy sponsor
							if ( purchaseCost <= ProfileManager.Instance().purseManager.PlayerSoftCurrency )
							{
								// Hiring a sponsor does not leave the screen. In the ChooseSponsor
								// tutorial, the sponsorID check in the non-popup branch handles
								// completion.
								rtmGameData.Instance.HireSponsor((rtmSponsor)staffMember, m_selectedXP);
                                // The sponsor name is read from the team after the hire, so the
                                // event reports the new sponsor.
                                FuseSDK.RegisterEvent("shop", "ChangeSponsor", rtmGameData.Instance.user.userTeam.Sponsor.Name, "Count", 1);
                                if (!m_inTutorial)
                                {
                                    // The analytics event is skipped in the tutorial; the tutorial
                                    // path logs FirstSponsor instead.
                                    rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChangeSponsor", rtmGameData.Instance.user.userTeam.Sponsor.Name, 0);
                                }
							}
							else
                            {
                                // Puchase failed because of insufficent funds
								success = false;
                            }

						}
                        // log attempting to buy item
                        rcObjectMgr.eventHub.AttemptedToBuy(rcRTMEventHub.PurchaseType.staff, success, true, staffMember.TeamMember, staffMember.Name, purchaseCost);
                    }

                    // Handle popup window Premium hire click
                    else if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.HirePersonPremium))
                    {
                        // Handle button Sfx
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

                        // hide the window
                        commonScreenUI.DismissPopupWindow();

						// A premium hire charges PremiumCost with zero cash; the tutorial price
						// and slot are not used here.
						if (m_selectedTeamMember.TeamMember != rtmTeamMember.TeamMemberType.Sponsor)
                        {
							
							bool success = true;
							
							rtmStaffMember staffMember = (rtmStaffMember)m_selectedTeamMember;
							
	                        // Succeeds when PremiumCost is at most the premium balance.
	                        if( staffMember.PremiumCost <= ProfileManager.Instance().purseManager.PlayerPremiumCurrency )
	                        {
								if(staffMember.TeamMember == rtmTeamMember.TeamMemberType.Driver)
						        {				
									// Unlike the cash path, the last argument is always true.
									rtmGameData.Instance.HireDriver((rtmDriver)staffMember, 0, staffMember.PremiumCost, m_selectedXP, true);
						        }
						        else
						        {
									rtmGameData.Instance.HireMechanic((rtmMechanic)staffMember, 0, staffMember.PremiumCost, m_selectedXP, true);
						        }
						
								if (!m_inTutorial)
								{
									rcObjectMgr.playerSettings.HasChangedTeamMember = 1;
								}
								
								ProfileManager.Instance().Save(false);
								
								// handle this screen's progress when exiting
								if (m_exitToTutorial)
								{
									// end the tutorial
									rcTutorialController.Instance().CompleteCurrentTutorial();
									rcObjectMgr.fuseManager.PostUserFunnelEvent("End Hire Driver", false);
									// A tutorial premium hire goes straight to the tutorial's next
									// mode without the black screen.
									StartAutoTrans(rcTutorialController.Instance().CurrentMode, false, 0.5f, false);
									
								}
								else
								{
	                            	// hire the premium staff member
	                            	gameController.AddCrossData("StaffMemberID", (int)staffMember.TeamMember == 0 ? 0 : 1);
	                            	StartAutoTrans(Mode.Screen_StaffMember, false, 0.5f, false);
								}
	                        }
	                        else
	                        {
	                            // Puchase failed because of insufficient funds
								success = false;
	                        }
	                        // log attempting to buy item
	                        rcObjectMgr.eventHub.AttemptedToBuy(rcRTMEventHub.PurchaseType.staff, success, false, staffMember.TeamMember, staffMember.Name, staffMember.PremiumCost);
						}
						else
						{
							// buy sponsor premium
							rtmGameData.Instance.HireSponsor((rtmSponsor)m_selectedTeamMember, m_selectedXP);
						
							// hire the premium sponsor
	                        gameController.AddCrossData("StaffMemberID", 2);
	                        // The sponsor premium path hires without a currency check and passes
	                        // 2, the Sponsor value in Transition's mapping.
	                        StartAutoTrans(Mode.Screen_StaffMember, false, 0.5f, false);
						}
                    }

                    // popup window cancelled
                    else if(commonScreenUI.OnClicks.Contains(rcRTMButton.eButton.PopupWindow_Single) || Input.GetKeyDown(KeyCode.Escape))
                    {
                        // Handle button Sfx
                        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_SELECT");

                        // hide the window
                        commonScreenUI.DismissPopupWindow();
                    }
                }

            }
            else
            {
                // Relies on the tutorial state order: the common menu buttons respond only once
                // the player is past ChooseSponsor.
                if (rcTutorialController.Instance().CurrentTutorialState > rcTutorialController.TutorialState.ChooseSponsor) 
                {
                    DoCommonButtons();
                }

                // Completes the sponsor tutorial as soon as the saved sponsor ID differs from the
                // one recorded on entry, which happens once a sponsor has been hired.
                if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.ChooseSponsor &&
                    rcObjectMgr.playerSettings.sponsorID != m_startSponsorID)
                {
                    FuseSDK.RegisterEvent("shop", "FirstSponsor", rtmGameData.Instance.user.userTeam.Sponsor.Name, "Count", 1);
                    rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "FirstSponsor", rtmGameData.Instance.user.userTeam.Sponsor.Name, 0);
                    rcTutorialController.Instance().CompleteCurrentTutorial();
                    rcObjectMgr.fuseManager.PostUserFunnelEvent("End Choose Sponsor", false);
			        // CompleteCurrentTutorial has already run, so CurrentMode is the mode that
			        // follows the sponsor tutorial.
			        StartAutoTrans(rcTutorialController.Instance().CurrentMode, true, 0.5f, false);
		        }

                // Button taps are polled only when no popup is active.
                checkButtons();
            }
        }
        else
        {
            RunAutoTrans(zRealDT);
        }
    }
	
	// check if staff buttons have been clicked
	private void checkButtons()
	{		
		// which staff member button has been tapped(?)
		foreach( rcStaffSelectButton staffMemberButton in m_staffButtons )
		{
			// Every selected button is handled; each one is unselected in selectStaffButton, so it
			// is handled once per tap.
			if(staffMemberButton.IsSelected)
			{
				selectStaffButton(staffMemberButton);
			}
		}
		
	}
	
	// Selected a staff member button
	private void selectStaffButton(rcStaffSelectButton zBtn)
	{
		// Get staff member related to the button
		rtmStaffMember selectedTeamMember = m_staffMemberDictionary[zBtn];

		// A sponsor is checked for being unlocked before it can be selected.
		if(selectedTeamMember.TeamMember == rtmTeamMember.TeamMemberType.Sponsor)
		{
			// Check if we have unlocked this sponsor
			rtmSponsor selectedSponsor = (rtmSponsor)selectedTeamMember;
		
			if(!selectedSponsor.IsUnlocked())
			{	
				// Display locked popup
				// Prepare strings
				string sponsorLocked = string.Format(m_localisedSponsorUnavailable, selectedSponsor.UnlockLevel); 
				// The locked popup's body text includes the sponsor's unlock level.
				rcRTMOKPopupData OKpopUpData = new rcRTMOKPopupData(
					m_originalLocked,
					sponsorLocked,
					m_localisedBtnOk,
					rcRTMStaffTextureManager.StaffMember.Mechanic,
					0);
				
				// open popup window
				commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, (rcRTMPopupDataBase)OKpopUpData, 0);	
		
				// A locked sponsor is never stored as the selection, so m_selectedTeamMember keeps
				// its previous value.
				zBtn.Unselect();
		
				return;
			}
		}
		
		// Remember selected teammember for hiring
		m_selectedTeamMember = selectedTeamMember;
		
		// what experience level was selected
		if (m_inTutorial)
        {
            // In the tutorial, slots come from the fixed tutorial IDs rather than experience
            // levels.
            if (selectedTeamMember.ID == TutorialStaffId1)
            {
				m_selectedID = 0;
			}
			else if( selectedTeamMember.ID == TutorialStaffId2 )
			{
				m_selectedID = 1;
			}
			else
			{
				m_selectedID = 2;
			}
		}
		else if (m_selectedTeamMember.Experience == rtmTeamMember.ExperienceLevel.Rookie)
		{
			// Outside the tutorial, Rookie, Intermediate and Expert map to slots 0, 1 and 2; a
			// Legend leaves m_selectedID unchanged.
			m_selectedID = 0;
		}
		else if (m_selectedTeamMember.Experience == rtmTeamMember.ExperienceLevel.Intermediate)
		{
			m_selectedID = 1;	
		}
		else if (m_selectedTeamMember.Experience == rtmTeamMember.ExperienceLevel.Expert)
		{
			m_selectedID = 2;	
		}
		
        // Display stig popup
        if(m_selectedTeamMember == stig)
        {
            // The bonus driver is matched by reference to the stig field and opens its own
            // purchase popup instead of the standard hire popup.
            rcRTMBuyStigPopupData stigPopup = new rcRTMBuyStigPopupData();
            stigPopup.m_SetStaffTex = false;
            stigPopup.invert = true;
			stigPopup.blockStaffTextureReload = true;
            commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.BuyStig, (rcRTMPopupDataBase)stigPopup, 1);
        }
        // set up popup window to hire the selected staff (teammember)
        else if(m_selectedTeamMember.TeamMember == rtmTeamMember.TeamMemberType.Sponsor)
        {
			// Sponsors are hired with their active XP; the popup shows an expectation label and no
			// prices.
			m_selectedXP = m_selectedTeamMember.GetActiveXP();

			// Uses the sponsor texture and zero costs and rating; the label comes from
			// getExpectationLabel.
			rcRTMSelectStaffPopupData SelectSponsorPopupData = new rcRTMSelectStaffPopupData(
				string.Empty,
				rcRTMStaffTextureManager.StaffMember.Sponsor, 
				1,  // force purchase button type 
				m_selectedTeamMember.ID,
				0,
				0,
                0f,
				getExpectationLabel(m_selectedTeamMember.Experience),
				false);
			
			SelectSponsorPopupData.invert = true;	// We're currently entering the Screen_Hire screen which is then animated and inverted
			                                        // to show the upper staff select buttons. Invert so the staff member animates with someone not
			                                        // standing behind the top buttons.
			
			SelectSponsorPopupData.blockStaffTextureReload = true;

			// open popup window
			commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.SelectStaff, (rcRTMPopupDataBase)SelectSponsorPopupData, 1);			
		}
		else
		{
            // Prepare data for the popup
            rcRTMSelectStaffPopupData SelectStaffPopupData;
            // Tutorial rookies use slot-based XP and cash cost, matching the cost the cash hire
            // handler charges later.
            bool onStaffTutorial = m_inTutorial && selectedTeamMember.Experience == rtmTeamMember.ExperienceLevel.Rookie;
            m_selectedXP = onStaffTutorial ? selectedTeamMember.TutorialXP(m_selectedID) : selectedTeamMember.XP;
			int premiumCost = selectedTeamMember.PremiumCost;
			int cashCost = onStaffTutorial ? selectedTeamMember.TutorialCashCost(m_selectedID) : selectedTeamMember.CashCost;

            // The staff texture type is taken from m_teamMemberType by numeric value.
            SelectStaffPopupData = new rcRTMSelectStaffPopupData(
                string.Empty,
                (rcRTMStaffTextureManager.StaffMember)m_teamMemberType,
                1,  // force purchase button type 
                selectedTeamMember.ID,
                premiumCost,
                cashCost,
                selectedTeamMember.Rating,
                string.Empty,
                onStaffTutorial);

			SelectStaffPopupData.invert = true;	// We're currently entering the Screen_Hire screen which is then animated and inverted
			                                    // to show the upper staff select buttons. Invert so the staff member animates with someone not
			                                    // standing behind the top buttons.
			
			SelectStaffPopupData.blockStaffTextureReload = true;
			// Premium and cash costs both reach the popup, which offers the hire options the
			// update handlers listen for.
			commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.SelectStaff, (rcRTMPopupDataBase)SelectStaffPopupData, 1);
		}	
		
		// de-select the selected button so it can be pressed again
		zBtn.Unselect();
	}

    // Transition
    public override void Transition(int zDirection, float zProgress, bool zFirstFrame, bool zDone, Mode zToMode, Mode zFromMode)
    {
        // The base class transition runs before this screen sets itself up.
        base.Transition(zDirection, zProgress, zFirstFrame, zDone, zToMode, zFromMode);

        // Transition in
        if (zDirection > 0)
        {
            // First frame init
            if (zFirstFrame)
            {
				// These are reset on every entry so values from an earlier visit don't carry over
				// when the cross data lacks them.
				legendIdToShow = -1;
				focusIdToShow = -1;
				showSpecificLegend = false;

                // Overrides from the previous screen
                if(gameController.GetCrossData("StaffMemberID")!=null)
                {
                    // Values other than 0, 1 and 2 leave m_teamMemberType as it was on the
                    // previous visit.
                    int id = (int)gameController.GetCrossData("StaffMemberID");

                    switch (id)
                    {
                        case 0: 
                            m_teamMemberType =  rtmTeamMember.TeamMemberType.Driver;
                            break;
                        case 1: 
                            m_teamMemberType =  rtmTeamMember.TeamMemberType.Mechanic;
                            break;
                        case 2:
                            m_teamMemberType =  rtmTeamMember.TeamMemberType.Sponsor;
                            break;
                        default:
                            break;
                    }
                }

                // Show a specific legend
                if(gameController.GetCrossData("LegendId")!=null)
                {
                    // A requested legend also triggers scrolling toward the end of the row in
                    // createStaffButtons.
                    legendIdToShow = (int)gameController.GetCrossData("LegendId");
                    showSpecificLegend = true;
                }

                // Focus the staff member on the staff member that we've just bought
                if(gameController.GetCrossData("FocusId")!=null)
                {
                    // The focused ID makes getStaffMembers include that member and
                    // createStaffButtons scroll to it.
                    focusIdToShow = (int)gameController.GetCrossData("FocusId");
                }

                // Clear all cross data
                gameController.ClearCrossData();
								
				// override teammember type and which way to exit from this screen when in the tutorial
				if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.HireDriver)
				{
					// The HireDriver tutorial keeps a back button; the ChooseSponsor tutorial
					// hides it.
					rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Hire Driver", false);
					hasBackButton = true;
					commonScreenUI.DisplayBackbutton(true);
					m_inTutorial = true;
				}
				else if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.ChooseSponsor)
				{
                    rcObjectMgr.fuseManager.PostUserFunnelEvent("Start Choose Sponsor", false);
					hasBackButton = false;
					commonScreenUI.DisplayBackbutton(false);
					m_inTutorial = true;
				}
				else
				{
					m_inTutorial = false;
				}

				// Tutorial states override any staff type passed in cross data.
				if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.HireDriver)
				{
					m_teamMemberType = rtmTeamMember.TeamMemberType.Driver;
					m_exitToTutorial = true;
				}
				else if (rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.ChooseSponsor)
				{
					m_teamMemberType = rtmTeamMember.TeamMemberType.Sponsor;	
					m_exitToTutorial = true;
					// Recorded before any hire so UpdateManual can detect the first sponsor
					// change.
					m_startSponsorID = rcObjectMgr.playerSettings.sponsorID;

					// give player information about sponsor
					rcRTMOKPopupData OKpopUpData = new rcRTMOKPopupData(
					"STATS_SPONSOR",
					Localization.Get("STAFF_SPONSOR_DESC_NEW"),
					m_localisedBtnOk, 
					rcRTMStaffTextureManager.StaffMember.Mechanic,
					0);
				
					// open popup window
					commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.OK, (rcRTMPopupDataBase)OKpopUpData, 0);	
				}
				else
				{
					m_exitToTutorial = false;
				}
				
                // Initialise Screen
                initialiseScreen();

				// The menu bottom bar is set after the buttons are built.
				commonScreenUI.SetBottomBar(CommonScreenUI.eBottomBarTypes.Menu);

				// Needs to be after initialisation, because the title depends on m_teamMemberType
				commonScreenUI.SetPageTitle(getLocalisedPageTitle());
            }
        }
        // transition out
        else
        {
            // Per frame while transition out
            if (zDone)
            {
               // Buttons and textures are released only once the outward transition has finished,
               // so they stay visible while it animates.
               destroyStaffButtons();
            }
        }
    }

    // Initalise Screen
	private void initialiseScreen()
    {
        // Resets
        m_selectedTeamMember = null;

		// The selection is cleared before the row is rebuilt, so stale members from a previous
		// list are not hired.
		createStaffButtons();
    }
	
	// We need to do this on everytransition
	private string getLocalisedPageTitle()
	{
		// The ChooseSponsor tutorial title takes precedence over the type-based titles.
		if( rcTutorialController.Instance().CurrentTutorialState == rcTutorialController.TutorialState.ChooseSponsor)
		{
			return m_chooseSponsorTutorialPageTitle;
		}
		else if(m_teamMemberType == rtmTeamMember.TeamMemberType.Driver )
		{
			return m_localisedDriverPageTitle;
		}
		else if( m_teamMemberType == rtmTeamMember.TeamMemberType.Mechanic )
		{
			return m_localisedMechanicPageTitle;
		}
		else
		{
			return m_localisedSponsorPageTitle;
		}
	}
	
	/// <summary>
	/// Maps a sponsor's level to a low, medium or high expectation label; any other level, such as
	/// Legend, gets an empty string.
	/// </summary>
	private string getExpectationLabel(rtmTeamMember.ExperienceLevel zExpectation)
	{
		switch(zExpectation)
		{
			case rtmTeamMember.ExperienceLevel.Rookie:
				return Localization.Get("LABEL_SPONSOR_EXPECTATION_LOW");
			case rtmTeamMember.ExperienceLevel.Intermediate:
				return Localization.Get("LABEL_SPONSOR_EXPECTATION_MEDIUM");
			case rtmTeamMember.ExperienceLevel.Expert:
				return Localization.Get("LABEL_SPONSOR_EXPECTATION_HIGH");
		}
		
		return string.Empty;
	}
	
    
	/// <summary>
	/// Caches the looked-up strings so the rest of the screen reads these fields instead of calling
	/// Localization each time.
	/// </summary>
	protected override void cacheTranslatedStrings()
	{
		base.cacheTranslatedStrings();
		
		m_localisedBtnOk = Localization.Get("BUTTON_OK");
		m_localisedDriverPageTitle = Localization.Get("TITLE_PAGE_DRIVER");
		m_localisedMechanicPageTitle = Localization.Get("TITLE_PAGE_MECHANIC");
		m_localisedSponsorPageTitle = Localization.Get("TITLE_PAGE_SPONSOR");
		m_localisedSponsorUnavailable = Localization.Get("SPONSOR_UNAVAILABLE");
		// Stored as a key rather than text; see the field comment.
		m_originalLocked = "TITLE_LOCKED";
		m_localisedFree = Localization.Get("STAFF_FREE");
		m_chooseSponsorTutorialPageTitle = Localization.Get("STATS_SPONSOR");
	}
}
