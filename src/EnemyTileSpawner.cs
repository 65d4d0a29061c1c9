/*
 * Rolls a random set of enemies and ground points in Start, then spawns them as children the first
 * time the player enters a trigger sphere added at runtime. The queue is filled before any trigger
 * can fire and is emptied after spawning, so each tile spawns at most once. Enemies count against
 * the level cap when queued, not when instantiated.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTileSpawner : MonoBehaviour
{
    [HideInInspector]
    public static int spawnChance = 30;

    private bool alreadySpawned;
    private float spawnRange = 40;

    private List<GameObject> spawnListObject = new List<GameObject>();
    private List<Vector3> spawnListLocation = new List<Vector3>();

    [SerializeField]
    private int spawnNumber = 2;

    [SerializeField]
    private LayerMask spawnMask;

    [SerializeField]
    // These are to ensure the meshes don't spawn in the ground when a mesh is convex
    private float spawnOffsetY;

    private LevelManager level;

    private void Start()
    {
        level = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
        spawnRange = Camera.main.GetComponent<CameraController>().maxZoom * 1.1f;
        SphereCollider newTrigger = gameObject.AddComponent<SphereCollider>();
        newTrigger.isTrigger = true;
        // Example: a maxZoom of 30 gives spawnRange 33 and a trigger radius of 43.
        newTrigger.radius = spawnRange + 10;
        newTrigger.center = Vector3.zero;

        QueueEnemies();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!alreadySpawned && other.CompareTag("Player"))
        {
            SpawnEnemies();
        }
    }

    private void SpawnEnemies()
    {
        alreadySpawned = true;

        for (int i = 0; i < spawnListObject.Count; i++)
        {
            Instantiate(spawnListObject[i], spawnListLocation[i], Quaternion.Euler(new Vector3(0, Random.Range(0f, 359f), 0)), transform);
        }

        spawnListObject.Clear();
        spawnListLocation.Clear();
    }

    private void QueueEnemies()
    {
        // get some randomness to it
        int spawnNum = Random.Range(0, spawnNumber + 1);
        // The integer Random.Range excludes its upper bound, so with spawnNumber 2 this leaves 0,
        // 1 or 2 attempts, each equally likely.
        spawnNum = spawnNumber - spawnNum;

        for (int i = 0; i < spawnNum; i++)
        {
            Collider col = GetComponent<Collider>();
            Vector3 spawnPos = transform.position;
            // Positions fall within a quarter of the collider's half-size on each horizontal axis.
            spawnPos.x += Random.Range(-col.bounds.extents.x / 4.0f, col.bounds.extents.x / 4.0f);
            spawnPos.z += Random.Range(-col.bounds.extents.z / 4.0f, col.bounds.extents.z / 4.0f);
            // Starting 10 above and casting 20 down finds ground within 10 units above or below
            // the tile's height.
            spawnPos.y += 10;

            int rand = Random.Range(0, 100);
            // The roll is 0 to 99, so a spawnChance of 30 passes about 30% of the time.
            if (rand < spawnChance && spawnNum > 0)
            {
                RaycastHit hit;
                if (Physics.Raycast(spawnPos, Vector3.down, out hit, 20, spawnMask))
                {
                    Vector3 hitLoc = hit.point;
                    hitLoc.y += spawnOffsetY;

                    // this stops the game adding too many enemies within the level
                    if(level.spawnedEnemies < level.maxEnemiesToSpawn)
                    {
                        // Both the global and the level counters rise here, even though the enemy
                        // only appears once the player arrives.
                        GlobalManager.instance.levelEnemyCount++;
                        level.spawnedEnemies++;
                        spawnListObject.Add(level.enemyLevelPool[Random.Range(0, level.enemyLevelPool.Length)]);
                        spawnListLocation.Add(hitLoc);
                    }
                }
            }
            else
            {
                spawnChance += 5;
            }
        }
    }
}
