/*
 * Each tile rolls once, half a second after Start, whether to place an ammo crate; a miss raises
 * the static spawnChance shared by every tile, so later tiles become likelier to succeed. On
 * success it spends about a second sampling random ground points on the tile and places a crate at
 * the first clear layer 8 point, provided LevelManager's crate count is below its limit.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using MovementEffects;

public class AmmoCrateTileSpawner : MonoBehaviour
{
    [HideInInspector] public static int spawnChance = 60; //Starts at global spawn chance, updates every time an ammo crate fails to spawn.

	[SerializeField] private GameObject ammoCrate;

	[SerializeField] LayerMask spawnMask;//Raycast mask - purely for its raycasting down to floor
    [SerializeField] LayerMask sphereCheckMask;

    [SerializeField] private float spawnOffsetY;

    LevelManager level;
	
	void Start()
	{
        level = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();

        Timing.RunCoroutine(SpawnCrate());		
	}

	IEnumerator<float> SpawnCrate()
	{
        yield return Timing.WaitForSeconds(0.5f);

		// Gives 0 to 99, so spawnChance 60 succeeds 60 times in 100; after two misses it reaches
		// 100 and every later roll succeeds.
		int randomChance = Random.Range(0, 100);

        if (randomChance < spawnChance)
        {
            float safeTimer = 1f;

            while (safeTimer > 0f)
            {
                safeTimer -= Time.deltaTime;

                // Samples inside a sphere of the collider's x extent, then lifts the point 10
                // units so the 20 unit downward ray starts above the floor.
                Vector3 checkPos = ((transform.position) + (Random.insideUnitSphere * GetComponent<Collider>().bounds.extents.x)) + (Vector3.up * 10f);

                RaycastHit spawnHit;

                if (Physics.Raycast(checkPos, -Vector3.up, out spawnHit, 20f, spawnMask))
                {
                    if (spawnHit.transform.gameObject.layer == 8 && !Physics.CheckSphere(spawnHit.point, 2f, sphereCheckMask))
                    {
                        Vector3 finalPos = new Vector3(spawnHit.point.x, spawnHit.point.y + spawnOffsetY, spawnHit.point.z);

                        if (level.spawnedAmmoCrates < level.ammoCratesToSpawn)
                        {
                            Instantiate(ammoCrate, finalPos, Quaternion.Euler(new Vector3(0f, Random.Range(0f, 359f), 0f)), this.transform);
                            level.spawnedAmmoCrates++;

                            yield break;
                        }
                    }

                    // A second frame passes here, so it is counted too.
                    safeTimer -= Time.deltaTime;
                    yield return 0f;
                }

                yield return 0f;
            }
        }
        else
        {
            spawnChance += 20;
        }
	}
}
