/*
 * Spawns clouds from a fixed pool at random intervals. Each round picks a random inactive
 * CloudItem, places it on a random spawn point and enables it, which starts the cloud's own
 * movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    public CloudItem[] CloudItems;
    public Transform[] SpawnPoints;
    public float SpawnMinDaley = 2f;
    public float SpawnMaxDaley = 5f;

    void Start()
    {
        if (CloudItems.Length <= 0)
        {
            return;
        }
        StartCoroutine(SpawnClouds());
    }

    private IEnumerator SpawnClouds()
    {
        while(gameObject.activeInHierarchy)
        {
            // The delay is drawn before spawning, so the first cloud appears at once and each
            // later one comes 2 to 5 s after the previous with the defaults.
            float spawnDellay = Random.Range(SpawnMinDaley, SpawnMaxDaley);
            WaitForSeconds waitSecTimer = new WaitForSeconds(spawnDellay);
            List<CloudItem> freeClouds = new List<CloudItem>();
            for (int i = 0; i < CloudItems.Length; i++)
            {
                CloudItem cloudItem = CloudItems[i];
                if (!cloudItem.IsAnabled)
                {
                    freeClouds.Add(cloudItem);
                }
            }
            if (freeClouds.Count > 0)
            {
                // Integer Random.Range excludes the upper bound, so both indices stay inside their
                // arrays.
                int randCloudIndex = Random.Range(0, freeClouds.Count);
                int randSpawnPointIndex = Random.Range(0, SpawnPoints.Length);
                CloudItem freeCloud = freeClouds[randCloudIndex];
                freeCloud.transform.position = SpawnPoints[randSpawnPointIndex].position;
                freeCloud.IsAnabled = true;
            }
            yield return waitSecTimer;
        }
    }

}
