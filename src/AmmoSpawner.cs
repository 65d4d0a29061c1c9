/*
 * Spawns a burst of ammo pickups from the pool, choosing prefabs whose ammo type matches a weapon
 * the player carries, then knocks nearby rigidbodies outward and despawns this spawner. The choice
 * loop rerolls once per frame until a match is found, so the spawning can be spread over several
 * frames.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using MovementEffects;

public class AmmoSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] ammoPrefab;
    [SerializeField] private LayerMask spawnMask;
    [SerializeField] private int numberToSpawn = 4;
    [SerializeField] private int variation = 2;
    [SerializeField] private float spawnForce = 10f;

    public void SpawnAmmo()
    {
        Timing.RunCoroutine(Ammo());
    }

    private IEnumerator<float> Ammo()
    {
        PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        // The integer Random.Range excludes its upper bound, so with 4 and 2 this gives 2 to 5
        // pickups.
        int spawn = numberToSpawn + Random.Range(-variation, variation);

        int spawnPrefab = Random.Range(0, ammoPrefab.Length);

        for (int i = 0; i < spawn; i++)
        {
            while(true)
            {
                if(player.secondWeapon)
                {
                    // Ammo type 3 on the held weapons accepts any prefab; otherwise the prefab's
                    // type must equal one of the weapons' types.
                    if (player.firstWeapon.ammoTypeInt == 3 && player.secondWeapon.ammoTypeInt == 3 || (ammoPrefab[spawnPrefab].GetComponent<Pickup_Ammo>().ammoTypeInt == player.firstWeapon.ammoTypeInt || 
                        ammoPrefab[spawnPrefab].GetComponent<Pickup_Ammo>().ammoTypeInt == player.secondWeapon.ammoTypeInt))
                    {
                        break;
                    }
                }
                else
                {
                    if (player.firstWeapon.ammoTypeInt == 3 || ammoPrefab[spawnPrefab].GetComponent<Pickup_Ammo>().ammoTypeInt == player.firstWeapon.ammoTypeInt)
                    {
                        break;
                    }
                }

                spawnPrefab = Random.Range(0, ammoPrefab.Length);

                yield return 0f;
            }

            // Each pickup appears one unit up and within one unit on x and z.
            Vector3 randomPos = transform.position + Vector3.up;
            randomPos.x += Random.Range(-1f, 1f);
            randomPos.z += Random.Range(-1f, 1f);

            PoolManager.Pools["PoolManager"].Spawn(ammoPrefab[spawnPrefab], randomPos, Quaternion.identity);
        }
        yield return Timing.WaitForSeconds(0.05f);
        
        Collider[] colliders = Physics.OverlapSphere(transform.position, 5f, spawnMask);

        foreach(Collider col in colliders)
        {
            if(col.GetComponent<Rigidbody>())
            {
                // The explosion radius is 2, so bodies found between 2 and 5 units away get no
                // push.
                col.GetComponent<Rigidbody>().AddExplosionForce(spawnForce, transform.position, 2f, 0.3f);
            }
        }
        
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
