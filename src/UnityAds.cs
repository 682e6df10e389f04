/*
 * Wraps Unity Ads. Start initialises the SDK in test mode with the Android game ID. The two
 * placement IDs name the rewarded and interstitial ads that AdManager checks. ShowAd plays a
 * placement if it is ready and attaches a callback. Only a fully finished ad is reported to
 * AdManager.OnAdCompleted. A single instance persists across scenes.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public static UnityAds instance;

    private string googleID = "YOUR_UNITY_ADS_ANDROID_GAME_ID";

    private string iosID = "YOUR_UNITY_ADS_IOS_GAME_ID";

    private string adUnitID = string.Empty;

    [HideInInspector]
    public string rewardPlacementId = "rewardedVideo";

    [HideInInspector]
    public string interstitialPlacementId = "video";

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        adUnitID = googleID;
        Advertisement.Initialize(adUnitID, true);
    }

    public bool IsRewardAdLoaded()
    {
        if (Advertisement.IsReady(rewardPlacementId))
        {
            return true;
        }
        return false;
    }

    public bool IsInterstitialAdLoaded()
    {
        if (Advertisement.IsReady(interstitialPlacementId))
        {
            return true;
        }
        return false;
    }

    public void ShowAd(string placementId = "")
    {
        // An empty argument is turned into null before the readiness check and the show call.
        if (string.Equals(placementId, string.Empty))
        {
            placementId = null;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;
        // If the placement is not ready, nothing is shown and the callback never runs.
        if (Advertisement.IsReady(placementId))
        {
            Advertisement.Show(placementId, options);
        }
    }

    private void AdCallbackhandler(ShowResult result)
    {
        // Skipped and failed results do nothing, so only Finished counts as a completed ad.
        switch (result)
        {
            case ShowResult.Finished:
                AdManager.instance.OnAdCompleted();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
