using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* GAME CONTROLLER
 *Attached to an empty game object in game scene
 *Used to access other scripts and functions
 */
public class GameController : MonoBehaviour
{
    public static GameController instance; // We can easily access this script and function from any other scripts: GameController.instance.SCRIPT

    [Header("References")]
    public AudioSource music;
    public AudioSource gameOverSound;

    [Header("InGame")]
    public float speed;   // Track object current speed
    public int timer; // Timer
    public Text speedText;    // Text to show current speed
    public Image speedImage;  // Image to show current speed
    public Text timerText;    // Text to show timer
    public float winMaxSpeed; // The speed when the player win

    [Header("Tutorial")]
    public GameObject tutorialGo;

    [Header("GameOver")]
    public bool gameWinOver;  // Detect game over condition

    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // Show tutorial in level 1 and only 5 times
        if (SaveManager.Instance.state.playerLevel == 1 && SaveManager.Instance.state.tutorialCount < 5)
        {
            // Counting happens before the tutorial shows, so quitting early still uses up one of
            // the five showings.
            SaveManager.Instance.state.tutorialCount++;
            SaveManager.Instance.UpdateState();
            StartCoroutine(ShowTutorial());
        }

        if (SaveManager.Instance.state.playMode == 0)
        {
            Analytics.instance.UpdateData("PlayLev" + SaveManager.Instance.state.playerLevel);
        }
        else if (SaveManager.Instance.state.playMode == 1)
        {
            Analytics.instance.UpdateData("PlaySurvival");
        }
        StartCoroutine(MusicFade(0f, 0.5f));

        // Start
        gameWinOver = false;
        timer = 0;
        WinMaxSpeed();

        // Timer start
        StartCoroutine(Timer());
    }

    void Update()
    {
        // Show speed
        speedText.text = speed.ToString("f0");
        // Speed 600 fills three quarters of the image, so 300 fills 0.375; speeds above 600
        // overfill and are clamped by the fill amount range.
        speedImage.fillAmount = (speed / 600f) * 0.75f;
    }

    IEnumerator ShowTutorial()
    {
        tutorialGo.SetActive(true);
        yield return new WaitForSecondsRealtime(3f);
        tutorialGo.SetActive(false);
        Time.timeScale = 1f;
    }

    private void WinMaxSpeed()
    {
        if (SaveManager.Instance.state.playMode == 0)
        {
            if (SaveManager.Instance.state.playerLevel < 12)
            {
                // Levels below 12 add 25 per level to 325, so level 1 gives 350 and level 11 gives
                // 600, the same as the cap used from level 12 on.
                winMaxSpeed = 325 + SaveManager.Instance.state.playerLevel * 25;
            }
            else
            {
                // From level 12 on the maximum is 600
                winMaxSpeed = 600f;
            }
        }
        else if (SaveManager.Instance.state.playMode == 1)
        {
            // Survival mode -> 600
            winMaxSpeed = 600f;
        }
    }

    IEnumerator Timer()
    {
        // The first tick happens at once, so the text shows 1 SEC. as soon as the round starts.
        timer++;
        timerText.text = timer.ToString() + " SEC.";
        yield return new WaitForSeconds(1f);
        if (!gameWinOver)
        {
            // Each tick starts the next one, so the count stops one second after gameWinOver turns
            // true.
            StartCoroutine(Timer());
        }
    }

    private IEnumerator MusicFade(float start, float end)
    {
        var timer = 0f;
        while (timer < 1f)
        {
            timer += Time.deltaTime;
            // The fade always takes about one second of scaled time, because timer runs from 0 to
            // 1 and is used as the lerp factor.
            music.volume = Mathf.Lerp(start, end, timer);
            yield return null;
        }
        // Sets the exact end volume, since the last step can overshoot past 1.
        music.volume = end;
    }

    // Game Over (resume) trigger from other scripts
    public void OnGameOver()
    {
        // Win and loss share one flag, so whichever comes first is the only one passed on to the
        // end screen.
        if (!gameWinOver)
        {
            gameWinOver = true;

            StartCoroutine(MusicFade(0.5f, 0f));
            gameOverSound.Play();
            GameOver.instance.OnGameOver();
        }
    }

    // Game Win trigger from other scripts
    public void OnGameWin()
    {
        if (!gameWinOver)
        {
            gameWinOver = true;

            StartCoroutine(MusicFade(0.5f, 0f));
            GameOver.instance.OnGameWin();
        }
    }
}
