/*
 * Health pickup. On collection it restores health on the Player-tagged object's Health component
 * up to its starting health, shows a floating label with the amount, updates the HUD, then hands
 * over to the base class for effects and despawn. Like the other pickups it can be pulled toward
 * the player and resets on disable, and enabling or disabling it also starts or stops its child
 * particles.
 */
using UnityEngine;
using PathologicalGames;

public class Pickup_HealthPack : Pickup_Base
{
    [SerializeField] int healthToRestore = 5;

    bool collected = false;

	[HideInInspector] public Transform player;

	[HideInInspector] public bool moveToPlayer = false;

	[Header("UI Canvas Objects")]
	[SerializeField] GameObject uiObject;

    int healthRestored = 1;

	Rigidbody rb;

	[SerializeField] float attractSpeed = 1f;
	float startingAttractSpeed;

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		startingAttractSpeed = attractSpeed;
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
		Health healthScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();

        // Reaching or passing the starting health clamps to it: 8 of 10 plus 5 restores 2, and a
        // full bar restores 0, which is shown as at max.
        if (healthScript.currentHealth + healthToRestore >= healthScript.startingHealth) {
            healthRestored = healthScript.startingHealth - healthScript.currentHealth;
            healthScript.currentHealth = healthScript.startingHealth;
        }
		else
		{
            healthRestored = healthToRestore;
            healthScript.currentHealth += healthToRestore;
		}

		if (uiObject)
        {
			Transform newUI = PoolManager.Pools["PoolManager"].Spawn(uiObject, transform.position + Vector3.up * 3f, Quaternion.identity);
            string spawnString = "Health + " + healthRestored.ToString();
            if (healthRestored <= 0) {
                spawnString = "Health at Max";
            }
			newUI.GetComponent<WorldSpaceHandler>().Spawn(spawnString);
		}

        ui.UpdateHealthCounter(healthScript.currentHealth, healthScript.startingHealth);

		base.CollectObject();
	}

    private void OnEnable()
    {
        // This OnEnable assigns the UI manager itself, as the base class's does.
        ui = Camera.main.GetComponent<UIManager>();
        if (GetComponentInChildren<ParticleSystem>())
            GetComponentInChildren<ParticleSystem>().Play();
    }

    void OnDisable()
	{
		collected = false;
		moveToPlayer = false;
		attractSpeed = startingAttractSpeed;
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
		if (GetComponentInChildren<ParticleSystem>())
			GetComponentInChildren<ParticleSystem>().Stop();
	}
}
