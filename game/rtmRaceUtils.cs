/// <summary>
/// Groups the enums used to tag race events, lap icons and mini-games. RaceDayEvents repeats
/// LapEvents in the same order and adds e_DriveStyleChange last, so names shared by both enums have
/// the same integer values.
/// </summary>
public class rtmRaceUtils
{
    public enum LapEvents
    {
        e_None,
        e_PitStop,
        e_StraightOvertake,
        e_Block,
        e_Crash,
        e_PileUpAvoid,
        e_Start,
        e_End,
        e_CornerOvertake,
    }

    public enum RaceDayEvents
    {
        e_None,
        e_PitStop,
        e_StraightOvertake,
        e_Block,
        e_Crash,
        e_PileUpAvoid,
        e_Start,
        e_End,
        e_CornerOvertake,
        e_DriveStyleChange
    }

    public enum LapIcon
    {
        None,
        Up,
        Down,
        Pit,
        Crash
    }

    public enum MiniGames
    {
        None,
        PitStopTyres,
        PitStopFuel,
        StraightOvertake,
        CornerOvertake,
        Block,
        PileUpAvoid,
        RaceOver,
    }
};
