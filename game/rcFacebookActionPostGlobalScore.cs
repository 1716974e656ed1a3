using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;




//
// The action we use to try to post our global score to facebook.
//
public class rcFacebookActionPostGlobalScore : rcFacebookAction
{
    /// <summary>
    /// Posted to /me/scores as its decimal string; for example, 12345 goes out as "12345".
    /// </summary>
    private long scoreToPost;
 

    private bool waitingForPostScoreResult = false;


    //
    // Constructor
    //
    public rcFacebookActionPostGlobalScore(rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, long score)
        : base(theFacebookManager, timeoutSecs, isVerbose)
    {
        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostGlobalScore : rcFacebookActionPostGlobalScore");
        }


        // Set property.
        scoreToPost = score;
    }


    //
    // This is the entry point for the action. Derived classes must define this
    //
    public override IEnumerator DoAction()
    {
        // Do some base class start up stuff.
        StartAction();
        // Cleared here so an error left from an earlier run of this object does not skip the post.
        isError = false;


        // This is required due to problems with Unity 4
        yield return null;


        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostUserPurchases : PostUserScore - scoreToPost = " + scoreToPost);
        }


        if (isError == false)
        { 
            // Determine the url.
            string url = string.Format("{0}/me/scores", facebookManager.facebookGraphApiVersion);

            
            // Verbose.    
            if (verbose == true)
            {
                Debug.Log("rcFacebookActionPostUserPurchases : UpdatePublicHighScore - sending postScoreHandler - url = " + url);
            }


            // We are waiting for a response.
            waitingForPostScoreResult = true;
            
            
            // Send request.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("score", scoreToPost.ToString());

            Facebook.instance.graphRequest(url, HTTPVerb.POST, parameters, postScoreHandler);


            // Wait for response.
            float startTime = Time.time;
            // Polls every 0.5 s until postScoreHandler clears the flag or timeoutSecs pass.
            while ((waitingForPostScoreResult == true) && ((Time.time - startTime) < timeoutSecs))
            {
                yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
            }


            // Check for success.
            if (waitingForPostScoreResult == true)
            {
                // A reply that never arrived counts as failure, the same as an error reply.
                isError = true;
            }
        }


        // Indicate that we are done with the current operation.
        didSucceed = !isError;
        hasFinished = true;


        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostUserPurchases : PostUserScore - didSucceed = " + didSucceed);
        }
    }
    

    // ----------
    // PostScoreHandler
    //
    // Called when the post score returns..
    // ----------
    private void postScoreHandler(string error, object result)
    {
        // Check for an error.
        if (error != null)
        {
            isError = true;
        }

        // No error.
        else
        {
            if (verbose == true)
            {
                Utils.logObject(result);
            }
        }

        // Always cleared, so the wait loop ends on any reply.
        waitingForPostScoreResult = false;
    }


    //
    // To be used over the network
    //
    public override string GetSaveString()
    {
        // Save record: type name, RetryOnFail, then the score.
        return string.Format("rcFacebookActionPostGlobalScore {0} {1}", RetryOnFail, scoreToPost);
    }
}
