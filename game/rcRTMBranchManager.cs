using System.Collections.Generic;
using UnityEngine;

public class rcRTMBranchManager : MonoBehaviour
{
    public GameObject branchPrefab;

    /// <summary>
    /// Only a session callback with no error sets this to true; Start resets it to false before its
    /// own Initialise call.
    /// </summary>
    private bool isInitialised;
    /// <summary>
    /// True from the moment Initialise requests a session until the callback runs, whether or not
    /// the request failed.
    /// </summary>
    private bool isBusy;
	private ShareCompleteCallback shareCompleteCallback;

	private LoadRewardsCallback loadRewardsCallback;

	private string photoFilename;
	private string initialCaption;
	private string fb_title;
	private string fb_picLink;
	private string fb_description;

	public delegate void ShareCompleteCallback(bool success);

    public delegate void LoadRewardsCallback(bool success, Dictionary<string, int> rewards);
    //Callback for Branch Link Creation
    private delegate void BranchLinkCallback(string url, string error);

    //Access methods
    public bool IsInitialised()
    {
        return isInitialised;
    }

    public bool IsBusy()
    {
        return isBusy;
    }

    // Use this for initialization
    void Start()
    {
        Instantiate(branchPrefab);
        isInitialised = false;
        Initialise();
    }
    public void Initialise()
    {

        isBusy = true;
        // The result arrives later through InitSessionCallback, so callers poll IsBusy and
        // IsInitialised to follow progress.
        Branch.initSession(new Branch.BranchCallbackWithParams(InitSessionCallback));

    }

    private void InitSessionCallback(Dictionary<string, object> parameters, string error)
    {
        isBusy = false;
        // On error isInitialised keeps its previous value, so only an earlier success leaves the
        // manager initialised.
        if (error != null)
        {
        }
        else
        {
            isInitialised = true;
            foreach (KeyValuePair<string, object> kvp in parameters)
            {
            }
        }
    }
}
