/*
 * This component is a pooled spawner that drops one random weapon near its position. The weapon is
 * never one the player is holding. When the weapon has appeared, it pushes nearby rigidbodies
 * outward and returns itself to the pool. SpawnWeapon starts this sequence, and the coroutine does
 * the rest over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MovementEffects;

public class WeaponSpawner : MonoBehaviour
{
    [SerializeField] private LayerMask spawnMask;
    [SerializeField] private float spawnForce = 10f;

    public void SpawnWeapon()
    {
        Timing.RunCoroutine(Weapon());
    }

    IEnumerator<float> Weapon()
    {
        // The player must already hold a first weapon. Both held weapons are read through
        // weaponIndex in the loop below.
        PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        // The drop point is one unit above the spawner, shifted by up to one unit on x and z.
        Vector3 randomPos = transform.position + Vector3.up;
        randomPos.x += Random.Range(-1f, 1f);
        randomPos.z += Random.Range(-1f, 1f);

        int weaponIndexToSpawn = Random.Range(0, GlobalManager.instance.weaponsList.Length);

        // One new index is drawn per frame until it differs from every held weapon's index. With
        // one weapon held, only firstWeapon is compared.
        while (true)
        {
            if (player.secondWeapon)
            {
                if (weaponIndexToSpawn != player.firstWeapon.weaponIndex && weaponIndexToSpawn != player.secondWeapon.weaponIndex) break;
                else
                {
                    weaponIndexToSpawn = Random.Range(0, GlobalManager.instance.weaponsList.Length);
                    yield return 0f;
                }
            }

            else
            {
                if (weaponIndexToSpawn != player.firstWeapon.weaponIndex) break;
                else
                {
                    weaponIndexToSpawn = Random.Range(0, GlobalManager.instance.weaponsList.Length);
                    yield return 0f;
                }
            }
        }


        Instantiate(GlobalManager.instance.weaponsList[weaponIndexToSpawn], randomPos, Quaternion.identity);

        yield return Timing.WaitForSeconds(0.05f);

        // After 0.05 seconds the new weapon exists, so it can be pushed as well. Bodies are
        // gathered within 5 units, but AddExplosionForce with a radius of 2 fades the push to zero
        // at 2 units, lifted by an upward modifier of 0.3.
        var colliders = Physics.OverlapSphere(transform.position, 5f, spawnMask);
        foreach (var hit in colliders)
        {
            if (hit.GetComponent<Rigidbody>()) hit.GetComponent<Rigidbody>().AddExplosionForce(spawnForce, transform.position, 2f, 0.3f);
        }

        // The spawner goes back to the pool named PoolManager instead of being destroyed, so it
        // can be spawned and used again.
        PoolManager.Pools["PoolManager"].Despawn(transform);
    }

}
