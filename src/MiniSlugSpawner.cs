/*
 * Drops a random number of slugs from the pool onto the ground below preset points, then returns
 * this spawner to the pool 0.05 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MovementEffects;

public class MiniSlugSpawner : MonoBehaviour
{
    [SerializeField] Transform[] spawnTransforms = null;
    [SerializeField] GameObject slugPrefab = null;
    [SerializeField] LayerMask spawnMask;

    public void SpawnSlugs()
	{
        // Integer Random.Range excludes the maximum: with 8 points this gives 2 to 8 slugs taken
        // from the first entries, and a negative result skips the loop.
        int spawnAmount = Random.Range(spawnTransforms.Length - 6, spawnTransforms.Length + 1);

        for (int i = 0; i < spawnAmount; i++)
		{
            RaycastHit groundHit;

            // A point with no ground on spawnMask within 10 units below spawns nothing.
            if (Physics.Raycast(spawnTransforms[i].position, Vector3.down, out groundHit, 10f, spawnMask))
			{
                PoolManager.Pools["PoolManager"].Spawn(slugPrefab, groundHit.point, Quaternion.Euler(new Vector3(0f, Random.Range(0f, 359f))));
            }
        }

        Timing.RunCoroutine(Slugs());
    }

    IEnumerator<float> Slugs()
	{
        yield return Timing.WaitForSeconds(0.05f);
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
