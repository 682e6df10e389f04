/*
 * Stores player progress as an XML-serialized SaveState in PlayerPrefs under one key. SaveHelper
 * provides the generic serialize and deserialize extensions. SaveManager loads the state in Awake
 * and keeps one instance across scenes. After a change, UpdateState saves, reloads and refreshes
 * the level label. Debug keys in Update reset the save or change the level.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public static class SaveHelper
{
    public static string Serialize<T>(this T toSerialize)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        StringWriter textWriter = new StringWriter();
        xmlSerializer.Serialize(textWriter, toSerialize);
        return textWriter.ToString();
    }

    public static T Deserialize<T>(this string toDeserialize)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        StringReader textReader = new StringReader(toDeserialize);
        XmlReaderSettings settings = new XmlReaderSettings();
        // With DTD processing prohibited and no resolver set, entity and external references in
        // the stored XML are not expanded.
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        return (T)xmlSerializer.Deserialize(XmlReader.Create(textReader, settings));
    }

}

public class SaveManager : MonoBehaviour
{
    public SaveState state;

    public static SaveManager Instance { get; set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        Load();
    }

    // Use this for initialization
    void Start()
    {
        // appOpen is raised in memory only and reaches PlayerPrefs on the next Save; for example,
        // a saved count of 2 sends the event AppOpen3.
        state.appOpen++;

        Analytics.instance.UpdateData("AppOpen" + state.appOpen);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.targetFrameRate = 60;

    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            Reset();
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            state.playerLevel++;
            UpdateState();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            state.playerLevel--;
            UpdateState();
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString("system", state.Serialize());
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("system"))
        {
            // When the key is missing, a new SaveState with its field defaults is used, for
            // example level 1 and speedChallenge 350.
            state = PlayerPrefs.GetString("system").Deserialize<SaveState>();
        }
        else
        {
            state = new SaveState();
        }
    }

    public void UpdateState()
    {
        Save();
        // Reloading replaces state with a freshly deserialized object, so callers should read
        // SaveManager.Instance.state again and not keep the old reference.
        Load();
        SetProfileValues.instance.SetValues();
    }

    public void Reset()
    {
        // After the key is deleted, Load falls through to a new default SaveState.
        if (PlayerPrefs.HasKey("system"))
        {
            PlayerPrefs.DeleteKey("system");
        }
        Load();
        SetProfileValues.instance.SetValues();
    }
}

/// <summary>
/// XmlSerializer writes these public fields, and when it reads, an element that is missing keeps
/// its initializer value.
/// </summary>
public class SaveState
{
    public int appOpen;
    public int tutorialCount;
    public int besttime;
    public int tutorial;
    public int playerLevel = 1;
    public float playerColorValue = 1.5f;
    public int planeSelected = 1;
    public int trailSelected = 1;
    public bool plane11Bought;
    public bool plane12Bought;
    public bool vipPlanesBought;
    public bool removeAds;
    public float bestTopSpeed;
    public int playMode;
    public float speedChallenge = 350f;
}
