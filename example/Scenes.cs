// The scenes, built in code in place of the engine's scene files: 0 title, 1 and 2 levels, 3 end, 4 showcase.
// Each builder makes plain objects with just the components, names, tags, layers and references the
// scripts look up; the LevelManager comes first, as its Awake makes the GlobalManager.
using System;
using System.Collections.Generic;
using PigeonCoopToolkit.Effects.Trails;
using PauseControllerDLL;
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.B;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// Scene indices as Host.LoadScene and the `scene N` command take them; Commands.Start
        /// opens Title, and Level and NextLevel share one builder.
        /// </summary>
        public const int Title = 0, Level = 1, NextLevel = 2, End = 3, Showcase = 4;

        /// <summary>Registers the builders with the host (both levels share one); call after Host.Reset.</summary>
        public static void Register()
        {
            // Cleared before any builder is registered, so each run begins without the previous
            // run's prefabs; MakeLevelManager and SceneCamera call Prefabs.Ensure before taking
            // any from it.
            Prefabs.Clear();
            Host.RegisterScene(Title, BuildTitle);
            Host.RegisterScene(Level, BuildLevel);
            // Scene 2 gets the same builder as scene 1, so any difference between the two levels
            // comes from outside this method.
            Host.RegisterScene(NextLevel, BuildLevel);
            Host.RegisterScene(End, BuildEnd);
            Host.RegisterScene(Showcase, BuildShowcase);
            // The project's layer collision matrix: projectiles (a shotgun's pellets) pass each other.
            Physics.IgnoreLayerCollision(B.ProjectileLayer, B.ProjectileLayer);
        }

        /// <summary>
        /// Used by the title and the levels, and called before BuildCameraRig, so the LevelManager
        /// exists before anything else in those scenes.
        /// </summary>
        static LevelManager MakeLevelManager(string music)
        {
            // Ensure has to run before the Prefabs.Get lookups below, including the GlobalManager
            // prefab.
            Prefabs.Ensure();
            GameObject go = Go("LevelManager", null, default, 0, "LevelManager");
            LevelManager lm = go.Add<LevelManager>();
            lm.levelMusic = Clip(music);
            lm.levelFootstepSound = Clip("Footstep");
            // An empty enemy pool and empty elite-wave arrays are the title's settings; BuildLevel
            // replaces the pool and the wave arrays after this returns.
            lm.enemyLevelPool = new GameObject[0];
            lm.Set("globalManagerPrefab", Prefabs.Get("GlobalManager"), "eliteWaveSpawnTimes", new float[0], "elitesToSpawnForWave", new int[0]);
            return lm;
        }

        // ---- the camera rig: camera, UIManager and every object it names ----
        public static UIManager BuildCameraRig()
        {
            // With an 80 degree pitch and a 180 degree turn, the view points nearly straight down
            // and slightly toward minus z. From height 35 that offset is about 35 × tan 10° ≈ 6.2,
            // so the view centre lands near z 20.8, close to the player's start at (20, 0, 20).
            GameObject cam = Go("Main Camera", null, V(20f, 35f, 27f), 0, "MainCamera");
            cam.transform.rotation = Quaternion.Euler(80f, 180f, 0f);
            cam.Add<Camera>();
            cam.Add<CameraController>();
            UIManager ui = cam.Add<UIManager>();
            // The EventSystem is kept under the camera; Commands.Select builds its event data from
            // EventSystem.current.
            Go("EventSystem", cam).Add<EventSystem>();
            ui.uiCamera = Go("UI Camera", cam).Add<Camera>();

            // In-level HUD
            GameObject main = Ui("Main Canvas", cam);
            // The Main Canvas hangs under the main camera, so Commands.Show lists its active
            // children that have children of their own as panels. The HUD is one of them.
            main.Add<Canvas>();
            main.Add<CanvasGroup>();
            ui.mainCanvas = main;
            GameObject hud = Ui("HUD", main);
            // Local helpers that put each bar and text under the HUD, so the Set call below stays
            // one expression.
            EnergyBar Bar(string name) { return Ui(name, hud).Add<EnergyBar>(); }
            TextMeshProUGUI HudText(string name, string text = "") { return Text(name, hud, text); }
            // Each field name is followed by its value. The four ammo locations step by 200 along
            // x at y minus 480: -300, -100, 100 and 300.
            ui.Set("healthBar", Bar("Health Bar"), "healthText", HudText("Health"),
                "ammoPlasmaBar", Bar("Plasma Bar"), "ammoPlasmaText", HudText("Plasma"), "plasmaOutOfAmmo", HudText("Plasma Empty", "Out of plasma"),
                "ammoGunPowderBar", Bar("Gun Powder Bar"), "ammoGunPowderText", HudText("Gun Powder"), "gunPowderOutOfAmmo", HudText("Gun Powder Empty", "Out of gun powder"),
                "ammoDarkMatterBar", Bar("Dark Matter Bar"), "ammoDarkMatterText", HudText("Dark Matter"), "darkMatterOutOfAmmo", HudText("Dark Matter Empty", "Out of dark matter"),
                "activeAmmoBG", Ui("Active Ammo", hud).transform, "ammoPlasmaLocation", new Vector2(-300f, -480f), "ammoGunPowderLocation", new Vector2(-100f, -480f),
                "ammoDarkMatterLocation", new Vector2(100f, -480f), "ammoMeleeLocation", new Vector2(300f, -480f),
                "egoBar", Bar("Ego Bar"), "egoText", HudText("Ego"), "currentLevel", HudText("Rank Level"), "enemyCounterText", HudText("Enemy Counter"),
                "weaponBackgroundGraphic", Ui("Weapon Icon", hud).Add<RawImage>(), "weaponName", HudText("Weapon"),
                "startSequenceReady", Text("Countdown", main, "", false), "readyImpactSound", Clip("Ready Impact"));

            TextMeshProUGUI maxEgo = Text("Max Ego", main, "Max Ego!", false);
            var maxEgoFx = new List<ParticleSystem>();
            // Four bursts, named 0 to 3, parented to the Max Ego text.
            for (int i = 0; i < 4; i++) maxEgoFx.Add(Fx(maxEgo.gameObject, "Max Ego Burst " + i));
            ui.Set("maxEgoObject", maxEgo.gameObject, "maxEgoRank", Text("New Rank", main, "", false).gameObject, "maxEgoParticles", maxEgoFx,
                "maxEgoExplosionSound", Clip("Max Ego Blast"));

            GameObject complete = Text("Level Complete", main, "Level Complete", false).gameObject;
            GameObject over = Text("Game Over", main, "Game Over", false).gameObject;
            var completeLetters = new List<GameObject>();
            // One object per character. "LEVELCOMPLETE" gives 13 letters and "GAMEOVER" 8.
            // Repeated letters give repeated names such as "Letter E", and a lookup by name
            // returns only one of them.
            foreach (char c in "LEVELCOMPLETE") completeLetters.Add(Ui("Letter " + c, complete));
            var overLetters = new List<GameObject>();
            foreach (char c in "GAMEOVER") overLetters.Add(Ui("Letter " + c, over));
            ui.Set("levelCompleteParent", complete, "levelCompleteLetters", completeLetters, "gameoverParent", over, "gameoverLetters", overLetters,
                "gameoverRetry", Btn("Retry", main, ui.Button_GameoverRetry).gameObject, "gameoverMainMenu", Btn("Main Menu", main, ui.Button_GameoverMainMenu).gameObject);

            // Upgrade offer: one card per upgrade, three shown at a time
            GameObject upgrades = Ui("Upgrade Panel", main, false);
            // All cards share one title field and one description field.
            TextMeshProUGUI title = Text("Upgrade Name", upgrades), about = Text("Upgrade Description", upgrades);
            var cards = new List<UpgradeObject>();
            string[][] upgradeTexts =
            {
                new[] { "Regeneration", "Kills may heal you." }, new[] { "Steady Hands", "Less spread." }, new[] { "Bullet Time", "Enemy shots fly slower." },
                new[] { "Quick Feet", "Move faster." }, new[] { "Thick Skin", "More maximum health." }, new[] { "Deep Pockets", "Carry more ammo." },
                new[] { "Hair Trigger", "Fire faster." }, new[] { "Itchy Trigger Finger", "Hold to fire any gun." },
            };
            // Each row's index is cast to upgradeType, so the rows must follow the enum's order. A
            // row past the enum's last value still casts, and its button is then named by the
            // number.
            for (int i = 0; i < upgradeTexts.Length; i++)
            {
                UpgradeObject.upgradeType type = (UpgradeObject.upgradeType)i;
                // The button carries the enum name, so `click`, `select` and `deselect` reach a
                // card by that name.
                Button b = Btn(type.ToString(), upgrades, null);
                UpgradeObject card = b.gameObject.Add<UpgradeObject>();
                card.upgrade = type;
                card.Set("upgradeName", upgradeTexts[i][0], "upgradeDescription", upgradeTexts[i][1], "upgradeTitleField", title, "upgradeDescField", about,
                    "selectedParticles", Fx(b.gameObject, "Chosen Burst"), "selectedSound", Clip("Upgrade Chosen"));
                // Clicking takes the upgrade, while the select and deselect actions change only
                // the card's highlight state.
                b.onClick.AddListener(card.SelectUpgrade);
                OnSelect(b.gameObject, card.UpgradeSelected, card.UpgradeDeselected);
                cards.Add(card);
            }
            // Three positions 400 apart (-400, 0 and 400) match three cards shown at a time; the
            // three captions are passed alongside them.
            ui.Set("upgradePanel", upgrades, "upgradeCaptionText", Text("Upgrade Caption", upgrades), "allUpgradeButtons", cards,
                "upgradeButtonPositions", new[] { V(-400f, 0f, 0f), V(0f, 0f, 0f), V(400f, 0f, 0f) },
                "upgradeCaptions", new[] { "Pick your reward", "You earned it", "Choose wisely" });

            GameObject dialog = Ui("Dialog Window", main, false);
            GameObject combo = Ui("Combo", main, false);
            // The No Ego panel is made with the default trailing argument, unlike the
            // hidden-looking panels above; its Animator and CallHeartbeat sit on the panel itself.
            GameObject noEgo = Ui("No Ego", main);
            Text("No Ego Warning", noEgo, "No ego, no legs!");
            noEgo.Add<Animator>();
            noEgo.Add<CallHeartbeat>();
            ui.Set("dialogWindow", dialog, "dialogText", Text("Dialog Text", dialog), "comboPanel", combo, "comboCounter", Text("Combo Count", combo),
                "noEgoCanvas", noEgo, "noEgoSound", Clip("Heartbeat"));

            // Menus: title, pause, options, character select, credits
            GameObject menu = Ui("Menu Canvas", cam);
            menu.Add<Canvas>();
            menu.Add<CanvasGroup>();
            GameObject logo = Ui("Logo Backdrop", menu, false);
            var guns = new List<ParticleSystem>();
            var blasts = new List<ParticleSystem>();
            // Three gun-fire and three blast effects, indexed 0 to 2, passed to the UIManager as
            // two lists.
            for (int i = 0; i < 3; i++)
            {
                guns.Add(Fx(logo, "Gun Fire " + i));
                blasts.Add(Fx(logo, "Logo Blast " + i));
            }
            GameObject mainMenu = Ui("Main Menu", menu, false);
            Btn("Play", mainMenu, ui.Button_CharacterSelectOpen);
            Btn("Options", mainMenu, ui.Button_OptionsRootOpen);
            Btn("Credits", mainMenu, ui.Button_CreditsOpen);
            Btn("Exit", mainMenu, ui.Button_ExitGame);
            GameObject pause = Ui("Pause Menu", menu, false);
            Text("Paused", pause, "Paused");
            // Resume, Pause Options and Quit are kept in variables because the UIManager receives
            // them as fields; Restart is only wired to its handler.
            Button resume = Btn("Resume", pause, ui.Button_ResumeGame), pauseOptions = Btn("Pause Options", pause, ui.Button_OptionsRootOpen);
            Btn("Restart", pause, ui.Button_PauseRetry);
            Button quit = Btn("Quit", pause, ui.Button_QuitGame);
            GameObject options = Ui("Options Menu", menu, false);
            Btn("Audio", options, ui.Button_OptionsAudioOpen);
            Btn("Graphics", options, ui.Button_OptionsGraphicsOpen);
            Btn("Controls", options, ui.Button_ControlsOpen);
            Btn("Options Back", options, ui.Button_OptionsRootClose);

            GameObject audio = Ui("Audio Options", menu, false);
            // The foreach variable is a fresh copy on each pass, so each slider's listener sees
            // its own type.
            foreach (VolumeControl.volumeType type in new[] { VolumeControl.volumeType.Music, VolumeControl.volumeType.SFX })
            {
                Slider s = Ui(type + " Volume", audio).Add<Slider>();
                // The value is set before the listener is added, so this first assignment calls no
                // volume method.
                s.value = 1f;
                VolumeControl vc = s.gameObject.Add<VolumeControl>();
                vc.control = type;
                vc.Set("objectToAnimate", Label(type + " Label", audio, type + " volume"));
                // The listener ignores the slider value and picks SetMusicVolume or SetSFXVolume
                // by type; the VolumeControl presumably reads the level itself.
                s.onValueChanged.AddListener(v => (type == VolumeControl.volumeType.Music ? (Action)vc.SetMusicVolume : vc.SetSFXVolume)());
                OnSelect(s.gameObject, vc.Selected, vc.Deselected);
            }
            Btn("Audio Back", audio, ui.Button_OptionsAudioClose);

            GameObject graphics = Ui("Graphics Options", menu, false);
            Slider quality = Ui("Quality", graphics).Add<Slider>();
            // Whole numbers from the default minimum of 0 to 5 give six notches. Commands.Slide
            // moves one notch per frame, so `slide Quality 3` from 0 runs three frames.
            quality.wholeNumbers = true;
            quality.maxValue = 5f;
            GraphicsLevelControl gl = quality.gameObject.Add<GraphicsLevelControl>();
            gl.Set("qualityNameDisplay", Text("Quality Name", graphics), "objectToAnimate", Label("Quality Label", graphics, "Quality"), "moveSliderSound", Clip("Slider Tick"));
            quality.onValueChanged.AddListener(v => gl.SetGraphicsLevel());
            OnSelect(quality.gameObject, gl.Selected, gl.Deselected);
            // Only wholeNumbers is set here, so as this builder leaves it the slider keeps the
            // Slider default range of 0 to 1.
            Slider resolution = Ui("Resolution", graphics).Add<Slider>();
            resolution.wholeNumbers = true;
            ResolutionLevelControl rl = resolution.gameObject.Add<ResolutionLevelControl>();
            rl.Set("resolutionStringDisplay", Text("Resolution Name", graphics), "objectToAnimate", Label("Resolution Label", graphics, "Resolution"), "moveSliderSound", Clip("Slider Tick"));
            resolution.onValueChanged.AddListener(v => rl.SetResolution());
            OnSelect(resolution.gameObject, rl.Selected, rl.Deselected);
            // Builds a graphics toggle with its highlight component and label; the change listener
            // ignores the new state.
            Toggle Check(string name, HighlightToggleText.toggleItem item, Action changed)
            {
                Toggle t = Ui(name, graphics).Add<Toggle>();
                HighlightToggleText h = t.gameObject.Add<HighlightToggleText>();
                h.toggle = item;
                h.Set("objectToAnimate", Label(name + " Label", graphics, name));
                t.onValueChanged.AddListener(on => changed());
                OnSelect(t.gameObject, h.Selected, h.Deselected);
                return t;
            }
            // The `toggle` command flips isOn, which fires onValueChanged and so calls the
            // UIManager handler given here.
            ui.Set("fullscreenToggle", Check("Fullscreen", HighlightToggleText.toggleItem.fullscreen, ui.Button_ToggleFullscreen),
                "useScreenShakeToggle", Check("Screen Shake", HighlightToggleText.toggleItem.screenshake, ui.Button_ToggleScreenshake));
            Btn("Apply", graphics, ui.Button_ApplyGraphicsSettings);
            // Leaving without applying drops the pending changes
            Btn("Graphics Back", graphics, () => { GlobalManager.instance.RevertGraphicsQualitySettings(); ui.Button_OptionsGraphicsClose(); });

            GameObject controls = Ui("Controls Options", menu, false);
            // The Rewired ControlMapper is added bare; only its Back button is wired here.
            controls.Add<ControlMapper>();
            Btn("Controls Back", controls, ui.Button_ControlsClose);

            // The confirmation panel behind the pause menu's Quit button, answered by Yes or No.
            GameObject confirm = Ui("Quit Confirmation", menu, false);
            Text("Quit Question", confirm, "Quit to the title screen?");
            Btn("Yes", confirm, ui.Button_QuitYes);
            Btn("No", confirm, ui.Button_QuitNo);

            // Credits panel with one text and a Back button.
            GameObject credits = Ui("Credits", menu, false);
            Text("Credits Text", credits, "Programming, art and sound by the team");
            Btn("Credits Back", credits, ui.Button_CreditsClose);

            // The UIManager gets every menu root built above. The character select panel is left
            // empty here; BuildTitle reads it back by field name and fills it.
            GameObject select = Ui("Character Select", menu, false);
            ui.Set("mainMenuRoot", mainMenu, "pauseMenuRoot", pause, "characterSelectPanel", select, "pauseResumeButton", resume, "pauseOptionsButton", pauseOptions,
                "pauseQuitButton", quit, "optionsMenuRoot", options, "optionsAudioMenu", audio, "optionsGraphicsMenu", graphics, "optionsControlMenu", controls,
                "quitConfirmationPanel", confirm, "creditsPanel", credits, "menuCanvas", menu,
                "gameLogoBG", logo, "gameLogoText", Text("Logo", menu, "TOP-DOWN MAYHEM", false).gameObject,
                "buildNumberObject", Text("Build Number", menu, "Build 0.1", false).gameObject,
                "openingGunFires", guns, "openingGunFireSound", Clip("Logo Gunfire"), "openingExplosions", blasts, "openingExplosionSound", Clip("Logo Blast"),
                "menuSelectSounds", Clips("Menu Select A", "Menu Select B"), "characterSelectMusic", Clip("Character Select Music"),
                "bulletHoleParticle", Prefabs.Get("Bullet Hole"));
            // The caller can read back any field set above; BuildTitle does so through ui.Get.
            return ui;
        }

        // ---- 0: title ----
        static void BuildTitle()
        {
            // The LevelManager comes before the rig, per the header note about the GlobalManager.
            MakeLevelManager("Title Music");
            UIManager ui = BuildCameraRig();

            // Three backdrops under one parent; TitleSceneManager receives them as its
            // environments array.
            GameObject backdrops = Go("Title Scene");
            GameObject ocean = Go("Ocean Backdrop", backdrops);
            // The water texture scrolls slowly: 0.001 on x and 0.002 on y.
            Mesh(Go("Water", ocean), "Water").gameObject.Add<ScrollTexture>().Set("scrollSpeed", new Vector2(0.001f, 0.002f));
            GameObject city = Go("City Backdrop", backdrops);
            Go("Sun", city, V(0f, 30f, 0f)).Add<Light>().gameObject.Add<ScrollDirectionalLight>();
            GameObject ruins = Go("Ruins Backdrop", backdrops);
            Mesh(Go("Statue", ruins), "Statue").gameObject.Add<IdleRotate>();
            Mesh(Go("Rocks", ruins), "Rocks").gameObject.Add<RandomRotationOnStart>();
            backdrops.Add<TitleSceneManager>().Set("environments", new[] { ocean, city, ruins });

            // The models the character buttons preview; an animation event on the stand calls the updater
            GameObject stand = Go("Character Stand", null, V(20f, 0f, 20f));
            // The stand needs an Animator because an animation event on it calls the updater.
            stand.Add<Animator>();
            var previews = new List<CharacterPreview>();
            // The panel is read back from the UIManager fields so the character buttons join the
            // menu already built.
            GameObject select = ui.Get<GameObject>("characterSelectPanel");
            TextMeshProUGUI name = Text("Character Name", select), details = Text("Character Details", select);
            CharacterPreviewUpdater updater = stand.Add<CharacterPreviewUpdater>();
            foreach (string who in new[] { "Soldier", "Ninja" })
            {
                // Each model is a child of the stand; the trailing false is passed here as for the
                // menu panels.
                GameObject model = Go(who + " Model", stand, default, 0, null, false);
                model.Add<Animator>();
                model.Add<SkinnedMeshRenderer>().material = Mat(who + " Skin");
                // Soldier gets Button_SelectSoldier and every other name Button_SelectNinja, so
                // adding a third character here means changing this choice.
                Button b = Btn(who, select, who == "Soldier" ? (Action)ui.Button_SelectSoldier : ui.Button_SelectNinja);
                CharacterPreview p = b.gameObject.Add<CharacterPreview>();
                p.Set("characterToShow", model, "nameText", name, "detailsText", details, "characterName", who,
                    "characterDetails", who == "Soldier" ? "Guns blazing. Starts with a machine gun." : "Swift blade. Starts with a katana.");
                // On select the preview shows its model, and then the updater runs over all
                // previews; deselect only hides this one.
                OnSelect(b.gameObject, () => { p.ShowModel(); updater.UpdateModels(); }, p.HideModel);
                previews.Add(p);
            }
            // The updater's list holds the previews in loop order, Soldier first.
            updater.Set("characters", previews);
            // A third character button built with no handler and a trailing false.
            Btn("Locked", select, null, false);
            Btn("Character Back", select, ui.Button_CharacterSelectClose);
        }

        // ---- 1 and 2: levels ----
        static void BuildLevel()
        {
            // A level builds its LevelManager first, then adds a PauseController to it.
            LevelManager lm = MakeLevelManager("Level Music");
            lm.gameObject.Add<PauseController>();
            // Each name in the enemy list is turned into its prefab; the result replaces the empty
            // pool from MakeLevelManager.
            lm.enemyLevelPool = Array.ConvertAll(Prefabs.LevelEnemies, Prefabs.Get);
            lm.ammoCratesToSpawn = 2;
            lm.weaponCratesToSpawn = 1;
            lm.maxEnemiesToSpawn = 5;
            GameObject copter = Go("Helicopter", lm.gameObject, V(-40f, 30f, 0f));
            copter.Add<AudioSource>().clip = Clip("Rotor Loop");
            Mesh(Go("Mesh", copter), "Helicopter");
            // The elite wave arrays pair by index: one wave at 40 with 1 elite.
            lm.Set("spawnLevelOnStart", true, "egoToNextInLevel", 150, "eliteSoldier", Prefabs.Get("Elite Soldier"), "eliteNinja", Prefabs.Get("Elite Ninja"),
                "eliteWaveSpawnTimes", new[] { 40f }, "elitesToSpawnForWave", new[] { 1 }, "helicopter", copter,
                "ninjaSpawnParticles", Prefabs.Get("Ninja Smoke"), "ninjaSpawnSound", Clip("Ninja Appear"));

            // The rig's return value is not used here; the level only needs the UIManager to
            // exist.
            BuildCameraRig();

            // 10 x 10 tiles: a walled ring round the floor from 10 to 90; the player starts near a corner
            Go("Generator").Add<EleckTek.GeneratorBehaviour>().Set("MapWidth", 10, "MapHeight", 10, "BorderTile", Prefabs.Get("Tile Border"),
                "TilePrefabs", new[] { Prefabs.Get("Tile Plain"), Prefabs.Get("Tile Plain"), Prefabs.Get("Tile Ammo"), Prefabs.Get("Tile Weapon") });
            // The level sun drifts on x and z, by 0.01 and 0.005.
            Go("Sun", null, V(50f, 40f, 50f)).Add<Light>().gameObject.Add<ScrollDirectionalLight>().Set("scrollSpeed", V(0.01f, 0f, 0.005f));
            Mesh(Go("Water", null, V(50f, -3f, 50f)), "Water").gameObject.Add<ScrollTexture>().Set("scrollSpeed", new Vector2(0.001f, 0.002f));

            // The player starts at (20, 0, 20) on PlayerLayer with the Player tag, which
            // Commands.Show looks up.
            GameObject player = Go("Player", null, V(20f, 0f, 20f), PlayerLayer, "Player");
            // Rotation is frozen so physics moves the player without tipping it over.
            Body(player).constraints = RigidbodyConstraints.FreezeRotation;
            CapsuleCollider capsule = player.Add<CapsuleCollider>();
            capsule.center = V(0f, 1f, 0f);
            player.Add<Animator>();
            Go("Model", player).Add<SkinnedMeshRenderer>().material = Mat("Player Skin");
            // The player starts at 10 health; Commands.Show prints it against startingHealth.
            player.Add<Health>().Set("currentHealth", 10, "hitSounds", Clips("Player Hurt"), "flashMaterial", Mat("Hit Flash"), "callScreenShake", true,
                "bodyParts", new[] { Prefabs.Get("Gib Head"), Prefabs.Get("Gib Arm") }, "destroyForceMask", Mask(0), "deathParticles", Prefabs.Get("Death Burst"),
                "deathSound", Clips("Player Death"), "deathDecals", new[] { Prefabs.Get("Blood Decal") });
            player.Add<CachePauseVelocity>();
            // The trigger sits 1.6 ahead at hand height. Scaled 2 × 2 × 3 with a unit box, it
            // covers a 2 by 2 by 3 volume.
            GameObject melee = Go("Melee Trigger", player, V(0f, 1.2f, 1.6f), IgnoreRaycast);
            melee.transform.localScale = V(2f, 2f, 3f);
            Box(melee, V(1f, 1f, 1f), default, true);
            // The melee check masks layer 0 and the enemy layer.
            melee.Add<MeleeTrigger>().Set("meleeCheckMask", Mask(0, EnemyLayer));
            // fireRefernece is the field name as spelled in PlayerController, so the name here
            // must keep that spelling.
            player.Add<PlayerController>().Set("fireRefernece", Go("Fire Reference", player, V(0f, 1.2f, 1f)).transform,
                "weaponHand", Go("Weapon Hand", player, V(0.4f, 1.2f, 0.6f)).transform, "soldierStartingWeapon", Prefabs.Get("Machine Gun"),
                "ninjaStartingWeapon", Prefabs.Get("Katana"), "meleeTrigger", melee.GetComponent<MeleeTrigger>(), "levelUpParticles", Fx(player, "Level Up Burst"));

            // The exit waits out of sight until the last kill; its helicopter and points move with it
            GameObject exit = Go("Level Exit", null, V(0f, -50f, 0f), 0, "LevelExit");
            Sphere(exit, 2.5f, V(0f, 1f, 0f), true);
            Fx(exit, "Exit Beam");
            // The sparks start inactive, unlike the beam.
            Fx(exit, "Exit Sparks").gameObject.SetActive(false);
            // The helicopter and both points are children of the exit, so they move with it: the
            // ride is 60 to one side and 30 up.
            GameObject ride = Go("Exit Helicopter", exit, V(-60f, 30f, 0f));
            ride.Add<AudioSource>().clip = Clip("Rotor Loop");
            Mesh(Go("Mesh", ride), "Helicopter");
            exit.Add<LevelExit>().Set("appearEffect", Prefabs.Get("Exit Flash"), "appearSound", Clip("Exit Appear"), "helicopter", ride,
                "moveToPoint", Go("Pickup Point", exit, V(0f, 6f, 0f)).transform, "moveAfterPickupPoint", Go("Fly Away Point", exit, V(60f, 40f, 200f)).transform,
                "ninjaSpawnParticles", Prefabs.Get("Ninja Smoke"), "ninjaSpawnSound", Clip("Ninja Vanish"));
        }

        // ---- 3: end ----
        static void BuildEnd()
        {
            // SceneCamera runs first, so the GlobalManager exists before the end scene's objects.
            SceneCamera();
            GameObject end = Go("End Scene");
            GameObject canvas = Ui("End Canvas", null);
            canvas.Add<Canvas>();
            Text("Thanks", canvas, "Thanks for playing!");
            // The continue prompt waits 4 seconds, so `wait 4` or more is needed before it shows.
            end.Add<AlphaEndScene>().Set("pressToContinuePrompt", Text("Press To Continue", canvas, "Press Fire to continue").gameObject, "waitTimeToKeyPrompt", 4f);
        }

        // ---- 4: showcase ----
        static void BuildShowcase()
        {
            SceneCamera();
            // Only safe after SceneCamera, which makes the GlobalManager when no earlier scene
            // left one.
            GlobalManager.instance.debugMode = true;
            GameObject soldier = Go("Showcase Soldier", null, V(-3f, 0f, 0f));
            Transform muzzle = Go("Fire Position", soldier, V(0f, 1.2f, 1f)).transform;
            Showcase_SoldierController sc = soldier.Add<Showcase_SoldierController>();
            // The muzzle flash sits at the fire position's offset, (0, 1.2, 1).
            sc.Set("firePosition", muzzle, "fireProjectile", Prefabs.Get("Bullet"), "muzzleFlash", Fx(soldier, "Muzzle Flash", V(0f, 1.2f, 1f)));
            GameObject ninja = Go("Showcase Ninja", null, V(3f, 0f, 0f));
            ninja.Add<Animator>();
            GameObject trail = Go("Blade Trail", ninja, V(0.5f, 1f, 0.5f));
            trail.Add<Animator>();
            // The ninja receives the soldier's controller, the blade trail and two blasts 3 ahead
            // of it.
            ninja.Add<Showcase_NinjaController>().Set("trail", trail.Add<SmoothTrail>(), "soldier", sc,
                "explosions", new[] { Fx(ninja, "Blast A", V(0f, 0f, 3f)), Fx(ninja, "Blast B", V(2f, 0f, 3f)) });
            Go("Screenshots").Add<Showcase_HDScreenshots>();
        }

        /// <summary>
        /// The end and showcase scenes only need a camera, as the GlobalManager is kept from the
        /// scenes before. Loaded first, they make it from its prefab, and its Start then needs the
        /// full rig, whose UIManager it updates.
        /// </summary>
        static void SceneCamera()
        {
            Prefabs.Ensure();
            // A GlobalManager kept from an earlier scene is found here, and then a bare camera is
            // enough.
            if (UnityEngine.Object.FindObjectOfType<GlobalManager>() == null)
            {
                // The instance is renamed to "GlobalManager", and the full rig is built for its
                // Start to update.
                GameObject gm = UnityEngine.Object.Instantiate(Prefabs.Get("GlobalManager"));
                gm.name = "GlobalManager";
                BuildCameraRig();
                return;
            }
            // The plain camera sits at (0, 10, -10), facing its default direction.
            Go("Main Camera", null, V(0f, 10f, -10f), 0, "MainCamera").Add<Camera>();
        }
    }
}
