/*
 * Serializable entry pairing a spawnable object with an ammo flag and a chance.
 */
using UnityEngine;

[System.Serializable]
public class SpawnOnDeath
{
    public GameObject spawnObject;
    public bool isAmmo;
    public int spawnChance = 15;
}
