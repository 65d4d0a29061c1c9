/*
 * Runs a pooled acid puddle: when enabled it drops onto the ground below, grows and plays its
 * sound, then Update counts down its lifetime and DespawnAcidPool shrinks it and returns it to the
 * pool. While it lives, OnTriggerStay hurts a Player-tagged collider, with canInflictDamage acting
 * as a cooldown that DelayInflictDamage reopens only while poolActive is still true.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

public class AcidPool : MonoBehaviour
{
    [SerializeField] private LayerMask spawnMask;
    [SerializeField] private float poolLifetime = 5f;
    [SerializeField] private int damageToInflict = 1;
    [SerializeField] private float damageInflictDelay = 0.5f;

    private float tempPoolLife;
    private bool canInflictDamage = true;
    private bool poolActive;
    private AudioSource acidSoundSource;

    private void Awake()
    {
        acidSoundSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// All state is reset here because a pooled instance is reused; the raycast looks at most 10
    /// units down on spawnMask, and if nothing is hit the pool stays where it spawned but still
    /// grows.
    /// </summary>
    private void OnEnable()
    {
        canInflictDamage = true;
        tempPoolLife = poolLifetime;
        poolActive = true;

        transform.localScale = Vector3.one;

        RaycastHit spawnHit;

        if (Physics.Raycast(transform.position, -Vector3.up, out spawnHit, 10f, spawnMask))
        {
            transform.position = spawnHit.point;
            transform.up = Vector3.up;
            transform.rotation = Quaternion.Euler(new Vector3(0f, Random.Range(0f,359f), 0f));
        }

        transform.GetChild(0).localPosition = new Vector3(0f, 0.1f, 0f);

        // Grows to 5 by 1 by 5 in one second; OnDisable cancels this and resets scale so a reused
        // pool starts again from one.
        LeanTween.scale(this.gameObject, new Vector3(5f, 1f, 5f), 1f).setEase(LeanTweenType.easeInQuad);

        acidSoundSource.Play();
    }

    private void OnDisable()
    {
        acidSoundSource.Stop();
        poolActive = false;
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
    }

    private void Update()
    {
        if(poolActive)
        {
            tempPoolLife -= Time.deltaTime;

            if(tempPoolLife < 0f)
            {
                // Cleared first so the despawn coroutine is started only once.
                poolActive = false;
                Timing.RunCoroutine(DespawnAcidPool());
            }
        }
    }

    private IEnumerator<float> DespawnAcidPool()
    {
        canInflictDamage = false;

        GetComponentInChildren<ParticleSystem>().Stop();

        LeanTween.scale(gameObject, Vector3.one, 2f).setEase(LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(2f);

        // Skips the despawn if the object was already disabled during the two second shrink.
        if (gameObject.activeInHierarchy)
        {
            PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (canInflictDamage && other.CompareTag("Player"))
        {
            // Closing the gate before the hit means a 0.5 second delay allows at most two hits per
            // second, however long the player stands inside.
            canInflictDamage = false;

            if (other.GetComponent<Health>())
            {
                other.GetComponent<Health>().TakeDamage(damageToInflict, 0.2f, 0.35f, 0f, false);
            }

            Timing.RunCoroutine(DelayInflictDamage());
        }
    }

    private IEnumerator<float> DelayInflictDamage()
    {
        yield return Timing.WaitForSeconds(damageInflictDelay);
        // Stays off once the pool has begun to shrink away.
        canInflictDamage = poolActive;
    }
}
