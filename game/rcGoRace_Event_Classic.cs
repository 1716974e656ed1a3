/*
 * Makes m_ChampToLoad the active championship, switching only when a different one is active, and
 * then starts the race; the carousel setter beside it leaves every texture and initialise hook
 * empty.
 */
using UnityEngine;

public class rcGoRaceBtnAction_Classic : rcBaseGoRaceBtnAction
{
    public rcScreen_GoRace m_GoRaceScreen;
    public rtmChampionships.Championship m_ChampToLoad;

    public override void DoAction()
    {
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID != (int)m_ChampToLoad)
        {
            rtmGameData.Instance.SetActiveChampionship((int)m_ChampToLoad);
        }
        m_GoRaceScreen.GoToRace();
    }
}

public class rcGoRace_BaseSetter_Classic : rcGoRace_BaseCarouselUISetter
{
    public override void LoadTextures()
    {

    }

    public override void ReleaseTextures()
    {

    }

    protected override void initialise(bool zDoAwake)
    {

    }
} 
