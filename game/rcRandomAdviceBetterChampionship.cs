/*
 * Advice item whose CanFire always returns false, so its Fire is never reached through a passed
 * check; Init only defers to the base.
 */
using UnityEngine;
using System;

[Serializable]
public class rcRandomAdviceBetterChampionship : rcRandomAdviceBase
{
    public int afterRaceToShow = 1;

    public override void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
    {
        base.Init(zGameController, zCommonScreenUI);
    }

    public override bool CanFire()
    {
        return false;
    }

    public override void Fire()
    {
    }

    void GotoNewCarTier()
    {
    }
}
