/*
 * Fills a level tile at Start with random items from its SpawnOnStart entries and places at most
 * five of them. The first goes at the tile's centre and the next four one step forward, back,
 * right and left. Each step uses the separation of the item spawned just before it. Ammo and
 * weapon crates count against per-level quotas held on the shared LevelManager.
 * ForceSpawnWeaponAndAmmo adds one crate later, but only if the tile has placed no crate and fewer
 * than three items.
 */
using UnityEngine;

[System.Serializable]
public class SpawnOnStart {
    public GameObject spawnObject;
    public bool isAmmoCrate;
    public bool isWeaponCrate;
    /// <summary>
    /// Out of 100: the entry spawns when Random.Range(0, 100) falls below this value.
    /// </summary>
    public int spawnChance = 15;
    public int spawnNumber = 3;
    /// <summary>
    /// Distance of the next item from the tile centre, not of this item.
    /// </summary>
    public float spawnSeperation = 2f;
}

public class RandomTileSpawner : MonoBehaviour {


    [SerializeField] private SpawnOnStart[] spawnTile;
    [SerializeField] private float spawnOffsetY;

    /// <summary>
    /// Items placed on this tile so far; it also picks the slot for the next item.
    /// </summary>
    private int spawnTileGlobalSpawnNumber;

    private LevelManager level;
    private bool spawnedAmmoCrate;
    private bool spawnedWeaponCrate;

    private float previousItemsSpawnSeperation = 1;

    void Start() {
        // Assumes an object tagged LevelManager holding a LevelManager exists when Start runs.
        level = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();
        SpawnObjects();
    }

    private void SpawnObjects() {

        if (spawnTile.Length <= 0) {
            return;
        }

        // Matters only when ForceSpawnWeaponAndAmmo runs on a tile that spawned nothing, because
        // slot 0 uses no offset.
        previousItemsSpawnSeperation = spawnTile[0].spawnSeperation;

        for (int i = 0; i < spawnTile.Length; i++) {
            // copies is uniform over 0..spawnNumber: spawnNumber 3 gives 0, 1, 2 or 3 copies with
            // equal odds.
            int copies = spawnTile[i].spawnNumber - Random.Range(0, spawnTile[i].spawnNumber + 1);
            int spawnChanceRnd = Random.Range(0, 100);

            // Each entry rolls on its own: spawnChance 15 means a 15 in 100 chance.
            if (copies > 0 && spawnChanceRnd < spawnTile[i].spawnChance) {
                // Each copy takes the next slot, so three copies fill the centre, forward and
                // back.
                for (int j = 0; j < copies; j++) {
                    Vector3 spawnPosition = transform.position;

                    if(spawnTileGlobalSpawnNumber == 1) {
                        spawnPosition += Vector3.forward * previousItemsSpawnSeperation;
                    }

                    if (spawnTileGlobalSpawnNumber == 2) {
                        spawnPosition -= Vector3.forward * previousItemsSpawnSeperation;
                    }

                    if (spawnTileGlobalSpawnNumber == 3) {
                        spawnPosition += Vector3.right * previousItemsSpawnSeperation;
                    }

                    if (spawnTileGlobalSpawnNumber == 4) {
                        spawnPosition -= Vector3.right * previousItemsSpawnSeperation;
                    }

                    // A sixth item ends the whole method, so later entries are never rolled.
                    if(spawnTileGlobalSpawnNumber > 4) {
                        Debug.Log("Max spawns reached on tile " + gameObject.name + " at " + transform.position);
                        return;
                    }

                    // Destructibles are raised by their collider's half height once spawned (a
                    // prefab's collider has empty bounds), so they rest on the tile; other items
                    // are raised a fixed 0.5.
                    if (spawnTile[i].spawnObject.CompareTag("Destructible")) {
                        spawnPosition.y += spawnOffsetY;
                    } else {
                        spawnPosition.y += 0.5f + spawnOffsetY;
                    }

                    // Once the level quota for this crate kind is met, the break skips this entry;
                    // later entries on the tile still spawn.
                    if (spawnTile[i].isAmmoCrate && level.spawnedAmmoCrates >= level.ammoCratesToSpawn) {
                        break;
                    } else if (spawnTile[i].isWeaponCrate && level.spawnedWeaponCrates >= level.weaponCratesToSpawn) {
                        break;
                    }

                    // Parented to the tile with a random yaw between 0 and 359 degrees.
                    GameObject spawnedItem = Instantiate(spawnTile[i].spawnObject, spawnPosition, Quaternion.Euler(new Vector3(0, Random.Range(0, 359f), 0)), transform);
                    if (spawnedItem.CompareTag("Destructible")) {
                        spawnedItem.transform.position += Vector3.up * spawnedItem.GetComponent<Collider>().bounds.extents.y;
                    }

                    // The quota check above guarantees room here; this records the crate on both
                    // the level and the tile.
                    if (spawnTile[i].isAmmoCrate && level.spawnedAmmoCrates < level.ammoCratesToSpawn) {
                        level.spawnedAmmoCrates++;
                        spawnedAmmoCrate = true;
                    }

                    if (spawnTile[i].isWeaponCrate && level.spawnedWeaponCrates < level.weaponCratesToSpawn) {
                        level.spawnedWeaponCrates++;
                        spawnedWeaponCrate = true;
                    }

                    // Example: an item with separation 2 followed by another item puts the second
                    // one 2 units forward.
                    previousItemsSpawnSeperation = spawnTile[i].spawnSeperation;
                    spawnTileGlobalSpawnNumber++;
                }
            }
        }
    }

    public void ForceSpawnWeaponAndAmmo() {
        // Rejected when the tile already has a crate or has used three slots.
        if (!spawnedWeaponCrate && !spawnedAmmoCrate && spawnTileGlobalSpawnNumber < 3) {
            // Incremented before placing, so the crate skips the next unused slot: with nothing
            // spawned, it lands one step forward, not at the centre.
            spawnTileGlobalSpawnNumber++;
            Vector3 spawnPosition = transform.position;
            if (spawnTileGlobalSpawnNumber == 1) {
                spawnPosition += Vector3.forward * previousItemsSpawnSeperation;
            }
            if (spawnTileGlobalSpawnNumber == 2) {
                spawnPosition -= Vector3.forward * previousItemsSpawnSeperation;
            }
            if (spawnTileGlobalSpawnNumber == 3) {
                spawnPosition += Vector3.right * previousItemsSpawnSeperation;
            }
            if (spawnTileGlobalSpawnNumber == 4) {
                spawnPosition -= Vector3.right * previousItemsSpawnSeperation;
            }

            GameObject crate = null;
            for (int i = 0; i < spawnTile.Length; i++) {  
                // The first eligible entry in array order wins, and the set flags stop any later
                // entry from spawning a second crate.
                if(spawnTile[i].isAmmoCrate && level.spawnedAmmoCrates < level.ammoCratesToSpawn && !spawnedAmmoCrate && !spawnedWeaponCrate) {
                    crate = Instantiate(spawnTile[i].spawnObject, spawnPosition, Quaternion.Euler(new Vector3(0, Random.Range(0, 359f), 0)), transform);
                    level.spawnedAmmoCrates++;
                    spawnedAmmoCrate = true;
                    Debug.Log("Spawning last minute ammo crate!");
                    previousItemsSpawnSeperation = spawnTile[i].spawnSeperation;
                } else if(spawnTile[i].isWeaponCrate && level.spawnedWeaponCrates < level.weaponCratesToSpawn && !spawnedWeaponCrate && !spawnedAmmoCrate) {
                    crate = Instantiate(spawnTile[i].spawnObject, spawnPosition, Quaternion.Euler(new Vector3(0, Random.Range(0, 359f), 0)), transform);
                    level.spawnedWeaponCrates++;
                    spawnedWeaponCrate = true;
                    Debug.Log("Spawning last minute weapon crate!");
                    previousItemsSpawnSeperation = spawnTile[i].spawnSeperation;
                }
            }

            // Raised by its collider's half height, as the spawn loop raises a crate, so it rests
            // on the tile.
            if (crate) {
                crate.transform.position += Vector3.up * (crate.GetComponent<Collider>().bounds.extents.y + spawnOffsetY);
            }
        }
    }
}
