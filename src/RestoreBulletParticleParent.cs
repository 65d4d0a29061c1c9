/*
 * Half a second after being enabled, the object is put back under GlobalManager's transform and
 * despawned into the pool named "PoolManager", if it is still active.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

public class RestoreBulletParticleParent : MonoBehaviour
{
    private void OnEnable()
    {
        Timing.RunCoroutine(RestoreParent());
    }

    public IEnumerator<float> RestoreParent()
    {
        yield return Timing.WaitForSeconds(.5f);
        if (gameObject.activeInHierarchy)
        {
            transform.SetParent(GlobalManager.instance.transform);
            PoolManager.Pools["PoolManager"].Despawn(transform);
        }
            
    }
}
