using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : Movement
{
    /// <summary>
    /// Shared across all obstacles. Obstacles with persistsThroughGames are never added, so Count
    /// and DestroyAll ignore them.
    /// </summary>
    private static List<Obstacle> obstacles;

    public float waitBeforeMove;
    [Range(0f, 1f)]
    public float speedVariance;
    public float verticalMoveOffset;

    public bool bouncy;
    public bool destroyOnBounce; //Will the obstacle destroy itself after being bumped?
    public bool destroysBalloons; //Will the obstacle destroy any balloons it comes in contact with?

    public bool spawnPrefabOnBounce; //Will the obstacle spawn a prefab after being bumped?
    public bool spawnPrefabOnDestroy; //Will the obstacle spawn a prefab after destroying itself?

    public bool persistsThroughGames;

    public ObstacleType type;

    private SpriteRenderer spriteRenderer;
    private CloudTransform cloudTransform;

    private float actualSpeed;

    private Transform detachObject;

    private Vector2 velocityCache;

    /// <summary>
    /// This property returns the current count of obstacles within a level.
    /// </summary>
    public static int Count
    {
        get
        {
            if (obstacles != null)
            {
                return obstacles.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    void OnEnable()
    {
        if (obstacles == null)
        {
            obstacles = new List<Obstacle>();
        }

        if (!persistsThroughGames)
        {
            obstacles.Add(this);
        }

        // Picks a random speed within a band around MoveSpeed. For example, MoveSpeed 4 and
        // speedVariance 0.25 give a value between 3 and 5.
        actualSpeed = Random.Range(MoveSpeed - (MoveSpeed * speedVariance), MoveSpeed + (MoveSpeed * speedVariance));
        rigidbody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        // Only kinematic bodies are moved by FixedUpdate, so the start delay only matters for
        // them.
        if (waitBeforeMove > 0f && rigidbody.isKinematic)
        {
            StartCoroutine(MoveWait());
        }

        cloudTransform = GetComponent<CloudTransform>();
    }


    private IEnumerator MoveWait()
    {
        // Holds the obstacle still by zeroing its speed, then restores the rolled speed and starts
        // its sound once the wait ends.
        float speedCache = actualSpeed;
        actualSpeed = 0f;
        yield return new WaitForSeconds(waitBeforeMove);
        actualSpeed = speedCache;

        AudioSource audioSource = GetComponent<AudioSource>();
        if(audioSource != null)
        {
            audioSource.Play();
        }
    }

    void OnDisable()
    {
        // OnEnable always runs first, so the list exists here. Removing an obstacle that was never
        // added, or was already removed by DestroyAll, simply finds nothing.
        obstacles.Remove(this);
    }

    void Update()
    {
        if (rigidbody != null)
        {
            // Caches the velocity each frame so a collision can put back the velocity from before
            // the impact.
            velocityCache = rigidbody.velocity;
        }
    }

    void FixedUpdate()
    {
        if (rigidbody != null && rigidbody.isKinematic)
        {
            //Get Direction
            Vector2 direction = MoveDirection(moveDirection);
            // The offset is added after the direction is taken and is not normalised. For example,
            // (1,0) with an offset of 0.5 moves about 1.12 times actualSpeed.
            direction = new Vector2(direction.x, direction.y + verticalMoveOffset);
            //Move to Position
            rigidbody.MovePosition(rigidbody.position + (direction * actualSpeed * Time.deltaTime));
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        Obstacle obstacle = col.gameObject.GetComponent<Obstacle>();
        if (obstacle != null)
        {
            // An obstacle whose type is the enum's zero value is destroyed by any obstacle it
            // touches.
            if (obstacle.type == default(ObstacleType))
            {
                obstacle.Destroy();
            }
            else if (destroysBalloons && obstacle.type == ObstacleType.balloon)
            {
                obstacle.Destroy();
            }
        }

        // Anything tagged Cloud must carry an Obstacle. This obstacle gets its cached velocity
        // back, so the hit does not change its course.
        if (col.gameObject.CompareTag("Cloud"))
        {
            col.gameObject.GetComponent<Obstacle>().Destroy();
            rigidbody.velocity = velocityCache;
        }
    }

    /// <summary>
    /// Sets the parent of the GameObject passed in to this Obstacle.
    /// </summary>
    /// <param name="newObject"></param>
    public void AddDetachObject(Transform newObject)
    {
        newObject.SetParent(transform);
        detachObject = newObject;
    }

    /// <summary>
    /// Returns true if the Obstacle is visible from the camera
    /// </summary>
    /// <returns></returns>
    public bool IsVisible()
    {
        if (spriteRenderer != null)
        {
            return spriteRenderer.isVisible;
        }
        return false;
    }

    /// <summary>
    /// Removes the parent on the detatch object if this Obstacle is the object's current parent
    /// </summary>
    public void DetachObject()
    {
        // Only detaches while this obstacle is still the parent, so an object that was re-parented
        // elsewhere is left alone.
        if (detachObject != null && detachObject.parent == transform)
        {
            detachObject.SetParent(null);
        }
    }

    public void Bounce()
    {
        if (spawnPrefabOnBounce)
        {
            SpawnPrefab prefabSpawner = GetComponent<SpawnPrefab>();
            if (prefabSpawner != null)
            {
                prefabSpawner.Spawn();
            }
        }

        if (cloudTransform != null)
        {
            cloudTransform.Transform(true);
        }

        // Destroy runs last so the spawn and cloud transform still happen on a destroying bounce.
        if (destroyOnBounce)
        {
            Destroy();
        }
    }

    /// <summary>
    /// Destroys the gameObject this Script is attached to.
    /// </summary>
    public void Destroy()
    {
        if (spawnPrefabOnDestroy)
        {
            SpawnPrefab prefabSpawner = GetComponent<SpawnPrefab>();
            if (prefabSpawner != null)
            {
                prefabSpawner.Spawn();
            }
        }

        // Detaches first so the attached object is not destroyed along with this obstacle.
        DetachObject();
        Destroy(gameObject);
    }

    /// <summary>
    /// Destroys all the Obstacles within the current level.
    /// </summary>
    public static void DestroyAll()
    {
        if (obstacles != null)
        {
            // Skips the spawn-on-destroy prefab. Destroy is deferred, so the later OnDisable
            // removal finds nothing to remove.
            while (obstacles.Count > 0)
            {
                obstacles[0].DetachObject();
                Destroy(obstacles[0].gameObject);
                obstacles.RemoveAt(0);
            }
        }
    }

    void OnDestroy()
    {
        // Covers destruction that does not go through Destroy(), such as scene unloads or despawn
        // volumes.
        DetachObject();
    }
}
