/*
 * Plays whole game flows through xUnit: level exits and scene changes, upgrade offers and their
 * effects, death with retry, the pause menu and velocity caching, and ambient and dialog effects.
 * Each test loads a scene through Play, then mixes direct calls on GlobalManager, UIManager and
 * components with scripted input and waits sent to Play.Run, and checks the active build index
 * against Scenes. Component values are read by name through Get. RunUntil steps single frames
 * until a condition holds or a time budget runs out, and KillAllEnemies brings in and kills every
 * live enemy.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class FlowTests
    {
        /// <summary>
        /// These are looked up again on every use, so after a scene load or a retry they refer to
        /// the new scene's objects.
        /// </summary>
        static GlobalManager Gm { get { return GlobalManager.instance; } }
        static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
        static UIManager Ui { get { return Camera.main.GetComponent<UIManager>(); } }
        static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

        // Brings in the queued enemies (every tile spawner reaches the map's middle), then kills every
        // live enemy through its Health, as a lethal shot would; returns where the last one fell.
        static Vector3 KillAllEnemies()
        {
            Player.transform.position = new Vector3(50f, 0f, 50f);
            // This short wait gives the spawners time to bring their enemies out before the tag
            // search below.
            Play.Run("wait 0.1");
            Vector3 last = Vector3.zero;
            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                Health h = e.GetComponent<Health>();
                // Enemies that are dead but still tagged are skipped, so they are not hit again
                // and are not taken as the last one.
                if (h.alreadyDead) continue;
                last = e.transform.position;
                h.TakeDamage(h.currentHealth);
            }
            // A second short wait lets the deaths take effect before the caller checks anything.
            Play.Run("wait 0.1");
            return last;
        }

        static void RunUntil(System.Func<bool> done, float seconds)
        {
            // Treats each Host.Frame as 0.02 s, so 15 seconds allows at most 750 frames. It
            // returns early once done is true and never fails by itself; the caller's asserts do
            // that.
            for (int i = 0; i < seconds / 0.02f && !done(); i++) Host.Frame();
        }

        static List<UpgradeObject> OfferedUpgrades()
        {
            // The buttons shown in the hierarchy are the current offer; hidden ones are dropped.
            return Ui.Get<UpgradeObject[]>("allUpgradeButtons").Where(u => u.gameObject.activeInHierarchy).ToList();
        }

        static int SpawnedCount(string prefab)
        {
            // Searches only under the pool object and counts only instances active in the
            // hierarchy.
            return PoolManager.Pools["PoolManager"].GetComponentsInChildren<Transform>()
                .Count(t => t.name == prefab + "(Clone)" && t.gameObject.activeInHierarchy);
        }

        // Max ego is reached first, so the level-complete screen offers upgrades rather than moving straight on.
        [Fact]
        public void LevelExitOffersAnUpgradeAndLeadsToTheNextLevel()
        {
            Play.ToLevel();
            // The ego is added before the kills, so the maximum is already held when the exit is
            // used.
            Gm.IncrementEgo(Gm.egoToNextLevel);
            int sceneCount = Gm.currentScene;
            Vector3 lastEnemy = KillAllEnemies();
            GameObject exit = GameObject.FindGameObjectWithTag("LevelExit");
            // Right after the last kill the exit is not yet shown.
            Assert.DoesNotContain("exit at", Play.Run("show"));

            Play.Run("wait 3");
            Assert.True(exit.GetComponent<Collider>().enabled);
            // Three seconds later the exit's collider is on, and the exit stands where the last
            // enemy fell, within 0.01 units.
            Assert.True(Vector3.Distance(lastEnemy, exit.transform.position) < 0.01f);

            Player.transform.position = exit.transform.position;
            // One second on the exit freezes play, raises currentScene by one before the scene
            // itself changes, and shows the helicopter.
            Play.Run("wait 1");
            Assert.True(Gm.gameplayFrozen);
            Assert.Equal(sceneCount + 1, Gm.currentScene);
            Assert.True(exit.GetComponent<LevelExit>().Get<GameObject>("helicopter").activeSelf);

            // Waits up to 15 s for the upgrade panel, then 0.6 s more before the offer is read.
            RunUntil(() => Ui.Get<GameObject>("upgradePanel").activeSelf, 15f);
            Play.Run("wait 0.6");
            List<UpgradeObject> offered = OfferedUpgrades();
            // There is one offered button for each stored button position.
            Assert.Equal(Ui.Get<Vector3[]>("upgradeButtonPositions").Length, offered.Count);
            Assert.Contains("Upgrade Panel", Play.Run("show"));

            UpgradeObject chosen = offered[0];
            // The first offered card is clicked by its object name, which buys it; 2 s later the
            // next level is the active scene.
            Play.Run("click " + chosen.name);
            Assert.True(chosen.CheckIfPurchased());
            Play.Run("wait 2");
            Assert.Equal(Scenes.NextLevel, Scene);

            // The upgrade carries over; clearing the second level leads to the end scene
            RunUntil(() => !Gm.gameplayFrozen, 15f);
            // The same upgrade type shows as bought on the new level's own set of buttons.
            Assert.True(Ui.Get<UpgradeObject[]>("allUpgradeButtons").Single(u => u.upgrade == chosen.upgrade).CheckIfPurchased());
            KillAllEnemies();
            Play.Run("wait 3");
            // The player is moved onto the new exit after it appears, and the move to the end
            // scene is given up to 20 s.
            Player.transform.position = GameObject.FindGameObjectWithTag("LevelExit").transform.position;
            RunUntil(() => Scene == Scenes.End, 20f);
            Assert.Equal(Scenes.End, Scene);
        }

        [Fact]
        public void NinjaExitVanishesInSmoke()
        {
            Play.ToLevel("Ninja");
            KillAllEnemies();
            Play.Run("wait 3");
            GameObject exit = GameObject.FindGameObjectWithTag("LevelExit");
            Player.transform.position = exit.transform.position;
            Play.Run("wait 4.2");
            // After 4.2 s on the exit, one smoke instance is active, the vanish sound has played,
            // and the helicopter stays hidden, unlike in the default level's exit test above.
            Assert.Equal(1, SpawnedCount("Ninja Smoke"));
            Assert.Contains(SoundManager.PlayedSFX, c => c.name == "Ninja Vanish");
            Assert.False(exit.GetComponent<LevelExit>().Get<GameObject>("helicopter").activeSelf);
            Play.Run("wait 1");
            // A second later every renderer under the player, inactive ones included, is off, and
            // the camera follows the exit.
            Assert.All(Player.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
            Assert.Equal(exit.transform, Camera.main.GetComponent<CameraController>().target);
            // Without max ego the level complete screen moves straight on to the next scene.
            RunUntil(() => Scene == Scenes.NextLevel, 15f);
            Assert.Equal(Scenes.NextLevel, Scene);
        }

        // With five upgrades owned (two of them through the calls their cards make), the offer can only hold the other three.
        [Fact]
        public void UpgradeOfferSkipsOwnedUpgrades()
        {
            Play.ToLevel();
            // Three upgrades are owned here by setting their flags.
            Gm.upgrade_RegenHP = true;
            Gm.upgrade_MovementSpeed = true;
            Gm.upgrade_ItchyTriggerFinger = true;
            Player.GetComponent<Health>().CallPlayerHealthIncrease();
            Gm.UpdateMaxAmmoUpgrade();
            Gm.IncrementEgo(Gm.egoToNextLevel);
            // The level complete screen is opened by a direct call rather than by reaching an
            // exit.
            Ui.LevelCompleteUI();
            RunUntil(() => Ui.Get<GameObject>("upgradePanel").activeSelf, 10f);

            // OrderBy sorts by enum value, so the expected array must list the upgrades in
            // ascending upgradeType value.
            var offered = OfferedUpgrades().Select(u => u.upgrade).OrderBy(u => u);
            Assert.Equal(new[] { UpgradeObject.upgradeType.IncreaseAccuracy, UpgradeObject.upgradeType.SlowEnemyProjectiles, UpgradeObject.upgradeType.IncreaseFireRate }, offered);
        }

        // Flags owned from the title on; the zero factor of fire rate is meant and left out.
        [Fact]
        public void UpgradeEffectsChangePlay()
        {
            // The flags are set at the title screen, so the level is loaded with them already on.
            Play.Start();
            Gm.upgrade_IncreaseMaxHP = true;
            Gm.upgrade_MovementSpeed = true;
            Gm.upgrade_ItchyTriggerFinger = true;
            Gm.upgrade_IncreaseAccuracy = true;
            Gm.upgrade_SlowEnemyProjectiles = true;
            Gm.upgrade_RegenHP = true;
            // With the chance at 100, the kill below is expected to heal.
            Gm.regenHealthUpgradeChance = 100;
            // Reaches the level by clicking Play and then the Soldier character.
            Play.Run("wait 6", "click Play", "wait 1", "click Soldier", "wait 2");
            RunUntil(() => !Gm.gameplayFrozen, 12f);
            PlayerController pc = Player.GetComponent<PlayerController>();
            Health health = Player.GetComponent<Health>();
            // startingHealth must exceed the player's current health by exactly
            // upgradeHealthBonus.
            Assert.Equal(health.currentHealth + Gm.upgradeHealthBonus, health.startingHealth);
            int maxPlasma = Gm.ammoMaxPlasma, maxGunPowder = Gm.ammoMaxGunPowder;
            // Calling UpdateMaxAmmoUpgrade here must raise both ammo maximums.
            Gm.UpdateMaxAmmoUpgrade();
            Assert.True(Gm.ammoMaxPlasma > maxPlasma && Gm.ammoMaxGunPowder > maxGunPowder);

            Play.Run("axis Move Horizontal 1", "wait 0.2");
            // After 0.2 s of holding right, moveDirection's length must equal moveSpeed times
            // movementUpgradeMultiplier to 3 decimals; e.g. 6 × 1.25 = 7.5.
            Assert.Equal(pc.Get<float>("moveSpeed") * pc.Get<float>("movementUpgradeMultiplier"), pc.Get<Vector3>("moveDirection").magnitude, 3);
            Play.Run("axis Move Horizontal 0", "wait 0.1");

            // A single-shot gun keeps firing while held, within the unwidened spread
            Weapon gun = pc.currentActiveWeapon;
            // The gun is switched to single shot, yet the held button must keep it firing.
            gun.fireRate = Weapon.fireType.Single;
            Transform muzzle = gun.Get<Transform>("fireTransform");
            int ammo = Gm.ammoGunPowder;
            float widest = 0f;
            Play.Run("hold Fire");
            for (int i = 0; i < 50; i++)
            {
                Host.Frame();
                // Folds the yaw difference into -180..180 before taking its size; e.g. 359°
                // against 1° gives (358 + 540) % 360 - 180 = -2, so 2°.
                widest = Mathf.Max(widest, Mathf.Abs((muzzle.eulerAngles.y - pc.fireRefernece.eulerAngles.y + 540f) % 360f - 180f));
            }
            Play.Run("release Fire");
            // More than three shots' worth of gunpowder must be spent over the 50 frames.
            Assert.True(ammo - Gm.ammoGunPowder > 3 * gun.Get<int>("fireAmmoCost"));
            // No shot may stray past fireSpread, with 0.01° of slack.
            Assert.True(widest <= gun.Get<float>("fireSpread") + 0.01f);

            health.TakeDamage(1);
            int hurt = health.currentHealth;
            // Takes the first enemy that is not yet dead; 100 damage is expected to kill it.
            GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy").First(e => !e.GetComponent<Health>().alreadyDead);
            enemy.GetComponent<Health>().TakeDamage(100);
            Play.Run("wait 0.1");
            // That kill must restore exactly the one point lost.
            Assert.Equal(hurt + 1, health.currentHealth);

            // An enemy shot leaves at the slowed force
            GameObject runner = Object.Instantiate(Prefabs.Get("Runner"), Player.transform.position + new Vector3(0f, 0f, 4f), Quaternion.Euler(0f, 180f, 0f));
            // One 0.02 s step lets the new runner run its first frame before ApproachedRanged is
            // called directly.
            Play.Run("wait 0.02");
            runner.GetComponent<EnemyController>().ApproachedRanged();
            Rigidbody shot = Object.FindObjectsOfType<ProjectileBase>().First(p => p.CompareTag("EnemyProjectile")).GetComponent<Rigidbody>();
            // The expected speed is fireForce × 0.7 ÷ the shot's mass, to 3 decimals; e.g. a force
            // of 10 on a 0.5 mass shot gives 14.
            Assert.Equal(runner.GetComponent<EnemyController>().Get<float>("fireForce") * 0.7f / shot.mass, shot.velocity.magnitude, 3);
        }

        [Fact]
        public void PlayerDeathShowsGameOverWithRetryAndMainMenu()
        {
            Play.ToLevel();
            Health health = Player.GetComponent<Health>();
            health.TakeDamage(health.currentHealth);
            // 4.5 s after a lethal hit the game over screen is up and lists its two controls.
            string over = Play.Run("wait 4.5", "show");
            Assert.True(Gm.playerIsDead);
            Assert.Contains("Game Over", over);
            Assert.Contains("controls: Retry, Main Menu", over);

            // Retry reloads the level scene, so the player's Health is looked up again on the new
            // player.
            Play.Run("click Retry", "wait 1");
            Assert.Equal(Scenes.Level, Scene);
            health = Player.GetComponent<Health>();
            Assert.False(Gm.playerIsDead);
            Assert.DoesNotContain("Game Over", Play.Run("show"));

            // The second death comes only after play is no longer frozen.
            RunUntil(() => !Gm.gameplayFrozen, 12f);
            health.TakeDamage(health.currentHealth);
            Play.Run("wait 4.5", "click Main Menu", "wait 1");
            Assert.Equal(Scenes.Title, Scene);
        }

        [Fact]
        public void PauseFreezesPlayAndOffersResumeAndQuit()
        {
            Play.ToLevel();
            Rigidbody body = Player.GetComponent<Rigidbody>();
            // Only animators enabled before the pause are tracked, so ones that were already off
            // are not expected to come on at resume.
            Animator[] animators = Object.FindObjectsOfType<Animator>().Where(a => a.enabled).ToArray();
            string paused = Play.Run("press Pause", "wait 0.2", "show");
            Assert.True(Gm.gamePaused);
            Assert.Contains("Pause Menu", paused);
            // Pausing makes the player's body kinematic and turns those animators off; Resume
            // undoes both.
            Assert.True(body.isKinematic);
            Assert.All(animators, a => Assert.False(a.enabled));

            Play.Run("click Resume", "wait 0.3");
            Assert.False(Gm.gamePaused);
            Assert.False(body.isKinematic);
            Assert.All(animators, a => Assert.True(a.enabled));
            Assert.DoesNotContain("Pause Menu", Play.Run("show"));

            Play.Run("press Pause", "wait 0.2", "click Quit", "wait 0.3");
            Assert.Contains("Quit Confirmation", Play.Run("show"));
            // While the quit confirmation is open, Resume cannot be clicked, and the Run output
            // reports this.
            Assert.Contains("Resume is not clickable", Play.Run("click Resume"));
            Play.Run("click No", "wait 0.3");
            Assert.DoesNotContain("Quit Confirmation", Play.Run("show"));
            // Answering Yes returns to the title scene and clears the pause flag.
            Play.Run("click Quit", "wait 0.3", "click Yes", "wait 1");
            Assert.Equal(Scenes.Title, Scene);
            Assert.False(Gm.gamePaused);
        }

        static Rigidbody MovingBody(Vector3 velocity)
        {
            // Makes a body with no gravity, a set velocity and a CachePauseVelocity component,
            // added to the running level.
            GameObject go = new GameObject("Drifter");
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.velocity = velocity;
            go.AddComponent<CachePauseVelocity>();
            return rb;
        }

        // A second pause stores the velocity of that moment; a body that joins while paused is left as it is.
        [Fact]
        public void PauseStoresAndRestoresVelocities()
        {
            Play.ToLevel();
            LevelManager level = Object.FindObjectOfType<LevelManager>();
            Rigidbody first = MovingBody(new Vector3(1f, 0f, 0f));
            Play.Run("wait 0.1", "press Pause", "wait 0.3");
            // While paused the body is stopped; the next press restores exactly (1, 0, 0).
            Assert.Equal(Vector3.zero, first.velocity);
            Play.Run("press Pause", "wait 0.3");
            Assert.Equal(new Vector3(1f, 0f, 0f), first.velocity);

            // The velocity is changed between pauses, so the second pause must store (0, 0, 2),
            // not the first value.
            first.velocity = new Vector3(0f, 0f, 2f);
            Play.Run("press Pause", "wait 0.3");
            Rigidbody late = MovingBody(new Vector3(3f, 0f, 0f));
            // The late body is still added to activePauseRigidbodies, and the resume must not put
            // exception text in the Run output.
            Assert.Contains(late, level.activePauseRigidbodies);
            string resumed = Play.Run("press Pause");
            Assert.DoesNotContain("Exception", resumed);
            Assert.Equal(new Vector3(0f, 0f, 2f), first.velocity);
            Assert.Equal(new Vector3(3f, 0f, 0f), late.velocity);
        }

        [Fact]
        public void RetryResetsUpgradesAndCarriedState()
        {
            Play.ToLevel();
            // Ego to the next rank, a raised ammo maximum, every upgrade_ flag on, an extra weapon
            // index and a low carried health: Restart must undo all of these.
            Gm.IncrementEgo(Gm.egoToNextLevel);
            int maxPlasma = Gm.ammoMaxPlasma;
            Gm.UpdateMaxAmmoUpgrade();
            // Sets every public field whose name starts with upgrade_, so a new flag is covered
            // without changing the test.
            foreach (var f in typeof(GlobalManager).GetFields().Where(f => f.Name.StartsWith("upgrade_"))) f.SetValue(Gm, true);
            Gm.currentWeaponsIndex.Add(2);
            Gm.lastCurrentPlayerHealth = 3;
            Play.Run("press Pause", "wait 0.3", "click Restart", "wait 1");

            Assert.Equal(Scenes.Level, Scene);
            // Each upgrade_ field must be a bool, or the cast throws.
            Assert.All(typeof(GlobalManager).GetFields().Where(f => f.Name.StartsWith("upgrade_")), f => Assert.False((bool)f.GetValue(Gm)));
            Assert.Empty(Gm.currentWeaponsIndex);
            Assert.Equal(maxPlasma, Gm.ammoMaxPlasma);
            Assert.Equal(1, Gm.currentPlayerLevel);
            // After 1.5 s the player holds the soldier's starting weapon again, matched by name,
            // at full health.
            Play.Run("wait 1.5");
            PlayerController pc = Player.GetComponent<PlayerController>();
            Assert.Equal(pc.Get<GameObject>("soldierStartingWeapon").GetComponent<Weapon>().weaponName, pc.currentActiveWeapon.weaponName);
            Health health = Player.GetComponent<Health>();
            Assert.Equal(health.startingHealth, health.currentHealth);
        }

        [Fact]
        public void AmbientEffectsScrollTheLevelAndFadeCover()
        {
            Play.ToLevel();
            ScrollTexture water = Object.FindObjectOfType<ScrollTexture>();
            Material surface = water.GetComponent<Renderer>().material;
            string texture = water.Get<string>("textureName");
            Vector2 offset = surface.GetTextureOffset(texture);
            ScrollDirectionalLight sun = Object.FindObjectOfType<ScrollDirectionalLight>();
            Vector3 sunAt = sun.transform.position;
            Play.Run("wait 1");
            // One second of waiting must equal 50 steps of scrollSpeed, that is 0.02 s frames. The
            // Vector2 difference is cast to Vector3 only to take its length.
            Assert.True(((Vector3)(offset + 50 * water.Get<Vector2>("scrollSpeed") - surface.GetTextureOffset(texture))).magnitude < 1e-4f);
            // The light's position must likewise move by 50 times its scrollSpeed, within 0.001.
            Assert.True(Vector3.Distance(sunAt + 50 * sun.Get<Vector3>("scrollSpeed"), sun.transform.position) < 1e-3f);

            // A cover placed just ahead of the player: turned at random, and its glass fades while the player is inside its trigger
            GameObject cover = Object.Instantiate(Prefabs.Get("Cover"), Player.transform.position + new Vector3(0f, 0f, 1.8f), Quaternion.identity);
            Assert.True(cover.isStatic);
            Assert.NotEqual(0f, cover.transform.eulerAngles.y);
            // materialIndex picks the glass out of the renderer's materials.
            Material glass = cover.GetComponentInChildren<Renderer>().materials[cover.GetComponent<CoverAlpha>().Get<int>("materialIndex")];
            Color clear = glass.color;
            Play.Run("wait 0.6");
            // With the player 1.8 units away inside the trigger, the glass is fully transparent
            // after 0.6 s.
            Assert.Equal(0f, glass.color.a);
            // Moving the cover 20 units off takes the player out of the trigger, and a tenth of a
            // second later the glass has its first color back.
            cover.transform.position += new Vector3(0f, 0f, 20f);
            Play.Run("wait 0.1");
            Assert.Equal(clear, glass.color);
        }

        static float Turned(Quaternion a, Quaternion b)
        {
            // Angle between two rotations in degrees, 2·acos(|dot|). The abs treats q and -q as
            // the same turn, and the cap at 1 keeps a rounded-up dot from giving NaN; e.g.
            // identity against a 90° turn about y has dot cos 45° ≈ 0.707, so 2 × 45° = 90°.
            return 2f * (float)System.Math.Acos(Mathf.Min(1f, Mathf.Abs(Quaternion.Dot(a, b)))) * Mathf.Rad2Deg;
        }

        [Fact]
        public void EnemyDeathLeavesGibsDecalOrbAndPopups()
        {
            Play.ToLevel();
            Vector3 me = Player.transform.position;
            // The dead enemy is the one farthest from the player.
            Health enemy = GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Health>())
                .OrderByDescending(h => Vector3.Distance(h.transform.position, me)).First();
            enemy.TakeDamage(enemy.currentHealth);
            Play.Run("wait 0.1");
            // There must be one despawning body part for each entry in the enemy's bodyParts.
            Assert.Equal(enemy.Get<GameObject[]>("bodyParts").Length, Object.FindObjectsOfType<BodyPartDespawn>().Length);
            Decal decal = Object.FindObjectOfType<Decal>();
            IdleRotate spin = Object.FindObjectOfType<IdleRotate>();
            Transform orb = spin.transform;
            Quaternion orbTurn = orb.localRotation;
            Play.Run("wait 1");
            // After a second the decal lies at height 0 with an x scale between 2 and 5.
            Assert.Equal(0f, decal.transform.position.y, 3);
            Assert.InRange(decal.transform.localScale.x, 2f, 5f);
            // The orb must turn rotateSpeed degrees in that one second, compared to whole degrees.
            Assert.Equal(spin.Get<float>("rotateSpeed") * 1f, Turned(orbTurn, orb.localRotation), 0);

            // Collecting ammo pops its amount up over the pickup, then the popup goes
            PoolManager.Pools["PoolManager"].Spawn(Prefabs.Get("Plasma Ammo"), me, Quaternion.identity);
            Assert.Contains("Popup Text: Plasma + ", Play.Run("wait 0.5", "show"));
            // The popup shows after 0.5 s and is gone 2.5 s later.
            Assert.DoesNotContain("Popup Text", Play.Run("wait 2.5", "show"));
            Play.Run("wait 3");
            // About 7.1 s after the kill, every body part has despawned.
            Assert.Empty(Object.FindObjectsOfType<BodyPartDespawn>());
        }

        [Fact]
        public void DialogWindowCameraOverrideAndForcedZoom()
        {
            Play.ToLevel();
            GameObject window = Ui.Get<GameObject>("dialogWindow");
            Ui.ShowDialogWindow();
            Play.Run("wait 0.6");
            // After 0.6 s the window is open at full scale.
            Assert.True(window.activeSelf);
            Assert.Equal(Vector3.one, window.transform.localScale);
            Ui.TypeDialogMessage("Incoming!");
            Play.Run("wait 0.1");
            Assert.DoesNotContain("Dialog Text: Incoming!", Play.Run("show"));
            // The message types out over time: it is incomplete 0.1 s after TypeDialogMessage and
            // complete by 0.3 s.
            Assert.Contains("Dialog Text: Incoming!", Play.Run("wait 0.2", "show"));
            Ui.HideDialogWindow();
            Play.Run("wait 0.8");
            // After hiding starts, the window is inactive within 0.8 s.
            Assert.False(window.activeSelf);

            CameraController cam = Camera.main.GetComponent<CameraController>();
            Transform shot = new GameObject("Shot").transform;
            shot.position = new Vector3(5f, 20f, 5f);
            // Overrides the camera toward a point 20 units up, with 5 as the second argument;
            // after 3 s the camera sits on that point.
            cam.CameraOverride(shot, 5f);
            Play.Run("wait 3");
            Assert.True(Vector3.Distance(shot.position, cam.transform.position) < 0.01f);

            // The override flag is cleared by hand before the zoom is tested.
            cam.cameraOverride = false;
            cam.ToggleForceMaxZoom(true);
            Play.Run("wait 0.1");
            // Forced max zoom puts the target offset's height exactly at maxZoom; turning it off
            // brings it back below.
            Assert.Equal(cam.maxZoom, cam.targetOffset.y);
            cam.ToggleForceMaxZoom(false);
            Play.Run("wait 0.1");
            Assert.True(cam.targetOffset.y < cam.maxZoom);
        }
    }
}
