/*
 * Scatters collectible prefabs once at start. For each configured type it instantiates that many
 * copies at random points in a rectangle centred on this object and at its height, and parents
 * them to parentObject when one is set. Each spawned Collectible's Start then records that spot as
 * its reset position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawner : MonoBehaviour
{
    [System.Serializable]
    public class CollectibleSpawnData
    {
        public GameObject collectiblePrefab;
        public int numberOfItemsToSpawn = 100;
    }

    public List<CollectibleSpawnData> collectibleTypes;

    public Vector3 spawnAreaSize = new Vector3(100f, 1f, 100f);

    [Header("Parent Object")]
    public Transform parentObject;

    void Start()
    {
        SpawnAllItems();
    }

    void SpawnAllItems()
    {
        foreach (CollectibleSpawnData data in collectibleTypes)
        {
            SpawnItems(data.collectiblePrefab, data.numberOfItemsToSpawn);
        }
    }

    void SpawnItems(GameObject prefab, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Offsets span half the area each way, e.g. a size of 100 puts x and z within ±50 of
            // this object; y is not randomized.
            Vector3 spawnPos = new Vector3(
                transform.position.x + Random.Range(-spawnAreaSize.x / 2, spawnAreaSize.x / 2),
                transform.position.y,
                transform.position.z + Random.Range(-spawnAreaSize.z / 2, spawnAreaSize.z / 2)
            );

            GameObject spawnedItem = Instantiate(prefab, spawnPos, Quaternion.identity);

            if (parentObject != null)
            {
                spawnedItem.transform.parent = parentObject;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0f, 1f, 0f, 0.5f);
        Gizmos.DrawCube(transform.position, spawnAreaSize);
    }
}
