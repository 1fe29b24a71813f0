/*
 * Switches storm clouds between a hazardous, bouncy state and a harmless, non-bouncy one that
 * carries a lightning child, recolouring the sprite to match. Each cloud registers itself in a
 * static list on Start, so TransformAll can flip every live cloud at once. The global canTransform
 * flag gates only the switch into the lightning state.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudTransform : MonoBehaviour
{
    public SpriteRenderer cloudSprite;
    public GameObject lightningPrefab;
    public Vector3 lightningLocalPos;
    public Color cloudTransformColour;

    private bool transformed;
    private Color defaultCloudColour;
    private Obstacle obstacle;
    private GameObject lightningObject;
    /// <summary>
    /// Shared by all instances and created by the first cloud to start.
    /// </summary>
    private static List<CloudTransform> clouds;

    public static bool canTransform = true;

    void Start()
    {
        if (clouds == null)
        {
            clouds = new List<CloudTransform>();
        }
        // Instances are added here and removed when destroyed, so the static list holds only
        // live clouds.
        clouds.Add(this);
        defaultCloudColour = cloudSprite.color;
        obstacle = GetComponent<Obstacle>();
    }

    void OnDestroy()
    {
        // A cloud destroyed before its Start may find no list yet.
        if (clouds != null)
        {
            clouds.Remove(this);
        }
    }


    public void Transform(bool b)
    {
        // Switching on requires canTransform, but switching back off is always allowed.
        if ((b && canTransform) || !b)
        {
            cloudSprite.color = b ? cloudTransformColour : defaultCloudColour;

            if (b)
            {
                lightningObject = Instantiate(lightningPrefab, transform.position, Quaternion.identity);
                lightningObject.transform.SetParent(transform);
                lightningObject.transform.localPosition = lightningLocalPos;
            }
            else
            {
                Destroy(lightningObject);
            }


            // Relies on the Obstacle component fetched in Start, whose bounce flag and hazard type
            // are rewritten on every switch.
            obstacle.bouncy = !b;
            obstacle.type = b ? ObstacleType.harmless : ObstacleType.hazard;
            transformed = b;
        }
    }

    public static void TransformAll(bool b)
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            // Skipping clouds already in the target state keeps a second lightning object from
            // being spawned over the first.
            if (clouds[i].transformed != b)
            {
                clouds[i].Transform(b);
            }
        }
    }
}
