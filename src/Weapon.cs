/*
 * This component is a weapon that the player can pick up, carry, fire and drop. While it lies on
 * the ground, its trigger shows a pickup prompt and reports itself to the player controller.
 * PickupWeapon and DropWeapon switch physics and colliders between the held state and the loose
 * state. UseWeapon is gated by canUseWeapon, which ResetFireDelay restores after a wait. Depending
 * on the weapon type, a shot is either a melee swing or pooled projectiles, with ammo drawn from
 * the global manager. A reference to the player is fetched after a short delay at start, and
 * firing depends on that reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using PathologicalGames;
using TMPro;

public class Weapon : MonoBehaviour
{
    public enum weaponType { PlasmaRifle, PlasmaPistol, PlasmaShotgun, PlasmaExploder, Pistol, MachineGun, Shotgun, BlackholeGenerator, Sledgehammer, Axe, BaseballBat, AssaultRifle, Katana, RPG };
    [Header("Weapon Configuration")]
    public weaponType weapon;

    public enum fireType { Auto, Single };
    public fireType fireRate;

    public string weaponName;
    /// <summary>
    /// WeaponSpawner compares this index with the indices of the weapons the player holds, to avoid
    /// spawning a duplicate.
    /// </summary>
    public int weaponIndex;
    [SerializeField] private GameObject projectile;
    /// <summary>
    /// Amount taken from the shared ammo pool per shot. The shotgun charges it once per blast, and
    /// the assault rifle charges it per burst round.
    /// </summary>
    [SerializeField] private int fireAmmoCost = 1;
    [SerializeField] private int projectileDamage = 1;
    public enum ammoType { Plasma, GunPowder, DarkMatter, Melee };
    public ammoType ammo;

    public int ammoTypeInt;
    public Texture weaponUIBackground;

    [SerializeField] private Collider mainCollider;
    [SerializeField] private Collider triggerCollider;

    [SerializeField] private float meleePushForce = 200f;
    [SerializeField] private float fireForce = 50f;
    [SerializeField] private float fireDelay = 0.10f;
    [SerializeField] private float fireSpread = 5f;
    /// <summary>
    /// Cleared on every use and set again by ResetFireDelay, so uses are at least one fire delay
    /// apart.
    /// </summary>
    private bool canUseWeapon = true;

    [SerializeField] private Transform fireTransform;
    public Gradient meleeTrailColor;

    [Header("Effects Configuration")]
    [SerializeField] private ParticleSystem muzzleFlash;
    [SerializeField] private AudioClip fireSound;
    [SerializeField] private AudioClip pickupSound;
    [SerializeField] private AudioClip droppedSound;
    [SerializeField] private AudioClip emptySound;
    [SerializeField] private ParticleSystem unheldParticles;
    [SerializeField] private float camShakeStrength = 0.1f;
    [SerializeField] private float camShakeLength = 0.2f;
    CameraController camController;

    [Header("UI Prompt")]
    [SerializeField] private Transform pickupCanvas;
    bool showingCanvas;
    [SerializeField] private TextMeshProUGUI pickupText;

    private Rigidbody weaponRB;
    private UIManager ui;

    [HideInInspector] public bool canBePickedUp;
    PlayerController player;

    private void Awake()
    {
        weaponRB = GetComponent<Rigidbody>();
        camController = Camera.main.GetComponent<CameraController>();
        ui = camController.GetComponent<UIManager>();

        // The weapon starts as a loose physics object. PickupWeapon makes it kinematic while it is
        // held.
        weaponRB.isKinematic = false;
        HideCanvas();
    }

    private void Start()
    {
        Timing.RunCoroutine(DelayPlayerReference());
    }

    IEnumerator<float> DelayPlayerReference()
    {
        // The player reference stays null until this wait ends: 0.1 plus 4.0 seconds if gameplay
        // is frozen, otherwise 0.1 plus 0.2 seconds, for 0.3 seconds in all.
        yield return Timing.WaitForSeconds(0.1f);
        if (GlobalManager.instance.gameplayFrozen) yield return Timing.WaitForSeconds(4.0f);
        else yield return Timing.WaitForSeconds(0.2f);
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    private void Update()
    {
        if (showingCanvas)
        {
            // This runs each frame, so the prompt stays 5 units above the weapon with a fixed
            // world tilt, whatever the weapon's own rotation.
            pickupCanvas.position = transform.position + Vector3.up * 5f;
            pickupCanvas.rotation = Quaternion.Euler(new Vector3(-80f, 180f, 0f));
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canBePickedUp = true;
            ShowCanvas();
            // Passing this weapon, and null on exit, tells the player controller which weapon a
            // pickup would take.
            if (other.GetComponent<PlayerController>()) other.GetComponent<PlayerController>().ToggleWeaponInRange(true, this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canBePickedUp = false;
            HideCanvas();
            if (other.GetComponent<PlayerController>()) other.GetComponent<PlayerController>().ToggleWeaponInRange(false, null);
        }
    }

    private void ShowCanvas()
    {
        showingCanvas = true;
        pickupCanvas.gameObject.SetActive(true);
        // The text after the rich-text colour tag is shown in that colour.
        pickupText.text = "Press 'E' to pickup <#00BEFFFF>" + weaponName;
        // The prompt is a world-space canvas rendered by the UI manager's camera instead of the
        // main camera.
        pickupCanvas.GetComponent<Canvas>().worldCamera = Camera.main.GetComponent<UIManager>().uiCamera;
    }

    public void HideCanvas()
    {
        pickupCanvas.gameObject.SetActive(false);
        showingCanvas = false;
    }

    private bool HasCurrentAmmoType()
    {
        // A shot is allowed only when the pool holds at least the full cost. For example, with a
        // cost of 3 and 2 rounds left, this returns false. Melee returns true whatever the pools
        // hold.
        if (ammo == ammoType.Plasma && GlobalManager.instance.ammoPlasma >= fireAmmoCost) return true;
        if (ammo == ammoType.GunPowder && GlobalManager.instance.ammoGunPowder >= fireAmmoCost) return true;
        if (ammo == ammoType.DarkMatter && GlobalManager.instance.ammoDarkMatter >= fireAmmoCost) return true;
        if (ammo == ammoType.Melee) return true;

        return false;
    }

    /// <summary>
    /// Takes fireAmmoCost away from the shared pool and refreshes that counter. Melee spends
    /// nothing.
    /// </summary>
    private void DecrementAmmoCount()
    {
        // Only one branch can match. The matching UI counter is refreshed right after the pool
        // changes, so the display follows the pool.
        if (ammo == ammoType.Plasma)
        {
            GlobalManager.instance.ammoPlasma -= fireAmmoCost;
            ui.UpdatePlasmaAmmoCounter();
        }
        if (ammo == ammoType.GunPowder)
        {
            GlobalManager.instance.ammoGunPowder -= fireAmmoCost;
            ui.UpdateGunPowderAmmoCounter();
        }
        if (ammo == ammoType.DarkMatter)
        {
            GlobalManager.instance.ammoDarkMatter -= fireAmmoCost;
            ui.UpdateDarkMatterAmmoCounter();
        }
    }

    public void UseWeapon()
    {
        if (canUseWeapon)
        {
            // The gate closes before the ammo check, and ResetFireDelay at the end runs in every
            // case. So an empty click still has to wait one fire delay before the next use.
            canUseWeapon = false;

            // if don't have ammo type for this weapon, flash UI and make sound

            if (!HasCurrentAmmoType())
            {
                if (emptySound) SoundManager.PlaySFX(emptySound, false, 0.0f, SoundManager.GetVolumeSFX() * 1f, 1f, fireTransform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);

                if (ammo == ammoType.Plasma) ui.BlinkPlasmaOutOfAmmo();
                if (ammo == ammoType.GunPowder) ui.BlinkGunPowderOutOfAmmo();
                if (ammo == ammoType.DarkMatter) ui.BlinkDarkMatterOutOfAmmo();
            }

            // Melee types swing whether or not the ammo check above passed, because
            // HasCurrentAmmoType is always true for Melee ammo.
            if (weapon == weaponType.Sledgehammer || weapon == weaponType.Axe || weapon == weaponType.BaseballBat || weapon == weaponType.Katana)
            {
                if (fireSound) SoundManager.PlaySFX(fireSound, false, 0.0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.8f, 1.1f), transform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
                player.SwingMeleeWeapon(projectileDamage, meleePushForce);
            }

            if (weapon == weaponType.Pistol || weapon == weaponType.PlasmaPistol || weapon == weaponType.PlasmaExploder || weapon == weaponType.MachineGun || weapon == weaponType.BlackholeGenerator || weapon == weaponType.PlasmaRifle)
            {
                if (HasCurrentAmmoType())
                {
                    DecrementAmmoCount();

                    camController.CameraShake(camShakeStrength, camShakeLength);

                    Vector3 newRot = player.fireRefernece.eulerAngles;
                    float spread = fireSpread;
                    // With the accuracy upgrade the raw spread is used. Without it, the spread is
                    // scaled by the player's recoil multiplier. For example, a spread of 5 with a
                    // multiplier of 2 gives a yaw offset anywhere in ±10 degrees.
                    if (!GlobalManager.instance.upgrade_IncreaseAccuracy) spread = fireSpread * player.recoilMultiplier;
                    newRot.y += Random.Range(-spread, spread);

                    fireTransform.rotation = Quaternion.Euler(newRot);

                    Vector3 projectileSpawnPos = fireTransform.position;
                    // The spawn height is taken from the player's fire reference, so shots leave
                    // at a single height even if the muzzle sits higher or lower.
                    projectileSpawnPos.y = player.fireRefernece.position.y;

                    Transform bulletInstance = PoolManager.Pools["PoolManager"].Spawn(projectile, projectileSpawnPos, Quaternion.identity);
                    bulletInstance.GetComponent<ProjectileBase>().damage = projectileDamage;
                    bulletInstance.forward = fireTransform.forward;
                    // VelocityChange sets the speed directly, whatever the projectile's mass. With
                    // a fireForce of 50, each projectile gets 50 units per second along the turned
                    // fire direction.
                    bulletInstance.GetComponent<Rigidbody>().AddForce(fireTransform.forward * fireForce, ForceMode.VelocityChange);

                    if (fireSound) SoundManager.PlaySFX(fireSound, false, 0.0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.8f, 1.1f), fireTransform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
                    if (muzzleFlash) muzzleFlash.Play();
                }
            }

            if (weapon == weaponType.AssaultRifle)
            {
                if (HasCurrentAmmoType())
                {
                    camController.CameraShake(camShakeStrength, camShakeLength);
                    // Each of the three burst shots checks and takes its own cost.
                    Timing.RunCoroutine(FireAssaultRifle());
                }
            }

            if (weapon == weaponType.Shotgun || weapon == weaponType.PlasmaShotgun)
            {
                if (HasCurrentAmmoType())
                {
                    DecrementAmmoCount();

                    camController.CameraShake(camShakeStrength, camShakeLength);

                    // One cost is charged, and then 6 pellets, or 4 for the plasma shotgun, are
                    // spawned. Each gets its own yaw offset. The spread here always uses the
                    // recoil multiplier, regardless of the accuracy upgrade.
                    int pellets = 6;
                    if (weapon == weaponType.PlasmaShotgun) pellets = 4;
                    for (int i = 0; i < pellets; i++)
                    {
                        Vector3 newRot = player.fireRefernece.eulerAngles;
                        float spread = fireSpread * player.recoilMultiplier;
                        newRot.y += Random.Range(-spread, spread);

                        fireTransform.rotation = Quaternion.Euler(newRot);

                        Vector3 projectileSpawnPos = fireTransform.position;
                        projectileSpawnPos.y = player.fireRefernece.position.y;

                        Transform bulletInstance = PoolManager.Pools["PoolManager"].Spawn(projectile, projectileSpawnPos, Quaternion.identity);
                        bulletInstance.GetComponent<ProjectileBase>().damage = projectileDamage;
                        bulletInstance.forward = fireTransform.forward;
                        // The speed of each pellet varies by up to 10 either way. With a fireForce
                        // of 50, a pellet travels at 40 to 60.
                        bulletInstance.GetComponent<Rigidbody>().AddForce(fireTransform.forward * (fireForce + Random.Range(-10f, 10f)), ForceMode.VelocityChange);
                    }

                    if (fireSound) SoundManager.PlaySFX(fireSound, false, 0.0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.8f, 1.1f), fireTransform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
                    if (muzzleFlash) muzzleFlash.Play();
                }
            }

            // This starts even when nothing fired, so every accepted call to UseWeapon schedules
            // the gate to reopen.
            Timing.RunCoroutine(ResetFireDelay());
        }
    }

    IEnumerator<float> FireAssaultRifle()
    {
        // Up to three rounds are fired 0.1 seconds apart. The burst overlaps the fire delay, so if
        // fireDelay is shorter than 0.2 seconds, a new burst can start before this one finishes.
        for (int i = 0; i < 3; i++)
        {
            // The burst ends early when the pool runs dry, so it never goes below zero.
            if (!HasCurrentAmmoType()) yield break;
            DecrementAmmoCount();

            Vector3 newRot = player.fireRefernece.eulerAngles;
            float spread = fireSpread;
            if (!GlobalManager.instance.upgrade_IncreaseAccuracy) spread = fireSpread * player.recoilMultiplier;
            newRot.y += Random.Range(-spread, spread);

            fireTransform.rotation = Quaternion.Euler(newRot);

            Vector3 projectileSpawnPos = fireTransform.position;
            projectileSpawnPos.y = player.fireRefernece.position.y;
            Transform bulletInstance = PoolManager.Pools["PoolManager"].Spawn(projectile, projectileSpawnPos, Quaternion.identity);
            bulletInstance.GetComponent<ProjectileBase>().damage = projectileDamage;
            bulletInstance.forward = fireTransform.forward;
            bulletInstance.GetComponent<Rigidbody>().AddForce(fireTransform.forward * fireForce, ForceMode.VelocityChange);
            if (fireSound) SoundManager.PlaySFX(fireSound, false, 0.0f, SoundManager.GetVolumeSFX() * 1f, Random.Range(0.8f, 1.1f), fireTransform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
            if (muzzleFlash) muzzleFlash.Play();
            yield return Timing.WaitForSeconds(0.1f);
        }
    }

    IEnumerator<float> ResetFireDelay()
    {
        // Checks are applied in order, and the crippled check comes last. It replaces any earlier
        // value: a base delay of 0.10 becomes 0.07 for a Ninja with melee, but 0.25 whenever the
        // player is crippled.
        float fireDelayWait = fireDelay;

        if (ammo == ammoType.Melee && player.playerCharacter == PlayerController.character.Ninja) fireDelayWait = fireDelay * 0.7f;
        if (GlobalManager.instance.upgrade_IncreaseFireRate) fireDelayWait -= 0f * fireDelay;
        if (player.playerCrippled) fireDelayWait = fireDelay * 2.5f;
        
        yield return Timing.WaitForSeconds(fireDelayWait);
        canUseWeapon = true;
    }

    public void DropWeapon()
    {
        weaponRB.isKinematic = false;
        // transform.SetParent(null) releases the weapon from the player, so it falls and tumbles
        // as a free rigidbody.
        weaponRB.collisionDetectionMode = CollisionDetectionMode.Discrete;
        transform.SetParent(null);
        if (droppedSound) SoundManager.PlaySFX(droppedSound, false, 0.0f, SoundManager.GetVolumeSFX() * 0.8f, Random.Range(0.8f, 1.1f), transform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);
        Timing.RunCoroutine(WeaponDropped());
    }

    /// <summary>
    /// The solid collider comes back after 0.1 seconds. The pickup trigger and canBePickedUp come
    /// back 0.8 seconds later, 0.9 seconds after the drop, so the dropped weapon cannot be
    /// re-entered for pickup at once.
    /// </summary>
    IEnumerator<float> WeaponDropped()
    {
        yield return Timing.WaitForSeconds(0.1f);
        mainCollider.enabled = true;
        yield return Timing.WaitForSeconds(0.8f);
        if (triggerCollider) triggerCollider.enabled = true;
        // The idle particles stay off if the player died, although the weapon can still be picked
        // up.
        if (!GlobalManager.instance.playerIsDead) unheldParticles.Play();
        canBePickedUp = true;
    }

    public void PickupWeapon()
    {
        canBePickedUp = false;
        HideCanvas();
        unheldParticles.Stop();

        if (pickupSound) SoundManager.PlaySFX(pickupSound, false, 0.0f, SoundManager.GetVolumeSFX() * 0.8f, Random.Range(0.9f, 1.1f), transform.position, null, SoundDuckingSetting.DoNotDuck, 0.0f, 1f);

        ui.AssignWeapon(weaponUIBackground, weaponName);
        // Kinematic with both colliders off, the held weapon follows its parent without pushing
        // anything or triggering its own pickup prompt.
        weaponRB.isKinematic = true;
        weaponRB.collisionDetectionMode = CollisionDetectionMode.Discrete;

        mainCollider.enabled = false;
        triggerCollider.enabled = false;
    }
}
