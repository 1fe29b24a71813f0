/*
 * Spawns obstacles in timed waves and destroys any obstacle that enters this object's trigger.
 * SpawnCurrentWave or StartSpawningWave starts one repeating coroutine per ObstacleInfo in the
 * wave and marks the controller Active. While Active, Update adds to waveTimer and calls NextWave
 * once it passes the current wave's length, which restarts spawning with the next wave's routines.
 * Each routine places an obstacle just outside the level bounds, points it inward and raises
 * e_spawnObstacle. StopObstacleCoroutines halts all routines and the timer, while Reset only
 * rewinds the wave index and timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleSpawnController : MonoBehaviour
{
    /// <summary>
    /// Distance pushed outward past the level edge, so obstacles appear beyond the chosen bound
    /// rather than on it.
    /// </summary>
    public float distanceFromBounds;
    public WaveInfo[] spawnWaves;

    public Transform bottomLeft;
    public Transform topLeft;
    public Transform bottomRight;
    public Transform topRight;

    public float cloudSpawnRate;

    private float waveTimer;
    private int currentWaveNo;
    /// <summary>
    /// Handles of the running spawn routines, kept so a new wave or StopObstacleCoroutines can halt
    /// them; the list is created on the first StartSpawningWave.
    /// </summary>
    private List<Coroutine> obstacleRoutines;

    /// <summary>
    /// This is a delegate that sends out messages whenever an Obstacle is spawned.
    /// </summary>
    /// <param name="spawnedObs">The Obstacle that is spawned from this spawn controller.</param>
    public delegate void SpawnEvent(Obstacle spawnedObs);
    /// <summary>
    /// Static, so subscribers hear spawns from any controller instance; it is raised once per
    /// spawned obstacle, after its direction is set.
    /// </summary>
    public static event SpawnEvent e_spawnObstacle;

    /// <summary>
    /// Used to determine whether the spawner is active or inactive.
    /// </summary>
    public enum State
    {
        Inactive,
        Active
    }

    /// <summary>
    /// The current state of the Obstacle Spawn Controller, to see if it is active or inactive
    /// </summary>
    public State currentState
    {
        get;
        private set;
    }

    private WaveInfo currentWave
    {
        get
        {
            // Indices past the end resolve to the last wave, so spawnWaves needs at least one
            // entry.
            if (currentWaveNo >= spawnWaves.Length)
            {
                return spawnWaves[spawnWaves.Length - 1];
            }
            else
            {
                return spawnWaves[currentWaveNo];
            }
        }
    }

    void Start()
    {
        currentState = State.Inactive;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        //HERE WE DESTROY ANY OBSTACLE THAT ENTERS THE COLLIDER! :D
        Obstacle obstacle = col.GetComponent<Obstacle>();
        if (obstacle != null)
        {
            obstacle.Destroy();
        }
    }

    void Update()
    {
        if (currentState == State.Active)
        {
            // waveTimer is not reset between waves, so each length is measured from Reset: with
            // lengths 10 and 25, wave 0 ends after 10 seconds and wave 1 after 15 more. At the
            // last wave NextWave does nothing, so spawning goes on with that wave.
            if (waveTimer > currentWave.length)
            {
                NextWave();
            }

            waveTimer += Time.deltaTime;
        }
    }

    public void SpawnCurrentWave()
    {
        StartSpawningWave(currentWave);
    }

    public void StartSpawningWave(WaveInfo thisWave)
    {
        if (obstacleRoutines == null)
        {
            obstacleRoutines = new List<Coroutine>();
        }

        if (obstacleRoutines.Count > 0)
        {
            // Stopping sets the state to Inactive, so this must run before the Active assignment
            // below.
            StopObstacleCoroutines();
        }

        currentState = State.Active;
        for (int i = 0; i < thisWave.obstacles.Length; i++)
        {
            Coroutine coroutine = StartCoroutine(ObstacleSpawnRoutine(thisWave.obstacles[i]));
            obstacleRoutines.Add(coroutine);
        }
    }

    /// <summary>
    /// Stops all the obstacle routines within the obstacleRoutines list variable
    /// </summary>
    public void StopObstacleCoroutines()
    {
        currentState = State.Inactive;
        while (obstacleRoutines.Count > 0)
        {
            Coroutine coroutine = obstacleRoutines[0];
            obstacleRoutines.Remove(coroutine);
            StopCoroutine(coroutine);
        }
    }

    public void NextWave()
    {
        if (currentWaveNo < spawnWaves.Length - 1)
        {
            currentWaveNo++;
            StartSpawningWave(currentWave);
        }
    }

    /// <summary>
    /// Running routines and the current state are left as they are; calling SpawnCurrentWave
    /// afterwards starts again from wave 0.
    /// </summary>
    public void Reset()
    {
        currentWaveNo = 0;
        waveTimer = 0f;
    }

    private IEnumerator ObstacleSpawnRoutine(ObstacleInfo info)
    {
        while (true)
        {
            // The wait comes first, so each obstacle type first appears frequency seconds after
            // the wave starts and then every frequency seconds.
            yield return new WaitForSeconds(info.frequency);
            Vector3 spawnPosition = Vector3.zero;
            if (info.spawnFromBottom)
            {
                // A random point along the bottom edge, then moved below it; the obstacle is sent
                // upward into view.
                spawnPosition = Vector3.Lerp(LevelBounds.BottomLeft(), LevelBounds.BottomRight(), Random.value);
                spawnPosition += Vector3.down * distanceFromBounds;
                GameObject thisObstacle = Instantiate(info.prefab, spawnPosition, Quaternion.identity);
                // The prefab must carry an Obstacle component, since SetDirection is called on the
                // result directly.
                Obstacle obstacle = thisObstacle.GetComponent<Obstacle>();
                obstacle.SetDirection(Direction.up);
                if (e_spawnObstacle != null)
                {
                    e_spawnObstacle(obstacle);
                }
            }
            else
            {
                // Random.value lies in 0..1, giving about an even chance of each side; an obstacle
                // placed on the left is sent right, and one on the right is sent left.
                bool spawnLeft = Random.value > 0.5;
                if (spawnLeft)
                {
                    spawnPosition = Vector3.Lerp(LevelBounds.BottomLeft(), LevelBounds.TopLeft(), Random.value);
                    spawnPosition += Vector3.left * distanceFromBounds;
                }
                else
                {
                    spawnPosition = Vector3.Lerp(LevelBounds.BottomRight(), LevelBounds.TopRight(), Random.value);
                    spawnPosition += Vector3.right * distanceFromBounds;
                }
                GameObject thisObstacle = Instantiate(info.prefab, spawnPosition, Quaternion.identity);
                Obstacle obstacle = thisObstacle.GetComponent<Obstacle>();
                obstacle.SetDirection(spawnLeft ? Direction.right : Direction.left);
                if (e_spawnObstacle != null)
                {
                    e_spawnObstacle(obstacle);
                }
            }
        }
    }

    [System.Serializable]
    public class WaveInfo
    {
        /// <summary>
        /// Compared with the running waveTimer, in seconds.
        /// </summary>
        public int length;
        public ObstacleInfo[] obstacles;
    }

    [System.Serializable]
    public class ObstacleInfo
    {
        public GameObject prefab;
        public float frequency;
        public bool spawnFromBottom;
    }
}
