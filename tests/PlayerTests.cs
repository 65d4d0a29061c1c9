/*
 * Plays through level entry, movement, shooting, melee, weapon handling, ammo pickups, damage
 * rules and tile spawning, mostly through Play commands and single Host.Frame steps. Tests either
 * use Play.ToLevel, which waits until the countdown unfreezes play, or EnterLevel, which stops on
 * the level's first frame so the intro can be checked. The static properties look up
 * GlobalManager, the player and the LevelManager on each access, so they still find the current
 * objects after a scene load replaces them. Calm disables enemies before tests that count health
 * or ammo, and many asserts read private fields through Get.
 */
using System.Linq;
using EleckTek;
using Example;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        static GlobalManager G { get { return GlobalManager.instance; } }
        static PlayerController Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>(); } }
        static LevelManager Level { get { return GameObject.FindGameObjectWithTag("LevelManager").GetComponent<LevelManager>(); } }

        static string Screen() { return Play.Run("show"); }

        static int Count(string prefab)
        {
            // Counts objects named after the prefab plus Unity's "(Clone)" suffix, that is, its
            // instances; FindObjectsOfType skips inactive objects, so disabled copies are not
            // counted.
            return Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)");
        }

        // Title -> character select -> the first frame of the level scene
        static void EnterLevel(string character, int seed = 1, System.Action before = null)
        {
            Play.Start(seed);
            if (before != null) before();
            Play.Run("wait 6", "click Play", "wait 1", "click " + character);
            // Steps up to 300 frames until build index 1, the level, is active.
            for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 1; i++) Host.Frame();
            // One more frame so the level's first frame has run before the caller asserts.
            Host.Frame();
        }

        // Enemies out of the way, so nothing but the test touches the player or the ammo
        static void Calm()
        {
            // FindGameObjectsWithTag returns only active objects present now, so enemies spawned
            // after this call are left alone.
            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy")) e.SetActive(false);
        }

        // A weapon dropped on the player, picked up with the Pickup button, its player found
        static Weapon PickUp(string prefab)
        {
            // The weapon appears one unit above the player; the waits around the Pickup press give
            // it time to be taken, and the instance is returned so tests can compare it with the
            // player's slots.
            Weapon w = Object.Instantiate(Prefabs.Get(prefab), Player.transform.position + Vector3.up, Quaternion.identity).GetComponent<Weapon>();
            Play.Run("wait 0.2", "press Pickup", "wait 0.5");
            return w;
        }

        // Countdown over, as in Play.ToLevel, after a scene load
        static void Unfreeze()
        {
            // One frame first so the new scene has started before gameplayFrozen is read, then up
            // to 600 frames for the countdown.
            Host.Frame();
            for (int i = 0; i < 600 && G.gameplayFrozen; i++) Host.Frame();
        }

        static bool Shown(PlayerController p)
        {
            // Includes inactive children, so the player counts as shown only when every renderer
            // is enabled; All is true when there are no renderers.
            return p.GetComponentsInChildren<Renderer>(true).All(r => r.enabled);
        }

        [Fact]
        public void LevelStartLaysOutTheMapAndDropsThePlayerIn()
        {
            EnterLevel("Soldier");
            LevelManager level = Level;
            GeneratorBehaviour map = GameObject.Find("Generator").GetComponent<GeneratorBehaviour>();
            // The generator has one child per tile, and the boundary keeps 10 units off each edge:
            // with width 5 the x range is 10 to 40.
            Assert.Equal(map.MapWidth * map.MapHeight, map.transform.childCount);
            Assert.Equal(new Vector2(10, map.MapWidth * 10 - 10), level.levelBoundaryX);
            Assert.Equal(new Vector2(10, map.MapHeight * 10 - 10), level.levelBoundaryZ);
            // The outer ring is a wall: everything spawns within the player's reach
            foreach (EnemyTileSpawner tile in Object.FindObjectsOfType<EnemyTileSpawner>())
            {
                Assert.InRange(tile.transform.position.x, level.levelBoundaryX.x, level.levelBoundaryX.y);
                Assert.InRange(tile.transform.position.z, level.levelBoundaryZ.x, level.levelBoundaryZ.y);
            }
            Assert.Contains("music: Level Music", Screen());
            // On the first frame play is frozen and the player is hidden for the intro.
            Assert.True(G.gameplayFrozen);
            Assert.False(Shown(Player));

            // Ego and the forced crates come with the intro; the helicopter brings the player
            Play.Run("wait 4.5");
            // After 4.5 s the level's ego target has been copied to GlobalManager, ego starts at
            // 50 and exactly the quota of each crate exists.
            Assert.Equal(level.Get<int>("egoToNextInLevel"), G.egoToNextLevel);
            Assert.Equal(50f, G.currentEgo);
            Assert.Equal(level.ammoCratesToSpawn, Count("Ammo Crate"));
            Assert.Equal(level.weaponCratesToSpawn, Count("Weapon Crate"));
            GameObject copter = GameObject.Find("Helicopter");
            // The helicopter hovers about 10 units above the player's position while the countdown
            // runs.
            Assert.True(Vector3.Distance(copter.transform.position, Player.transform.position + Vector3.up * 10f) < 1f);
            Assert.False(Shown(Player));
            Assert.Contains("Countdown: ", Screen());
            Assert.True(G.gameplayFrozen);

            // 1.2 s more ends the countdown: the player shows, play unfreezes, and pausing and
            // moving are allowed.
            Play.Run("wait 1.2");
            Assert.True(Shown(Player));
            Assert.False(G.gameplayFrozen);
            Assert.True(G.canPause);
            Assert.True(Player.playerCanMove);

            // The ninja arrives in smoke, spinning
            EnterLevel("Ninja");
            Play.Run("wait 3.4");
            Assert.False(Shown(Player));
            Assert.Equal(1, Count("Ninja Smoke"));
            Play.Run("wait 0.8");
            Assert.True(Shown(Player));
            // A nonzero yaw after the appearance shows the spin, and the helicopter is already 30
            // units or more up.
            Assert.NotEqual(0f, Player.transform.eulerAngles.y);
            Assert.True(GameObject.Find("Helicopter").transform.position.y >= 30f);
        }

        [Fact]
        public void LevelPopulationPlacesItemsAndSpawnsEnemiesOnApproach()
        {
            Play.ToLevel("Soldier");
            LevelManager level = Level;
            Transform map = GameObject.Find("Generator").transform;
            int items = 0;
            // Counts cloned items across all tiles; more than the crate quotas means tiles
            // received other items too.
            foreach (Transform tile in map) items += tile.Cast<Transform>().Count(t => t.name.EndsWith("(Clone)"));
            Assert.True(items > level.ammoCratesToSpawn + level.weaponCratesToSpawn);
            // Enemies are counted when queued; those on tiles beyond their trigger's reach wait
            int enemies = GameObject.FindGameObjectsWithTag("Enemy").Length;
            Assert.True(enemies > 0);
            Assert.True(enemies < G.levelEnemyCount);
            // levelEnemyCount and spawnedEnemies count queued enemies, more than are active at
            // this point.
            Assert.Equal(G.levelEnemyCount, level.spawnedEnemies);
            Assert.Contains("Enemy Counter: Enemies Remaining: " + G.levelEnemyCount, Screen());

            // Walking across the map brings them in
            Play.Run("axis Move Horizontal -1", "axis Move Vertical -1", "wait 5");
            Assert.Equal(G.levelEnemyCount, GameObject.FindGameObjectsWithTag("Enemy").Length);
        }

        [Fact]
        public void PlayerMovesAimsAndTheCameraFollows()
        {
            Play.ToLevel("Soldier");
            Calm();
            PlayerController player = Player;
            LevelManager level = Level;
            Vector3 start = player.transform.position;

            // Camera-relative: with the camera behind on +z, up on the stick walks toward -z
            Play.Run("axis Move Vertical 1", "wait 0.2");
            Vector3 p = player.transform.position;
            Assert.True(p.z < start.z - 1f);
            // x is compared to 2 decimal places: vertical input alone must not move the player
            // sideways.
            Assert.Equal(start.x, p.x, 2);
            Assert.Contains(level.levelFootstepSound, SoundManager.PlayedSFX);

            // Held against the edge, the player stops at the level bounds
            Play.Run("wait 1");
            // Pressed against the lower z bound, the player stays within half a unit of it.
            Assert.InRange(player.transform.position.z, level.levelBoundaryZ.x, level.levelBoundaryZ.x + 0.5f);
            p = player.transform.position;
            // Horizontal +1 moves toward -x, following the same camera-relative mapping.
            Play.Run("axis Move Vertical 0", "axis Move Horizontal 1", "wait 0.2");
            Assert.True(player.transform.position.x < p.x - 1f);

            Play.Run("axis Move Horizontal 0", "axis Aim Horizontal 1", "wait 1");
            // Aiming right (+1) turns the player to face -x, again camera-relative.
            Assert.True(Vector3.Angle(player.transform.forward, Vector3.left) < 1f);
            CameraController cam = Camera.main.GetComponent<CameraController>();
            Vector3 c = cam.transform.position;
            // Precision 0 compares after rounding to whole units.
            Assert.Equal(player.transform.position.x + cam.targetOffset.x, c.x, 0);
            Assert.Equal(player.transform.position.z + cam.targetOffset.z, c.z, 0);
        }

        [Fact]
        public void ShootingSpendsAmmoAtTheFireRateAndBlinksWhenEmpty()
        {
            Play.ToLevel("Soldier");
            Calm();
            Weapon gun = Player.currentActiveWeapon;
            Assert.Equal(Weapon.fireType.Auto, gun.fireRate);
            int ammo = G.ammoGunPowder;
            // fireDelay is the gap between shots, so about 1/delay shots fit in the second Fire is
            // held: with 0.1 that is 10, and 9 to 11 pass.
            float delay = gun.Get<float>("fireDelay");
            Play.Run("hold Fire", "wait 0.1");
            // Firing starts the camera shake and spawns bullets within 0.1 s.
            Assert.True(Camera.main.GetComponent<CameraController>().Get<bool>("camShakePlay"));
            Assert.True(Count("Bullet") > 0);
            Play.Run("wait 0.9", "release Fire");
            // Ammo spent divided by the cost per shot gives the number of shots.
            int shots = (ammo - G.ammoGunPowder) / gun.Get<int>("fireAmmoCost");
            Assert.InRange(shots, (int)(1f / delay) - 1, (int)(1f / delay) + 1);
            Assert.Contains("Gun Powder: " + G.ammoGunPowder + " / " + G.ammoMaxGunPowder, Screen());

            // With gunpowder empty, a Fire press spends nothing and makes the empty label blink,
            // and the label is hidden again a second later.
            G.ammoGunPowder = 0;
            Play.Run("wait 0.2");
            TMPro.TextMeshProUGUI empty = GameObject.Find("Gun Powder Empty").GetComponent<TMPro.TextMeshProUGUI>();
            Play.Run("press Fire");
            bool blinked = false;
            // The label toggles, so one enabled frame among the next 10 is enough.
            for (int i = 0; i < 10; i++)
            {
                Host.Frame();
                blinked |= empty.enabled;
            }
            Assert.True(blinked);
            Assert.Equal(0, G.ammoGunPowder);
            Play.Run("wait 1");
            Assert.False(empty.enabled);
        }

        [Fact]
        public void SingleShotgunAndBurstWeaponsFireByTheirKind()
        {
            Play.ToLevel("Soldier");
            Calm();
            Weapon pistol = PickUp("Pistol");
            Assert.Same(pistol, Player.currentActiveWeapon);
            int ammo = G.ammoGunPowder;
            // A single-shot weapon fires once per press, however long it is held
            Play.Run("hold Fire", "wait 1", "release Fire");
            Assert.Equal(ammo - pistol.Get<int>("fireAmmoCost"), G.ammoGunPowder);

            Weapon shotgun = PickUp("Shotgun");
            ammo = G.ammoGunPowder;
            Play.Run("press Fire");
            // One shotgun press spawns 6 pellets and costs a single shot's ammo.
            Assert.Equal(6, Count("Pellet"));
            Assert.Equal(ammo - shotgun.Get<int>("fireAmmoCost"), G.ammoGunPowder);

            Weapon rifle = PickUp("Assault Rifle");
            ammo = G.ammoGunPowder;
            Play.Run("press Fire", "wait 0.3");
            // One press of the rifle fires a burst of 3 within 0.3 s, each paying the cost.
            Assert.Equal(ammo - 3 * rifle.Get<int>("fireAmmoCost"), G.ammoGunPowder);
        }

        [Fact]
        public void MeleeHurtsPushesBackAndReflectsShots()
        {
            Play.ToLevel("Ninja");
            Calm();
            PlayerController player = Player;
            // A new enemy stands still for its first 8.8 s
            Health grunt = Object.Instantiate(Prefabs.Get("Grunt"), new Vector3(28f, 0f, 28f), Quaternion.identity).GetComponent<Health>();
            // The wait covers the grunt's standing period; aiming down turns the player, and the
            // grunt is then moved 2 units in front.
            Play.Run("wait 9", "axis Aim Vertical -1", "wait 0.1", "axis Aim Vertical 0");
            grunt.transform.position = player.transform.position + player.transform.forward * 2f;
            int health = grunt.currentHealth;
            Play.Run("press Fire", "wait 0.1");
            // The hit deals the melee weapon's projectileDamage and pushes the grunt along the
            // player's facing.
            Assert.Equal(health - player.currentActiveWeapon.Get<int>("projectileDamage"), grunt.currentHealth);
            Assert.True(Vector3.Dot(grunt.GetComponent<Rigidbody>().velocity, player.transform.forward) > 0f);

            grunt.gameObject.SetActive(false);
            Play.Run("wait 0.5");
            // A pooled enemy bullet is placed 2.5 units ahead and 1.2 up, flying at the player;
            // the swing must turn its velocity forward.
            Transform shot = PoolManager.Pools["PoolManager"].Spawn(Prefabs.Get("Enemy Bullet"), player.transform.position + Vector3.up * 1.2f + player.transform.forward * 2.5f, Quaternion.identity);
            shot.GetComponent<Rigidbody>().velocity = -player.transform.forward * 5f;
            Play.Run("press Fire", "wait 0.06");
            Assert.True(Vector3.Dot(shot.GetComponent<Rigidbody>().velocity, player.transform.forward) > 0f);
        }

        [Fact]
        public void WeaponsArePickedUpSwappedDroppedAndCarriedToTheNextLevel()
        {
            Play.ToLevel("Soldier");
            Calm();
            PlayerController player = Player;
            // firstWeapon holds the starting gun; a pickup fills the empty second slot, becomes
            // active and hides the first.
            Weapon gun = player.firstWeapon;
            Weapon shotgun = PickUp("Shotgun");
            Assert.Same(shotgun, player.secondWeapon);
            Assert.Same(shotgun, player.currentActiveWeapon);
            Assert.False(gun.gameObject.activeSelf);
            Assert.Contains("Weapon: Shotgun", Screen());

            Play.Run("press Swap Weapon", "wait 0.3");
            Assert.Same(gun, player.currentActiveWeapon);
            Assert.False(shotgun.gameObject.activeSelf);
            Assert.Contains("Weapon: " + gun.weaponName, Screen());

            // Both hands full: the held gun is dropped and the pistol takes its slot
            Weapon pistol = PickUp("Pistol");
            Assert.Same(pistol, player.firstWeapon);
            // The dropped gun is unparented and can be picked up again a second later.
            Assert.Null(gun.transform.parent);
            Play.Run("wait 1");
            Assert.True(gun.canBePickedUp);

            // Showing the exit at the player's position ends the level; 3.2 s later both slot
            // indices have been stored in slot order.
            Object.FindObjectOfType<LevelExit>().ShowExitAppearing(player.transform.position);
            Play.Run("wait 3.2");
            Assert.Equal(new[] { pistol.weaponIndex, shotgun.weaponIndex }, G.currentWeaponsIndex);
            // Loading scene 1 again builds the player's slots from those indices, with the first
            // slot active.
            Play.Run("scene 1");
            Unfreeze();
            Assert.Equal("Pistol", Player.firstWeapon.weaponName);
            Assert.Equal("Shotgun", Player.secondWeapon.weaponName);
            Assert.Same(Player.firstWeapon, Player.currentActiveWeapon);
        }

        // The slot in hand and the health left come along too; the spare stays put away
        [Fact]
        public void CarryOverKeepsTheActiveSlotAndHealth()
        {
            Play.ToLevel("Ninja");
            Calm();
            Weapon pistol = PickUp("Plasma Pistol");
            Health health = Player.GetComponent<Health>();
            // Damage is taken before leaving so the carried health differs from the starting
            // value.
            health.TakeDamage(3);
            int left = health.currentHealth;
            Player.PlayerExit();
            // Calling PlayerExit directly stores the held slot; 2 is the second slot, which the
            // new pickup occupies and is active.
            Assert.Equal(2, G.lastHeldWeapon);
            Play.Run("scene 1");
            Unfreeze();
            PlayerController player = Player;
            Assert.Same(player.secondWeapon, player.currentActiveWeapon);
            Assert.Equal(pistol.weaponIndex, player.secondWeapon.weaponIndex);
            Assert.False(player.firstWeapon.gameObject.activeSelf);
            Assert.Equal(left, player.GetComponent<Health>().currentHealth);
            Assert.Contains("Health: " + left + " / " + player.GetComponent<Health>().startingHealth, Screen());
        }

        [Fact]
        public void AmmoPickupsNeverFillPastTheMaximum()
        {
            Play.ToLevel("Soldier");
            Calm();
            // Reads the pickup's ammoIncrease from the prefab; with max 100 and increase 20,
            // plasma starts at 79, the first pickup brings it to 99 and the second adds only 1.
            int increase = Prefabs.Get("Plasma Ammo").GetComponent<Pickup_Ammo>().Get<int>("ammoIncrease");
            G.ammoPlasma = G.ammoMaxPlasma - increase - 1;
            Collect("Plasma Ammo");
            Assert.Equal(G.ammoMaxPlasma - 1, G.ammoPlasma);
            Assert.Contains("Plasma + " + increase, Screen());
            Collect("Plasma Ammo");
            Assert.Equal(G.ammoMaxPlasma, G.ammoPlasma);
            Assert.Contains("Plasma + 1", Screen());
            Assert.Contains("Plasma: " + G.ammoMaxPlasma + " / " + G.ammoMaxPlasma, Screen());

            G.ammoGunPowder = G.ammoMaxGunPowder;
            Collect("Gun Powder Ammo");
            Assert.Equal(G.ammoMaxGunPowder, G.ammoGunPowder);
            Assert.Contains("Gun Powder at Max", Screen());

            // Above the maximum, a pickup clamps the ammo back down to it instead of adding.
            G.ammoDarkMatter = G.ammoMaxDarkMatter + 5;
            Collect("Dark Matter Ammo");
            Assert.Equal(G.ammoMaxDarkMatter, G.ammoDarkMatter);
            Assert.Contains("Dark Matter at Max", Screen());
        }

        static void Collect(string pickup)
        {
            // Spawns the pickup from the pool one unit above the player and waits 0.3 s for it to
            // be collected.
            PoolManager.Pools["PoolManager"].Spawn(Prefabs.Get(pickup), Player.transform.position + Vector3.up, Quaternion.identity);
            Play.Run("wait 0.3");
        }

        [Fact]
        public void MeleeCooldownAndFlashWindowIgnoreRepeatedHits()
        {
            Play.ToLevel("Soldier");
            Calm();
            Health grunt = Object.Instantiate(Prefabs.Get("Grunt"), new Vector3(28f, 0f, 28f), Quaternion.identity).GetComponent<Health>();
            Play.Run("wait 0.1");
            // Health set to 20 so each hit can be counted down one at a time.
            grunt.currentHealth = 20;
            // Soldier: melee hits within 0.5 s are ignored, other hits are not
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            Assert.Equal(19, grunt.currentHealth);
            grunt.TakeDamage(1);
            Assert.Equal(18, grunt.currentHealth);
            // 0.4 s after the first melee hit is still inside the 0.5 s window; 0.6 s is past it.
            Play.Run("wait 0.4");
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            Assert.Equal(18, grunt.currentHealth);
            Play.Run("wait 0.2");
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            Assert.Equal(17, grunt.currentHealth);

            // Ninja: 0.3 s
            Play.Run("wait 0.6");
            // Switching playerCharacter to Ninja changes the window to 0.3 s: a hit 0.2 s later is
            // ignored, one 0.4 s later counts.
            G.playerCharacter = GlobalManager.character.Ninja;
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            Play.Run("wait 0.2");
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            Assert.Equal(16, grunt.currentHealth);
            Play.Run("wait 0.2");
            grunt.TakeDamage(1, 0f, 0f, 0f, true);
            Assert.Equal(15, grunt.currentHealth);

            // The player takes no damage while flashing; enemies have no such window
            Health player = Player.GetComponent<Health>();
            int health = player.currentHealth;
            // The second argument is the flash time: the player ignores another hit for 0.5 s,
            // while the grunt takes both, going from 15 to 13.
            player.TakeDamage(1, 0.5f);
            player.TakeDamage(1, 0.5f);
            Assert.Equal(health - 1, player.currentHealth);
            Play.Run("wait 0.6");
            player.TakeDamage(1, 0.5f);
            Assert.Equal(health - 2, player.currentHealth);
            grunt.TakeDamage(1, 0.5f);
            grunt.TakeDamage(1, 0.5f);
            Assert.Equal(13, grunt.currentHealth);
        }

        [Fact]
        public void SpawnQuotasCapCratesAndEnemiesAndFailedRollsRaiseTheOdds()
        {
            // The spawnChance fields are static, so setting them before the level loads reaches
            // every spawner; at 100 every roll succeeds and only the quotas limit crates and
            // enemies.
            EnterLevel("Soldier", 1, () => EnemyTileSpawner.spawnChance = AmmoCrateTileSpawner.spawnChance = WeaponCrateTileSpawner.spawnChance = 100);
            Play.Run("wait 3");
            LevelManager level = Level;
            Assert.Equal(level.ammoCratesToSpawn, Count("Ammo Crate"));
            Assert.Equal(level.weaponCratesToSpawn, Count("Weapon Crate"));
            Assert.Equal(level.maxEnemiesToSpawn, level.spawnedEnemies);
            Assert.Equal(level.maxEnemiesToSpawn, G.levelEnemyCount);

            // Every failed crate roll adds 20 for later tiles, a failed enemy roll 5
            EnterLevel("Soldier", 1, () => { AmmoCrateTileSpawner.spawnChance = WeaponCrateTileSpawner.spawnChance = EnemyTileSpawner.spawnChance = -1000; });
            Play.Run("wait 1");
            // At -1000 every crate roll fails, so each crate spawner adds exactly 20: with 12
            // spawners the chance ends at -760.
            Assert.Equal(-1000 + 20 * Object.FindObjectsOfType<AmmoCrateTileSpawner>().Length, AmmoCrateTileSpawner.spawnChance);
            Assert.Equal(-1000 + 20 * Object.FindObjectsOfType<WeaponCrateTileSpawner>().Length, WeaponCrateTileSpawner.spawnChance);
            Assert.Equal(0, Level.spawnedEnemies);
            // Enemy rolls fail too; the chance has risen by a multiple of 5, whatever number of
            // rolls were made.
            Assert.True(EnemyTileSpawner.spawnChance > -1000);
            Assert.Equal(0, (EnemyTileSpawner.spawnChance + 1000) % 5);

            // Crates still missing are placed on tiles as a last resort; breakables rest on the floor
            Play.Run("wait 1");
            Assert.Equal(Level.ammoCratesToSpawn, Level.spawnedAmmoCrates);
            foreach (Transform tile in GameObject.Find("Generator").transform)
                foreach (Transform item in tile)
                    if (item.CompareTag("Destructible")) Assert.Equal(0f, item.position.y - item.GetComponent<Collider>().bounds.extents.y, 3);
        }

        // The accuracy upgrade keeps the rifle's burst within its own spread; without it recoil widens it
        [Fact]
        public void AccuracyUpgradeTightensTheAssaultRifle()
        {
            Play.ToLevel("Soldier");
            Calm();
            Weapon rifle = PickUp("Assault Rifle");
            // The spread stored on the rifle is the bound a burst must stay within when the
            // upgrade is on.
            float spread = rifle.Get<float>("fireSpread");
            G.upgrade_IncreaseAccuracy = true;
            Assert.True(WidestShot(rifle) <= spread + 0.01f);
            G.upgrade_IncreaseAccuracy = false;
            Assert.True(WidestShot(rifle) > spread);
        }

        static float WidestShot(Weapon rifle)
        {
            // Holds Fire for 150 frames and keeps the largest yaw gap between the muzzle and the
            // player's aim reference, then releases and waits 0.5 s for firing to stop.
            Transform muzzle = rifle.Get<Transform>("fireTransform");
            Transform aim = Player.fireRefernece;
            float widest = 0f;
            Host.Hold("Fire");
            for (int i = 0; i < 150; i++)
            {
                Host.Frame();
                // Adding 540, wrapping by 360 and subtracting 180 maps the gap into -180..180: 359
                // against 1 gives 358, which becomes -2, so the width is 2.
                widest = Mathf.Max(widest, System.Math.Abs((muzzle.eulerAngles.y - aim.eulerAngles.y + 540f) % 360f - 180f));
            }
            Host.Release("Fire");
            Play.Run("wait 0.5");
            return widest;
        }
    }
}
