/*
 * After an initial delay, fires one coin per listed direction from this object's position, pushing
 * each with an impulse. It repeats every frequency seconds until the duration has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinRepeater : MonoBehaviour
{
    public GameObject prefab;
    public Vector2[] directions;
    public float frequency;


    public float delay;
    public float duration;


    void FireCoin(Vector2 direction)
    {
        GameObject g = Instantiate(prefab, transform.position, Quaternion.identity);
        g.GetComponent<Rigidbody2D>().AddForce(direction, ForceMode2D.Impulse);
    }

    IEnumerator SpawnRoutine()
    {
        yield return new WaitForSeconds(delay);

        var startTime = Time.time;

        // The duration is checked before each wait, so the last burst can land up to one frequency
        // interval after the duration has passed.
        while (Time.time - startTime < duration)
        {
            yield return new WaitForSeconds(frequency);
            for (int i = 0; i < directions.Length; i++)
            {
                FireCoin(directions[i]);
            }
        }

    }

    void Start()
    {
        StartCoroutine(SpawnRoutine());
    }
}
