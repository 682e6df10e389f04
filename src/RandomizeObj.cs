/*
 * Each time an object is enabled, it gets a random rotation on all three axes and a random scale
 * on each axis between 1 and 1.5.
 */
using UnityEngine;

public class RandomizeObj : MonoBehaviour
{
    // Use this for initialization
    void OnEnable ()
    {
		transform.localEulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
        transform.localScale = new Vector3(Random.Range(1f, 1.5f), Random.Range(1f, 1.5f), Random.Range(1f, 1.5f));
	}
	
	
}
