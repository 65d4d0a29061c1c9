// The prefabs the scenes and scripts spawn: effects, popups, gibs, decals, pickups, drop spawners,
// projectiles, weapons, enemies, tile items, tiles and the GlobalManager. Made once per Host.Reset
// inside a scene builder and marked as prefabs, so they never run and outlive scene loads.
using System.Collections.Generic;
using PathologicalGames;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;
using static Example.B;
using Ability = EnemyController.specialAbility;
using Attack = EnemyController.attackType;
using WT = Weapon.weaponType;
using Ammo = Weapon.ammoType;
using Shot = ProjectileBase.projectileType;

namespace Example
{
    public static class Prefabs
    {
        static readonly Dictionary<string, GameObject> all = new Dictionary<string, GameObject>();

        /// <summary>A prefab by name ("GlobalManager", "Bullet", "Grunt", "Katana", ...).</summary>
        public static GameObject Get(string name)
        {
            return all[name];
        }

        public static IEnumerable<string> Names { get { return all.Keys; } }

        public static void Clear()
        {
            all.Clear();
        }

        /// <summary>Builds the library unless it is still there; call from a scene builder.</summary>
        public static void Ensure()
        {
            GameObject gm;
            if (all.TryGetValue("GlobalManager", out gm) && gm != null) return;
            all.Clear();
            Build();
        }

        static GameObject Add(GameObject root)
        {
            all[root.name] = Prefab(root);
            return root;
        }

        static GameObject Effect(string name, float duration = 1f)
        {
            GameObject go = Go(name);
            ParticleSystem.MainModule main = go.Add<ParticleSystem>().main;
            main.duration = duration;
            return Add(go);
        }

        static SpawnOnDeath Drop(string prefab, int chance, bool ammo = false)
        {
            return new SpawnOnDeath { spawnObject = Get(prefab), spawnChance = chance, isAmmo = ammo };
        }

        // Weapons: index, name, type, fire, ammo, projectile, damage, ammo cost, delay, spread, force, melee push
        static readonly object[][] weapons =
        {
            new object[] { "Pistol", WT.Pistol, Weapon.fireType.Single, Ammo.GunPowder, "Bullet", 2, 1, 0.25f, 3f, 50f, 0f },
            new object[] { "Machine Gun", WT.MachineGun, Weapon.fireType.Auto, Ammo.GunPowder, "Bullet", 1, 1, 0.1f, 5f, 50f, 0f },
            new object[] { "Shotgun", WT.Shotgun, Weapon.fireType.Single, Ammo.GunPowder, "Pellet", 1, 5, 0.6f, 8f, 45f, 0f },
            new object[] { "Assault Rifle", WT.AssaultRifle, Weapon.fireType.Auto, Ammo.GunPowder, "Bullet", 1, 1, 0.45f, 3f, 60f, 0f },
            new object[] { "Plasma Pistol", WT.PlasmaPistol, Weapon.fireType.Single, Ammo.Plasma, "Plasma Bolt", 2, 2, 0.25f, 2f, 40f, 0f },
            new object[] { "Plasma Rifle", WT.PlasmaRifle, Weapon.fireType.Auto, Ammo.Plasma, "Plasma Bolt", 1, 1, 0.08f, 4f, 55f, 0f },
            new object[] { "Plasma Shotgun", WT.PlasmaShotgun, Weapon.fireType.Single, Ammo.Plasma, "Plasma Pellet", 2, 6, 0.6f, 10f, 40f, 0f },
            new object[] { "Plasma Exploder", WT.PlasmaExploder, Weapon.fireType.Single, Ammo.Plasma, "Plasma Bomb", 6, 10, 0.8f, 1f, 30f, 0f },
            new object[] { "Blackhole Generator", WT.BlackholeGenerator, Weapon.fireType.Single, Ammo.DarkMatter, "Blackhole Ball", 1, 10, 2f, 0f, 12f, 0f },
            new object[] { "Sledgehammer", WT.Sledgehammer, Weapon.fireType.Single, Ammo.Melee, null, 4, 0, 0.9f, 0f, 0f, 40f },
            new object[] { "Axe", WT.Axe, Weapon.fireType.Single, Ammo.Melee, null, 3, 0, 0.6f, 0f, 0f, 25f },
            new object[] { "Baseball Bat", WT.BaseballBat, Weapon.fireType.Single, Ammo.Melee, null, 2, 0, 0.45f, 0f, 0f, 30f },
            new object[] { "Katana", WT.Katana, Weapon.fireType.Auto, Ammo.Melee, null, 2, 0, 0.35f, 0f, 0f, 15f },
        };

        // Enemies: name, ability, attack, health, patrol speed, pursuit speed, projectile, ego granted
        static readonly object[][] enemies =
        {
            new object[] { "Grunt", Ability.Chases, Attack.Melee, 3, 3f, 9f, null, 40 },
            new object[] { "Runner", Ability.Flees, Attack.Ranged, 2, 4f, 8f, "Enemy Bullet", 40 },
            new object[] { "Charger", Ability.Charges, Attack.Melee, 4, 3f, 6f, null, 48 },
            new object[] { "Spitter", Ability.NoChaseRandomFire, Attack.Ranged, 3, 2f, 4f, "Acid Glob", 40 },
            new object[] { "Spinner", Ability.Bouncer, Attack.Melee, 4, 3f, 6f, null, 48 },
            new object[] { "Brute", Ability.MeleeWeapon, Attack.Melee, 5, 3f, 7f, null, 56 },
            new object[] { "Gunner", Ability.Chases, Attack.Ranged, 3, 3f, 7f, "Enemy Bullet", 48 },
            new object[] { "Slug Mother", Ability.Chases, Attack.Melee, 4, 2f, 6f, null, 40 },
            new object[] { "Elite Soldier", Ability.Chases, Attack.Ranged, 10, 3f, 8f, "Enemy Rocket", 120 },
            new object[] { "Elite Ninja", Ability.MeleeWeapon, Attack.Melee, 8, 4f, 12f, null, 120 },
        };

        public static readonly string[] LevelEnemies = { "Grunt", "Runner", "Charger", "Spitter", "Spinner", "Brute", "Gunner", "Slug Mother" };

        static void Build()
        {
            foreach (string fx in new[] { "Bullet Hit", "Plasma Hit", "Blast Hit", "Death Burst", "Crate Debris", "Pickup Sparkle", "Ego Fizzle", "Ninja Smoke", "Exit Flash", "Implosion Burst" })
                Effect(fx);
            Effect("Bullet Hole").Add<RestoreBulletParticleParent>();

            // World-space popup: "Plasma + 40", "Health + 5"
            GameObject popup = Ui("Pickup Popup", null);
            popup.Add<Canvas>();
            popup.Add<CanvasGroup>();
            Text("Popup Text", popup);
            popup.Add<WorldSpaceHandler>();
            Add(popup);

            foreach (string gib in new[] { "Gib Head", "Gib Arm", "Gib Leg" })
            {
                GameObject part = Go(gib);
                Body(part);
                Box(part, V(0.3f, 0.3f, 0.3f));
                Mesh(part, "Gib");
                part.Add<BodyPartDespawn>().Set("impactSound", Clips("Splat A", "Splat B"), "despawnTime", 5f);
                Add(part);
            }

            foreach (string decal in new[] { "Blood Decal", "Goo Decal" })
            {
                GameObject d = Go(decal);
                Go("Splat", d).Add<Projector>();
                d.Add<Decal>().Set("spawnMask", Mask(Floor));
                Add(d);
            }

            Pickups();
            Add(Go("Ego Drop")).Add<EgoSpawner>().Set("egoPrefab", Get("Ego Orb"), "spawnMask", Mask(PickupLayer), "spawnForce", 10f);
            Add(Go("Ammo Drop")).Add<AmmoSpawner>().Set("ammoPrefab", new[] { Get("Plasma Ammo"), Get("Gun Powder Ammo"), Get("Dark Matter Ammo") },
                "spawnMask", Mask(PickupLayer), "numberToSpawn", 3, "variation", 1, "spawnForce", 10f);
            Add(Go("Weapon Drop")).Add<WeaponSpawner>().Set("spawnMask", Mask(PickupLayer), "spawnForce", 8f);

            GameObject explosion = Effect("Explosion");
            explosion.Add<Explosion>().Set("explosionMask", Mask(0, PlayerLayer, EnemyLayer, PickupLayer), "explosionSounds", Clips("Explosion A", "Explosion B"),
                "explosiveForce", 15f, "explosionRadius", 8f);

            Projectiles();

            var list = new List<GameObject>();
            for (int i = 0; i < weapons.Length; i++) list.Add(MakeWeapon(i, weapons[i]));

            // Small slugs burst from the mother; they do not count toward the level's enemies
            MakeEnemy(new object[] { "Mini Slug", Ability.Chases, Attack.Melee, 1, 3f, 8f, null, 8 }).Set("doesNotAffectEnemyCount", true).transform.localScale = V(0.5f, 0.5f, 0.5f);
            GameObject slugs = Go("Slug Drop");
            for (int i = 0; i < 8; i++) Go("Slug Point " + i, slugs, Quaternion.Euler(0f, i * 45f, 0f) * V(0f, 2f, 1.5f));
            slugs.Add<MiniSlugSpawner>().Set("spawnTransforms", slugs.GetComponentsInChildren<Transform>(true)[1..], "slugPrefab", Get("Mini Slug"), "spawnMask", Mask(Floor));
            Add(slugs);
            foreach (object[] e in enemies) MakeEnemy(e);

            Items();

            GameObject gm = Go("GlobalManager");
            GlobalManager g = gm.Add<GlobalManager>();
            g.weaponsList = list.ToArray();
            g.egoRankTitles = new[] { "Nobody", "Somebody", "Hotshot", "Hardcase", "Veteran", "Legend", "Myth", "Demigod", "Titan", "Unstoppable" };
            gm.Add<SpawnPool>().poolName = "PoolManager";
            Add(gm);
        }

        static void Pickups()
        {
            string[] ammo = { "Plasma Ammo", "Gun Powder Ammo", "Dark Matter Ammo" };
            int[] amount = { 40, 50, 10 };
            for (int i = 0; i < 3; i++)
            {
                GameObject a = Pickup(ammo[i]);
                Fx(a, "Glow");
                Pickup_Ammo p = a.Add<Pickup_Ammo>();
                p.ammo = (Pickup_Ammo.ammoType)i;
                p.ammoTypeInt = i;
                p.Set("ammoIncrease", amount[i], "uiObject", Get("Pickup Popup"));
                Attractor<AmmoAttractor>(a);
                Add(a);
            }

            GameObject ego = Pickup("Ego Orb");
            ego.Add<ParticleSystem>();
            ego.transform.GetChild(0).gameObject.Add<IdleRotate>().Set("rotateSpeed", 90f);
            ego.Add<Pickup_Ego>().Set("expirationTimer", 10f, "expiredParticles", Get("Ego Fizzle"), "blinkRenderer", ego.GetComponentInChildren<Renderer>());
            Attractor<EgoAttractor>(ego);
            Add(ego);

            GameObject health = Pickup("Health Pack");
            Fx(health, "Glow");
            health.Add<Pickup_HealthPack>().Set("healthToRestore", 5, "uiObject", Get("Pickup Popup"));
            Attractor<HealthAttractor>(health);
            Add(health);
        }

        // A pickup body: a small solid ball to land on, a trigger to collect, and a mesh.
        static GameObject Pickup(string name)
        {
            GameObject p = Go(name, null, default, PickupLayer);
            Mesh(Go("Mesh", p), name);
            Body(p);
            Sphere(p, 0.25f);
            Sphere(p, 1f, default, true);
            return p;
        }

        static void Attractor<T>(GameObject pickup) where T : Component
        {
            // Its own kinematic body, so the pull zone's trigger messages stay on the attractor
            GameObject a = Go("Attractor", pickup, default, IgnoreRaycast);
            Body(a, false, true);
            Sphere(a, 5f, default, true);
            a.Add<T>();
            Component p = pickup.GetComponent<Pickup_Base>();
            p.Set("collectSound", Clips(pickup.name + " Collect"), "pickupParticleEffect", Get("Pickup Sparkle"));
        }

        static GameObject Projectile(string name, Shot type, string hit, bool enemy, float radius = 0.3f)
        {
            GameObject p = Go(name, null, default, ProjectileLayer, enemy ? "EnemyProjectile" : null);
            Body(p, false).collisionDetectionMode = CollisionDetectionMode.Continuous;
            Sphere(p, radius);
            Mesh(p, name);
            ProjectileBase pb = p.Add<ProjectileBase>();
            pb.type = type;
            pb.Set("hitEffect", Get(hit), "generalHitSounds", Clips("Ricochet A", "Ricochet B"), "pushbackForce", 5f, "pushbackDelay", 0.2f);
            return Add(p);
        }

        static void Projectiles()
        {
            Projectile("Bullet", Shot.Standard, "Bullet Hit", false);
            Projectile("Pellet", Shot.Standard, "Bullet Hit", false, 0.2f);
            Projectile("Plasma Bolt", Shot.Standard, "Plasma Hit", false);
            Projectile("Plasma Pellet", Shot.Standard, "Plasma Hit", false, 0.2f);
            Projectile("Plasma Bomb", Shot.Exploding, "Blast Hit", false, 0.4f).GetComponent<ProjectileBase>()
                .Set("explosionRadius", 5f, "explisionMask", Mask(0, PlayerLayer, EnemyLayer), "explosionHitSound", Clip("Plasma Blast"));

            GameObject hole = Go("Blackhole");
            hole.Add<Blackhole>().Set("implosionParticles", Get("Implosion Burst"), "trigger", Sphere(hole, 6f, default, true), "implosionTime", 2f, "vacuumForce", 2f);
            Add(hole);
            Projectile("Blackhole Ball", Shot.Blackhole, "Plasma Hit", false, 0.5f).GetComponent<ProjectileBase>()
                .Set("blackholeObject", hole, "blackholeSpawnSound", Clip("Blackhole Open"), "selfDetonateTime", 1.5f);

            Projectile("Enemy Bullet", Shot.Standard, "Bullet Hit", true);
            GameObject rocket = Projectile("Enemy Rocket", Shot.RPG, "Blast Hit", true, 0.35f);
            Go("Rocket Light", rocket).Add<Light>();
            rocket.GetComponent<ProjectileBase>().Set("smokeParticles", Fx(rocket, "Smoke Trail"), "accelRate", 30f, "maxSpeed", 40f,
                "explosionRadius", 4f, "explisionMask", Mask(0, PlayerLayer, EnemyLayer), "explosionHitSound", Clip("Rocket Blast"));

            GameObject acid = Go("Acid Pool");
            Fx(acid, "Acid Surface").gameObject.Add<MeshRenderer>();
            Box(acid, V(1f, 0.5f, 1f), V(0f, 0.25f, 0f), true);
            acid.Add<AudioSource>().clip = Clip("Acid Hiss");
            acid.Add<AcidPool>().Set("spawnMask", Mask(Floor), "poolLifetime", 5f, "damageToInflict", 1, "damageInflictDelay", 0.5f);
            Add(acid);
            Projectile("Acid Glob", Shot.AcidPool, "Plasma Hit", true, 0.35f).GetComponent<ProjectileBase>()
                .Set("acidPoolPrefab", acid, "acidPoolSound", Clip("Acid Splash"));
        }

        static GameObject MakeWeapon(int index, object[] row)
        {
            string name = (string)row[0];
            GameObject w = Go(name, null, default, PickupLayer);
            Body(w);
            BoxCollider solid = Box(w, V(0.3f, 0.3f, 1.2f));
            SphereCollider reach = Sphere(w, 1.5f, default, true);
            Mesh(Go("Mesh", w), name);
            Transform fire = Go("Fire Point", w, V(0f, 0f, 0.8f)).transform;
            GameObject canvas = Ui("Pickup Canvas", w);
            canvas.Add<Canvas>();
            Weapon wp = w.Add<Weapon>();
            wp.weapon = (WT)row[1];
            wp.fireRate = (Weapon.fireType)row[2];
            wp.ammo = (Ammo)row[3];
            wp.ammoTypeInt = (int)wp.ammo;
            wp.weaponName = name;
            wp.weaponIndex = index;
            wp.weaponUIBackground = Tex(name + " Icon");
            wp.meleeTrailColor = new Gradient();
            wp.Set("projectile", row[4] == null ? null : Get((string)row[4]), "projectileDamage", row[5], "fireAmmoCost", row[6], "fireDelay", row[7],
                "fireSpread", row[8], "fireForce", row[9], "meleePushForce", row[10], "mainCollider", solid, "triggerCollider", reach, "fireTransform", fire,
                "muzzleFlash", Fx(w, "Muzzle Flash", V(0f, 0f, 0.8f)), "unheldParticles", Fx(w, "Unheld Glow"), "pickupCanvas", canvas.transform,
                "pickupText", Text("Pickup Text", canvas), "fireSound", Clip(name + " Fire"), "pickupSound", Clip("Weapon Pickup"),
                "droppedSound", Clip("Weapon Drop"), "emptySound", Clip("Empty Click"));
            return Add(w);
        }

        static EnemyController MakeEnemy(object[] row)
        {
            string name = (string)row[0];
            Ability ability = (Ability)row[1];
            Attack attack = (Attack)row[2];
            bool elite = name.StartsWith("Elite");
            GameObject e = Go(name, null, default, EnemyLayer, "Enemy");
            Body(e, true, false, 5f).constraints = RigidbodyConstraints.FreezeRotation;
            CapsuleCollider body = e.Add<CapsuleCollider>();
            body.radius = 0.6f;
            body.center = V(0f, 1f, 0f);
            e.Add<Animator>();
            Go("Model", e).Add<SkinnedMeshRenderer>().material = Mat(name + " Skin");
            Go("Shadow", e, V(0f, 0.1f, 0f)).Add<Projector>();
            GameObject sight = Go("Sight", e, V(0f, 1f, 0f), IgnoreRaycast);
            Sphere(sight, 14f, default, true);
            sight.Add<EnemySightTrigger>();
            if (ability != Ability.MeleeWeapon && attack == Attack.Melee)
            {
                GameObject hurt = Go("Hurt Box", e, V(0f, 1f, 0f), IgnoreRaycast);
                Sphere(hurt, 1f, default, true);
                hurt.Add<HurtTrigger>();
            }
            GameObject checks = Go("Obstacle Checks", e, V(0f, 1f, 0f));
            for (int i = 0; i < 8; i++) Go("Check " + i, checks).transform.localRotation = Quaternion.Euler(0f, i * 45f, 0f);

            EnemyController ec = e.Add<EnemyController>();
            ec.ability = ability;
            ec.egoToGrant = (int)row[7];
            ec.Set("attack", attack, "wanderHitMask", Mask(Floor), "groundedCheckMask", Mask(Floor), "obstacleChecks", checks.transform,
                "patrolSpeed", row[4], "pursuitSpeed", row[5], "fireCheckMask", Mask(0, PlayerLayer), "rangedFirePosition", Go("Fire Position", e, V(0f, 1f, 1.3f)).transform,
                "fireCheckPosition", Go("Fire Check", e, V(0f, 1f, 0.7f)).transform, "muzzleFlashParticles", Fx(e, "Muzzle Flash", V(0f, 1f, 1.2f)),
                "healthRegenUI", Get("Pickup Popup"), "fireSound", Clip(name + " Attack"), "multiFireSound", Clip(name + " Volley"), "chargeSound", Clip("Charge Roar"),
                "fireRange", 10f, "fireForce", 20f, "fireDelayRange", new Vector2(1f, 2.5f), "chargeTimer", 2f);
            if (row[6] != null) ec.Set("rangedProjectile", Get((string)row[6]));
            if (name == "Gunner") ec.Set("holdingWeapon", true, "projectilesToFireAtATime", 3, "fireSpread", 6f, "randomlyDodges", true);
            if (name == "Spitter") ec.Set("fireForce", 12f, "fireDelayRange", new Vector2(0.6f, 1.2f));
            if (ability == Ability.Bouncer)
            {
                e.Add<AudioSource>().clip = Clip("Spin Loop");
                ec.Set("spinEffects", Fx(e, "Spin Effects"), "bounceTimer", 3f, "bounceDuration", 3f);
            }
            if (ability == Ability.MeleeWeapon)
            {
                GameObject box = Go("Melee Box", e, V(0f, 1.2f, 1.4f), IgnoreRaycast);
                box.transform.localScale = V(1.5f, 1.5f, 2.5f);
                Box(box, V(1f, 1f, 1f), default, true);
                box.Add<MeleeTriggerEnemy>().Set("meleeCheckMask", Mask(0, PlayerLayer), "damageToInflict", 1);
                GameObject trail = Go("Trail", box);
                trail.Add<SmoothTrail>();
                trail.Add<Animator>();
                ec.Set("enemyMeleeTriggerBox", box.GetComponent<Collider>());
            }
            if (elite)
            {
                ec.elite = name == "Elite Soldier" ? EnemyController.eliteType.Soldier : EnemyController.eliteType.Ninja;
                ec.Set("isElite", true, "randomlyDodges", name == "Elite Ninja", "fireRange", 14f, "fireForce", 10f);
                if (ec.elite == EnemyController.eliteType.Soldier)
                    // Rocket falloff takes up to 3 off the blast's damage, so it must be above 3
                    ec.Set("holdingWeapon", true, "projectileMeleeDamage", 4, "parachute", Mesh(Go("Parachute", e, V(0f, 4f, 0f), 0, null, false), "Parachute").gameObject);
                else
                    ec.Set("eliteNinjaSpawnEffect", Get("Ninja Smoke"), "eliteNinjaSpawnSound", Clip("Ninja Appear"));
            }

            var drops = new List<SpawnOnDeath> { Drop("Ego Drop", 100), Drop("Ammo Drop", 15, true), Drop("Weapon Drop", elite ? 100 : 5) };
            if (name == "Slug Mother") drops.Add(Drop("Slug Drop", 100));
            if (name == "Mini Slug") drops.RemoveRange(1, 2);
            e.Add<Health>().Set("currentHealth", row[3], "hitSounds", Clips("Enemy Hit"), "flashMaterial", Mat("Hit Flash"), "callScreenShake", elite,
                "bodyParts", new[] { Get("Gib Head"), Get("Gib Arm"), Get("Gib Leg") }, "bodyPartForce", 10f, "destroyForceMask", Mask(0),
                "deathParticles", Get("Death Burst"), "deathSound", Clips("Enemy Death A", "Enemy Death B"),
                "deathDecals", new[] { Get("Blood Decal"), Get("Goo Decal") }, "spawnGroup", drops.ToArray(), "healthPack", Get("Health Pack"));
            e.Add<CachePauseVelocity>();
            Add(e);
            return ec;
        }

        static GameObject Breakable(string name, int health, Vector3 size, params SpawnOnDeath[] drops)
        {
            GameObject c = Go(name, null, default, 0, "Destructible");
            Box(c, size);
            Mesh(c, name);
            c.Add<Health>().Set("currentHealth", health, "hitSounds", Clips("Wood Knock"), "deathParticles", Get("Crate Debris"),
                "deathSound", Clips("Crate Break"), "spawnGroup", drops);
            return Add(c);
        }

        static void Items()
        {
            Breakable("Crate", 2, V(1.5f, 1.5f, 1.5f), Drop("Ammo Drop", 20, true));
            Breakable("Small Crate", 1, V(1f, 1f, 1f)).GetComponent<Health>().Set("breakOnTouch", true);
            Breakable("Ammo Crate", 2, V(1.5f, 1.5f, 1.5f), Drop("Ammo Drop", 100, true));
            Breakable("Weapon Crate", 3, V(2f, 1f, 1f), Drop("Weapon Drop", 100));
            GameObject barrel = Breakable("Barrel", 3, V(1f, 1.6f, 1f), Drop("Explosion", 100));
            Fx(barrel, "Fire", V(0f, 1f, 0f));
            barrel.Add<AudioSource>().clip = Clip("Barrel Burn");
            barrel.Add<ExplodingBarrel>();

            GameObject cover = Go("Cover");
            Box(cover, V(3f, 2f, 1f), V(0f, 0.5f, 0f));
            Box(cover, V(5f, 3f, 3f), V(0f, 0.5f, 0f), true);
            Mesh(Go("Mesh", cover), "Cover Frame").materials = new[] { Mat("Cover Frame"), Mat("Cover Glass") };
            cover.Add<CoverAlpha>();
            cover.Add<RandomRotationOnStart>();
            Add(cover);

            SpawnOnStart[] items =
            {
                new SpawnOnStart { spawnObject = Get("Crate"), spawnChance = 40, spawnNumber = 2, spawnSeperation = 2.5f },
                new SpawnOnStart { spawnObject = Get("Barrel"), spawnChance = 25, spawnNumber = 1, spawnSeperation = 2.5f },
                new SpawnOnStart { spawnObject = Get("Cover"), spawnChance = 30, spawnNumber = 1, spawnSeperation = 3f },
                new SpawnOnStart { spawnObject = Get("Small Crate"), spawnChance = 30, spawnNumber = 2, spawnSeperation = 2f },
                new SpawnOnStart { spawnObject = Get("Ammo Crate"), isAmmoCrate = true, spawnChance = 15, spawnNumber = 1, spawnSeperation = 2.5f },
                new SpawnOnStart { spawnObject = Get("Weapon Crate"), isWeaponCrate = true, spawnChance = 10, spawnNumber = 1, spawnSeperation = 2.5f },
            };
            int clear = Mask(0, PlayerLayer, EnemyLayer, PickupLayer);
            foreach (string name in new[] { "Tile Plain", "Tile Ammo", "Tile Weapon" })
            {
                GameObject t = Go(name, null, default, Floor);
                Box(t, V(10f, 1f, 10f), V(0f, -0.5f, 0f));
                Mesh(t, "Floor");
                t.Add<RandomTileSpawner>().Set("spawnTile", items);
                if (name == "Tile Ammo")
                    t.Add<AmmoCrateTileSpawner>().Set("ammoCrate", Get("Ammo Crate"), "spawnMask", Mask(Floor), "sphereCheckMask", clear, "spawnOffsetY", 0.75f);
                if (name == "Tile Weapon")
                    t.Add<WeaponCrateTileSpawner>().Set("weaponCrate", Get("Weapon Crate"), "spawnMask", Mask(Floor), "sphereCheckMask", clear, "spawnOffsetY", 0.5f);
                GameObject spawner = Go("Enemy Spawner", t, default, IgnoreRaycast);
                Box(spawner, V(10f, 1f, 10f), default, true);
                spawner.Add<EnemyTileSpawner>().Set("spawnNumber", 1, "spawnMask", Mask(Floor));
                Add(t);
            }
            // The map's outer ring: a wall that nothing spawns on and nothing leaves the floor over
            GameObject border = Go("Tile Border");
            Box(border, V(10f, 10f, 10f), V(0f, 4f, 0f));
            Mesh(border, "Wall");
            Add(border);
        }
    }
}
