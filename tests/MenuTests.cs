/*
 * Drives the title, options, character select, pause and end screens end to end by feeding text
 * commands through Play and checking the printed screen, the active scene and live Unity objects.
 * Each test starts a fresh run with its own save folder. Restart then starts the game again on
 * that same folder, so settings written in one run can be checked in the next. Show and Panels
 * read the console's screen dump. Most steps wait a fixed time after a click so panels and scene
 * loads finish before the asserts.
 */
using System.IO;
using System.Linq;
using Example;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Seed given to every start in this class, Restart included, so a restart begins from the
        /// same seed as the run it replaces.
        /// </summary>
        const int Seed = 3;

        static string Show()
        {
            return Play.Run("show");
        }

        static string Panels()
        {
            // Takes the first dump line beginning with "panels:", which lists the open menu
            // panels; First throws when no such line exists, which fails the test.
            return Show().Split('\n').First(l => l.StartsWith("panels:"));
        }

        static int Scene()
        {
            // Build index of the active scene, compared against the Scenes constants.
            return SceneManager.GetActiveScene().buildIndex;
        }

        static bool Highlighted(string name)
        {
            // True only while the object's Animator is in the Highlighted state on layer 0;
            // GameObject.Find gives null for a missing or inactive object, so the chained call
            // then throws instead of returning false.
            return GameObject.Find(name).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Highlighted");
        }

        // A restart of the game that keeps this run's save folder.
        static void Restart()
        {
            // Sets the current persistent data path again before starting, so the new start reads
            // the save from the previous run instead of an empty folder like the one Play.Start
            // creates.
            Host.SetPersistentDataPath(Application.persistentDataPath);
            Commands.Start(Seed);
        }

        static void OpenOptions(string menu)
        {
            // Every title click in these tests comes after a 6 s wait; the 0.5 s waits give each
            // panel time to open before the next click.
            Play.Run("wait 6", "click Options", "wait 0.5", "click " + menu, "wait 0.5");
        }

        [Fact]
        public void CharacterSelectAndGameStart()
        {
            Play.Start(Seed);
            Play.Run("wait 6", "click Play", "wait 0.5");
            Assert.Contains("music: Character Select Music", Show());
            Assert.Contains("Character Select", Panels());
            Assert.DoesNotContain("Main Menu", Panels());

            // Moving onto a character previews its model and name
            Play.Run("select Ninja");
            Assert.Contains("Character Name: Ninja", Show());
            Assert.NotNull(GameObject.Find("Ninja Model"));
            Assert.Null(GameObject.Find("Soldier Model"));

            // The 2 s wait covers the load into the level; the choice is then held twice, in
            // GlobalManager and on the player's controller, each with its own enum.
            Play.Run("click Ninja", "wait 2");
            Assert.Equal(Scenes.Level, Scene());
            Assert.Equal(GlobalManager.character.Ninja, GlobalManager.instance.playerCharacter);
            Assert.Equal(PlayerController.character.Ninja, GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().playerCharacter);
        }

        [Fact]
        public void AudioOptionsAreSavedAndReloaded()
        {
            Play.Start(Seed);
            OpenOptions("Audio");
            Play.Run("slide Music Volume 0.3", "slide SFX Volume 0.6");
            Assert.Equal(0.3f, SoundManager.GetVolumeMusic());
            Assert.Equal(0.6f, SoundManager.GetVolumeSFX());

            // The volumes still read 0.3 and 0.6 after a restart on the same folder, which shows
            // they were written to the save and loaded back.
            Restart();
            Play.Run("wait 0.1");
            Assert.Equal(0.3f, SoundManager.GetVolumeMusic());
            Assert.Equal(0.6f, SoundManager.GetVolumeSFX());
            OpenOptions("Audio");
            Assert.Contains("Music Volume=0.3, SFX Volume=0.6", Show());
        }

        [Fact]
        public void GraphicsOptionsAreAppliedSavedAndReloaded()
        {
            Play.Start(Seed);
            OpenOptions("Graphics");
            // Several notches at once: the slider moves a notch a frame, each one a level
            int quality = QualitySettings.names.Length - 1;
            int resolution = 0;
            Play.Run("slide Quality " + quality, "slide Resolution " + resolution, "toggle Fullscreen", "toggle Screen Shake");
            // Expected mode for resolution index 0, taken from the same Screen.resolutions list
            // the slider's maximum indexes.
            Resolution mode = UnityEngine.Screen.resolutions[resolution];
            Assert.Contains("Quality Name: " + QualitySettings.names[quality], Show());
            Assert.Contains("Resolution Name: " + mode.width + " x " + mode.height, Show());
            // A click on the track jumps several notches in one change, and the names follow it
            Slider qualitySlider = GameObject.Find("Quality").GetComponent<Slider>(), resolutionSlider = GameObject.Find("Resolution").GetComponent<Slider>();
            // Setting value directly moves the slider in one change, unlike the notch-per-frame
            // slide command.
            qualitySlider.value = 0;
            resolutionSlider.value = resolutionSlider.maxValue;
            Resolution last = UnityEngine.Screen.resolutions[(int)resolutionSlider.maxValue];
            Assert.Contains("Quality Name: " + QualitySettings.names[0], Show());
            Assert.Contains("Resolution Name: " + last.width + " x " + last.height, Show());
            // Puts the tested targets back so Apply below commits the top quality and resolution
            // 0.
            qualitySlider.value = quality;
            resolutionSlider.value = resolution;

            // Apply commits the pending values: quality, screen width, windowed mode after
            // toggling from the default fullscreen, and screen shake off; the options panel stays
            // open.
            Play.Run("click Apply", "wait 0.5");
            Assert.Equal(quality, QualitySettings.GetQualityLevel());
            Assert.Equal(mode.width, UnityEngine.Screen.width);
            Assert.False(UnityEngine.Screen.fullScreen);
            Assert.False(GlobalManager.instance.useScreenShake);
            Assert.Contains("Options Menu", Panels());

            Restart();
            Play.Run("wait 0.1");
            Assert.Equal(quality, QualitySettings.GetQualityLevel());
            Assert.Equal(mode.width, UnityEngine.Screen.width);
            Assert.False(UnityEngine.Screen.fullScreen);
            OpenOptions("Graphics");
            string screen = Show();
            Assert.Contains("Quality Name: " + QualitySettings.names[quality], screen);
            // After the restart the graphics screen reads its values back from the save: index 0
            // and fullscreen off.
            Assert.Contains("Resolution=" + resolution + ", Fullscreen=off", screen);
        }

        // Leaving the graphics options without applying drops the pending changes: a later apply keeps the old settings
        [Fact]
        public void GraphicsBackRevertsUnappliedChanges()
        {
            Play.Start(Seed);
            OpenOptions("Graphics");
            // The applied quality and resolution, read before any slide, are the values that must
            // survive leaving without Apply.
            int quality = GlobalManager.instance.qualityLevel;
            int resolution = GlobalManager.instance.resolutionSelected;
            // Quality goes one notch past the slider's current position and resolution one lower,
            // then Back leaves without applying.
            Play.Run("slide Quality " + (GlobalManager.instance.qualityLevelSlider + 1), "slide Resolution " + (resolution - 1), "click Graphics Back", "wait 0.5");

            Play.Run("click Graphics", "wait 0.5");
            // Reopening shows the old quality name, so Back dropped the pending slider values.
            Assert.Contains("Quality Name: " + QualitySettings.names[quality], Show());
            // Apply at this point may only re-apply the saved values, and a restart must load them
            // unchanged.
            Play.Run("click Apply", "wait 0.5");
            Assert.Equal(quality, QualitySettings.GetQualityLevel());
            Assert.Equal(UnityEngine.Screen.resolutions[resolution].width, UnityEngine.Screen.width);

            Restart();
            Play.Run("wait 0.1");
            Assert.Equal(quality, QualitySettings.GetQualityLevel());
            Assert.Equal(resolution, GlobalManager.instance.resolutionSelected);
        }

        // With no save yet, the settings start at the defaults GlobalManager.Start falls back to
        [Fact]
        public void MissingSaveGivesDefaultSettings()
        {
            Play.Start(Seed);
            // Play.Start made a new empty folder, so no save file exists yet.
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "SteelEgo.sav")));
            OpenOptions("Graphics");
            int last = UnityEngine.Screen.resolutions.Length - 1;
            // Defaults without a save: quality 2, the last entry of Screen.resolutions, fullscreen
            // and screen shake on, and both volumes at 1.
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(UnityEngine.Screen.resolutions[last].width, UnityEngine.Screen.width);
            string screen = Show();
            Assert.Contains("Quality=2, Resolution=" + last + ", Fullscreen=on, Screen Shake=on", screen);
            Assert.Contains("Quality Name: " + QualitySettings.names[2], screen);
            Play.Run("click Graphics Back", "wait 0.5", "click Audio", "wait 0.5");
            Assert.Contains("Music Volume=1, SFX Volume=1", Show());
        }

        // A character can't be chosen while the panel is still opening, when it is locked, or after another was chosen
        [Fact]
        public void LockedCharactersCannotBeChosen()
        {
            Play.Start(Seed);
            // Clicking with no wait after Play is refused while the character panel is still
            // opening; Run returns only the printed refusal.
            Assert.Equal("Ninja is not clickable", Play.Run("wait 6", "click Play", "click Ninja").Trim());
            Play.Run("wait 0.5", "select Locked");
            // A locked entry gets no highlight when selected, and a click on it is refused.
            Assert.False(Highlighted("Locked"));
            Assert.Equal("Locked is not clickable", Play.Run("click Locked").Trim());
            // Soldier's click is accepted, so the Ninja click right after it is refused and the
            // level loads with Soldier.
            Assert.Equal("Ninja is not clickable", Play.Run("click Soldier", "click Ninja").Trim());
            Play.Run("wait 2");
            Assert.Equal(Scenes.Level, Scene());
            Assert.Equal(GlobalManager.character.Soldier, GlobalManager.instance.playerCharacter);
        }

        [Fact]
        public void ControlsOptionsOpenAndCloseTheControlMapper()
        {
            Play.Start(Seed);
            OpenOptions("Controls");
            // Opening Controls opens the ControlMapper; its Back must close it and return to the
            // options root.
            ControlMapper mapper = Object.FindObjectOfType<ControlMapper>();
            Assert.True(mapper.isOpen);
            Assert.Contains("Controls Options", Panels());

            Play.Run("click Controls Back", "wait 0.5");
            Assert.False(mapper.isOpen);
            Assert.Contains("Options Menu", Panels());
            Assert.DoesNotContain("Controls Options", Panels());
        }

        [Fact]
        public void OptionsRootCreditsAndExit()
        {
            Play.Start(Seed);
            Play.Run("wait 6", "click Options", "wait 0.5");
            // Trim drops the line end so the whole panels line can be compared exactly.
            Assert.Equal("panels: Options Menu", Panels().Trim());
            Play.Run("click Options Back", "wait 0.5");
            Assert.Equal("panels: Logo Backdrop, Main Menu", Panels().Trim());

            Play.Run("click Credits", "wait 0.5");
            Assert.Contains("Credits Text:", Show());
            Assert.DoesNotContain("Main Menu", Panels());
            Play.Run("click Credits Back", "wait 0.5");
            Assert.Contains("Main Menu", Panels());

            // The run goes on after Exit: the quit is only recorded, both in the printed output
            // and in Host.QuitRequested.
            Assert.Contains("the game quit", Play.Run("click Exit"));
            Assert.True(Host.QuitRequested);

            // The same options button serves the pause menu
            Play.ToLevel("Soldier", Seed);
            Play.Run("press Pause", "wait 0.5", "click Pause Options", "wait 0.5");
            Assert.Equal("panels: Options Menu", Panels().Trim());
            Play.Run("click Options Back", "wait 0.5");
            Assert.Equal("panels: Pause Menu", Panels().Trim());
        }

        [Fact]
        public void HighlightAnimationsOnSelectAndDeselect()
        {
            Play.Start(Seed);
            // select and deselect drive the Animator states that Highlighted reads; for the
            // Fullscreen toggle those states are on its separate label object.
            Play.Run("wait 6", "select Play");
            Assert.True(Highlighted("Play"));
            Play.Run("deselect Play");
            Assert.False(Highlighted("Play"));

            Play.Run("click Options", "wait 0.5", "click Graphics", "wait 0.5", "select Fullscreen");
            Assert.True(Highlighted("Fullscreen Label"));
            Play.Run("deselect Fullscreen");
            Assert.False(Highlighted("Fullscreen Label"));
        }

        [Fact]
        public void SceneTransitionsAndReset()
        {
            Play.ToLevel("Soldier", Seed);
            GlobalManager gm = GlobalManager.instance;
            // Moves run progress away from its starting values so the restart has something to
            // reset.
            gm.upgrade_MovementSpeed = true;
            gm.currentPlayerLevel = 3;
            gm.ammoPlasma = 1;
            gm.currentWeaponsIndex.Add(0);
            LevelManager before = Object.FindObjectOfType<LevelManager>();

            // At 0.3 s into the restart the old LevelManager still exists; 0.5 s later it is
            // destroyed and a new one runs in the reloaded level.
            Play.Run("press Pause", "wait 0.5", "click Restart", "wait 0.3");
            // Uses != null rather than Assert.NotNull because Unity's overloaded equality reports
            // a destroyed object as null while the C# reference itself stays set.
            Assert.True(before != null);
            Play.Run("wait 0.5");
            Assert.True(before == null);
            Assert.Equal(Scenes.Level, Scene());
            Assert.NotNull(Object.FindObjectOfType<LevelManager>());
            // Reset values: upgrade off, player level 1, no weapon indices, plasma ammo 100.
            Assert.False(gm.upgrade_MovementSpeed);
            Assert.Equal(1, gm.currentPlayerLevel);
            Assert.Empty(gm.currentWeaponsIndex);
            Assert.Equal(100, gm.ammoPlasma);
        }

        [Fact]
        public void EndScenePromptLeadsBackToTheTitle()
        {
            Play.Start(Seed);
            // Loads build index 3, which the later assert shows is the End scene.
            Play.Run("scene 3", "wait 1");
            Assert.DoesNotContain("Press To Continue", Show());
            // Fire before the prompt is ignored
            Play.Run("press Fire", "wait 2");
            Assert.Equal(Scenes.End, Scene());

            // Reads the scene's waitTimeToKeyPrompt through Get, so the wait follows whatever
            // delay the scene holds.
            float prompt = Object.FindObjectOfType<AlphaEndScene>().Get<float>("waitTimeToKeyPrompt");
            Play.Run("wait " + prompt);
            Assert.Contains("Press To Continue: Press Fire to continue", Show());
            // Once the prompt shows, the same Fire press is accepted and returns to the title.
            Play.Run("press Fire", "wait 1");
            Assert.Equal(Scenes.Title, Scene());
        }

        [Fact]
        public void ShowcaseAndDebugScreenshots()
        {
            Play.Start(Seed);
            // Opened alone, as the editor would: nothing of the title reaches it
            Assert.DoesNotContain("Exception", Play.Run("scene 4", "wait 2"));
            // The trail, the blast and, a frame later, the muzzle flash are all playing in the
            // scene loaded on its own.
            Assert.True(Object.FindObjectOfType<PigeonCoopToolkit.Effects.Trails.SmoothTrail>().Emit);
            Assert.True(GameObject.Find("Blast A").GetComponent<ParticleSystem>().isPlaying);
            Play.Run("wait 0.1");
            Assert.True(GameObject.Find("Muzzle Flash").GetComponent<ParticleSystem>().isPlaying);

            // F8 prints the saved path; only its file name is kept and looked up in a screenshots
            // folder next to the data folder.
            string printed = Play.Run("key F8");
            string name = printed.Split("Took screenshot to: ")[1].Trim();
            string folder = Path.GetFullPath(Application.dataPath + "/../screenshots/");
            string file = Path.Combine(folder, Path.GetFileName(name));
            // finally deletes the screenshot even when the assert fails, and removes the folder
            // only when nothing else is left in it.
            try
            {
                Assert.True(File.Exists(file));
            }
            finally
            {
                File.Delete(file);
                if (Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
            }
        }
    }
}
