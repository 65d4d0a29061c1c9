using MovementEffects;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One component serves the player, enemies and breakable objects. The role comes from the tag in
/// Start, and anything tagged neither Player nor Enemy is treated as breakable.
/// </summary>
public class Health : MonoBehaviour
{
    public int currentHealth = 2;
    private float shakeIntensity = 0.5f;
    private float flashLength = 0.3f;
    [SerializeField] private bool breakOnTouch;

    [HideInInspector] public int startingHealth;

    [SerializeField] private AudioClip[] hitSounds;
    private SkinnedMeshRenderer skinMesh;
    private PlayerController playerC;
    private EnemyController enemyC;

    [HideInInspector] public bool alreadyDead;
    [SerializeField] private bool callScreenShake;
    [SerializeField] private Material flashMaterial;
    private Material originalMaterial;

    private bool flashing;

    private UIManager ui;

    [Header("Death Effects")]
    [SerializeField] private GameObject[] bodyParts;
    [SerializeField] private float bodyPartForce = 10f;
    [SerializeField] private LayerMask destroyForceMask;
    [SerializeField] private GameObject deathParticles;
    [SerializeField] private AudioClip[] deathSound;
    [SerializeField] private GameObject[] deathDecals;
    [SerializeField] private int healthPackDropChance = 5;
    private bool recentlyHitByMelee;

    [Header("Death Spawn")]
    [SerializeField] private SpawnOnDeath[] spawnGroup;
    [SerializeField] private GameObject healthPack;

    void Start()
    {
        //See if this is a player or enemy, assign scripts accordingly
        if (transform.CompareTag("Player"))
        {
            playerC = GetComponent<PlayerController>();
            ui = Camera.main.GetComponent<UIManager>();          
        }

        if (transform.CompareTag("Enemy"))
        {
            enemyC = GetComponent<EnemyController>();
        }

        // startingHealth is the maximum and starts at the inspector value of currentHealth. The
        // upgrade below raises the maximum but not current health, so 2 with a bonus of 1 shows
        // 2/3.
        startingHealth = currentHealth;

        //Update max HP if you have the upgrade
        if (playerC && GlobalManager.instance.upgrade_IncreaseMaxHP)
        {
            startingHealth += GlobalManager.instance.upgradeHealthBonus;
            // ui is only assigned for the Player tag, which is also the only case where playerC is
            // set.
            ui.UpdateHealthCounter(currentHealth, startingHealth);
        }

        //If the object is the player or an enemy, grab the skinned mesh renderer to flash when damaged
        if (playerC || enemyC)
        {
            skinMesh = GetComponentInChildren<SkinnedMeshRenderer>();
            // Kept so FlashEffect can put the mesh back after swapping in flashMaterial.
            originalMaterial = skinMesh.material;
        }
    }

    public void CallPlayerDeath()
    {
        // Turning movement off first also stops TakeDamage from calling death a second time.
        playerC.playerCanMove = false;
        GlobalManager.instance.playerIsDead = true;

        Camera.main.GetComponent<CameraController>().CameraShake(0.75f, 0.5f);

        //If the player is dying, but also has weapons, have them drop their weapons so they don't float in air.
        if (playerC.firstWeapon)
        {
            playerC.firstWeapon.DropWeapon();
        }

        if (playerC.secondWeapon)
        {
            playerC.secondWeapon.DropWeapon();
        }

        playerC.currentActiveWeapon = null;

        // Every object tagged Enemy must carry an EnemyController.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            enemies[i].GetComponent<EnemyController>().PlayerDied();
        }

        Timing.RunCoroutine(CallDeath());
    }

    public void InstantDeath()
    {
        // Runs only in debug mode and only on objects with an EnemyController. It is passed as
        // non-melee so the melee cooldown cannot block it.
        if (GlobalManager.instance.debugMode && !enemyC.enemyDead)
        {
            TakeDamage(100, 0, 0, 0, false);
        }
    }

    IEnumerator<float> CallDeath()
    {
        //Enabling Kinematic here is an easy fix for a Unity Physics bug that would cause enemies to fling backwards when killed with the Plasma Cutter beam on their initial collision frame
        GetComponent<Rigidbody>().isKinematic = true;

        //Explosion of body parts on death
        if (bodyParts.Length > 0)
        {
            for (int i = 0; i < bodyParts.Length; i++)
            {
                // Parts start one unit above the body, scattered up to half a unit on x and z.
                Vector3 spawnPos = transform.position + Vector3.up;

                spawnPos.x += Random.Range(-0.5f, 0.5f);
                spawnPos.z += Random.Range(-0.5f, 0.5f);

                PoolManager.Pools["PoolManager"].Spawn(bodyParts[i], spawnPos, Quaternion.identity);
            }
        }

        //On death, play sound and death particles
        if (deathSound.Length > 0)
        {
            SoundManager.PlaySFX(deathSound[Random.Range(0, deathSound.Length)], false, 0, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.9f, 1.1f), transform.position);
        }

        if (deathParticles)
        {
            Transform deathEffect = PoolManager.Pools["PoolManager"].Spawn(deathParticles, transform.position + Vector3.up / 2, Quaternion.identity);
            // Returned to the pool after one particle cycle.
            PoolManager.Pools["PoolManager"].Despawn(deathEffect, deathEffect.GetComponent<ParticleSystem>().main.duration);

        }

        //Spawn a decal that spawns on the floor where the player died
        if (deathDecals.Length > 0)
        {
            PoolManager.Pools["PoolManager"].Spawn(deathDecals[Random.Range(0, deathDecals.Length)], transform.position + Vector3.up, Quaternion.identity);
        }

        yield return Timing.WaitForSeconds(0.05f);

        //A very short yield is needed to give the body parts enough time to be instaniated.
        //This way, our explosion force will have an affect on them (if we apply it directly after Instantiate, the rigidbody hasn't been registered by the physics engine yet)
        if (bodyParts.Length > 0)
        {
            // Uses the same 2-unit radius as the force below. Only rigidbodies on destroyForceMask
            // are pushed, with a 0.3 upward lift.
            Collider[] cols = Physics.OverlapSphere(transform.position, 2f, destroyForceMask);

            foreach (Collider col in cols)
            {
                if (col.GetComponent<Rigidbody>())
                {
                    col.GetComponent<Rigidbody>().AddExplosionForce(bodyPartForce, transform.position, 2f, 0.3f);
                }
            }
        }

        if (playerC)
        {
            playerC.PlayerDeath();
        }

        //Disable collider on death
        GetComponent<Collider>().enabled = false;

        //If we're dead, stop all trails/particles from our meshes
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }

        //Enemy-specific Actions
        if (enemyC)
        {
            //Disable all renderers, so player can't see deleted enemy...
            Renderer[] rend = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < rend.Length; i++)
            {
                rend[i].enabled = false;
            }

            if (callScreenShake)
            {
                Camera.main.GetComponent<CameraController>().CameraShake(0.4f, 0.3f);
            }

            // Drops are spawned before DisableEnemy, since SpawnObjects reads enemyC.egoToGrant.
            SpawnObjects();
            enemyC.DisableEnemy(false);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        //Some objects break when the player touches them
        if (!alreadyDead && breakOnTouch && col.transform.CompareTag("Player"))
        {
            // Five damage with no flash or shake.
            TakeDamage(5, 0, 0, 0, false);
        }
    }

    //For some enemies, this makes sure they're disabled properly on level start (rather than being immediately shown)
    public void DisableEnemyOnSpawn()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }

        // Relies on skinMesh from Start, so it must run after Start on an enemy.
        skinMesh.enabled = false;
        enemyC.DisableEnemy(true);
    }

    private void GenericDestroy()
    {
        if (deathSound.Length > 0)
        {
            SoundManager.PlaySFX(deathSound[Random.Range(0, deathSound.Length)], false, 0, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.9f, 1.1f), transform.position);
        }

        if (deathParticles)
        {
            Transform particles = PoolManager.Pools["PoolManager"].Spawn(deathParticles, transform.position + Vector3.up / 2, Quaternion.identity);
            PoolManager.Pools["PoolManager"].Despawn(particles, particles.GetComponent<ParticleSystem>().main.duration);
        }
        

        // The object is hidden and made non-solid rather than destroyed, so it needs its own
        // Renderer and Collider.
        GetComponent<Renderer>().enabled = false;
        GetComponent<Collider>().enabled = false;

        SpawnObjects();
    }

    private void SpawnObjects()
    {

        //Check if the enemy has any ego/ammo to spawn on death
        for (int i = 0; i < spawnGroup.Length; i++)
        {
            // rand is 0 to 99, so spawnChance works as a percentage.
            int rand = Random.Range(0, 100);
            int spawnLikelihood = spawnGroup[i].spawnChance;

            //If we are spawning ammo, then we need to check our current ammo count, and see which weapons we have.
            //If our ammo is low, increase the chance that we want to drop it on death
            if (spawnGroup[i].isAmmo)
            {
                // Each ammo type used by either weapon that is below 35% adds 20, once per type. A
                // drop with spawnChance 10 and low plasma and gun powder rolls at 50%.
                PlayerController playC = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
                if ((playC.firstWeapon && playC.firstWeapon.ammoTypeInt == 0) || (playC.secondWeapon && playC.secondWeapon.ammoTypeInt == 0)) //Plasma
                {
                    // A float cast avoids integer division, so 30 of 100 gives 30.
                    float currentPlasmaAmount = ((float)GlobalManager.instance.ammoPlasma / GlobalManager.instance.ammoMaxPlasma) * 100f;
                    if (currentPlasmaAmount < 35f)
                    {
                        spawnLikelihood += 20;
                    }
                }

                if ((playC.firstWeapon && playC.firstWeapon.ammoTypeInt == 1) || (playC.secondWeapon && playC.secondWeapon.ammoTypeInt == 1)) //Gun powder
                {
                    float currentGunPowderAmount = ((float)GlobalManager.instance.ammoGunPowder / GlobalManager.instance.ammoMaxGunPowder) * 100f;
                    if (currentGunPowderAmount < 35f)
                    {
                        spawnLikelihood += 20;
                    }
                }

                if ((playC.firstWeapon && playC.firstWeapon.ammoTypeInt == 2) || (playC.secondWeapon && playC.secondWeapon.ammoTypeInt == 2)) //Dark Matter
                {
                    float currentDarkMatterAmount = ((float)GlobalManager.instance.ammoDarkMatter / GlobalManager.instance.ammoMaxDarkMatter) * 100f;
                    if (currentDarkMatterAmount < 35f)
                    {
                        spawnLikelihood += 20;
                    }
                }
            }

            //If RNG says we need to spawn an object...
            if (rand < spawnLikelihood)
            {
                //Spawn That Object
                Transform spawned = PoolManager.Pools["PoolManager"].Spawn(spawnGroup[i].spawnObject, transform.position, Quaternion.identity);

                if (spawned.GetComponent<EgoSpawner>())
                {
                    // The ego amount comes from the dying enemy; a breakable has none to give.
                    spawned.GetComponent<EgoSpawner>().SpawnEgo(enemyC ? enemyC.egoToGrant : 0);
                }

                if (spawned.GetComponent<AmmoSpawner>())
                {
                    spawned.GetComponent<AmmoSpawner>().SpawnAmmo();
                }

                if (spawned.GetComponent<WeaponSpawner>())
                {
                    spawned.GetComponent<WeaponSpawner>().SpawnWeapon();
                }

                if (spawned.GetComponent<MiniSlugSpawner>())
                {
                    spawned.GetComponent<MiniSlugSpawner>().SpawnSlugs();
                }
            }
        }

        //Randomly spawn Health Pack, but make it more likely if we're at low health
        if (enemyC && healthPack)
        {
            // The chance is 5% by default and rises to 25% below 3 health. Health packs only drop
            // from enemies.
            int rand = Random.Range(0, 100);
            int spawnLikelihood = healthPackDropChance;
            Health playH = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();

            if (playH.currentHealth < 3) //Make it more likely if we're low health
            {
                spawnLikelihood += 20;
            }

            if (rand < spawnLikelihood)
            {
                PoolManager.Pools["PoolManager"].Spawn(healthPack, transform.position, Quaternion.identity);
            }
        }
    }

    IEnumerator<float> ResetMeleeBool()
    {
        // The melee cooldown depends on the character: 0.5 s for Soldier, 0.3 s for Ninja.
        if (GlobalManager.instance.playerCharacter == GlobalManager.character.Soldier)
        {
            yield return Timing.WaitForSeconds(0.5f);
        }

        if (GlobalManager.instance.playerCharacter == GlobalManager.character.Ninja)
        {
            yield return Timing.WaitForSeconds(0.3f);
        }

        recentlyHitByMelee = false;
    }

    //Take damage here, seperately for both Player and Enemy
    public void TakeDamage(int amount, float flashDuration = 0f, float shakeStrength = 0f, float shakeInitialDelay = 0f, bool isMelee = false)
    {
        // Dead objects ignore damage, and melee hits are ignored during the melee cooldown. The
        // player takes no damage while flashing, so flashDuration is the player's invulnerability
        // window. Enemies have no such window.
        if (alreadyDead || (recentlyHitByMelee && isMelee) || (playerC && flashing))
        {
            return;
        }

        // Health is not clamped and can go below zero.
        currentHealth -= amount;

        if (hitSounds.Length > 0)
        {
            SoundManager.PlaySFX(hitSounds[Random.Range(0, hitSounds.Length)], false, 0, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.8f, 1.1f), transform.position);
        }

        //Prevent the player from being hit too many times at once by a melee-enabled enemy
        if (isMelee)
        {
            recentlyHitByMelee = true;
            Timing.RunCoroutine(ResetMeleeBool());
        }

        if (playerC)
        {
            // Death only triggers while the player can move. Otherwise the counter is refreshed,
            // even at zero or below.
            if (currentHealth <= 0 && playerC.playerCanMove)
            {
                alreadyDead = true;
                CallPlayerDeath();
                return;
            }
            else
            {
                ui.UpdateHealthCounter(currentHealth, startingHealth);
            }
        }

        if (enemyC)
        {
            // The enemy is notified of every hit, lethal ones included.
            enemyC.AttackedByPlayer();
            // A black hole kills whatever health is left.
            if (currentHealth <= 0 || enemyC.blackholeDeath)
            {
                alreadyDead = true;
                enemyC.enemyCanMove = false;
                Timing.RunCoroutine(CallDeath());
                return;
            }
        }

        // Breakable objects skip the flash block below, as they have no skinned mesh.
        if (!playerC && !enemyC && currentHealth <= 0)
        {
            alreadyDead = true;
            GenericDestroy();
        }

        //For both Player and Enemy on damaged...
        if ((!flashing && playerC) || enemyC)
        {
            //If this is an enemy, disable their movement while flashing is active
            if (enemyC)
            {
                enemyC.enemyShaking = true;
            }

            // These are shared fields, so a later hit overwrites them before an earlier
            // ShakeEffect reads them after its delay.
            flashLength = flashDuration;
            shakeIntensity = shakeStrength;

            //If there's time to shake, run the effect
            if(shakeStrength > 0)
            {
                Timing.RunCoroutine(ShakeEffect(shakeInitialDelay));
            }

            // For enemies a new flash starts on every hit. The first to finish restores the
            // material and clears flashing.
            Timing.RunCoroutine(FlashEffect());
            flashing = true;
        }
    }

    IEnumerator<float> ShakeEffect(float delay)
    {
        yield return Timing.WaitForSeconds(delay);

        float shake = shakeIntensity;
        // The shake fades out in intensity/(1+intensity) seconds, so 0.4 lasts about 0.29 s.
        float decreaseRate = 1f + shakeIntensity;
        // Read after the delay, so the object returns to where it stood when shaking began.
        Vector3 originalPos = transform.localPosition;

        yield return 0f;

        while (shake > 0)
        {
            Vector3 shakePos = originalPos + Random.insideUnitSphere * shake;
            // Keeping y fixed limits the jitter to the horizontal plane.
            shakePos.y = originalPos.y;
            transform.localPosition = shakePos;
            shake -= Time.deltaTime * decreaseRate;

            if (shake <= 0)
            {
                // Snaps back exactly so the jitter never leaves an offset.
                transform.localPosition = originalPos;
            }

            yield return 0f;
        }
    }

    IEnumerator<float> FlashEffect()
    {
        skinMesh.material = flashMaterial;

        yield return Timing.WaitForSeconds(flashLength);

        skinMesh.material = originalMaterial;
        flashing = false;

        //Enemies stay shaking after they've flashed to give damage indicator
        if (enemyC)
        {
            // Enemies stay frozen 0.15 s after the flash ends.
            yield return Timing.WaitForSeconds(0.15f);
            enemyC.enemyShaking = false;
        }
    }

    /// <summary>
    /// Sets the upgrade flag so later Start calls add the bonus too, then heals by the bonus,
    /// capped at the new maximum. Max 4, health 2 and bonus 2 gives 4/6.
    /// </summary>
    public void CallPlayerHealthIncrease()
    {
        GlobalManager.instance.upgrade_IncreaseMaxHP = true;
        startingHealth += GlobalManager.instance.upgradeHealthBonus;

        if (currentHealth + GlobalManager.instance.upgradeHealthBonus >= startingHealth)
        {
            currentHealth = startingHealth;
        }
        else
        {
            currentHealth += GlobalManager.instance.upgradeHealthBonus;
        }

        GlobalManager.instance.lastCurrentPlayerHealth = currentHealth;

        ui.UpdateHealthCounter(currentHealth, startingHealth);
    }
}
