// The console host: loads the title scene, then reads one command a line from standard input and
// runs frames, until end of input, `quit` or Application.Quit. `help` lists the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Commands.Start();
            if (!Console.IsInputRedirected) Console.WriteLine("the title scene is up; `help` lists the commands");
            string line;
            while (!Commands.Done && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Commands.Run(line);
            }
        }
    }

    public static class Commands
    {
        const string Help = "commands: wait S | press ACTION | hold ACTION | release ACTION | axis ACTION VALUE | key KEY | click NAME | "
            + "slide NAME VALUE | toggle NAME | select NAME | deselect NAME | scene N | show | quit\n"
            + "actions: Fire, Pause, Pickup, Swap Weapon, Move Horizontal, Move Vertical, Aim Horizontal, Aim Vertical";

        /// <summary>True after `quit` or once the game asked to quit.</summary>
        public static bool Done { get; private set; }

        /// <summary>A fresh run of the game: Host.Reset, the scene builders, scene 0.</summary>
        public static void Start(int seed = 1)
        {
            Open(seed, Scenes.Title);
            startSeed = seed;
            titleUntouched = true;
        }

        // The seed of this run, and true until its first command: `scene N` then opens scene N
        // alone, as the editor does, so nothing of the title reaches it
        static int startSeed;
        static bool titleUntouched;

        static void Open(int seed, int scene)
        {
            Host.Reset(seed);
            // A new run of the player also starts the scripts' static spawn odds afresh
            EnemyTileSpawner.spawnChance = 30;
            AmmoCrateTileSpawner.spawnChance = 60;
            WeaponCrateTileSpawner.spawnChance = 60;
            Scenes.Register();
            Host.LoadScene(scene);
            Done = false;
        }

        /// <summary>
        /// Runs one command line and returns what it printed: its own lines, Debug.Log lines and
        /// the scripts' exceptions (those also go on to standard error).
        /// </summary>
        public static string Run(string line)
        {
            TextWriter console = Console.Out, errors = Console.Error;
            StringWriter printed = new StringWriter(), failed = new StringWriter();
            Console.SetOut(printed);
            Console.SetError(failed);
            try
            {
                Execute(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(errors);
            }
            console.Write(printed.ToString());
            errors.Write(failed.ToString());
            return printed.ToString() + failed.ToString();
        }

        static void Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            bool first = titleUntouched;
            titleUntouched = false;
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            // The last word of "axis" and "slide" is the value; names may hold spaces
            int last = rest.LastIndexOf(' ');
            string name = last < 0 ? rest : rest.Substring(0, last);
            Func<float> value = () => float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture);
            switch (verb)
            {
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "press": Host.Press(rest); Frames(1); break;
                case "hold": Host.Hold(rest); break;
                case "release": Host.Release(rest); break;
                case "axis": Host.SetAxis(name, value()); break;
                case "key": Host.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Frames(1); break;
                case "click": Click(rest); break;
                case "slide": Slide(Find<Slider>(name), value()); break;
                case "toggle": Toggle toggle = Find<Toggle>(rest); toggle.isOn = !toggle.isOn; Frames(1); break;
                case "select": Select(rest, true); break;
                case "deselect": Select(rest, false); break;
                case "scene": if (first) Open(startSeed, int.Parse(rest)); else Host.LoadScene(int.Parse(rest)); break;
                case "show": Show(); break;
                case "quit": Done = true; break;
                case "help": Console.WriteLine(Help); break;
                default: Console.WriteLine("unknown command: " + line + "\n" + Help); break;
            }
        }

        static void Wait(float seconds)
        {
            Frames((int)Math.Round(seconds / Time.deltaTime));
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Done; i++)
            {
                Host.Frame();
                if (Host.QuitRequested)
                {
                    Console.WriteLine("the game quit");
                    Done = true;
                }
            }
        }

        static T Find<T>(string name) where T : Component
        {
            T found = Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
            if (found == null) throw new ArgumentException("no active " + typeof(T).Name + " named '" + name + "'");
            return found;
        }

        static void Click(string name)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
            if (button == null || !button.IsInteractable())
            {
                Console.WriteLine(name + " is not clickable" + (button == null ? " (not shown)" : ""));
                return;
            }
            button.onClick.Invoke();
            Frames(1);
        }

        // A whole-number slider moves one notch a frame, as a pad's left and right move it
        static void Slide(Slider slider, float to)
        {
            if (!slider.wholeNumbers)
            {
                slider.value = to;
                Frames(1);
                return;
            }
            int target = (int)Math.Round(Mathf.Clamp(to, slider.minValue, slider.maxValue));
            for (int notches = Math.Abs(target - (int)slider.value); notches > 0 && !Done; notches--)
            {
                slider.value += Math.Sign(target - slider.value);
                Frames(1);
            }
        }

        // The EventSystem's select events, as when the pointer or a pad moves onto or off a control
        static void Select(string name, bool selecting)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) throw new ArgumentException("no active object named '" + name + "'");
            BaseEventData data = new BaseEventData(EventSystem.current);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (selecting && c is ISelectHandler s) s.OnSelect(data);
                if (!selecting && c is IDeselectHandler d) d.OnDeselect(data);
            }
            Frames(1);
        }

        /// <summary>
        /// Prints the screen: scene and music; the open panels (the active children holding
        /// children of the screen canvases, those at the root or on the main camera); the buttons,
        /// sliders and toggles shown (* when not clickable); every active text; the enemies alive, the weapon crates
        /// and loose weapons, the exit once it is up, and the player.
        /// </summary>
        public static void Show()
        {
            AudioClip music = SoundManager.CurrentMusic;
            Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + ", music: " + (music != null ? music.name : "none"));
            Camera cam = Camera.main;
            var panels = new List<string>();
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                Transform parent = canvas.transform.parent;
                if (parent != null && (cam == null || parent != cam.transform)) continue;
                foreach (Transform child in canvas.transform)
                    if (child.gameObject.activeSelf && child.childCount > 0) panels.Add(child.name);
            }
            Console.WriteLine("panels: " + string.Join(", ", panels));
            var controls = Object.FindObjectsOfType<Selectable>().Select(c => c.name + (c is Slider s ? "=" + s.value.ToString(CultureInfo.InvariantCulture)
                : c is Toggle t ? (t.isOn ? "=on" : "=off") : "") + (c.IsInteractable() ? "" : "*"));
            Console.WriteLine("controls: " + string.Join(", ", controls));
            foreach (TextMeshProUGUI text in Object.FindObjectsOfType<TextMeshProUGUI>())
                if (text.enabled && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " / "));
            var enemies = GameObject.FindGameObjectsWithTag("Enemy").Where(e => !e.GetComponent<Health>().alreadyDead).Select(e => e.name.Replace("(Clone)", "") + At(e.transform));
            if (enemies.Any()) Console.WriteLine("enemies: " + string.Join(", ", enemies));
            // Weapons to be had: the unbroken crates that hold one and those lying loose
            var weapons = GameObject.FindGameObjectsWithTag("Destructible").Where(d => d.name.StartsWith("Weapon Crate") && !d.GetComponent<Health>().alreadyDead).Select(d => d.transform)
                .Concat(Object.FindObjectsOfType<Weapon>().Where(w => w.transform.parent == null).Select(w => w.transform))
                .Select(t => t.name.Replace("(Clone)", "") + At(t));
            if (weapons.Any()) Console.WriteLine("weapons: " + string.Join(", ", weapons));
            GameObject exit = GameObject.FindGameObjectWithTag("LevelExit");
            if (exit != null && exit.transform.position.y > -10f) Console.WriteLine("exit" + At(exit.transform));
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                Health health = player.GetComponent<Health>();
                Console.WriteLine("player" + At(player.transform) + ", health " + health.currentHealth + "/" + health.startingHealth);
            }
        }

        static string At(Transform t)
        {
            return string.Format(CultureInfo.InvariantCulture, " at ({0:F1}, {1:F1}, {2:F1})", t.position.x, t.position.y, t.position.z);
        }
    }
}
