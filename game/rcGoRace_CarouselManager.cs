/*
 * Keeps one of several carousels active, indexed by CarouselType and tracked in m_carouselState,
 * and switches between them either instantly or through a two-stage animation. AwakeManual caches
 * one localised title per carousel index and shows only the starting carousel. UpdateManual steps
 * only the active carousel and runs the selected button's action. Going out from the main carousel
 * grows the active item's border, pushes the main items off-screen and then scales the target
 * carousel up; coming back shrinks the secondary carousel and slides the main items back to the
 * positions recorded on the way out. The flags transitioning, transitioning2, stage2Started,
 * stage2Finished, frozen and animating are shared by these coroutines and coordinate them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcGoRace_CarouselManager : rcMonoBehaviourManual {

    /// <summary>
    /// Each value is used as an index into m_Carousels and m_localisedChampNames, so the inspector
    /// array and the title order in cacheTranslatedStrings must follow this order.
    /// </summary>
    public enum CarouselType {
        MainCarousel = 0,
        ChampsCarousel = 1,
        ZalneRenCarosuel = 2,
        SpeedwayCarousel = 3,
        ClassicCarousel = 4,
        MEventCarousel = 5,

    } ;

    /// <summary>
    /// Indexed by (int)CarouselType, so entry i must be the carousel for enum value i.
    /// </summary>
    public rcRTMCarouselManager[]   m_Carousels;
    public Camera               m_CarouselCamera;
    public rcScreen_GoRace      m_GoRaceScreen;

    //Constants
    private Vector3 leftTargetPosition = new Vector3(-2.5f, 0.5f);
    /// <summary>
    /// MainToSecondaryCoroutine_Pt1 uses each initial position plus its target position as a stop
    /// threshold, and target plus modifier as the absolute destination. For example, a left item
    /// that starts at x = 1 keeps moving while x &gt;= 1 - 2.5 = -1.5, heading for (-3.5, 0.75, 0).
    /// </summary>
    private Vector3 leftModifier = new Vector3(-1.0f, 0.25f);
    private Vector3 rightTargetPosition = new Vector3(2.5f, 0.5f);
    private Vector3 rightModifier = new Vector3(1.0f, 0.25f);
    private Vector3 centralTargetPosition = new Vector3(0.0f, -3.0f);
    private Vector3 centralModifier = new Vector3(0.0f, -1.0f);
    /// <summary>
    /// originalLocations is filled at the start of the outward move and targetLocations at its end.
    /// The return move places items at targetLocations and slides them back to originalLocations,
    /// so the main carousel can hold at most six items.
    /// </summary>
    private Vector3[] originalLocations = new Vector3[6];
    private Vector3[] targetLocations = new Vector3[6];

    //Variables
    private CarouselType            m_carouselState;
    /// <summary>
    /// Set only when the active item has a left neighbour; otherwise it keeps the value from an
    /// earlier transition.
    /// </summary>
    private Vector3                 leftObjectInitalPosition;
    private Vector3                 rightObjectInitialPosition;
    /// <summary>
    /// The main carousel's active item at the moment the outward move starts. Its screen position
    /// decides when stage two begins.
    /// </summary>
    private GameObject              centralObject;
    private Vector3                 centralObjectInitialPosition ;
    /// <summary>
    /// Loop flag for the stage-one coroutines. It is cleared at the top of each frame and set again
    /// while anything still moves, and ChangeCarouselAnimated waits on it.
    /// </summary>
    private bool                    transitioning;
    /// <summary>
    /// The same per-frame loop flag, used by the stage-two coroutines.
    /// </summary>
    private bool                    transitioning2;
    /// <summary>
    /// Makes sure each stage-one loop starts its stage-two coroutine only once.
    /// ChangeCarouselAnimated polls stage2Finished, which the stage-two coroutines set.
    /// </summary>
    private bool                    stage2Started;
    private bool                    stage2Finished;
    /// <summary>
    /// True only while SecondaryToMainCoroutine_Pt2 moves the main items by hand, so that
    /// UpdateManual does not step the carousel at the same time.
    /// </summary>
    private bool                    frozen;
    /// <summary>
    /// True for the whole run of ChangeCarouselAnimated. IsRunningAnimation instead asks the
    /// carousels themselves.
    /// </summary>
    private bool                    animating;

    private string[]                m_localisedChampNames;

    /// <summary>
    /// Scale change per second on every axis. Shrinking from 1 down to 0.1 at 2 per second takes
    /// about 0.45 s.
    /// </summary>
    private Vector3 sizeChangeVector = new Vector3(2, 2, 2);

    public CarouselType GetCurrentCarousel()
    {
        return m_carouselState;
    }

    public bool IsAnimating()
    {
        return animating;
    }

    public override void
    AwakeManual() {
        // Titles must be cached before initialiseCarousels, because it calls ChangeTitle with
        // them. m_carouselState is still at its default, MainCarousel, so the main carousel is the
        // one enabled. Every carousel, the starting one included, then gets Deactivate(true).
        base.AwakeManual();

        cacheTranslatedStrings();

        foreach (rcRTMCarouselManager carousel in m_Carousels)
        {
            carousel.Activate(false, 0);
            carousel.Initialise(rcObjectMgr.gameController, m_CarouselCamera);
        }

        initialiseCarousels(m_carouselState);

        foreach (rcRTMCarouselManager carousel in m_Carousels)
        {
            carousel.Deactivate(true);
        }
    }

    public override void StartManual()
    {
        // Forwards StartManual to every carousel, since they are driven by hand rather than by
        // Unity's own callbacks.
        base.StartManual();
        foreach (rcRTMCarouselManager carousel in m_Carousels)
        {
            carousel.StartManual();
        }
    }

    //Activation
    public void ActivateActiveCarousel( bool zAutoChangeToMain = true )
    {
        // By default this first switches instantly to the main carousel. ChangeCarousel passes
        // false so it does not call back into itself. The carousel then reapplies the focus saved
        // in previousFocusItemIndex, and its pending item is set equal to its active item.
        if(zAutoChangeToMain)
            ChangeCarousel(CarouselType.MainCarousel);
        m_Carousels[(int)(m_carouselState)].gameObject.SetActive(true);
        m_Carousels[(int)(m_carouselState)].Activate( true, 0 );
        m_Carousels[(int)(m_carouselState)].ChangeImmediateSelection(m_Carousels[(int)(m_carouselState)].previousFocusItemIndex);
        m_Carousels[(int)(m_carouselState)].m_Carousel.m_pendingActiveItem = m_Carousels[(int)(m_carouselState)].m_Carousel.m_activeItemIndex;
    }

    public void ActivateCarousel(CarouselType targetType)
    {
        // Same steps as ActivateActiveCarousel but for any type, and m_carouselState is left
        // unchanged.
        m_Carousels[(int)targetType].gameObject.SetActive(true);
        m_Carousels[(int)targetType].Activate( true, 0 );
        m_Carousels[(int)targetType].ChangeImmediateSelection( m_Carousels[(int)targetType].previousFocusItemIndex );
        m_Carousels[(int)targetType].ChangeImmediateSelection( m_Carousels[(int)targetType].previousFocusItemIndex );
        m_Carousels[(int)targetType].m_Carousel.m_pendingActiveItem = m_Carousels[(int)targetType].m_Carousel.m_activeItemIndex;
    }

    //Deactivation
    public void DeactivateCarousel(CarouselType targetType)
    {
        // Saving FocusItemIndex into previousFocusItemIndex is what lets the next activation
        // restore the same item.
        m_Carousels[(int)targetType ].Deactivate( false );
        m_Carousels[(int)targetType].gameObject.SetActive(false);
        m_Carousels[(int)targetType].previousFocusItemIndex = m_Carousels[(int)targetType].FocusItemIndex;
    }

    public void DeactivateActiveCarousel( )
    {
        // Same as DeactivateCarousel for whichever carousel m_carouselState names. ChangeCarousel
        // calls it before changing the state.
        m_Carousels[(int)(m_carouselState)].Deactivate( false );
        m_Carousels[(int)(m_carouselState)].gameObject.SetActive(false);
        m_Carousels[(int)(m_carouselState)].previousFocusItemIndex = m_Carousels[(int)(m_carouselState)].FocusItemIndex;
    }

    public bool IsRunningAnimation()
    {
        // Returns true as soon as any carousel reports a running animation, including inactive
        // ones.
        for ( int i = 0; i < m_Carousels.Length; ++i )
        {
            if (m_Carousels[i].IsRunningAnimation())
            {
                return true;
            }
        }
        
    	return false;
    }

    //Primary Update
    public override void
    UpdateManual( float zRealDT, float zDT ) {
        base.UpdateManual(zRealDT, zDT);
        // While frozen, the active carousel is not stepped at all, so it cannot move items that
        // the return animation is positioning.
        if (frozen)
            return;
        rcRTMCarouselManager carousel = m_Carousels[(int)(m_carouselState)];
        //Setp Carousel
        carousel.UpdateManual(zRealDT, zDT);

        // A selection is used only once. If a screen animation is playing, the early return leaves
        // IsItemSelected set, so the action runs on a later frame instead.
        if (carousel.IsItemSelected)
        {
            if (rcScreen_GoRace.IsAnimationPlaying())
                return;
                // The cast requires the selected button to be an rcGoRace_ChampionshipButton. Any
                // other type throws InvalidCastException.
                rcGoRace_ChampionshipButton btn = (rcGoRace_ChampionshipButton)carousel.SelectedButton;
            btn.ButtonAction.DoAction();
            carousel.IsItemSelected = false;
        }
    }

    //Animation
    private IEnumerator SetCurrentCarousel2()
    {

        // Jumps to the main carousel, selects its item 2 and preselects speedway item 1, both live
        // and in previousFocusItemIndex, so activation keeps that choice. It then waits 0.5 s
        // before animating into the speedway carousel.
        ChangeCarousel(CarouselType.MainCarousel);

        rcRTMCarouselManager currentCarousel = m_Carousels[(int)(m_carouselState)];

        currentCarousel.ChangeImmediateSelection(2);

        rcRTMCarouselManager speedwayCarousel = m_Carousels[(int)CarouselType.SpeedwayCarousel];

        speedwayCarousel.ChangeImmediateSelection(1);
        speedwayCarousel.previousFocusItemIndex = 1;

        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));

        StartCoroutine(ChangeCarouselAnimated(CarouselType.SpeedwayCarousel));
    }

    public void SetCurrentCarouselWithAnimation(int targetChampNumber)
    {
        // For champ 12, the instant switch to main is followed by main selecting item 4, the
        // classic carousel preselecting item 0, and an animated change to classic after the wait.
        // Numbers outside the switch leave carouselPosition at -1, so only the switch to main
        // happens.
        ChangeCarousel(CarouselType.MainCarousel);
        rcRTMCarouselManager currentCarousel = m_Carousels[(int)(m_carouselState)];

        // Acts as a sentinel: GetCarouselToSwitchTo leaves it at -1 when the champ number is
        // unknown.
        int carouselPosition = -1;

        rcRTMCarouselManager currentCarousel2Step = null;

        CarouselType tmpType = GetCarouselToSwitchTo(targetChampNumber, ref carouselPosition);

        if (carouselPosition != -1)
        {
            currentCarousel2Step = m_Carousels[(int)tmpType];

            currentCarousel.ChangeImmediateSelection(carouselPosition);
            int panelSelection = GetCarouselPanelIndex(targetChampNumber);
            currentCarousel2Step.ChangeImmediateSelection(panelSelection);
            // Activation calls ChangeImmediateSelection(previousFocusItemIndex), so storing
            // panelSelection here stops activation from overwriting it.
            currentCarousel2Step.previousFocusItemIndex = panelSelection;
            StartCoroutine(SetCurrentCarouselWithAnimationDelay(tmpType, 0.5f));
        }
    }

    private IEnumerator SetCurrentCarouselWithAnimationDelay(CarouselType type, float delay)
    {
        // Runs as its own coroutine so the caller returns at once. ChangeCarouselAnimated starts
        // only after the wait.
        yield return StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
        StartCoroutine(ChangeCarouselAnimated(type));
    }

    public void SetCurrentCarousel(int targetChampNumber)
    {
        int carouselPosition = 0;
        // The switch is instant. For champ 15, the result is the speedway carousel with item 1
        // selected. An unknown number gives MainCarousel with a panel index of -1.
        CarouselType tmpType = GetCarouselToSwitchTo(targetChampNumber, ref carouselPosition);


        ChangeCarousel(tmpType);

        rcRTMCarouselManager currentCarousel = m_Carousels[(int)(m_carouselState)];
        int panelSelection = GetCarouselPanelIndex(targetChampNumber);
        currentCarousel.ChangeImmediateSelection(panelSelection);
    }

    public void GotoDefaultCarousel()
    {
        // Storing 1 in previousFocusItemIndex keeps item 1 selected after the next deactivate and
        // activate cycle.
        rcRTMCarouselManager currentCarousel = m_Carousels[(int)(m_carouselState)];
        currentCarousel.ChangeImmediateSelection(1);
        currentCarousel.previousFocusItemIndex = 1;
    }

    CarouselType GetCarouselToSwitchTo(int targetChampNumber, ref int topLevelPanel)
    {
        // Maps a champ number to the secondary carousel that holds it and, through topLevelPanel,
        // to the main-carousel item that leads there. For example, 18 gives ZalneRenCarosuel and
        // panel 2. Unknown numbers return MainCarousel and leave topLevelPanel untouched.
        CarouselType tmpType = CarouselType.MainCarousel;
        switch (targetChampNumber)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                topLevelPanel = 1;
                tmpType = CarouselType.ChampsCarousel;
                break;
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 20:
                topLevelPanel = 5;
                tmpType = CarouselType.MEventCarousel;
                break;
            case 10:
            case 17:
            case 18:
            case 19:
            case 101:
            case 102:
            case 103:
                topLevelPanel = 2;
                tmpType = CarouselType.ZalneRenCarosuel;
                break;
            case 11:
            case 15:
            case 16:
                topLevelPanel = 3;
                tmpType = CarouselType.SpeedwayCarousel;
                break;
            case 12:
            case 13:
            case 14:
                topLevelPanel = 4;
                tmpType = CarouselType.ClassicCarousel;
                break;
            case 500:
                topLevelPanel = 3;
                tmpType = CarouselType.MainCarousel;
                break;
        }
        
        return tmpType;
    }

    int GetCarouselPanelIndex(int targetChampNumber)
    {
        // Gives the item index inside the carousel chosen by GetCarouselToSwitchTo, or -1 for
        // unknown numbers. Indices do not follow champ order: in MEventCarousel, 6 is item 0, 5 is
        // item 1 and 7 is item 4.
        int tmpPanel = -1;

        switch (targetChampNumber)
        {
            case 0:
            case 1:
                tmpPanel = 0;
                break;
            case 2:
                tmpPanel = 1;
                break;
            case 3:
                tmpPanel = 2;
                break;
            case 4:
                tmpPanel = 3;
                break;
            case 5:
                tmpPanel = 1;
                break;
            case 6:
                tmpPanel = 0;
                break;
            case 7:
                tmpPanel = 4;
                break;
            case 8:
                tmpPanel = 2;
                break;
            case 9:
                tmpPanel = 5;
                break;
            case 10:
                tmpPanel = 3;
                break;
            case 11:
                tmpPanel = 0;
                break;
            case 12:
                tmpPanel = 0;
                break;
            case 13:
                tmpPanel = 1;
                break;
            case 14:
                tmpPanel = 2;
                break;
            case 15:
                tmpPanel = 1;
                break;
            case 16:
                tmpPanel = 2;
                break;
            case 17:
                tmpPanel = 4;
                break;
            case 18:
                tmpPanel = 5;
                break;
            case 19:
                tmpPanel = 6;
                break;
            case 20:
                tmpPanel = 3;
                break;
            case 101:
                tmpPanel = 0;
                break;
            case 102:
                tmpPanel = 1;
                break;
            case 103:
                tmpPanel = 2;
                break;
            case 500:
                tmpPanel = 0;
                break;
        }

        return tmpPanel;
    }

    //CarouselChange
    public void ChangeCarousel(CarouselType zCarousel)
    {
        // Asking for the current carousel does nothing. The old carousel must be deactivated
        // before m_carouselState changes, because DeactivateActiveCarousel reads the state to find
        // it and saves its focus.
        if (zCarousel == m_carouselState)
            return;

        DeactivateActiveCarousel();
        m_carouselState = zCarousel;
        ActivateActiveCarousel(false);
        m_GoRaceScreen.ChangeTitle(false, m_localisedChampNames[(int)(m_carouselState)]);
    }

    //Carousel Change Animated
    public IEnumerator ChangeCarouselAnimated(CarouselType zCarousel)
    {
        // An early exit leaves all flags unchanged. Only the outgoing carousel has its input
        // switched off.
        if ( zCarousel == m_carouselState )
            yield break;

        m_Carousels[(int)(m_carouselState)].SetCarouselAllowInput( false );
        animating = true;
        stage2Started = false;
        stage2Finished = false;

        // SecondaryToMainCoroutine_Pt1 starts stage two itself, so after it returns this coroutine
        // still has to wait for stage2Finished.
        if ( zCarousel == CarouselType.MainCarousel )
        {
            yield return StartCoroutine(SecondaryToMainCoroutine_Pt1(zCarousel));
            while (!stage2Finished) { yield return null; }
            //Fix for scrolling issue.
            m_Carousels[(int)CarouselType.MainCarousel].GetComponentInChildren<rcRTMCarousel>().StartScrolling();
            m_Carousels[(int)CarouselType.MainCarousel].GetComponentInChildren<rcRTMCarousel>().EndScrollingNow(false);
            // Resets the button colours and states of the carousel now showing.
            ButtonCheck();
        }
        else
        {
            // OutlineAnimation starts MainToSecondaryCoroutine_Pt1 without waiting for it. Here
            // the coroutine waits first for stage two (stage2Finished) and then for Pt1's own loop
            // (transitioning).
            yield return StartCoroutine(OutlineAnimation(zCarousel));
            while (!stage2Finished) { yield return null; }
            while (transitioning) { yield return null; }
            stage2Started = false;
            ButtonCheck();
        }
        // Clears the shared loop flags so the next transition starts from a known state.
        transitioning = false;
        transitioning2 = false;
        animating = false;
    }

    //Outline Animation
    public IEnumerator OutlineAnimation(CarouselType zCarousel)
    {
        // Takes the border under the main carousel's active item, resets it to a base scale and
        // grows it linearly by Time.deltaTime / 100 on each axis until it reaches 2.5 times that
        // base. Growing by 0.0039 at 0.01 per second takes about 0.39 s.
        int currentItem = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_activeItemIndex;
        Transform outline = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[currentItem].transform.FindChild("8.Common/Border");
        outline.localScale = new Vector3(0.002604167f, 0.002604167f, 0.002604167f);
        Vector3 targetScale = outline.localScale * 2.5f;

        transitioning = true;

        // Fires the named event through the event manager as the border starts to grow.
        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CAR_SWOOSH");

        while (transitioning)
        {
            transitioning = false;
            if (outline != null)
            {
                if (outline.localScale.x < targetScale.x)
                {
                    outline.localScale += new Vector3((Time.deltaTime / 100), (Time.deltaTime / 100), (Time.deltaTime / 100));
                    transitioning = true;
                }
            }
            yield return null;
        }

        // StartCoroutine runs Pt1 up to its first yield before the next line executes, so the main
        // items begin moving first and the border is reset afterwards.
        StartCoroutine( MainToSecondaryCoroutine_Pt1(zCarousel));
        outline.localScale = new Vector3(0.002604167f, 0.002604167f, 0.002604167f);
    }

    //Previous Screen to Main screen
    public IEnumerator SecondaryToMainCoroutine_Pt1(CarouselType zCarousel)
    {
        // oldType is captured because m_carouselState switches to main partway through the loop.
        // At 2 per second the carousel shrinks from 1 to 0.1 in about 0.45 s, and stage two begins
        // once the x scale drops below 0.5, about 0.25 s in.
        GameObject carousel = m_Carousels[(int)(m_carouselState)].gameObject;
        CarouselType oldType = m_carouselState;
        Vector3 defaultScale = new Vector3(0.1f, 0.1f, 0.1f);
        transitioning = true;

        rcObjectMgr.eventMgr.Fire("ID_EVENT_MENU_CAR_SWOOSH");

        while (true == transitioning)
        {
            transitioning = false;
            if (carousel.transform.localScale.x > defaultScale.x)
            {
                if (carousel.transform.localScale.magnitude > 0)
                {
                    carousel.transform.localScale = carousel.transform.localScale - sizeChangeVector * Time.deltaTime;
                    // Each shrinking step also ends scrolling on the outgoing carousel.
                    carousel.GetComponentInChildren<rcRTMCarousel>().EndScrolling(false);
                    transitioning = true;
                }
            }

            if (!stage2Started)
            {
                if (carousel.transform.localScale.x < 0.5f)
                {
                    // The state is set directly instead of through ChangeCarousel, because
                    // ChangeCarousel would deactivate and hide the old carousel while it is still
                    // shrinking.
                    m_carouselState = CarouselType.MainCarousel;
                    ActivateCarousel(CarouselType.MainCarousel);
                    m_GoRaceScreen.ChangeTitle(false, m_localisedChampNames[(int)(m_carouselState)]);
                    StartCoroutine(SecondaryToMainCoroutine_Pt2());
                    stage2Started = true;
                    stage2Finished = false;
                }
            }
            yield return null;
        }
        // The scale is restored to one so the old carousel starts at full size the next time it is
        // shown. Its focus is saved and it is then hidden.
        carousel.transform.localScale = Vector3.one;
        m_Carousels[(int)oldType].previousFocusItemIndex = m_Carousels[(int)oldType].FocusItemIndex;
        m_Carousels[(int)oldType].gameObject.SetActive(false);
    }

    //Previous Screen to Main screen pt 2
    public IEnumerator SecondaryToMainCoroutine_Pt2()
    {
        int currentItem = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_activeItemIndex;

        // Each item is placed at the spot where the outward move left it, then moved back at 7
        // units per second for side items and 8 for the central one. An item counts as done once
        // it passes its original x, or for the central item its original y.
        frozen = true;
        for ( int i = 0; i < m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems.Length; i++ ) {
            m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position = targetLocations[i];
        }
        transitioning2 = true;

        while ( true == transitioning2 )
        {
            transitioning2 = false;
            for ( int i = 0; i < m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems.Length; i++ ) {
                if ( i < currentItem )
                {
                    if ( m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position.x < originalLocations[i].x )
                    {
                        m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position = Vector3.MoveTowards(m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position, originalLocations[i], Time.deltaTime * 7f);
                        transitioning2 = true;
                    }
                }
                else if ( i > currentItem )
                {
                    if ( m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position.x > originalLocations[i].x )
                    {
                        m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position = Vector3.MoveTowards(m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position, originalLocations[i], Time.deltaTime * 7f);
                        transitioning2 = true;
                    }
                }
                else
                {
                    if ( m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[currentItem].transform.position.y < centralObjectInitialPosition.y )
                    {
                        m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position = Vector3.MoveTowards(m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[i].gameObject.transform.position, originalLocations[i], Time.deltaTime * 8f);
                        transitioning2 = true;
                    }
                }
            }
            yield return null;
        }

        // The same StartScrolling and EndScrollingNow pair is used after the return to main in
        // ChangeCarouselAnimated.
        m_Carousels[(int)CarouselType.MainCarousel].GetComponentInChildren<rcRTMCarousel>().StartScrolling();
        m_Carousels[(int)CarouselType.MainCarousel].GetComponentInChildren<rcRTMCarousel>().EndScrollingNow(false);
        // This releases the wait in ChangeCarouselAnimated and lets UpdateManual step the main
        // carousel again.
        stage2Finished = true;
        frozen = false;
    }

    //Main screen to Previous screen
    public IEnumerator MainToSecondaryCoroutine_Pt1(CarouselType zCarousel)
    {
        int currentItem = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_activeItemIndex;
        // Saves the main carousel's focus and the current position of every item, so the return
        // move can restore both.
        m_Carousels[(int)CarouselType.MainCarousel].previousFocusItemIndex = m_Carousels[(int)CarouselType.MainCarousel].FocusItemIndex;
        int counter = 0;
        foreach (rcRTMCarouselItem2 item in m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems)
        {
            originalLocations[counter] = item.gameObject.transform.position;
            counter++;
        }

        if (currentItem != 0)
        {
            leftObjectInitalPosition = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[currentItem - 1].transform.position;
        }

        if (currentItem != m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems.Length - 1)
        {
            rightObjectInitialPosition = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[currentItem + 1].transform.position;
        }

        centralObject = m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[currentItem].gameObject;
        centralObjectInitialPosition = centralObject.transform.position;


        transitioning = true;
        while (true == transitioning)
        {
            transitioning = false;
            // Items move only while the central item is still above its start y minus 3. Starting
            // at (0,0,0), it heads for (0,-4,0) at 4 units per second and passes y = -3 after
            // about 0.75 s. After that no item moves and the loop ends.
            if (m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[currentItem].transform.position.y >= (centralObjectInitialPosition + centralTargetPosition).y)
            {
                for (int loopVal = 0; loopVal < m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems.Length; loopVal++)
                {
                    if (loopVal < currentItem)
                    {
                        if (m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position.x >= (leftObjectInitalPosition + leftTargetPosition).x)
                        {
                            m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position = Vector3.MoveTowards(m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position, leftTargetPosition + leftModifier, Time.deltaTime * 4f);
                            transitioning = true;
                        }
                    }
                    else if (loopVal > currentItem)
                    {
                        if (m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position.x <= (rightObjectInitialPosition + rightTargetPosition).x)
                        {
                            m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position = Vector3.MoveTowards(m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position, rightTargetPosition + rightModifier, Time.deltaTime * 4f);
                            transitioning = true;
                        }
                    }
                    else
                    {
                        m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position = Vector3.MoveTowards(m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems[loopVal].gameObject.transform.position, centralTargetPosition + centralModifier, Time.deltaTime * 4f);
                        transitioning = true;
                    }
                }
            }
            // Looked up again on every frame as the first child of m_3DNGUICameras.
            Camera NGUICamera = m_GoRaceScreen.m_3DNGUICameras.transform.GetChild(0).GetComponent<Camera>();
            if (!stage2Started)
            {
                // WorldToViewportPoint returns coordinates from 0 to 1, so stage 2 starts on the first
                // frame the central item's viewport y falls outside the range 0 to 1. It runs only
                // once, because stage2Started is set.
                if (NGUICamera.WorldToViewportPoint(centralObject.transform.position).y < 0 || NGUICamera.WorldToViewportPoint(centralObject.transform.position).y > 1)
                {
                    // The target is activated without deactivating main, so the main items stay
                    // visible while they finish moving away.
                    m_carouselState = zCarousel;
                    ActivateActiveCarousel(false);
                    m_GoRaceScreen.ChangeTitle(false, m_localisedChampNames[(int)(m_carouselState)]);
                    StartCoroutine(MainToSecondaryCoroutine_Pt2());
                    stage2Finished = false;
                    stage2Started = true;
                }
            }
            yield return null;
        }
        // The final positions are stored so that SecondaryToMainCoroutine_Pt2 can put the items
        // back there before reversing the move.
        counter = 0;
        foreach (rcRTMCarouselItem2 go in m_Carousels[(int)CarouselType.MainCarousel].m_Carousel.m_CarouselItems)
        {
            targetLocations[counter] = go.transform.position;
            counter++;
        }
    }

    //Main screen to Previous screen pt 2
    public IEnumerator MainToSecondaryCoroutine_Pt2()
    {
        // The target carousel starts at 0.1 scale and grows at 2 per second until x reaches 1,
        // which takes about 0.45 s. Scrolling is ended on each frame. Once the size is reached,
        // ActivateActiveCarousel(false) reapplies the saved focus and stage two is marked
        // finished.
        GameObject carousel = m_Carousels[(int)(m_carouselState)].gameObject;
        Vector3 defaultScale = Vector3.one;
        carousel.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        carousel.GetComponentInChildren<rcRTMCarousel>().EndScrollingNow(false);
        transitioning2 = true;
        while (true == transitioning2)
        {
            transitioning2 = false;
            if (carousel.transform.localScale.x < defaultScale.x)
            {
                carousel.transform.localScale = carousel.transform.localScale + sizeChangeVector * Time.deltaTime;
                carousel.GetComponentInChildren<rcRTMCarousel>().EndScrollingNow(false);
                transitioning2 = true;
            }
            else
            {
                ActivateActiveCarousel(false);
                stage2Finished = true;
            }
            yield return null;
        }
        stage2Finished = true;
    }

    //Const initialise
    void initialiseCarousels(CarouselType zStartCarousel)
    {
        // Only the carousel whose index equals zStartCarousel stays enabled.
        for (int i = 0; i < m_Carousels.Length; ++i)
        {
            m_Carousels[i].gameObject.SetActive(zStartCarousel == (CarouselType)i);
        }
        m_carouselState = zStartCarousel;
        ActivateActiveCarousel(false);
        m_GoRaceScreen.ChangeTitle(false, m_localisedChampNames[(int)(m_carouselState)]);
    }

    public enum ChampState {
        /// <summary>
        /// Values are passed to the information pane setters' ToggleInfoPane.
        /// </summary>
        NONE = -1,
        Locked = 0,
        UnlockedNoCar = 1,
        UnlockedNotStarted = 2,
        UnlockedStarted = 3,
        UnlockedCompleted = 4,
        ComingSoon = 5,
        Infomation = 6,
        MAX = 7,
    } ;

    //Back Button
    public bool HasUsedBackButton()
    {
        // Returns true when the back press was used for an instant switch to the main carousel,
        // and false when already on main.
        if (m_carouselState != CarouselType.MainCarousel)
        {
            ChangeCarousel(CarouselType.MainCarousel);
            return true;
        }

        return false;
    }

    public void TrainsitionBackToMain()
    {
        // This stops every coroutine started on this component, including any transition in
        // progress. Flags are reset only by the new ChangeCarouselAnimated when it finishes.
        this.StopAllCoroutines();
        StartCoroutine(ChangeCarouselAnimated(CarouselType.MainCarousel));
    }

    public bool IsMainScreen()
    {
        if ( m_carouselState == CarouselType.MainCarousel )
            return true;
        return false;
    }
    //Infomation Pane
    public void MoveAwayFromInfoPane()
    {
        // FindObjectsOfType searches only active loaded objects of each type and calls
        // ToggleInfoPane(Infomation) on each one it finds.
        rcGoRace_InformationPaneSetter[] tmpInfoPaneSetters = FindObjectsOfType<rcGoRace_InformationPaneSetter>();
        foreach (rcGoRace_InformationPaneSetter infoPane in tmpInfoPaneSetters)
        {
            infoPane.ToggleInfoPane(ChampState.Infomation);
        }

        rcGoRace_Event_Information_ZalneRen[] zalneRenInfoPaneSetters = FindObjectsOfType<rcGoRace_Event_Information_ZalneRen>();
        foreach (rcGoRace_Event_Information_ZalneRen infoPane in zalneRenInfoPaneSetters)
        {
            infoPane.ToggleInfoPane(ChampState.Infomation);
        }
    }

    public void ButtonCheck()
    {
        // On a secondary carousel every UIButton under it is reset. On the main carousel only the
        // enter buttons of its rcGoRace_UnlockedSetter_Main components are reset. Each button
        // needs a UISprite on the same GameObject.
        if (m_carouselState != CarouselType.MainCarousel)
        {
            UIButton[] btns = m_Carousels[(int)(m_carouselState)].GetComponentsInChildren<UIButton>();
            foreach (UIButton btn in btns)
            {
                btn.defaultColor = Color.white;
                btn.GetComponent<UISprite>().color = Color.white;
                btn.state = UIButtonColor.State.Normal;
            }
        }
        else
        {
            rcGoRace_UnlockedSetter_Main[] mainSetters = m_Carousels[(int)CarouselType.MainCarousel].GetComponentsInChildren<rcGoRace_UnlockedSetter_Main>();
            foreach(rcGoRace_UnlockedSetter_Main mainSetter in mainSetters)
            {
                UIButton btn = mainSetter.m_enterButton.GetComponent<UIButton>();
                btn.defaultColor = Color.white;
                btn.GetComponent<UISprite>().color = Color.white;
                btn.state = UIButtonColor.State.Normal;
            }
        }
    }

    void cacheTranslatedStrings()
    {
        //no of strings and carousels should match for localisation
        m_localisedChampNames = new string[m_Carousels.Length];
        // Entry i titles carousel i, so ChangeTitle shows, for example, index 3 for the speedway
        // carousel. With fewer than six carousels the array is too short for these writes.
        m_localisedChampNames[0] = Localization.Get("TITLE_GO_RACE");
        m_localisedChampNames[1] = Localization.Get("GO_RACE_CHAMPS");
        m_localisedChampNames[2] = Localization.Get("GO_RACE_ZALNEREN");
        m_localisedChampNames[3] = Localization.Get("GO_RACE_SPEEDWAY");
        m_localisedChampNames[4] = Localization.Get("GO_RACE_CLASSICS");
        m_localisedChampNames[5] = Localization.Get("GO_RACE_INVITATIONS");
    }

}
