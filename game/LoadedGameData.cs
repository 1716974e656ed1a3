/*
 * Holds the current race data in one shared instance, which registers itself in AwakeManual and
 * survives scene loads.
 */
using UnityEngine;
public class LoadedGameData : rcMonoBehaviourManual
{
    private static LoadedGameData instance = null;
    public static LoadedGameData Instance()
    {
        return instance;
    }

    public rcRTMRaceData CurrentRaceData { get; set; }

    public override void AwakeManual()
    {
        base.AwakeManual();
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
