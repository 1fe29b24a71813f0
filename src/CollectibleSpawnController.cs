/*
 * Places coins at given or random points inside the level bounds and spawns gems just outside the
 * left or right edge, which then move back across the level. Gem spawning runs as a coroutine. It
 * waits an interval read from WebRequestManager's gemFrequency, halved when the no-ads flag is
 * set, then picks a side at random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleSpawnController : MonoBehaviour
{
    public int collectiblesInScene;
    public float minGemFrequency;
    public float maxGemFrequency;
    public float gemSpawnDistance;
    public GameObject coinPrefab;
    public GameObject gemPrefab;

    public bool spawningGems
    {
        get;
        private set;
    }

    Coroutine gemRoutine;


    void Start()
    {
        spawningGems = false;
    }

    public void SpawnCollectible(Vector3 position)
    {
        Instantiate(coinPrefab, position, Quaternion.identity);
    }

    public void SpawnCollectibleRandom()
    {
        // The random position spans the full width and height of the level rectangle given by the
        // LevelBounds corners.
        float x = Random.Range(LevelBounds.TopLeft().x, LevelBounds.TopRight().x);
        float y = Random.Range(LevelBounds.BottomLeft().y, LevelBounds.TopLeft().y);

        SpawnCollectible(new Vector3(x, y, 0));
    }

    public void FillScene()
    {
        for (int i = 0; i < collectiblesInScene; i++)
        {
            SpawnCollectibleRandom();
        }
    }

    public void SpawnGem(bool right)
    {
        Vector3 spawnTop, spawnBottom;

        if (right)
        {
            spawnTop = LevelBounds.TopRight() + Vector3.right * gemSpawnDistance;
            spawnBottom = LevelBounds.BottomRight() + Vector3.right * gemSpawnDistance;
        }
        else
        {
            spawnTop = LevelBounds.TopLeft() + Vector3.left * gemSpawnDistance;
            spawnBottom = LevelBounds.BottomLeft() + Vector3.left * gemSpawnDistance;
        }

        // Random.value, between 0 and 1, picks a height along the edge; 0.5 lands midway between
        // the bottom and top corners.
        Vector3 spawnPos = Vector3.Lerp(spawnBottom, spawnTop, Random.value);

        GameObject gem = Instantiate(gemPrefab, spawnPos, Quaternion.identity);
        // Gems spawned on the right move left and those on the left move right, so both drift
        // in across the level.
        gem.GetComponent<Movement>().SetDirection(right ? Direction.left : Direction.right);
    }

    public void StartSpawningGems()
    {
        spawningGems = true;
        // The handle is kept so StopSpawningGems can end this routine.
        gemRoutine = StartCoroutine(GemSpawnRoutine());
    }

    public void StopSpawningGems()
    {
        spawningGems = false;
        StopCoroutine(gemRoutine);
    }

    IEnumerator GemSpawnRoutine()
    {
        while(true)
        {
            // With gemFrequency 10, a no-ads player waits 5 seconds between gems instead of 10.
            yield return new WaitForSeconds(CCPlayerPrefs.GetNoAds() ? WebRequestManager.instance.gemFrequency / 2 : WebRequestManager.instance.gemFrequency);
            // Gives roughly even odds between the right and left edges.
            SpawnGem(Random.value > 0.5f);
        }
    }
}
