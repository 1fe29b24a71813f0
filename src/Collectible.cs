/*
 * Pickups that grow in from zero scale when enabled and destroy themselves when they touch the
 * player, by trigger or by collision. On pickup a general event first carries the type and
 * position, then a type-specific event fires. A static list tracks every enabled collectible,
 * giving a live count and letting DestroyAll clear them all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Payload of the general collection event, holding the type and the world position at pickup.
/// </summary>
public class CollectionInfo
{
    public Collectible.Type type;
    public Vector3 position;

    public CollectionInfo(Collectible.Type type, Vector3 position)
    {
        this.type = type;
        this.position = position;
    }
}

public class Collectible : MonoBehaviour
{
    public float appearTime;
    public Type type;

    /// <summary>
    /// Captured in Awake so the grow-in always targets the scale the object had when it woke.
    /// </summary>
    Vector3 startScale;
    private static List<Collectible> list;

    public enum Type
    {
        coin,
        gem,
        physicsCoin
    }

    public delegate void CollectibleEvent(CollectionInfo info);
    public static event CollectibleEvent e_Collected;

    public delegate void ColEvent();
    public static event ColEvent e_coinCollected;
    public static event ColEvent e_physicsCoinCollected;
    public static event ColEvent e_gemCollected;

    /// <summary>
    /// Number of currently enabled collectibles, or zero before any has been enabled.
    /// </summary>
    public static int count
    {
        get
        {
            if (list != null)
            {
                return list.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    void Awake()
    {
        startScale = transform.localScale;
    }

    void OnEnable()
    {
        if (list == null)
        {
            list = new List<Collectible>();
        }

        // Registration follows the enabled state, so disabled or destroyed collectibles drop out
        // of the count.
        list.Add(this);
        StartCoroutine(Appear());
    }
    void OnDisable()
    {
        list.Remove(this);
    }

    IEnumerator Appear()
    {
        float timer = 0f;

        // Scale rises linearly from zero: with appearTime 0.5 and the timer at 0.25, the scale is
        // half of startScale. The assignment after the loop snaps to the exact scale, since the
        // last step can stop short of it.
        while (timer <= appearTime)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, startScale, timer / appearTime);
            timer += Time.deltaTime;
            yield return null;
        }

        transform.localScale = startScale;
    }

    void OnTriggerEnter2D(Collider2D col){
        if(col.CompareTag("Player"))
        {
            if (e_Collected != null)
            {
                // Listeners get the general event before the type-specific one.
                e_Collected(new CollectionInfo(type, transform.position));

            }

            switch(type)
            {
                case Type.coin:
                    if (e_coinCollected != null)
                    {
                        e_coinCollected();
                    }
                        break;
                case Type.physicsCoin:
                    if (e_physicsCoinCollected != null)
                    {
                        e_physicsCoinCollected();
                    }
                        break;
                case Type.gem:
                    if (e_gemCollected != null)
                    {
                        e_gemCollected();
                    }
                        break;
            }

            // Destroying the object triggers OnDisable, which removes this collectible from the
            // list.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// On a solid collision each type raises its own event, as on a trigger.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (e_Collected != null)
            {
                e_Collected(new CollectionInfo(type, transform.position));

            }

            if (type == Type.coin)
            {
                if (e_coinCollected != null)
                {
                    e_coinCollected();
                }

            }
            else if (type == Type.physicsCoin)
            {
                if (e_physicsCoinCollected != null)
                {
                    e_physicsCoinCollected();
                }
            }
            else
            {
                if (e_gemCollected != null)
                {
                    e_gemCollected();
                }
            }

            Destroy(gameObject);
        }
    }




    public static void DestroyAll()
    {
        if (list != null)
        {
            // Each registered object is destroyed, and its entry leaves the list through OnDisable
            // once destruction takes effect.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Destroy(list[i].gameObject);
            }
        }
    }



}
