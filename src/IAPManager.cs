/*
 * Runs the in-app purchase screen. It shows and hides the panel, plays the click sound, and passes
 * buy requests on to the Purchaser component. Purchaser reports a successful purchase back through
 * the matching OnBuy method. That method sets the unlock flag in the saved state, persists it and
 * logs an analytics event. Only OnBuyVip also closes the panel.
 */
using UnityEngine;

/// <summary>
/// Unity adds a Purchaser to this GameObject if one is missing, and the Buy methods reach it
/// through Purchaser.instance.
/// </summary>
[RequireComponent(typeof(Purchaser))]

public class IAPManager : MonoBehaviour {

    public static IAPManager instance;
 
    public GameObject iap;

    // Use this for initialization
    void Awake ()
    {
        instance = this;
    }

    private void Start()
    {
        // The purchase panel starts hidden.
        iap.SetActive(false);
    }

    public void OnClickIap()
    {
        iap.SetActive(true);
    }

    public void OnClickHome()
    {
        iap.SetActive(false);
        AudioManager.instance.buttonClick.Play();
    }

    public void BuyVip()
    {
        // This only starts the purchase; the unlock happens later in OnBuyVip, once the store
        // confirms it.
        Purchaser.instance.BuyVip();
        AudioManager.instance.buttonClick.Play();
    }

    public void BuyRemoveAds()
    {
        Purchaser.instance.BuyRemoveAds();
        AudioManager.instance.buttonClick.Play();

    }

    public void BuyPlane11()
    {
        Purchaser.instance.BuyPlane11();
        AudioManager.instance.buttonClick.Play();
    }

    public void BuyPlane12()
    {
        Purchaser.instance.BuyPlane12();
        AudioManager.instance.buttonClick.Play();
    }

    
    public void OnBuyVip()
    {
        SaveManager.Instance.state.vipPlanesBought = true;
        // UpdateState saves, reloads and refreshes the level label, so the flag has to be set
        // before this call.
        SaveManager.Instance.UpdateState();
        OnClickHome();
        Analytics.instance.UpdateData("BoughtVIP");
    }

    public void OnBuyRemoveAds()
    {
        SaveManager.Instance.state.removeAds = true;
        SaveManager.Instance.UpdateState();
        Analytics.instance.UpdateData("BoughtRemoveAds");
    }

    public void OnBuyPlane11()
    {
        SaveManager.Instance.state.plane11Bought = true;
        SaveManager.Instance.UpdateState();
        Analytics.instance.UpdateData("BoughtPlane11");
    }

    public void OnBuyPlane12()
    {
        SaveManager.Instance.state.plane12Bought = true;
        SaveManager.Instance.UpdateState();
        Analytics.instance.UpdateData("BoughtPlane12");
    }

}
