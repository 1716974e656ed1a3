/*
 * Runs a swipeable "what's hot" popup: ActivateOverlay picks which promotional or
 * championship-unlocked panels to build, lays them out side by side under elementParent and adds a
 * matching row of page dots. Update turns one-finger drags into strip movement and, on release,
 * into a quick swipe or a snap to the nearest panel; MoveElementsToIndex then slides the strip
 * there. The busy and scrolling flags shared by these coroutines and Update keep input and
 * movement from overlapping. HideOverlay destroys every panel and dot so the next activation
 * starts from empty lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class rcRTMWhatsHot : MonoBehaviour
{    
	/// <summary>
	/// True only between a successful ActivateOverlay and HideOverlay; Update ignores input while
	/// false, and ActivateOverlay does nothing but bump the check counter and save when it is
	/// already true.
	/// </summary>
	public bool isActive;
	
    public GameObject container;
    public GameObject elementParent;

    public GameObject whatsHotPrefab;
    public GameObject whatsHotFirstWelcomeBackPrefab;
    public GameObject whatsHotSpeedwayPrefab;
    public GameObject whatsHotZalnerenPrefab;
    public GameObject whatsHotManufacturerOfferPrefab;
    public GameObject whatsHotZalnerenFastestLapCompetitionPrefab;
    public GameObject whatsHopRewardVideoPrefab;
    public GameObject whatsHotIAPSalePrefab;
    public GameObject whatsHotSuggestedIAPPrefab;
    public GameObject whatsHotFacebookPrefab;
    public GameObject whatsHotChampUnlockedPrefab;
    public GameObject whatsHotCashPlay;
	
    public UIPanel panel;
    public UIWidget elementProxy;

    public GameObject dotPrefab;
    public GameObject dotsParent;

    /// <summary>
    /// Panel count for the swipe bounds in Update; reset to zero on each activation and incremented
    /// by both panel creators, so it matches elements.Count.
    /// </summary>
    private int numElements;
    private int indexShowing;
    private float localX;
    private bool scrolling;
    private bool busy;

    /// <summary>
    /// Slide speed in local units per second, passed to every MoveElementsToIndex call; a 700-unit
    /// move takes 0.35 s.
    /// </summary>
    private float swipeVelocity = 2000.0f;
    /// <summary>
    /// A release counts as a flick only if the finger was down for less than this many real
    /// seconds.
    /// </summary>
    private float fastSwipeTime = 0.15f;

    /// <summary>
    /// Touch count from the previous frame; comparing it with the current count finds the frame a
    /// drag starts (0 to 1) and the frame it ends (1 to 0).
    /// </summary>
    private int lastTouchCount;

    private Vector3 startTouchPos;
    private Vector3 lastTouchPos;
    private float startElementsPosX;
    private float timeStartTouch;

    /// <summary>
    /// Drag clamp bounds for the strip's x; minX is set per activation to the last panel's
    /// position, and maxX is not assigned in this class, so it keeps its default of zero, the first
    /// panel's position.
    /// </summary>
    private float maxX;
    private float minX;

    /// <summary>
    /// Distance between panel origins, set on activation as the proxy width plus 100, so
    /// neighbouring panels are separated by a 100-unit gap.
    /// </summary>
    private float panelWidth;

    private float dotSpacing = 50.0f;

    private List<rcWhatsHotElement> elements = new List<rcWhatsHotElement>();
    private List<rcWhatsHotDot> dots = new List<rcWhatsHotDot>();

    /// <summary>
    /// Display data for each championship that can show an "unlocked" panel, keyed by championship
    /// id; ids missing from it produce no panel.
    /// </summary>
    private Dictionary<int, UnlockedChampInfo> unlockedChampInfo = new Dictionary<int, UnlockedChampInfo>();

    /// <summary>
    /// Plain copy of what a champ-unlocked panel needs; CreateWhatsHotChampUnlockedPanel copies
    /// each field onto the element before calling Init.
    /// </summary>
    public struct UnlockedChampInfo
    {
        public string imageTextureName;
        public int champId;
        public int goRaceChampId;
        public string localisedTitle;
        public string localisedName;
        public string localisedButtonText;

        public UnlockedChampInfo(string zImageTextureName, int zChampId, int zGoRaceChampId, string zLocalisedTitle, string zLocalisedName, string zLocalisedButtonText)
        {
            this.imageTextureName = zImageTextureName;
            this.champId = zChampId;
            this.goRaceChampId = zGoRaceChampId;
            this.localisedTitle = zLocalisedTitle;
            this.localisedName = zLocalisedName;
            this.localisedButtonText = zLocalisedButtonText;
        }
    }

    protected rcInputManager.TouchArea touchArea;

    void Awake()
    {
        // Filled in Awake so the table exists before any ActivateOverlay call; each key is added
        // once, as Dictionary.Add throws on a duplicate key.
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ2_Touring, new UnlockedChampInfo("UnlockedTouring", (int)rtmChampionships.Championship.Champ2_Touring, (int)rtmChampionships.Championship.Champ2_Touring, "CHAMPIONSHIP_TOURING", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ3_GT, new UnlockedChampInfo("UnlockedGT", (int)rtmChampionships.Championship.Champ3_GT, (int)rtmChampionships.Championship.Champ3_GT, "CHAMPIONSHIP_GT", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ4_Hyper, new UnlockedChampInfo("UnlockedHyper", (int)rtmChampionships.Championship.Champ4_Hyper, (int)rtmChampionships.Championship.Champ4_Hyper, "CHAMPIONSHIP_HYPER", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ5_BMW, new UnlockedChampInfo("UnlockedInvitation1", (int)rtmChampionships.Championship.Champ5_BMW, (int)rtmChampionships.Championship.Champ5_BMW, "CHAMPIONHSIP_UNLOCK_NAME_GT_INVITATION", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ6_Mercedes, new UnlockedChampInfo("UnlockedInvitation2", (int)rtmChampionships.Championship.Champ6_Mercedes, (int)rtmChampionships.Championship.Champ6_Mercedes, "CHAMPIONHSIP_UNLOCK_NAME_HYPER_INVITATION", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ11_OvalStockTrucks, new UnlockedChampInfo("UnlockedSpeedwayTrucks", (int)rtmChampionships.Championship.Champ11_OvalStockTrucks, (int)rtmChampionships.Championship.Champ11_OvalStockTrucks, "OVAL_STOCK_TRUCKS_NAME_CAPS", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ15_OvalStockCars, new UnlockedChampInfo("UnlockedSpeedwayCars", (int)rtmChampionships.Championship.Champ15_OvalStockCars, (int)rtmChampionships.Championship.Champ15_OvalStockCars, "OVAL_STOCK_CARS_NAME_CAPS", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ12_Classic_ME, new UnlockedChampInfo("UnlockedClassicsME", (int)rtmChampionships.Championship.Champ12_Classic_ME, (int)rtmChampionships.Championship.Champ12_Classic_ME, "CLASSIC_ME_NAME_CAPS", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ13_Classic_EURO, new UnlockedChampInfo("UnlockedClassicsEuropean", (int)rtmChampionships.Championship.Champ13_Classic_EURO, (int)rtmChampionships.Championship.Champ13_Classic_EURO, "CLASSIC_EURO_NAME_CAPS", string.Empty, "TITLE_GO_RACE"));
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ14_Classic_US, new UnlockedChampInfo("UnlockedClassicsUSA", (int)rtmChampionships.Championship.Champ14_Classic_US, (int)rtmChampionships.Championship.Champ14_Classic_US, "CLASSIC_US_NAME_CAPS", string.Empty, "TITLE_GO_RACE"));
        // Unlike the other entries, this one's goRaceChampId (101) differs from its champId.
        unlockedChampInfo.Add((int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace, new UnlockedChampInfo("UnlockedZalneren", (int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace, 101, "TITLE_ZALNEREN_SERIES", string.Empty, "TITLE_GO_RACE"));
    }

	// Use this for initialization
	void Start () 
    {
		// The overlay starts hidden and inactive until ActivateOverlay succeeds.
		isActive = false;
        container.SetActive(false);
	}

    void CreateWhatsHotChampUnlockedPanel(GameObject prefab, UnlockedChampInfo info)
    {
        // Each panel is placed at the running localX, then localX advances by panelWidth, so panel
        // n sits at n * panelWidth inside elementParent.
        GameObject panelObj = GameObject.Instantiate(prefab) as GameObject;
        panelObj.transform.parent = elementParent.transform;
        panelObj.transform.localScale = Vector3.one;
        panelObj.transform.localPosition = new Vector3(localX, 0, 0);
        rcScrollElementWidthHeightSetter sizeSetter = panelObj.GetComponent<rcScrollElementWidthHeightSetter>();
        // The size setter sizes the new panel from the shared proxy widget.
        sizeSetter.proxy = elementProxy;

        rcWhatsHotElementChampUnlocked element = panelObj.GetComponent<rcWhatsHotElementChampUnlocked>();
        element.imageTextureName = info.imageTextureName;
        element.champId = info.champId;
        element.goRacePanelId = info.goRaceChampId;
        element.localisedTitle = info.localisedTitle;
        element.localisedName = info.localisedName;
        element.localisedButtonText = info.localisedButtonText;
        // Init runs only after all unlock fields are copied, so it sees the full info.
        element.Init();
        numElements++;
        localX += panelWidth;
        elements.Add(element);
    }

    void CreateWhatsHotPanel(GameObject prefab)
    {
        GameObject panelObj = GameObject.Instantiate(prefab) as GameObject;
        panelObj.transform.parent = elementParent.transform;
        panelObj.transform.localScale = Vector3.one;
        panelObj.transform.localPosition = new Vector3(localX, 0, 0);
        rcScrollElementWidthHeightSetter sizeSetter = panelObj.GetComponent<rcScrollElementWidthHeightSetter>();
        sizeSetter.proxy = elementProxy;

        rcWhatsHotElement element = panelObj.GetComponent<rcWhatsHotElement>();
        // Shares the layout and bookkeeping of the champ-unlocked version, but the element keeps
        // whatever settings its prefab has.
        element.Init();
        numElements++;
        localX += panelWidth;
        elements.Add(element);
    }

    public void DebugMenu_Whats_Unlocked()
    {
        // Queues three unlocks and opens the overlay, forcing the champ-unlocked path with its
        // reverse animation.
        rcObjectMgr.playerSettings.nextChampsUnlocked.Add((int)rtmChampionships.Championship.Champ2_Touring); // Touring
        rcObjectMgr.playerSettings.nextChampsUnlocked.Add((int)rtmChampionships.Championship.Champ11_OvalStockTrucks); // Speedway Trucks
        rcObjectMgr.playerSettings.nextChampsUnlocked.Add((int)rtmChampionships.Championship.Champ10_ZalneRenCompactRace); // Zalneren

        ActivateOverlay();
    }

    public void ActivateOverlay()
    {
        if(!isActive)
        {
            //Reset
            localX = 0.0f;
            numElements = 0;
            indexShowing = 0;
            minX = 0.0f;
            scrolling = false;
            busy = false;

            // Recomputed on each activation so layout follows the proxy's current width.
            panelWidth = elementProxy.width + 100;

            // A fresh touch area is registered per activation; it is enabled only if at least one
            // panel gets built.
            touchArea = rcObjectMgr.gameController.InputManager.RegTouchArea();
            lastTouchCount = 0;

            bool hasUnlock = false;
            // Any pending unlock takes priority: only unlock panels are built then, and the
            // promotional selection is skipped.
            if(rcObjectMgr.playerSettings.nextChampsUnlocked.Count > 0)
            {
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_WhatsHotUnlockChampionship");
                hasUnlock = true;
                ActivateChampsUnlockedOverlay();
            }
            else
            {
                rcObjectMgr.googleAnalyticsManager.LogScreen("Screen_PopUp_WhatsHotRandomPromotion");
                ActivateNormalOverlay();
            }

            // Rightmost panel position as the drag limit; with a width of 700 and 3 panels this is
            // -1400.
            minX = -panelWidth * (elements.Count - 1);

            // If no panel was built (for example no pending unlock had an entry in the table), the
            // container stays hidden and isActive stays false.
            if (elements.Count > 0)
            {
                container.SetActive(true);

                CreateDots();

                isActive = true;
                elementParent.transform.localPosition = Vector3.zero;

                touchArea.Enable(true);

                // The unlock path starts at the last panel and animates back to the first; the
                // other path just highlights panel 0.
                if (hasUnlock)
                {
                    StartCoroutine(DoReverseAnimation());
                }
                else
                {
                    SetActiveElement(0);
                }
            }
        }

        // Counts every call, including calls while already active; ActivateNormalOverlay read the
        // value before this increment.
        rcObjectMgr.playerSettings.whatsHotNumberChecked++;

        ProfileManager.Instance().Save();
    }

    public void ActivateChampsUnlockedOverlay()
    {
        // Panels appear in the order the unlocks were queued, which the reverse animation then
        // plays back from the end.
        for (int i = 0; i < rcObjectMgr.playerSettings.nextChampsUnlocked.Count; i++)
        {
            UnlockedChampInfo info;
            if (unlockedChampInfo.TryGetValue(rcObjectMgr.playerSettings.nextChampsUnlocked[i], out info))
            {
                CreateWhatsHotChampUnlockedPanel(whatsHotChampUnlockedPrefab, info);
            }
        }
    }

    public void ActivateNormalOverlay()
    {
        // A welcome-back reward panel, when CheckForPlayerReward reports one, is added regardless
        // of the frequency check below.
        if(rcObjectMgr.notificationsManager.CheckForPlayerReward())
        {
            CreateWhatsHotPanel(whatsHotFirstWelcomeBackPrefab);
        }

        // The remaining promotions show on check number 1 and on every multiple of
        // whatsHotFrequency; with a frequency of 3, checks 1, 3, 6, 9 and so on qualify.
        if (rcObjectMgr.playerSettings.whatsHotNumberChecked == 1 || rcObjectMgr.playerSettings.whatsHotNumberChecked % rcObjectMgr.playerSettings.whatsHotFrequency == 0)
        {
            // Sale and offer panels need a network connection; the later panels do not.
            bool hasInternet = Application.internetReachability != NetworkReachability.NotReachable;
            if(hasInternet)
            {
                if (rcObjectMgr.playerSettings.isIAPSaleActive)
                {
                    CreateWhatsHotPanel(whatsHotIAPSalePrefab);
                }
                
                bool sentAnOffer = false;
                // Only the first valid offer in list order gets a panel, because of the break.
                for (int i = 0; i < rcObjectMgr.IAPOfferManager.Offers.Count; i++)
                {
                    rcIAPOfferManager.WhatsHotOffer offer = rcObjectMgr.IAPOfferManager.Offers[i];
                    if (offer.IsOfferValid())
                    {
                        CreateWhatsHotPanel(offer.prefab);
                        sentAnOffer = true;
                        break;
                    }
                }


                // Without an offer, players who never bought get the reward-video panel, and
                // buyers get the suggested purchase only when no sale is running, so the suggested
                // and sale panels never appear together.
                if (!sentAnOffer)
                {
                    if (!rcObjectMgr.playerSettings.hasMadeIAP)
                    {
                        CreateWhatsHotPanel(whatsHopRewardVideoPrefab);
                    }
                    else if(!rcObjectMgr.playerSettings.isIAPSaleActive)
                    {
                        CreateWhatsHotPanel(whatsHotSuggestedIAPPrefab);
                    }
                }
            }

            // The competition panel shows if the competition is open one hour from now rather than
            // at the current moment.
            if (rcObjectMgr.playerSettings.IsCompetitionOpen(DateTime.Now + new TimeSpan(1, 0, 0)))
            {
                CreateWhatsHotPanel(whatsHotZalnerenFastestLapCompetitionPrefab);
            }

            if(rcObjectMgr.playerSettings.isCashPlayActive)
            {
                CreateWhatsHotPanel(whatsHotCashPlay);
            }
					
			// -1 in CurrentManufacturerBundleOfferID means there is no current bundle; otherwise
			// the id is cast to the display enum to look up its info.
			if(rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID != -1)
			{
				rcIManufacBundleInfo manufacbundleInfo = rcManufacBundleDisplay.GetManufacBundleInfo((rcManufacBundleDisplay.DisplayInfoManufacturer) rcObjectMgr.playerSettings.CurrentManufacturerBundleOfferID);
				if(manufacbundleInfo.ShouldShowBundle())
				{
					CreateWhatsHotPanel(whatsHotManufacturerOfferPrefab);
				}
			}
						
            // These panels invite players to modes they have not tried yet.
            if (!rcObjectMgr.playerSettings.HasPlayedAZalneRenEvent())
            {
                CreateWhatsHotPanel(whatsHotZalnerenPrefab);
            }

            if(!rcObjectMgr.playerSettings.hasPlayedSpeedway)
            {
                CreateWhatsHotPanel(whatsHotSpeedwayPrefab);
            }

            if (!rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn && !rcObjectMgr.facebookManager.FacebookManager.IsLoggingIn)
            {
                CreateWhatsHotPanel(whatsHotFacebookPrefab);
            }
        }
    }

    /// <summary>
    /// Centres the dot row on dotsParent with dotSpacing between dots; both branches give the same
    /// result, -(n - 1) * spacing / 2.
    /// </summary>
    void CreateDots()
    {
        float nextLocalX = 0.0f;

        if (elements.Count <= 1)
        {
            nextLocalX = 0.0f;
        }
        else if (elements.Count % 2 == 0) // Even
        {
            // Even count, e.g. 4 dots at 50 spacing: -25 - 0.5 * 2 * 50 = -75, giving dots at -75,
            // -25, 25, 75.
            nextLocalX = -(dotSpacing / 2.0f) - 0.5f * (elements.Count - 2) * dotSpacing;
        }
        else // Odd
        {
            // Odd count, e.g. 3 dots: -(0.5 * 2 * 50) = -50, giving -50, 0, 50 with the middle dot
            // at the centre.
            nextLocalX = -(0.5f * (elements.Count - 1) * dotSpacing);
        }
        
        for (int i = 0; i < elements.Count; ++i)
        {
            GameObject dotObj = GameObject.Instantiate(dotPrefab) as GameObject;
            dotObj.transform.parent = dotsParent.transform;
            dotObj.transform.localScale = Vector3.one;
            dotObj.transform.localPosition = new Vector3(nextLocalX, 0, 0);
            nextLocalX += dotSpacing;

            dots.Add(dotObj.GetComponent<rcWhatsHotDot>());
        }

        // The first dot is lit initially; the reverse animation then moves it to the last dot
        // through SetActiveElement.
        SetActiveDot(0);
    }

    /// <summary>
    /// Exactly one element and its dot are switched on; an index outside 0..Count-1 turns every
    /// element and dot off.
    /// </summary>
    void SetActiveElement(int index)
    {
        for (int i = 0; i < elements.Count; ++i)
        {
            elements[i].SetActive(i == index);
        }

        SetActiveDot(index);
    }

    void SetActiveDot(int index)
    {
        for (int i = 0; i < dots.Count; ++i)
        {
            dots[i].SetOn(i == index);
        }
    }

    public void HideOverlay()
    {
        if(isActive)
        {
            isActive = false;
            container.SetActive(false);

            // Destroying the game objects and clearing both lists matters because CreateDots and
            // the panel creators append, and the next activation expects empty lists.
            for (int i = 0; i < elements.Count; ++i)
            {
                Destroy(elements[i].gameObject);
            }
            elements.Clear();

            for (int i = 0; i < dots.Count; ++i)
            {
                Destroy(dots[i].gameObject);
            }
            dots.Clear();

            ProfileManager.Instance().Save();
        }        
    }
	
	void Update()
    {        
        if(!isActive)
        {
            return;
        }

        // Input is frozen while another popup window is up, during any slide, and during the
        // reverse animation.
        if(rcObjectMgr.gameController.CommonScreenUI.PopupWindowActive)
        {
            return;
        }

		if(scrolling || busy)
        {
            return;
        }

        if (touchArea.Count == 1)
        {
            // On the first frame of a drag, record the finger, strip position and real time; later
            // frames move the strip by the finger's total x offset.
            if(lastTouchCount == 0) // First touch this slide
            {
                startTouchPos = touchArea.GetTouch(0).pixelPos;
                startElementsPosX = elementParent.transform.localPosition.x;
                timeStartTouch = Time.realtimeSinceStartup;
            }
            else
            {
                Vector3 currentTouchPos = touchArea.GetTouch(0).pixelPos;
                float deltaTouch = currentTouchPos.x - startTouchPos.x;

                // The strip follows the finger 1:1 in x but cannot be dragged past the first or
                // last panel.
                elementParent.transform.localPosition = new Vector3(Mathf.Clamp(startElementsPosX + deltaTouch, minX, maxX), elementParent.transform.localPosition.y, elementParent.transform.localPosition.z);

                lastTouchPos = currentTouchPos;
            }
        }

        // On release, a flick over 10 pixels lasting under fastSwipeTime pages one panel; anything
        // else snaps to whichever of the current, next or previous panel is closest.
        if(touchArea.Count == 0 && lastTouchCount == 1)
        {
            float deltaTouch = lastTouchPos.x - startTouchPos.x;
            float timeSwiped = Time.realtimeSinceStartup - timeStartTouch;

            // Finger moving right reveals the previous panel, so the index decreases.
            if(deltaTouch > 10 && timeSwiped < fastSwipeTime)
            {
                if(indexShowing > 0 && !scrolling)
                {
                    indexShowing--;
                    StartCoroutine(MoveElementsToIndex(indexShowing, swipeVelocity, true));
                }
            }
            else if(deltaTouch < -10 && timeSwiped < fastSwipeTime)
            {
                if(indexShowing < numElements - 1 && !scrolling)
                {
                    indexShowing++;
                    StartCoroutine(MoveElementsToIndex(indexShowing, swipeVelocity, true));
                }
            }
            else
            {
                // A missing neighbour gets a distance of 999999 so it is never chosen.
                float dist = Mathf.Abs(elementParent.transform.localPosition.x - GetXPos(indexShowing));

                float distTo = indexShowing < numElements - 1 ? Mathf.Abs(elementParent.transform.localPosition.x - GetXPos(indexShowing+1)) : 999999.0f;
                float distBack = indexShowing > 0 ? Mathf.Abs(elementParent.transform.localPosition.x - GetXPos(indexShowing-1)) : 999999.0f;
                
                if(dist < distTo && dist < distBack)
                {
                    // Snapping back to the same panel passes false, so no slide sound plays.
                    StartCoroutine(MoveElementsToIndex(indexShowing, swipeVelocity, false));
                }
                else if(distTo < dist && distTo < distBack)
                {
                    indexShowing++;
                    StartCoroutine(MoveElementsToIndex(indexShowing, swipeVelocity, true));
                }
                else if(distBack < dist && distBack < distTo)
                {
                    indexShowing--;
                    StartCoroutine(MoveElementsToIndex(indexShowing, swipeVelocity, true));
                }
            }
        }

        // Stored at the end of every frame that gets this far; frames skipped by the early returns
        // above leave it unchanged.
        lastTouchCount = touchArea.Count;
	}

    /// <summary>
    /// Strip x that puts the given panel at the origin; index 2 with a width of 700 gives -1400.
    /// </summary>
    float GetXPos(int panelIndex)
    {
        return -panelWidth * panelIndex;
    }

    /// <summary>
    /// Jumps to the last panel, then every 1.7 s slides one panel left until it reaches panel 0;
    /// busy blocks touch input throughout.
    /// </summary>
    IEnumerator DoReverseAnimation()
    {
        busy = true;
        float endX = GetXPos(elements.Count - 1);
        elementParent.transform.localPosition = new Vector3(endX, elementParent.transform.localPosition.y, elementParent.transform.localPosition.z);
        SetActiveElement(elements.Count - 1);
        indexShowing = elements.Count - 1;

        float pauseTime = 1.7f;

        for (int i = indexShowing - 1; i >= 0; i--)
        {
            // WaitForSeconds uses scaled time, while the slides themselves are timed in real time.
            yield return new WaitForSeconds(pauseTime);

            // If the overlay is hidden mid-animation, the slide is skipped but the remaining
            // pauses still run; HideOverlay has cleared elements by then, so the final loop finds
            // nothing.
            if (isActive)
            {
                indexShowing = i;
                yield return StartCoroutine(MoveElementsToIndex(indexShowing, swipeVelocity, true));
            }
        }

        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].FinishedAnim();
        }

        // Releasing busy lets Update accept drags again.
        busy = false;
    }

    /// <summary>
    /// Slides the strip linearly from its current x to the panel's x at swipeVelocity, then
    /// highlights that panel.
    /// </summary>
    IEnumerator MoveElementsToIndex(int newIndex, float swipeVelocity, bool doSound)
    {
        // Waits for any slide already running, so a queued move starts from wherever the previous
        // one ended.
        while(scrolling)
        {
            yield return null;
        }
        scrolling = true;

        float startX = elementParent.transform.localPosition.x;
        float endX = GetXPos(newIndex);

        if(doSound)
        {
            // The sound fires even when the strip is already at the target.
            rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_Q_SLIDE_IN");
        }
		
        // Real time is used, so the slide runs at the same speed when Time.timeScale is changed or
        // zero.
        float startTime = Time.realtimeSinceStartup;

        // When the strip is already at the target, nothing moves and SetActiveElement is not
        // called.
        if(endX != startX)
        {
            float timeToTake = Mathf.Abs(endX - startX) / swipeVelocity;
            float factor = 0;

            // Factor is recomputed from elapsed real time each frame; once it passes 1 the loop
            // ends and the strip is snapped exactly onto endX.
            while (factor <= 1)
            {
                float easingFactor = factor;

                float x = Mathf.Lerp(startX, endX, easingFactor);
                elementParent.transform.localPosition = new Vector3(x, elementParent.transform.localPosition.y, elementParent.transform.localPosition.z);

                yield return null;
                factor = (Time.realtimeSinceStartup - startTime)  / timeToTake;

    		}

            elementParent.transform.localPosition = new Vector3(endX, elementParent.transform.localPosition.y, elementParent.transform.localPosition.z);
			
            // The highlight is skipped if the overlay was hidden while sliding, since its elements
            // are gone by then.
            if(isActive)
                SetActiveElement(newIndex);
        }
		

        scrolling = false;
    }
}
