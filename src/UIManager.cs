/*
 * Drives the game's interface in two modes, chosen in Awake by scene build index: index 0 builds
 * the title menu and plays the logo intro, any other index prepares the in-level HUD. Most public
 * methods are thin entry points that start MEC Timing coroutines. These animate panels with
 * LeanTween scales, moves and fades, then wait the same durations before activating or
 * deactivating objects. One CanvasGroup for the HUD and one for the menu canvas are made
 * non-interactable while a transition runs, so a click cannot start a second one midway. Ammo,
 * ego, combo and pause state are read from and written to GlobalManager.instance, and scene
 * changes are requested through it.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using PathologicalGames;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired.UI.ControlMapper; // Make sure you add this to facilitate communication between Control Mapper and the event system

/// <summary>
/// Its serialized references are wired in the Inspector. Awake uses those of the current scene mode
/// plus the upgrade panel and buttons, so each of these must be assigned or initialisation fails.
/// </summary>
public class UIManager : MonoBehaviour
{
    [Header("Object Assignments")]
    public Camera uiCamera;
    public GameObject mainCanvas;
    /// <summary>
    /// Read from mainCanvas in Awake. Its interactable flag gates input on the HUD canvas,
    /// including the upgrade and game-over buttons, and the pause transition tweens its alpha.
    /// </summary>
    private CanvasGroup mainCanvasGroup;

    [SerializeField] private EnergyBar healthBar;
    [SerializeField] private TextMeshProUGUI healthText;

    [SerializeField] private EnergyBar ammoPlasmaBar;
    [SerializeField] private TextMeshProUGUI ammoPlasmaText;
    [SerializeField] private TextMeshProUGUI plasmaOutOfAmmo;

    [SerializeField] private EnergyBar ammoGunPowderBar;
    [SerializeField] private TextMeshProUGUI ammoGunPowderText;
    [SerializeField] private TextMeshProUGUI gunPowderOutOfAmmo;

    [SerializeField] private EnergyBar ammoDarkMatterBar;
    [SerializeField] private TextMeshProUGUI ammoDarkMatterText;
    [SerializeField] private TextMeshProUGUI darkMatterOutOfAmmo;

    /// <summary>
    /// Highlight behind the selected ammo bar. CallWeaponSwap repositions it, and the level-end and
    /// death slides move it.
    /// </summary>
    [SerializeField] private RectTransform activeAmmoBG;
    /// <summary>
    /// Anchored positions the highlight jumps to in CallWeaponSwap, one per ammo type index: 0
    /// plasma, 1 gunpowder, 2 dark matter, 3 melee.
    /// </summary>
    [SerializeField] private Vector2 ammoPlasmaLocation = Vector2.zero;
    [SerializeField] private Vector2 ammoGunPowderLocation = Vector2.zero;
    [SerializeField] private Vector2 ammoDarkMatterLocation = Vector2.zero;
    [SerializeField] private Vector2 ammoMeleeLocation = Vector2.zero;
    /// <summary>
    /// A single text object reused for all three countdown words in StartSequenceUI.
    /// </summary>
    [SerializeField] private TextMeshProUGUI startSequenceReady;
    [SerializeField] private AudioClip readyImpactSound;

    /// <summary>
    /// Guards for the three blink coroutines. Each is set when a blink starts and cleared when it
    /// ends, so repeated out-of-ammo calls during a blink do not stack extra coroutines.
    /// </summary>
    private bool blinkingPlasmaAmmo;
    private bool blinkingGunPowderAmmo;
    private bool blinkingDarkMatterAmmo;

    [SerializeField] private EnergyBar egoBar;
    [SerializeField] private TextMeshProUGUI egoText;

    [SerializeField] private TextMeshProUGUI currentLevel;

    [SerializeField] private GameObject maxEgoObject;
    [SerializeField] private GameObject maxEgoRank;
    /// <summary>
    /// Played one after another, 0.15 s apart, by MaxEgoExplosionSequence.
    /// </summary>
    [SerializeField] private ParticleSystem[] maxEgoParticles;
    [SerializeField] private AudioClip maxEgoExplosionSound;

    [SerializeField] private TextMeshProUGUI enemyCounterText;

    [SerializeField] private RawImage weaponBackgroundGraphic;
    [SerializeField] private TextMeshProUGUI weaponName;

    [Header("Level End Items")]
    [SerializeField] private GameObject levelCompleteParent;
    /// <summary>
    /// Each letter is a separate object, so LevelCompleteUITransition can scale them in one at a
    /// time in array order.
    /// </summary>
    [SerializeField] private GameObject[] levelCompleteLetters;

    [SerializeField] private GameObject gameoverParent;
    [SerializeField] private GameObject[] gameoverLetters;
    [SerializeField] private GameObject gameoverRetry;
    [SerializeField] private GameObject gameoverMainMenu;

    [Header("Upgrade Items")]
    [SerializeField] private GameObject upgradePanel;
    [SerializeField] private TextMeshProUGUI upgradeCaptionText;
    [SerializeField] private UpgradeObject[] allUpgradeButtons;
    /// <summary>
    /// Target anchored positions for offered upgrades. The array's length sets how many upgrades
    /// are offered after a level.
    /// </summary>
    [SerializeField] private Vector3[] upgradeButtonPositions;
    /// <summary>
    /// Number of upgrade buttons placed so far in the current offer. It is also the index into
    /// upgradeButtonPositions for the next button.
    /// </summary>
    private int pickedUpgrades;
    /// <summary>
    /// One entry is chosen at random each time the upgrade panel opens.
    /// </summary>
    [SerializeField] private string[] upgradeCaptions;

    [Header("Dialog Items")]
    [SerializeField] private GameObject dialogWindow;
    [SerializeField] private TextMeshProUGUI dialogText;

    [Header("Combo Counter")]
    [SerializeField] private GameObject comboPanel;
    [SerializeField] private TextMeshProUGUI comboCounter; 

    [Header("Menu Canvas Objects")]
    [SerializeField] private GameObject menuCanvas;
    /// <summary>
    /// Gates input on the menu canvas. Each menu transition coroutine sets it false at its start
    /// and true at its end.
    /// </summary>
    private CanvasGroup menuCanvasGroup;
    [SerializeField] private GameObject gameLogoBG;
    [SerializeField] private GameObject gameLogoText;
    [SerializeField] private ParticleSystem[] openingGunFires;
    [SerializeField] private AudioClip openingGunFireSound;
    [SerializeField] private ParticleSystem[] openingExplosions;
    [SerializeField] private AudioClip openingExplosionSound;
    [SerializeField] private GameObject buildNumberObject;
    [SerializeField] private GameObject mainMenuRoot;
    [SerializeField] private GameObject pauseMenuRoot;
    [SerializeField] private GameObject characterSelectPanel;
    [SerializeField] private Button pauseResumeButton;
    [SerializeField] private Button pauseOptionsButton;
    [SerializeField] private Button pauseQuitButton;
    [SerializeField] private GameObject optionsMenuRoot;
    [SerializeField] private GameObject optionsAudioMenu;
    [SerializeField] private GameObject optionsGraphicsMenu;
    [SerializeField] private GameObject optionsControlMenu;
    [SerializeField] private Toggle fullscreenToggle;
    [SerializeField] private Toggle useScreenShakeToggle;
    [SerializeField] private GameObject quitConfirmationPanel;
    [SerializeField] private GameObject creditsPanel;

    [Header("No Ego Canvas")]
    [SerializeField] private GameObject noEgoCanvas;
    [SerializeField] private AudioClip noEgoSound;

    [Header("Miscellaneous Effects")]
    [SerializeField] private AudioClip[] menuSelectSounds;
    [SerializeField] private AudioClip characterSelectMusic;
    /// <summary>
    /// Prefab spawned from the pool at the mouse position on menu clicks that are not audio-only.
    /// Leaving it unassigned skips the decal.
    /// </summary>
    [SerializeField] private GameObject bulletHoleParticle;

    /// <summary>
    /// Seconds between characters in TypeText. At 0.02, a 50-character line takes about one second.
    /// </summary>
    [SerializeField] private float letterDelay = 0.02f;

    void Awake()
    {
        mainCanvasGroup = mainCanvas.GetComponent<CanvasGroup>();
        // HUD input starts blocked. The level-complete, death and unpause transitions turn it back
        // on.
        mainCanvasGroup.interactable = false;

        menuCanvasGroup = menuCanvas.GetComponent<CanvasGroup>();

        // Turns off the Animator before deactivating, so the no-ego overlay starts hidden and idle
        // in both scene modes.
        DisableNoEgoCanvas();

        // The intro gun and explosion effects are stopped here, so they first appear when the logo
        // sequence plays them.
        foreach(ParticleSystem fx in openingGunFires)
        {
            fx.Stop();
        }

        foreach(ParticleSystem fx in openingExplosions)
        {
            fx.Stop();
        }

        // Build index 0 gets the menu setup: the HUD canvas is hidden, the menu panels start
        // inactive, and menu input stays blocked until ShowLogoSequence reveals the main menu.
        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            mainCanvas.SetActive(false);
            menuCanvas.SetActive(true);

            menuCanvasGroup.interactable = false;

            pauseMenuRoot.SetActive(false);
            mainMenuRoot.SetActive(false);

            optionsMenuRoot.SetActive(false);
            optionsAudioMenu.SetActive(false);
            optionsGraphicsMenu.SetActive(false);
            // The Control Mapper is closed before its object is deactivated. TogglePauseMenu and
            // ToggleOptionsControlsMenu follow the same close-then-deactivate order.
            optionsControlMenu.GetComponent<ControlMapper>().Close(false);
            optionsControlMenu.SetActive(false);

            quitConfirmationPanel.SetActive(false);

            characterSelectPanel.SetActive(false);

            creditsPanel.SetActive(false);

            gameLogoBG.SetActive(false);
            gameLogoText.SetActive(false);

            Timing.RunCoroutine(ShowLogoSequence());
        }
        else
        {
            // Any other scene is a level. The HUD is shown, and the end-of-level banners,
            // out-of-ammo labels, countdown text, combo panel, max-ego effects and menus start
            // hidden.
            mainCanvas.SetActive(true);
            menuCanvas.SetActive(false);

            menuCanvasGroup.interactable = false;

            foreach(GameObject letter in levelCompleteLetters)
            {
                letter.SetActive(false);
            }

            levelCompleteParent.SetActive(false);

            foreach(GameObject letter in gameoverLetters)
            {
                letter.SetActive(false);
            }

            gameoverParent.SetActive(false);

            // Only the text component is disabled, not its object. The blink coroutines toggle
            // this same enabled flag.
            plasmaOutOfAmmo.enabled = false;
            gunPowderOutOfAmmo.enabled = false;
            darkMatterOutOfAmmo.enabled = false;

            startSequenceReady.gameObject.SetActive(false);

            comboPanel.SetActive(false);

            foreach(ParticleSystem fx in maxEgoParticles)
            {
                fx.Stop();
            }

            maxEgoObject.SetActive(false);

            gameoverRetry.SetActive(false);
            gameoverMainMenu.SetActive(false);

            pauseMenuRoot.SetActive(false);

            optionsMenuRoot.SetActive(false);
            optionsAudioMenu.SetActive(false);
            optionsGraphicsMenu.SetActive(false);
            optionsControlMenu.GetComponent<ControlMapper>().Close(false);
            optionsControlMenu.SetActive(false);

            quitConfirmationPanel.SetActive(false);
        }

        // Runs in both modes. Upgrade buttons stay inactive until LevelCompleteUITransition picks
        // which ones to show.
        upgradePanel.SetActive(false);

        foreach(UpgradeObject button in allUpgradeButtons)
        {
            button.gameObject.SetActive(false);
        }

        // Fixes the lower bound of the health bar once. UpdateHealthCounter sets only the max and
        // current values.
        healthBar.valueMin = 0;
    }

    /// <summary>
    /// Title intro timeline: a 2 s pause, then the logo background grows from zero over 0.3 s.
    /// Explosions then start in a parallel coroutine while 15 random gun flashes fire 0.0425 s
    /// apart, about 0.64 s in all. After a further 2 s pause, the main menu scales in and menu
    /// input is enabled.
    /// </summary>
    IEnumerator<float> ShowLogoSequence()
    {
        yield return Timing.WaitForSeconds(2f);

        gameLogoBG.transform.localScale = Vector3.zero;

        gameLogoBG.SetActive(true);

        LeanTween.scale(gameLogoBG, Vector3.one, 0.3f).setEase (LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.3f);

        Timing.RunCoroutine(CallLogoExplosions());

        for (var i = 0; i < 15; i++)
        {
            // Integer Random.Range excludes the upper bound, so the index covers 0 to Length - 1.
            // The same system can be picked more than once.
            int random = UnityEngine.Random.Range(0, openingGunFires.Length);

            openingGunFires[random].Play();

            if(openingGunFireSound)
            {
                // Pitch is randomised between 0.7 and 1.2 so the rapid shots do not sound
                // identical. Volume is 70% of the SFX setting.
                SoundManager.PlaySFX(openingGunFireSound, true, 0f, SoundManager.GetVolumeSFX() * 0.7f, UnityEngine.Random.Range(0.7f, 1.2f), transform.position);
            }

            yield return Timing.WaitForSeconds(0.0425f);
        }

        yield return Timing.WaitForSeconds(2f);

        mainMenuRoot.transform.localScale = Vector3.zero;

        mainMenuRoot.SetActive(true);

        LeanTween.scale(mainMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

        mainMenuRoot.SetActive(true);

        buildNumberObject.SetActive(true);

        // Menu input opens here, as the main menu starts scaling in; Awake left it blocked for the
        // whole intro.
        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Runs alongside the gun flashes. It starts 0.425 s in and plays each explosion 0.15 s apart,
    /// then drops the logo text from 15x scale to normal over 0.3 s. With four explosions, the text
    /// would begin at 0.425 + 4 × 0.15 = 1.025 s.
    /// </summary>
    IEnumerator<float> CallLogoExplosions()
    {
        yield return Timing.WaitForSeconds(0.425f);

        for (var i = 0; i < openingExplosions.Length; i++)
        {
            openingExplosions[i].Play();

            if(openingExplosionSound)
            {
                SoundManager.PlaySFX(openingExplosionSound, true, 0f, SoundManager.GetVolumeSFX() * 0.7f, UnityEngine.Random.Range(0.9f, 1.1f), transform.position);
            }

            yield return Timing.WaitForSeconds(0.15f);
        }

        gameLogoText.transform.localScale = new Vector3(15f, 15f, 15f);

        gameLogoText.SetActive(true);

        LeanTween.scale(gameLogoText, Vector3.one, 0.3f).setEase (LeanTweenType.easeInOutQuad);
    }
    
    void Start()
    {
        // Reads the level number in Start, which Unity runs after the Awake calls of the scene's
        // objects.
        SetCurrentLevelText(GlobalManager.instance.currentPlayerLevel);
    }

	void Update()
	{
        // Rebuilt every frame from GlobalManager, so the enemy counter needs no explicit update
        // calls.
        enemyCounterText.text = "Enemies Remaining: " + GlobalManager.instance.levelEnemyCount.ToString();

        // *** Update Ego ***
        egoBar.valueCurrent = (int)GlobalManager.instance.currentEgo;
        // The int cast drops the fraction for the bar, so 12.7 becomes 12. The F0 text rounds the
        // same value to 13. The next-level target gets thousands grouping from ParseMaxEgoValue.
        egoText.text = GlobalManager.instance.currentEgo.ToString("F0") + " / " + ParseMaxEgoValue(GlobalManager.instance.egoToNextLevel);
	}

    /// <summary>
    /// Takes its values as arguments instead of reading GlobalManager, unlike the ammo counters.
    /// The text reads, for example, 75 / 100.
    /// </summary>
    public void UpdateHealthCounter(int currHealth, int maxHealth)
    {
        healthBar.valueMax = maxHealth;
        healthBar.valueCurrent = currHealth;

        healthText.text = currHealth.ToString() + " / " + maxHealth.ToString();
    }

    /// <summary>
    /// Pulls current and maximum plasma ammo from GlobalManager. Update does not refresh ammo, so
    /// this must be called after each change.
    /// </summary>
    public void UpdatePlasmaAmmoCounter()
    {
        ammoPlasmaBar.valueMax = GlobalManager.instance.ammoMaxPlasma;
        ammoPlasmaBar.valueCurrent = GlobalManager.instance.ammoPlasma;

        ammoPlasmaText.text = GlobalManager.instance.ammoPlasma.ToString() + " / " + GlobalManager.instance.ammoMaxPlasma.ToString();
    }

    /// <summary>
    /// Same pattern for gunpowder ammo, with text such as 12 / 40.
    /// </summary>
    public void UpdateGunPowderAmmoCounter()
    {
        ammoGunPowderBar.valueMax = GlobalManager.instance.ammoMaxGunPowder;
        ammoGunPowderBar.valueCurrent = GlobalManager.instance.ammoGunPowder;

        ammoGunPowderText.text = GlobalManager.instance.ammoGunPowder.ToString() + " / " + GlobalManager.instance.ammoMaxGunPowder.ToString();
    }

    /// <summary>
    /// Same pattern for dark matter ammo.
    /// </summary>
    public void UpdateDarkMatterAmmoCounter()
    {
        ammoDarkMatterBar.valueMax = GlobalManager.instance.ammoMaxDarkMatter;
        ammoDarkMatterBar.valueCurrent = GlobalManager.instance.ammoDarkMatter;

        ammoDarkMatterText.text = GlobalManager.instance.ammoDarkMatter.ToString() + " / " + GlobalManager.instance.ammoMaxDarkMatter.ToString();
    }

    /// <summary>
    /// Sets the bar's range and empties it. The next Update overwrites valueCurrent from
    /// currentEgo.
    /// </summary>
    public void SetMaxEgoBar(int egoMax)
    {
        egoBar.valueMax = egoMax;
        egoBar.valueCurrent = 0;
    }

    /// <summary>
    /// The #,###0 pattern groups thousands with the current culture's separator and always shows at
    /// least one digit. In an English culture, 12500 gives 12,500 and 0 gives 0.
    /// </summary>
    private string ParseMaxEgoValue(int ego)
    {
        return string.Format("{0:#,###0}", ego);
    }

    /// <summary>
    /// Same pattern applied to a float, which rounds to a whole number: 1234.6 gives 1,235.
    /// </summary>
    private string FormatCurrentEgo(float currEgo)
    {
        return string.Format("{0:#,###0}", currEgo);
    }

    public void SetCurrentLevelText(int currentLevelNumber)
    {
        currentLevel.text = currentLevelNumber.ToString();
    }

    public void CallMaxEgo()
    {
        // Returns at once while the rank-up display runs for about 6.7 s.
        Timing.RunCoroutine(MaxEgoSequence());
    }

    /// <summary>
    /// The banner grows over 0.45 s and holds until 3 s. It then shrinks over 0.35 s while the rank
    /// line grows in its place, and is deactivated. The rank line holds for 3 s, then shrinks over
    /// 0.35 s. Total: 3 + 0.35 + 3 + 0.35 = 6.7 s.
    /// </summary>
    private IEnumerator<float> MaxEgoSequence()
    {
        maxEgoObject.transform.localScale = Vector3.zero;

        maxEgoObject.SetActive(true);

        maxEgoRank.transform.localScale = Vector3.zero;

        maxEgoRank.SetActive(true);

        // egoRankTitles is indexed by currentPlayerLevel - 1, so level 1 reads entry 0. The title
        // shown is the one for the level GlobalManager holds at this moment.
        maxEgoRank.GetComponent<TextMeshProUGUI>().text = "New Rank: " + GlobalManager.instance.egoRankTitles[GlobalManager.instance.currentPlayerLevel - 1];

        // Started in parallel, so the bursts go off while the banner grows.
        Timing.RunCoroutine(MaxEgoExplosionSequence());

        LeanTween.scale(maxEgoObject, Vector3.one, 0.45f).setEase (LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(3f);

        LeanTween.scale(maxEgoObject, Vector3.zero, 0.35f).setEase (LeanTweenType.easeInOutQuad);

        LeanTween.scale(maxEgoRank, Vector3.one, 0.35f).setEase (LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.35f);

        maxEgoObject.SetActive(false);

        yield return Timing.WaitForSeconds(3f);

        LeanTween.scale(maxEgoRank, Vector3.zero, 0.35f).setEase (LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.35f);

        maxEgoRank.SetActive(false);
    }

   /// <summary>
   /// Plays each max-ego particle system 0.15 s after the previous one, each with its own random
   /// pitch between 0.9 and 1.1.
   /// </summary>
   IEnumerator<float> MaxEgoExplosionSequence()
    {
        for (var i = 0; i < maxEgoParticles.Length; i++)
        {
            maxEgoParticles[i].Play();

            if(maxEgoExplosionSound)
            {
                SoundManager.PlaySFX(maxEgoExplosionSound, true, 0f, SoundManager.GetVolumeSFX() * 1f, UnityEngine.Random.Range(0.9f, 1.1f), transform.position);
            }

            yield return Timing.WaitForSeconds(0.15f);
        }
    }

    public void BlinkPlasmaOutOfAmmo()
    {
        // While a blink is running, further calls do nothing, rather than starting overlapping
        // coroutines that toggle the same label.
        if(!blinkingPlasmaAmmo)
        {
            blinkingPlasmaAmmo = true;
            Timing.RunCoroutine(BlinkPlasmaSequence());
        }
    }

    /// <summary>
    /// Eight off/on cycles of 0.06 s each, 8 × 0.12 = 0.96 s in all. The label ends disabled, and
    /// the guard flag is cleared last so a new blink can start.
    /// </summary>
    IEnumerator<float> BlinkPlasmaSequence()
    {
        for (var i = 0; i < 8; i++)
        {
            plasmaOutOfAmmo.enabled = false;

            yield return Timing.WaitForSeconds(0.06f);

            plasmaOutOfAmmo.enabled = true;

            yield return Timing.WaitForSeconds(0.06f);
        }

        plasmaOutOfAmmo.enabled = false;

        blinkingPlasmaAmmo = false;
    }

    public void BlinkGunPowderOutOfAmmo()
    {
        if(!blinkingGunPowderAmmo)
        {
            blinkingGunPowderAmmo = true;
            Timing.RunCoroutine(BlinkGunPowderSequence());
        }
    }

    /// <summary>
    /// Same 0.96 s blink as the plasma label, applied to the gunpowder label.
    /// </summary>
    IEnumerator<float> BlinkGunPowderSequence()
    {
        for (var i = 0; i < 8; i++)
        {
            gunPowderOutOfAmmo.enabled = false;

            yield return Timing.WaitForSeconds(0.06f);

            gunPowderOutOfAmmo.enabled = true;

            yield return Timing.WaitForSeconds(0.06f);
        }

        gunPowderOutOfAmmo.enabled = false;

        blinkingGunPowderAmmo = false;
    }

    public void BlinkDarkMatterOutOfAmmo()
    {
        if(!blinkingDarkMatterAmmo)
        {
            blinkingDarkMatterAmmo = true;
            Timing.RunCoroutine(BlinkDarkMatterSequence());
        }
    }

    /// <summary>
    /// Same 0.96 s blink, applied to the dark matter label.
    /// </summary>
    IEnumerator<float> BlinkDarkMatterSequence()
    {
        for (var i = 0; i < 8; i++)
        {
            darkMatterOutOfAmmo.enabled = false;

            yield return Timing.WaitForSeconds(0.06f);

            darkMatterOutOfAmmo.enabled = true;

            yield return Timing.WaitForSeconds(0.06f);
        }

        darkMatterOutOfAmmo.enabled = false;

        blinkingDarkMatterAmmo = false;
    }

    public void ShowDialogWindow()
    {
        Timing.RunCoroutine(ToggleDialogWindow(true));
    }

    public void HideDialogWindow()
    {
        Timing.RunCoroutine(ToggleDialogWindow(false));
    }

    /// <summary>
    /// Opening grows the window from nothing to a thin strip (1 × 0.02) in 0.2 s, holds it until
    /// 0.35 s, then opens to full height in 0.2 s. Closing reverses this through a 1 × 0.03 strip
    /// held until 0.5 s, then shrinks to zero and deactivates.
    /// </summary>
    IEnumerator<float> ToggleDialogWindow(bool showing)
    {
        if(showing)
        {
            // Cleared before the window appears so the previous message does not show during the
            // open animation.
            dialogText.text = string.Empty;

            dialogWindow.transform.localScale = Vector3.zero;
            
            dialogWindow.SetActive(true);

            LeanTween.scale(dialogWindow, new Vector3(1f, 0.02f, 1f), 0.2f).setEase(LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.35f);

            LeanTween.scale(dialogWindow, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.2f);
        }
        else
        {
            LeanTween.scale(dialogWindow, new Vector3(1f, 0.03f, 1f), 0.2f).setEase(LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.5f);

            LeanTween.scale(dialogWindow, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.2f);

            dialogWindow.SetActive(false);
        }
    }

    public void TypeDialogMessage(string dialog)
    {
        Timing.RunCoroutine(TypeText(dialog));
    }

    private IEnumerator<float> TypeText(string message)
    {
        // Starts from empty and adds one character per letterDelay. A 10-character message
        // finishes after 10 × letterDelay seconds.
        dialogText.text = string.Empty;

        foreach (char letter in message)
        {
            dialogText.text += letter;

            yield return Timing.WaitForSeconds(letterDelay);
        }
    }

    /// <summary>
    /// ammoTypeInt picks the highlight slot: 0 plasma, 1 gunpowder, 2 dark matter, 3 melee. Any
    /// other value leaves the highlight where it is.
    /// </summary>
    public void SwitchWeapons(Texture activeImage, string weaponName, int ammoTypeInt)
    {
        Timing.RunCoroutine(CallWeaponSwap(activeImage, weaponName, ammoTypeInt));
    }

    private IEnumerator<float> CallWeaponSwap(Texture updatedImage, string name, int ammoTypeInt)
    {
        if(ammoTypeInt == 0)
        {
            activeAmmoBG.anchoredPosition = ammoPlasmaLocation;
        }

        if(ammoTypeInt == 1)
        {
            activeAmmoBG.anchoredPosition = ammoGunPowderLocation;
        }

        if(ammoTypeInt == 2)
        {
            activeAmmoBG.anchoredPosition = ammoDarkMatterLocation;
        }

        if(ammoTypeInt == 3)
        {
            activeAmmoBG.anchoredPosition = ammoMeleeLocation;
        }

        // Cancels a spin still running from a quick previous swap and resets rotation. The new
        // 360-degree spin then starts from rest and ends square instead of at a partial angle.
        if(LeanTween.isTweening(weaponBackgroundGraphic.gameObject))
        {
            LeanTween.cancel(weaponBackgroundGraphic.gameObject);
            weaponBackgroundGraphic.gameObject.transform.localRotation = Quaternion.identity;
        }

        LeanTween.rotateAroundLocal(weaponBackgroundGraphic.gameObject, weaponBackgroundGraphic.transform.right, 360, 0.2f).setEase(LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.1f);

        // Texture and name change halfway through the 0.2 s spin.
        weaponBackgroundGraphic.texture = updatedImage;
        weaponName.text = name;

        yield return Timing.WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Sets the graphic and name at once, with no spin and no highlight move.
    /// </summary>
    public void AssignWeapon(Texture bgImage, string name)
    {
        weaponBackgroundGraphic.texture = bgImage;
        weaponName.text = name;
    }

    // *** MENU FUNCTIONS ***
    public void Button_CharacterSelectOpen()
    {
        // Plays the click decal and sound, then swaps the main menu for character select while the
        // logo shrinks away. Both coroutines run at the same time.
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleCharacterSelect(true));
        Timing.RunCoroutine(ToggleGameLogo(false));
    }

    public void Button_CharacterSelectClose()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleCharacterSelect(false));
        Timing.RunCoroutine(ToggleGameLogo(true));
    }

    public void Button_ControlsOpen()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleOptionsControlsMenu(true));
    }

    public void Button_ControlsClose()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleOptionsControlsMenu(false));
    }

    public void Button_OptionsRootOpen()
    {
        PlayMenuSelectEfect(false);

        // gamePaused decides the context. When paused, options swap with the pause menu and the
        // logo is left alone. Otherwise they swap with the main menu and the logo hides or
        // returns.
        if(GlobalManager.instance.gamePaused)
        {
            Timing.RunCoroutine(ToggleOptionsRootPauseMenu(true));
        }
        else
        {
            Timing.RunCoroutine(ToggleOptionsRootMenu(true));
            Timing.RunCoroutine(ToggleGameLogo(false));
        }
    }

    public void Button_OptionsRootClose()
    {
        PlayMenuSelectEfect(false);

        if(GlobalManager.instance.gamePaused)
        {
            Timing.RunCoroutine(ToggleOptionsRootPauseMenu(false));
        }
        else
        {
            Timing.RunCoroutine(ToggleOptionsRootMenu(false));
            Timing.RunCoroutine(ToggleGameLogo(true));
        }
    }

    public void Button_SelectSoldier()
    {
        // The chosen character is stored in GlobalManager before StartGame requests the next
        // scene.
        GlobalManager.instance.playerCharacter = GlobalManager.character.Soldier;

        CharacterSelected();
    }

    public void Button_SelectNinja()
    {
        GlobalManager.instance.playerCharacter = GlobalManager.character.Ninja;

        CharacterSelected();
    }

    private void CharacterSelected()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(StartGame());
    }

    public void Button_ResumeGame()
    {
        // Passing true plays only the sound; no decal is spawned on the menu canvas.
        PlayMenuSelectEfect(true);
        // Needs an active object tagged LevelManager that carries a LevelManager component.
        GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().UnpauseGame();
    }

    public void Button_PauseRetry()
    {
        PlayMenuSelectEfect(true);
        GlobalManager.instance.CallRetryScene();
    }

    public void Button_QuitGame()
    {
        PlayMenuSelectEfect(false);
        // The prompt disables the pause buttons behind it until it is dismissed.
        Timing.RunCoroutine(ToggleConfirmationWindow(true));
    }

    public void Button_QuitYes()
    {
        PlayMenuSelectEfect(true);
        // Requests the title scene directly, with no closing animation.
        GlobalManager.instance.CallTitleScene();
    }

    public void Button_QuitNo()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleConfirmationWindow(false));
    }

    public void Button_OptionsAudioOpen()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleOptionsAudioMenu(true));
    }

    public void Button_OptionsAudioClose()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleOptionsAudioMenu(false));
    }

    public void Button_OptionsGraphicsOpen()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleOptionsGraphicsMenu(true));
    }

    public void Button_OptionsGraphicsClose()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleOptionsGraphicsMenu(false));
    }

    public void Button_CreditsOpen()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleCreditsPanel(true));
    }

    public void Button_CreditsClose()
    {
        PlayMenuSelectEfect(false);
        Timing.RunCoroutine(ToggleCreditsPanel(false));
    }

    public void Button_ExitGame()
    {
        PlayMenuSelectEfect(false);
        // Has no effect when running in the editor; in a built player it closes the application.
        Application.Quit();
    }

    public void Button_FinishedUpgrades()
    {
        PlayMenuSelectEfect(true);
        // HUD input is blocked first, so the upgrade panel takes no more clicks during its 1 s
        // close.
        mainCanvasGroup.interactable = false;
        Timing.RunCoroutine(CloseUpgradePanel());
    }

    public void Button_GameoverMainMenu()
    {
        PlayMenuSelectEfect(true);

        if(menuSelectSounds.Length > 0)
        {
            SoundManager.PlaySFX(menuSelectSounds[UnityEngine.Random.Range(0, menuSelectSounds.Length)], true, 0f, SoundManager.GetVolumeSFX() * 1f, UnityEngine.Random.Range(0.9f, 1.1f), transform.position);
        }
        GlobalManager.instance.CallTitleScene();
    }

    public void Button_GameoverRetry()
    {
        PlayMenuSelectEfect(true);

        if(menuSelectSounds.Length > 0)
        {
            SoundManager.PlaySFX(menuSelectSounds[UnityEngine.Random.Range(0, menuSelectSounds.Length)], true, 0f, SoundManager.GetVolumeSFX() * 1f, UnityEngine.Random.Range(0.9f, 1.1f), transform.position);
        }
        GlobalManager.instance.CallRetryScene();
    }

    public void Button_ToggleFullscreen()
    {
        PlayMenuSelectEfect(false);

        // Only the pending value in GlobalManager and a changed flag are set. This method applies
        // nothing itself; Button_ApplyGraphicsSettings calls ApplyCurrentGraphicsSettings.
        GlobalManager.instance.tempRunInFullscreen = fullscreenToggle.isOn;

        GlobalManager.instance.settingHaveChangedFromOriginal = true;
    }

    public void Button_ToggleScreenshake()
    {
        PlayMenuSelectEfect(false);

        // Same pattern as the fullscreen toggle, for screen shake.
        GlobalManager.instance.tempUseScreenShake = useScreenShakeToggle.isOn;

        GlobalManager.instance.settingHaveChangedFromOriginal = true;
    }

    // *** Global methods ***
    public void PlayMenuSelectEfect(bool audioOnly)
    {
        // Move decal efect over to last mouse position over UI
        if(bulletHoleParticle && !audioOnly)
        {
            // Spawns from the pool named PoolManager at this object's position. The real position
            // is set below, once the mouse point is converted.
            Transform decalFX = PoolManager.Pools["PoolManager"].Spawn(bulletHoleParticle, transform.position, Quaternion.identity);
            // Parented to the menu canvas so the decal is drawn with the menu. Local rotation is
            // reset after reparenting so it lines up with the canvas.
            decalFX.SetParent(menuCanvas.transform);
            decalFX.localRotation = Quaternion.identity;

            // *** Convert mouse coordinates to usable world space position in canvas
            Vector2 localPoint;
            // Converts the screen-space mouse position into a point local to the menu canvas rect,
            // using the main camera. TransformPoint then turns that point back into a world
            // position on the canvas plane.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(menuCanvas.transform as RectTransform, Input.mousePosition, Camera.main, out localPoint);
            decalFX.position = menuCanvas.transform.TransformPoint(localPoint);
        }

        // Integer Random.Range excludes the upper bound, so every sound index is valid. Pitch
        // varies from 0.9 to 1.1.
        if(menuSelectSounds.Length > 0)
        {
            SoundManager.PlaySFX(menuSelectSounds[UnityEngine.Random.Range(0, menuSelectSounds.Length)], true, 0f, SoundManager.GetVolumeSFX() * 1f, UnityEngine.Random.Range(0.9f, 1.1f), transform.position);
        }
    }

    /// <summary>
    /// Locks menu input and shrinks the character panel over 0.5 s, then requests the next scene
    /// 0.6 s later. Menu input is not re-enabled here.
    /// </summary>
    IEnumerator<float> StartGame()
    {
        menuCanvasGroup.interactable = false;

        LeanTween.scale(characterSelectPanel, Vector3.zero, 0.5f).setEase (LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.6f);

        GlobalManager.instance.CallNextScene();
    }

    // *** Pause Menu Functions ***
    IEnumerator<float> TogglePauseMenu(bool opening)
    {
        // Opening blocks both canvases, shows the menu canvas, grows the pause menu and fades the
        // HUD to transparent over 0.1 s, then deactivates the HUD. Closing runs the other way and
        // also deactivates every pause submenu, so the next opening starts on the pause root.
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            mainCanvasGroup.interactable = false;

            menuCanvas.SetActive(true);

            pauseMenuRoot.transform.localScale = Vector3.zero;
            pauseMenuRoot.SetActive(true);

            LeanTween.scale(pauseMenuRoot, Vector3.one, 0.1f).setEase (LeanTweenType.easeInOutQuad);

            LeanTween.alphaCanvas(mainCanvasGroup, 0f, 0.1f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.1f);

            mainCanvas.SetActive(false);
        }
        else
        {
            // Reactivated before the fade so the alpha tween back to 1 can be seen.
            mainCanvas.SetActive(true);

            LeanTween.scale(pauseMenuRoot, Vector3.zero, 0.1f).setEase (LeanTweenType.easeInOutQuad);

            LeanTween.alphaCanvas(mainCanvasGroup, 1f, 0.1f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.1f);

            // Restores the pause buttons that ToggleConfirmationWindow disables, which covers
            // closing the pause menu while the quit prompt is open.
            pauseResumeButton.interactable = true;
            pauseOptionsButton.interactable = true;
            pauseQuitButton.interactable = true;

            pauseMenuRoot.SetActive(false);

            optionsMenuRoot.SetActive(false);
            
            optionsAudioMenu.SetActive(false);
            optionsGraphicsMenu.SetActive(false);
            optionsControlMenu.GetComponent<ControlMapper>().Close(true);
            optionsControlMenu.SetActive(false);
            quitConfirmationPanel.SetActive(false);

            menuCanvas.SetActive(false);

            mainCanvasGroup.interactable = true;
        }

        // Runs in both branches. After closing, the menu canvas is inactive, so the flag only
        // matters the next time it is shown.
        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Showing sets all three objects to zero scale and returns without waiting. Hiding waits for
    /// the 0.25 s shrink before deactivating, so the animation can be seen.
    /// </summary>
    IEnumerator<float> ToggleGameLogo(bool showing)
    {
        if(showing)
        {
            gameLogoBG.transform.localScale = Vector3.zero;
            gameLogoText.transform.localScale = Vector3.zero;

            gameLogoBG.SetActive(true);
            gameLogoText.SetActive(true);
            buildNumberObject.SetActive(true);

            LeanTween.scale(gameLogoBG, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(gameLogoText, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(buildNumberObject, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);
        }
        else
        {
            LeanTween.scale(gameLogoBG, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(gameLogoText, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(buildNumberObject, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            gameLogoBG.SetActive(false);
            gameLogoText.SetActive(false);
            buildNumberObject.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps the main menu and the character select panel with a 0.25 s cross-scale, changing the
    /// music first. Menu input stays blocked for a further 0.25 s after the swap, 0.5 s in all.
    /// </summary>
    IEnumerator<float> ToggleCharacterSelect(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            GlobalManager.instance.UpdateMusic(characterSelectMusic, 0.25f);

            characterSelectPanel.transform.localScale = Vector3.zero;

            characterSelectPanel.SetActive(true);

            LeanTween.scale(mainMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(characterSelectPanel, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            mainMenuRoot.SetActive(false);
        }
        else
        {
            // Returning to the main menu restores the level music from the LevelManager-tagged
            // object, which must exist in this scene.
            GlobalManager.instance.UpdateMusic(GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>().levelMusic, 0.25f);

            mainMenuRoot.transform.localScale = Vector3.zero;

            mainMenuRoot.SetActive(true);

            LeanTween.scale(characterSelectPanel, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(mainMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            characterSelectPanel.SetActive(false);
        }

        yield return Timing.WaitForSeconds(0.25f);

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Cross-scale pattern shared by the options, credits and character panels. The incoming panel
    /// is set to zero scale and activated, both panels tween 0.25 s in opposite directions, and the
    /// outgoing panel is deactivated afterwards. Zeroing the scale before activation keeps the
    /// panel from appearing at full size for a frame.
    /// </summary>
    IEnumerator<float> ToggleOptionsRootMenu(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            optionsMenuRoot.transform.localScale = Vector3.zero;

            optionsMenuRoot.SetActive(true);

            LeanTween.scale(mainMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            mainMenuRoot.SetActive(false);
        }
        else
        {
            mainMenuRoot.transform.localScale = Vector3.zero;

            mainMenuRoot.SetActive(true);

            LeanTween.scale(optionsMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(mainMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            optionsMenuRoot.SetActive(false);
        }

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Pause-time variant that swaps options with the pause menu instead of the main menu.
    /// Button_OptionsRootOpen and Button_OptionsRootClose pick it when gamePaused is set.
    /// </summary>
    IEnumerator<float> ToggleOptionsRootPauseMenu(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            optionsMenuRoot.transform.localScale = Vector3.zero;

            optionsMenuRoot.SetActive(true);

            LeanTween.scale(pauseMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            pauseMenuRoot.SetActive(false);
        }
        else
        {
           pauseMenuRoot.transform.localScale = Vector3.zero;

            pauseMenuRoot.SetActive(true);

            LeanTween.scale(optionsMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(pauseMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            optionsMenuRoot.SetActive(false);
        }

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// The audio menu swaps with the options root, not with the main or pause menu, so closing
    /// returns to options in either context.
    /// </summary>
    IEnumerator<float> ToggleOptionsAudioMenu(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            optionsAudioMenu.transform.localScale = Vector3.zero;

            optionsAudioMenu.SetActive(true);

            LeanTween.scale(optionsMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsAudioMenu, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            optionsMenuRoot.SetActive(false);
        }
        else
        {
           optionsMenuRoot.transform.localScale = Vector3.zero;

            optionsMenuRoot.SetActive(true);

            LeanTween.scale(optionsAudioMenu, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            optionsAudioMenu.SetActive(false);
        }

        menuCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Same nested swap as the audio menu, for the graphics menu.
    /// </summary>
    IEnumerator<float> ToggleOptionsGraphicsMenu(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            optionsGraphicsMenu.transform.localScale = Vector3.zero;

            optionsGraphicsMenu.SetActive(true);

            LeanTween.scale(optionsMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsGraphicsMenu, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            optionsMenuRoot.SetActive(false);
        }
        else
        {
            optionsMenuRoot.transform.localScale = Vector3.zero;

            optionsMenuRoot.SetActive(true);

            LeanTween.scale(optionsGraphicsMenu, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            optionsGraphicsMenu.SetActive(false);
        }

        menuCanvasGroup.interactable = true;
    }

    IEnumerator<float> ToggleOptionsControlsMenu(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            optionsControlMenu.transform.localScale = Vector3.zero;

            optionsControlMenu.SetActive(true);

            // Open is called once the object is active. Closing does the reverse: Close runs
            // before deactivation.
            optionsControlMenu.GetComponent<ControlMapper>().Open();

            LeanTween.scale(optionsMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsControlMenu, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            // Selects this object on the EventSystem found among its children, so no earlier menu
            // button stays selected. An EventSystem must exist below this object.
            GetComponentInChildren<EventSystem>().SetSelectedGameObject(gameObject);

            yield return Timing.WaitForSeconds(0.25f);

            optionsMenuRoot.SetActive(false);
        }
        else
        {
            optionsMenuRoot.transform.localScale = Vector3.zero;

            optionsMenuRoot.SetActive(true);

            LeanTween.scale(optionsControlMenu, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(optionsMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            // Closed only after the shrink finishes, so the mapper stays visible during the
            // animation.
            optionsControlMenu.GetComponent<ControlMapper>().Close(true);
            optionsControlMenu.SetActive(false);
        }

        menuCanvasGroup.interactable = true;
    }

    IEnumerator<float> ToggleConfirmationWindow(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            // The prompt appears over the pause menu, which stays active, so the pause buttons are
            // disabled directly.
            pauseResumeButton.interactable = false;
            pauseOptionsButton.interactable = false;
            pauseQuitButton.interactable = false;

            quitConfirmationPanel.transform.localScale = Vector3.zero;
            quitConfirmationPanel.SetActive(true);

            LeanTween.scale(quitConfirmationPanel, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);
        }
        else
        {
            LeanTween.scale(quitConfirmationPanel, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            quitConfirmationPanel.SetActive(false);

            pauseResumeButton.interactable = true;
            pauseOptionsButton.interactable = true;
            pauseQuitButton.interactable = true;
        }

        menuCanvasGroup.interactable = true;
    }

    IEnumerator<float> ToggleCreditsPanel(bool opening)
    {
        menuCanvasGroup.interactable = false;

        if(opening)
        {
            creditsPanel.transform.localScale = Vector3.zero;

            creditsPanel.SetActive(true);

            LeanTween.scale(mainMenuRoot, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(creditsPanel, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            mainMenuRoot.SetActive(false);
        }
        else
        {
            mainMenuRoot.transform.localScale = Vector3.zero;

            mainMenuRoot.SetActive(true);

            LeanTween.scale(creditsPanel, Vector3.zero, 0.25f).setEase (LeanTweenType.easeInOutQuad);
            LeanTween.scale(mainMenuRoot, Vector3.one, 0.25f).setEase (LeanTweenType.easeInOutQuad);

            yield return Timing.WaitForSeconds(0.25f);

            creditsPanel.SetActive(false);
        }

        menuCanvasGroup.interactable = true;
    }

    public void CallStartSequenceUI()
    {
        Timing.RunCoroutine(StartSequenceUI());
    }

    /// <summary>
    /// Countdown of three words, starting after a 2 s delay. Each word snaps to 10x scale and
    /// shrinks to normal in 0.2 s while spinning. The impact sound plays 0.1 s in, then the word
    /// fades out, and rotation and alpha are restored before the next word. Timing: 2 + 0.5 + 0.5 +
    /// 1.2 = 4.2 s, after which the text is hidden.
    /// </summary>
    private IEnumerator<float> StartSequenceUI()
    {
        yield return Timing.WaitForSeconds(2f);

        startSequenceReady.transform.localRotation = Quaternion.identity;

        startSequenceReady.text = "Ready";
        startSequenceReady.transform.localScale = new Vector3(10f, 10f, 10f);

        startSequenceReady.gameObject.SetActive(true);

        LeanTween.scale(startSequenceReady.gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeInOutQuad);
        // Spins 360 plus 5 to 20 degrees, so the word ends slightly tilted; 372 degrees leaves it
        // 12 degrees off. The axis is the main camera's forward vector passed through this
        // transform's TransformDirection.
        LeanTween.rotateAroundLocal(startSequenceReady.gameObject, transform.TransformDirection(Camera.main.transform.forward), 360 + UnityEngine.Random.Range(5f, 20f), 0.2f).setEase (LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(0.1f);

        if(readyImpactSound)
        {
            // Pitch steps down across the words, 1.5, then 1.25, then 1.0, with fixed values
            // rather than random ones.
            SoundManager.PlaySFX(readyImpactSound, true, 0f, SoundManager.GetVolumeSFX() * 1f, 1.5f, transform.position);
        }

        yield return Timing.WaitForSeconds(0.1f);

        // Fades from the text's current alpha to 0 over 0.25 s, calling TweenReadyTextAlpha on
        // each update.
        LeanTween.value(startSequenceReady.gameObject, TweenReadyTextAlpha, startSequenceReady.color.a, 0, 0.25f).setEase (LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(0.3f);

        // The previous spin left a tilt and the fade left alpha at zero, so both are reset before
        // the next word.
        startSequenceReady.transform.localRotation = Quaternion.identity;

        startSequenceReady.color = new Color(startSequenceReady.color.r, startSequenceReady.color.g, startSequenceReady.color.b, 1f);

        startSequenceReady.text = "Set";
        startSequenceReady.transform.localScale = new Vector3(10f, 10f, 10f);

        startSequenceReady.gameObject.SetActive(true);

        LeanTween.scale(startSequenceReady.gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeInOutQuad);
        // The negative angle spins the second word the other way, by -365 to -380 degrees.
        LeanTween.rotateAroundLocal(startSequenceReady.gameObject, transform.TransformDirection(Camera.main.transform.forward), -360 - UnityEngine.Random.Range(5f, 20f), 0.2f).setEase (LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(0.1f);

        if(readyImpactSound)
        {
            SoundManager.PlaySFX(readyImpactSound, true, 0f, SoundManager.GetVolumeSFX() * 1f, 1.25f, transform.position);
        }

        yield return Timing.WaitForSeconds(0.1f);

        LeanTween.value(startSequenceReady.gameObject, TweenReadyTextAlpha, startSequenceReady.color.a, 0, 0.25f).setEase (LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(0.3f);

        startSequenceReady.transform.localRotation = Quaternion.identity;
        startSequenceReady.color = new Color(startSequenceReady.color.r, startSequenceReady.color.g, startSequenceReady.color.b, 1f);

        startSequenceReady.text = "Give 'em Hell";
        startSequenceReady.transform.localScale = new Vector3(10f, 10f, 10f);

        startSequenceReady.gameObject.SetActive(true);

        LeanTween.scale(startSequenceReady.gameObject, Vector3.one, 0.2f).setEase (LeanTweenType.easeInOutQuad);
        // The last word spins exactly 360 degrees and ends upright. Its fade takes 0.5 s, and it
        // stays 1 s before being hidden.
        LeanTween.rotateAroundLocal(startSequenceReady.gameObject, transform.TransformDirection(Camera.main.transform.forward), 360, 0.2f).setEase (LeanTweenType.easeOutQuad);

        yield return Timing.WaitForSeconds(0.1f);

        if(readyImpactSound)
        {
            SoundManager.PlaySFX(readyImpactSound, true, 0f, SoundManager.GetVolumeSFX() * 1f, 1f, transform.position);
        }

        yield return Timing.WaitForSeconds(0.1f);

        LeanTween.value(startSequenceReady.gameObject, TweenReadyTextAlpha, startSequenceReady.color.a, 0, 0.5f).setEase (LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(1f);

        startSequenceReady.color = new Color(startSequenceReady.color.r, startSequenceReady.color.g, startSequenceReady.color.b, 1f);
        startSequenceReady.transform.localRotation = Quaternion.identity;

        startSequenceReady.gameObject.SetActive(false);
    }

    private void TweenReadyTextAlpha(float newAlpha)
    {
        // Graphic.color is a struct property, so the whole Color is replaced and only alpha
        // changes.
        startSequenceReady.color = new Color(startSequenceReady.color.r, startSequenceReady.color.g, startSequenceReady.color.b, newAlpha);
    }

    // *** Level Complete UI Functions ***
    public void LevelCompleteUI()
    {
        // Starts the level-end flow; HUD input stays blocked while it runs.
        Timing.RunCoroutine(LevelCompleteUITransition());
    }

    /// <summary>
    /// HUD elements slide to fixed anchored positions over 1 s. The banner letters then pop in one
    /// by one, hold, and pop out. After that, maxEgoReachedInLevel decides whether an upgrade offer
    /// opens or the next scene is requested at once.
    /// </summary>
    private IEnumerator<float> LevelCompleteUITransition()
    {
        // *** Make main canvas non-interactable
        mainCanvasGroup.interactable = false;

        // *** Bring off-center UI elements into center screen
        float moveTime = 1f;
        // Targets are fixed anchored coordinates. Ammo bars keep their x and move to y 70, and the
        // highlight moves to y 450. Health and weapon move to x -900, and ego and the enemy
        // counter to x 900. The combo panel's target y is read from enemyCounterText.
        LeanTween.move(ammoPlasmaBar.GetComponent<RectTransform>(), new Vector2(ammoPlasmaBar.GetComponent<RectTransform>().anchoredPosition.x, 70f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(ammoGunPowderBar.GetComponent<RectTransform>(), new Vector2(ammoGunPowderBar.GetComponent<RectTransform>().anchoredPosition.x, 70f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(ammoDarkMatterBar.GetComponent<RectTransform>(), new Vector2(ammoDarkMatterBar.GetComponent<RectTransform>().anchoredPosition.x, 70f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(activeAmmoBG, new Vector2(activeAmmoBG.anchoredPosition.x, 450f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(healthBar.GetComponent<RectTransform>(), new Vector2(-900f, healthBar.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(weaponBackgroundGraphic.GetComponent<RectTransform>(), new Vector2(-900f, weaponBackgroundGraphic.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(egoBar.GetComponent<RectTransform>(), new Vector2(900f, egoBar.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(enemyCounterText.GetComponent<RectTransform>(), new Vector2(900f, enemyCounterText.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(comboPanel.GetComponent<RectTransform>(), new Vector2(900f, enemyCounterText.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        // Waits the full move time, so the banner starts only after the HUD has moved.
        yield return Timing.WaitForSeconds(moveTime);

        // *** Oscillate each letter of level complete to the screen att very quick interval 
        levelCompleteParent.SetActive(true);

        // Each letter starts at 10x scale and bounces down to 1 in 0.09 s, one letter every 0.1 s.
        // Thirteen letters take 1.3 s.
        Vector3 letterScale = Vector3.one;
        Vector3 preScale = new Vector3(10f, 10f, 10f);

        for (var i = 0; i < levelCompleteLetters.Length; i++)
        {
            levelCompleteLetters[i].transform.localScale = preScale;
            levelCompleteLetters[i].SetActive(true);
            LeanTween.scale(levelCompleteLetters[i], letterScale, 0.09f).setEase(LeanTweenType.easeInOutBounce);

            yield return Timing.WaitForSeconds(0.1f);
        }

        yield return Timing.WaitForSeconds(1f);

        // Each letter is deactivated 0.03 s after its 0.05 s shrink starts, in order, and then the
        // banner parent is hidden.
        for (var i = 0; i < levelCompleteLetters.Length; i++)
        {
            LeanTween.scale(levelCompleteLetters[i], Vector3.zero, 0.05f).setEase(LeanTweenType.easeInOutBounce);

            yield return Timing.WaitForSeconds(0.03f);

            levelCompleteLetters[i].SetActive(false);
        }

        levelCompleteParent.SetActive(false);

        yield return Timing.WaitForSeconds(1f);

        if(GlobalManager.instance.maxEgoReachedInLevel)
        {
            // Both the counter and the list of chosen indices start fresh for each offer.
            pickedUpgrades = 0;
            List<int> pickedUpgradeList = new List<int>();

            int randomUpgrade = 0;
            // Draws random indices until upgradeButtonPositions.Length distinct, unpurchased
            // buttons are placed. The loop ends only when that many are found, so
            // allUpgradeButtons must hold at least that many unpurchased entries. Each pass yields
            // once, so a rejected draw costs a frame. With 3 positions, drawing an already chosen
            // index just retries.
            while(pickedUpgrades < upgradeButtonPositions.Length)
            {
                // Integer Random.Range excludes the upper bound, so the index stays within
                // allUpgradeButtons.
                randomUpgrade = UnityEngine.Random.Range(0, allUpgradeButtons.Length);

                if(!allUpgradeButtons[randomUpgrade].CheckIfPurchased() && !pickedUpgradeList.Contains(randomUpgrade))
                {
                    allUpgradeButtons[randomUpgrade].gameObject.SetActive(true);
                    allUpgradeButtons[randomUpgrade].GetComponent<Button>().interactable = true;
                    // The Vector3 slot becomes a Vector2, so its z is dropped.
                    allUpgradeButtons[randomUpgrade].GetComponent<RectTransform>().anchoredPosition = upgradeButtonPositions[pickedUpgrades];
                    pickedUpgradeList.Add(randomUpgrade);

                    pickedUpgrades++;
                }

                yield return 0;
            }

            // Requires a Weapon in the scene; FindObjectOfType returns an active one.
            FindObjectOfType<Weapon>().HideCanvas();

            pickedUpgradeList.Clear();

            upgradePanel.transform.localScale = Vector3.zero;
            upgradePanel.SetActive(true);

            upgradeCaptionText.text = upgradeCaptions[UnityEngine.Random.Range(0, upgradeCaptions.Length)];

            LeanTween.scale(upgradePanel, Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutQuad);

            // The cursor is shown so an upgrade can be clicked. HUD input opens 0.55 s later, just
            // after the 0.5 s panel grow.
            Cursor.visible = true;

            yield return Timing.WaitForSeconds(0.55f);

            mainCanvasGroup.interactable = true;
        }
        else
        {
            // Without an upgrade offer, input stays blocked and the next scene is requested right
            // after the banner.
            mainCanvasGroup.interactable = false;
            GlobalManager.instance.CallNextScene();
        }
    }

    /// <summary>
    /// Started by Button_FinishedUpgrades. It waits 0.5 s, shrinks the panel over 0.5 s, then
    /// requests the next scene: 1 s in all.
    /// </summary>
    IEnumerator<float> CloseUpgradePanel()
    {
        yield return Timing.WaitForSeconds(0.5f);

        LeanTween.scale(upgradePanel, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.5f);

        GlobalManager.instance.CallNextScene();
    }

    // *** Player Death UI Functions ***
    public void PlayerDeathUI()
    {
        Timing.RunCoroutine(DeathUITransition());
    }

    /// <summary>
    /// Reuses the level-complete slide with a slower 3 s move and pops in the game-over letters. It
    /// then grows the retry and main menu buttons. The letters stay on screen, and HUD input
    /// returns after the buttons finish growing.
    /// </summary>
    private IEnumerator<float> DeathUITransition()
    {
        // *** Make main canvas non-interactable
        mainCanvasGroup.interactable = false;

        // *** Bring off-center UI elements into center screen
        float moveTime = 3f;
        LeanTween.move(ammoPlasmaBar.GetComponent<RectTransform>(), new Vector2(ammoPlasmaBar.GetComponent<RectTransform>().anchoredPosition.x, 70f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(ammoGunPowderBar.GetComponent<RectTransform>(), new Vector2(ammoGunPowderBar.GetComponent<RectTransform>().anchoredPosition.x, 70f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(ammoDarkMatterBar.GetComponent<RectTransform>(), new Vector2(ammoDarkMatterBar.GetComponent<RectTransform>().anchoredPosition.x, 70f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(activeAmmoBG, new Vector2(activeAmmoBG.anchoredPosition.x, 450f), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(healthBar.GetComponent<RectTransform>(), new Vector2(-900f, healthBar.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(weaponBackgroundGraphic.GetComponent<RectTransform>(), new Vector2(-900f, weaponBackgroundGraphic.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(egoBar.GetComponent<RectTransform>(), new Vector2(900f, egoBar.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(enemyCounterText.GetComponent<RectTransform>(), new Vector2(900f, enemyCounterText.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.move(comboPanel.GetComponent<RectTransform>(), new Vector2(900f, enemyCounterText.GetComponent<RectTransform>().anchoredPosition.y), moveTime).setEase(LeanTweenType.easeInOutQuad);
        yield return Timing.WaitForSeconds(moveTime);

        // *** Oscillate each letter of game over to the screen at very quick interval 
        gameoverParent.SetActive(true);

        Vector3 letterScale = Vector3.one;
        Vector3 preScale = new Vector3(10f, 10f, 10f);

        for (var i = 0; i < gameoverLetters.Length; i++)
        {
            gameoverLetters[i].transform.localScale = preScale;
            gameoverLetters[i].SetActive(true);
            LeanTween.scale(gameoverLetters[i], letterScale, 0.09f).setEase(LeanTweenType.easeInOutBounce);

            yield return Timing.WaitForSeconds(0.1f);
        }

        // Buttons are zeroed before activation, so they grow from nothing instead of appearing at
        // full size for a frame.
        gameoverRetry.transform.localScale = Vector3.zero;
        gameoverMainMenu.transform.localScale = Vector3.zero;

        gameoverRetry.SetActive(true);
        gameoverMainMenu.SetActive(true);

        LeanTween.scale(gameoverRetry, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutQuad);
        LeanTween.scale(gameoverMainMenu, Vector3.one, 0.3f).setEase(LeanTweenType.easeInOutQuad);

        Cursor.visible = true;

        yield return Timing.WaitForSeconds(0.3f);

        mainCanvasGroup.interactable = true;
    }

    // *** Combo Counter ***
    public void ShowComboCounter()
    {
        // Cancels any running panel tween, including a shrink from HideComboCounterSequence, so
        // the new show starts cleanly from zero scale.
        if(LeanTween.isTweening(comboPanel))
        {
            LeanTween.cancel(comboPanel);
        }

        Timing.RunCoroutine(ComboCounterShowSequence());
    }

    /// <summary>
    /// Sets the count text, then grows the panel past full size to 1.2 over 0.4 s and settles it to
    /// 1 over 0.15 s.
    /// </summary>
    private IEnumerator<float> ComboCounterShowSequence()
    {
        comboPanel.transform.localScale = Vector3.zero;

        comboPanel.SetActive(true);

        comboCounter.text = GlobalManager.instance.currentComboCount.ToString();

        LeanTween.scale(comboPanel, new Vector3(1.2f, 1.2f, 1.2f), 0.4f).setEase(LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(0.4f);

        LeanTween.scale(comboPanel, Vector3.one, 0.15f).setEase(LeanTweenType.easeInQuad);
    }

    public void IncrementComboCounter()
    {
        // An increment during the swell cancels the old tween and resets scale, so the pulses do
        // not compound.
        if(LeanTween.isTweening(comboCounter.gameObject))
        {
            LeanTween.cancel(comboCounter.gameObject);
            comboCounter.transform.localScale = Vector3.one;
        }

        Timing.RunCoroutine(IncrementComboCounterSequence());
    }

    private IEnumerator<float> IncrementComboCounterSequence()
    {
        LeanTween.scale(comboCounter.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.2f).setEase(LeanTweenType.easeInQuad);

        yield return Timing.WaitForSeconds(0.2f);

        // The number changes at the peak of the 1.3x swell, then the counter shrinks back over 0.1
        // s.
        comboCounter.text = GlobalManager.instance.currentComboCount.ToString();

        LeanTween.scale(comboCounter.gameObject, Vector3.one, 0.1f).setEase(LeanTweenType.easeInQuad);
    }

    public void HideComboCounter()
    {
        Timing.RunCoroutine(HideComboCounterSequence());
    }

    /// <summary>
    /// Shrinks the panel over 0.2 s before checking whether the combo has ended.
    /// </summary>
    private IEnumerator<float> HideComboCounterSequence()
    {
        LeanTween.scale(comboPanel, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInOutQuad);

        yield return Timing.WaitForSeconds(0.2f);

        // A combo started during the hide tween keeps its count and panel.
        if (GlobalManager.instance.comboCounterActive) yield break;

        // Reached only when no combo is active: the shared count is cleared and the panel
        // deactivated.
        GlobalManager.instance.currentComboCount = 0;

        comboPanel.SetActive(false);
    }

    // *** Pause Methods ***
    public void TogglePause(bool enabling)
    {
        // true runs the opening branch of TogglePauseMenu, false the closing branch; each takes
        // 0.1 s.
        Timing.RunCoroutine(TogglePauseMenu(enabling));
    }

    public void Button_ApplyGraphicsSettings()
    {
        // Locks menu input, applies pending graphics settings through GlobalManager, then closes
        // the graphics menu.
        menuCanvasGroup.interactable = false;

        GlobalManager.instance.ApplyCurrentGraphicsSettings();

        Timing.RunCoroutine(DelayApplyGraphicsSettings());
    }

    private IEnumerator<float> DelayApplyGraphicsSettings()
    {
        // This call plays the click effect and starts the graphics menu close, which also sets
        // input false and then true after 0.25 s. This coroutine sets it true at 0.2 s, so input
        // returns slightly before the swap finishes.
        Button_OptionsGraphicsClose();
        yield return Timing.WaitForSeconds(0.2f);

        menuCanvasGroup.interactable = true;
    }

    // ** No MAX Ego UI Methods **

    public void EnableNoEgoCanvas()
    {
        // Activated before its Animator is enabled. DisableNoEgoCanvas undoes the two steps in
        // reverse order.
        noEgoCanvas.SetActive(true);
        noEgoCanvas.GetComponent<Animator>().enabled = true;
    }

    public void CallNoEgoPulseSound()
    {
        // An unassigned clip makes this silent. Pitch varies from 0.85 to 1.
        if(noEgoSound)
        {
            SoundManager.PlaySFX(noEgoSound, true, 0f, SoundManager.GetVolumeSFX() * 1f, UnityEngine.Random.Range(0.85f, 1f), transform.position);
        }
    }

    public void DisableNoEgoCanvas()
    {
        noEgoCanvas.GetComponent<Animator>().enabled = false;
        noEgoCanvas.SetActive(false);
    }
}
