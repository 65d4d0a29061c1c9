using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using Rewired;

/// <summary>
/// The player: twin-stick movement and aim, two weapon slots, melee swings, and the level start,
/// death and exit hand-offs. Sits on the object tagged Player next to Health and a Rigidbody.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public enum character { Soldier, Ninja };
    [HideInInspector] public character playerCharacter;

    [Header("Movement")]
    [SerializeField] private float moveSpeed = 10f;
    [SerializeField] private float movementUpgradeMultiplier = 1.3f;
    [SerializeField] private float aimDeadZone = 0.2f;
    [SerializeField] private float footstepInterval = 0.3f;
    [HideInInspector] public bool playerCanMove;
    [HideInInspector] public bool playerCrippled;

    [Header("Weapons")]
    public Transform fireRefernece; // Aim point at gun height; turns with the player
    [SerializeField] private Transform weaponHand;
    [SerializeField] private GameObject soldierStartingWeapon;
    [SerializeField] private GameObject ninjaStartingWeapon;
    public float recoilMultiplier = 2f;
    [HideInInspector] public Weapon firstWeapon;
    [HideInInspector] public Weapon secondWeapon;
    [HideInInspector] public Weapon currentActiveWeapon;
    private Weapon weaponInRange;

    [Header("Melee")]
    [SerializeField] private MeleeTrigger meleeTrigger;
    [SerializeField] private float meleeSwingDuration = 0.15f;
    private Collider meleeCollider;

    [Header("Effects")]
    [SerializeField] private ParticleSystem levelUpParticles;

    private Player rewiredPlayer;
    private Rigidbody playerRB;
    private Animator playerAnim;
    private Health playerHealth;
    private CameraController cameraController;
    private UIManager ui;
    private LevelManager levelManager;
    private Vector3 moveDirection;
    private float footstepTimer;

    private void Awake()
    {
        rewiredPlayer = ReInput.players.GetPlayer(0);
        playerRB = GetComponent<Rigidbody>();
        playerAnim = GetComponent<Animator>();
        playerHealth = GetComponent<Health>();

        playerCharacter = (character)GlobalManager.instance.playerCharacter;

        // The melee box only hurts during a swing
        meleeCollider = meleeTrigger.GetComponent<Collider>();
        meleeCollider.enabled = false;
    }

    private void Start()
    {
        cameraController = Camera.main.GetComponent<CameraController>();
        ui = Camera.main.GetComponent<UIManager>();
        levelManager = GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>();

        cameraController.SetPlayerTarget(transform);

        // A new player is alive, also after a retry
        GlobalManager.instance.playerIsDead = false;

        // Weapons carried from the last level, else the chosen character's starting weapon
        List<int> carriedWeapons = GlobalManager.instance.currentWeaponsIndex;
        if (carriedWeapons.Count > 0)
        {
            firstWeapon = MakeWeapon(GlobalManager.instance.weaponsList[carriedWeapons[0]]);
            if (carriedWeapons.Count > 1) secondWeapon = MakeWeapon(GlobalManager.instance.weaponsList[carriedWeapons[1]]);
        }
        else
        {
            firstWeapon = MakeWeapon(playerCharacter == character.Ninja ? ninjaStartingWeapon : soldierStartingWeapon);
        }

        currentActiveWeapon = (GlobalManager.instance.lastHeldWeapon == 2 && secondWeapon) ? secondWeapon : firstWeapon;
        ui.SwitchWeapons(currentActiveWeapon.weaponUIBackground, currentActiveWeapon.weaponName, currentActiveWeapon.ammoTypeInt);

        // Hidden until the drop-off intro shows the player
        HidePlayerRenderers();

        Timing.RunCoroutine(LateSetup());
    }

    /// <summary>
    /// Runs a frame after Start, once Health and the new weapons have had their Start. A weapon
    /// finds the player from its Start, so the spare one is only put away now.
    /// </summary>
    IEnumerator<float> LateSetup()
    {
        yield return 0f;

        if (secondWeapon)
        {
            (currentActiveWeapon == firstWeapon ? secondWeapon : firstWeapon).gameObject.SetActive(false);
        }

        // Health carried from the last level; the maximum stays what Health.Start set
        if (GlobalManager.instance.lastCurrentPlayerHealth > 0)
        {
            playerHealth.currentHealth = GlobalManager.instance.lastCurrentPlayerHealth;
        }

        ui.UpdateHealthCounter(playerHealth.currentHealth, playerHealth.startingHealth);
    }

    private void Update()
    {
        // Under 1 zooms the camera in while standing, over 1 zooms out at full speed
        Vector3 flatVelocity = new Vector3(playerRB.velocity.x, 0f, playerRB.velocity.z);
        cameraController.playerSpeed = Mathf.Lerp(0.9f, 1.1f, flatVelocity.magnitude / moveSpeed);

        if (!ControlsActive())
        {
            moveDirection = Vector3.zero;
            return;
        }

        HandleMovement();
        HandleAiming();
        HandleWeapons();
    }

    private void FixedUpdate()
    {
        // Velocity, not forces, so the player stops as soon as the stick is let go. Left alone
        // while paused, as LevelManager stores and restores it.
        if (ControlsActive())
        {
            playerRB.velocity = new Vector3(moveDirection.x, playerRB.velocity.y, moveDirection.z);
        }
    }

    private bool ControlsActive()
    {
        return playerCanMove && !GlobalManager.instance.gameplayFrozen && !GlobalManager.instance.gamePaused;
    }

    // Stick input turned to the camera's heading, so up on the stick is up on the screen. The
    // camera trails the player by targetOffset; its lagging rotation would bend the walk.
    private Vector3 ScreenDirection(string horizontalAction, string verticalAction)
    {
        Vector3 input = new Vector3(rewiredPlayer.GetAxis(horizontalAction), 0f, rewiredPlayer.GetAxis(verticalAction));
        if (input.sqrMagnitude > 1f) input = input.normalized;

        Vector3 cameraHeading = new Vector3(-cameraController.targetOffset.x, 0f, -cameraController.targetOffset.z);
        if (cameraHeading.sqrMagnitude < 0.01f) return input;

        return Quaternion.LookRotation(cameraHeading) * input;
    }

    private void HandleMovement()
    {
        // No ego, no legs
        if (playerCrippled)
        {
            moveDirection = Vector3.zero;
        }
        else
        {
            float speed = moveSpeed;
            if (GlobalManager.instance.upgrade_MovementSpeed) speed *= movementUpgradeMultiplier;
            moveDirection = ScreenDirection("Move Horizontal", "Move Vertical") * speed;
        }

        // Keep inside the generated map
        Vector3 position = transform.position;
        position.x = Mathf.Clamp(position.x, levelManager.levelBoundaryX.x, levelManager.levelBoundaryX.y);
        position.z = Mathf.Clamp(position.z, levelManager.levelBoundaryZ.x, levelManager.levelBoundaryZ.y);
        if (position != transform.position) transform.position = position;

        // Footsteps at a steady rate while walking; the first one sounds at once
        if (moveDirection.sqrMagnitude > 0.01f)
        {
            footstepTimer -= Time.deltaTime;
            if (footstepTimer <= 0f)
            {
                if (levelManager.levelFootstepSound)
                {
                    SoundManager.PlaySFX(levelManager.levelFootstepSound, false, 0f, SoundManager.GetVolumeSFX() * 0.5f, Random.Range(0.9f, 1.1f), transform.position);
                }

                footstepTimer = footstepInterval;
            }
        }
        else
        {
            footstepTimer = 0f;
        }
    }

    private void HandleAiming()
    {
        // Face the aim stick; without aim, face where we walk
        Vector3 aimDirection = ScreenDirection("Aim Horizontal", "Aim Vertical");

        if (aimDirection.sqrMagnitude > aimDeadZone * aimDeadZone)
        {
            transform.rotation = Quaternion.LookRotation(aimDirection);
        }
        else if (moveDirection.sqrMagnitude > 0.01f)
        {
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }
    }

    private void HandleWeapons()
    {
        if (currentActiveWeapon)
        {
            // Auto weapons fire while held, single ones per press, unless itchy trigger finger is owned
            if (currentActiveWeapon.fireRate == Weapon.fireType.Auto || GlobalManager.instance.upgrade_ItchyTriggerFinger)
            {
                if (rewiredPlayer.GetButton("Fire")) currentActiveWeapon.UseWeapon();
            }
            else if (rewiredPlayer.GetButtonDown("Fire"))
            {
                currentActiveWeapon.UseWeapon();
            }
        }

        if (rewiredPlayer.GetButtonDown("Pickup") && weaponInRange && weaponInRange.canBePickedUp)
        {
            PickupWeaponInRange();
        }

        if (rewiredPlayer.GetButtonDown("Swap Weapon") && firstWeapon && secondWeapon)
        {
            currentActiveWeapon.gameObject.SetActive(false);
            currentActiveWeapon = currentActiveWeapon == firstWeapon ? secondWeapon : firstWeapon;
            currentActiveWeapon.gameObject.SetActive(true);

            ui.SwitchWeapons(currentActiveWeapon.weaponUIBackground, currentActiveWeapon.weaponName, currentActiveWeapon.ammoTypeInt);
        }
    }

    private void PickupWeaponInRange()
    {
        Weapon newWeapon = weaponInRange;
        weaponInRange = null;

        if (firstWeapon && secondWeapon)
        {
            // Both hands full: the active weapon is dropped and the new one takes its slot
            currentActiveWeapon.DropWeapon();
            if (currentActiveWeapon == firstWeapon) firstWeapon = newWeapon;
            else secondWeapon = newWeapon;
        }
        else
        {
            // A free slot: the held weapon is put away
            if (currentActiveWeapon) currentActiveWeapon.gameObject.SetActive(false);
            if (!firstWeapon) firstWeapon = newWeapon;
            else secondWeapon = newWeapon;
        }

        HoldWeapon(newWeapon);
        currentActiveWeapon = newWeapon;

        ui.SwitchWeapons(newWeapon.weaponUIBackground, newWeapon.weaponName, newWeapon.ammoTypeInt);
    }

    private Weapon MakeWeapon(GameObject weaponPrefab)
    {
        GameObject weaponObject = Instantiate(weaponPrefab, weaponHand.position, weaponHand.rotation);
        Weapon weapon = weaponObject.GetComponent<Weapon>();
        HoldWeapon(weapon);
        return weapon;
    }

    private void HoldWeapon(Weapon weapon)
    {
        weapon.PickupWeapon();
        weapon.transform.SetParent(weaponHand);
        weapon.transform.localPosition = Vector3.zero;
        weapon.transform.localRotation = Quaternion.identity;
    }

    public void ToggleWeaponInRange(bool inRange, Weapon weapon)
    {
        weaponInRange = inRange ? weapon : null;
    }

    public void SwingMeleeWeapon(int damage, float pushForce)
    {
        meleeTrigger.damageToInflict = damage;
        meleeTrigger.meleePushForce = pushForce;

        Timing.RunCoroutine(MeleeSwing());
    }

    IEnumerator<float> MeleeSwing()
    {
        playerAnim.Play("MeleeSwing");

        // The box is open for a short window; whatever it touches then is hit once
        meleeCollider.enabled = true;
        yield return Timing.WaitForSeconds(meleeSwingDuration);
        meleeCollider.enabled = false;
    }

    /// <summary>
    /// Called by LevelManager after the level has been laid out. Control comes back when the
    /// countdown is over.
    /// </summary>
    public void CallStartSequence()
    {
        ui.CallStartSequenceUI();
        Timing.RunCoroutine(StartSequence());
    }

    IEnumerator<float> StartSequence()
    {
        // UIManager's Ready, Set, Give 'em Hell runs 4.2 s in all, by which time both drop-off
        // intros have shown the player.
        yield return Timing.WaitForSeconds(4.2f);

        GlobalManager.instance.gameplayFrozen = false;
        GlobalManager.instance.canPause = true;
        playerCanMove = true;
    }

    public void ShowPlayerRenderers()
    {
        // Inactive children too, so a put-away weapon matches when it comes out
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = true;
        }
    }

    public void HidePlayerRenderers()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = false;
        }
    }

    public void CallLevelEndCelebration()
    {
        playerAnim.Play("Celebrate");
    }

    public void CallPlayerLevelUpParticles()
    {
        levelUpParticles.Play();
    }

    /// <summary>
    /// Called by Health once the death effects are out; the camera closes in for the game over
    /// screen.
    /// </summary>
    public void PlayerDeath()
    {
        playerCanMove = false;
        moveDirection = Vector3.zero;

        cameraController.PlayerDeathZoom();
    }

    /// <summary>
    /// Called by LevelExit: the player stops, and weapons, active slot and health are kept for the
    /// next level.
    /// </summary>
    public void PlayerExit()
    {
        playerCanMove = false;
        moveDirection = Vector3.zero;
        playerRB.velocity = Vector3.zero;

        GlobalManager.instance.currentWeaponsIndex.Clear();
        if (firstWeapon) GlobalManager.instance.currentWeaponsIndex.Add(firstWeapon.weaponIndex);
        if (secondWeapon) GlobalManager.instance.currentWeaponsIndex.Add(secondWeapon.weaponIndex);
        GlobalManager.instance.lastHeldWeapon = (secondWeapon && currentActiveWeapon == secondWeapon) ? 2 : 1;
        GlobalManager.instance.lastCurrentPlayerHealth = playerHealth.currentHealth;
    }
}
