/*
 * Splits an ego total among eight pooled pickups scattered around this point, then after a short
 * wait pushes nearby rigidbodies outward and returns the spawner to the pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using MovementEffects;

public class EgoSpawner : MonoBehaviour
{
    [SerializeField] private GameObject egoPrefab;

    [SerializeField] private LayerMask spawnMask;
    [SerializeField] private float spawnForce = 10f;

    public void SpawnEgo(int totalEgoWorthToSpawn)
    {
        // Integer division, so a total of 20 gives each of the eight pickups 2, which is 16 in
        // all.
        int spawnedEgo = totalEgoWorthToSpawn / 8;

        for (int i = 0; i < 8; i++)
        {
            Vector3 randomPos = transform.position + Vector3.up;
            randomPos.x += Random.Range(-1f, 1f);
            randomPos.z += Random.Range(-1f, 1f);

            Transform egoSpawn = PoolManager.Pools["PoolManager"].Spawn(egoPrefab, randomPos, Quaternion.identity);
            egoSpawn.GetComponent<Pickup_Ego>().SpawnEgo(spawnedEgo);
        }

        Timing.RunCoroutine(Ego());
    }

    private IEnumerator<float> Ego()
    {
        yield return Timing.WaitForSeconds(0.05f);

        Collider[] colliders = Physics.OverlapSphere(transform.position, 5f, spawnMask);

        foreach (Collider col in colliders)
        {
            if (col.GetComponent<Rigidbody>())
            {
                // Only bodies within the 2 unit explosion radius are pushed, though the overlap
                // reaches 5.
                col.GetComponent<Rigidbody>().AddExplosionForce(spawnForce, transform.position, 2f, 0.3f);
            }
        }

        PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
