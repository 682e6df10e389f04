/*
 * Shows one ad at a time from whichever of two providers has it ready, trying the Unity Ads
 * component first and the Google component second. The first instance is kept across scene loads,
 * and any later copy destroys itself. Each public entry point sets adID and then picks a provider.
 * Both provider components report a finished or rewarded ad back through OnAdCompleted.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    public UnityAds unityAdsScript;

    public GoogleAd googleAdScript;

    private int adID;

    private void Awake()
    {
        // The first instance becomes the shared one and survives scene loads, so instance keeps
        // pointing at it.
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

    }

    public void LifeAd()
    {
        // adID is set to 1 for this rewarded request and to 0 for interstitials.
        adID = 1;
        SelectAndShowRewardAd();
    }

    public void ShowInterstitialAd()
    {
        Analytics.instance.UpdateData("ShowInterstitialAd");
        adID = 0;
        SelectAndShowInterstitialAd();
    }

    private void SelectAndShowRewardAd()
    {
        // Google is only tried when Unity has no rewarded ad ready, and nothing is shown when
        // neither provider is ready.
        if (unityAdsScript.IsRewardAdLoaded())
        {
            unityAdsScript.ShowAd(unityAdsScript.rewardPlacementId);
        }
        else if (googleAdScript.IsRewardAdLoaded())
        {
            googleAdScript.ShowGoogleRewardAd();
        }
        else if (!unityAdsScript.IsRewardAdLoaded() && !googleAdScript.IsRewardAdLoaded())
        {
        }
    }

    private void SelectAndShowInterstitialAd()
    {
        if (unityAdsScript.IsInterstitialAdLoaded())
        {
            unityAdsScript.ShowAd(unityAdsScript.interstitialPlacementId);
        }
        else if (googleAdScript.IsInterstitialAdLoaded())
        {
            googleAdScript.ShowInterstitialAd();
        }
    }

    public void OnAdCompleted()
    {
    }
}
