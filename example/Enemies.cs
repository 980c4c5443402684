// The host's enemies: a prefab for each enemy kind, the tutorial bots, the two bosses with the last
// boss's arena, and the bots the helicopter drops. Prefabs sit under Build.Prefabs() and never run;
// Place puts a few kinds into each dinosaur level, and Spawn puts one near the dino for tests.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class Enemies
    {
        /// <summary>The ground enemy kinds that levels cycle through.</summary>
        private static readonly string[] Kinds =
        {
            "BMP", "BotLookAt", "BotMachineGun", "BotShield", "ChickenRobot", "HoverTank", "HoverTank1",
            "LaserRobot", "RobotSpider", "Inhabitant", "HeliHard", "TeslaEmit", "AimRocket"
        };

        /// <summary>
        /// One prefab per kind, filled by Prefab() on first use. The dictionary is static, so it
        /// outlives a scene. A destroyed entry fails the Unity bool check and is rebuilt.
        /// </summary>
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Three kinds a level, far from the spawn; tutorial bots in level 1, Boss1 in 15, the last boss in 30.</summary>
        public static void Place(int level)
        {
            // Kinds are picked by (level + i) mod 13, so the level must not be negative: C# keeps
            // the sign in %, and a negative index throws.
            Vector3 spawn = DinoLevel.SpawnPoint(level);
            for (int i = 0; i < 3; i++)
            {
                // Level 1 gives angles 30, 150 and 270 degrees and kinds 1 to 3: BotLookAt,
                // BotMachineGun, BotShield. Sin feeds x and cos feeds z, so angle 0 is straight
                // ahead along +z. Each enemy stands 110 units from the spawn.
                float angle = (i * 120f + level * 30f) * (float)System.Math.PI / 180f;
                Spawn(Kinds[(level + i) % Kinds.Length], spawn + new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle)) * 110f, spawn);
            }
            if (level == 1)
            {
                Spawn("BotTutor", spawn + new Vector3(-40f, 0f, 20f), spawn);
                Spawn("BotTutorLook", spawn + new Vector3(-50f, 0f, 50f), spawn);
            }
            if (level == 15)
            {
                Spawn("Boss1", spawn + new Vector3(0f, 0f, 90f), spawn);
            }
            if (level == 30)
            {
                Spawn("BossLast", spawn + new Vector3(0f, 0f, 40f), spawn);
                // The camera must exist under the exact name "Camera", or the next line throws.
                // Its follow script is switched off and CameraLastBoss takes over.
                GameObject camera = GameObject.Find("Camera");
                camera.GetComponent<CameraFollowBall>().enabled = false;
                Transform points = Build.Obj("BossCamPoints", null, spawn + new Vector3(0f, 0f, 40f)).transform;
                Transform[] camPoints = new Transform[6];
                for (int i = 0; i < camPoints.Length; i++)
                {
                    // Point i sits at (8i - 20, 25, -10 - 4i) from a holder 40 ahead of the spawn.
                    // Point 0 is at (-20, 25, -10) and point 5 at (20, 25, -30).
                    camPoints[i] = Build.Obj("CamPoint" + i, points, new Vector3(i * 8f - 20f, 25f, -10f - i * 4f)).transform;
                }
                Build.Set(camera.AddComponent<CameraLastBoss>(), "CamPoints", camPoints);
            }
            GameObject heli = GameObject.Find("HelicopterPoints");
            // The null check lets Place run in a scene without the helicopter. The bot handed over
            // is the cached BotShield prefab itself, not a clone.
            if (heli != null)
            {
                Build.Set(heli.GetComponent<HeliPoints>(), "Bots", new Object[] { Prefab("BotShield") });
            }
        }

        /// <summary>Places an enemy of that kind at the position, facing the dino; for BossLast, its arena with the boss beyond.</summary>
        public static GameObject Spawn(string kind, Vector3 position)
        {
            // Needs an object tagged "Player" in the scene. Without one, FindWithTag returns null
            // and reading its transform throws.
            return Spawn(kind, position, GameObject.FindWithTag("Player").transform.position);
        }

        private static GameObject Spawn(string kind, Vector3 position, Vector3 dino)
        {
            // The height difference is dropped so the enemy turns only about the vertical axis and
            // does not tilt.
            Vector3 look = dino - position;
            look.y = 0f;
            // The clone has no parent, so it is active and runs although its prefab sits in the
            // inactive holder. The name is reset because Instantiate appends "(Clone)".
            GameObject go = Object.Instantiate(Prefab(kind), position, Quaternion.LookRotation(look));
            go.name = kind;
            if (kind == "BotTutor")
            {
                // Each BotTutor spawned gets a fresh tutorial set built around its own position.
                Tutorial(go.GetComponent<BotTutor>(), position);
            }
            return go;
        }

        /// <summary>The prefab of that kind in this scene, built on first use.</summary>
        private static GameObject Prefab(string kind)
        {
            GameObject go;
            // A destroyed cached prefab fails the Unity bool test and is rebuilt below.
            if (prefabs.TryGetValue(kind, out go) && go)
            {
                return go;
            }
            switch (kind)
            {
                case "BMP": go = BuildBMP(); break;
                case "BotLookAt": go = BuildBotLookAt(); break;
                case "BotMachineGun": go = BuildBotMachineGun(); break;
                case "BotShield": go = BuildBotShield(); break;
                case "ChickenRobot": go = BuildChickenRobot(); break;
                case "HoverTank": go = BuildHoverTank(); break;
                case "HoverTank1": go = BuildHoverTank1(); break;
                case "LaserRobot": go = BuildLaserRobot(); break;
                case "RobotSpider": go = BuildRobotSpider(); break;
                case "Inhabitant": go = BuildInhabitant(); break;
                case "HeliHard": go = BuildHeliHard(); break;
                case "TeslaEmit": go = BuildTeslaEmit(); break;
                case "AimRocket": go = BuildAimRocket(); break;
                case "BotTutor": go = BuildBotTutor(); break;
                case "BotTutorLook": go = BuildBotTutorLook(); break;
                case "Boss1": go = BuildBoss1(); break;
                case "BossLast": go = BuildBossArena(); break;
                // An unknown kind throws before anything is cached. A kind listed in Kinds without
                // a case here would throw the same way.
                default: throw new KeyNotFoundException(kind);
            }
            prefabs[kind] = go;
            return go;
        }

        /// <summary>
        /// An enemy's root: its tag (bites hurt anything with HP; a big dino's touch hurts "Bot", a
        /// bigger one's "Soldier"), a box standing on the ground, HP, a body kept on the ground, and
        /// AddtoList so the dino's bite turns to it.
        /// </summary>
        private static GameObject Root(string name, string tag, float health, Vector3 size, bool body)
        {
            // The box centre is raised by half its height, so the box rests on the root's y. A
            // height of 2 puts the centre at 1 and spans 0 to 2.
            GameObject go = Build.Prefab(Build.Obj(name));
            go.tag = tag;
            Build.Box(go, size).center = new Vector3(0f, size.y / 2f, 0f);
            if (body)
            {
                // The body has gravity off from Build.Body. Freezing y position and every rotation
                // keeps it upright at its height while it moves on the plane.
                Build.Body(go).constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
            }
            // A health of zero or less skips HP. Every caller here passes 3 or 30.
            if (health > 0f)
            {
                go.AddComponent<HP>().health = health;
            }
            go.AddComponent<AddtoList>();
            return go;
        }

        private static GameObject Model(GameObject root, params string[] clips)
        {
            // The model is always a child named "Model" with an Animation built from the clips.
            GameObject model = Build.Obj("Model", root.transform);
            Build.Anim(model, clips);
            return model;
        }

        /// <summary>A particle system aimed along its parent's forward; with damage, its hits hurt the dino (ParticleSys).</summary>
        private static ParticleSystem Gun(string name, Transform parent, float damage)
        {
            ParticleSystem ps = Build.Particles(name, parent);
            // Every gun starts 1.5 units above its parent. A damage of zero adds no ParticleSys,
            // which is how the ShotFX and BulletsFX effects stay harmless.
            ps.transform.localPosition = new Vector3(0f, 1.5f, 0f);
            if (damage > 0f)
            {
                ps.gameObject.AddComponent<ParticleSys>().damage = damage;
            }
            return ps;
        }

        /// <summary>A gun that streams its fire while it plays, at the given particles a second.</summary>
        private static ParticleSystem Stream(ParticleSystem ps, float rate, bool playOnAwake)
        {
            // The emission module is a handle on the system's settings, so writing its rate
            // changes the system itself.
            ParticleSystem.EmissionModule emission = ps.emission;
            emission.rateOverTime = rate;
            ps.playOnAwake = playOnAwake;
            return ps;
        }

        /// <summary>A trigger that hurts the dino as it enters (tag "Boom"); on the Ignore Raycast layer so bites and bullets pass it.</summary>
        private static GameObject Blast(string name, Transform parent, Vector3 position, Vector3 size)
        {
            GameObject go = Build.Obj(name, parent, position);
            go.tag = "Boom";
            // Physics.IgnoreRaycastLayer is the built-in layer that raycasts skip by default.
            go.layer = Physics.IgnoreRaycastLayer;
            Build.Box(go, size, true);
            return go;
        }

        private static void Fire(MonoBehaviour enemy, Transform parent, float damage)
        {
            // Only Bullets carries damage; ShotFX is the matching harmless effect at the same
            // spot.
            Build.Set(enemy, "Bullets", Gun("Bullets", parent, damage));
            Build.Set(enemy, "ShotFX", Gun("ShotFX", parent, 0f));
        }

        private static T Enemy<T>(GameObject root, float regen) where T : MonoBehaviour
        {
            // Set throws MissingFieldException, so each T passed here must have fields named
            // RegenValue and DeadFX, and hp wherever its root has HP.
            T enemy = root.AddComponent<T>();
            Build.Set(enemy, "RegenValue", regen);
            Build.Set(enemy, "DeadFX", Build.Particles("DeadFX", root.transform));
            if (root.GetComponent<HP>() != null)
            {
                Build.Set(enemy, "hp", root.GetComponent<HP>());
            }
            return enemy;
        }

        private static GameObject BuildBMP()
        {
            // No rigidbody here, and the model is a bare object with no Animation. The guns are
            // parented to the model, so they turn with it.
            GameObject go = Root("BMP", "Bot", 3f, new Vector3(3f, 2f, 4f), false);
            GameObject model = Build.Obj("Model", go.transform);
            BMP bmp = Enemy<BMP>(go, 10f);
            Build.Set(bmp, "AnimModel", model.transform);
            Fire(bmp, model.transform, 2f);
            return go;
        }

        private static GameObject BuildBotLookAt()
        {
            GameObject go = Root("BotLookAt", "Soldier", 3f, new Vector3(1f, 2f, 1f), true);
            BotLookAt bot = Enemy<BotLookAt>(go, 10f);
            Build.Set(bot, "AnimModel", Model(go, "Walk", "Attack", "Death"));
            Fire(bot, go.transform, 4f);
            return go;
        }

        private static GameObject BuildBotMachineGun()
        {
            // The machine gunner has no body, and its model has only attack and death clips.
            GameObject go = Root("BotMachineGun", "Soldier", 3f, new Vector3(1f, 2f, 1f), false);
            BotMachineGun bot = Enemy<BotMachineGun>(go, 10f);
            Build.Set(bot, "AnimModel", Model(go, "Attack", "Death"));
            Fire(bot, go.transform, 2f);
            return go;
        }

        private static GameObject BuildBotShield()
        {
            GameObject go = Root("BotShield", "Soldier", 3f, new Vector3(1f, 2f, 1f), true);
            BotShield bot = Enemy<BotShield>(go, 10f);
            // AnimModel is set through the public field here, and no guns are added.
            bot.AnimModel = Model(go, "Walk", "Attack", "Death");
            bot.ShieldHit = Build.Particles("ShieldHit", go.transform);
            return go;
        }

        private static GameObject BuildChickenRobot()
        {
            GameObject go = Root("ChickenRobot", "Bot", 3f, new Vector3(1.5f, 2f, 1.5f), true);
            ChickenRobot bot = Enemy<ChickenRobot>(go, 10f);
            Build.Set(bot, "AnimModel", Model(go, "Run", "Attack", "Death"));
            // Its ShieldHit is a Blast trigger tagged "Boom", 1 unit ahead and 1 up, carrying a
            // particle system.
            bot.ShieldHit = Blast("ShieldHit", go.transform, new Vector3(0f, 1f, 1f), new Vector3(2f, 2f, 1f)).AddComponent<ParticleSystem>();
            return go;
        }

        private static GameObject BuildHoverTank()
        {
            GameObject go = Root("HoverTank", "Bot", 3f, new Vector3(3f, 2f, 4f), true);
            HoverTank tank = Enemy<HoverTank>(go, 10f);
            Build.Set(tank, "AnimModel", Build.Obj("Model", go.transform).transform);
            Build.Set(tank, "myRotation", new Vector3(0f, 0f, 90f));
            Fire(tank, go.transform, 2f);
            return go;
        }

        private static GameObject BuildHoverTank1()
        {
            GameObject go = Root("HoverTank1", "Bot", 3f, new Vector3(3f, 2f, 4f), true);
            // The model child is made but never handed to the tank script. At 6, this tank's
            // bullets hurt the most of any Fire caller.
            Build.Obj("Model", go.transform);
            HoverTank1 tank = Enemy<HoverTank1>(go, 10f);
            Fire(tank, go.transform, 6f);
            return go;
        }

        /// <summary>The robot's lasers seek the dino and burn it as they reach it.</summary>
        private static GameObject BuildLaserRobot()
        {
            GameObject go = Root("LaserRobot", "Bot", 3f, new Vector3(1.5f, 3f, 1.5f), false);
            LaserRobot robot = Enemy<LaserRobot>(go, 10f);
            Build.Set(robot, "AnimModel", Model(go, "Start", "Attack", "Death"));
            GameObject lasers = Build.Obj("Lasers", go.transform);
            // Each laser is a Blast trigger 1.5 up inside the Lasers holder, with a Beam child
            // that the Laser script receives by name.
            GameObject laser = Blast("Laser", lasers.transform, new Vector3(0f, 1.5f, 0f), new Vector3(1f, 1f, 1f));
            Build.Set(laser.AddComponent<Laser>(), "laserTr", Build.Obj("Beam", laser.transform).transform);
            Build.Set(robot, "Lasers", lasers);
            return go;
        }

        private static GameObject BuildRobotSpider()
        {
            GameObject go = Root("RobotSpider", "Bot", 3f, new Vector3(3f, 2f, 3f), true);
            RobotSpider spider = Enemy<RobotSpider>(go, 10f);
            Build.Set(spider, "AnimModel", Model(go, "Idle", "Attack", "Death"));
            // The spider has four guns on public fields. Only Bullets and Bullets2 carry damage.
            spider.Bullets = Gun("Bullets", go.transform, 2f);
            spider.Bullets2 = Gun("Bullets2", go.transform, 2f);
            spider.BulletsFX = Gun("BulletsFX", go.transform, 0f);
            spider.BulletsFX2 = Gun("BulletsFX2", go.transform, 0f);
            return go;
        }

        private static GameObject BuildInhabitant()
        {
            GameObject go = Root("Inhabitant", "Soldier", 3f, new Vector3(1f, 2f, 1f), true);
            // Added directly instead of through Enemy, so no RegenValue is set; the same two
            // fields Enemy would fill are set by hand.
            Inhabitant man = go.AddComponent<Inhabitant>();
            man.AnimModel = Model(go, "Walk", "Panic", "Death");
            Build.Set(man, "DeadFX", Build.Particles("DeadFX", go.transform));
            Build.Set(man, "hp", go.GetComponent<HP>());
            return go;
        }

        /// <summary>A hovering helicopter gunship: no HP, it only turns and fires.</summary>
        private static GameObject BuildHeliHard()
        {
            // Built without Root, so it has no tag, box, body, HP or AddtoList. Both guns sit 1.5
            // up on the Gun child.
            GameObject go = Build.Prefab(Build.Obj("HeliHard"));
            HeliHard heli = go.AddComponent<HeliHard>();
            Build.Set(heli, "AnimModel", Model(go, "Attack"));
            heli.myTransform = go.transform;
            heli.Gun = Build.Obj("Gun", go.transform).transform;
            heli.Bullets = Gun("Bullets", heli.Gun, 2f);
            heli.ShotFX = Gun("ShotFX", heli.Gun, 0f);
            return go;
        }

        /// <summary>A tesla tower whose discharge turns on and follows the dino in range.</summary>
        private static GameObject BuildTeslaEmit()
        {
            GameObject go = Build.Prefab(Build.Obj("TeslaEmit"));
            // The 6-unit box is centred 3 up, so it spans the ground to y 6. The discharge is then
            // moved to 5 up, replacing Gun's 1.5.
            Build.Box(go, new Vector3(2f, 6f, 2f)).center = new Vector3(0f, 3f, 0f);
            // Four particles a second, each hurting for 3, playing as soon as a clone wakes.
            ParticleSystem discharge = Stream(Gun("Discharge", go.transform, 3f), 4f, true);
            discharge.transform.localPosition = new Vector3(0f, 5f, 0f);
            Build.Set(go.AddComponent<TeslaEmit>(), "PSys", discharge.transform);
            return go;
        }

        /// <summary>A rocket battery: target marks around the dino and a rocket falling from above each.</summary>
        private static GameObject BuildAimRocket()
        {
            GameObject go = Build.Prefab(Build.Obj("AimRocket"));
            AimRocket battery = go.AddComponent<AimRocket>();
            Transform[] aims = { Build.Obj("Aim0", go.transform).transform, Build.Obj("Aim1", go.transform).transform };
            // Both aim markers start switched off.
            aims[0].gameObject.SetActive(false);
            aims[1].gameObject.SetActive(false);
            Build.Set(battery, "Aims", aims);
            ParticleSystem rocket = Gun("Rocket", go.transform, 10f);
            // A 90 degree turn about x points the rocket's forward straight down.
            rocket.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            Build.Set(battery, "Rocket", rocket);
            return go;
        }

        private static GameObject BuildBotTutor()
        {
            // Unlike the citizen's twelve hats this bot has nine, with its head 2 units up.
            GameObject go = Root("BotTutor", "Soldier", 3f, new Vector3(1f, 2f, 1f), true);
            BotTutor bot = go.AddComponent<BotTutor>();
            bot.AnimModel = Model(go, "Panic", "Death");
            Build.Set(bot, "DeadFX", Build.Particles("DeadFX", go.transform));
            Build.Set(bot, "hp", go.GetComponent<HP>());
            Build.Set(bot, "Head", Build.Obj("Head", go.transform, new Vector3(0f, 2f, 0f)).transform);
            Object[] hats = new Object[9];
            for (int i = 0; i < hats.Length; i++)
            {
                hats[i] = Build.Prefab(Build.Obj("Hat" + i));
            }
            Build.Set(bot, "Hats", hats);
            return go;
        }

        /// <summary>The fence the tutorial bot's death opens, and the targets and zone it shows.</summary>
        private static void Tutorial(BotTutor bot, Vector3 position)
        {
            // The tutorial set is unparented and unrotated at the bot's position. The fence, 20
            // wide, is 10 back along world -z, and the targets and zone start inactive.
            Transform tutorial = Build.Obj("Tutorial", null, position).transform;
            GameObject fence = Build.Obj("FenceColl", tutorial, new Vector3(0f, 1f, -10f));
            Build.Box(fence, new Vector3(20f, 2f, 1f));
            GameObject[] targets = { Build.Obj("Target0", tutorial, new Vector3(-5f, 0f, -20f)), Build.Obj("Target1", tutorial, new Vector3(5f, 0f, -20f)) };
            GameObject zone = Build.Obj("Zone", tutorial, new Vector3(0f, 0f, -30f));
            foreach (GameObject go in new[] { targets[0], targets[1], zone })
            {
                go.SetActive(false);
            }
            Build.Set(bot, "FenceColl", fence);
            Build.Set(bot, "Targets", targets);
            bot.Zone = zone;
        }

        private static GameObject BuildBotTutorLook()
        {
            GameObject go = Root("BotTutorLook", "Soldier", 3f, new Vector3(1f, 2f, 1f), true);
            BotTutorLook bot = Enemy<BotTutorLook>(go, 10f);
            bot.AnimModel = Model(go, "Walk", "Attack", "Death");
            Fire(bot, go.transform, 4f);
            return go;
        }

        /// <summary>Boss1: guns, rockets, and a shocker that burns the dino during its charge.</summary>
        private static GameObject BuildBoss1()
        {
            // The only boss built through Root, with 30 health, tag "Boss" and regen 20.
            GameObject go = Root("Boss1", "Boss", 30f, new Vector3(4f, 4f, 4f), true);
            // Drag brings the body to rest once the script stops driving it (out of range after a charge).
            go.GetComponent<Rigidbody>().drag = 2f;
            // Its clips go on the root itself, not on a Model child, and Death runs 3 seconds.
            Build.Anim(go, "Forward", "Idle", "Right", "Left", "Death:3");
            Boss1 boss = Enemy<Boss1>(go, 20f);
            Build.Set(boss, "MyModel", Build.Obj("Model", go.transform));
            // The shocker trigger is 2.5 ahead. Bullets at 2 a second and rockets at 1 a second do
            // not play on awake.
            Build.Set(boss, "Shocker", Blast("Shocker", go.transform, new Vector3(0f, 1f, 2.5f), new Vector3(4f, 2f, 2f)));
            boss.Bullets = Stream(Gun("Bullets", go.transform, 2f), 2f, false);
            boss.Rockets = Stream(Gun("Rockets", go.transform, 5f), 1f, false);
            return go;
        }

        /// <summary>
        /// The last boss's arena, laid out away from the dino along -z: the start trigger, the bridge
        /// with its wall, the centre platform (collapsing after the start) with the one ahead, three
        /// more platforms, whose triggers tell the boss where the dino stands, their bursts and look
        /// points, and the boss beyond with its swords over the platform ahead, rockets and fire.
        /// </summary>
        private static GameObject BuildBossArena()
        {
            GameObject arena = Build.Prefab(Build.Obj("BossArena"));
            Transform at = arena.transform;
            // StartColl reports 1 and is set as once-only. The platform triggers report 2 to 6 and
            // are not.
            Part("StartColl", at, new Vector3(0f, 0f, -1f), new Vector3(12f, 4f, 2f), 1, true);
            GameObject bridge = Build.Obj("Bridge", at, new Vector3(0f, 0f, -3f));
            // The bridge's Brust effect starts off, as does the solid BridgeColl wall across z 0.
            Build.Anim(bridge, "Fall:3");
            Build.Particles("Brust", bridge.transform).gameObject.SetActive(false);
            GameObject bridgeColl = Build.Obj("BridgeColl", at, new Vector3(0f, 1f, 0f));
            Build.Box(bridgeColl, new Vector3(12f, 2f, 1f));
            bridgeColl.SetActive(false);

            Vector3[] spots = { new Vector3(0f, 0f, -8f), new Vector3(0f, 0f, -14f), new Vector3(-14f, 0f, -14f), new Vector3(14f, 0f, -14f), new Vector3(-14f, 0f, -26f) };
            GameObject[] platforms = new GameObject[5];
            GameObject[] bursts = new GameObject[5];
            GameObject[] looks = new GameObject[4];
            // Platforms 0 to 4 stand at the spots, each with UP and a 4-second Down clip, a hidden
            // Dust child and a trigger numbered i + 2. Platform 2 at (-14, 0, -14) reports 4.
            for (int i = 0; i < 5; i++)
            {
                platforms[i] = Build.Obj("Platform" + i, at, spots[i]);
                Build.Anim(platforms[i], "UP", "Down:4");
                Build.Obj("Dust", platforms[i].transform).SetActive(false);
                Part("Coll", platforms[i].transform, Vector3.zero, new Vector3(12f, 4f, 4f), i + 2, false);
                // Bursts are children of the arena, not of the platforms, placed at the same
                // spots.
                bursts[i] = Build.Particles("Burst" + i, at).gameObject;
                bursts[i].transform.localPosition = spots[i];
                // Platform 0 has no look point, so looks[0] is at spots[1] and looks[3] at
                // spots[4].
                if (i > 0)
                {
                    looks[i - 1] = Build.Obj("LookPlatform" + i, at, spots[i]);
                }
            }
            // The centre look point is not handed to the boss here.
            Build.Obj("LookPointCentre", at, new Vector3(0f, 0f, -18f));

            GameObject go = Build.Obj("BossLast", at, new Vector3(0f, 0f, -24f));
            go.tag = "Boss";
            // The box is 8 by 10 by 6, centred 5 up so that it rests on the floor.
            Build.Box(go, new Vector3(8f, 10f, 6f)).center = new Vector3(0f, 5f, 0f);
            HP hp = go.AddComponent<HP>();
            hp.health = 9f;
            go.AddComponent<AddtoList>();
            BossLast boss = go.AddComponent<BossLast>();
            boss.hp = hp;
            GameObject model = Model(go, "Start", "Attack1", "Attack2", "Attack3", "HeadAttack", "Rockets", "CoolDawn", "Death:3");
            // BossLast turns the model with LookRotation of the negated direction, so its front is
            // its -z side: it starts turned to the platforms, with the swords and guns on that side.
            model.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            Build.Set(boss, "MyModel", model);
            GameObject[] swords = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                // Sword i sits at model-local (4i - 2, 1, -10). The model's 180-degree turn puts
                // it at (2 - 4i, 1, 10) from the boss, so at arena z -14, over platform 1's spot.
                swords[i] = Build.Obj("Sword" + i, model.transform, new Vector3(i * 4f - 2f, 1f, -10f));
                // The swords are raycast-ignored triggers marked isSword, and they start inactive.
                swords[i].layer = Physics.IgnoreRaycastLayer;
                Build.Box(swords[i], new Vector3(3f, 4f, 6f), true);
                Build.Set(swords[i].AddComponent<BossCollision>(), "isSword", true);
                swords[i].SetActive(false);
            }
            Build.Set(boss, "SwordColls", swords);
            boss.SwDust1 = Build.Particles("SwDust1", swords[0].transform);
            boss.SwDust2 = Build.Particles("SwDust2", swords[1].transform);
            ParticleSystem rockets = Stream(Gun("Rockets", model.transform, 5f), 2f, true);
            ParticleSystem fire = Stream(Gun("Fire", model.transform, 3f), 5f, true);
            foreach (ParticleSystem gun in new[] { rockets, fire })
            {
                // The model's 180-degree turn and the gun's own 180 cancel, so both guns fire
                // along the boss's +z toward the platforms. They sit at boss-local (0, 1.5, 4).
                gun.transform.localPosition = new Vector3(0f, 1.5f, -4f);
                gun.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
            // Rockets start off and fire starts on, both streaming on awake, at 2 and 5 a second.
            rockets.gameObject.SetActive(false);
            Build.Set(boss, "Rockets", rockets.gameObject);
            Build.Set(boss, "Fire", fire.gameObject);
            Build.Set(boss, "StartBurst", Build.Particles("StartBurst", go.transform).gameObject);
            Build.Set(boss, "Platforms", platforms);
            Build.Set(boss, "Bridge", bridge);
            Build.Set(boss, "BridgeColl", bridgeColl);
            Build.Set(boss, "BurstPlatforms", bursts);
            Build.Set(boss, "LookPlatforms", looks);
            return arena;
        }

        /// <summary>A trigger that reports its number to the last boss when the dino enters it.</summary>
        private static void Part(string name, Transform parent, Vector3 position, Vector3 size, int number, bool once)
        {
            GameObject go = Build.Obj(name, parent, position);
            // Triggers on the Ignore Raycast layer, as for Blast.
            go.layer = Physics.IgnoreRaycastLayer;
            Build.Box(go, size, true);
            BossCollision part = go.AddComponent<BossCollision>();
            // CollNumber and IsDestroy are private fields on BossCollision, so they are set by
            // name.
            Build.Set(part, "CollNumber", number);
            Build.Set(part, "IsDestroy", once);
        }
    }
}
