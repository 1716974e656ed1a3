/// <summary>
/// Sends gameplay and shop events to Fuse analytics and Google Analytics, and raises popups through
/// the shared CommonScreenUI. Each purchase handler follows one pattern: on success it reports
/// currency, price and play time unless the player is flagged as a cheater, and on failure it
/// routes to FailedToBuy, which builds an insufficient-funds prompt. A YesNo popup is shown at once
/// when no popup is active and is otherwise queued with a priority. Championship results update
/// per-championship counters held in this instance and expose the latest unlock through read-only
/// properties, while first-purchase events are gated by purchaseNumber in player settings.
/// </summary>
public class rcRTMEventHub
{
    /// <summary>
    /// Bundles a popup window type, its data and a priority so a popup can be stored and shown
    /// later.
    /// </summary>
    public class PopupData
    {
        public PopupData(BaseUI.ePopupWindowType zType, rcRTMPopupDataBase zData, int zPriority)
        {
            PopupType = zType;
            PopupDataBase = zData;
            PopupPriority = zPriority;
        }

        public BaseUI.ePopupWindowType PopupType;
        public rcRTMPopupDataBase PopupDataBase;
        public int PopupPriority;
    }

    public enum PurchaseType
    {
        car = 0,
        upgrade = 1,
        facility = 2,
        training = 3,
        service = 4,
        raceReplay = 5,
        staff = 6,
        paint = 7,
        challenges = 8,
    };

    /// <summary>
    /// Pairs a popup with a caller-supplied check, conditionsMet, that decides whether the popup
    /// applies.
    /// </summary>
    public class ConditionedPrompts
    {
        public PopupData popup;

        public delegate bool ConditionsChecker();
        public ConditionsChecker conditionsMet;
    }

    /// <summary>
    /// Prompt tied to one facility; its prompted flag is stored in player settings at index
    /// facilityType - 1, so facility types used here must start at 1.
    /// </summary>
    public class FacilityPrompt : ConditionedPrompts
    {
        public rcFacility.FacilityType facilityType;

        public void MarkFacilityAsPrompted()
        {
            // Sets the persisted flag that CanBuyAndUnprompted reads, so the same facility is not
            // offered again.
            rcObjectMgr.playerSettings.PurchaseFacilityPrompted[(int)facilityType-1] = true;
        }

        /// <summary>
        /// Returns true only when all four checks pass: the facility is still locked, the player
        /// holds more than one and a half times its soft-currency cost, it has not been prompted
        /// yet, and its unlock level is at or below the user level.
        /// </summary>
        public bool CanBuyAndUnprompted()
        {
            rcFacility facility = rtmGameData.Instance.facilities.FacilityDictionary[facilityType];
            
            // Example: a cost of 1000 needs a balance above 1500, so a balance of exactly 1500
            // fails the strict comparison.
            if (!rtmGameData.Instance.IsFacilityUnlocked(facility.FacilityID) && facility.SoftCurrencyCost * 1.5f < ProfileManager.Instance().purseManager.PlayerSoftCurrency &&
                !rcObjectMgr.playerSettings.PurchaseFacilityPrompted[(int)facilityType - 1] && (long)facility.UnlockLevel <= rtmGameData.Instance.GetUserLevel())
            {
                return true;
            }

            return false;
        }
    }
    
    /// <summary>
    /// Both are cached once in the constructor, and every popup path below dereferences
    /// commonScreenUI, so those methods need the hub to be built after the game controller exists.
    /// </summary>
    private rcGameController gameController;
    private CommonScreenUI commonScreenUI;

    /// <summary>
    /// Set in TransFromTo before the popup is offered and read by SwitchToBetterCar when the player
    /// accepts, so the two calls share this field.
    /// </summary>
    private rtmCar betterCar;

    /// <summary>
    /// Overwritten by FinishedAChampionship on every call, while finishedChampionship changes only
    /// when a new championship was unlocked.
    /// </summary>
    private bool unlockedNewChampionship = false;
    private rtmChampionships.Championship finishedChampionship;

    /// <summary>
    /// Cleared when a championship unlock happens; nothing in this class sets it back to true.
    /// </summary>
    public bool usedChampionshipIntroduction = true;

    /// <summary>
    /// Counts races that paid sponsor cash and is not reset anywhere in this class.
    /// </summary>
    private int sponsorTargetChain = 0;

    /// <summary>
    /// Shared payload for Fuse events that carry no extra data; it is never filled.
    /// </summary>
    private System.Collections.Hashtable emptyHashTable = new System.Collections.Hashtable();

    /// <summary>
    /// Per-championship count of non-winning finishes since the last win, indexed by championship
    /// ID minus one.
    /// </summary>
    private int [] championshipsSinceWin = new int[rtmChampionships.NUM_CHAMPIONSHIPS];

    public rcRTMEventHub()
    {
        gameController = rcObjectMgr.FindObjectOfType<rcGameController>();
        // Before the game scene is loaded (the boot, headless) there is no controller and no popup UI.
        commonScreenUI = gameController != null ? gameController.CommonScreenUI : null;

        for (int i = 0; i < rtmChampionships.NUM_CHAMPIONSHIPS; ++i)
        {
            championshipsSinceWin[i] = 0;
        }
    }

    public bool UnlockedNewChampionship
    {
        get { return unlockedNewChampionship; }
    }
    public rtmChampionships.Championship FinishedChampionship
    {
        get { return finishedChampionship; }
    }

    /// <summary>
    /// Accept handler for the better-car prompt: equips the car stored in betterCar, then closes
    /// the popup.
    /// </summary>
    void SwitchToBetterCar()
    {
        rtmGameData.Instance.user.SetCurrentCar_NEW(betterCar);
        commonScreenUI.DismissPopupWindow();
    }

    /// <summary>
    /// Reacts to a mode change; only the two source modes below do anything, and every other
    /// transition is ignored.
    /// </summary>
    public void TransFromTo(rcModeBase.Mode from, rcModeBase.Mode to)
    {
        switch (from)
        {
            case rcModeBase.Mode.Screen_HomeGarage:
            {
                // The better-car offer applies only when going from the home garage to racing in
                // an active championship that is not a manufacturer event.
                if (to == rcModeBase.Mode.Screen_GoRace && rtmGameData.Instance.ActiveChampionship != null &&
                    rtmGameData.Instance.ActiveChampionship.EventType != rtmChampionship.ChampionshipEventType.ManufacEvent)
                {
                    // A null result means no prompt is shown.
                    betterCar = rtmGameData.Instance.user.GetBetterCarInSameClass(rtmGameData.Instance.user.currentCar);

                    if (betterCar != null)
                    {
                        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData(true, "TITLE_GARAGE_NAME", "MESSAGING_WORSECAR", Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), rcRTMStaffTextureManager.StaffMember.Mechanic);
                        popup.m_YesButtonPressed = SwitchToBetterCar;
                        popup.m_NoButtonPressed = commonScreenUI.DismissPopupWindow;

                        // Shown immediately only if neither active flag is set; otherwise queued
                        // with priority 23, against priority 1 for the insufficient-funds prompt.
                        if(!commonScreenUI.PopupWindowActive && !commonScreenUI.PopupWindowFullyActive)
                        {
							commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popup, 23);
						}
						else
						{
							commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.YesNo, popup, 23));
						}
                    }
                }
            }
            break;
            case rcModeBase.Mode.Screen_RaceStats:
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("driver_xp", rtmGameData.Instance.GetDriverRelationship());
                h.Add("mechanic_xp", rtmGameData.Instance.GetMechanicRelationship());
                h.Add("sponsor_xp", rtmGameData.Instance.GetSponsorRelationship());
		        // Reports the three staff relationship values as separate Fuse events when leaving
		        // the race results screen.
		        FuseSDK.RegisterEvent("game", "relations",  "driver", "xp", rtmGameData.Instance.GetDriverRelationship());
		        FuseSDK.RegisterEvent("game", "relations", "mechanic", "xp", rtmGameData.Instance.GetMechanicRelationship());
		        FuseSDK.RegisterEvent("game", "relations", "sponsor", "xp", rtmGameData.Instance.GetSponsorRelationship());
            }
            break;
        }
    }

    public void EnteredBuyCars(bool firstPopup)
    {
        // Only records that the car shop was visited; firstPopup is not used.
        rcObjectMgr.playerSettings.BeenToBuyCars = true;
    }
	
    public void AttemptedToBuy(PurchaseType purchaseType, bool purchaseSuccessful, bool usedSoftCurrency, rtmCar car)
    {
        // On failure the insufficient-funds prompt names the car by its localised name.
        if (purchaseSuccessful)
        {
            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                // Currency is encoded as 0 for soft and 1 for premium, and the price comes from
                // the matching field; every purchase report in this class uses the same encoding.
                h.Add("currency", usedSoftCurrency ? 0.0d : 1.0d);
                h.Add("price", usedSoftCurrency ? (double)car.carPriceSoft : (double)car.carPricePremium);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("shop", "purchased car", "" + car.carName, h);

                // The Google action carries the currency, e.g. BuyCar_Cash for soft currency and
                // BuyCar_Gold for premium.
                rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyCar_Cash" : "BuyCar_Gold", car.carName, usedSoftCurrency ? car.carPriceSoft : car.carPricePremium);
            }
        }
        else
            FailedToBuy(purchaseType, usedSoftCurrency, car.localisedCarName);
    }

    /// <summary>
    /// Reports currency and price as fixed values of 1 whatever was paid, and sends no Google
    /// event.
    /// </summary>
    public void AttemptedToBuyService(bool purchaseSuccessful)
    {
        if (purchaseSuccessful)
        {
            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("currency", 1.0d);
                h.Add("price", 1.0d);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("shop", "purchased service", "", h);
            }
        }
        else
            FailedToBuy(PurchaseType.service, false, "service");
    }
    /// <summary>
    /// The price reported is replayGoldCost whichever currency was used; the Google action embeds
    /// it, e.g. a cost of 5 paid with premium gives BuyRaceReplay_Gold_5.
    /// </summary>
    public void AttemptedToBuyRaceReplay(PurchaseType purchaseType, int replayGoldCost, bool purchaseSuccessful, bool usedSoftCurrency)
    {
        if (purchaseSuccessful)
        {
            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("currency", usedSoftCurrency ? 0.0d : 1.0d);
                h.Add("price", (double)replayGoldCost);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("shop", "purchased race replay", "", h);

                rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyRaceReplay_Cash_" + replayGoldCost.ToString() : "BuyRaceReplay_Gold_" + replayGoldCost.ToString(), "RaceReplay", replayGoldCost);
            }
        }
        else
            FailedToBuy(purchaseType, usedSoftCurrency, "race replay");
    }
	
    /// <summary>
    /// Logs the facility TitleID as it is, but passes the localised title to the failure prompt.
    /// </summary>
    public void AttemptedToBuy(PurchaseType purchaseType, bool purchaseSuccessful, bool usedSoftCurrency, rcFacility facility)
    {
        if (purchaseSuccessful)
        {
            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("currency", usedSoftCurrency ? 0.0d : 1.0d);
                h.Add("price", usedSoftCurrency ? (double)facility.SoftCurrencyCost : (double)facility.PremiumCurrencyCost);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("shop", "purchased facility", facility.TitleID, h);

                rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyFacility_Cash" : "BuyFacility_Gold", facility.TitleID, usedSoftCurrency ? facility.SoftCurrencyCost : facility.PremiumCurrencyCost);
            }
        }
        else
            FailedToBuy(purchaseType, usedSoftCurrency, Localization.Get(facility.TitleID));
    }

    /// <summary>
    /// The team member type is told apart by the text of its enum name.
    /// </summary>
    public void AttemptedToBuy(PurchaseType purchaseType, bool purchaseSuccessful, bool usedSoftCurrency, rtmTeamMember.TeamMemberType teamMemberType, string name, int cost)
    {
        if (purchaseSuccessful)
        {
            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("currency", usedSoftCurrency ? 0.0d : 1.0d);
                h.Add("price", (double)cost);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("shop", "purchased staff", "" + teamMemberType.ToString(), h);

                // Sponsor types get only the Fuse event; drivers hired at cost 0 are logged under
                // Race as FirstDriver instead of as a purchase, and all other staff are logged as
                // a purchase.
                if (!teamMemberType.ToString().Contains("Sponsor"))
                {
                    if (teamMemberType.ToString().Contains("Driver"))
                    {
                        if (cost > 0)
                            rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyStaff_Cash" : "BuyStaff_Gold", teamMemberType.ToString() + "_" + name, cost);
                        else
                            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "FirstDriver", teamMemberType.ToString() + "_" + name, cost);
                    }
                    else
                        rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyStaff_Cash" : "BuyStaff_Gold", teamMemberType.ToString() + "_" + name, cost);
                }
            }
        }
        else
            FailedToBuy(purchaseType, usedSoftCurrency, teamMemberType.ToString());
    }
    /// <summary>
    /// Reports a price of 1000 in both the Fuse and Google events, whatever currency was used.
    /// </summary>
    public void AttemptedToBuyTraining(bool purchaseSuccessful, bool usedSoftCurrency, rtmTeamMember.TeamMemberType teamMemberType)
    {
        if (purchaseSuccessful)
        {
            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("currency", usedSoftCurrency ? 0.0d : 1.0d);
                h.Add("price", 1000.0d);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("shop", "purchased staff training", "" + teamMemberType.ToString(), h);

                rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyStaffTraining_Cash" : "BuyStaffTraining_Gold", teamMemberType.ToString(), 1000);
            }
        }
        else
            FailedToBuy(PurchaseType.training, usedSoftCurrency, "training" + teamMemberType.ToString());
    }

    /// <summary>
    /// The upgrade level reported is derived from the player's current car, not passed in.
    /// </summary>
    public void AttemptedToBuy(PurchaseType purchaseType, bool purchaseSuccessful, bool usedSoftCurrency, rcCarUpgradeButton.UpgradeID upgrade, int cost)
    {
        if (purchaseSuccessful)
        {
            rtmCar car = rtmGameData.Instance.GetUserCurrentCar();
            long waitTime = rcObjectMgr.playerSettings.CarUpgradeWaitingDelivery(upgrade, car.carID);
            // Dictionary level minus one, raised back by one while a delivery of this upgrade is
            // pending. Example: a stored value of 3 gives 2 with no pending delivery and 3 with a
            // wait time above 0.
            int upgradeLevel = car.carUpgradesDictionary[upgrade] - 1;
            if (waitTime > 0)
                ++upgradeLevel;

            if (!rcObjectMgr.playerSettings.IsACheater)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("currency", usedSoftCurrency ? 0.0d : 1.0d);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
                h.Add("upgrade level", upgradeLevel);
		        FuseSDK.RegisterEvent("shop", "purchased upgrade", "" + upgrade.ToString(), h);

                // Free upgrades, at cost 0, go under the Race category as BuyUpgrade_Free rather
                // than as a purchase.
                if (cost > 0)
                    rcObjectMgr.googleAnalyticsManager.LogEvent("GamePurchase", usedSoftCurrency ? "BuyUpgrade_Cash" : "BuyUpgrade_Gold", upgrade.ToString() + "_" + car.carName, cost);
                else
                    rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "BuyUpgrade_Free", upgrade.ToString() + "_" + car.carName, cost);
            }
        }
        else
            FailedToBuy(purchaseType, usedSoftCurrency, rtmGameData.Instance.carTypeUpgradeInformation.GetCarUpgradeTitleLocalised(upgrade));
    }

    /// <summary>
    /// Fills the [Credits/Gold] and [Item] placeholders in the localised message, adds the
    /// first-IAP note when that offer is valid, and wires Yes to the credit store.
    /// </summary>
    public void FailedToBuy(PurchaseType purchaseType, bool usedSoftCurrency, string itemName)
    {
        string message = Localization.Get("MESSAGING_MOREMONEY");
        string currencyString = Localization.Get(usedSoftCurrency ? "CURRENCY_DOLLAR" : "CURRENCY_CREDIT");
        message = message.Replace("[Credits/Gold]", currencyString);
        message = message.Replace("[Item]", itemName);
        if (rcObjectMgr.IAPOfferManager.GetOffer("First Time IAP Offer").IsOfferValid())
            message = message + "\n\n" + Localization.Get("FIRST_IAP_MESSAGE");

        rcRTMYesNoPopupData popup = new rcRTMYesNoPopupData("TITLE_INSUFFICIENT", message, Localization.Get("BUTTON_YES"), Localization.Get("BUTTON_NO"), rcRTMStaffTextureManager.StaffMember.Mechanic);
        popup.m_YesButtonPressed = LoadBuyCredits;
        // Declining closes the popup and then saves the profile.
        popup.m_NoButtonPressed = delegate()
        {
            commonScreenUI.DismissPopupWindow();
            ProfileManager.Instance().Save(false);
        };

        // Queued with priority 1 when another popup is already active.
        if (!commonScreenUI.PopupWindowActive && !commonScreenUI.PopupWindowFullyActive)
            commonScreenUI.ActivatePopupWindow(BaseUI.ePopupWindowType.YesNo, popup, 1);
        else
            commonScreenUI.AddPopupToQueue(new BaseUI.QueuedPopup(BaseUI.ePopupWindowType.YesNo, popup, 1));
    }

    /// <summary>
    /// Soft-currency balances are registered with Fuse under id 2 and premium ones under id 1
    /// throughout this class; the increase argument is not used.
    /// </summary>
    public void RegisterSoftCurrencyEarned(int newTotal, int increase)
    {
        FuseSDK.RegisterCurrency(2, newTotal);
    }
    /// <summary>
    /// Registers the new balance for every player, then, for non-cheaters whose purchaseNumber is
    /// still 0, sends a one-time first purchase event with both balances.
    /// </summary>
    public void RegisterSoftCurrencyPurchased(int newTotal, int increase, string itemName)
    {
        FuseSDK.RegisterCurrency(2, newTotal);
        if (!rcObjectMgr.playerSettings.IsACheater)
        {
            if(rcObjectMgr.playerSettings.purchaseNumber == 0)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("sc balance", ProfileManager.Instance().purseManager.PlayerSoftCurrency);
                h.Add("hc balance", ProfileManager.Instance().purseManager.PlayerPremiumCurrency);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
		        FuseSDK.RegisterEvent("economy", "first purchase", itemName, h);

                // purchaseNumber is shared with RegisterPremiumCurrencyPurchased and
                // RegisterCarPurchased, so whichever of the three runs first sends the only first
                // purchase event.
                rcObjectMgr.playerSettings.purchaseNumber++;
            }
        }
    }
    /// <summary>
    /// Unlike the earned and purchased methods, this registers the balance only for players not
    /// flagged as cheaters.
    /// </summary>
    public void RegisterSoftCurrencySpend(int newTotal, int decrease, string itemName)
    {
        if (!rcObjectMgr.playerSettings.IsACheater)
        {
            FuseSDK.RegisterCurrency(2, newTotal);
            System.Collections.Hashtable h = new System.Collections.Hashtable();
            h.Add("soft", (double)decrease);
            FuseSDK.RegisterEvent("shop", "purchase", itemName, h);

            // Tags only the first spend after an in-app currency purchase, because the stored IAP
            // name is cleared once used.
            if (!string.IsNullOrEmpty(rcObjectMgr.playerSettings.recentCurrencyIAP))
            {
                FuseSDK.RegisterEvent("shop", "AfterIAP_" + rcObjectMgr.playerSettings.recentCurrencyIAP, itemName, h);
                rcObjectMgr.playerSettings.recentCurrencyIAP = string.Empty;
            }
        }
    }
    public void RegisterPremiumCurrencyEarned(int newTotal, int increase)
    {
        FuseSDK.RegisterCurrency(1, newTotal);
    }
    /// <summary>
    /// Premium counterpart of RegisterSoftCurrencyPurchased, gated by the same purchaseNumber.
    /// </summary>
    public void RegisterPremiumCurrencyPurchased(int newTotal, int increase, string itemName)
    {
        FuseSDK.RegisterCurrency(1, newTotal);
        if (!rcObjectMgr.playerSettings.IsACheater)
        {
            if (rcObjectMgr.playerSettings.purchaseNumber == 0)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("sc balance", ProfileManager.Instance().purseManager.PlayerSoftCurrency);
                h.Add("hc balance", ProfileManager.Instance().purseManager.PlayerPremiumCurrency);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
                FuseSDK.RegisterEvent("economy", "first purchase", itemName, h);

                rcObjectMgr.playerSettings.purchaseNumber++;
            }
        }
    }

    /// <summary>
    /// First-purchase report for a car; it registers no currency balance.
    /// </summary>
    public void RegisterCarPurchased(string itemName)
    {
        if (!rcObjectMgr.playerSettings.IsACheater)
        {
            if (rcObjectMgr.playerSettings.purchaseNumber == 0)
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("sc balance", ProfileManager.Instance().purseManager.PlayerSoftCurrency);
                h.Add("hc balance", ProfileManager.Instance().purseManager.PlayerPremiumCurrency);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
                FuseSDK.RegisterEvent("economy", "first purchase", itemName, h);

                rcObjectMgr.playerSettings.purchaseNumber++;
            }
        }
    }
    /// <summary>
    /// Premium counterpart of RegisterSoftCurrencySpend, reporting the decrease under the premium
    /// key and clearing the same recentCurrencyIAP marker.
    /// </summary>
    public void RegisterPremiumCurrencySpend(int newTotal, int decrease, string itemName)
    {
        if (!rcObjectMgr.playerSettings.IsACheater)
        {
            FuseSDK.RegisterCurrency(1, newTotal);
            System.Collections.Hashtable h = new System.Collections.Hashtable();
            h.Add("premium", (double)decrease);
            FuseSDK.RegisterEvent("shop", "purchase", itemName, h);
            if (!string.IsNullOrEmpty(rcObjectMgr.playerSettings.recentCurrencyIAP))
            {
                FuseSDK.RegisterEvent("shop", "AfterIAP_" + rcObjectMgr.playerSettings.recentCurrencyIAP, itemName, h);
                rcObjectMgr.playerSettings.recentCurrencyIAP = string.Empty;
            }
        }
    }

    /// <summary>
    /// Requires an active championship, whose ID selects the qualifying grid that supplies the
    /// difficulty threshold compared with the car below.
    /// </summary>
    public void FinishedARace(rcRTMRacer racer, int raceCash, int sponserCash,
                              float userXP, float driverXP, float mechanicXP, float sponsorXP)
    {
        rcObjectMgr.fuseManager.FinishedARace();

        rtmChampionships.Championship champ = (rtmChampionships.Championship)rtmGameData.Instance.ActiveChampionship.ChampionshipID;
        rtmQualifyingGrid.RaceData raceData = rtmGameData.Instance.qualificationGrids.GetRaceGrid_NEW((int)champ, racer.RaceID);

        if (sponserCash > 0)
            sponsorTargetChain++;

        // CurrentPosition is zero-based here, so 0 means first place.
        if (racer.CurrentPosition == 0)
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRacesWon, 1);
        if (racer.NumCrashes == 0)
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumRacesNoCrash, 1);
        
        System.Collections.Hashtable h = new System.Collections.Hashtable();
        // Positions are reported one-based. Example: starting at index 5 and finishing at index 2
        // gives start position 6, final position 3 and a change of -3, so a negative change means
        // places gained.
        h.Add("final position", racer.CurrentPosition + 1d);
        h.Add("start position", racer.StartPosition + 1d);
        h.Add("change in position", (double)racer.CurrentPosition - (double)racer.StartPosition);
        h.Add("user xp", (double)userXP);
        h.Add("driver xp", (double)driverXP);
        h.Add("mechanic xp", (double)mechanicXP);
        h.Add("sponsor xp", (double)sponsorXP);
        // Sum of the car's effective efficiency, handling and power minus the race's difficulty
        // threshold; e.g. 40 + 30 + 35 against a threshold of 100 reports 5.
        h.Add("difference in dt", (double)(rtmGameData.Instance.user.currentCar.EffectiveEfficiency(true) + rtmGameData.Instance.user.currentCar.EffectiveHandling(true) + rtmGameData.Instance.user.currentCar.EffectivePower(true) - raceData.GetDifficultyThreshold()));
        h.Add("effective efficiency", (double)rtmGameData.Instance.user.currentCar.EffectiveEfficiency(true));
        h.Add("effective handling", (double)rtmGameData.Instance.user.currentCar.EffectiveHandling(true));
        h.Add("effective power", (double)rtmGameData.Instance.user.currentCar.EffectivePower(true));
        h.Add("player level", (double)rtmGameData.Instance.GetUserLevel());
        h.Add("race cash", (double)raceCash);
        h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
        h.Add("sponsor cash", (double)sponserCash);
		FuseSDK.RegisterEvent("game", "race completed", "" + champ, h);

        rcObjectMgr.playerSettings.staffEventManager.FinishedARace();
    }
    /// <summary>
    /// Unlike FinishedARace, position here is one-based: 1 means the championship was won.
    /// </summary>
    public void FinishedAChampionship(rtmChampionships.Championship champID, int position, int points, bool nextJustUnlocked)
    {
        unlockedNewChampionship = nextJustUnlocked;
        if (nextJustUnlocked)
        {
            finishedChampionship = champID;
            usedChampionshipIntroduction = false;
        }

        if (position == 1)
        {
            rcObjectMgr.playerSettings.IncrementStat(PlayerSettings.StatType.NumChampsWon, 1);
            rcObjectMgr.fuseManager.SkipNextAd();
            
            // A win that unlocks the next championship reports this championship's ID, while a win
            // that unlocks nothing, or a win of the last championship, reports end_game; both
            // branches reset this championship's since-win counter.
            if (nextJustUnlocked && champID != (rtmChampionships.Championship)rtmChampionships.NUM_CHAMPIONSHIPS)
            {
                string ID = champID.ToString();
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                // Indexing by champID - 1 requires championship IDs from 1 to NUM_CHAMPIONSHIPS.
                h.Add("championships since win", (double)championshipsSinceWin[(int)champID-1]);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
                FuseSDK.RegisterEvent("game", "championship unlocked", "" + ID, h);

                rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChampionshipUnlocked", ID, (long)championshipsSinceWin[(int)champID - 1]);
                championshipsSinceWin[(int)champID - 1] = 0;
            }
            else
            {
                System.Collections.Hashtable h = new System.Collections.Hashtable();
                h.Add("championships since win", (double)championshipsSinceWin[(int)champID - 1]);
                h.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
                FuseSDK.RegisterEvent("game", "championship unlocked", "end_game", h);

                rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChampionshipUnlocked", "EndGame", (long)championshipsSinceWin[(int)champID - 1]);
                championshipsSinceWin[(int)champID - 1] = 0;
            }

            // Runs after the reset above, so the value sent here is always 0.
            rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChampionshipSucceed", champID.ToString(), (long)championshipsSinceWin[(int)champID - 1]);
        }
        else
            ++championshipsSinceWin[(int)champID - 1];

        // Sent for every result, win or not, along with the Google ChampionshipFailed event
        // carrying the position.
        System.Collections.Hashtable h2 = new System.Collections.Hashtable();
        h2.Add("position", (double)position);
        h2.Add("game time", rcObjectMgr.playerSettings.TotalPlayTime.TotalHours);
        FuseSDK.RegisterEvent("game", "championship finished", "" + champID, h2);

        rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChampionshipFailed", champID.ToString(), position);
    }
    public void StartedAChampionship(rtmChampionships.Championship champ)
    {
		FuseSDK.RegisterEvent("game", "championship started", "" + champ, emptyHashTable);

        rcObjectMgr.googleAnalyticsManager.LogEvent("Race", "ChampionshipStarted", champ.ToString(), 0);
    }

    /// <summary>
    /// Yes handler of the insufficient-funds prompt: closes it, then opens the IAP overlay through
    /// rcObjectMgr.gameController rather than the cached controller.
    /// </summary>
    public void LoadBuyCredits()
    {
        commonScreenUI.DismissPopupWindow();
		rcObjectMgr.gameController.CommonScreenUI.IAP.ActivateOverlay();
    }

    /// <summary>
    /// Closes the popup, then asks whichever mode is current to start an automatic transition to
    /// the home garage.
    /// </summary>
    public void LoadGarage()
    {
        commonScreenUI.DismissPopupWindow();
		gameController.GetMode (gameController.CurrentMode).StartAutoTrans (rcModeBase.Mode.Screen_HomeGarage, true, 0.5f, false);
    }
}
