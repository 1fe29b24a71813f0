using UnityEngine;

public class SpawnPrefab : MonoBehaviour {

    /// <summary>
    /// The spawn prefab.
    /// </summary>
    public GameObject spawnPrefab;

    /// <summary>
    /// The Gameobject spawned.
    /// </summary>
    private GameObject spawned;
	
    public void Spawn()
    {
        // One unit back on z puts the copy in front of this object for a camera looking down +z.
        Instantiate(spawnPrefab, transform.position + Vector3.back, Quaternion.identity);
    }
}
