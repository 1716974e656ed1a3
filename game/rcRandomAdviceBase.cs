/*
 * Shared base for advice items. Subclasses decide in CanFire whether their advice applies and act
 * in Fire, while DoFire chooses whether to act at once or after the game reaches modeToSwitchTo.
 * currentNoRepeat is a counter kept here for callers to reset, read and count down.
 */
using System.Collections;
using System;

[Serializable]
public abstract class rcRandomAdviceBase
{
    public bool doTest;
    public int priority;
    private int currentNoRepeat;
    public int showChance = 100;
    public int minNoRepeat = 10;
    public int maxNoRepeat = 13;
    
    public rcRTMStaffTextureManager.StaffMember popupStaffMember;
    public rcRTMStaffTextureManager.StaffExpression expression = rcRTMStaffTextureManager.StaffExpression.Neutral;
    public bool BlockAdvert;

    public bool waitForTransition = true;
    public rcModeBase.Mode modeToSwitchTo = rcModeBase.Mode.Screen_HomeGarage;

    public abstract bool CanFire();
    public abstract void Fire();

    public virtual void Init(rcGameController zGameController, CommonScreenUI zCommonScreenUI)
    {
        doTest = false;

        if (doTest)
        {
            priority = -1;
        }
    }

    public int GetCurrentNoRepeat()
    {
        return currentNoRepeat;
    }

    public void ReduceCurrentNoRepeat()
    {
        // Stops at zero, so extra calls never make it negative.
        if (currentNoRepeat > 0)
        {
            currentNoRepeat--;
        }
    }

    public void ResetCurrentNoRepeat()
    {
        // Integer Random.Range excludes its upper bound, hence the +1: the defaults 10 and 13 give
        // a value from 10 to 13.
        currentNoRepeat = UnityEngine.Random.Range(minNoRepeat, maxNoRepeat + 1);
    }

    public void SetCurrentNoRepeat(int value)
    {
        currentNoRepeat = value;
    }

    public void DoFire(rcGameController gameController)
    {
        if(waitForTransition)
        {
            rcObjectMgr.randomAdviceManager.StartCoroutine(DoFireWhenTransitionFinished(gameController));
        }
        else
        {
            Fire();
        }
    }

    IEnumerator DoFireWhenTransitionFinished(rcGameController gameController)
    {
        // Checked once per frame; if the mode is never reached, Fire never runs and the coroutine
        // keeps waiting.
        while (gameController.CurrentMode != modeToSwitchTo)
        {
            yield return null;
        }

        Fire();
    }
}
