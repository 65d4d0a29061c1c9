/*
 * Drives the game through xUnit tests that place enemies, shots and pickups in a level, advance
 * play and then check health, live objects, GlobalManager counters and the text screen. Each test
 * begins with ToQuietLevel, so the only enemies are the ones it spawns. Spawn and Fire draw
 * prefabs from the "PoolManager" pool, Wait advances play through Play.Run, and Live counts
 * objects by their clone name. Expected values are mostly read from prefabs and components at run
 * time, and damage falloff is recomputed from measured distances.
 */
using System.Globalization;
using System.Linq;
using Example;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Projectiles, enemy AI, elite waves, damage and death, pickups, ego and combo.
    public class CombatTests
    {
        /// <summary>
        /// Every level load here uses this one seed, so each test starts from the same level setup.
        /// </summary>
        const int Seed = 3;

        // A level whose tiles queue no enemies, so only the ones placed here act
        static void ToQuietLevel()
        {
            // The spawn chance is changed inside the callback handed to ToLevel, not after ToLevel
            // returns; -1000 is the value that keeps the tile spawners from queuing enemies.
            Play.ToLevel("Soldier", Seed, () => EnemyTileSpawner.spawnChance = -1000);
        }

        /// <summary>
        /// Takes the object from the shared pool, at the given spot with no rotation, rather than
        /// creating it with Object.Instantiate.
        /// </summary>
        static Transform Spawn(string prefab, Vector3 at)
        {
            return PoolManager.Pools["PoolManager"].Spawn(Prefabs.Get(prefab), at, Quaternion.identity);
        }

        static void Wait(float seconds)
        {
            // The invariant culture makes 0.5 go out as "wait 0.5" even where the system culture
            // would write "0,5".
            Play.Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));
        }

        static Health Player()
        {
            // Tests use this Health both for health checks and, through its transform, for the
            // player's position.
            return GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
        }

        static int Live(string prefab)
        {
            // Matches by name over every Transform found, wherever it sits in the hierarchy; e.g.
            // Live("Blackhole") counts objects named "Blackhole(Clone)".
            return Object.FindObjectsOfType<Transform>().Count(t => t.name == prefab + "(Clone)");
        }

        /// <summary>
        /// Damage is set on ProjectileBase before the velocity is set, and defaults to 1. The
        /// Rigidbody is returned so the caller can follow the shot and reach its other components.
        /// </summary>
        static Rigidbody Fire(string prefab, Vector3 at, Vector3 velocity, int damage = 1)
        {
            Transform shot = Spawn(prefab, at);
            shot.GetComponent<ProjectileBase>().damage = damage;
            Rigidbody rb = shot.GetComponent<Rigidbody>();
            rb.velocity = velocity;
            return rb;
        }

        [Fact]
        public void ProjectilesHitAndBlackHolesSwallowEnemies()
        {
            ToQuietLevel();
            // This grunt stands in the bullet's lane at x 15. The second stands 10 units over at x
            // 25, where the black hole is opened.
            Health shot = Spawn("Grunt", new Vector3(15f, 0f, 25f)).GetComponent<Health>();
            Health pulled = Spawn("Grunt", new Vector3(25f, 0f, 25f)).GetComponent<Health>();
            Wait(1f);
            int before = shot.currentHealth;

            // Fired from z 21 toward the grunt at z 25 at 30 units per second, the bullet covers
            // the 4 units in about 0.13 s, well inside the half-second wait. Exactly 2 must come
            // off.
            Rigidbody bullet = Fire("Bullet", new Vector3(15f, 1f, 21f), new Vector3(0f, 0f, 30f), 2);
            Wait(0.5f);
            Assert.Equal(before - 2, shot.currentHealth);
            // A bullet that has hit must end up inactive, not merely stopped.
            Assert.False(bullet.gameObject.activeSelf);

            // The ball opens a black hole where it stops; the hole implodes on what it holds
            Fire("Blackhole Ball", new Vector3(23f, 1f, 25f), Vector3.zero);
            Wait(1f);
            // No hole one second after the ball is fired, one after two, so the hole opens between
            // those marks, two units from the grunt at x 25.
            Assert.Equal(0, Live("Blackhole"));
            Wait(1f);
            Assert.Equal(1, Live("Blackhole"));
            // blackholeDeath marks the grunt as caught by the hole while it is still alive.
            Assert.True(pulled.GetComponent<EnemyController>().blackholeDeath);
            // About 2.5 s later the implosion is over: the grunt is dead and the hole is gone.
            Wait(2.5f);
            Assert.True(pulled.alreadyDead);
            Assert.Equal(0, Live("Blackhole"));
        }

        // The glob passes over its target in the air: only the range check can burst it there
        [Fact]
        public void AcidGlobsBurstOverTheirTargetAndBurnThePlayer()
        {
            ToQuietLevel();
            Health player = Player();
            // The target lies 2 units to the player's side, so the burst is checked beside the
            // player and not on them.
            Vector3 target = player.transform.position + new Vector3(2f, 0f, 0f);
            // Launched 6 units short of the target and 1 unit up at 12 units per second along z,
            // the glob is over the target after about 0.5 s.
            Rigidbody glob = Fire("Acid Glob", target + new Vector3(0f, 1f, -6f), new Vector3(0f, 0f, 12f));
            // The test sets the target position by hand because no enemy fired this glob.
            glob.GetComponent<ProjectileBase>().poolSpawnPosition = target;
            Wait(1f);
            Assert.False(glob.gameObject.activeSelf);
            // Single() also asserts that exactly one acid pool exists.
            Transform pool = Object.FindObjectsOfType<AcidPool>().Single().transform;
            Assert.True(Vector3.Distance(pool.position, target) < 1.5f);
            Wait(1f);
            // After a further second near the pool, 2 units from the player, the player must have
            // lost health.
            Assert.True(player.currentHealth < player.startingHealth);
        }

        [Fact]
        public void RocketBlastsFallOffWithDistance()
        {
            ToQuietLevel();
            Vector3 impact = new Vector3(15f, 0f, 25f);
            // The grunts stand 1.2, 2.2 and 3.2 units from the impact point, so they can fall into
            // different falloff bands.
            Health[] grunts =
            {
                Spawn("Grunt", impact + new Vector3(1.2f, 0f, 0f)).GetComponent<Health>(),
                Spawn("Grunt", impact + new Vector3(0f, 0f, 2.2f)).GetComponent<Health>(),
                Spawn("Grunt", impact + new Vector3(-3.2f, 0f, 0f)).GetComponent<Health>(),
            };
            Wait(1f);
            int[] before = grunts.Select(g => g.currentHealth).ToArray();
            // Where they stood when the blast came, before it moves them
            Vector3[] stood = grunts.Select(g => g.transform.position).ToArray();
            // The elite soldier's rocket: falloff leaves at least 1 of its damage
            int damage = Prefabs.Get("Elite Soldier").GetComponent<EnemyController>().Get<int>("projectileMeleeDamage");
            // Dropped from 1.5 units above the impact point at 10 units per second downward, the
            // rocket reaches the ground in about 0.15 s.
            Rigidbody rocket = Fire("Enemy Rocket", impact + new Vector3(0f, 1.5f, 0f), new Vector3(0f, -10f, 0f), damage);
            // The band edges below come from this rocket's explosionRadius.
            float radius = rocket.GetComponent<ProjectileBase>().Get<float>("explosionRadius");
            Wait(0.5f);
            // The spent rocket waits hidden where it burst
            Assert.False(rocket.GetComponent<Collider>().enabled);
            // Distances are measured from where the rocket now rests, not from the drop point.
            Vector3 at = rocket.transform.position;
            for (int i = 0; i < grunts.Length; i++)
            {
                float dist = Vector3.Distance(at, stood[i]);
                // Beyond radius/1.5 a grunt takes damage minus 3, beyond radius/2.5 damage minus
                // 2, and nearer it takes full damage. E.g. with radius 6 and damage 5 the edges
                // are 4 and 2.4, so grunts 4.5, 3 and 1.2 away lose 2, 3 and 5.
                int expected = dist > radius / 1.5f ? damage - 3 : dist > radius / 2.5f ? damage - 2 : damage;
                Assert.Equal(expected, before[i] - grunts[i].currentHealth);
                Assert.True(expected > 0);
            }
        }

        [Fact]
        public void EnemiesSpotChaseAndHurtThePlayer()
        {
            ToQuietLevel();
            Health player = Player();
            // The first grunt is 8 units from the player. The wanderer is 30 units off on both
            // axes, about 42 units away.
            EnemyController grunt = Spawn("Grunt", player.transform.position + new Vector3(0f, 0f, 8f)).GetComponent<EnemyController>();
            Transform wanderer = Spawn("Grunt", player.transform.position + new Vector3(30f, 0f, 30f));
            Vector3 home = wanderer.position;
            // A fresh enemy stays inert for a while after its drop-in
            Wait(8.5f);
            // After 8.5 s the near grunt has done no harm and still cannot move.
            Assert.Equal(player.startingHealth, player.currentHealth);
            Assert.False(grunt.enemyCanMove);
            // Its wake-up and a first step aside take a random while, then it closes in and hurts
            for (int i = 0; i < 150 && player.currentHealth == player.startingHealth; i++) Host.Frame();
            Assert.Equal(EnemyController.state.Attacking, grunt.enemyState);
            Assert.True(grunt.enemySight.playerInTrigger);
            // Closer than 2 units means it has walked in from 8.
            Assert.True(Vector3.Distance(grunt.transform.position, player.transform.position) < 2f);
            Assert.True(player.currentHealth < player.startingHealth);

            // One out of sight walks to each point it picks near its start and waits there
            float farthest = 0f;
            // Over 400 frames, keeps the wanderer's greatest distance from where it spawned.
            for (int i = 0; i < 400; i++)
            {
                Host.Frame();
                farthest = Mathf.Max(farthest, Vector3.Distance(home, wanderer.position));
            }
            Assert.True(farthest > 0.5f);
            // The greatest distance must exceed half a unit and stay under wanderRange.y plus one
            // unit of slack; e.g. with wanderRange.y at 4 it must fall between 0.5 and 5.
            Assert.True(farthest < wanderer.GetComponent<EnemyController>().Get<Vector2>("wanderRange").y + 1f);
        }

        // A charge aims at where the player stood when it began and ends on reaching that spot
        [Fact]
        public void ChargersStopWhereThePlayerStoodWhenTheChargeBegan()
        {
            ToQuietLevel();
            Transform player = Player().transform;
            // The charger starts 7 units from the player. target records where the player stands
            // before any charge.
            Rigidbody charger = Spawn("Charger", player.position + new Vector3(0f, 0f, 7f)).GetComponent<Rigidbody>();
            Vector3 target = player.position;
            // Frames run until the charger reaches 20 units per second, capped at 1000; that speed
            // is taken as the sign that the charge has begun.
            for (int i = 0; i < 1000 && charger.velocity.magnitude < 20f; i++) Host.Frame();
            Assert.True(charger.velocity.magnitude >= 20f);
            // The player moves 8 units aside once the charge is under way, so a charger that
            // followed the player would miss the old spot.
            player.position += new Vector3(8f, 0f, 0f);
            Wait(0.6f);
            // y is zeroed so only the offset along the ground is measured.
            Vector3 flat = charger.transform.position - target;
            flat.y = 0f;
            Assert.True(flat.magnitude <= 1f);
            // Under 0.1 units per second counts as stopped.
            Assert.True(charger.velocity.magnitude < 0.1f);
        }

        [Fact]
        public void RunnersFleeAndShootThePlayerInSight()
        {
            ToQuietLevel();
            Health player = Player();
            // The runner starts 6 units from the player.
            Transform runner = Spawn("Runner", player.transform.position + new Vector3(0f, 0f, 6f));
            // These 9 s outlast the 8.5 s a fresh grunt stayed inert in the test above, and only
            // then is the baseline distance taken.
            Wait(9f);
            float start = Vector3.Distance(runner.position, player.transform.position);
            Wait(1.5f);
            // In the next 1.5 s it must widen the gap by more than a unit and still hurt the
            // player.
            Assert.True(Vector3.Distance(runner.position, player.transform.position) > start + 1f);
            Assert.True(player.currentHealth < player.startingHealth);
        }

        [Fact]
        public void EliteWavesDropInAtTheirTime()
        {
            ToQuietLevel();
            LevelManager level = Object.FindObjectOfType<LevelManager>();
            // The scene's wave comes 40 s in; brought forward to keep the test short
            level.Set("eliteWaveSpawnTimes", new[] { 3f });
            // Only the first wave's size is read, to match the single spawn time set above.
            int wave = level.Get<int[]>("elitesToSpawnForWave")[0];
            int count = GlobalManager.instance.levelEnemyCount;
            // At 2.9 s, just before the 3 s mark, no enemy has arrived and the level's enemy count
            // is unchanged.
            Wait(2.9f);
            Assert.Equal(count, GlobalManager.instance.levelEnemyCount);
            Assert.Empty(Object.FindObjectsOfType<EnemyController>());
            // By 3.4 s the whole wave is in: the count rises by the wave's size, and every
            // EnemyController found is named as an elite.
            Wait(0.5f);
            Assert.Equal(count + wave, GlobalManager.instance.levelEnemyCount);
            EnemyController[] elites = Object.FindObjectsOfType<EnemyController>();
            Assert.Equal(wave, elites.Length);
            Assert.All(elites, e => Assert.StartsWith("Elite", e.name));
            // Five seconds later every elite can move, and the number of enemy controllers still
            // equals the wave's size.
            Wait(5f);
            Assert.All(elites, e => Assert.True(e.enemyCanMove));
            Assert.Equal(wave, Object.FindObjectsOfType<EnemyController>().Length);
        }

        [Fact]
        public void KilledEnemiesBurstIntoGibsDecalsAndDrops()
        {
            ToQuietLevel();
            Health mother = Spawn("Slug Mother", new Vector3(15f, 0f, 25f)).GetComponent<Health>();
            Wait(1f);
            int count = GlobalManager.instance.levelEnemyCount;
            // The bullet carries exactly the mother's remaining health, so one hit kills it.
            Fire("Bullet", new Vector3(15f, 1f, 21f), new Vector3(0f, 0f, 30f), mother.currentHealth);
            Wait(0.5f);
            Assert.True(mother.alreadyDead);
            Assert.Equal(count - 1, GlobalManager.instance.levelEnemyCount);
            // Three gibs in all across the head, arm and leg kinds, one decal of either kind, and
            // eight ego orbs.
            Assert.Equal(3, Live("Gib Head") + Live("Gib Arm") + Live("Gib Leg"));
            Assert.Equal(1, Live("Blood Decal") + Live("Goo Decal"));
            Assert.Equal(8, Object.FindObjectsOfType<Pickup_Ego>().Length);
            // The mother's slug drop is started like the other drops
            Assert.True(Live("Mini Slug") > 0);
        }

        // A barrel left at one health burns for a while, then blows up; the blast weakens in bands
        [Fact]
        public void BurningBarrelsExplodeWithDamageFallingOffByDistance()
        {
            ToQuietLevel();
            Vector3 at = new Vector3(15f, 0f, 25f);
            Health barrel = Spawn("Barrel", at + new Vector3(0f, 0.8f, 0f)).GetComponent<Health>();
            // The grunts stand 1.5, 4.3 and 6.5 units from the barrel's base point.
            Health[] grunts =
            {
                Spawn("Grunt", at + new Vector3(1.5f, 0f, 0f)).GetComponent<Health>(),
                Spawn("Grunt", at + new Vector3(0f, 0f, 4.3f)).GetComponent<Health>(),
                Spawn("Grunt", at + new Vector3(-6.5f, 0f, 0f)).GetComponent<Health>(),
            };
            Wait(1f);
            int[] before = grunts.Select(g => g.currentHealth).ToArray();
            // Where they stood when the blast came, before it moves them
            Vector3[] stood = grunts.Select(g => g.transform.position).ToArray();
            // The loop below measures distances from these positions.
            Vector3[] spots = grunts.Select(g => g.transform.position).ToArray();
            // Damage of currentHealth - 1 leaves exactly one health; e.g. 10 health takes 9.
            barrel.TakeDamage(barrel.currentHealth - 1);
            Wait(2.9f);
            Assert.False(barrel.alreadyDead);
            Wait(0.5f);
            // Still standing at 2.9 s and dead by 3.4 s, so the barrel goes off about three
            // seconds after the hit.
            Assert.True(barrel.alreadyDead);
            // The radius is read from the Explosion prefab, not from the barrel.
            float radius = Prefabs.Get("Explosion").GetComponent<Explosion>().Get<float>("explosionRadius");
            for (int i = 0; i < grunts.Length; i++)
            {
                float dist = Vector3.Distance(barrel.transform.position, spots[i]);
                // Against a base of 8, a grunt loses 3 beyond radius/1.5, 5 beyond radius/2.5 and
                // the full 8 nearer in. E.g. radius 7.5 gives edges 5 and 3, so grunts at 1.5, 4.3
                // and 6.5 lose 8, 5 and 3.
                int expected = dist > radius / 1.5f ? 8 - 5 : dist > radius / 2.5f ? 8 - 3 : 8;
                Assert.Equal(expected, before[i] - grunts[i].currentHealth);
            }
        }

        [Fact]
        public void PickupsAreDrawnInAndCollectedWithAPopup()
        {
            ToQuietLevel();
            Transform player = Player().transform;
            int plasma = GlobalManager.instance.ammoPlasma;
            // The ammo lies 4 units to the player's side, half a unit up.
            Transform ammo = Spawn("Plasma Ammo", player.position + new Vector3(-4f, 0.5f, 0f));
            int gain = ammo.GetComponent<Pickup_Ammo>().Get<int>("ammoIncrease");
            Wait(0.1f);
            // Within 0.1 s the pickup is already being drawn toward the player.
            Assert.True(ammo.GetComponent<Pickup_Ammo>().moveToPlayer);
            Wait(1.5f);
            // 1.5 s later it is collected: inactive, with plasma up by exactly ammoIncrease.
            Assert.False(ammo.gameObject.activeSelf);
            Assert.Equal(plasma + gain, GlobalManager.instance.ammoPlasma);
            // "show" returns the screen as text, and the asserts below look for lines in it.
            string screen = Play.Run("show");
            Assert.Contains("Popup Text: Plasma + " + gain, screen);
            // The popup lies flat, its face turned to the camera looking down on it
            Transform popup = Object.FindObjectOfType<WorldSpaceHandler>().transform;
            // A positive dot product means the popup's forward and the camera's forward are less
            // than 90° apart.
            Assert.True(Vector3.Dot(popup.forward, Camera.main.transform.forward) > 0f);
            // The ammo display reads current and maximum plasma as "Plasma: current / max".
            Assert.Contains("Plasma: " + GlobalManager.instance.ammoPlasma + " / " + GlobalManager.instance.ammoMaxPlasma, screen);
        }

        [Fact]
        public void EgoOrbsLeftLyingExpire()
        {
            ToQuietLevel();
            Pickup_Ego orb = Spawn("Ego Orb", new Vector3(15f, 0.5f, 28f)).GetComponent<Pickup_Ego>();
            // The orb is given a worth of 5 before its lifetime is read.
            orb.SpawnEgo(5);
            float life = orb.Get<float>("expirationTimer");
            // Checked half a second on either side of the lifetime: active at life - 0.5, gone at
            // life + 0.5, leaving exactly one fizzle effect.
            Wait(life - 0.5f);
            Assert.True(orb.gameObject.activeSelf);
            Wait(1f);
            Assert.False(orb.gameObject.activeSelf);
            Assert.Equal(1, Live("Ego Fizzle"));
        }

        [Fact]
        public void HealthPacksNeverHealPastTheMaximum()
        {
            ToQuietLevel();
            Health player = Player();
            // The player starts two points below the maximum.
            player.currentHealth = player.startingHealth - 2;
            Spawn("Health Pack", player.transform.position + new Vector3(0f, 0.5f, 0f));
            Wait(0.2f);
            // Health is back at the maximum, and the popup shows + 2, the two points that were
            // missing.
            Assert.Equal(player.startingHealth, player.currentHealth);
            Assert.Contains("Popup Text: Health + 2", Play.Run("show"));
            // 4 s later a second pack, taken at full health, leaves health unchanged and shows the
            // at-max popup instead.
            Wait(4f);
            Spawn("Health Pack", player.transform.position + new Vector3(0f, 0.5f, 0f));
            Wait(0.2f);
            Assert.Equal(player.startingHealth, player.currentHealth);
            string screen = Play.Run("show");
            Assert.Contains("Popup Text: Health at Max", screen);
            Assert.Contains("Health: " + player.startingHealth + " / " + player.startingHealth, screen);
        }

        static void CollectEgo(int worth)
        {
            // Drops an orb of the given worth on the player and lets 0.1 s pass so that it is
            // collected.
            Spawn("Ego Orb", Player().transform.position + new Vector3(0f, 0.5f, 0f)).GetComponent<Pickup_Ego>().SpawnEgo(worth);
            Wait(0.1f);
        }

        [Fact]
        public void EgoDrainsAndCripplesThePlayerWhenGone()
        {
            ToQuietLevel();
            GlobalManager gm = GlobalManager.instance;
            Transform player = Player().transform;
            float ego = gm.currentEgo;
            Wait(2f);
            // Two seconds of drain at egoDrainRate per second, compared to 2 decimal places; e.g.
            // 100 ego at a rate of 1.5 must read 97.
            Assert.Equal(ego - 2f * gm.egoDrainRate, gm.currentEgo, 2);

            // Ego is left near zero; one second later the no-ego warning must show.
            gm.currentEgo = 0.2f;
            Wait(1f);
            Assert.Contains("No Ego Warning", Play.Run("show"));
            Vector3 start = player.position;
            // Holding right for half a second must move the player less than 0.1 units.
            Play.Run("axis Move Horizontal 1", "wait 0.5");
            Assert.True(Vector3.Distance(start, player.position) < 0.1f);

            // Any ego picked up gives the legs back
            CollectEgo(5);
            Assert.DoesNotContain("No Ego Warning", Play.Run("show"));
            // The axis is still held from before, so this extra half second must carry the player
            // more than a unit; only then is it released.
            Play.Run("wait 0.5", "axis Move Horizontal 0");
            Assert.True(Vector3.Distance(start, player.position) > 1f);
        }

        [Fact]
        public void EgoRanksUpAtTheMaximumAndLocksUntilTheNextLevel()
        {
            ToQuietLevel();
            GlobalManager gm = GlobalManager.instance;
            int rank = gm.currentPlayerLevel;
            // Three below the maximum, so an orb worth 5 would overshoot by 2. Ego must stop
            // exactly at egoToNextLevel.
            gm.currentEgo = gm.egoToNextLevel - 3;
            CollectEgo(5);
            Assert.Equal(gm.egoToNextLevel, gm.currentEgo);
            Assert.Equal(rank + 1, gm.currentPlayerLevel);
            string screen = Play.Run("show");
            // The title is indexed by the old rank; e.g. going from rank 1 shows egoRankTitles[1]
            // and "Rank Level: 2".
            Assert.Contains("New Rank: " + gm.egoRankTitles[rank], screen);
            Assert.Contains("Rank Level: " + (rank + 1), screen);

            // Locked at the maximum: no drain, no gain, no second rank-up
            Wait(2f);
            CollectEgo(5);
            Assert.Equal(gm.egoToNextLevel, gm.currentEgo);
            Assert.Equal(rank + 1, gm.currentPlayerLevel);

            // The next level's ego setup lifts the lock
            gm.SetEgoForLevel(gm.egoToNextLevel);
            float ego = gm.currentEgo;
            CollectEgo(5);
            // Once the lock is lifted, an orb worth 5 adds exactly 5, compared to one decimal
            // place.
            Assert.Equal(ego + 5f, gm.currentEgo, 1);
        }

        [Fact]
        public void CombosStartOnRepeatedKillsAndEndAfterTheComboTimer()
        {
            ToQuietLevel();
            GlobalManager gm = GlobalManager.instance;
            float comboTime = gm.comboTimer;
            // Four grunts 4 units apart along z 28, from x 5 to x 17.
            Health[] grunts = Enumerable.Range(0, 4).Select(i => Spawn("Grunt", new Vector3(5f + 4f * i, 0f, 28f)).GetComponent<Health>()).ToArray();
            Wait(1f);
            // Each kill removes all current health, then lets 0.3 s pass.
            System.Action<int> kill = i => { grunts[i].TakeDamage(grunts[i].currentHealth); Wait(0.3f); };

            kill(0);
            kill(1);
            // Two kills count 2 but do not yet turn the combo on; the third kill does.
            Assert.False(gm.comboCounterActive);
            Assert.Equal(2, gm.currentComboCount);
            kill(2);
            Assert.True(gm.comboCounterActive);
            int combo = gm.currentComboCount;
            Assert.Contains("Combo Count: " + combo, Play.Run("show"));

            // Each kill in a combo counts up and restarts the timer
            Wait(comboTime - 2f);
            kill(3);
            Assert.Contains("Combo Count: " + (combo + 1), Play.Run("show"));
            Wait(2f);
            // About comboTime + 0.6 s have passed since the third kill, so the combo is still on
            // only because the fourth kill restarted the timer.
            Assert.True(gm.comboCounterActive);
            Wait(comboTime - 1.5f);
            // About comboTime + 0.8 s after the fourth kill, the timer has run out and the count
            // is back to 0.
            Assert.False(gm.comboCounterActive);
            Assert.Equal(0, gm.currentComboCount);
            Assert.DoesNotContain("Combo Count", Play.Run("show"));
        }
    }
}
