/*
 * Lays track segments from the object pool along the z axis, each one 10 units past the last. On
 * enable it resets the z position and spawns the opening segments. Later calls extend the track.
 * The win variant places one finish segment and then empty ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentSpawner : MonoBehaviour
{
    public static EnvironmentSpawner instance;

    public int startSpawnNumbers = 5;

    public float originalzPos = 8f;

    public float zPos = 8f;

    bool winEnvironment;

    // Use this for initialization
    void Awake ()
    {
        instance = this;
	}

    void Start()
    {
       
    }

    private void OnEnable()
    {
        StartCoroutine(InitCo());

    }

    IEnumerator InitCo()
    {
        // Spawning waits two frames after enable.
        yield return null;

        yield return null;

        winEnvironment = false;

        // With the defaults, the five opening segments land at z = 18, 28, 38, 48 and 58.
        zPos = originalzPos;

        for (int i = 0; i < startSpawnNumbers; i++)
        {
            SpawnEnvironment();
        }
    }
    public void SpawnEnvironment()
    {
        zPos += 10;
        ObjectsPooler.instance.InstantiatePooledObject("Environment", new Vector3(0, 0, zPos), Quaternion.identity);
    }

    public void SpawnEnvironmentWin()
    {
        zPos += 10;

        // The first win call after a reset places the win segment, and every later call places an
        // empty one until InitCo clears the flag.
        if (!winEnvironment)
        {
            winEnvironment = true;
            ObjectsPooler.instance.InstantiatePooledObject("EnvironmentWin", new Vector3(0, 0, zPos), Quaternion.identity);
        }
        else
        {
            ObjectsPooler.instance.InstantiatePooledObject("EnvironmentEmpty", new Vector3(0, 0, zPos), Quaternion.identity);
        }
     
    }
}
