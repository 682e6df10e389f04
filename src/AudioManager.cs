/*
 * Holds the click, win and loss audio sources behind a static instance that the last copy to wake
 * overwrites.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public static AudioManager instance;

    public AudioSource buttonClick;

    public AudioSource gameWin;

    public AudioSource gameLost;

    private void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
		
	}
}
