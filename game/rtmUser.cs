/*
 * Gives the current player a single access point to their saved data: every user property reads
 * and writes the matching field on rcObjectMgr.playerSettings, so this class keeps no copy of
 * those values. Load builds the owned-car list, the team and the current car from the saved
 * garage. The remaining methods add and remove loaned, bought, tutorial and excluded cars, track
 * paint jobs, handle XP and work out staff modifiers. The garage is stored as three index-aligned
 * lists: car ids, chosen paint jobs and bought paint jobs. Every method that adds or removes a
 * garage entry touches all three at the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RTM User Instance (global)
/// </summary>
public class rtmUser {

    #region "Enumerations"
    //userID,userName,userCash,userGarageID,userXP,userTeamID,userSelectedCarID
	public enum Properties {
		user_id,
        user_name,
        user_fbuid,
        user_garage_id,
        user_cash,
		user_xp,
        user_team_id,
		user_selected_car_id,
        user_car_number,
        user_rival_number,
        user_current_championship
	}

	#endregion
	
	#region "Members"

    /// <summary>
    /// Written only through the currentCar setter, which LoadCurrentCar uses.
    /// </summary>
    private rtmCar equipedCar;

    /// <summary>
    /// While non-null, this car replaces the equipped car as currentCar.
    /// </summary>
    public rtmCar challengeCar;
	
	#endregion

	#region "Properties"
    // so other bits of code can work with multiple users
    public int userID {
        // Forwards straight to playerSettings, so any code reading the settings sees the same
        // value; the other user properties below follow the same pattern.
        get {
            return rcObjectMgr.playerSettings.userID;
        }
        private set {
            rcObjectMgr.playerSettings.userID = value;
        }
    }
    public string userName {
        get {
            return rcObjectMgr.playerSettings.userName;
        }
        private set {
            rcObjectMgr.playerSettings.userName = value;
        }
    }
    public string userFbuid {
        get {
            return rcObjectMgr.playerSettings.userFbuid;
        }
        private set {
            rcObjectMgr.playerSettings.userFbuid = value;
        }
    }
    public int userXP {
        get {
            return rcObjectMgr.playerSettings.userXP;
        }
        private set {
            rcObjectMgr.playerSettings.userXP = value;
        }
    }
    /// <summary>
    /// Running XP total that may move ahead of userXP until SaveTempXp copies it across.
    /// </summary>
    public int userTempXP {
        get {
            return rcObjectMgr.playerSettings.userTempXP;
        }
        private set {
            rcObjectMgr.playerSettings.userTempXP = value;
        }
    }
    public int userSelectedCarID {
        get {
            return rcObjectMgr.playerSettings.userSelectedCarID;
        }
        private set {
            rcObjectMgr.playerSettings.userSelectedCarID = value;
        }
    }
    public int userCarNumber {
        get {
            return rcObjectMgr.playerSettings.userCarNumber;
        }
        private set {
            rcObjectMgr.playerSettings.userCarNumber = value;
        }
    }
    public int userRivalNumber {
        get {
            return rcObjectMgr.playerSettings.userRivalNumber;
        }
        private set {
            rcObjectMgr.playerSettings.userRivalNumber = value;
        }
    }
    /// <summary>
    /// Rebuilt in garage order by LoadCars.
    /// </summary>
    public List<rtmCar> userCars { get; private set; }
	/// <summary>
	/// The setter writes only equipedCar, so assigning currentCar has no visible effect while
	/// challengeCar is set.
	/// </summary>
	public rtmCar currentCar {
		get {
            if( challengeCar == null ) 
			    return equipedCar;
            else
                return challengeCar;
			}
        private set { equipedCar = value; }
	}
    public rtmTeam userTeam { get; private set; }
	#endregion

	#region "Methods"
	/// <summary>
	/// Cars, team and current car are loaded in that order, each from playerSettings and game data.
	/// </summary>
	public void Load() {
		// setup data collections
        LoadCars();
		// get team
		LoadTeam();
		// get current car
		LoadCurrentCar();
	}
	
	private void LoadCars() {
		userCars = new List<rtmCar>();
        List<int> userCarIds = rcObjectMgr.playerSettings.userGarage;
        // Index i is used in both garage lists, so this relies on userGarage and
        // userGaragePaintJobs staying aligned; the paint job is stored on the car object returned
        // by game data.
        for (int i = 0, l = userCarIds.Count; i < l; ++i) {
            rtmCar car = rtmGameData.Instance.cars.GetCarWithID(userCarIds[i]);
            car.userPaintJob = rcObjectMgr.playerSettings.userGaragePaintJobs[i];
            userCars.Add(car);
        }
	}
	
	private void LoadTeam() {
		userTeam = new rtmTeam();
		userTeam.Load();
	}
	
	private void LoadCurrentCar() {
		currentCar = rtmGameData.Instance.cars.GetCarWithID(userSelectedCarID);
	}

    /// <summary>
    /// Tutorial cars (name containing "TUT") and excluded cars are ignored; the first other valid
    /// car missing from the garage makes the result false, and an empty valid list gives true.
    /// </summary>
    public bool DoesOwnAllCars() {
        bool ownsAllCars = true;
        List<rtmCar> all_cars = rtmGameData.Instance.cars.GetValidCarsList();
        for (int i = 0; i < all_cars.Count; ++i) {
            rtmCar car = all_cars[i];
            if ((!car.carName.Contains("TUT")) && (!car.IsExcluded) && (!rcObjectMgr.playerSettings.userGarage.Contains(car.carID)))
            {
                // do not own this car
                ownsAllCars = false;
                break;
            }
        }
        return ownsAllCars;
    }

    /// <summary>
    /// Returns true at the first garage car that can race in the championship, and false for an
    /// empty garage.
    /// </summary>
    public bool DoesOwnCarForChamp( rtmChampionships.Championship champId ) {
        for (int i = 0; i < rcObjectMgr.playerSettings.userGarage.Count; ++i) {
            var carID = rcObjectMgr.playerSettings.userGarage[i];
            rtmCar car = rtmGameData.Instance.cars.GetCarWithID( carID );

            if( car.CanRaceInChamp((int)champId) ) 
                return true; 
        }
        return false;
    }

    /// <summary>
    /// Same test as the overload above, restricted to one manufacturer; a manufacturer with no
    /// eligible cars gives true.
    /// </summary>
    public bool DoesOwnAllCars(rtmCar.Manufacturer manufacturer) {
        bool ownsAllCars = true;
        List<rtmCar> all_cars = rtmGameData.Instance.cars.GetValidCarsList();
        for (int i = 0; i < all_cars.Count; ++i) {
            rtmCar car = all_cars[i];
            if ((!car.carName.Contains("TUT")) && (car.manufacturer == manufacturer) && (!rcObjectMgr.playerSettings.userGarage.Contains(car.carID)) && (!car.IsExcluded)) {
                // do not own this car
                ownsAllCars = false;
                break;
            }
        }
        return ownsAllCars;
    }

	public void Reload() {
		Clear();
		Load();
	}
	
	public void Clear() {
		userCars.Clear();
	}

    #region Transactions
    /// <summary>
    /// Add xp plus save
    /// </summary>
    /// <param name="xp">added to current xp</param>
    public void AddExperience_Save(int xp) {
        // add to xp
        addExperience(xp);
        // save
        ProfileManager.Instance().Save();
    }
	
    /// <summary>
    /// Add xp without save
    /// </summary>
    /// <param name="xp">added to current xp</param>
    public void AddExperience_NoSave(int xp) {
        // add to xp
        addExperience(xp);
    }

    /// <summary>
    /// Add xp processing
    /// 
    /// You MUST call save
    /// ie. - ProfileManager.Instance().Save ();
    /// </summary>
    /// <param name="xp">added to current xp</param>
    private void addExperience(int xp) {
        // Sets temp XP equal to real XP, which discards pending temp gains, e.g. userXP 100 and
        // temp 130 followed by adding 20 leaves both at 120.
        userXP += xp;
        // update temp xp
        userTempXP = userXP;
    }

    /// <summary>
    /// Adds xp to a temp variable that can be used to track progression
    /// 
    /// Use the SaveTempXp() to finally set the xp
    /// </summary>
    /// <param name="xp"></param>
    public void AddExperience_Temp(int xp) {
        // add to xp
        userTempXP += xp;
    }

    /// <summary>
    /// Use this to copy temp xp to real xp!
    /// 
    /// You MUST call save
    /// ie. - ProfileManager.Instance().Save ();
    /// </summary>
    public void SaveTempXp(){
        // Overwrites userXP with the temp total, including any gains made with AddExperience_Temp.
        userXP = userTempXP;
    }
	


    public int GetDriverRaceXP( rcRTMRacer racer )
    {
        int xp = 0;

        int numOver = racer.NumCarsOvertaken;
        int numOppo = racer.NumOvertakeOpportunities;
        int numLost = numOppo - numOver;
        // Overtakes minus missed chances, e.g. 5 overtakes from 8 opportunities gives 5 - 3 = 2;
        // the result can be negative.
        xp = numOver - numLost;

        return xp;

    }

    public int GetMechanicRaceXP( rcRTMRacer racer )
    {
        int xp = 0;

        int numCrash = racer.NumCrashes;
        int numCrashDodged = racer.NumCrashesAvoided;

        // Dodged crashes minus crashes, e.g. 4 dodged and 1 crash gives 3; the result can be
        // negative.
        xp = numCrashDodged - numCrash;

        return xp;

    }

    /// <summary>
    /// Returns one of two fixed ratings from the game values, depending on whether the sponsor goal
    /// was met.
    /// </summary>
    public int GetSponsorRaceXP(bool success)
    {

        if (success)
        {
            return rtmGameData.Instance.gameValues.sponsorSuccessRating;
        }

        else
        {
            return rtmGameData.Instance.gameValues.sponsorFailRating;
        }


    }

    public void CompleteRace( int exp, int driverExperience, int mechanicExperience, int sponsorExperience, int cash ) {

        // Team staff progress is always recorded, while player XP goes only to the temp total and
        // only when positive.
        userTeam.RaceProgress( driverExperience, mechanicExperience, sponsorExperience );			
        if (exp > 0) {
			AddExperience_Temp (exp);
		}		
	}

    public int GetNumCarsOfType(rtmCar.CarTypes type)
    {

        int numb_cars = 0;

        // Counts entries in userCars whose carType matches.
        for (int i = 0; i < userCars.Count; i++)
        {

            rtmCar mycar = userCars[i];

            if (mycar.carType == type)
            {
                numb_cars += 1;
            }

        }

        return numb_cars;

    }

    #endregion Transactions

    #region LoanedCars
    public void RemoveLoanedCars()
    {
        // For each loaned id, removes the car from userCars, removes its aligned entries from the
        // three garage lists, and picks a replacement if it was the selected car.
        for(int i = 0; i < rcObjectMgr.playerSettings.loanedCars.Count; ++i)
        {
            int carID = rcObjectMgr.playerSettings.loanedCars[i];
            rtmCar rtm_car = rtmGameData.Instance.cars.GetCarWithID(carID);

            userCars.Remove(rtm_car);
            
            int indx = rcObjectMgr.playerSettings.userGarage.IndexOf(rtm_car.carID);
            if (indx != -1) {
                rcObjectMgr.playerSettings.userGarage.RemoveAt(indx);
                rcObjectMgr.playerSettings.userGaragePaintJobs.RemoveAt(indx);
                rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.RemoveAt(indx);
            }

            if (userSelectedCarID == carID)
            {
                // if carid == selected car id then change it!

                // find better car
                int best_score = 0;
                rtmCar best_car = null;
                
                // Picks the highest-scoring remaining garage car of the loaned car's type; because
                // best_score starts at 0, a car must score above 0 to qualify.
                for( int j = 0; j < rcObjectMgr.playerSettings.userGarage.Count; ++j )
                {
                    rtmCar ucar = rtmGameData.Instance.cars.GetCarWithID( rcObjectMgr.playerSettings.userGarage[j] );
    				if (ucar.carType == rtm_car.carType && ucar.TotalScore() > best_score) {
                        best_score = ucar.TotalScore();
    					best_car = ucar;
    				}
                }

                // Falls back to the first garage car; with an empty garage, the selection is left
                // unchanged.
                if (best_car == null && rcObjectMgr.playerSettings.userGarage.Count > 0)
                {
                    // no other car in the garage from the same type
                    // just grab the first one then!
                    best_car = rtmGameData.Instance.cars.GetCarWithID(rcObjectMgr.playerSettings.userGarage[0]);
                }

                if (best_car != null)
                {
                    // set user car - its better and in the same class
                    SetCurrentCar_NEW(best_car, (int)best_car.carType);
                    // update model
                    userSelectedCarID = best_car.carID;
                }
            }
            
        }

        // clear loaned car list
        rcObjectMgr.playerSettings.loanedCars.Clear();

    }

    public void AddCarToLoanedList(rtmCar car)
    {
        rcObjectMgr.playerSettings.loanedCars.Add(car.carID);
    }

    /// <summary>
    /// Scans the shared rtmGameData user's cars, not this instance's, and raises the threshold on
    /// each hit, so it returns the highest-scoring car of the same type that beats the given car,
    /// or null.
    /// </summary>
    public rtmCar GetBetterCarInSameClass(rtmCar car)
    {

        rtmCar better_car = null;
        int total_score = car.TotalScore();
		for (int i = 0; i < rtmGameData.Instance.user.userCars.Count; i++) {
			rtmCar otherCar = rtmGameData.Instance.user.userCars[i];
			if ((otherCar != car) && (otherCar.carType == car.carType) && (otherCar.TotalScore() > total_score)) {
				//set as better car
				better_car = otherCar;
                total_score = otherCar.TotalScore();
			}
		}
        return better_car;
    }
    #endregion LoanedCars

	#region PlayerCars
    /// <summary>
    /// Duplicate adds are skipped by checking userCars, but the profile is saved in either case.
    /// </summary>
    public void AddCarToGarage(rtmCar car, int paintJobID) {
		// put car in garage
		if (!userCars.Contains(car)) {
            car.userPaintJob = paintJobID;
			userCars.Add(car);
            // update model
            rcObjectMgr.playerSettings.userGarage.Add(car.carID);
            rcObjectMgr.playerSettings.userGaragePaintJobs.Add(paintJobID);
            // Adds an empty bought-paint-job list so the third garage list stays aligned with the
            // first two.
            rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.Add(new List<int>());
		} else {
			// CarID already exists in CarOwned List!
		}
		
		// save changes!
		ProfileManager.Instance().Save();
	}

    /// <summary>
    /// Updates only the first matching garage entry and logs an analytics event naming the car and
    /// the paint index; it does not save.
    /// </summary>
    public void SetUserCarPaintJob(rtmCar car, int paintJobIndex) {
        for (int i = 0; i < rcObjectMgr.playerSettings.userGarage.Count; ++i) {
            if (rcObjectMgr.playerSettings.userGarage[i] == car.carID) {
                rcObjectMgr.playerSettings.userGaragePaintJobs[i] = paintJobIndex;

                rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChangedPaintJob", "PaintJob_CarType_"+car.carName+"_Paint_"+paintJobIndex, 0L);
                
                break;
            }
        }
    }

    /// <summary>
    /// Returns 0 for a car that is not in the garage.
    /// </summary>
    public int GetUserCarPaintJob(rtmCar car) {
        for (int i = 0; i < rcObjectMgr.playerSettings.userGarage.Count; ++i) {
            if (rcObjectMgr.playerSettings.userGarage[i] == car.carID) {
                return rcObjectMgr.playerSettings.userGaragePaintJobs[i];
            }
        }
        return 0;
    }

    /// <summary>
    /// Appends to every matching garage entry, with no check for an index already bought.
    /// </summary>
    public void AddUserBoughtCarPaintJob(rtmCar car, int paintJobIndex) {
        for (int i = 0; i < rcObjectMgr.playerSettings.userGarage.Count; ++i) {
            if (rcObjectMgr.playerSettings.userGarage[i] == car.carID) {
                rcObjectMgr.playerSettings.userGarageBoughtPaintJobs[i].Add( paintJobIndex );
            }
        }
    }

    /// <summary>
    /// An owned car gets the stored list itself, so changes by the caller alter saved data; a car
    /// not in the garage gets a fresh empty list.
    /// </summary>
    public List<int> GetUserBoughtPaintJobs( rtmCar car ) {
        for ( int i = 0; i < rcObjectMgr.playerSettings.userGarage.Count; ++i ) {
            if ( rcObjectMgr.playerSettings.userGarage[ i ] == car.carID ) {
                return rcObjectMgr.playerSettings.userGarageBoughtPaintJobs[ i ];
            }
        }
        return new List<int>();
    }
	
	/// <summary>
	/// Sets the selected id, refreshes currentCar through LoadCurrentCar and saves; a champID of -1
	/// is resolved to the highest championship the car can race in.
	/// </summary>
	public void SetCurrentCar_NEW(rtmCar car, int champID = -1) {
		// set current car
		userSelectedCarID = car.carID;
        // update model
        rcObjectMgr.playerSettings.userSelectedCarID = car.carID;
		
		// update object
		LoadCurrentCar();
        if( champID == -1 )
        {
            champID = car.GetHighestChampCanRaceIn();
        }

        ProfileManager.Instance().Save();
	}
	
	/// <summary>
	/// A missing or already-owned car is ignored; otherwise the car is marked loaned, added to the
	/// garage and selected, which saves the profile twice.
	/// </summary>
	public void SetCarIdLoaned(int id, int paintJobID) {
		// get car from data
		rtmCar car = rtmGameData.Instance.cars.GetCarWithID(id);
		// cannot rent a car you already have!
		if ((car != null) && (!userCars.Contains(car))) {
			
			// This car has been received as a loaned car!	
			AddCarToLoanedList(car);
			
			// add rental to garage!
			AddCarToGarage(car, paintJobID);
			// set rental car as current car!
			SetCurrentCar_NEW(car, (int)car.carType);
		}
	}
	
	/// <summary>
	/// Car is added and selected only if not already owned, but the paint job is recorded as bought
	/// for any existing car.
	/// </summary>
	public void SetCarIdBought(int id, int paintJobID) {
		// get car from data
		rtmCar car = rtmGameData.Instance.cars.GetCarWithID(id);
		// cannot buy a car you already have!
		if ((car != null) && (!userCars.Contains(car))) {
			// add bought car to garage
			AddCarToGarage(car, paintJobID );
            SetCurrentCar_NEW( car );
		}

        if (car != null) {
            rtmGameData.Instance.user.AddUserBoughtCarPaintJob( car, paintJobID );
        }
        // shouldnt be in loaned carsm should it?
		rcObjectMgr.playerSettings.loanedCars.Remove( id );
    }

    public void RemoveTutorialCars()
    {
        // Iterates backward so that RemoveAt does not shift entries that have not been visited
        // yet; userCars and the selected car are left untouched.
        for (int i = rcObjectMgr.playerSettings.userGarage.Count - 1; i >= 0; --i) {
			int carID = rcObjectMgr.playerSettings.userGarage[i];
			rtmCar rtm_car = rtmGameData.Instance.cars.GetCarWithID(carID);
			if (rtm_car.carName.Contains("TUT")) {
				// remove tutorial car from garage
                rcObjectMgr.playerSettings.userGarage.RemoveAt(i);
                rcObjectMgr.playerSettings.userGaragePaintJobs.RemoveAt(i);
                rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.RemoveAt(i);
            }
        }
    }

    public void RemoveExcludedCars()
    {
        // remove any cars in the exclude list
        string[] catsToRemove = rcObjectMgr.playerSettings.CarsToExclude.Split(new char[]{','});
		// CarsToExclude is a comma-separated id list; entries that do not parse as integers are
		// skipped, e.g. "12,x,40" excludes 12 and 40.
		for (int i = 0; i < catsToRemove.Length; ++i) {
			int carId;
			if (int.TryParse(catsToRemove[i], out carId)){
				// valid number
				rtmCar rtm_car = rtmGameData.Instance.cars.GetCarWithID(carId);
                // The flag is set on the shared car data, so DoesOwnAllCars skips this car from
                // now on.
                rtm_car.IsExcluded = true;

				int indx = rcObjectMgr.playerSettings.userGarage.IndexOf(rtm_car.carID);
				if (indx != -1) {
                    rcObjectMgr.playerSettings.userGarage.RemoveAt(indx);
                    rcObjectMgr.playerSettings.userGaragePaintJobs.RemoveAt(indx);
                    rcObjectMgr.playerSettings.userGarageBoughtPaintJobs.RemoveAt(indx);
				}

                // If the excluded car was current and cars remain, the last garage entry becomes
                // the selection.
                if (this.currentCar == rtm_car && rcObjectMgr.playerSettings.userGarage.Count > 0)
                {
                    // select a new car
                    this.userSelectedCarID = rcObjectMgr.playerSettings.userGarage[rcObjectMgr.playerSettings.userGarage.Count - 1];
                    rcObjectMgr.playerSettings.userSelectedCarID = this.userSelectedCarID;
                    this.currentCar = rtmGameData.Instance.cars.GetCarWithID(this.userSelectedCarID);
                }
			}
		}
        
        // go through user championships and remove excluded cars!
		for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS; ++i) {
			// Each championship is asked to drop excluded cars as well.
			rtmChampionship champ = rtmGameData.Instance.championships.GetChampionship(i, true);
			champ.RemoveExcludedCars();
		}

        // Saves once, after all garage and championship changes.
        ProfileManager.Instance().Save();
    }
	#endregion PlayerCars

	#region "Modifiers"
    public int GetDriverModifier() {
        // The driver modifier stays 0 until the tutorial reaches Complete.
        if( rcTutorialController.Instance().CurrentTutorialState < rcTutorialController.TutorialState.Complete )
            return 0;

        return GetStaffModifier( userTeam.Driver );
    }

    public int GetMechanicModifier() {
        return GetStaffModifier( userTeam.Mechanic );
    }

    public int GetSponsorModifier() {
        return GetStaffModifier( userTeam.Sponsor );
    }

	/// <summary>
	/// Active staff level minus the championship's staff XP, clamped to plus or minus
	/// MaxStaffLevelOffset, e.g. level 7, champ 3, max 2 gives 4 clamped to 2; level 1, champ 5
	/// gives -2.
	/// </summary>
	private int GetStaffModifier(rtmStaffMember staffMember) {
		// active level
		int activeLevel = staffMember.GetActiveLevel();
		int champXp = rtmGameData.Instance.ActiveChampionship.ChampStaffXP;
		
		// calculate modifier
		return Mathf.Clamp((activeLevel - champXp), -rcObjectMgr.playerSettings.MaxStaffLevelOffset, rcObjectMgr.playerSettings.MaxStaffLevelOffset);

	}
	#endregion "Modifiers"
	#endregion
}
