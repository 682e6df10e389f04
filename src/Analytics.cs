/*
 * Keeps a count per event name in a remote leaderboard service. UpdateData reads the event's
 * current count, adds one and writes the result back. Update also fires two one-off events after 5
 * and 10 minutes of unscaled running time. A single instance persists across scenes so other
 * components can call UpdateData through instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics instance;
    private string privateCode = "YOUR_DREAMLO_PRIVATE_CODE";
    private string publicCode = "YOUR_DREAMLO_PUBLIC_CODE";
    public string webURL = "http://dreamlo.com/lb/";
    bool mins5;
    bool mins10;

    float timer;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        mins5 = false;
        mins10 = false;
    }

    private void Update()
    {
        // Unscaled time keeps counting while Time.timeScale is 0, so paused time counts toward the
        // milestones.
        timer += Time.unscaledDeltaTime;

        // timer is in seconds, so 300 is 5 minutes and 600 is 10, and each flag makes its
        // milestone report only once.
        if (timer >= 300 && !mins5)
        {
            mins5 = true;
            UpdateData("Mins5");
        }

        if (timer >= 600 && !mins10)
        {
            mins10 = true;
            UpdateData("Mins10");
        }
    }

    // Use this for initialization
    void Start()
    {
        UpdateData("AppStartedAndroid");
    }

    public void UpdateData(string s)
    {
        StartCoroutine(DownloadData(s));
    }

    IEnumerator UploadData(string s,int i)
    {
        // Writes the new count as the entry's score, with the event name URL-escaped into the
        // path.
        WWW www = new WWW(webURL + privateCode + "/add/" + WWW.EscapeURL(s) + "/" + i);
        yield return www;
    }

    IEnumerator DownloadData(string s)
    {
        int i = 0;
        WWW www = new WWW(webURL + publicCode + "/pipe-get/" + s);
        yield return www;
        // A network error ends the coroutine, so that event is not counted at all.
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        // An empty body means the event has no entry yet, so its count starts at 1.
        if (www.text == string.Empty)
        {
            i = 1;
        }
        else if (string.IsNullOrEmpty(www.error))
        {
            // The second '|' field is the stored count; for example, if that field reads 4, then 5
            // is uploaded.
            string[] lines = www.text.Split(new char[] { '|' });
            i = int.Parse(lines[1]);
            i++;
        }

        StartCoroutine(UploadData(s, i));
    }
}
