/*
 * Pooled projectile whose behaviour is picked by its type field. OnEnable resets state left over
 * from the instance's previous use. Update counts down the black hole's self-detonation, speeds up
 * a moving RPG and drops an acid pool near poolSpawnPosition. On a collision, exploding and RPG
 * types damage every Player, Enemy or Destructible inside explosionRadius with distance falloff,
 * while other types damage only what they struck. A black hole deals no direct damage and spawns a
 * Blackhole instead. The instance then goes back to the PoolManager pool, an RPG only after a
 * two-second wait once its smoke is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class ProjectileBase : MonoBehaviour {

    public projectileType type;
    [SerializeField] private GameObject hitEffect;
    [SerializeField] private AudioClip[] generalHitSounds;
    /// <summary>
    /// Also sets the other arguments on a Player or Enemy hit: damage / 3.3 and damage / 2 go to
    /// TakeDamage.
    /// </summary>
    [HideInInspector] public int damage = 1;
    /// <summary>
    /// Multiplies the raw offset from projectile to enemy, not a unit direction, so an enemy 4
    /// units away is pushed twice as hard as one 2 units away; 0 or less turns pushback off.
    /// </summary>
    [SerializeField] private float pushbackForce = 50f;
    [SerializeField] private float pushbackDelay = 0.2f;

    public enum projectileType {
        Standard,
        Blackhole,
        Exploding,
        RPG,
        AcidPool
    }

    [Header("Black Hole")]
    [SerializeField] private GameObject blackholeObject;
    [SerializeField] private AudioClip blackholeSpawnSound;
    [SerializeField] private float selfDetonateTime = 5f;
    /// <summary>
    /// Counts down in Update for black holes and is reset in both Awake and OnEnable.
    /// </summary>
    private float selfDetonateTick;

    [Header("RPG")]
    [SerializeField] private ParticleSystem smokeParticles;
    [SerializeField] private float accelRate = 2f;
    [SerializeField] private float maxSpeed = 80f;

    [Header("Explosion")]
    [SerializeField] private float explosionRadius = 5f;
    /// <summary>
    /// Limits which layers OverlapSphere returns; tags still decide what takes damage.
    /// </summary>
    [SerializeField] private LayerMask explisionMask;
    [SerializeField] private AudioClip explosionHitSound;

    [Header("Acid Pool")]
    [SerializeField] private GameObject acidPoolPrefab;
    [SerializeField] private AudioClip acidPoolSound;
    [HideInInspector] public Vector3 poolSpawnPosition;
    /// <summary>
    /// Set before spawning so Update and OnCollisionEnter drop at most one pool per use.
    /// </summary>
    private bool spawnedPool;

    private Rigidbody rb;

    private void Awake() {

        rb = GetComponent<Rigidbody>();
        selfDetonateTick = selfDetonateTime;
    }

    private void OnEnable() {

        // A reused instance starts at rest, whatever velocity it had when it was despawned.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        if (type == projectileType.Blackhole) {
            selfDetonateTick = selfDetonateTime;
        }

        // Reverses everything CallRPGDestroy switched off before the previous despawn.
        if (type == projectileType.RPG) {
            rb.isKinematic = false;
            GetComponent<Collider>().enabled = true;
            GetComponent<Renderer>().enabled = true;
            GetComponentInChildren<Light>().enabled = true;
            smokeParticles.Play();
        }

        if (type == projectileType.AcidPool) {
            spawnedPool = false;
        }
    }

    private void Update() {

        if (type == projectileType.Blackhole) {
            selfDetonateTick -= Time.deltaTime;

            // Detonating despawns the projectile, so the countdown does not fire twice.
            if (selfDetonateTick < 0) {
                CallBlackhole();
            }
        }

        if (type == projectileType.RPG) {
            // A resting RPG is left alone; a moving one gains accelRate per second along its
            // heading, 2 a second by default, until its speed reaches maxSpeed.
            if (rb.velocity.magnitude > 0) {
                if (rb.velocity.magnitude < maxSpeed) {
                    rb.velocity += rb.velocity.normalized * accelRate * Time.deltaTime;
                }
            }
        }

        if (type == projectileType.AcidPool && !spawnedPool) {
            if (transform.IsInRange(poolSpawnPosition, 1.5f)) {
                SpawnAcidPool();
            }
        }
    }

    private void OnCollisionEnter(Collision col) {

        // An acid projectile deals no impact damage and plays no hit effect; the pool takes over.
        if (type == projectileType.AcidPool) {
            SpawnAcidPool();
            return;
        }

        if (type == projectileType.Exploding || type == projectileType.RPG) {
            // Falloff example with radius 5 and damage 10: a target 4 away takes 7, one 3 away
            // takes 8, one 1 away takes 10.
            Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius, explisionMask);

            foreach (Collider nearbyCollider in colliders) {

                if (nearbyCollider.CompareTag("Player") || nearbyCollider.CompareTag("Enemy")) {
                    if (nearbyCollider.GetComponent<Health>()) {
                        int calculatedDamage = damage;
                        float dist = Vector3.Distance(transform.position, nearbyCollider.transform.position);
                        if (dist > explosionRadius / 1.5f) {
                            calculatedDamage -= 3;
                        } else if (dist > explosionRadius / 2.5f) {
                            calculatedDamage -= 2;
                        }

                        // Only the first argument has falloff; the other three use the unreduced
                        // damage.
                        nearbyCollider.GetComponent<Health>().TakeDamage(calculatedDamage, damage / 3.3f, damage / 2f, pushbackDelay / 2f);
                        
                        if(pushbackForce > 0 && nearbyCollider.CompareTag("Enemy")) {
                            Vector3 force = (nearbyCollider.transform.position - transform.position) * (pushbackForce);
                            nearbyCollider.GetComponent<EnemyController>().PushbackEnemy(force, pushbackDelay);
                        }
                    }
                }

                // Destructibles take full damage at any distance inside the radius.
                if (nearbyCollider.CompareTag("Destructible")) {
                    if (nearbyCollider.GetComponent<Health>()) {
                        nearbyCollider.GetComponent<Health>().TakeDamage(damage);
                    }
                }
            }
        } else {
            if (col.transform.CompareTag("Player") || col.transform.CompareTag("Enemy")) {
                // A black hole's direct hit does nothing here; its damage comes from the spawned
                // Blackhole.
                if (type != projectileType.Blackhole) {
                    if(col.transform.GetComponent<Health>()) {
                        col.transform.GetComponent<Health>().TakeDamage(damage, damage / 3.3f, damage / 2f, pushbackDelay / 2f);
                    }

                    if (pushbackForce > 0 && col.transform.CompareTag("Enemy")) {
                        Vector3 force = (col.transform.position - transform.position) * (pushbackForce);
                        col.transform.GetComponent<EnemyController>().PushbackEnemy(force, pushbackDelay);
                    }
                }
            }

            if (col.transform.CompareTag("Destructible") && type != projectileType.Blackhole) {
                if (col.transform.GetComponent<Health>()) {
                    col.transform.GetComponent<Health>().TakeDamage(damage);
                }
            }
        }

        if(type == projectileType.Blackhole) {
            CallBlackhole();
        }

        // The hit effect and sound play at the projectile's position, not at the contact point.
        CallEffect(col.transform);

        if (type == projectileType.RPG) {
            Timing.RunCoroutine(CallRPGDestroy());
        } else {
            CallProjectileDestroy();
        }
    }

    private void SpawnAcidPool() {
        spawnedPool = true;
        // Spawned at the projectile's own position, so an early collision drops the pool where it
        // hit.
        PathologicalGames.PoolManager.Pools["PoolManager"].Spawn(acidPoolPrefab, transform.position, transform.rotation);

        if (acidPoolSound) {
            SoundManager.PlaySFX(acidPoolSound, false, 0, (SoundManager.GetVolumeSFX() * 0.7f), Random.Range(0.9f, 1.1f), transform.position, null, SoundDuckingSetting.DoNotDuck);
        }

        CallProjectileDestroy();
    }

    private void CallEffect(Transform hitTransform) {
        if (hitEffect) {
            Transform effectInstance = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn(hitEffect, transform.position, transform.rotation);
            // The effect returns to the pool after its particle system's main duration.
            PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(effectInstance, effectInstance.GetComponent<ParticleSystem>().main.duration);
        }

        if (type == projectileType.Exploding || type == projectileType.RPG) {
            if (explosionHitSound) {
                SoundManager.PlaySFX(explosionHitSound, false, 0, (SoundManager.GetVolumeSFX() * 0.7f), Random.Range(0.8f, 1.2f), transform.position, null, SoundDuckingSetting.DoNotDuck);
            }
        } else {
            // The generic hit sound is skipped on enemies and destructibles; a clip is picked at
            // random.
            if (!hitTransform.CompareTag("Enemy") && !hitTransform.CompareTag("Destructible") && generalHitSounds.Length > 0) {
                SoundManager.PlaySFX(generalHitSounds[Random.Range(0, generalHitSounds.Length)], false, 0, (SoundManager.GetVolumeSFX() * 0.7f), Random.Range(0.8f, 1.2f), transform.position, null, SoundDuckingSetting.DoNotDuck);
            }
        }
    }

    private void CallBlackhole() {
        Transform blackholeInstance = PathologicalGames.PoolManager.Pools["PoolManager"].Spawn(blackholeObject, transform.position, Quaternion.identity);
        // The implosion starts as soon as the spawned Blackhole is placed.
        blackholeInstance.GetComponent<Blackhole>().CallImplosion();

        if (blackholeSpawnSound) {
            SoundManager.PlaySFX(blackholeSpawnSound, false, 0, (SoundManager.GetVolumeSFX() * 0.8f), Random.Range(0.9f, 1.1f), transform.position, null, SoundDuckingSetting.DoNotDuck);
        }
        CallProjectileDestroy();
    }

    private void CallProjectileDestroy() {
        // A black hole hit reaches this twice, through CallBlackhole and again at the end of
        // OnCollisionEnter, and the check keeps it from despawning twice.
        if (gameObject.activeInHierarchy) {
            PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
        }
    }

    public IEnumerator<float> CallRPGDestroy() {

        // Freezes and hides the rocket at once while the stopped smoke particles play out for 2 s.
        rb.isKinematic = true;
        GetComponent<Collider>().enabled = false;
        GetComponent<Renderer>().enabled = false;
        GetComponentInChildren<Light>().enabled = false;
        smokeParticles.Stop();
        yield return Timing.WaitForSeconds(2f);

        if (gameObject.activeInHierarchy) {
            PathologicalGames.PoolManager.Pools["PoolManager"].Despawn(transform);
        }
    }

    public void ReflectProjectile(Vector3 reflectForward) {
        // Mirrors the velocity about the plane whose normal is reflectForward; the speed stays the
        // same only when reflectForward has unit length.
        Vector3 direction = Vector3.Reflect(rb.velocity, reflectForward);
        rb.velocity = direction;
    }
}
