/*
 * Ammo pickup that is pulled toward a player transform while moveToPlayer is set. On collection it
 * adds its amount to the matching GlobalManager ammo pool, capped at that pool's maximum,
 * refreshes the HUD counter and shows a floating label with the amount gained. The base class then
 * plays effects and despawns it, and OnDisable resets its state for reuse from the pool.
 */
using UnityEngine;
using PathologicalGames;

public class Pickup_Ammo : Pickup_Base
{
	bool collected = false;

	[HideInInspector] public Transform player;
	[HideInInspector] public bool moveToPlayer = false;

	[SerializeField] int ammoIncrease = 40;

	[Header("UI Canvas Objects")]
	[SerializeField] GameObject uiObject;

    int ammoAdded;

	Rigidbody rb;

	[SerializeField] float attractSpeed = 1f;
	float startingAttractSpeed;

	public enum ammoType { Plasma, GunPowder, DarkMatter };
	public ammoType ammo;

  	public int ammoTypeInt;

  	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		startingAttractSpeed = attractSpeed;
	}

	void FixedUpdate()
	{
		if (moveToPlayer && !collected && player)
		{
			// The pull speeds up each physics step: Lerp covers deltaTime times attractSpeed of
			// the remaining distance, so with a 0.02 step, after 10 steps attractSpeed is 5 and it
			// closes 10% per step.
			attractSpeed += .4f;
			Vector3 newPos = Vector3.Lerp(transform.position, player.position, Time.deltaTime * attractSpeed);
			rb.MovePosition(newPos);
		}
	}

	public override void CollectObject()
	{
		collected = true;

		if (ammo == ammoType.Plasma)
		{
			// The full amount is added only when the total stays strictly below the cap; otherwise
			// the pool is set to the cap and ammoAdded is the gap, e.g. 90 of 100 plus 40 gives
			// 10, and a full pool gives 0.
			if (GlobalManager.instance.ammoPlasma + ammoIncrease < GlobalManager.instance.ammoMaxPlasma)
			{
                ammoAdded = ammoIncrease;
                GlobalManager.instance.ammoPlasma += ammoIncrease;
			}
			else
			{
                ammoAdded = GlobalManager.instance.ammoMaxPlasma - GlobalManager.instance.ammoPlasma;
                GlobalManager.instance.ammoPlasma = GlobalManager.instance.ammoMaxPlasma;
			}

			ui.UpdatePlasmaAmmoCounter();
		}

		if (ammo == ammoType.GunPowder)
		{
			if (GlobalManager.instance.ammoGunPowder + ammoIncrease < GlobalManager.instance.ammoMaxGunPowder)
			{
                ammoAdded = ammoIncrease;
                GlobalManager.instance.ammoGunPowder += ammoIncrease;
			}
			else
			{
                ammoAdded = GlobalManager.instance.ammoMaxGunPowder - GlobalManager.instance.ammoGunPowder;
                GlobalManager.instance.ammoGunPowder = GlobalManager.instance.ammoMaxGunPowder;
			}

			ui.UpdateGunPowderAmmoCounter();
		}

		if (ammo == ammoType.DarkMatter)
		{
			if (GlobalManager.instance.ammoDarkMatter + ammoIncrease < GlobalManager.instance.ammoMaxDarkMatter)
			{
                ammoAdded = ammoIncrease;
                GlobalManager.instance.ammoDarkMatter += ammoIncrease;
			}

			else
			{
                ammoAdded = GlobalManager.instance.ammoMaxDarkMatter - GlobalManager.instance.ammoDarkMatter;
                GlobalManager.instance.ammoDarkMatter = GlobalManager.instance.ammoMaxDarkMatter;
			}

			ui.UpdateDarkMatterAmmoCounter();

			// Only dark matter pickups stop their child particle system on collection.
			GetComponentInChildren<ParticleSystem>().Stop();
		}

		if (uiObject)
		{
			string spawnString = "Ammo";
			Transform newUI = PoolManager.Pools["PoolManager"].Spawn(uiObject, transform.position + Vector3.up * 3f, Quaternion.identity);
			if (ammo == ammoType.Plasma) {
				// A gain of zero or less reads as at max instead of showing a number.
				if (ammoAdded <= 0) {
					spawnString = "Plasma at Max";
				}
				else {
					spawnString = "Plasma + " + ammoAdded.ToString();
				}
			}

			if (ammo == ammoType.GunPowder) {
				if (ammoAdded <= 0) {
					spawnString = "Gun Powder at Max";
				}
				else {
					spawnString = "Gun Powder + " + ammoAdded.ToString();
				}
			}

			if (ammo == ammoType.DarkMatter) {
				if (ammoAdded <= 0) {
					spawnString = "Dark Matter at Max";
				}
				else {
					spawnString = "Dark Matter + " + ammoAdded.ToString();
				}
			}

			newUI.GetComponent<WorldSpaceHandler>().Spawn(spawnString);
		}

		base.CollectObject();
	}

	/// <summary>
	/// Pooled objects are reused, so the pull state, pull speed and motion are reset whenever the
	/// pickup is deactivated.
	/// </summary>
	void OnDisable()
	{
		collected = false;
		moveToPlayer = false;
		attractSpeed = startingAttractSpeed;
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
	}
}
