/*
 * Shows the saved player level in a UI text, zero-padded to two digits, so level 7 reads "LEVEL
 * 07".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetProfileValues : MonoBehaviour
{
    public static SetProfileValues instance;

    public Text levelText;
    public Text coinsText;


    void Awake()
    {
        instance = this;
    }

    IEnumerator Start ()
    {
       // The first fill comes a quarter second after Start, and SaveManager's UpdateState and
       // Reset refresh it after that.
       yield return new WaitForSeconds(0.25f);

        SetValues();
    }
	
    public void SetValues()
    {
        levelText.text = "LEVEL " + SaveManager.Instance.state.playerLevel.ToString("00");
    }
}
