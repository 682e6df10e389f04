/*
 * Wraps Google Mobile Ads rewarded video and interstitial ads. Start initialises the SDK, chooses
 * the unit IDs and subscribes callbacks, then requests one ad of each kind. The Show methods
 * display an ad if it is loaded and then request the next one straight away. A reward is passed on
 * to AdManager.OnAdCompleted. A closed interstitial is destroyed, because every interstitial load
 * builds a new object. A single instance persists across scene loads.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleAd : MonoBehaviour
{
    public static GoogleAd instance;

    public RewardBasedVideoAd rewardBasedVideoAd;
    private string rewardAdUnitId;

    public InterstitialAd interstitialBasedAd;
    private string interstitialAdUnitId;

    private string rewardGoogleID = "YOUR_ADMOB_REWARD_ANDROID_UNIT_ID";

    private string rewardIosID = "YOUR_ADMOB_REWARD_IOS_UNIT_ID";

    private string interstitialGoogleId = "YOUR_ADMOB_INTERSTITIAL_ANDROID_UNIT_ID";

    private string interstitialIosId = "YOUR_ADMOB_INTERSTITIAL_IOS_UNIT_ID";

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

    void Start()
    {
        // The order matters: InitMobileAds sets the unit IDs and the rewardBasedVideoAd reference
        // that both load calls use.
        InitMobileAds();
        LoadRewardBasedVideoAd();
        LoadInterstitialBasedAd();
    }

    private void InitMobileAds()
    {
        string appID = "YOUR_ADMOB_APP_ID";

        MobileAds.Initialize(appID);

        //Reward Ad
        rewardAdUnitId = rewardGoogleID;

        // RewardBasedVideoAd.Instance is a shared object, so its handlers are attached once here
        // and not on every load.
        rewardBasedVideoAd = RewardBasedVideoAd.Instance;

        rewardBasedVideoAd.OnAdRewarded += RewardBasedVideoAd_OnAdRewarded;

        rewardBasedVideoAd.OnAdClosed += RewardBasedVideoAd_OnAdClosed;

        //Interstetial Ad
        interstitialAdUnitId = interstitialGoogleId;
        
    }

    private void LoadRewardBasedVideoAd()
    {
        rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), rewardAdUnitId);
    }

    private void LoadInterstitialBasedAd()
    {
        // Initialize an InterstitialAd.
        interstitialBasedAd = new InterstitialAd(interstitialAdUnitId);

        // Each interstitial load creates a new InterstitialAd with its own closed handler,
        // replacing the previous reference.
        interstitialBasedAd.OnAdClosed += InterstitialBasedAd_OnAdClosed;
        // Load the interstitial with the request.
        interstitialBasedAd.LoadAd(new AdRequest.Builder().Build());
    }

    public bool IsRewardAdLoaded()
    {
        if (rewardBasedVideoAd.IsLoaded())
        {
            return true;
        }

        return false;
    }

    public bool IsInterstitialAdLoaded()
    {
        if (interstitialBasedAd.IsLoaded())
        {
            return true;
        }

        return false;
    }

    public void ShowGoogleRewardAd()
    {
        if (rewardBasedVideoAd.IsLoaded())
        {
            rewardBasedVideoAd.Show();
        }
        // A new reward ad is requested after every call, whether or not one was shown.
        LoadRewardBasedVideoAd();
    }

    public void ShowInterstitialAd()
    {
        if (interstitialBasedAd.IsLoaded())
        {
            interstitialBasedAd.Show();
        }
        LoadInterstitialBasedAd();
    }

    /// <summary>
    /// sender is the interstitial that just closed, and it is destroyed once it has been dismissed.
    /// </summary>
    private void InterstitialBasedAd_OnAdClosed(object sender, System.EventArgs e)
    {
        ((InterstitialAd)sender).Destroy();
    }

    private void RewardBasedVideoAd_OnAdClosed(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Runs when the user earns the reward and reports completion to the ad router.
    /// </summary>
    public void RewardBasedVideoAd_OnAdRewarded(object sender, Reward args)
    {
        AdManager.instance.OnAdCompleted();
        
    }
}
