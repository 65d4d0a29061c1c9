/*
 * Each floor tile with this component may place one weapon crate on itself, half a second after it
 * starts. A random roll against a static chance, shared by all tiles, decides whether it tries.
 * Every failed roll makes later tiles more likely to succeed. When it tries, the tile probes
 * random points for up to about two seconds of frames, looking for clear ground. It also respects
 * the level manager's cap on crates per level, so placement stops once that cap is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class WeaponCrateTileSpawner : MonoBehaviour
{
    [SerializeField] private GameObject weaponCrate;
    [SerializeField] private LayerMask spawnMask;
    [SerializeField] private LayerMask sphereCheckMask;
    [SerializeField] private float spawnOffsetY;

    LevelManager level;

    /// <summary>
    /// Because the field is static, its value carries across every tile and is not reset here. For
    /// example, two failed rolls raise it from 60 to 80 to 100, and then every later roll succeeds.
    /// </summary>
    [HideInInspector] public static int spawnChance = 60;

    private void Start()
    {
        level = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
        Timing.RunCoroutine(SpawnCrate());
    }

    IEnumerator<float> SpawnCrate()
    {
        yield return Timing.WaitForSeconds(0.5f);

        int randomChance = Random.Range(0, 100);
        if (randomChance < spawnChance)
        {
            float safeTimer = 2f;
            while (safeTimer > 0)
            {
                safeTimer -= Time.deltaTime;

                // The probe starts 10 units above a random point within a sphere whose radius is
                // the tile collider's x extent. The sphere also shifts the height, and the
                // downward cast of 20 units covers that shift.
                Vector3 checkPos = transform.position + Random.insideUnitSphere * GetComponent<Collider>().bounds.extents.x + Vector3.up * 10f;

                RaycastHit spawnHit;
                if (Physics.Raycast(checkPos, Vector3.down, out spawnHit, 20f, spawnMask))
                {
                    // Only a hit on layer 8 with no sphereCheckMask collider within 2 units
                    // counts, so crates do not overlap whatever that mask covers.
                    if (spawnHit.transform.gameObject.layer == 8 && !Physics.CheckSphere(spawnHit.point, 2f, sphereCheckMask))
                    {
                        Vector3 newPos = new Vector3(spawnHit.point.x, spawnHit.point.y + spawnOffsetY, spawnHit.point.z);


                        // The cap is checked only after a good spot is found. Once the level has
                        // enough crates, this tile keeps probing until its timer runs out.
                        if (level.spawnedWeaponCrates < level.weaponCratesToSpawn)
                        {
                            // The crate becomes a child of this tile and gets a random rotation
                            // about the vertical axis.
                            Instantiate(weaponCrate, newPos, Quaternion.Euler(new Vector3(0f, Random.Range(0f, 359f), 0f)), transform);
                            level.spawnedWeaponCrates++;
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

        else spawnChance += 20;
    }
}
