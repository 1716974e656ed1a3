/*
 * Represents the player's team of one driver, one mechanic and one sponsor. The team name, sponsor
 * flag and the three member IDs live in rcObjectMgr.playerSettings, so writes through these
 * properties change the player settings directly. The Driver, Mechanic and Sponsor properties
 * cache the looked-up member and fetch it again whenever its ID no longer matches the stored ID.
 * XP changes go through those properties, while GetTeamAvgLevel reads the cached fields, which
 * Load or the Update methods fill.
 */
using UnityEngine;

public class rtmTeam
{
    private rtmDriver driver;
    private rtmMechanic mechanic;
    private rtmSponsor sponsor;

    public enum Properties
    {
        team_name,
        team_driver_id,
        team_driver_level,
        team_sponsor_id,
        team_sponsor_level,
        team_mechanic_id,
        team_mechanic_level
    }


    public string teamName {
        get { return rcObjectMgr.playerSettings.teamName; }
        private set { rcObjectMgr.playerSettings.teamName = value; }
    }

    public bool sponsorActive {
        get { return rcObjectMgr.playerSettings.sponsorActive; }
        private set { rcObjectMgr.playerSettings.sponsorActive = value; }
    }

    public int driverID {
        get { return rcObjectMgr.playerSettings.driverID; }
        private set { rcObjectMgr.playerSettings.driverID = value; }
    }

    public int mechanicID {
        get { return rcObjectMgr.playerSettings.mechanicID; }
        private set { rcObjectMgr.playerSettings.mechanicID = value; }
    }

    public int sponsorID {
        get { return rcObjectMgr.playerSettings.sponsorID; }
        private set { rcObjectMgr.playerSettings.sponsorID = value; }
    }

    public int GetTeamAvgLevel()
    {
        // Integer division truncates, so levels 3, 4 and 4 give 11 / 3 = 3. The fields must
        // already be set, because this method does not use the refreshing properties.
        return (driver.GetActiveLevel() + mechanic.GetActiveLevel() + sponsor.GetActiveLevel()) / 3;
    }

    public rtmDriver Driver {
        get
        {
            // Fetches again when driverID in the settings differs from the cached driver's ID.
            if (driver == null || driver.ID != this.driverID) {
                driver = rtmGameData.Instance.drivers.GetDriver(this.driverID);
            }
            return driver;
        }
    }

    public rtmMechanic Mechanic {
        get {
            if (mechanic == null || mechanic.ID != this.mechanicID) {
                mechanic = rtmGameData.Instance.mechanics.GetMechanic(this.mechanicID);
            }
            return mechanic;
        }
    }

    public rtmSponsor Sponsor
    {
        get {
            if (sponsor == null || sponsor.ID != this.sponsorID) {
                sponsor = rtmGameData.Instance.sponsors.GetSponsor(this.sponsorID);	
            }
            return sponsor;
        }
    }

	public int BonusDriverRating()
	{
		int bonus = 0;
		// Sums every user bonus in the Driver category and returns 0 when there are none; the
		// mechanic and sponsor versions do the same for their categories.
		foreach( rcUserBonus item in rtmGameData.Instance.UserBonuses ) { 
			if( item.BonusCategory == rcUserBonus.Category.Driver ) { 
				bonus += item.Value;
			}	
		}
		return bonus;
	}
	
	public int BonusMechanicRating()
	{
		int bonus = 0;
		foreach( rcUserBonus item in rtmGameData.Instance.UserBonuses ) { 
			if( item.BonusCategory == rcUserBonus.Category.Mechanic ) { 
				bonus += item.Value;
			}	
		}
		return bonus;	
	}
	
	public int BonusSponsorRating()
	{
		int bonus = 0;
		foreach( rcUserBonus item in rtmGameData.Instance.UserBonuses ) { 
			if( item.BonusCategory == rcUserBonus.Category.Sponsor ) { 
				bonus += item.Value;
			}	
		}
		return bonus;	
	}

    public void Load()
    {
        driver = rtmGameData.Instance.drivers.GetDriver(driverID);
        mechanic = rtmGameData.Instance.mechanics.GetMechanic(mechanicID);
        sponsor = rtmGameData.Instance.sponsors.GetSponsor(sponsorID);	
    }

	/// <summary>
	/// Race results are added as temporary XP to each member, not as active XP.
	/// </summary>
	public void RaceProgress( int driverExp, int mechanicExp, int sponsorExp )
	{
		AddDriverRelationship( driverExp, false );
		AddMechanicRelationship( mechanicExp, false );
		AddSponsorRelationship( sponsorExp, false );
	}

	public void AddDriverRelationship( int value, bool isActive )
	{ 
		// isActive chooses between active and temporary XP on the driver returned by the
		// refreshing property.
		if( isActive )
			Driver.IncrementActiveXP( value );
		else
			Driver.IncrementTempXP( value );
	}
	
	public void UpdateDriver()
	{
		driver = rtmGameData.Instance.drivers.GetDriver( driverID );	
	}
	
	public void AddMechanicRelationship( int value, bool isActive )
	{ 
		if( isActive )
			Mechanic.IncrementActiveXP( value );
		else
			Mechanic.IncrementTempXP( value );
	}
	
	public void UpdateMechanic()
	{
		mechanic = rtmGameData.Instance.mechanics.GetMechanic( mechanicID );	
	}
	
	public void AddSponsorRelationship( int value, bool isActive )
	{ 
		if( isActive )
			Sponsor.IncrementActiveXP( value );
		else
			Sponsor.IncrementTempXP( value );
	}
	
	public void UpdateSponsor()
	{
		sponsor = rtmGameData.Instance.sponsors.GetSponsor( sponsorID );	
        // Unlike the other Update methods, refreshing the sponsor also marks it active in the
        // player settings.
        sponsorActive = true;
	}

    public void ChangeTeamName(string name)
    {
        teamName = name;
    }
}
