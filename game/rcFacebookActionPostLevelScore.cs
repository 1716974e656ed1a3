using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;




//
// The action we use to post a level score to facebook.
//
public class rcFacebookActionPostLevelScore : rcFacebookAction
{
    private string levelName;
    private long score;

    private string appNamespace;
    private string scoreObjectName;
    private string scorePostActionName;


    /// <summary>
    /// Graph id of the level's score object, taken from Me.levelHighScoresObjectIds or from the
    /// create reply. The story is posted only when it is non-empty.
    /// </summary>
    private string newScoreId;


    /// <summary>
    /// Shared by both requests. Each handler clears it when its reply arrives.
    /// </summary>
    private bool waitingForCreateNewHighScoreResponse = false;


    //
    // Constructor
    //
    public rcFacebookActionPostLevelScore(rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string theLevelName, long theScore, string theAppNamespace, string theScoreObjectName, string theScorePostActionName)
        : base(theFacebookManager, timeoutSecs, isVerbose)
    {
        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostLevelScore : rcFacebookActionPostLevelScore");
        }


        // Set property.
        levelName = theLevelName;
        score = theScore;


        appNamespace = theAppNamespace;
        scoreObjectName = theScoreObjectName;
        scorePostActionName = theScorePostActionName;
    }


    // ----------
    // WaitForResponse
    //
    // Wait until the request has returned or timed out.
    // ----------
    private IEnumerator WaitForResponse()
    {
        // Wait for a response.
        float startTime = Time.time;
        while ((waitingForCreateNewHighScoreResponse == true) && ((Time.time - startTime) < timeoutSecs))
        {
            yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
        }


        // Check for success.
        if (waitingForCreateNewHighScoreResponse == true)
        {
            // A timeout sets isError here, so callers of WaitForResponse only need to check
            // isError.
            isError = true;
        }
    }


    //
    // This is the entry point for the action. Derived classes must define this
    //
    public override IEnumerator DoAction()
    {
        // Do some base class start up stuff.
        StartAction();


        // This is required due to problems with Unity 4
        yield return null;


        // Create the high score object and get hold of the id.
        if (isError == false)
        {
            // Verbose.
            if (verbose == true)
            {
                Debug.Log("rcFacebookActionPostLevelScore : DoAction - sending createNewHighScoreHandler");
            }


            // Determine the url.
            string url;

            // Check if we know about the id.
            if (facebookManager.Me.levelHighScoresObjectIds.ContainsKey(levelName) == true)
            {
                // A known id means the existing object is updated by a POST to its id instead of
                // creating a new one.
                newScoreId = facebookManager.Me.levelHighScoresObjectIds[levelName];

                if (verbose == true)
                {
                    Debug.Log("rcFacebookActionPostLevelScore : DoAction - newScoreId = " + newScoreId);
                }

                url = string.Format("{0}/{1}", facebookManager.facebookGraphApiVersion, newScoreId);
            }

            // We havent got an id, so we need to create one.
            else
            {
                // Verbose.
                if (verbose == true)
                {
                    Debug.Log("rcFacebookActionPostLevelScore : DoAction - newScoreId is null");
                }

                // Otherwise a new object is created under the app namespace, for example
                // "v2.0/me/objects/ns:score".
                url = string.Format("{2}/me/objects/{1}:{0}", scoreObjectName, appNamespace, facebookManager.facebookGraphApiVersion);
            }
            
           
            // Verbose.
            if (verbose == true)
            {
                Debug.Log("rcFacebookActionPostLevelScore : DoAction - sent createNewHighScoreHandler - url = " + url);
            }

            // Wait for a response.
            waitingForCreateNewHighScoreResponse = true;


            // Send request.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Doubled braces become literal JSON braces. For example, level "L1" and score 500
            // give {"title":"NewHighScore", "data":{"level_name":"L1","the_score":"500"}}.
            parameters.Add("object", string.Format("{{\"title\":\"NewHighScore\", \"data\":{{\"level_name\":\"{0}\",\"the_score\":\"{1}\"}}}}", levelName, score));

            Facebook.instance.graphRequest(url, HTTPVerb.POST, parameters, createNewHighScoreHandler);
            yield return facebookManager.StartCoroutine(WaitForResponse());
        }


        // Now post the story.
        if ((isError == false) && (string.IsNullOrEmpty(newScoreId) == false))
        {
            // Determine the url.
            string url = string.Format("{2}/me/{1}:{0}", scorePostActionName, appNamespace, facebookManager.facebookGraphApiVersion);


            // Verbose.
            if (verbose == true)
            {
                Debug.Log("rcFacebookActionPostLevelScore : DoAction - sent createNewHighScoreHandler - url = " + url);
            }


            // Wait for a response.
            waitingForCreateNewHighScoreResponse = true;


            // Send request.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The object id is passed under the object type's name as the parameter key.
            parameters.Add(scoreObjectName, newScoreId);

            Facebook.instance.graphRequest(url, HTTPVerb.POST, parameters, publishLevelScoreStoryHandler);
            yield return facebookManager.StartCoroutine(WaitForResponse());
        }


        // Cleanup
        hasFinished = true;
        // Success only if both the object request and the story post finished without error or
        // timeout.
        didSucceed = !isError;
    }


    public override string GetSaveString()
    {
        // Save record: type name, RetryOnFail, level name, score. A level name containing spaces
        // splits into extra fields.
        return string.Format("rcFacebookActionPostLevelScore {0} {1} {2}", RetryOnFail, levelName, score);
    }


    void publishLevelScoreStoryHandler(string error, object result)
    {
        // Check for an error.
        if (error != null)
        {
            isError = true;
        }

        // No error.
        else
        {
            // Verbose.
            if (verbose == true)
            {
                Utils.logObject(result);
            }
        }

        waitingForCreateNewHighScoreResponse = false;
    }


    void createNewHighScoreHandler(string error, object result)
    {
        // Check for an error.
        if (error != null)
        {
            // Clearing the id also stops the story post that follows.
            newScoreId = string.Empty;
            isError = true;
        }

        // No error.
        else
        {
            // Verbose.
            if (verbose == true)
            {
                Utils.logObject(result);
            }


            Dictionary<string, object> dict = (Dictionary<string, object>)result;

            foreach (KeyValuePair<string, object> kvp in dict)
            {
                if (kvp.Key == "id")
                {
                    // On the update path, a reply without "id" keeps the cached id, so the story
                    // still posts.
                    newScoreId = (string)kvp.Value;
                }
            }
        }

        waitingForCreateNewHighScoreResponse = false;
    }
}
