using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;




//
// The Post Share action.
// 
public class rcFacebookActionPostShare : rcFacebookAction
{
    private string link;
    private string name;
    private string caption;
    private string description;
    private string picture;


    //
    // Constructor.
    //
    public rcFacebookActionPostShare(rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string _link, string _name, string _caption, string _description, string _picture)
        : base(theFacebookManager, timeoutSecs, isVerbose)
    {
        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostShare : rcFacebookActionPostShare");
        }


        // Set the message property.
        link = _link;
        name = _name;
        caption = _caption;
        description = _description;
        picture = _picture;
    }


    // ----------
    // DoAction
    //
    // This is the entry point for the action.
    // ----------
    public override IEnumerator DoAction()
    {
        // Do some base class start up stuff.
        StartAction();
        isError = false;


        // This is required due to problems with Unity 4
        yield return null;


        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostShare : DoAction");
        }


        // Create the parameters to post.
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        // Null or empty fields are left out rather than sent blank.
        if (string.IsNullOrEmpty(link) == false)
        {
            parameters.Add("link", link);
        }

        if (string.IsNullOrEmpty(name) == false)
        {
            parameters.Add("name", name);
        }

        if (string.IsNullOrEmpty(caption) == false)
        {
            parameters.Add("caption", caption);
        }

        if (string.IsNullOrEmpty(description) == false)
        {
            parameters.Add("description", description);
        }

        if (string.IsNullOrEmpty(picture) == false)
        {
            parameters.Add("picture", picture);
        }


        // Post the message.
        facebookManager.dialogSuccess = false;
        // Both manager flags are reset before the dialog opens. The result depends on the manager
        // clearing waitingForDialog and setting dialogSuccess.
        facebookManager.waitingForDialog = true;

        FacebookAndroid.showFacebookShareDialog(parameters);

        // Waits one frame at a time. Unlike the graph actions, this wait has no timeoutSecs limit.
        while (facebookManager.waitingForDialog == true)
        {
            yield return null;
        }

        // The outcome is whatever the manager recorded for the dialog.
        didSucceed = facebookManager.dialogSuccess;


        // Indicate that we have finished.
        hasFinished = true;


        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostShare : DoAction - didSucceed = " + didSucceed);
        }
    }


    //
    // To be used over the network
    //
    public override string GetSaveString()
    {
        // Save record order is RetryOnFail, link, name, caption, picture, description, which puts
        // picture before description, unlike the constructor.
        return string.Format("rcFacebookActionPostShare {0} {1} {2} {3} {4} {5}", RetryOnFail, link, name, caption, picture, description);
    }
}
