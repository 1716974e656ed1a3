using UnityEngine;

/// <summary>
/// Always races the stock-car speedway championship (Champ15_OvalStockCars), changing the active championship only when another one is
/// set.
/// </summary>
public class rcGoRaceBtnAction_Speedway : rcBaseGoRaceBtnAction
{
    public rcScreen_GoRace m_GoRaceScreen;

    public override void DoAction()
    {
        if (rtmGameData.Instance.ActiveChampionship.ChampionshipID != (int)rtmChampionships.Championship.Champ15_OvalStockCars)
        {
            rtmGameData.Instance.SetActiveChampionship((int)rtmChampionships.Championship.Champ15_OvalStockCars);
        }
        m_GoRaceScreen.GoToRace();
    }

}

/// <summary>
/// Speedway panels load no textures and need no setup, so these overrides are empty.
/// </summary>
public class rcGoRace_BaseSetter_Speedway : rcGoRace_BaseCarouselUISetter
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
