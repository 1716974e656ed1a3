/*
 * Handles a category button inside a carousel by starting an animated switch to a configured
 * carousel type, but only when the carousels are settled.
 */
using UnityEngine;

public class rcGoRaceBtnAction_SelectCategory : rcBaseGoRaceBtnAction
{
    public rcGoRace_CarouselManager m_CarouselManager;
    public rcGoRace_CarouselManager.CarouselType m_CarouselToSwitchTo;

    public rcGoRace_MainCarouselManager m_mainCarouselManager;

    public override void DoAction()
    {
        // The click is ignored while the main carousel is about to animate, or while the parent
        // carousel's pending item differs from its active item, so a press during a scroll does
        // nothing.
        if (!m_mainCarouselManager.IsAnimatingSoon() && transform.parent.GetComponent<rcRTMCarousel>().m_pendingActiveItem == transform.parent.GetComponent<rcRTMCarousel>().m_activeItemIndex)
            StartCoroutine(m_CarouselManager.ChangeCarouselAnimated(m_CarouselToSwitchTo));
        
    }
}
