/*
 * Runs on every enable of this pooled object. It plays a random explosion sound, shakes the
 * camera, waits 0.1 seconds, then damages and pushes every collider on the mask within the radius.
 * Finally it despawns itself back to the PoolManager pool. The sequence runs as a MEC Timing
 * coroutine rather than a Unity coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using MovementEffects;

public class Explosion : MonoBehaviour
{
    [SerializeField]
    private LayerMask explosionMask;
    [SerializeField]
    private AudioClip[] explosionSounds;
    [SerializeField]
    private float explosiveForce = 15;
    [SerializeField]
    private float explosionRadius = 12;
    [SerializeField]
    private float camShakeForce = 1.5f;
    [SerializeField]
    private float camShakeLength = 0.8f;

    private void OnEnable()
    {
        Timing.RunCoroutine(CallExplosion());
    }

    private IEnumerator<float> CallExplosion()
    {
        if (explosionSounds.Length > 0)
            SoundManager.PlaySFX(explosionSounds[Random.Range(0, explosionSounds.Length)], false, 0.0f, SoundManager.GetVolumeSFX() * 1.0f, Random.Range(0.9f, 1.0f), transform.position);

        Camera.main.GetComponent<CameraController>().CameraShake(camShakeForce, camShakeLength);

        yield return Timing.WaitForSeconds(0.1f);

        Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius, explosionMask);
        foreach (Collider col in colliders)
        {
            if (col.GetComponent<Health>() != null)
            {
                // Distance is measured to the collider's transform origin, not its nearest
                // surface.
                float dist = Vector3.Distance(transform.position, col.transform.position);
                // With radius 12, targets beyond 8 take 3, those beyond 4.8 take 5, and nearer
                // ones take the full 8.
                int newDmg = 8;
                // Breakables take the full damage
                if (!col.CompareTag("Destructible"))
                {
                    // Reduce the damage the further away the target is
                    if (dist > explosionRadius / 1.5f)
                    {
                        newDmg -= 5;
                    }
                    else if (dist > explosionRadius / 2.5f)
                    {
                        newDmg -= 3;
                    }
                }
                col.GetComponent<Health>().TakeDamage(newDmg, 1, 2, 0, false);
            }
            if (col.GetComponent<Rigidbody>() != null)
            {
                // Uses an upward modifier of 0.3 so pushed bodies are also lifted.
                col.GetComponent<Rigidbody>().AddExplosionForce(explosiveForce, transform.position, 2f, .3f);
            }
        }

        // Auto despawn after effect is finished
        if (gameObject.activeInHierarchy)
            PoolManager.Pools["PoolManager"].Despawn(transform);
    }
}
