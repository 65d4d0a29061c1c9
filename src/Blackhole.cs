/*
 * Enemies entering the trigger are pulled toward the center and shrink to nothing over
 * implosionTime; CallImplosion waits the same time, then deals 100 damage to every Health in a
 * sphere of the trigger's radius, spawns implosion particles and returns this object to the pool.
 */
using UnityEngine;
using NaughtyAttributes;
using MovementEffects;
using System.Collections.Generic;
using PathologicalGames;

public class Blackhole : MonoBehaviour
{
    [SerializeField] private GameObject implosionParticles;
    [SerializeField] private SphereCollider trigger;

    [SerializeField] private float implosionTime = 4f;

    [SerializeField] private float vacuumForce = 0.05f;

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Enemy"))
        {
            other.GetComponent<EnemyController>().AttractedToBlackHole(transform.position, vacuumForce);
            LeanTween.scale(other.gameObject, Vector3.zero, implosionTime).setEase(LeanTweenType.easeInQuad);
        }
    }

    public void CallImplosion()
    {
        Timing.RunCoroutine(Implode());
    }

    private IEnumerator<float> Implode()
    {
        yield return Timing.WaitForSeconds(implosionTime);
        // No layer mask is passed, so anything with a Health inside the radius is hit, not only
        // enemies.
        Collider[] colliders = Physics.OverlapSphere(transform.position, trigger.radius);

        foreach (Collider col in colliders)
        {
            if (col.GetComponent<Health>())
            {
                col.GetComponent<Health>().TakeDamage(100, 0f, 0f, 0f, false);
            }
        }

        if (implosionParticles)
        {
            Transform implodeSpawn = PoolManager.Pools["PoolManager"].Spawn(implosionParticles, transform.position + Vector3.up, Quaternion.identity);
            // The particles are returned to the pool after their main duration.
            PoolManager.Pools["PoolManager"].Despawn(implodeSpawn, implodeSpawn.GetComponent<ParticleSystem>().main.duration);
        }

        PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
