/*
 * Ends a round. A loss shows the lost panel and plays its sound. A win shows the win panel, plays
 * its sound and, when playMode is 0, raises and saves the player's level. Either way an
 * interstitial is then requested unless removeAds is saved.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public static GameOver instance;

    public GameObject lostPanel;

    public GameObject winPanel;

    void Awake()
    {
        instance = this;
    }

    public void OnGameOver()
    {
        lostPanel.SetActive(true);
        AudioManager.instance.gameLost.Play();
        ShowInterstitialAd();
    }

    public void OnGameWin()
    {
        winPanel.SetActive(true);
        AudioManager.instance.gameWin.Play();

        // Level mode -> next level
        if (SaveManager.Instance.state.playMode == 0)
        {
            SaveManager.Instance.state.playerLevel++;
            SaveManager.Instance.UpdateState();
        }
        ShowInterstitialAd();
    }

    private void ShowInterstitialAd()
    {
        if (!SaveManager.Instance.state.removeAds)
        {
            AdManager.instance.ShowInterstitialAd();
        }
    }
}
