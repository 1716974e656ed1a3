/*
 * Computes horizontal slot offsets for one to four challenge items from the common screen's width,
 * and slides an object to a target local position over real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class rcRTMChallengeHelper
{
    /// <summary>
    /// Offsets are symmetric about zero and a quarter of the width apart; e.g. width 1024 with
    /// three items gives -256, 0, 256.
    /// </summary>
    public static List<int> GetXPos(int number)
    {
        UIRoot uiroot = rcObjectMgr.gameController.CommonScreenUI.uiRoot.GetComponent<UIRoot>();
        int widthOfScreen = rtmLeaderboardHelper.GetScreenEffectiveWidth( uiroot, rcObjectMgr.gameController.CommonScreenUI.uiPanel );

        if ( number == 1 )
        {
            List<int> pos = new List<int>();
            pos.Add( 0 );
            return pos;
        }
        else if ( number == 2 )
        {
            List<int> pos = new List<int>();
            pos.Add( (int)-( widthOfScreen * 0.125f ) );
            pos.Add( (int)( widthOfScreen * 0.125f ) );
            return pos;
        }
        else if ( number == 3 )
        {
            List<int> pos = new List<int>();
            pos.Add( (int)-( widthOfScreen * 0.25f ) );
            pos.Add( 0 );
            pos.Add( (int)( widthOfScreen * 0.25f ) );
            return pos;
        }
        else if ( number == 4 )
        {
            List<int> pos = new List<int>();
            pos.Add( (int)-( widthOfScreen * 0.375f ) );
            pos.Add( (int)-( widthOfScreen * 0.125f ) );
            pos.Add( (int)( widthOfScreen * 0.125f ) );
            pos.Add( (int)( widthOfScreen * 0.375f ) );
            return pos;
        }

        // Any count other than one to four yields an empty list.
        return new List<int>();
    }
    /// <summary>
    /// Coroutine timed by realtimeSinceStartup, so Time.timeScale does not slow it; a timeToDo of
    /// zero makes factor infinite or NaN, ending after one frame.
    /// </summary>
    public static IEnumerator MoveChallengeTo( GameObject go, Vector3 finalLocalPos, float timeToDo )
    {
        Vector3 startPos = go.transform.localPosition;
        Vector3 endPos = finalLocalPos;

        float startTime = Time.realtimeSinceStartup;

        float factor = 0;
        while( factor <= 1 )
        {
            go.transform.localPosition = Vector3.Lerp( startPos, endPos, factor );
            yield return null;

            factor = ( Time.realtimeSinceStartup - startTime ) / timeToDo;
        }

        // Snaps to the exact target, since the last lerp step may stop short of factor 1.
        go.transform.localPosition = finalLocalPos;
    }
}
