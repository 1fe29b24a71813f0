using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lifetime : MonoBehaviour
{
    // gameobject will destroy itself after a certain seconds,or call the Obstacle's Destroy() function

    public float duration;

    void Start ()
    {
        StartCoroutine(LifetimeRoutine());
	}

    IEnumerator LifetimeRoutine ()
    {
        // WaitForSeconds counts scaled time, so a timeScale of 0 also pauses this countdown.
        yield return new WaitForSeconds(duration);
        // An Obstacle is removed through its own Destroy() rather than by destroying the object
        // directly.
        Obstacle obstacle = GetComponent<Obstacle>();
        if (obstacle != null)
        {
            obstacle.Destroy();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
