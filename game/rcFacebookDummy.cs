/*
 * Provides static login, session, permission, dialog and query methods that answer locally without
 * any network request. The login calls set a static flag that isSessionValid reports, and most
 * other calls do nothing or return a fixed value. CheckForGifts and CheckForFriends call their
 * callback synchronously with a dictionary whose "data" list holds entries built in code.
 */
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Derives from MonoBehaviour only so that Start can fill the permissions list.
/// </summary>
public class rcFacebookDummy : MonoBehaviour
{
    /// <summary>
    /// Same (error, result) shape as the response handlers in the actions; a null error means
    /// success.
    /// </summary>
    public delegate void CompletionCallback(string error, object result);

    /// <summary>
    /// Static and shared by every instance; logout does not reset it, so once set it stays true.
    /// </summary>
    private static bool loggedIn = false;
    /// <summary>
    /// Returned by reference from getSessionPermissions, so callers see and can change this same
    /// list.
    /// </summary>
    private static List<object> permissions = new List<object>();
    

    // ----------
    // Start
    // ----------
    void Start()
    {
        // Add the publish stream permissons.
        permissions.Add("publish_stream");
        // Runs once for each instance that starts, and each run adds two more entries to the
        // shared list.
        permissions.Add("publish_actions");
    }


    // ----------
    // Update
    // ----------
    void Update()
    {
    }



    // ----------
    // setAppVersion
    // ----------
    public static void setAppVersion(string version)
    {
    }


    // ----------
    // init
    // ----------
    public static void init()
    {
    }


    // ----------
    // login
    // ----------
    public static void login()
    {
        loggedIn = true;
    }


    // ----------
    // loginWithReadPermissions
    // ----------
    public static void loginWithReadPermissions(string[] permissions)
    {
        // The permissions argument hides the static field and is ignored; only the flag changes.
        loggedIn = true;
    }


    // ----------
    // logout
    // ----------
    public static void logout()
    {
    }


    // ----------
    // isSessionValid
    // ----------
    public static bool isSessionValid()
    {
        return (loggedIn);
    }


    // ----------
    // enableFrictionlessRequests
    // ----------
    public static void enableFrictionlessRequests()
    {
    }


    // ----------
    // renewCredentialsForAllFacebookAccounts
    // ----------
    public static void renewCredentialsForAllFacebookAccounts()
    {
    }


    // ----------
    // getAccessToken
    // ----------
    public static string getAccessToken()
    {
        // Returned whether or not a login has happened.
        return ("DummyAccessToken");
    }


    // ----------
    // getSessionPermissions
    // ----------
    public static List<object> getSessionPermissions()
    {
        return permissions;
    }


    // ----------
    // showDialog
    // ----------
    public static void showDialog(string dialogName, Dictionary<string, string> parameters)
    {
    }


    // ----------
    // CheckForGifts
    // ----------
    public static void CheckForGifts(CompletionCallback completionHandler)
    {
        // Create gift dictionary object.
        List<object> giftsList = new List<object>();
        Dictionary<string, object> giftDictionary = new Dictionary<string, object>();
        // A gift entry has "id", "message" and "data" strings plus a nested "from" dictionary
        // holding a "name".
        giftDictionary.Add("id", "12364923048739438");
        giftDictionary.Add("message", "This is a dummy gift");
        giftDictionary.Add("data", "Gift");

        Dictionary<string, object> userDictionary = new Dictionary<string, object>();
        userDictionary.Add("name", "John Smith");

        giftDictionary.Add("from", userDictionary);

        giftsList.Add(giftDictionary);

        
        // Create the result object.
        Dictionary<string, object> result = new Dictionary<string, object>();
        // Entries are wrapped under "data", the same key challengeResultHandler reads from query
        // responses.
        result.Add("data", giftsList);

        
        // Call completion handler.
        completionHandler(null, result);
    }


    // ----------
    // CheckForFriends
    // ----------
    public static void CheckForFriends(CompletionCallback completionHandler)
    {
        // Create friend list
        List<object> friendsList = new List<object>();
        // Each friend entry carries only "id" and "name".
        Dictionary<string, object> fakeFriend1Dictionary = new Dictionary<string, object>();
        fakeFriend1Dictionary.Add("id", "12345678");
        fakeFriend1Dictionary.Add("name", "John Smith");
        friendsList.Add(fakeFriend1Dictionary);

        Dictionary<string, object> fakeFriend2Dictionary = new Dictionary<string, object>();
        fakeFriend2Dictionary.Add("id", "4567890");
        fakeFriend2Dictionary.Add("name", "Steve Jones");
        friendsList.Add(fakeFriend2Dictionary);

        

        // Create the result object.
        Dictionary<string, object> result = new Dictionary<string, object>();
        // The handler runs before this method returns, so any waiting flag it clears is already
        // cleared when the caller resumes.
        result.Add("data", friendsList);


        // Call completion handler.
        completionHandler(null, result);
    }


    // ----------
    // showFacebookShareDialog
    // ----------
    public static void showFacebookShareDialog(Dictionary<string, object> parameters)
    {
    }
}
