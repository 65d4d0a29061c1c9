/*
 * Showcase soldier whose muzzle flash is stopped in Awake and then played on demand through
 * CallShowcaseMuzzleFire, which the ninja showcase calls each cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class Showcase_SoldierController : MonoBehaviour {

    [SerializeField] private Transform firePosition;
    [SerializeField] private GameObject fireProjectile;
    [SerializeField] private ParticleSystem muzzleFlash;
    [SerializeField] private float fireForce = 15;
    [SerializeField] private float fireDelay = 1f;

    private void Awake() {
        muzzleFlash.Stop();
    }

    public void CallShowcaseMuzzleFire() {
        muzzleFlash.Play();
    }

    /// <summary>
    /// Each pass spawns a pooled projectile at firePosition facing its forward and gives it an
    /// impulse of fireForce. It schedules the despawn after 2 s, flashes the muzzle and waits
    /// fireDelay.
    /// </summary>
    private IEnumerator<float> SoldierShowcase() {
        for (int i = 0; i < 1000; i++) {
            Transform bulletInstance = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn(fireProjectile, firePosition.position, Quaternion.identity);
            bulletInstance.forward = firePosition.forward;
            bulletInstance.GetComponent<Rigidbody>().AddForce(firePosition.forward * fireForce, ForceMode.Impulse);
            PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(bulletInstance, 2f);
            muzzleFlash.Play();
            yield return Timing.WaitForSeconds(fireDelay);
        }
    }
}
