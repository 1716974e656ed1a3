/*
 * Holds the pool of random advice tips, picks at most one of them after each finished race, and
 * saves each tip's no-repeat countdown. Awake fills randomAdviceList from the public tip fields,
 * and the list order is also the key order that Save and Load use. The first CheckForRandomAdvice
 * call runs Initialise, which passes the game controller and common screen UI to each listed tip
 * through Init. FinishedARace re-arms the check, and CheckForRandomAdvice disarms it again whether
 * or not a tip was shown. StartedARace clears the per-race too-low counters that other code raises
 * through the Increment methods.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class rcRandomAdviceManager : MonoBehaviour
{
	/// <summary>
	/// Found in Initialise, so it is null until the first CheckForRandomAdvice call; it is passed
	/// to the chosen tip's DoFire.
	/// </summary>
	private rcGameController		gameController;
	private CommonScreenUI			commonScreenUI;
	
	/// <summary>
	/// Per-race counters, zeroed by StartedARace and raised one step at a time by the Increment
	/// methods; Save does not write them.
	/// </summary>
	private int						numHandlingTooLowLastRace = 0;
	private int						numPowerTooLowLastRace = 0;
	private int						numEfficiencyTooLowLastRace = 0;
	
	/// <summary>
	/// Awake overwrites this with false before reading it, so a value set on the component has no
	/// effect on shownAdvice.
	/// </summary>
	public bool																			showAdviceOnStartup = false;

	public rcRandomAdviceUnlockedNewChampionship										randomAdviceUnlockedNewChampionship;
	public rcRandomAdviceBetterChampionship												randomAdviceBetterChamptionship;
	public rcRandomAdviceLoanEliteCar													randomAdviceLoanEliteCar;
	public rcRandomAdviceBuyEliteCarCash												randomAdviceBuyEliteCarCash;
	public rcRandomAdviceSuggestUpgrade													randomAdviceSuggestUpgrade;
	public rcRandomAdviceSuggestFacility												randomAdviceSuggestFacility;
	public rcRandomAdviceFacebookInviteFriends											randomAdviceFacebookInviteFriends;
	public rcRandomAdviceZalnerenFastestLap												randomAdviceZalnerenFastestLap;
	public rcRandomAdviceZalnerenSlalom													randomAdviceZalnerenSlalom;
	public rcRandomAdviceSpeedway														randomAdviceSpeedway;
	public rcRandomAdviceClassics														randomAdviceClassics;
	public rcRandomAdviceManufactorEvent												randomAdviceManufactorEvent;
	public rcRandomAdviceCustomiseCar													randomAdviceCustomiseCar;
	public rcRandomAdviceCanAffordLegendDriver											randomAdviceCanAffordLegendDriver;
	public rcRandomAdviceCanAffordLegendMechanic										randomAdviceCanAffordLegendMechanic;
	public rcRandomAdviceCanAffordNewDriver												randomAdviceCanAffordNewDriver;
	public rcRandomAdviceCanAffordNewMechanic											randomAdviceCanAffordNewMechanic;
	public rcRandomAdviceUnlockedNewSponsors											randomAdviceUnlockedNewSponsors;
	public rcRandomAdviceDriverCloseToLevelUp											randomAdviceDriverCloseToLevelUp;
	public rcRandomAdviceMechanicCloseToLevelUp											randomAdviceMechanicCloseToLevelUp;
	public rcRandomAdviceSponsorCloseToLevelUp											randomAdviceSponsorCloseToLevelUp;
	public rcRandomAdviceCarHandlingTooLow												randomAdviceCarHandlingTooLow;
	public rcRandomAdviceCarPowerTooLow													randomAdviceCarPowerTooLow;
	public rcRandomAdviceCarEfficiencyTooLow											randomAdviceCarEfficiencyTooLow;
	public rcRandomAdviceDrivingStlyeNotChanged											randomAdviceDrivingStlyeNotChanged;
	public rcRandomAdvicePitTwice														randomAdvicePitTwice;
	public rcRandomAdviceMissedOvertakes												randomAdviceMissedOvertakes;
	public rcRandomAdviceDriverBelowPar													randomAdviceDriverBelowPar;
	public rcRandomAdviceMechanicBelowPar												randomAdviceMechanicBelowPar;
	public rcRandomAdviceSponsorBelowPar												randomAdviceSponsorBelowPar;
	public rcRandomAdviceDriverLostXP													randomAdviceDriverLostXP;
	public rcRandomAdviceMechanicLostXP													randomAdviceMechanicLostXP;
	public rcRandomAdviceSponsorLostXP													randomAdviceSponsorLostXP;
	public rcRandomAdviceCanAffordDriverTraining										randomAdviceCanAffordDriverTraining;
	public rcRandomAdviceCanAffordMechanicTraining										randomAdviceCanAffordMechanicTraining;
	public rcRandomAdviceCanAffordSponsorTraining										randomAdviceCanAffordSponsorTraining;
	public rcRandomAdviceSuggestLogistics												randomAdviceSuggestLogistics;
	public rcRandomAdviceSuggestCommunications											randomAdviceSuggestCommunications;
	public rcRandomAdviceSuggestGym														randomAdviceSuggestGym;	

	/// <summary>
	/// Set once Initialise has run, so each listed tip gets Init only once per manager.
	/// </summary>
	private bool																		initialised = false;
	/// <summary>
	/// While true, CheckForRandomAdvice returns null at once. It is true from Awake until the first
	/// FinishedARace, and it is set again after every full check.
	/// </summary>
	private bool																		shownAdvice = false;
	/// <summary>
	/// Filled in Awake. A tip's index here is its save key suffix, so inserting or reordering
	/// entries changes which saved countdown each tip gets back.
	/// </summary>
	private List<rcRandomAdviceBase>													randomAdviceList = new List<rcRandomAdviceBase>();

	public int	NumHandlingTooLowLastRace										{get{ return numHandlingTooLowLastRace; }}
	public void IncrementHandlingTooLow()												{ numHandlingTooLowLastRace++; }
	public int	NumPowerTooLowLastRace												{get{ return numPowerTooLowLastRace;}}
	public void IncrementPowerTooLow()													{ numPowerTooLowLastRace++; }
	public int	NumEfficiencyTooLowLastRace											{get{ return numEfficiencyTooLowLastRace;}}
	public void IncrementEfficiencyTooLow()												{ numEfficiencyTooLowLastRace++; }

	/// <summary>
	/// Writes one value per list entry under CurrentNoRepeat plus the list index; for example,
	/// CurrentNoRepeat0 holds the countdown of the first tip added in Awake.
	/// </summary>
	public void Save(SaveProfileUtil zProfile)
	{
		for (int i = 0; i < randomAdviceList.Count; i++)
		{
			zProfile.AddValue("CurrentNoRepeat" + i, randomAdviceList[i].GetCurrentNoRepeat());
		}
	}
	/// <summary>
	/// Reads the same indexed keys with 0 as the fallback, so a tip with no saved value is eligible
	/// straight away. Tips with doTest set are forced to 0. The loop runs over the list Awake
	/// filled, so a Load before Awake restores nothing.
	/// </summary>
	public void Load(LoadProfileUtil zProfile)
	{
		for (int i = 0; i < randomAdviceList.Count; i++)
		{
			int currentNoRepeat = zProfile.GetValue("CurrentNoRepeat" + i, 0);
			randomAdviceList[i].SetCurrentNoRepeat(randomAdviceList[i].doTest ? 0 : currentNoRepeat);
		}
	}

	//---------------------------------------------------------------------------------------------------
	// Awake
	//---------------------------------------------------------------------------------------------------
	private void Awake()
	{
		// Forcing this off means the assignment at the end always leaves shownAdvice true, so no
		// tip can show until FinishedARace clears it.
		showAdviceOnStartup = false;

		// The order of these Add calls fixes each tip's save key index for Save and Load.
		randomAdviceList.Add(randomAdviceUnlockedNewChampionship);
		randomAdviceList.Add(randomAdviceBetterChamptionship);
		randomAdviceList.Add(randomAdviceLoanEliteCar);
		randomAdviceList.Add(randomAdviceBuyEliteCarCash);
		randomAdviceList.Add(randomAdviceSuggestUpgrade);
		randomAdviceList.Add(randomAdviceSuggestFacility);
		randomAdviceList.Add(randomAdviceFacebookInviteFriends);
		randomAdviceList.Add(randomAdviceZalnerenFastestLap);
		randomAdviceList.Add(randomAdviceZalnerenSlalom);
		randomAdviceList.Add(randomAdviceClassics);
		randomAdviceList.Add(randomAdviceManufactorEvent);
		randomAdviceList.Add(randomAdviceCustomiseCar);
		randomAdviceList.Add(randomAdviceCanAffordLegendDriver);
		randomAdviceList.Add(randomAdviceCanAffordLegendMechanic);
		randomAdviceList.Add(randomAdviceCanAffordNewDriver);
		randomAdviceList.Add(randomAdviceCanAffordNewMechanic);
		randomAdviceList.Add(randomAdviceUnlockedNewSponsors);
		randomAdviceList.Add(randomAdviceDriverCloseToLevelUp);
		randomAdviceList.Add(randomAdviceMechanicCloseToLevelUp);
		randomAdviceList.Add(randomAdviceSponsorCloseToLevelUp);
		randomAdviceList.Add(randomAdviceCarHandlingTooLow);
		randomAdviceList.Add(randomAdviceCarPowerTooLow);
		randomAdviceList.Add(randomAdviceCarEfficiencyTooLow);
		randomAdviceList.Add(randomAdviceDrivingStlyeNotChanged);
		randomAdviceList.Add(randomAdvicePitTwice);
		randomAdviceList.Add(randomAdviceMissedOvertakes);
		randomAdviceList.Add(randomAdviceDriverBelowPar);
		randomAdviceList.Add(randomAdviceMechanicBelowPar);
		randomAdviceList.Add(randomAdviceSponsorBelowPar);
		randomAdviceList.Add(randomAdviceDriverLostXP);
		randomAdviceList.Add(randomAdviceMechanicLostXP);
		randomAdviceList.Add(randomAdviceSponsorLostXP);
		randomAdviceList.Add(randomAdviceCanAffordDriverTraining);
		randomAdviceList.Add(randomAdviceCanAffordMechanicTraining);
		randomAdviceList.Add(randomAdviceCanAffordSponsorTraining);
		randomAdviceList.Add(randomAdviceSuggestLogistics);
		randomAdviceList.Add(randomAdviceSuggestCommunications);
		randomAdviceList.Add(randomAdviceSuggestGym);

		shownAdvice = !showAdviceOnStartup;
	}

	//---------------------------------------------------------------------------------------------------
	// Initialise
	//---------------------------------------------------------------------------------------------------
	private void Initialise()
	{
		// The controller is looked up on first use. Every tip's Init then gets this same
		// controller and its CommonScreenUI.
		gameController = rcObjectMgr.FindObjectOfType<rcGameController>();
		commonScreenUI = gameController.CommonScreenUI;

		for(int i=0;i<randomAdviceList.Count;i++)
		{
			randomAdviceList[i].Init(gameController, commonScreenUI);
		}
		initialised = true;		
	}
	
	//---------------------------------------------------------------------------------------------------
	// StartedRace
	//---------------------------------------------------------------------------------------------------
	public void StartedARace()
	{
		// Cleared when each race starts, so the counters only cover the current race, and the race
		// just finished until the next start.
		numHandlingTooLowLastRace = 0;
		numPowerTooLowLastRace = 0;
		numEfficiencyTooLowLastRace = 0;
	}
	
	//---------------------------------------------------------------------------------------------------
	// FinishedRace
	//---------------------------------------------------------------------------------------------------
	public void FinishedARace()
	{
		// Re-arms the guard so the next CheckForRandomAdvice call can pick a tip.
		shownAdvice = false;
	}

	//---------------------------------------------------------------------------------------------------
	// CheckForRandomAdvice
	//---------------------------------------------------------------------------------------------------
	public rcRandomAdviceBase CheckForRandomAdvice()
	{
		rcRandomAdviceBase	returnAdvice = null;
		// Initialise runs before the shownAdvice test, so a call that returns null at once still
		// sets up the tips.
		if(!initialised)
			Initialise();
		
		// This early return skips the countdowns and the profile save, so repeated calls between
		// races change nothing.
		if(shownAdvice == true)
			return null;
		
		List<rcRandomAdviceBase> validAdvice = new List<rcRandomAdviceBase>();
		for(int i=0;i<randomAdviceList.Count;i++)
		{
			rcRandomAdviceBase advice = randomAdviceList[i];
			
			if(advice.doTest)
			{
				// For testing purposes we allow this advice to show up again and set it's priority so it has a chance to be shown
				advice.SetCurrentNoRepeat(0);
				advice.priority = -1;
			}		
			
			// Advice cannot fire until it's waited for the non repeat count
			if(advice.GetCurrentNoRepeat() == 0)
			{
				// See if the advice is valid
				if(advice.CanFire())
				{
					// Work out priority
					if (validAdvice.Count == 0)
					{
						validAdvice.Add(advice);
					}
					else
					{
						// A lower priority value wins. An equal value joins the candidates, a
						// smaller one replaces them all, and a larger one is ignored. For example,
						// eligible tips with priorities 2, 1, 1 in list order leave the last two
						// as candidates.
						if (advice.priority == validAdvice[0].priority)
						{
							validAdvice.Add(advice);
						}
						else if (advice.priority < validAdvice[0].priority)
						{
							validAdvice.Clear();
							validAdvice.Add(advice);
						}
					}
				}
			}
			// Every tip's countdown is reduced on each full check, whether or not it was eligible.
			// The chosen tip is reset only after this loop, so its fresh count is not cut in the
			// same call.
			advice.ReduceCurrentNoRepeat();	
		}

		if(validAdvice.Count > 0)
		{
			// With int arguments Random.Range excludes the maximum, so the index runs from 0 to
			// Count-1 and each tied candidate is equally likely.
			int chosenAdviceIndex = UnityEngine.Random.Range(0, validAdvice.Count);
			rcRandomAdviceBase chosenAdvice = validAdvice[chosenAdviceIndex];

			// Gives 0 to 99 inclusive. With showChance 30 the tip shows on 30 of the 100 values;
			// with 0 it never shows, and with 100 or more it always shows.
			int randomNumber = UnityEngine.Random.Range(0,100);
			
			// See if it gets shown
			if(randomNumber < chosenAdvice.showChance)
			{
				// Fire the advice
				chosenAdvice.DoFire(gameController);	
				
				// Reset the no repeat count
				chosenAdvice.ResetCurrentNoRepeat();
				returnAdvice = chosenAdvice;
			}
		}
		// Set even when no tip was eligible or the roll failed, so each finished race gets at most
		// one roll.
		shownAdvice = true;
		// The profile is saved after every full check, including checks that show nothing.
		ProfileManager.Instance().Save(false);
		// Null when nothing was eligible or the roll failed; otherwise the tip that was fired.
		return returnAdvice;
	}

	/// <summary>
	/// Clears the once-per-race guard and runs a full check, ignoring the returned tip. Countdowns
	/// still drop and the profile is still saved.
	/// </summary>
	public void DebugMenu_Trigger_Random_Advice()
	{
		shownAdvice = false;
		CheckForRandomAdvice();
	}

}
