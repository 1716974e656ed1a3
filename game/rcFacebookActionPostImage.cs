using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;




//
// The action we use to try to post an image to facebook.
//
public class rcFacebookActionPostImage : rcFacebookAction
{
    private string caption;
    /// <summary>
    /// Encoded image bytes, handed unchanged to postImage.
    /// </summary>
    private byte[] bytes;


    private bool waitingForResponse = false;


    //
    // Constructor
    //
    public rcFacebookActionPostImage(rcFacebookManager theFacebookManager, float timeoutSecs, bool isVerbose, string theCaption, byte[] theBytes)
        : base(theFacebookManager, timeoutSecs, isVerbose)
    {
        // Verbose.
        if (verbose == true)
        {
            Debug.Log("rcFacebookActionPostImage : rcFacebookActionPostImage");
        }


        // Set property.
        caption = theCaption;
        bytes = theBytes;
    }


    //
    // This is the entry point for the action. Derived classes must define this
    //
    public override IEnumerator DoAction()
    {
        // Do some base class start up stuff.
        StartAction();
        isError = false;


        // This is required due to problems with Unity 4
        yield return null;


        // Check the bytes are sensible
        if (bytes.Length == 0)
        {
            isError = true;
            // An empty capture cannot be recovered by posting again, so retrying is turned off.
            RetryOnFail = false; // Cant retry if the screenshot didnt take
        }
        

        if (isError == false)
        {
            // We are waiting for a response.
            waitingForResponse = true;


            // Post the image.
            Facebook.instance.postImage(bytes, caption, PostImageResult);


            // Wait for response.
            float startTime = Time.time;
            while ((waitingForResponse == true) && ((Time.time - startTime) < timeoutSecs))
            {
                yield return rcObjectMgr.facebookManager.StartCoroutine(rcUtils.WaitForSecondsFrozen(0.5f));
            }


            // Check for success.
            if (waitingForResponse == true)
            {
                // Still waiting after timeoutSecs means no reply, which counts as an error.
                isError = true;
            }
        }


        hasFinished = true;
    }
    


    // ----------
    // PostImageResult
    //
    // Called when the post image returns.
    // ----------
    private void PostImageResult(string error, object result)
    {
        // Check for an error.
        if (error != null)
        {
            didSucceed = false;
            isError = true;
        }

        // There was no error.
        else
        {
            didSucceed = true;
        }


        // Cleared for both outcomes so the wait loop stops on any reply.
        waitingForResponse = false;
    }


    //
    // To be used over the network
    //
    public override string GetSaveString()
    {
        // The image bytes are not in the save record, only RetryOnFail and the caption.
        return string.Format("rcFacebookActionPostImage {0} {1}", RetryOnFail, caption);
    }
}
