/*
 * Declares a carousel manager subtype that adds nothing to its base.
 */
using UnityEngine;

public class rcGoRace_ChampionshipBtnManager : rcRTMCarouselManager
{
}
