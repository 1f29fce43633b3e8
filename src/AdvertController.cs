/*
 * Wraps the Unity Ads placement "rewardedVideo". IsAdAvailable reports whether it is ready. ShowAd
 * stores the caller's two callbacks in fields before showing the ad, and the result callback then
 * sends a finished view to onSuccess and a skipped or failed one to onError.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertController : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it holds whichever instance awoke most recently.
    /// </summary>
    public static AdvertController instance;
	
    System.Action onSuccess;
    System.Action onError;
    
    private void Awake()
    {
        instance = this;
    }

    public bool IsAdAvailable()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowAd(System.Action onSuccess, System.Action onError)
    {
        // A second ShowAd before the first result arrives overwrites these, so that result reaches
        // the newer callbacks.
        this.onSuccess = onSuccess;
        this.onError = onError;
        ShowOptions options = new ShowOptions();
        
        // Assign the callback for showing the ad to the options.
        options.resultCallback = HandleShowCallback;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowCallback(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                onSuccess();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                onError();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                onError();
                break;
        }
    }
}
