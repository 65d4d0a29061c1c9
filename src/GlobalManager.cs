using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using MovementEffects;
using Prime31.TransitionKit;

public class GlobalManager : MonoBehaviour
{
    public bool debugMode;

    // Singleton pattern
    private static GlobalManager _instance;

    // Player info
    [HideInInspector]
    public List<int> currentWeaponsIndex = new List<int>();
    [HideInInspector]
    public bool canPause = true; // Not currently using this paused system, use "gamePaused" bool instead
    [HideInInspector]
    public bool playerIsDead;
    [HideInInspector]
    public int levelEnemyCount;
    [HideInInspector]
    // Used for the win condition, making sure the player is able to reach the exit before it appears
    public bool exitAppearedInThisLevel;
    [HideInInspector]
    public int currentScene;
    public GameObject[] weaponsList;
    [HideInInspector]
    public int lastHeldWeapon;
    [HideInInspector]
    public int lastCurrentPlayerHealth;
    [HideInInspector]
    public bool gameplayFrozen; // When the player is damaged and then when boss appears
    [HideInInspector]
    public bool gamePaused;

    // Can switch this to 0 for the soldier or 1 for the ninja
    public character playerCharacter;

    // Ego and upgrades
    [HideInInspector]
    public int currentPlayerLevel = 1;
    public string[] egoRankTitles;
    public float egoDrainRate = 0.5f;
    [HideInInspector]
    public float currentEgo;
    [HideInInspector]
    public int egoToNextLevel;
    [HideInInspector]
    public bool maxEgoReachedInLevel;
    [HideInInspector]
    public bool comboCounterActive;
    [HideInInspector]
    public int currentComboCount;
    public float comboTimer = 5;
    private float originalComboTimer;

    // Upgrade bools - these get reset when the player restarts the game
    [HideInInspector]
    public bool upgrade_RegenHP;
    [HideInInspector]
    public bool upgrade_IncreaseAccuracy;
    [HideInInspector]
    public bool upgrade_SlowEnemyProjectiles;
    [HideInInspector]
    public bool upgrade_MovementSpeed;
    [HideInInspector]
    public bool upgrade_IncreaseMaxHP;
    [HideInInspector]
    public bool upgrade_IncreaseMaxAmmo;
    [HideInInspector]
    public bool upgrade_IncreaseFireRate;
    [HideInInspector]
    public bool upgrade_ItchyTriggerFinger;

    // Ammo
    [HideInInspector]
    public int ammoPlasma = 100;
    public int ammoMaxPlasma = 200;
    [HideInInspector]
    public int ammoGunPowder = 150;
    public int ammoMaxGunPowder = 250;
    [HideInInspector]
    public int ammoDarkMatter = 50;
    public int ammoMaxDarkMatter = 100;

    private PlayerController player;

    // Settings
    [HideInInspector]
    public bool settingHaveChangedFromOriginal;
    [HideInInspector]
    public float musicLevel = 1;
    [HideInInspector]
    public float sfxLevel = 1;
    [HideInInspector]
    public float qualityLevelSlider;
    [HideInInspector]
    public float tempQualityLevelSlider;
    [HideInInspector]
    public int qualityLevel;
    [HideInInspector]
    public int tempQualityLevel;
    [HideInInspector]
    public int resolutionSelected;
    [HideInInspector]
    public int tempResolutionSelected;
    [HideInInspector]
    public bool runInFullscreen;
    [HideInInspector]
    public bool tempRunInFullscreen;
    [HideInInspector]
    public bool useScreenShake;
    [HideInInspector]
    public bool tempUseScreenShake;

    public int regenHealthUpgradeChance = 6;
    public int upgradeHealthBonus = 2;

    public enum character { Soldier, Ninja };

    public static bool isActive
    {
        get { return _instance != null; }
    }

    public static GlobalManager instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed instance as null, so a search
            // or a fresh object replaces it.
            if (_instance == null)
            {
                // _Instance is null, which means it was either not initialized or the object was destroyed
                _instance = FindObjectOfType<GlobalManager>();

                // _Instance is still null, which means it isn't ready.
                // Manually throw a new object into the world
                if (_instance == null)
                {
                    GameObject go = new GameObject("GlobalManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GlobalManager>();
                }
            }
            // Always return _instance
            return _instance;
        }
    }

    private void Awake()
    {
        // Keeps one manager across scene loads; ego, ammo and upgrade state depend on it
        // surviving.
        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = 60;
        originalComboTimer = comboTimer;
    }

    private void Start()
    {
        // Load music volume level
        if (ES2.Exists("SteelEgo.sav?tag=MusicVolume"))
        {
            musicLevel = ES2.Load<float>("SteelEgo.sav?tag=MusicVolume");
        }

        // Load SFX volume level
        if (ES2.Exists("SteelEgo.sav?tag=SFXVolume"))
        {
            sfxLevel = ES2.Load<float>("SteelEgo.sav?tag=SFXVolume");
        }

        // Load the quality level
        if (ES2.Exists("SteelEgo.sav?tag=QualityLevel"))
        {
            qualityLevel = ES2.Load<int>("SteelEgo.sav?tag=QualityLevel");

        }
        else
        {
            qualityLevel = 2;
        }

        // Load the quality slider level
        if (ES2.Exists("SteelEgo.sav?tag=QualityLevelSlider"))
        {
            qualityLevelSlider = ES2.Load<float>("SteelEgo.sav?tag=QualityLevelSlider");

        }
        else
        {
            qualityLevelSlider = 2;
        }

        // Load resolution selected
        if (ES2.Exists("SteelEgo.sav?tag=ResolutionSelected"))
        {
            resolutionSelected = ES2.Load<int>("SteelEgo.sav?tag=ResolutionSelected");
        }
        else
        {
            // Defaults to the last entry of Screen.resolutions; the saved index is used as is and
            // must stay within the current list.
            resolutionSelected = Screen.resolutions.Length - 1; // This last dupe is more compatible than the bigger ones
        }

        // Load wether to use fullscreen
        if (ES2.Exists("SteelEgo.sav?tag=RunInFullscreen"))
        {
            runInFullscreen = ES2.Load<bool>("SteelEgo.sav?tag=RunInFullscreen");
        }
        else
        {
            runInFullscreen = true;
        }

        // Apply the temp settings to the original settings
        tempQualityLevelSlider = qualityLevelSlider;
        tempQualityLevel = qualityLevel;
        tempResolutionSelected = resolutionSelected;
        tempRunInFullscreen = runInFullscreen;

        // Set screenshake
        useScreenShake = true;
        tempUseScreenShake = useScreenShake;

        // Apply the settings to the editor
        QualitySettings.SetQualityLevel(qualityLevel);
        Screen.SetResolution(Screen.resolutions[resolutionSelected].width, Screen.resolutions[resolutionSelected].height, runInFullscreen);

        // Set the volume of the sounds
        SoundManager.SetVolumeMusic(musicLevel);
        SoundManager.SetVolumeSFX(sfxLevel);

        // Reset the player UI
        ammoPlasma = 100;
        ammoGunPowder = 150;
        ammoDarkMatter = 25;
        Camera.main.GetComponent<UIManager>().UpdatePlasmaAmmoCounter();
        Camera.main.GetComponent<UIManager>().UpdateGunPowderAmmoCounter();
        Camera.main.GetComponent<UIManager>().UpdateDarkMatterAmmoCounter();
    }

    public void UpdateMaxAmmoUpgrade()
    {
        upgrade_IncreaseMaxAmmo = true;
        ammoMaxPlasma += (int)(0.5f * ammoMaxPlasma);
        ammoMaxGunPowder += (int)(0.5f * ammoMaxGunPowder);
        Camera.main.GetComponent<UIManager>().UpdatePlasmaAmmoCounter();
        Camera.main.GetComponent<UIManager>().UpdateGunPowderAmmoCounter();
        Camera.main.GetComponent<UIManager>().UpdateDarkMatterAmmoCounter();
    }

    private void Update()
    {
        if (!gameplayFrozen && !gamePaused)
        {
            // Ego drain and combo timing never run in build index 0 or before SetEgoForLevel has
            // found the player.
            if (SceneManager.GetActiveScene().buildIndex != 0 && player)
            {
                if (!maxEgoReachedInLevel && currentEgo > 0)
                {
                    currentEgo -= Time.deltaTime * egoDrainRate;
                }

                // Ego below 0.1 cripples the player; IncrementEgo is the only shown way to lift
                // it.
                if (currentEgo < 0.1f && !player.playerCrippled)
                {
                    Camera.main.GetComponent<UIManager>().EnableNoEgoCanvas();
                    player.playerCrippled = true;
                }

                if (comboCounterActive)
                {
                    comboTimer -= Time.deltaTime;
                    if(comboTimer < 0)
                    {
                        ComboEnded();
                    }
                }
            }
        }
    }

    #region Ego and Combat
    public void IncrementEgo(int egoToAdd)
    {
        // After max ego, further gains are ignored until SetEgoForLevel clears the flag for the
        // next level.
        if (maxEgoReachedInLevel)
        {
            return;
        }

        UIManager ui = Camera.main.GetComponent<UIManager>();

        currentEgo += egoToAdd;

        // Reenable their movement controls
        if (player.playerCrippled)
        {
            player.playerCrippled = false;
            Camera.main.GetComponent<UIManager>().DisableNoEgoCanvas();
        }

        if (currentEgo >= egoToNextLevel)
        {
            // Lock the score at the max for the next level up and lock it until the boss is dead
            currentEgo = egoToNextLevel;

            // Level up level, fill values up again and remove the next level up score
            currentPlayerLevel++;

            // Level the player up and call the change of level.
            ui.SetCurrentLevelText(currentPlayerLevel);
            ui.CallMaxEgo();
            maxEgoReachedInLevel = true;

            // Call the particle effect
            player.CallPlayerLevelUpParticles();
        }
    }

    public void SetEgoForLevel(int egoForLevel)
    {
        egoToNextLevel = egoForLevel;
        maxEgoReachedInLevel = false;
        // Every level begins at 50 ego whatever was held before; the player lookup here must
        // follow the level's Player being present.
        currentEgo = 50;
        Camera.main.GetComponent<UIManager>().SetMaxEgoBar(egoToNextLevel);
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    public void UpdateMusic(AudioClip newMusic, float crossfadeTime)
    {
        SoundConnection musicPath = SoundManager.CreateSoundConnection("Music Manager", new AudioClip[] { newMusic });
        SoundManager.SetCrossDuration(crossfadeTime);
        SoundManager.PlayConnection(musicPath, false, 0);
    }

    #region Scene control
    public void CallTitleScene()
    {
        Timing.KillAllCoroutines();
        gamePaused = false;

        SquaresTransition trans = new SquaresTransition()
        {
            duration = 1f,
            squareSize = new Vector2(2f, 4f),
            squareColor = Color.black
        };

        TransitionKit.instance.transitionWithDelegate(trans);
        // Subscribed after starting the transition; the handler unsubscribes itself so a later
        // transition does not call it again.
        TransitionKit.onScreenObscured += TransitionObscuredTitle;
    }

    private void TransitionObscuredTitle()
    {
        // Switch to the next scene
        currentScene = 0;
        // Reset runs before LoadScene, which only takes effect at the end of the frame, so state
        // is cleared before the new scene's objects start.
        DisableAllUpgradesAndReset();
        SceneManager.LoadScene(0);

        // despawn any spawned objects before going
        foreach (Transform obj in transform)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(obj) && obj.gameObject.activeInHierarchy)
                PoolManager.Pools["PoolManager"].Despawn(obj);
        }

        // must remove the listener since we are not the ones removing it
        TransitionKit.onScreenObscured -= TransitionObscuredTitle;
    }

    public void CallRetryScene()
    {
        Timing.KillAllCoroutines();
        gamePaused = false;

        SquaresTransition trans = new SquaresTransition()
        {
            duration = 1f,
            squareSize = new Vector2(2f, 4f),
            squareColor = Color.black
        };

        TransitionKit.instance.transitionWithDelegate(trans);
        TransitionKit.onScreenObscured += TransitionObscuredRetry;
    }

    private void TransitionObscuredRetry()
    {
        // Switch to the next scene
        currentScene = 1;
        DisableAllUpgradesAndReset();
        SceneManager.LoadScene(1);

        // despawn any spawned objects before going
        foreach (Transform obj in transform)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(obj) && obj.gameObject.activeInHierarchy)
                PoolManager.Pools["PoolManager"].Despawn(obj);
        }

        // must remove the listener since we are not the ones removing it
        TransitionKit.onScreenObscured -= TransitionObscuredRetry;
    }

    /// <summary>
    /// Unlike title and retry, coroutines keep running and upgrades carry over into the next level.
    /// </summary>
    public void CallNextScene()
    {
        gamePaused = false;

        // we change the target color and start the transition
        SquaresTransition trans = new SquaresTransition()
        {
            duration = 1f,
            squareSize = new Vector2(2f, 4f),
            squareColor = Color.black
        };

        TransitionKit.instance.transitionWithDelegate(trans);
        TransitionKit.onScreenObscured += TransitionObscuredNext;
    }

    private void TransitionObscuredNext()
    {
        // Switch to the next scene
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);

        // despawn any spawned objects before going
        foreach (Transform obj in transform)
        {
            if (PoolManager.Pools["PoolManager"].IsSpawned(obj) && obj.gameObject.activeInHierarchy)
                PoolManager.Pools["PoolManager"].Despawn(obj);
        }

        // must remove the listener since we are not the ones removing it
        TransitionKit.onScreenObscured -= TransitionObscuredNext;
    }
    #endregion

    #region Settings
    public void SaveVolumeLevels()
    {
        ES2.Save(musicLevel, "SteelEgo.sav?tag=MusicVolume");
        ES2.Save(sfxLevel, "SteelEgo.sav?tag=SFXVolume");
    }
    #endregion

    public void DisableAllUpgradesAndReset()
    {
        upgrade_RegenHP = false;
        upgrade_IncreaseAccuracy = false;
        upgrade_SlowEnemyProjectiles = false;
        upgrade_MovementSpeed = false;
        upgrade_IncreaseMaxHP = false;
        upgrade_IncreaseMaxAmmo = false;
        upgrade_IncreaseFireRate = false;
        upgrade_ItchyTriggerFinger = false;
        currentWeaponsIndex.Clear();
        lastHeldWeapon = 1;
        lastCurrentPlayerHealth = 0;
        ammoPlasma = 100;
        ammoGunPowder = 150;
        ammoDarkMatter = 25;
        // The max ammo upgrade raised these, so a new run starts from the field values again.
        ammoMaxPlasma = 200;
        ammoMaxGunPowder = 250;
        if (Camera.main.GetComponent<UIManager>())
        {
            Camera.main.GetComponent<UIManager>().UpdatePlasmaAmmoCounter();
            Camera.main.GetComponent<UIManager>().UpdateGunPowderAmmoCounter();
            Camera.main.GetComponent<UIManager>().UpdateDarkMatterAmmoCounter();
        }
        currentPlayerLevel = 1;
        currentEgo = 0;
    }

    public void ComboStart()
    {
        comboCounterActive = true;
        comboTimer = originalComboTimer;
        Camera.main.GetComponent<UIManager>().ShowComboCounter();

    }

    public void IncrementCombo()
    {
        comboTimer = originalComboTimer;
        currentComboCount += 1;
        Camera.main.GetComponent<UIManager>().IncrementComboCounter();
    }
    /// <summary>
    /// The count is not reset here, so it carries into the next combo unless cleared elsewhere.
    /// </summary>
    private void ComboEnded()
    {
        Camera.main.GetComponent<UIManager>().HideComboCounter();
        comboCounterActive = false;
    }
    #endregion

    #region Settings
    public void ApplyCurrentGraphicsSettings()
    {
        // Stop the setting highlighted
        settingHaveChangedFromOriginal = false;

        // Apply the temp settings to the original settings
        qualityLevelSlider = tempQualityLevelSlider;
        qualityLevel = tempQualityLevel;
        resolutionSelected = tempResolutionSelected;
        runInFullscreen = tempRunInFullscreen;
        // Screen shake is applied but never saved, and Start always turns it back on.
        useScreenShake = tempUseScreenShake;

        // Save the new temp settings
        ES2.Save(qualityLevelSlider, "SteelEgo.sav?tag=QualityLevelSlider");
        ES2.Save(qualityLevel, "SteelEgo.sav?tag=QualityLevel");
        ES2.Save(resolutionSelected, "SteelEgo.sav?tag=ResolutionSelected");
        ES2.Save(runInFullscreen, "SteelEgo.sav?tag=RunInFullscreen");        

        // Apply the temp settings currently loaded
        QualitySettings.SetQualityLevel(qualityLevel); 

        // The index must still be valid for Screen.resolutions.
        Screen.SetResolution(Screen.resolutions[resolutionSelected].width, Screen.resolutions[resolutionSelected].height, runInFullscreen);
    }

    public void RevertGraphicsQualitySettings()
    {
        tempQualityLevelSlider = qualityLevelSlider;
        tempQualityLevel = qualityLevel;
        tempResolutionSelected = resolutionSelected;
        tempRunInFullscreen = runInFullscreen;
        tempUseScreenShake = useScreenShake;
    }
    #endregion

}
