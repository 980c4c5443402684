// The host's dinosaur levels: the dino and its HUD, the level's values, sounds and camera cuts, a
// ground built by one of the map scripts, and a small town with houses, props, a star target,
// hazards and the helicopter. Enemies.Place adds the level's enemies.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class DinoLevel
    {
        /// <summary>Where the dino starts: MapGen's spawn tile, or the origin for the other two maps.</summary>
        public static Vector3 SpawnPoint(int level)
        {
            // Level 1, 4 and 7 give remainder 1 and start at (0, 0, 100). Every other level starts
            // at the origin. In C# a negative level keeps its sign in %, so it also starts at the
            // origin.
            return level % 3 == 1 ? new Vector3(0f, 0f, 100f) : Vector3.zero;
        }

        public static void Build(int level)
        {
            // The spawn is worked out once and handed to each builder, so the camera, town,
            // mission points, helicopter and enemies all sit relative to it.
            Vector3 spawn = SpawnPoint(level);

            MenuScene.Values();

            GameObject sounds = Host.Build.Obj("SoundManager");
            sounds.AddComponent<AudioSource>();
            SoundManager soundManager = sounds.AddComponent<SoundManager>();
            // Both sound arrays are private fields set by name: Sound0 to Sound8, and Other0 to
            // Other3.
            Host.Build.Set(soundManager, "Sounds", Host.Build.Sounds("Sound", 9));
            Host.Build.Set(soundManager, "OtherSounds", Host.Build.Sounds("Other", 4));

            // The camera starts 3 units above and 10 behind the spawn, and CameraFollowBall gets
            // the dino as its target just below.
            GameObject camera = Host.Build.Obj("Camera", null, spawn + new Vector3(0f, 3f, -10f));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            // Nine AudioSources, each carrying one clip from Camera0 to Camera8.
            for (int i = 0; i < 9; i++)
            {
                camera.AddComponent<AudioSource>().clip = Host.Build.Sound("Camera" + i);
            }
            CameraFollowBall follow = camera.AddComponent<CameraFollowBall>();

            // The dino is built before the HUD, ground and town because they hook its button
            // methods, its object and its transform. Enemies.Place runs last because it looks up
            // "Camera" and "HelicopterPoints" by name, and both must already exist.
            DinoController dino = BuildDino(spawn);
            follow.target = dino.transform;

            BuildHud(dino);
            BuildMission(spawn);
            BuildGround(level, dino);
            BuildTown(spawn, dino);
            BuildHelicopter(spawn);

            Enemies.Place(level);
        }

        private static DinoController BuildDino(Vector3 spawn)
        {
            GameObject go = Host.Build.Obj("Dino", null, spawn);
            // Enemies.Spawn without a dino position finds the dino through this tag.
            go.tag = "Player";
            Host.Build.Body(go);
            Host.Build.Box(go, new Vector3(1f, 1f, 1f));
            GameObject model = Host.Build.Obj("Model", go.transform);
            // Clips with a ":seconds" suffix get that length; "Stay2" and "Run" get the 1-second
            // default.
            Host.Build.Anim(model, "Stay1:2.583", "Stay2", "Stay3:1.68", "Stay4:4.29", "Run", "Attack1:0.8", "Attack2:1", "Death:2");
            Material skin = Host.Build.Mat("Dino");
            model.AddComponent<MeshRenderer>().material = skin;
            for (int i = 0; i < 3; i++)
            {
                Host.Build.Obj("Trail" + i, model.transform).AddComponent<TrailRenderer>().startWidth = 1f;
            }
            DinoController dino = go.AddComponent<DinoController>();
            // GeneralModel is private and set by name, while MoveOBJ is public. Both point into
            // the same dino: the model child and the root.
            Host.Build.Set(dino, "GeneralModel", model.transform);
            dino.MoveOBJ = go.transform;

            // Each effect below is parked under the inactive prefab holder, so only clones made
            // from it become active. Values set here, such as Dtime, are carried into every clone.
            GameObject deadFX = Host.Build.Prefab(Host.Build.Obj("DeadFX"));
            deadFX.AddComponent<DestroyTime>().Dtime = 2f;
            Host.Build.Set(dino, "DeadFX", deadFX.AddComponent<ParticleSystem>());
            GameObject hit = Host.Build.Prefab(Host.Build.Obj("HitFX"));
            hit.AddComponent<ParticleSystem>();
            Host.Build.Particles("Sparks", hit.transform);
            Host.Build.Particles("Dust", hit.transform);
            Host.Build.Set(dino, "prefHit", hit.transform);
            Host.Build.Set(dino, "CrackFX", Host.Build.Prefab(Host.Build.Obj("Crack")).transform);
            GameObject boom = Host.Build.Prefab(Host.Build.Obj("Boom"));
            boom.AddComponent<BoomDestroy>();
            Host.Build.Set(dino, "Boom", boom.transform);
            GameObject close = Host.Build.Prefab(Host.Build.Obj("AreaClosed"));
            close.AddComponent<DestroyTime>().Dtime = 3f;
            Host.Build.Set(dino, "CloseArea", close.transform);

            Host.Build.Set(dino, "SAttack1", Host.Build.Sound("Attack1"));
            Host.Build.Set(dino, "SAttack2", Host.Build.Sound("Attack2"));
            Host.Build.Set(dino, "SHits", Host.Build.Sounds("Hit", 3));
            Host.Build.Set(dino, "Destr1", Host.Build.Sound("Destroy"));
            Host.Build.Set(dino, "DinoMaterial", skin);
            // Array order is HouseIcon first, then BossIcon.
            Host.Build.Set(dino, "DestroyIcons", new[] { Host.Build.Sprite("HouseIcon"), Host.Build.Sprite("BossIcon") });
            return dino;
        }

        /// <summary>The level's HUD object with Interface, its sounds and the energy and health sliders.</summary>
        public static GameObject Hud(string name)
        {
            // Hud is public and builds only the parts shared by every HUD: the Interface with its
            // three sounds and two full 100-point sliders. BuildHud adds the dinosaur level's
            // extras.
            GameObject hud = Host.Build.Obj(name);
            hud.AddComponent<AudioSource>();
            Interface ui = hud.AddComponent<Interface>();
            Host.Build.Set(ui, "SHitBird", Host.Build.Sound("HitBird"));
            Host.Build.Set(ui, "SMonet", Host.Build.Sound("Monet"));
            Host.Build.Set(ui, "SHitTree", Host.Build.Sound("HitTree"));
            Host.Build.Slider("EnergySlider", hud.transform);
            Host.Build.Slider("HealthSlider", hud.transform);
            return hud;
        }

        private static void BuildHud(DinoController dino)
        {
            GameObject hud = Hud("Interface");
            // The house health bar and its icon exist only in the dinosaur level's HUD, not in
            // Hud().
            Slider house = Host.Build.Slider("HouseHPSlider", hud.transform);
            Host.Build.Obj("HouseIconOn", house.transform).AddComponent<Image>();
            // CNJoystick is an empty holder whose only child is Stick.
            Host.Build.Obj("Stick", Host.Build.Obj("CNJoystick", hud.transform).transform);
            Host.Build.Obj("Overlay", hud.transform).AddComponent<Image>();
            // This overlay is red with zero alpha, so it is invisible at the start.
            Host.Build.Obj("OverlayBL", hud.transform).AddComponent<Image>().color = new Color(1f, 0f, 0f, 0f);
            Host.Build.Obj("HudImg", hud.transform).AddComponent<Image>();
            Host.Build.Text("ScoreText", hud.transform, "0");
            // The dino's button methods are passed as UnityActions, so each must take no
            // arguments. Btns keeps the order bite, tail kick, sprint.
            HeldButton bite = Host.Build.Held("Bite", hud.transform, dino.btn1D, dino.btn1U);
            HeldButton kick = Host.Build.Held("TailKick", hud.transform, dino.btn2D, dino.btn2U);
            HeldButton sprint = Host.Build.Held("Sprint", hud.transform, dino.btn3D, dino.btn3U);
            Host.Build.Set(dino, "Btns", new[] { bite.gameObject, kick.gameObject, sprint.gameObject });
        }

        private static void BuildMission(Vector3 spawn)
        {
            GameObject go = Host.Build.Obj("Mission");
            // The first point is 20 above and 20 behind the spawn with no rotation. The second is
            // 60 right, 25 up and 60 back, pitched down 30 degrees and turned -45 degrees.
            Transform[] points = new Transform[2];
            points[0] = Host.Build.Obj("CamPoint0", go.transform, spawn + new Vector3(0f, 20f, -20f)).transform;
            points[1] = Host.Build.Obj("CamPoint1", go.transform, spawn + new Vector3(60f, 25f, -60f)).transform;
            points[1].rotation = Quaternion.Euler(30f, -45f, 0f);
            Host.Build.Set(go.AddComponent<Mission>(), "CamPoints", points);
        }

        /// <summary>Levels 1, 7, 10, .. use MapGen; 2, 5, .. MapGenerator; 3, 6, .. MapGenerator1.</summary>
        private static void BuildGround(int level, DinoController dino)
        {
            GameObject ground = Host.Build.Obj("Ground");
            float[] rots = { 0f, 90f, 180f, 270f };
            // Level 4 leaves remainder 1 and gets MapGen with size 3. Level 5 leaves 2 and gets
            // MapGenerator, and level 6 leaves 0 and falls to MapGenerator1. Every generator
            // shares the same four right-angle rotations.
            if (level % 3 == 1)
            {
                MapGen map = ground.AddComponent<MapGen>();
                map.size = 3;
                map.rots = rots;
                map.block = new Object[] { Tile("Block", true) };
                map.BlockCorner = Tile("BlockCorner", false);
                map.BlockSide = Tile("BlockSide", false);
                // Corner, side and spawn tiles are bare ground: filled is false, so no spawners.
                map.BlockSpawn = Tile("BlockSpawn", false);
            }
            else if (level % 3 == 2)
            {
                MapGenerator map = ground.AddComponent<MapGenerator>();
                map.size = 2;
                map.rots = rots;
                map.block = new[] { Tile("Block", true) };
                // Only the two later generators get the dino's object and controller.
                map.DinoPos = dino.gameObject;
                map.DinoController = dino;
            }
            else
            {
                MapGenerator1 map = ground.AddComponent<MapGenerator1>();
                map.size = 2;
                map.rots = rots;
                // The start tile is filled but not hidden. The repeating block is filled and
                // hidden, so its spawners start switched off.
                map.Startblock = new[] { Tile("StartBlock", true) };
                map.block = new[] { Tile("Block", true, true) };
                map.DinoPos = dino.gameObject;
                map.DinoController = dino;
            }
        }

        /// <summary>
        /// A 100-unit ground tile whose top lies just under the dino; filled tiles spawn a prop and a
        /// plant. A hidden tile keeps them off between its first and last child until MapGenerator1
        /// reveals them in turn; BotSpawn comes last of them as it leaves its place to the prop.
        /// </summary>
        private static GameObject Tile(string name, bool filled, bool hidden = false)
        {
            GameObject tile = Host.Build.Prefab(Host.Build.Obj(name));
            // The box is 100 by 1 by 100, centred 1 unit down, so it spans y -1.5 to -0.5. That
            // top meets the bottom of the dino's 1-unit box centred at y 0.
            BoxCollider box = Host.Build.Box(tile, new Vector3(100f, 1f, 100f));
            box.center = new Vector3(0f, -1f, 0f);
            if (hidden)
            {
                // Base is added first so that it is child 0, which the hiding loop below skips.
                Host.Build.Obj("Base", tile.transform);
            }
            if (filled)
            {
                // Each filled tile builds its own crate and citizen prefabs, so every Tile call
                // makes new ones.
                GameObject crate = Host.Build.Prefab(Host.Build.Obj("Crate"));
                Prop(crate, "EasyDestroy", new Vector3(2f, 2f, 2f));
                GameObject citizen = Host.Build.Prefab(Host.Build.Obj("Citizen"));
                Host.Build.Box(citizen, new Vector3(1f, 2f, 1f));
                GameObject head = Host.Build.Obj("Head", citizen.transform, new Vector3(0f, 1.8f, 0f));
                HatSpawn hats = citizen.AddComponent<HatSpawn>();
                Host.Build.Set(hats, "Head", head.transform);
                // Twelve hat prefabs, Hat0 to Hat11, all under the prefab holder.
                Object[] hatList = new Object[12];
                for (int i = 0; i < hatList.Length; i++)
                {
                    hatList[i] = Host.Build.Prefab(Host.Build.Obj("Hat" + i));
                }
                Host.Build.Set(hats, "Hats", hatList);
                PlantSpawn plants = Host.Build.Obj("PlantSpawn", tile.transform, new Vector3(-30f, 0f, 30f)).AddComponent<PlantSpawn>();
                // Bush first and a null second entry, as the list stands.
                plants.Plants = new Object[] { Host.Build.Prefab(Host.Build.Obj("Bush")), null };
                BotSpawn spawner = Host.Build.Obj("BotSpawn", tile.transform, new Vector3(30f, 1f, 30f)).AddComponent<BotSpawn>();
                // Order is crate, citizen, null, and the crate is set up as a breakable
                // EasyDestroy prop.
                Host.Build.Set(spawner, "Bots", new Object[] { crate, citizen, null });
            }
            if (hidden)
            {
                // In a filled hidden tile the children are Base (0), PlantSpawn (1) and BotSpawn
                // (2), so 1 and 2 are switched off. An unfilled hidden tile has only Base, and the
                // loop does nothing. Edge is added after the loop, so it stays active and is the
                // last child.
                for (int i = 1; i < tile.transform.childCount; i++)
                {
                    tile.transform.GetChild(i).gameObject.SetActive(false);
                }
                Host.Build.Obj("Edge", tile.transform);
            }
            return tile;
        }

        /// <summary>A prop that breaks when bitten or trampled (Hide5sec), with its shadow and dust.</summary>
        private static Hide5sec Prop(GameObject go, string tag, Vector3 size)
        {
            // Each prop gets its tag, a solid box, and two children the Hide5sec fields point to:
            // a Dust particle system and a Shadow.
            go.tag = tag;
            Host.Build.Box(go, size);
            Hide5sec hide = go.AddComponent<Hide5sec>();
            Host.Build.Set(hide, "DeadFX", Host.Build.Particles("Dust", go.transform));
            Host.Build.Set(hide, "Shadow", Host.Build.Obj("Shadow", go.transform));
            return hide;
        }

        private static HP House(string name, Transform parent, Vector3 position, Vector3 size, float health, int score)
        {
            // Position is local to the parent, so the town's houses follow the spawn point.
            GameObject go = Host.Build.Obj(name, parent, position);
            go.tag = "House";
            Host.Build.Box(go, size);
            HP hp = go.AddComponent<HP>();
            hp.health = health;
            hp.ObScore = score;
            Host.Build.Set(hp, "HouseFX", Host.Build.Particles("HouseFX", go.transform));
            Host.Build.Set(hp, "GeneralModel", Host.Build.Obj("Model", go.transform));
            Host.Build.Obj("HouseShadow", go.transform);
            // The ruin is a separate prefab named after the house plus "Ruin", with a 2-second
            // destroy clip.
            GameObject ruin = Host.Build.Prefab(Host.Build.Obj(name + "Ruin"));
            Host.Build.Anim(ruin, "HouseDestroy1:2");
            Host.Build.Set(hp, "DestroyModel", ruin);
            return hp;
        }

        /// <summary>
        /// Around the spawn: a house ahead within bite reach, the star target to the left, props to
        /// the right, then eastward a mine, a rocket and danger zone "2"; the hold area south-west,
        /// the camera trigger "1" south-east, and the palm, turret, arrow, birds and smoke further off.
        /// </summary>
        private static void BuildTown(Vector3 spawn, DinoController dino)
        {
            Transform town = Host.Build.Obj("Town", null, spawn).transform;
            // This house is 9 units ahead of the spawn with 10 health worth 20. The star target, 9
            // units to the left, has 5 health worth 30 and has isPter set.
            House("House", town, new Vector3(0f, 2.5f, 9f), new Vector3(6f, 5f, 4f), 10f, 20);
            HP star = House("StarTarget", town, new Vector3(-9f, 2.5f, 0f), new Vector3(4f, 5f, 4f), 5f, 30);
            Host.Build.Set(star, "isPter", true);

            // The three props differ in tag (EasyDestroy, EasyDestroyRot, Post) and the post is 4
            // units tall.
            Prop(Host.Build.Obj("Barrel", town, new Vector3(8f, 1f, 0f)), "EasyDestroy", new Vector3(2f, 2f, 2f));
            Prop(Host.Build.Obj("Fence", town, new Vector3(7f, 1f, 5f)), "EasyDestroyRot", new Vector3(2f, 2f, 2f));
            Prop(Host.Build.Obj("Post", town, new Vector3(7f, 2f, -5f)), "Post", new Vector3(1f, 4f, 1f));

            GameObject mine = Host.Build.Obj("Mine", town, new Vector3(20f, 0f, 0f));
            mine.tag = "Boom";
            // The mine, rocket, zone "2", hold area and trigger "1" all use trigger boxes, so
            // nothing collides with them solidly; they differ only by tag and size.
            Host.Build.Box(mine, new Vector3(4f, 4f, 4f), true);
            GameObject rocket = Host.Build.Obj("Rocket", town, new Vector3(32f, 0f, 0f));
            rocket.tag = "Hit";
            Host.Build.Box(rocket, new Vector3(4f, 4f, 4f), true);
            GameObject zone = Host.Build.Obj("2", town, new Vector3(50f, 0f, 0f));
            zone.tag = "DangerArea";
            Host.Build.Box(zone, new Vector3(10f, 4f, 10f), true);
            GameObject hold = Host.Build.Obj("AreaHold", town, new Vector3(-30f, 0f, -30f));
            hold.tag = "DangerArea";
            Host.Build.Box(hold, new Vector3(10f, 4f, 10f), true);
            // The hold area carries two renderers, its own with AreaBorder and a Fill child with
            // AreaFill.
            hold.AddComponent<MeshRenderer>().material = Host.Build.Mat("AreaBorder");
            Host.Build.Obj("Fill", hold.transform).AddComponent<MeshRenderer>().material = Host.Build.Mat("AreaFill");
            // CamTriggers sits at the town's origin, and trigger "1" is 30 right and 30 back
            // within it.
            GameObject cut = Host.Build.Obj("1", Host.Build.Obj("CamTriggers", town).transform, new Vector3(30f, 0f, -30f));
            cut.tag = "CamTrigger";
            Host.Build.Box(cut, new Vector3(6f, 4f, 6f), true);

            Host.Build.Obj("Palm", town, new Vector3(-20f, 0f, 20f)).AddComponent<Wiggle>();
            GameObject turret = Host.Build.Obj("Turret", town, new Vector3(40f, 2f, 40f));
            turret.AddComponent<SmoothLookAt>().target = dino.transform;
            turret.AddComponent<AddtoList>();
            FollowArrow arrow = Host.Build.Obj("Arrow", town, new Vector3(0f, 12f, 0f)).AddComponent<FollowArrow>();
            arrow.FollowingObject = dino.gameObject;
            arrow.offset = new Vector3(0f, 12f, 0f);
            arrow.speed = 5f;
            arrow.speedRot = 5f;
            arrow.rot = true;
            Host.Build.Obj("Birds", town, new Vector3(0f, 30f, 0f)).AddComponent<Birds>();
            // The smoke is a live scene object, not a prefab, so its Dtime applies to this object.
            Host.Build.Obj("Smoke", town, new Vector3(-20f, 5f, -20f)).AddComponent<DestroyTime>().Dtime = 3f;
        }

        /// <summary>The helicopter that brings reinforcements, its dust and its landing points; the enemies work fills its bots.</summary>
        private static void BuildHelicopter(Vector3 spawn)
        {
            // Enemies.Place finds this object by name. It replaces the single null bot set below
            // with the BotShield prefab.
            GameObject points = Host.Build.Obj("HelicopterPoints");
            Host.Build.Obj("Point0", points.transform, spawn + new Vector3(30f, 0f, 30f));
            Host.Build.Obj("Point1", points.transform, spawn + new Vector3(-30f, 0f, 30f));
            // The helicopter starts 80 above the spawn and HeliAir 1 above it. Neither is
            // parented, and both are placed in world space.
            Host.Build.Obj("helicopter", null, spawn + new Vector3(0f, 80f, 0f));
            Host.Build.Obj("HeliAir", null, spawn + new Vector3(0f, 1f, 0f));
            HeliPoints heli = points.AddComponent<HeliPoints>();
            Host.Build.Set(heli, "Bots", new Object[] { null });
        }
    }
}
