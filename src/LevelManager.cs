/*
 * Runs the per-level flow. Awake makes sure a GlobalManager exists and resets its enemy count.
 * Start reads the map size from a "Generator" object, freezes gameplay, blocks pausing and starts
 * a 1.3-second delayed chain that sets the level's ego target, tops up crates and plays the
 * soldier or ninja intro. Update toggles pause through the Rewired "Pause" button and, while
 * gameplay is neither frozen nor paused, advances a clock that triggers timed elite waves at the
 * level's EnemyTileSpawner objects. Pausing snapshots the velocities of registered rigidbodies and
 * restores them on unpause, while scene build index 0 skips the ego target, the intro and cursor
 * hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PathologicalGames;
using MovementEffects;
using Rewired;
using EleckTek;

public class LevelManager : MonoBehaviour
{
	void Awake()
	{
		// The prefab is instantiated only when the scene has no GlobalManager, so a level opened
		// on its own still has one before GlobalManager.instance is written below.
		if (FindObjectOfType(typeof(GlobalManager)) == null)
		{
			GameObject globalManager = Instantiate(globalManagerPrefab, Vector3.zero, Quaternion.identity);
			globalManager.name = "GlobalManager";
		}
		Cursor.lockState = CursorLockMode.Confined;

		// Build index 0 keeps the cursor visible; every other scene hides it.
		if (SceneManager.GetActiveScene().buildIndex != 0)
		{
			Cursor.visible = false;
		}

		GlobalManager.instance.levelEnemyCount = 0;
	}

	public AudioClip levelMusic;

	[SerializeField]
	bool spawnLevelOnStart;

	[SerializeField]
	int egoToNextInLevel = 1000;
	[SerializeField] GameObject globalManagerPrefab;
	[HideInInspector] public int spawnedAmmoCrates;
	[HideInInspector] public int spawnedWeaponCrates;
	[HideInInspector] public int spawnedEnemies;
	public int ammoCratesToSpawn = 3;
	public int weaponCratesToSpawn = 1;
	public int maxEnemiesToSpawn = 7;
	public GameObject[] enemyLevelPool;
	/// <summary>
	/// These defaults hold only when Start finds no "Generator" object; otherwise they are
	/// recomputed from the map size.
	/// </summary>
	[HideInInspector] public Vector2 levelBoundaryX = new Vector2(0, 150);
	[HideInInspector] public Vector2 levelBoundaryZ = new Vector2(0, 150);
	public AudioClip levelFootstepSound;

	[Header("Elite Spawn")]
	[SerializeField] GameObject eliteSoldier = null;
	[SerializeField] GameObject eliteNinja = null;
	int currentEliteWave = 0;
	/// <summary>
	/// Elapsed-time thresholds in seconds, one per wave, compared against currentWaveTime;
	/// elitesToSpawnForWave is read with the same index, so it needs at least as many entries.
	/// </summary>
	[SerializeField] float[] eliteWaveSpawnTimes;
	[SerializeField] int[] elitesToSpawnForWave;
	float currentWaveTime;
	EnemyTileSpawner[] enemySpawners;
	/// <summary>
	/// True from the moment a wave is triggered until CallEliteSpawn finishes, so Update cannot
	/// start the same wave twice.
	/// </summary>
	bool spawningWave;

	PauseController pause;

	#region SOLDIER_INTRO
	[Header("Soldier Intro")]
	[SerializeField] GameObject helicopter = null;
	/// <summary>
	/// Start point of the helicopter relative to the player; its y is also reused as an absolute
	/// exit height.
	/// </summary>
	Vector3 copterPlayerOffset = new Vector3(-40, 30f, 0f);
	#endregion

	#region NINJA_INTRO
	[Header("Ninja Intro")]
	[SerializeField] GameObject ninjaSpawnParticles = null;
	[SerializeField] AudioClip ninjaSpawnSound = null;
	#endregion

	[HideInInspector] public List<Rigidbody> activePauseRigidbodies = new List<Rigidbody>();
	/// <summary>
	/// Velocity snapshot per rigidbody, written by PauseGame and read back by UnpauseGame.
	/// </summary>
	Dictionary<Rigidbody, Vector3> activePauseDictionary = new Dictionary<Rigidbody, Vector3>();

	void Start()
	{
		pause = GetComponent<PauseController>();

		GlobalManager.instance.exitAppearedInThisLevel = false;
		GlobalManager.instance.currentComboCount = 0;

		GameObject generator = GameObject.Find("Generator");

		if (generator)
		{
			GeneratorBehaviour generatorBehaviour = generator.GetComponent<GeneratorBehaviour>();

			// Map size is scaled by 10 with a 10-unit margin at both ends: a MapWidth of 16 gives
			// (10, 150).
			levelBoundaryX = new Vector2(10, generatorBehaviour.MapWidth * 10 - 10);
			levelBoundaryZ = new Vector2(10, generatorBehaviour.MapHeight * 10 - 10);

			if (spawnLevelOnStart)
				generatorBehaviour.Generate();
		}

		// Gameplay starts frozen and pausing is blocked; the elite-wave clock in Update does not
		// advance while frozen.
		GlobalManager.instance.gameplayFrozen = true;
		GlobalManager.instance.canPause = false;

		GlobalManager.instance.UpdateMusic(levelMusic, 0.25f);

		enemySpawners = FindObjectsOfType<EnemyTileSpawner>();
		currentWaveTime = 0f;
		currentEliteWave = 0;
		spawningWave = false;
		Timing.RunCoroutine(GeneratorDelay());
	}

	IEnumerator<float> GeneratorDelay()
	{
		yield return Timing.WaitForSeconds(1.3f);

		if (SceneManager.GetActiveScene().buildIndex != 0)
			GlobalManager.instance.SetEgoForLevel(egoToNextInLevel);

		// The crate check waits a further 1.2 seconds, so it runs about 2.5 seconds after Start.
		Timing.RunCoroutine(CheckForAmmoAndWeaponCrates());

		if (SceneManager.GetActiveScene().buildIndex != 0)
		{
			// The player's start sequence runs first, then one intro coroutine chosen by the
			// selected character; any other character value gets no intro.
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().CallStartSequence();
			if (GlobalManager.instance.playerCharacter == GlobalManager.character.Soldier)
				Timing.RunCoroutine(SoldierDropoffSequence());

			if (GlobalManager.instance.playerCharacter == GlobalManager.character.Ninja)
				Timing.RunCoroutine(NinjaDropoffSequence());
		}
	}

	IEnumerator<float> CheckForAmmoAndWeaponCrates()
	{
		yield return Timing.WaitForSeconds(1.2f);

		// Every RandomTileSpawner is forced when either count is still below its target, e.g. 2 of
		// 3 ammo crates with 1 of 1 weapon crate still triggers it.
		if (spawnedAmmoCrates < ammoCratesToSpawn || spawnedWeaponCrates < weaponCratesToSpawn)
		{
			RandomTileSpawner[] spawners = FindObjectsOfType<RandomTileSpawner>();

			for (int i = 0; i < spawners.Length; i++)
			{
				spawners[i].ForceSpawnWeaponAndAmmo();
			}
		}
	}

	IEnumerator<float> SoldierDropoffSequence()
	{
		PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

		helicopter.GetComponent<AudioSource>().Play();
		// Detaching keeps the world-space tweens from being shifted by a parent's transform.
		helicopter.transform.SetParent(null);
		helicopter.transform.position = player.transform.position + copterPlayerOffset;

		Vector3 movePos1 = new Vector3(player.transform.position.x, player.transform.position.y + 10f, player.transform.position.z);

		// It arrives 10 units above the player after 3 seconds, so the 4-second wait leaves about
		// 1 second of hover before the player is revealed.
		LeanTween.move(helicopter, movePos1, 3f).setEase(LeanTweenType.easeOutQuad);

		yield return Timing.WaitForSeconds(4f);

		player.ShowPlayerRenderers();

		LeanTween.rotate(helicopter, new Vector3(0, -180, 0), 1.7f).setEase(LeanTweenType.easeInQuad);

		yield return Timing.WaitForSeconds(.4f);

		// The exit target is 50 units along x and 300 along z from the player, at the offset's y
		// of 30 used as an absolute height, and starts while the 1.7-second turn is still running.
		Vector3 movePos2 = new Vector3(player.transform.position.x + 50f, copterPlayerOffset.y, player.transform.position.z + 300f);

		LeanTween.move(helicopter, movePos2, 4f).setEase(LeanTweenType.easeInQuad);

		yield return Timing.WaitForSeconds(4f);

		helicopter.GetComponent<AudioSource>().Stop();
		helicopter.SetActive(false);
	}

	IEnumerator<float> NinjaDropoffSequence()
	{
		PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

		yield return Timing.WaitForSeconds(2f);

		if (ninjaSpawnSound)
			SoundManager.PlaySFX(ninjaSpawnSound, false, 0f, SoundManager.GetVolumeSFX() * 1.0f, 1f, player.transform.position);

		if (ninjaSpawnParticles)
		{
			// The pooled particle object is returned to the pool after its system's main duration.
			Transform ninjaParticles = PoolManager.Pools["PoolManager"].Spawn(ninjaSpawnParticles, player.transform.position, Quaternion.identity);
			PoolManager.Pools["PoolManager"].Despawn(ninjaParticles, ninjaParticles.GetComponent<ParticleSystem>().main.duration);
		}

		yield return Timing.WaitForSeconds(.75f);

		player.ShowPlayerRenderers();

		// 3600 degrees is ten full turns around y in 2 seconds.
		LeanTween.rotate(player.gameObject, new Vector3(0f, 3600f, 0f), 2f).setEase(LeanTweenType.easeOutQuad);

		yield return Timing.WaitForSeconds(3.25f);
	}

	void Update()
	{
		// Both pause paths set canPause false and PauseDelay re-enables it 0.25 seconds later, so
		// a repeated press cannot flip the state twice in quick succession.
		if (ReInput.players.GetPlayer(0).GetButtonDown("Pause"))
		{
			if (GlobalManager.instance.canPause)
			{
				if (GlobalManager.instance.gamePaused)
				{
					UnpauseGame();
				}
				else
				{
					PauseGame();
				}
			}
		}

		if (!GlobalManager.instance.gameplayFrozen && !GlobalManager.instance.gamePaused)
		{
			currentWaveTime += Time.deltaTime;

			// Worked case: with spawn times {30, 90}, wave 0 starts once 30 unfrozen, unpaused
			// seconds have passed, elites appear 0.25 seconds later and the index moves to 1 a
			// second after that, so wave 1 waits for 90.
			if (currentEliteWave < eliteWaveSpawnTimes.Length && !spawningWave && (currentWaveTime > eliteWaveSpawnTimes[currentEliteWave]))
			{
				spawningWave = true;
				Timing.RunCoroutine(CallEliteSpawn());
			}
		}
	}

	public void AddRigidbodyToList(Rigidbody addBody)
	{
		// Duplicates are allowed; Remove drops only the first occurrence.
		activePauseRigidbodies.Add(addBody);
	}

	public void RemoveRigidbodyFromList(Rigidbody removeBody)
	{
		activePauseRigidbodies.Remove(removeBody);
	}

	public void PauseGame()
	{
		Cursor.visible = true;
		GlobalManager.instance.canPause = false;
		GlobalManager.instance.gamePaused = true;

		//Record the rigidbodies being affected by pause controller's changes.
		for (int i = 0; i < activePauseRigidbodies.Count; i++)
		{
			// Dictionary.Add throws on an existing key, so a stale entry from an earlier pause, or
			// a body listed twice, is removed first and replaced with the current velocity.
			if (activePauseDictionary.ContainsKey(activePauseRigidbodies[i]))
				activePauseDictionary.Remove(activePauseRigidbodies[i]);

			activePauseDictionary.Add(activePauseRigidbodies[i], activePauseRigidbodies[i].velocity);
		}


		pause.ActivatePauseProtocol();
		Camera.main.GetComponent<UIManager>().TogglePause(true);

		Timing.RunCoroutine(PauseDelay());
	}

	public void UnpauseGame()
	{
		Cursor.visible = false;
		GlobalManager.instance.canPause = false;
		Camera.main.GetComponent<UIManager>().TogglePause(false);
		GlobalManager.instance.gamePaused = false;

		pause.DeactivatePauseProtocol();

		//Restore the rigidbodies being affected by pause controller's changes.
		for (int i = 0; i < activePauseRigidbodies.Count; i++)
		{
			// Only bodies with a recorded snapshot are restored, after the pause controller's
			// deactivation call; a body without an entry keeps its current velocity.
			if (activePauseDictionary.ContainsKey(activePauseRigidbodies[i]))
				activePauseRigidbodies[i].velocity = activePauseDictionary[activePauseRigidbodies[i]];
		}

		Timing.RunCoroutine(PauseDelay());
	}

	IEnumerator<float> PauseDelay()
	{
		yield return Timing.WaitForSeconds(.25f);

		GlobalManager.instance.canPause = true;
	}

	IEnumerator<float> CallEliteSpawn()
	{
		yield return Timing.WaitForSeconds(.25f);

		// The level enemy count is raised by the whole wave size before any elite is instantiated.
		GlobalManager.instance.levelEnemyCount += elitesToSpawnForWave[currentEliteWave];

		GameObject eliteToSpawn = eliteSoldier;

		for (int i = 0; i < elitesToSpawnForWave[currentEliteWave]; i++)
		{
			// At least one EnemyTileSpawner is needed here: with none, Random.Range(0, 0) returns
			// 0 and indexing the empty array throws.
			int randomSpawner = Random.Range(0, enemySpawners.Length);

			Vector3 spawnPos = enemySpawners[randomSpawner].transform.position;
			// Integer Random.Range excludes its maximum, so this is 0 or 1 with equal odds,
			// picking soldier or ninja.
			int randomEnemyType = Random.Range(0, 2);

			if (randomEnemyType == 0)
			{
				eliteToSpawn = eliteSoldier;
			}
			else
			{
				eliteToSpawn = eliteNinja;
			}

			// Elites become children of this object and face a random yaw.
			Instantiate(eliteToSpawn, spawnPos, Quaternion.Euler(new Vector3(0f, Random.Range(0f, 359f), 0f)), this.transform);
		}

		yield return Timing.WaitForSeconds(1f);

		// The wave index advances only here, 1.25 seconds after the wave was triggered.
		spawningWave = false;
		currentEliteWave++;
	}
}
