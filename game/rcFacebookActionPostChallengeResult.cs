/*
 * Posts the result of a challenge to the Facebook Graph API as a coroutine action, and either
 * updates an earlier record of the same challenge or creates a new one. DoAction first checks that
 * the stored user id matches the signed-in user and builds a localized description from the
 * opponent's name. It then queries the user's existing challenge-end actions through
 * challengeResultHandler, which follows paging until it finds an entry with the same uid. An
 * unfinished match is updated in place; with no match, a new object is created and a story
 * referencing its id is published. Each request sets waitingForChallengeResultResponse, the
 * matching handler clears it, and WaitForChallengeResultResponse polls it, so a request still
 * pending after timeoutSecs counts as an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;




//
// The action we use to post a challenge result to the server.
//
public class rcFacebookActionPostChallengeResult : rcFacebookAction
{
    /// <summary>
    /// Friend id used both to look up the opponent's display name and as the "opponent" value in
    /// the posted data.
    /// </summary>
    private string opponentId;
    /// <summary>
    /// Identifies this challenge; challengeResultHandler compares it with each existing entry's
    /// data uid to detect an earlier record.
    /// </summary>
    private string uid;
    private bool didWin;
    /// <summary>
    /// Takes precedence over didWin when the description verb is chosen.
    /// </summary>
    private bool didDraw;

    /// <summary>
    /// Filled either by challengeResultHandler from a matching existing entry or by
    /// createNewChallengeResultHandler from a newly created object, then used as the target of the
    /// update or the story post.
    /// </summary>
    private string newChallengeResultId;
    private bool alreadyExists;
    /// <summary>
    /// Set by challengeResultHandler only when alreadyExists is set; when true, no update is sent.
    /// </summary>
    private bool alreadyCompleted;

    /// <summary>
    /// These three names are combined into request paths, e.g. namespace "game", action "end" and
    /// object "result" give "V/me/game:end/result" for the query, where V is the Graph API version.
    /// </summary>
    private string appNamespace;
    private string challengeEndActionName;
    private string challengeResultObjectName;

    /// <summary>
    /// Must equal facebookManager.Me.id, otherwise DoAction sends nothing and fails.
    /// </summary>
    private string userId;


    /// <summary>
    /// Shared handshake between DoAction and the three response handlers; only one request is
    /// outstanding at a time.
    /// </summary>
    private bool waitingForChallengeResultResponse = false;


    //
    // Constructor
    //
    public rcFacebookActionPostChallengeResult(rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string theOpponentId, string theUid, bool win, bool draw, string theAppNamespace, string theChallengeEndActionName, string theChallengeResultObjectName, string theUserId)
        : base(theFacebookManager, timeoutSecs, isVerbose)
    {
        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostChallengeResult : rcFacebookActionPostChallengeResult");
        }


        // Set property.
        opponentId = theOpponentId;
        uid = theUid;
        didWin = win;
        didDraw = draw;

        userId = theUserId;

        appNamespace = theAppNamespace;
        challengeEndActionName = theChallengeEndActionName;
        challengeResultObjectName = theChallengeResultObjectName;
    }


    // ----------
    // WaitForChallengeResultResponse
    //
    // Wait until the request has returned or timed out.
    // ----------
    private IEnumerator WaitForChallengeResultResponse()
    {
        // Ends as soon as a handler clears the flag or timeoutSecs of Time.time have passed,
        // polling every half second; it never sets isError itself, so callers test the flag
        // afterwards.
        float startTime = Time.time;
        while ((waitingForChallengeResultResponse == true) && ((Time.time - startTime) < timeoutSecs))
        {
            yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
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

        // Initialise.
        alreadyExists = false;
        // Reset on every run so a retried action does not reuse an id or flags from a previous
        // attempt.
        alreadyCompleted = false;
        newChallengeResultId = string.Empty;


        // Make sure that userId is us.
        if ((isError == false) && (userId != facebookManager.Me.id))
        {
            // Marks an error so every later request is skipped and the action finishes with
            // didSucceed false.
            isError = true;
        }


        // Determine the description.
        string description = string.Empty;
        if (isError == false)
        {
            // A missing friend is an error, because the description needs the friend's name.
            rcFacebookFriend friend = facebookManager.GetFriend(opponentId);

            if (friend != null)
            {
                // didDraw true gives the drew text whatever didWin is; didWin true with didDraw
                // false gives won; both false gives lost.
                string verb = didDraw == true ? Localization.Get("FACEBOOK_CHALLENGE_DREW") : (didWin == true ? Localization.Get("FACEBOOK_CHALLENGE_WON") : Localization.Get("FACEBOOK_CHALLENGE_LOST"));
                // The template receives the player's name, the verb and the friend's name as
                // arguments 0, 1 and 2.
                description = string.Format(Localization.Get("FACEBOOK_CHALLENGE_COMPLETE"), facebookManager.Me.Name, verb, friend.Name);
            }
            else
            {
                isError = true;
            }
        }


        // Check to see if this challenge result already exists.
        if (isError == false)
        {
            // Wait for a response.
            waitingForChallengeResultResponse = true;


            // Determine the url.
            string url = string.Format("{3}/me/{0}:{1}/{2}", appNamespace, challengeEndActionName, challengeResultObjectName, facebookManager.facebookGraphApiVersion);


            // Verbose.
            if (verbose == true)
            {
                Debug.Log("rcFacebookActionPostLevelScore : DoAction - sent challengeResultHandler - url = " + url);
            }


            // Send request.
            Facebook.instance.graphRequest(url, HTTPVerb.GET, null, challengeResultHandler);
            // The flag stays set across pages, because challengeResultHandler clears it only on an
            // error, a match, a missing next link or an empty page.
            yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

            // A flag still set here means the wait timed out.
            if (waitingForChallengeResultResponse == true)
            {
                isError = true;
            }
        }


        // Is there a pre-existing result.
        if (alreadyExists == true)
        {
            // Does the pre-existing result already have a completed response?
            if (alreadyCompleted == false)
            {
                // Ok, update the result.
                if (string.IsNullOrEmpty(newChallengeResultId) == false)
                {
                    // Reached only when a matching entry is not yet completed and carries an id; a
                    // completed match sends nothing, and the action still succeeds.
                    string url = string.Format("{0}/{1}", facebookManager.facebookGraphApiVersion, newChallengeResultId);

                    // Wait for a response.
                    waitingForChallengeResultResponse = true;

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    // Doubled braces produce literal JSON braces; the bools are formatted with
                    // ToString, so they are sent as the strings "True" or "False", and
                    // has_completed is always sent as "True".
                    parameters.Add("object", string.Format("{{\"title\":\"Challenge\", \"description\":\"{5}\", \"data\":{{\"did_win\":\"{0}\",\"uid\":\"{1}\",\"opponent\":\"{2}\",\"has_completed\":\"{3}\",\"is_draw\":\"{4}\"}}}}",
                                                           didWin, uid, opponentId, true, didDraw, description));

                    // Reuses createNewChallengeResultHandler, so an "id" in the response replaces
                    // newChallengeResultId.
                    Facebook.instance.graphRequest(url, HTTPVerb.POST, parameters, createNewChallengeResultHandler);
                    yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

                    if (waitingForChallengeResultResponse == true)
                    {
                        isError = true;
                    }
                }
            }
        }

        // None already exists, so create one.
        else
        {
            // Update the result.
            if (isError == false)
            {
                // Determine the url.
                string url = string.Format("{2}/me/objects/{1}:{0}", challengeResultObjectName, appNamespace, facebookManager.facebookGraphApiVersion);


                // Verbose.
                if (verbose == true)
                {
                    Debug.Log("rcFacebookActionPostChallengeResult : DoAction - sent challengeResultHandler - url = " + url);
                }


                // Wait for a response.
                waitingForChallengeResultResponse = true;


                // Send request.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // Same payload as the update, posted to the collection path, e.g.
                // "V/me/objects/game:result".
                parameters.Add("object", string.Format("{{\"title\":\"Challenge\", \"description\":\"{5}\", \"data\":{{\"did_win\":\"{0}\",\"uid\":\"{1}\",\"opponent\":\"{2}\",\"has_completed\":\"{3}\",\"is_draw\":\"{4}\"}}}}",
                                                        didWin, uid, opponentId, true, didDraw, description));

                // On success the handler stores the new object's id, which the story step below
                // needs.
                Facebook.instance.graphRequest(url, HTTPVerb.POST, parameters, createNewChallengeResultHandler);
                yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

                if (waitingForChallengeResultResponse == true)
                {
                    isError = true;
                }
            }


            // Now post the story.
            if ((isError == false) && (string.IsNullOrEmpty(newChallengeResultId) == false))
            {
                // Determine the url.
                string url = string.Format("{2}/me/{1}:{0}", challengeEndActionName, appNamespace, facebookManager.facebookGraphApiVersion);


                // Verbose.
                if (verbose == true)
                {
                    Debug.Log("rcFacebookActionPostChallengeResult : DoAction - sent challengeResultHandler - url = " + url);
                }


                // Wait for a response.
                waitingForChallengeResultResponse = true;


                // Send request.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // The story references the object by its type name, e.g. {"result": id}, posted to
                // "V/me/game:end".
                parameters.Add(challengeResultObjectName, newChallengeResultId);

                // publishChallengeResultStoryHandler only records errors and clears the flag.
                Facebook.instance.graphRequest(url, HTTPVerb.POST, parameters, publishChallengeResultStoryHandler);
                yield return facebookManager.StartCoroutine(WaitForChallengeResultResponse());

                if (waitingForChallengeResultResponse == true)
                {
                    isError = true;
                }
            }
        }


        // Cleanup
        hasFinished = true;
        // Any earlier mismatch, lookup failure, request error or timeout leaves isError set and
        // makes didSucceed false.
        didSucceed = !isError;
    }


    public override string GetSaveString()
    {
        // Space-separated fields: type name, RetryOnFail, opponentId, uid, didWin, didDraw and
        // userId; the namespace and object names are not included.
        return string.Format("rcFacebookActionPostChallengeResult {0} {1} {2} {3} {4} {5}", RetryOnFail, opponentId, uid, didWin, didDraw, userId);
    }


    void publishChallengeResultStoryHandler(string error, object result)
    {
        // Check for an error.
        if (error != null)
        {
            // The error is recorded but the flag is still cleared below, so the wait ends at once.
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
                }
            }
        }

        // Cleared on both paths so WaitForChallengeResultResponse returns without waiting out the
        // timeout.
        waitingForChallengeResultResponse = false;
    }


    void createNewChallengeResultHandler(string error, object result)
    {
        // Check for an error.
        if (error != null)
        {
            // Clearing the id makes DoAction skip the story step.
            newChallengeResultId = string.Empty;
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
                    // The last "id" key found wins; if there is none, the id keeps its earlier
                    // value.
                    newChallengeResultId = (string)kvp.Value;
                }
            }
        }

        // Releases the wait in DoAction whether or not an id arrived.
        waitingForChallengeResultResponse = false;
    }


    /// <summary>
    /// Handles one page of the query response: it scans the "data" list for an entry whose data uid
    /// equals uid, and records any "paging.next" link so the same handler can be called again for
    /// the next page.
    /// </summary>
    void challengeResultHandler(string error, object result)
    {
        // Set only when the page has at least one entry, so an empty page ends paging even if a
        // next link exists.
        bool doneSomething = false;
        string nextPageString = string.Empty;

        // Check for an error.
        if (error != null)
        {
            // Clearing the flag here ends the wait at once instead of after the timeout.
            waitingForChallengeResultResponse = false;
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
                // Both "data" and "paging" are read in one pass over the response keys, in
                // whatever order they come.
                if (kvp.Key == "data")
                {
                    List<object> scores = (List<object>)kvp.Value;

                    if (scores.Count > 0)
                    {
                        doneSomething = true;
                    }

                    // Loop for each challenge result.
                    foreach (object publicHighScore in scores)
                    {
                        // Entries without a "data" dictionary or without a "uid" in it are
                        // skipped.
                        Dictionary<string, object> publicHighScoreAsDict = (Dictionary<string, object>)publicHighScore;

                        if (publicHighScoreAsDict.ContainsKey("data") == true)
                        {
                            // Get the challenge result data.
                            Dictionary<string, object> actionProperties = (Dictionary<string, object>)publicHighScoreAsDict["data"];

                            string actionUid = string.Empty;

                            if (actionProperties.ContainsKey("uid") == true)
                            {
                                actionUid = (string)actionProperties["uid"];


                                // See if this action matches the challenge we are trying to save.
                                if (actionUid == uid)
                                {
                                    // Set the flags.
                                    alreadyExists = true;

                                    if (actionProperties.ContainsKey("has_completed") == true)
                                    {
                                        // The value is cast directly to bool.
                                        alreadyCompleted = (bool)actionProperties["has_completed"];
                                    }
                                    else
                                    {
                                        // An entry with no has_completed field is treated as
                                        // completed, so DoAction sends no update for it.
                                        alreadyCompleted = true;
                                    }


                                    // Set the id.
                                    if (publicHighScoreAsDict.ContainsKey("id"))
                                    {
                                        // This id becomes the target of the update request in
                                        // DoAction.
                                        newChallengeResultId = (string)publicHighScoreAsDict["id"];
                                    }


                                    // Done.
                                    break;
                                }
                            }
                        }


                        // Ok, loop round to the next challenge result.
                    }
                }


                // Is there a next page?
                if (kvp.Key == "paging")
                {
                    Dictionary<string, object> paging = (Dictionary<string, object>)kvp.Value;

                    if (paging.ContainsKey("next"))
                    {
                        // Full URL of the following page.
                        nextPageString = (string)paging["next"];
                    }
                }
            }



            // For example, a page of ten entries with no match and a next link fetches another
            // page and leaves the flag set; a match, a missing link or an empty page clears it.
            if ((doneSomething == true) && (alreadyExists == false) && (string.IsNullOrEmpty(nextPageString) == false))
            {
                // Get the next page.
                if (verbose == true)
                {
                    Debug.Log("rcFacebookActionPostUserPurchases : publicHighScoreHandler - sent GetNextPage");
                }

                // Calls this handler again with the next page, keeping the same flag state.
                GetNextPage(nextPageString, challengeResultHandler, true);
            }
            else
            {
                if (verbose == true)
                {
                    Debug.Log("rcFacebookActionPostUserPurchases : publicHighScoreHandler - done all");
                }

                // Finishes the query; DoAction then reads alreadyExists, alreadyCompleted and
                // newChallengeResultId.
                waitingForChallengeResultResponse = false;
            }
        }
    }
}
