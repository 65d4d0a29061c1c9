/*
 * Drives a single enemy from spawn to death, moving it by computing a velocity (moveDir) in Update
 * and writing it to the Rigidbody in FixedUpdate. SetupEnemy runs as a timed coroutine after
 * Start: it grounds the body, clears destructible props under it, plays the elite entrance, and
 * only then sets enemyCanMove and canFireOrAttack and starts the wander cycle through
 * ArrivedAtPoint. Each frame HandleMovementStates picks Wandering or Attacking from sight, damage
 * and approach flags, then applies the configured attack type and ability (chase, flee, charge,
 * bounce, melee swing, random fire). Short coroutines on the Timing scheduler set and later clear
 * shared flags such as dodging, movingToOpenSpot, justTouchedPlayer and canFireOrAttack, and those
 * flags gate the next frame's choices. Other components call the public methods to report contact,
 * approach, hits, pushback, blackhole pull, player death and this enemy's death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using MovementEffects;
using Mad;

public class EnemyController : MonoBehaviour
{
	/// <summary>
	/// Recomputed at the start of every HandleMovementStates call; PlayerDied also forces it to
	/// Wandering.
	/// </summary>
	[HideInInspector] public state enemyState;

	private float currentSpeed;
	private Quaternion randomRotation;

	/// <summary>
	/// Stays false until SetupEnemy finishes, and turns false again on a blackhole pull. It gates
	/// movement in Update and FixedUpdate and decides whether the animator gets live or zeroed
	/// movement values.
	/// </summary>
	[HideInInspector] public bool enemyCanMove;

	[SerializeField] LayerMask wanderHitMask = default;
	[SerializeField] Transform obstacleChecks = null;
	/// <summary>
	/// Filled in Awake from the children of obstacleChecks. Each child's forward axis is one
	/// candidate direction that CheckForOpenSpot and CallDodge raycast along.
	/// </summary>
	Transform[] obstacleCheckers;
	[Header("Movement Configuration")]
	[SerializeField] float patrolSpeed = 5f;
    [SerializeField] float pursuitSpeed = 15f;
    [SerializeField] float pointWaitTime = 2f;
    [SerializeField] Vector2 wanderRange = new Vector2(2f, 4f);
    /// <summary>
    /// Set by RandomPoint once ArrivedAtPoint's wait ends; hasRandomPoint stays false while the
    /// enemy idles at its current point.
    /// </summary>
    Vector3 wanderPoint;
    bool hasRandomPoint;
    /// <summary>
    /// Velocity written straight to the Rigidbody every physics step while the enemy can move, so
    /// whatever Update leaves here is the enemy's actual speed and heading.
    /// </summary>
    Vector3 moveDir = Vector3.zero;
    /// <summary>
    /// Set by TouchedPlayer and cleared 1.1 seconds later by TouchDelay; while set, an attacking
    /// enemy stands still and no new open-spot search starts.
    /// </summary>
    bool justTouchedPlayer;
    bool hitByProjectile;
    [SerializeField] bool useSimpleAnimator = false;
    [SerializeField] float attackDuration = 0.4f;
    [HideInInspector] public bool enemyDead;
    public int egoToGrant = 40; // At this bullet cost, the ego dropped from this enemy is 1
    [SerializeField] bool doesNotAffectEnemyCount;
    bool movingToOpenSpot;
    /// <summary>
    /// Unit direction shared by the open-spot search and the dodge; HandleMovementStates scales it
    /// by currentSpeed while either flag is set.
    /// </summary>
    Vector3 newMoveOpenSpot = Vector3.zero;
    [HideInInspector] public bool enemyShaking;
    [SerializeField] LayerMask groundedCheckMask = default;
    [SerializeField] float dodgeSpeed = 12f; 
    bool canDodge = true;
    /// <summary>
    /// While true, Update and FixedUpdate skip movement so the pushback impulse is not overwritten
    /// by the next velocity assignment.
    /// </summary>
    bool pushedBack = false;
	[HideInInspector] public EnemySightTrigger enemySight;
    [HideInInspector] public bool blackholeDeath;
    /// <summary>
    /// Target and strength of the pull applied in FixedUpdate after AttractedToBlackHole.
    /// </summary>
    Vector3 blackholePosition;
    float blackholeVacuumForce;

    [Header("Attack Configuration")]

    [SerializeField] attackType attack;
    public specialAbility ability;
    [SerializeField] int projectileMeleeDamage = 1;
    [SerializeField] bool randomlyDodges;
    bool dodging;
    [SerializeField] bool holdingWeapon;
    [SerializeField] GameObject rangedProjectile = null;
	[SerializeField] int projectilesToFireAtATime = 1;
	[SerializeField] float multiFireDelay = 0.2f;
	[SerializeField] LayerMask fireCheckMask = default;
    [SerializeField] float fireForce = 500f;
    [SerializeField] Vector2 fireDelayRange = new Vector2(1f, 3f);
    /// <summary>
    /// Countdown for the NoChaseRandomFire ability; the first burst comes 3 seconds after approach,
    /// and each later gap is re-rolled to 4–6 seconds in FireNoChase.
    /// </summary>
    float noChaseFireDelay = 3f;
    /// <summary>
    /// Latched true by the first ApproachedRanged call and cleared only by PlayerDied; it keeps the
    /// enemy attacking even after the player leaves its sight trigger.
    /// </summary>
    bool enemyApproached;
    /// <summary>
    /// Lets a ranged chaser close in. It goes false when the player is within fireRange and turns
    /// true again when the shot is blocked or FireAttackDelay ends.
    /// </summary>
    bool canMoveRanged = true;
    [SerializeField] float fireRange = 4f;
    [SerializeField] Transform rangedFirePosition = null;
    [SerializeField] Transform fireCheckPosition = null;
    [SerializeField] float fireSpread = 0f;
    [SerializeField] ParticleSystem muzzleFlashParticles = null;
    /// <summary>
    /// True while a FireNoChase burst runs, which blocks a second burst and stops wander rotation
    /// from turning the enemy mid-burst.
    /// </summary>
    bool noChaseFiring;
    [HideInInspector] public bool canFireOrAttack; // This is set to false until the enemy fully spawns, then it turns to true.
    [SerializeField] AudioClip multiFireSound = null;
	[SerializeField] AudioClip fireSound = null;

	// Charges ability
	bool charging;
    [Header("Ability Variables")]
    [SerializeField] float chargeTimer = 3f;
    /// <summary>
    /// Working countdown copy of chargeTimer; AbortChargeAttack re-rolls it after each charge.
    /// </summary>
    float tempChargeTimer = 3f;
    [SerializeField] AudioClip chargeSound = null;
    Vector3 playerChargeLocation = Vector3.zero;

    // Bouncer ability
    bool bouncing;
    [SerializeField] float bounceTimer = 5f;
    /// <summary>
    /// Working countdowns for the bouncer: tempBounceTimer is the wait before spinning and
    /// tempBounceDuration is the spin length; both are re-rolled each cycle.
    /// </summary>
    float tempBounceTimer = 5f;
    [SerializeField] float bounceDuration = 4f;
    float tempBounceDuration = 4f;
    [SerializeField] ParticleSystem spinEffects = null;
    /// <summary>
    /// Taken from this object in Awake for the Bouncer ability; it is played and stopped together
    /// with the spin animation.
    /// </summary>
    AudioSource spinSource;

    // Melee Only
    [SerializeField] Collider enemyMeleeTriggerBox = null;
    PigeonCoopToolkit.Effects.Trails.SmoothTrail enemyMeleeTrail;
    Animator enemyMeleeTrailAnim;

    [Header("Others")]

    [SerializeField] GameObject healthRegenUI = null;
    [SerializeField] bool isElite;
    public eliteType elite = eliteType.Soldier;
    [SerializeField] GameObject parachute = null;

    [SerializeField] GameObject eliteNinjaSpawnEffect = null;
    [SerializeField] AudioClip eliteNinjaSpawnSound = null;


    // GetComponents

    Vector3 startingPosition;
    Transform player;
    Animator enemyAnim;
    Rigidbody enemyRB;
    Collider[] enemyColliders;
    
    private void Awake()
    {
        // Both stay false through the whole spawn sequence; SetupEnemy turns them on at the end.
        enemyCanMove = false;
        canFireOrAttack = false;

        enemyRB = GetComponent<Rigidbody>();
        enemyAnim = GetComponent<Animator>();
        enemySight = GetComponentInChildren<EnemySightTrigger>();

        // Passing true also collects inactive colliders, so DisableEnemy can switch off every
        // collider on the enemy, including ones not active yet.
        enemyColliders = GetComponentsInChildren<Collider>(true);

        // obstacleChecks must be assigned in the inspector; every direct child becomes one probe
        // direction.
        obstacleCheckers = new Transform[obstacleChecks.childCount];
        for (int i = 0; i < obstacleCheckers.Length; i++)
        {
            obstacleCheckers[i] = obstacleChecks.GetChild(i);
        }

        if (holdingWeapon)
        {
            enemyAnim.SetBool("HasWeapon", true);
        }

        if (ability == specialAbility.MeleeWeapon)
        {
            enemyAnim.SetBool("HasMelee", true);
            // The melee trail is found under the melee trigger box and kept from emitting until
            // MeleeWeaponAttack swings.
            enemyMeleeTrail = enemyMeleeTriggerBox.GetComponentInChildren<PigeonCoopToolkit.Effects.Trails.SmoothTrail>();
            enemyMeleeTrailAnim = enemyMeleeTrail.GetComponent<Animator>();
            enemyMeleeTrail.Emit = false;
        }

        if (ability == specialAbility.Bouncer)
        {
            spinSource = GetComponent<AudioSource>();
            spinSource.Stop();
            if (spinEffects)
            {
                spinEffects.Stop();
            }            
        }

        // Copies the inspector values into the working countdowns so the first charge or spin
        // waits the full configured time.
        tempChargeTimer = chargeTimer;
        tempBounceTimer = bounceTimer;
        tempBounceDuration = bounceDuration;

        if (muzzleFlashParticles)
        {
            muzzleFlashParticles.Stop();
        }
    }

    // Use this for initialization
    void Start()
	{
        // Kinematic during setup so the grounding snap and the elite tweens move the body without
        // physics pushing back.
        enemyRB.isKinematic = true;
        enemyCanMove = false;

        // Only the Soldier elite shows a parachute; DestroyParachute detaches and removes it after
        // landing.
        if (isElite && elite == eliteType.Soldier)
        {
            parachute.SetActive(true);
        }

        Timing.RunCoroutine(SetupEnemy());
	}

    IEnumerator<float> SetupEnemy()
    {
        // Hide Render for Elite
        if (isElite)
        {
            // Elites stay invisible, shadow projector included, until their entrance so they do
            // not appear at the spawn point first.
            Renderer[] allRenders = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < allRenders.Length; i++)
            {
                allRenders[i].enabled = false;
            }

            GetComponentInChildren<Projector>().enabled = false;
        }

        // After the short wait the enemy is unparented, so later moves work in world space.
        yield return Timing.WaitForSeconds(0.2f);
        transform.SetParent(null);

        // Lifts the enemy 0.25 and casts down from 2 units above that, 5 units long. An enemy at y
        // = 0 casts from 2.25 down to -2.75 and snaps to the ground hit on groundedCheckMask.
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.25f, transform.position.z);
        RaycastHit groundedHit;
        if (Physics.Raycast(transform.position + transform.up * 2f, Vector3.down, out groundedHit, 5f, groundedCheckMask))
        {
            transform.position = groundedHit.point;
        }

        yield return Timing.WaitForSeconds(0.1f);

        // Freezing Y keeps the velocity writes planar and stops the body tipping over; rotation is
        // then set only by code.
        enemyRB.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        startingPosition = transform.position;
        enemyRB.velocity = Vector3.zero;
        enemyRB.angularVelocity = Vector3.zero;

        yield return Timing.WaitForSeconds(0.5f); // This is to delay the setting up of spawned enemy

        // Clears props overlapping the enemy's capsule. Destroyed crates are subtracted from the
        // level manager's counts so those counts stay equal to the crates still present.
        Collider[] colliders = Physics.OverlapSphere(transform.position, GetComponent<CapsuleCollider>().radius);
        foreach (Collider col in colliders) // If there's anything sitting ontop of the spawning enemy, destroy it
        {
            if (col.CompareTag("Destructible"))
            {
                if (col.name.Contains("Ammo"))
                {
                    GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().spawnedAmmoCrates--;
                }
                if (col.name.Contains("Weapon"))
                {
                    GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().spawnedWeaponCrates--;
                }

                Destroy(col.gameObject);
            }
        }

        player = GameObject.FindGameObjectWithTag("Player").transform;

        if (isElite)
        {
            if (elite == eliteType.Soldier)
            {
                // Slam from the sky
                Vector3 spawnPosOriginal = transform.position;
                // Starts 30 units above the grounded spot and eases down over 3 seconds, matching
                // the wait below so EliteCheckSpawn hits props at landing time.
                transform.position = new Vector3(transform.position.x, transform.position.y + 30f, transform.position.z);
                LeanTween.move(gameObject, spawnPosOriginal, 3f).setEase(LeanTweenType.easeOutQuad);

                // Show Render for Elite
                Renderer[] allRenders = GetComponentsInChildren<Renderer>();
                for (int i = 0; i < allRenders.Length; i++)
                {
                    allRenders[i].enabled = true;
                }

                GetComponentInChildren<Projector>().enabled = true;

                yield return Timing.WaitForSeconds(3f);

                // Damages destructible props within 3 units of the landing spot.
                EliteCheckSpawn();

                Timing.RunCoroutine(DestroyParachute());
            }
            if (elite == eliteType.Ninja)
            {
                // Spin and Appear
                LeanTween.rotate(gameObject, new Vector3(0f, 1800f, 0f), 1f).setEase(LeanTweenType.easeOutQuad);

                if (eliteNinjaSpawnSound)
                {
                    SoundManager.PlaySFX(eliteNinjaSpawnSound, false, 0f, SoundManager.GetVolumeSFX() * 1f, 1f, transform.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
                }

                if (eliteNinjaSpawnEffect)
                {
                    Transform ninjaSmokeTransform = PoolManager.Pools["PoolManager"].Spawn(eliteNinjaSpawnEffect, transform.position, Quaternion.identity);
                    // The pooled smoke is returned to the pool once its particle system's main
                    // duration has passed.
                    PoolManager.Pools["PoolManager"].Despawn(ninjaSmokeTransform, ninjaSmokeTransform.GetComponent<ParticleSystem>().main.duration);
                }

                Renderer[] allRenders = GetComponentsInChildren<Renderer>();
                for (int i = 0; i < allRenders.Length; i++)
                {
                    allRenders[i].enabled = true;
                }

                GetComponentInChildren<Projector>().enabled = true;

                EliteCheckSpawn();

                yield return Timing.WaitForSeconds(1f);
            }

        }
        else
        {
            // Non-elites wait 0.2 + 0.1 + 0.5 + 8 = 8.8 seconds in all before acting; a Soldier
            // elite waits 3.8 seconds and a Ninja elite 1.8 seconds.
            yield return Timing.WaitForSeconds(8f);
        }

        // An enemy deactivated during the wait stays kinematic and unable to act, and no wander
        // cycle starts.
        if (this.gameObject.activeInHierarchy == false)
        {
            yield break;
        }

        enemyRB.isKinematic = false;
        canFireOrAttack = true;
        enemyCanMove = true;

        // Starts the wander loop: wait at this point, then pick a new random point.
        Timing.RunCoroutine(ArrivedAtPoint());
    }

    void EliteCheckSpawn()
    {
        // Deals 5 damage to every Destructible within 3 units; each such object must carry a
        // Health component.
        Collider[] colliders = Physics.OverlapSphere(transform.position, 3f);
        foreach (Collider col in colliders)
        {
            if (col.CompareTag("Destructible"))
            {
                col.GetComponent<Health>().TakeDamage(5, 0f, 0f, 0f, false);
            }
        }
    }

    IEnumerator<float> DestroyParachute()
    {
        parachute.transform.SetParent(null);
        // Detached first so it is not carried along, then tipped -140 degrees about its own right
        // axis over one second before being destroyed.
        LeanTween.rotateAround(parachute, parachute.transform.right, -140f, 1f).setEase(LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(1f);
        Destroy(parachute);
    }

    void Update()
	{
        // Movement logic runs only while the enemy is set up, alive, not frozen and not being
        // pushed back.
        if (enemyCanMove && enemyDead == false && GlobalManager.instance.gameplayFrozen == false && !pushedBack)
        {
            HandleMovementStates();
            HandleRotation();
        }

        // Skipped during a blackhole death so the fixed animator values set by
        // AttractedToBlackHole are not overwritten.
        if (!blackholeDeath)
        {
            UpdateAnimators();
        }
	}

    private void FixedUpdate()
    {
        if (enemyCanMove && enemyDead == false && GlobalManager.instance.gameplayFrozen == false && !pushedBack)
        {
            enemyRB.velocity = moveDir; // not adding forces, using velocity. Removes ice effect but is preferred for control.
        }

        if (blackholeDeath)
        {
            // The pull grows with distance because the offset is not normalized: at 4 units away
            // the force is 4 × blackholeVacuumForce.
            Vector3 velocityToFly = blackholePosition - transform.position;
            enemyRB.AddForce(velocityToFly * blackholeVacuumForce, ForceMode.Force);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Hitting another enemy ends a charge at once, while a spinning bouncer changes its
        // heading instead.
        if (col.gameObject.layer == 16) // Enemy
        {
            if (ability == specialAbility.Charges && charging)
            {
                AbortChargeAttack();
            }
            if (ability == specialAbility.Bouncer && bouncing)
            {
                RicochetBounceAttack();
            }
        }
        // If zooming at breakable objects while charging, dumpster them
        else if (col.transform.CompareTag("Destructible"))
        {
            // && binds tighter than ||, so this reads as a charging charger or a spinning bouncer;
            // both deal 10 damage to what they hit.
            if (ability == specialAbility.Charges && charging || ability == specialAbility.Bouncer && bouncing)
            {
                col.transform.GetComponent<Health>().TakeDamage(10, 0f, 0f, 0f, false);
            }
        }
    }

    void RicochetBounceAttack()
    {
        RaycastHit hit;
        // Casts 8 units forward from 1 unit up. With a hit, the approach vector is mirrored about
        // the surface normal and only its yaw is kept, so a bouncer heading straight into a wall
        // turns back 180 degrees.
        if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hit, 8f, fireCheckMask))
        {
            Vector3 incomingAngle = hit.point - transform.position;
            Vector3 outboundAngle = Vector3.Reflect(incomingAngle, hit.normal);
            Quaternion projectileRotation = Quaternion.Euler(0f, Quaternion.LookRotation(outboundAngle, Vector3.up).eulerAngles.y, 0f);
            transform.rotation = projectileRotation;
        }
    }

	void HandleMovementStates()
    {
        // If player is dead, the enemy goes on wander state
        if (GlobalManager.instance.playerIsDead)
        {
            enemyState = state.Wandering;
        }
        else
        {
            // Check the enemy state: check if the enemy can hear or see the player. Or if it was damaged in any sort.
            // Default is wander state

            if (ability == specialAbility.Bouncer && enemyApproached == true || (isElite || ability != specialAbility.NoChaseRandomFire && (enemySight.playerInTrigger || hitByProjectile || enemyApproached || charging)))
            {
                enemyState = state.Attacking;
            }
            else
            {
                enemyState = state.Wandering;
            }
        }



        // ENEMY STATE: WANDERING
        if (enemyState == state.Wandering)
        {
            // With no point chosen, moveDir is left as last set: zero after an arrival, or the
            // last chase velocity when the enemy drops back from attacking.
            currentSpeed = patrolSpeed;

            if (hasRandomPoint)
            {

                // A body left standing has had no physics step toward a new point yet, so its
                // zero velocity does not count as blocked.
                bool wasMoving = moveDir != Vector3.zero;
                moveDir = (wanderPoint - transform.position).normalized * currentSpeed;
                
                // Counts as arrived within 0.7 units, or when it was already moving and its speed
                // has fallen below 0.1, which means it is stuck against something.
                if (transform.IsInRange(wanderPoint, 0.7f) || (wasMoving && enemyRB.velocity.magnitude < 0.1f))
                {
                    // Waits at the point for the next one rather than walking on.
                    moveDir = Vector3.zero;
                    hasRandomPoint = false;
                    Timing.RunCoroutine(ArrivedAtPoint());
                }
            }

        }
        // ENEMY STATE: ATTACKING
        else if (enemyState == state.Attacking)
        {
            // Charging and spinning use a fixed 25 regardless of the inspector speeds.
            if (charging) // Charge Boost
            {
                currentSpeed = 25f;
            }
            else if (bouncing)
            {
                currentSpeed = 25f;
            }
            else
            {
                currentSpeed = pursuitSpeed;
                if (movingToOpenSpot)
                {
                    // Running to an open spot is 10% faster; with pursuitSpeed 15 that is 16.5. A
                    // dodge overrides both with dodgeSpeed.
                    currentSpeed = pursuitSpeed * 1.1f;
                }
                if (dodging)
                {
                    currentSpeed = dodgeSpeed;
                }
            }


            if (!movingToOpenSpot && !justTouchedPlayer && !dodging)
            {
                // A stalled plain melee chaser (under 2 units per second) looks for a clear
                // direction. Ranged enemies, fleers, chargers and bouncers are left out because
                // they stop on purpose.
                if (enemyRB.velocity.magnitude < 2f && attack != attackType.Ranged && !enemyShaking && ability != specialAbility.Flees && ability != specialAbility.Charges && ability != specialAbility.Bouncer)
                {
                    Timing.RunCoroutine(CheckForOpenSpot());
                }
            }

            // canDodge goes false in CallDodge, so only one dodge search runs until ResetDodge
            // allows the next.
            if (randomlyDodges && canDodge && !dodging)
            {
                Timing.RunCoroutine(CallDodge());
            }

            // Move habits if just touching player...
            if (justTouchedPlayer == true || (ability == specialAbility.MeleeWeapon && !canFireOrAttack))
            {
                // If just touched player, dont move towards him, unless I'm somewhere that's open for a new escape.
                moveDir = Vector3.zero;
            }
            // Move habits if found an open spot to move into
            else if (movingToOpenSpot || dodging)
            {
                moveDir = newMoveOpenSpot * currentSpeed;
            }
            // Move habits for normal chasing behaviour (macro dodging), as well as close approach habits    
            else if (attack == attackType.Melee)
            {
                if (ability == specialAbility.Charges)
                {
                    if (!charging)
                    {
                        // The wind-up counts down only while not charging, so it resumes from its
                        // re-rolled value after AbortChargeAttack.
                        tempChargeTimer -= Time.deltaTime;
                    }

                    if (tempChargeTimer <= 0)
                    {
                        if (!charging)
                        {
                            // The target is taken once when the charge starts; the enemy runs to
                            // where the player was, not where the player goes.
                            playerChargeLocation = player.position;

                            // Charge Sound
                            if (chargeSound)
                            {
                                SoundManager.PlaySFX(chargeSound, false, 0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.8f, 1f), transform.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
                            }
                        }

                        charging = true;
                        moveDir = (playerChargeLocation - transform.position).normalized * currentSpeed;

                        // The charge ends within 1 unit of that spot, or earlier when it hits
                        // another enemy.
                        if (transform.IsInRange(playerChargeLocation, 1f))
                        {
                            // Charge Ended after reaching destination location
                            AbortChargeAttack();
                        }
                    }
                    else
                    {
                        // Stands still during the wind-up.
                        moveDir = Vector3.zero;
                    }

                }
                else if (ability == specialAbility.Bouncer)
                {
                    if (!bouncing)
                    {
                        moveDir = Vector3.zero;

                        tempBounceTimer -= Time.deltaTime;
                        if (tempBounceTimer <= 0)
                        {
                            bouncing = true;
                            enemyAnim.SetBool("Spinning", true);

                            spinSource.Play();
                            if (spinEffects)
                            {
                                spinEffects.Play();
                            }

                            // Spin length is bounceDuration plus -1 to under 2, so 4 gives 3 to 6
                            // seconds.
                            tempBounceDuration = bounceDuration + Random.Range(-1f, 2f);
                        }
                    }
                    else if (bouncing)
                    {
                        // Moves along its facing. HandleRotation does not turn a spinning melee
                        // enemy, so the heading changes only in RicochetBounceAttack.
                        moveDir = transform.forward * currentSpeed;

                        tempBounceDuration -= Time.deltaTime;
                        if (tempBounceDuration <= 0)
                        {
                            bouncing = false;
                            enemyAnim.SetBool("Spinning", false);

                            spinSource.Stop();
                            if (spinEffects)
                            {
                                spinEffects.Stop();
                            }

                            // The pause before the next spin is re-rolled the same way: 5 gives 4
                            // to 7 seconds.
                            tempBounceTimer = bounceTimer + Random.Range(-1f, 2f);
                        }
                    }
                }
                else
                {
                    moveDir = (player.position - transform.position).normalized * currentSpeed;
                }

            }
            // Move habits for ranged sniping distances, hit and run towards the player from a basic standpoint...
            else if (attack == attackType.Ranged)
            {
                float distanceToPlayer = Vector3.Distance(player.position, transform.position);


                // Move habits for ranged flight style behaviors
                if (ability == specialAbility.Flees)
                {
                    // With fireRange 4 the enemy backs away when closer than 4, stops beyond 5,
                    // and keeps its previous velocity between 4 and 5.
                    if (distanceToPlayer < fireRange) // Left steady here
                    {
                        if (!movingToOpenSpot)
                        {
                            if (enemyRB.velocity.magnitude < 0.5f && enemyShaking == false)
                            {
                                Timing.RunCoroutine(CheckForOpenSpot());
                            }
                        }

                        moveDir = (transform.position - player.position).normalized * currentSpeed;
                    }
                    else if (distanceToPlayer > fireRange * 1.25f)
                    {
                        moveDir = Vector3.zero;
                    }

                    RaycastHit fireCheckChecker;
                    // The forward ray reaches fireRange + 5 and fires only when the first thing on
                    // fireCheckMask is the player, so walls block shots.
                    if (canFireOrAttack && Physics.Raycast(fireCheckPosition.position, fireCheckPosition.forward, out fireCheckChecker, fireRange + 5f, fireCheckMask))
                    {
                        if (fireCheckChecker.transform.CompareTag("Player"))
                        {
                            FireProjectile();
                        }
                    }


                }
                else // Move habits for ranged chase behaviors
                {

                    // Within range the enemy stops and tries to shoot. A blocked or empty ray lets
                    // it move again at once; otherwise it stays put until FireAttackDelay ends.
                    if (distanceToPlayer <= fireRange)
                    {
                        moveDir = Vector3.zero;
                        canMoveRanged = false;

                        if (canFireOrAttack)
                        {
                            RaycastHit fireCheckChecker;
                            if (Physics.Raycast(fireCheckPosition.position, fireCheckPosition.forward, out fireCheckChecker, fireRange + 5f, fireCheckMask))
                            {
                                if (fireCheckChecker.transform.CompareTag("Player"))
                                {
                                    FireProjectile();
                                }
                                else
                                {
                                    canMoveRanged = true;
                                }
                            }
                            else
                            {
                                canMoveRanged = true;
                            }
                        }

                    }

                    if (canMoveRanged)
                    {
                        if (!movingToOpenSpot)
                        {
                            if (enemyRB.velocity.magnitude < 0.5f && enemyShaking == false)
                            {
                                Timing.RunCoroutine(CheckForOpenSpot());
                            }
                        }

                        moveDir = (player.position - transform.position).normalized * currentSpeed;
                    }
                }
            }
        }

        // Handle No Chase Firing separately - copy the firing conditions from the attack loop above, use some randomness in timer so its not sync
        if (ability == specialAbility.NoChaseRandomFire && !noChaseFiring && enemyApproached)
        {
            noChaseFireDelay -= Time.deltaTime;

            if (noChaseFireDelay < 0)
            {
                noChaseFiring = true;
                Timing.RunCoroutine(FireNoChase());
            }
        }
    }

    public void CallMeleeAttack()
    {
        // Cleared again at the end of MeleeWeaponAttack: with defaults, 0.4 seconds of swing plus
        // 0.5 seconds of cooldown.
        canFireOrAttack = false;
        Timing.RunCoroutine(MeleeWeaponAttack());
    }

    IEnumerator<float> MeleeWeaponAttack()
    {
        enemyMeleeTrail.Emit = true;
        enemyMeleeTrailAnim.Play("Swing");
        enemyAnim.Play("MeleeSwing");

		if (fireSound)
		{
			SoundManager.PlaySFX(fireSound, false, 0f, SoundManager.GetVolumeSFX() * 0.8f, Random.Range(0.8f, 1f), transform.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
		}

		yield return Timing.WaitForSeconds(attackDuration);
        enemyMeleeTrail.Emit = false;

        yield return Timing.WaitForSeconds(0.5f); // This will be the fire delay timer
        canFireOrAttack = true;
    }

    /// <summary>
    /// For the "fire randomly" ability only
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> FireNoChase()
    {
        // The integer overload excludes its upper bound, so a burst has 4 to 7 shots.
        int noChaseFireNumber = Random.Range(4, 8);

        yield return Timing.WaitForSeconds(0.4f);

        for (int i = 0; i < noChaseFireNumber; i++)
        {
            // Each shot also passes FireProjectile's own checks, so frozen or paused frames skip
            // shots but still use up the count.
            if (enemyDead)
            {
                break;
            }

            FireProjectile();
            yield return Timing.WaitForSeconds(Random.Range(fireDelayRange.x, fireDelayRange.y));
        }

        // Re-arms the countdown in HandleMovementStates; clearing noChaseFiring afterwards lets
        // the next burst start.
        noChaseFireDelay = Random.Range(4f, 6f);

        noChaseFiring = false;
    }

    void AbortChargeAttack()
    {
        charging = false;
        // The next wind-up is chargeTimer plus 0 to under 2 seconds; 3 gives 3 to 5.
        tempChargeTimer = chargeTimer + Random.Range(0f, 2f);
    }

    IEnumerator<float> CheckForOpenSpot()
    {
        float checkDistance = 10f;
        while (true)
        {
            // Picks a random probe each frame until one has a clear 10-unit ray and ground under
            // its far end; the no-mask raycast tests the default raycast layers.
            int firstDir = Random.Range(0, obstacleCheckers.Length);

            if (Physics.Raycast(obstacleCheckers[firstDir].position, obstacleCheckers[firstDir].forward, checkDistance))
            {

            }
            else
            {
                // The point 10 units out is checked for ground on wanderHitMask within 10 units
                // below, so the enemy does not head off a ledge.
                Vector3 floorCheckPoint = obstacleCheckers[firstDir].position + obstacleCheckers[firstDir].forward * checkDistance;
                RaycastHit floorCheck;
                if (Physics.Raycast(floorCheckPoint, Vector3.down, out floorCheck, checkDistance, wanderHitMask))
                {
                    movingToOpenSpot = true;
                    floorCheckPoint = floorCheck.point;
                    // The direction is taken from the enemy's centre to the ground point, not
                    // along the probe's own axis.
                    newMoveOpenSpot = (floorCheckPoint - transform.position).normalized;
                    Timing.RunCoroutine(MoveToOpenSpot());
                    yield break;
                }
            }

            // Waits one frame before trying another random probe.
            yield return 0.0f;
        }
    }

    IEnumerator<float> CallDodge()
    {
        canDodge = false;

        int firstDir = 0;
        while (true)
        {
            // Same search as CheckForOpenSpot but over 5 units, giving a short sidestep.
            firstDir = Random.Range(0, obstacleCheckers.Length);

            if (Physics.Raycast(obstacleCheckers[firstDir].position, obstacleCheckers[firstDir].forward, 5))
            {

            }
            else // If there's nothing in this direction, go move to this direction to swivel around objects
            {
                Vector3 floorCheckPoint = obstacleCheckers[firstDir].position + obstacleCheckers[firstDir].forward * 5;
                RaycastHit floorCheck;
                if (Physics.Raycast(floorCheckPoint, Vector3.down, out floorCheck, 5f, wanderHitMask))
                {
                    dodging = true;
                    floorCheckPoint = floorCheck.point;
                    newMoveOpenSpot = (floorCheckPoint - transform.position).normalized;
                    break;
                }
            }

            yield return 0f;
        }

        // The dodge direction holds for 0.4 seconds; ResetDodge then adds the cooldown before the
        // next.
        Timing.RunCoroutine(ResetDodge());



        // this method will use raycast objects to figure out where there is no walls/objects to move into, and move in that direction
    }

    IEnumerator<float> MoveToOpenSpot()
    {
        // Move to the new spot. Wait until the enemy has arrived to it and stop
        yield return Timing.WaitForSeconds(0.3f);
        // Cleared after a fixed 0.3 seconds without checking position; at 16.5 units per second
        // that is about 5 units.
        movingToOpenSpot = false;
    }

    /// <summary>
    /// This gets called on ranged enemies, to fire whenever the enemy approaches the player for the first time.
    /// </summary>
	public void ApproachedRanged()
	{       
		// Only the first call does anything; later calls return until PlayerDied clears the flag.
		if (!enemyApproached)
		{
            enemyApproached = true;
            noChaseFiring = false;

            RaycastHit approachedFireCheck;
            // A ranged enemy other than NoChaseRandomFire gets one opening shot when it has a
            // clear line to the player.
            if (ability != specialAbility.NoChaseRandomFire && attack == attackType.Ranged && Physics.Raycast(fireCheckPosition.position, fireCheckPosition.forward, out approachedFireCheck, fireRange + 5f, fireCheckMask))
            {
                if (approachedFireCheck.transform.CompareTag("Player"))
                {
                    FireProjectile();
                }
            }
        }
	}

    IEnumerator<float> ResetDodge()
    {
        yield return Timing.WaitForSeconds(0.4f);
        // The dodge lasts 0.4 seconds; dodging again is allowed after a further 0.5 to 2 seconds.
        dodging = false;

        yield return Timing.WaitForSeconds(Random.Range(0.5f, 2f));
        canDodge = true;
    }

    void FireProjectile()
	{
		// A shot asked for while dead, frozen or paused is dropped without touching
		// canFireOrAttack.
		if (enemyDead || GlobalManager.instance.gameplayFrozen || GlobalManager.instance.gamePaused)
		{
			return;
		}

		if (rangedProjectile)
		{
			// Shooting is blocked until FireAttackDelay re-enables it after a random delay.
			canFireOrAttack = false;

			if (!holdingWeapon)
			{
				enemyAnim.SetBool("Attacking", true);
			}

			if (projectilesToFireAtATime > 1)
			{
                Timing.RunCoroutine(ProjectileMultiFire());
			}
			else
			{
				// The pooled projectile takes its damage from projectileMeleeDamage and faces the
				// fire point's forward.
				Transform projectileInstance = PoolManager.Pools["PoolManager"].Spawn(rangedProjectile, rangedFirePosition.position, Quaternion.identity);
                projectileInstance.GetComponent<ProjectileBase>().damage = projectileMeleeDamage;
				projectileInstance.forward = rangedFirePosition.forward;

				float updatedFireForce = fireForce;
				if (GlobalManager.instance.upgrade_SlowEnemyProjectiles)
				{
					// The slow-projectile upgrade scales the impulse by 0.7, so 500 becomes 350.
					updatedFireForce = fireForce * 0.7f;
				}

				projectileInstance.GetComponent<Rigidbody>().AddForce(rangedFirePosition.forward * updatedFireForce, ForceMode.Impulse);

				if (fireSound)
				{
					SoundManager.PlaySFX(fireSound, false, 0f, SoundManager.GetVolumeSFX() * 0.8f, Random.Range(0.8f, 1f), rangedFirePosition.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
				}

				if (holdingWeapon)
				{
					if (muzzleFlashParticles)
					{
						muzzleFlashParticles.Play();
					}
				}

				// An acid pool projectile is handed the player's position at firing time as the
				// place its pool spawns.
				if (projectileInstance.GetComponent<ProjectileBase>().type == ProjectileBase.projectileType.AcidPool)
				{
					projectileInstance.GetComponent<ProjectileBase>().poolSpawnPosition = player.position;
				}
			}

			
			// AttackDelay ends the attack animation and FireAttackDelay re-enables firing; in
			// multi-fire they start at once, alongside the volley.
			Timing.RunCoroutine(AttackDelay());
			Timing.RunCoroutine(FireAttackDelay());
		}

	}

	IEnumerator<float> ProjectileMultiFire()
	{
		if (multiFireSound)
		{
			SoundManager.PlaySFX(multiFireSound, false, 0f, SoundManager.GetVolumeSFX() * 0.8f, Random.Range(0.8f, 1f), rangedFirePosition.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
		}

		for (int i = 0; i < projectilesToFireAtATime; i++)
		{
			if (enemyDead || GlobalManager.instance.gameplayFrozen)
			{
				yield break;
			}

			// Pausing holds the volley in place, while freezing or death ends it.
			while (GlobalManager.instance.gamePaused)
			{
				yield return 0;
			}

            Vector3 newRot = transform.eulerAngles;
            // Each shot's yaw is the enemy's yaw plus a random offset in ±fireSpread degrees, set
            // on the fire point itself.
            newRot.y += Random.Range(-fireSpread, fireSpread);
            rangedFirePosition.rotation = Quaternion.Euler(newRot);

			Transform projectileMultiInstance = PoolManager.Pools["PoolManager"].Spawn(rangedProjectile, rangedFirePosition.position, Quaternion.identity);
			projectileMultiInstance.forward = rangedFirePosition.forward;

			float updatedFireForce = fireForce;
			if (GlobalManager.instance.upgrade_SlowEnemyProjectiles)
			{
				updatedFireForce = fireForce * 0.7f;
			}

			if (holdingWeapon)
			{
				if (muzzleFlashParticles)
				{
					muzzleFlashParticles.Play();
				}
			}

			if (fireSound)
			{
				SoundManager.PlaySFX(fireSound, false, 0f, SoundManager.GetVolumeSFX() * 0.8f, Random.Range(0.8f, 1f), rangedFirePosition.position, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
			}

			projectileMultiInstance.GetComponent<Rigidbody>().AddForce(rangedFirePosition.forward * updatedFireForce, ForceMode.Impulse);

			// A volley of n shots takes about n × multiFireDelay seconds.
			yield return Timing.WaitForSeconds(multiFireDelay);
		}
	}

	public void TouchedPlayer()
	{
		// Repeated touches within the 1.1-second window are ignored.
		if (justTouchedPlayer)
		{
			return;
		}

		// Weapon holders keep the attack bool off; the others show it for attackDuration.
		if (!holdingWeapon)
		{
			enemyAnim.SetBool("Attacking", true);
			Timing.RunCoroutine(AttackDelay());
		}

		justTouchedPlayer = true;
		Timing.RunCoroutine(TouchDelay());
    }

    IEnumerator<float> AttackDelay()
    {
        yield return Timing.WaitForSeconds(attackDuration);
		if (!holdingWeapon)
		{
			enemyAnim.SetBool("Attacking", false);
		}
        
    }

    IEnumerator<float> FireAttackDelay()
    {
        // With the default range this re-enables firing and ranged movement 1 to 3 seconds after a
        // shot.
        float fireDelay = Random.Range(fireDelayRange.x, fireDelayRange.y);
		yield return Timing.WaitForSeconds(fireDelay);
		canFireOrAttack = true;
		canMoveRanged = true;
    }

    IEnumerator<float> TouchDelay()
	{
        // Enemy perception delay on touching player...
        yield return Timing.WaitForSeconds(1.1f);

		justTouchedPlayer = false;
    }

    void UpdateAnimators()
    {
        // Movement    
        if (enemyCanMove)
        {
            if (useSimpleAnimator)
            {
                if (enemyRB.velocity.magnitude > 1f)
                {
                    enemyAnim.SetBool("Moving", true);
                }
                else
                {
                    enemyAnim.SetBool("Moving", false);
                }
            }
            else
            {
                // Velocity is turned into local axes and divided by currentSpeed, so moving
                // straight ahead at full speed gives Forward 1 and Right 0.
                Vector3 localVelocity = transform.InverseTransformDirection(enemyRB.velocity / currentSpeed);

                enemyAnim.SetFloat("Forward", localVelocity.z);
                enemyAnim.SetFloat("Right", localVelocity.x);
            }
        }
        else
        {
            if (useSimpleAnimator)
            {
                enemyAnim.SetBool("Moving", false);
            }
            else
            {
                enemyAnim.SetFloat("Forward", 0f);
                enemyAnim.SetFloat("Right", 0f);
            }
        }
    }

    void HandleRotation()
    {
        // On Move while wandering...
        if (enemyState == state.Wandering && enemyRB.velocity.magnitude > 0.5f && !noChaseFiring)
        {
            Quaternion direction = Quaternion.LookRotation(enemyRB.velocity);
            transform.rotation = Quaternion.Slerp(transform.rotation, direction, Time.deltaTime * 3f);
        }
        // Focus the player if they're in detection range
        else if (attack == attackType.Ranged || (enemyState == state.Attacking && !charging && !bouncing))
        {

            // Ranged enemies always turn toward the player, and so do attacking melee enemies that
            // are not charging or spinning, at rate 5.
            Quaternion direction = Quaternion.LookRotation(player.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, direction, Time.deltaTime * 5f);
        }
        else if (ability == specialAbility.Charges && charging)
        {
            Quaternion direction = Quaternion.LookRotation(playerChargeLocation - transform.position);
            // A charger faces its fixed charge target instead of the moving player.
            transform.rotation = Quaternion.Slerp(transform.rotation, direction, Time.deltaTime * 5f);
        }
    }

    Vector3 RandomPoint(float range)
    {
        // Sampled around the starting position raised by 2, within a sphere of the given range,
        // then cast 3 units down onto wanderHitMask. With range 3 the start height varies from -1
        // to +5, so higher samples miss the ground.
        Vector3 newPoint = new Vector3(startingPosition.x, startingPosition.y + 2f, startingPosition.z) + Random.insideUnitSphere * range;
        RaycastHit wanderHit;
        if (Physics.Raycast(newPoint, Vector3.down, out wanderHit, 3f, wanderHitMask))
        {
            wanderPoint = wanderHit.point;
            return wanderPoint;
        }
        else
        {
            // A missed cast falls back to the starting position, so the enemy walks home.
            wanderPoint = startingPosition;
            return wanderPoint;
        }
    }

    IEnumerator<float> ArrivedAtPoint()
    {
        // Waits pointWaitTime plus -1 to under 3 seconds; 2 gives 1 to 5 seconds. The range of the
        // next point is rolled between wanderRange.x and wanderRange.y.
        yield return Timing.WaitForSeconds(pointWaitTime + Random.Range(-1f, 3f));
        wanderPoint = RandomPoint(Random.Range(wanderRange.x, wanderRange.y));
        hasRandomPoint = true;
    }

    public void DisableEnemy(bool bypassCombo)
    {
        // Marks the enemy dead, which stops movement, firing and bursts, and turns off the
        // animator, physics, colliders and shadow so the body stays inert.
        enemyDead = true;
        enemySight.playerInTrigger = false;

        enemyAnim.enabled = false;

        enemyRB.isKinematic = true;

        for (int i = 0; i < enemyColliders.Length; i++)
        {
            enemyColliders[i].enabled = false;
        }

        GetComponentInChildren<Projector>().enabled = false;

        if (spinSource)
        {
            spinSource.Stop();
        }        

        // Enemies flagged doesNotAffectEnemyCount do not count toward clearing the level.
        if (!doesNotAffectEnemyCount)
        {
            GlobalManager.instance.levelEnemyCount--;
        }

        // With bypassCombo set, neither the exit check nor the combo changes happen, though the
        // count above still drops.
        if (!bypassCombo)
        {
            // The kill that brings the count to zero shows the exit once, at this enemy's
            // position.
            if (GlobalManager.instance.levelEnemyCount == 0 && GlobalManager.instance.exitAppearedInThisLevel == false)
            {
                GlobalManager.instance.exitAppearedInThisLevel = true;
                GameObject.FindGameObjectWithTag("LevelExit").GetComponent<LevelExit>().ShowExitAppearing(transform.position);
            }

            // Handle Combos
            if (GlobalManager.instance.comboCounterActive)
            {
                GlobalManager.instance.IncrementCombo();
            }
            else
            {
                // Combo has been active for a bit, but then fell out of combo, so it reset back down to 1 already. Dont increase combo count
                if (GlobalManager.instance.currentComboCount > 1 && !GlobalManager.instance.comboCounterActive)
                {
                    GlobalManager.instance.ComboStart();
                }
                else
                {
                    // first combo is fallen, it's gonna start at one, but since I'm killing an enemy, I need combo to be active, so increment by 1
                    GlobalManager.instance.currentComboCount++;
                }
            }
        }


        // Check if Health regained on kills is activated
        if (GlobalManager.instance.upgrade_RegenHP)
        {
            // Roll is 0 to 99, so a chance of 25 succeeds on 25 of the 100 values.
            int regenHpCheck = Random.Range(0, 100);
            // get random between 0 - 99
            if (regenHpCheck < GlobalManager.instance.regenHealthUpgradeChance)
            {
                Health playerHealth = player.GetComponent<Health>();

                int amountOfHealthRestored = 1;
                // Health is capped at startingHealth. At 4 of 5 the heal is 1 and health goes to
                // 5; at 5 of 5 the heal is 0 and the popup reads Health at Max; at 2 of 5 health
                // goes to 3.
                if (playerHealth.currentHealth + 1 >= playerHealth.startingHealth)
                {
                    amountOfHealthRestored = playerHealth.startingHealth - playerHealth.currentHealth;                   
                    playerHealth.currentHealth = playerHealth.startingHealth;
                }
                else
                {
                    amountOfHealthRestored = 1;
                    playerHealth.currentHealth++;
                }
                

                if (healthRegenUI)
                {
                    string uiText = "Health + " + amountOfHealthRestored.ToString();

                    if (amountOfHealthRestored <= 0)
                    {
                        uiText = "Health at Max";
                    }

                    Transform healthRegenUIInstance = PoolManager.Pools["PoolManager"].Spawn(healthRegenUI, transform.position + Vector3.up * 3f, Quaternion.identity);
                    healthRegenUIInstance.GetComponent<WorldSpaceHandler>().Spawn(uiText);
                }

                // The UI is refreshed after each successful roll, even when nothing was restored.
                Camera.main.GetComponent<UIManager>().UpdateHealthCounter(playerHealth.currentHealth, playerHealth.startingHealth);
            }
        }
    }

    public void PlayerDied()
    {
        enemyApproached = false;
        hitByProjectile = false;

        // Turning off the sight collider stops the trigger reporting the player again; together
        // with the cleared flags this keeps the enemy wandering.
        enemySight.GetComponent<Collider>().enabled = false;
        enemySight.playerInTrigger = false;
        enemyState = state.Wandering;

    }

    public void PushbackEnemy(Vector3 pushbackDirForce, float pushbackDelay)
    {
        // The impulse acts freely until pushbackDelay ends, because movement is suspended until
        // PushbackSequence clears the flag.
        pushedBack = true;

        enemyRB.AddForce(pushbackDirForce, ForceMode.Impulse);

        Timing.RunCoroutine(PushbackSequence(pushbackDelay));
    }

    IEnumerator<float> PushbackSequence(float pushDelay)
    {
        yield return Timing.WaitForSeconds(pushDelay);

        pushedBack = false;
    }

	public void AttackedByPlayer()
	{
		// Latches the Attacking state; only PlayerDied clears it.
		hitByProjectile = true;
	}

    /// <summary>
    /// Called when the blackhole is enlarging, and player lets go of the ball, regardless of whether the blackhole pops - call this method. The blackhole
    /// here is inside the ball, so no player effect comes from it.
    /// </summary>
    public void AttractedToBlackHole(Vector3 blackholePos, float vacuumForce)
    {
        // Turning off movement and removing every constraint lets the FixedUpdate pull move and
        // spin the body freely, and the animator is held at full forward motion.
        blackholeDeath = true;
        enemyCanMove = false;
        blackholePosition = blackholePos;
        blackholeVacuumForce = vacuumForce;
        enemyRB.constraints = RigidbodyConstraints.None;

        GetComponentInChildren<Projector>().enabled = false;

        if (useSimpleAnimator)
        {
            enemyAnim.SetBool("Moving", true);
        }
        else
        {
            enemyAnim.SetFloat("Forward", 1f);
        }
    }

    /// <summary>
    /// Melee enemies chase or use abilities; Ranged enemies keep distance and fire along their
    /// facing.
    /// </summary>
    public enum attackType
	{
		Melee, Ranged
	}

    public enum eliteType
    {
        Soldier, Ninja
    }

	public enum specialAbility
    {
        /// <summary>
        /// Chooses the per-frame behaviour in HandleMovementStates; NoChaseRandomFire also keeps a
        /// non-elite enemy out of the Attacking state.
        /// </summary>
        Chases, Flees, Charges, NoChaseRandomFire, Bouncer, MeleeWeapon
    }

	public enum state
    {
        /// <summary>
        /// Wandering follows random points around the start; Attacking runs the attack and ability
        /// logic.
        /// </summary>
        Wandering, Attacking
    }
}
