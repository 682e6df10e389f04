/*
 * Each time an obstacle is enabled, it is placed at random at minus or plus xPos on local x,
 * keeping its y and z.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public float xPos = 1.5f;

    float currentXPos = 1.5f;

    public void OnEnable()
    {
        // Random.Range with int arguments returns 0 to 99, so the test below 50 gives an even
        // split between the two sides.
        float rand = Random.Range(0, 100);

        if (rand < 50)
        {
            currentXPos = -xPos;
        }
        else
        {
            currentXPos = xPos;
        }

        transform.localPosition = new Vector3(currentXPos, transform.localPosition.y, transform.localPosition.z);
    }
}
