/*
 * Shared pickup behaviour: a collider tagged Player entering the trigger calls the virtual
 * CollectObject. Subclasses extend it and then call this version, which plays a random collect
 * sound at a random pitch within randomPitch, spawns a pooled particle effect returned after its
 * duration, and despawns the pickup into the pool.
 */
using UnityEngine;
using PathologicalGames;
using MovementEffects;

public class Pickup_Base : MonoBehaviour
{
	public GameObject pickupParticleEffect;

	public AudioClip[] collectSound;
    [SerializeField] Vector2 randomPitch = new Vector2(1f, 1f);
    [HideInInspector] public UIManager ui;

    void OnEnable()
    {
        ui = Camera.main.GetComponent<UIManager>();
    }

    void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			CollectObject();
		}
	}

	public virtual void CollectObject()
	{
		if (collectSound.Length > 0)
			SoundManager.PlaySFX(collectSound[(Random.Range(0, collectSound.Length))], false, 0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(randomPitch.x, randomPitch.y), transform.position);

		if (pickupParticleEffect)
		{
			Transform particles = PoolManager.Pools["PoolManager"].Spawn(pickupParticleEffect, transform.position, Quaternion.identity);
			ParticleSystem pSystem = particles.GetComponent<ParticleSystem>();
			PoolManager.Pools["PoolManager"].Despawn(particles, pSystem.main.duration);
		}

		PoolManager.Pools["PoolManager"].Despawn(transform);
	}
}
