/*
 * Ego orb. SpawnEgo sets its value and a random size and starts an expiry timer; once less than 2
 * seconds remain it blinks, then despawns with expiry particles unless collected first. Collecting
 * adds its value to the global ego total before the base class plays effects and despawns it. It
 * can be pulled toward the player, and OnDisable resets everything for pool reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MovementEffects;

public class Pickup_Ego : Pickup_Base
{
	bool collected;
	bool timerRunning = false;

	[HideInInspector] public Transform player;

	[HideInInspector] public bool moveToPlayer = false;

	float expirationCountdown;

	[SerializeField] float expirationTimer = 10f;
	[SerializeField] GameObject expiredParticles;

    [SerializeField] Renderer blinkRenderer;
	ParticleSystem egoParticles;
	int egoExp = 1;
	[SerializeField] float attractSpeed = 1f;
	float startingAttractSpeed;

	Rigidbody rb;

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		startingAttractSpeed = attractSpeed;
		egoParticles = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		// Expiry time does not run while gameplay is frozen.
		if (!collected && timerRunning && !GlobalManager.instance.gameplayFrozen)
		{
			expirationCountdown -= Time.deltaTime;

			if (expirationCountdown < 2f)
			{
				timerRunning = false;
				Timing.RunCoroutine(BlinkEgoOrb());
			}

		}
	}

	void FixedUpdate()
	{
		if (moveToPlayer && !collected && player)
		{
			attractSpeed += .4f;
			Vector3 newPos = Vector3.Lerp(transform.position, player.position, Time.deltaTime * attractSpeed);
			rb.MovePosition(newPos);
		}
	}

	public override void CollectObject()
	{
		collected = true;
		timerRunning = false;
		GlobalManager.instance.IncrementEgo(egoExp);

		base.CollectObject();
	}

	public void SpawnEgo(int egoValue)
	{
		egoExp = egoValue;

		float randomEgoSize = Random.Range(.4f, .8f);

		transform.localScale = new Vector3(randomEgoSize, randomEgoSize, randomEgoSize);
		// Particle size follows scale: a scale of 0.5 gives a start size of 1.5.
		egoParticles.startSize = 3f * randomEgoSize;

		// With the default 10 seconds, blinking starts after just over 8.
		expirationCountdown = expirationTimer;
		timerRunning = true;
	}

	void OnDisable()
	{
		collected = false;
		timerRunning = false;
		moveToPlayer = false;
		attractSpeed = startingAttractSpeed;
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
	}

	void PickupExpired()
	{
		if (expiredParticles)
		{
			Transform particles = PoolManager.Pools["PoolManager"].Spawn(expiredParticles, transform.position, Quaternion.identity);
			PoolManager.Pools["PoolManager"].Despawn(particles, particles.GetComponent<ParticleSystem>().main.duration);
		}

		PoolManager.Pools["PoolManager"].Despawn(transform);
	}

	IEnumerator<float> BlinkEgoOrb()
	{
		// Eight 0.2-second blinks followed by eight 0.05-second blinks take 2 seconds in all,
		// matching the threshold in Update.
		for (int i = 0; i < 8; i++)
		{
            // A collected orb is despawned and inactive, so the blink loop stops and the orb does
            // not expire.
            if (!gameObject.activeInHierarchy) {
                break;
            }
            blinkRenderer.enabled = false;
			egoParticles.Stop();
			yield return Timing.WaitForSeconds(0.1f);
			blinkRenderer.enabled = true;
			egoParticles.Play();
			yield return Timing.WaitForSeconds(0.1f);
		}

		for (int i = 0; i < 8; i++)
		{
            if (!gameObject.activeInHierarchy) {
                break;
            }
            blinkRenderer.enabled = false;
			egoParticles.Stop();
			yield return Timing.WaitForSeconds(0.025f);
			blinkRenderer.enabled = true;
			egoParticles.Play();
			yield return Timing.WaitForSeconds(0.025f);
		}

        if (gameObject.activeInHierarchy) {
            PickupExpired();
        }
    }
}
