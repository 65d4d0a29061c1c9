/*
 * Pooled body part that may play an impact sound on its first hit against something not tagged
 * Enemy or Player, and after despawnTime shrinks away over one second before returning to the
 * pool.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using MovementEffects;

public class BodyPartDespawn : MonoBehaviour
{
    [SerializeField] private AudioClip[] impactSound;
    [SerializeField] private float despawnTime = 5f;

    Vector3 startScale;

    bool impacted;

    private void Awake()
    {
        startScale = transform.localScale;
    }

    /// <summary>
    /// Resets the impact flag, any running tween and the scale, since a reused part may have been
    /// shrunk.
    /// </summary>
    private void OnEnable()
    {
        impacted = false;

        LeanTween.cancel(gameObject);

        transform.localScale = startScale;

        Timing.RunCoroutine(CallDespawn());
    }

    private void OnCollisionEnter(Collision col)
    {
        if(!impacted && impactSound.Length > 0 && !col.transform.CompareTag("Enemy") && !col.transform.CompareTag("Player"))
        {
            impacted = true;

            // Gives 1, 2 or 3, so the sound plays on one first impact in three, at a pitch between
            // 0.9 and 1.1.
            int chanceSound = Random.Range(1, 4);

            if(chanceSound == 2)
            {
                SoundManager.PlaySFX(impactSound[Random.Range(0, impactSound.Length)], false, 0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.9f, 1.1f), transform.position);
            }
        }
    }

    IEnumerator<float> CallDespawn()
    {
        yield return Timing.WaitForSeconds(despawnTime);

        LeanTween.scale(gameObject, Vector3.zero, 1f).setEase(LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(1f);

        if(gameObject.activeInHierarchy)
        {
            PoolManager.Pools["PoolManager"].Despawn(transform);
        }
    }
}
