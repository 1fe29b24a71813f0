/*
 * Destroys any object entering this trigger, whatever its tag.
 */
using UnityEngine;

public class Destructor : MonoBehaviour
{
    void OnTriggerEnter2D (Collider2D col)
    {
        Destroy(col.gameObject);
    }
}
