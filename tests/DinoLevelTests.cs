// Dinosaur level jobs played through the host's level builder, then the rules they rest on: the
// joystick angle, damage and heal, attack costs and touch damage by size.
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DinoLevelTests
{
    private static DinoController Dino()
    {
        return Object.FindObjectOfType<DinoController>();
    }

    /// <summary>
    /// Positions come from MoveOBJ rather than the controller's own transform; the walking, camera
    /// and spawn checks all compare against this point.
    /// </summary>
    private static Vector3 Pos()
    {
        return Dino().MoveOBJ.position;
    }

    /// <summary>Starts a level with the upgrades the shop saved, as a restart after buying them would.</summary>
    private static Session Level(string level, int size)
    {
        // The size pref is written after the first Start, and only the session from Restart is
        // returned, so callers get the level rebuilt with that size.
        TestHost.Start(level);
        PlayerPrefs.SetInt("DinoSizeValue", size);
        return TestHost.Restart(level);
    }

    /// <summary>Holds the stick at (x, y) until done says so, then lets it go.</summary>
    private static void WalkUntil(Session s, float x, float y, System.Func<bool> done)
    {
        // The condition is checked before each step, so at most 1000 engine steps run; the stick
        // is released before the assert, so the dino is left idle whether or not the goal was
        // reached.
        s.Stick(x, y);
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Engine.Step();
        }
        s.Stick(0f, 0f);
        Assert.True(done(), "did not get there");
    }

    /// <summary>
    /// The BoxCollider is added before T, so a placed prop can be touched or triggered; callers get
    /// back only the T component.
    /// </summary>
    private static T Thing<T>(string tag, Vector3 position) where T : Component
    {
        GameObject go = new GameObject(tag);
        go.tag = tag;
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void LevelStartTakesRatioAndUpgrades()
    {
        // The prefs are written after this first Start and read by the Restart below, which is why
        // the expected values come from them, for example attackdist 8 × 1.7 = 13.6 and a hit
        // effect scaled to 8 / 3.
        TestHost.Start("3");
        PlayerPrefs.SetInt("DinoSizeValue", 8);
        PlayerPrefs.SetInt("Attack1Value", 7);
        PlayerPrefs.SetInt("Attack2Value", 9);
        PlayerPrefs.SetFloat("Health", 130f);
        PlayerPrefs.SetInt("SpeedValue", 11);
        PlayerPrefs.SetInt("MaxSpeedValue", 4);
        PlayerPrefs.SetInt("DinoColor", 9);
        Session s = TestHost.Restart("3");
        s.Wait(0.5f);
        DinoController d = Dino();
        AllValues values = Object.FindObjectOfType<AllValues>();
        Transform hud = Object.FindObjectOfType<Interface>().transform;

        // Level "3" is compared with AllValues.GetRatio(2), and the star test reads its stars from
        // LvlStars[2], so level names and these indexes are one apart.
        Assert.Equal(AllValues.GetRatio(2), DinoController.Ratio);
        // Assert.Equal on a Vector3 goes through Equals, which is exact per component, not the
        // tolerant == operator.
        Assert.Equal(new Vector3(8f, 8f, 8f), d.transform.localScale);
        Assert.Equal(8f * 1.7f, d.attackdist, 3);
        Assert.Equal(7f, d.maxdmg1);
        Assert.Equal(9f, d.maxdmg2);
        Assert.Equal(11f, d.speed);
        Assert.Equal(15f, d.MaxSpeed);
        Assert.Equal(130f, DinoController.DinoHP);
        Assert.Equal(130f, hud.Find("HealthSlider").GetComponent<Slider>().maxValue);
        // The house health bar is hidden at start; the bite test shows it appearing after the
        // first hit.
        Assert.False(hud.Find("HouseHPSlider").gameObject.activeSelf);
        Material skin = (Material)Host.Build.Get(d, "DinoMaterial");
        Assert.Equal(values.MainColors[9], skin.GetColor("_Color"));
        Assert.Same(values.Ramp, skin.GetTexture("_Ramp"));
        // Build.Get reads a member by name; the first entry of prefHits must be scaled from the
        // size 8 set above.
        GameObject hit = ((List<GameObject>)Host.Build.Get(d, "prefHits"))[0];
        Assert.Equal(8f / 3f, hit.transform.localScale.x, 3);
        Assert.Equal(0.8f, hit.GetComponent<ParticleSystem>().main.startSizeMultiplier, 3);
        Assert.Equal(1.6f, hit.transform.GetChild(0).GetComponent<ParticleSystem>().main.startSizeMultiplier, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StickTurnsAndRunsTheDinoAndADoubleTapDashes()
    {
        Session s = TestHost.Start("3");
        DinoController d = Dino();
        // Stick (0.5, 0.5) points between +x and +z, so the heading is about 45 degrees and both x
        // and z grow; the camera then sits at the dino's x and 10 units behind it on z.
        s.Stick(0.5f, 0.5f);
        s.Wait(2f);
        Assert.InRange(d.MoveOBJ.eulerAngles.y, 44f, 46f);
        Vector3 p = Pos();
        Assert.True(p.x > 5f && p.z > 5f, "moved up-right: " + p);
        Transform cam = GameObject.Find("Camera").transform;
        Assert.Equal(p.x, cam.position.x, 1);
        Assert.Equal(p.z - 10f, cam.position.z, 1);

        // Holding Sprint alone lifts speed to MaxSpeed.
        s.Down("Sprint");
        s.Wait(0.5f);
        Assert.Equal(d.MaxSpeed, d.speed);
        s.Up("Sprint");
        s.Wait(0.5f);
        float energy = d.Energy;
        // Down, Up, Down with no frame between them count as a double tap: speed jumps to six
        // times MaxSpeed and 12 to 14 energy is spent, and releasing after 0.04 s drops speed to
        // SpeedConst.
        s.Down("Sprint");
        s.Up("Sprint");
        s.Down("Sprint");
        Assert.Equal(d.MaxSpeed * 6f, d.speed);
        s.Wait(0.04f);
        s.Up("Sprint");
        Assert.Equal(d.SpeedConst, d.speed);
        Assert.InRange(energy - d.Energy, 12f, 14f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BitesBreakTheHouseAndTheTailKickBreaksAProp()
    {
        Session s = TestHost.Start("3");
        s.Wait(1.1f);
        HP house = TestHost.Find<HP>("House");
        Slider slider = Object.FindObjectOfType<Interface>().transform.Find("HouseHPSlider").GetComponent<Slider>();
        float before = house.health;
        // One bite takes between Attack1Value and 10% more (plus 0.001 for float error) off the
        // house; the first hit also shows the house bar and adds a Crack child.
        s.Key("J", 0.1f);
        s.Wait(0.4f);
        Assert.InRange(before - house.health, AllValues.Attack1Value, AllValues.Attack1Value * 1.1f + 0.001f);
        Assert.True(slider.gameObject.activeSelf);
        Assert.Equal(house.health, slider.value);
        Assert.NotNull(house.transform.Find("Crack(Clone)"));

        // Up to ten more bites, 1.1 s apart, until the house loses its collider; at level "3"
        // Ratio is 2, so 20 × Ratio makes a score of exactly 40, and the tail kick on the fence
        // must push it past 40.
        for (int i = 0; i < 10 && house.GetComponent<Collider>() != null; i++)
        {
            s.Key("J", 1.1f);
        }
        Assert.Null(house.GetComponent<Collider>());
        Assert.Equal(20 * DinoController.Ratio, AllValues.CurrentScore);
        Assert.NotNull(house.transform.Find("HouseRuin(Clone)"));
        float y = house.transform.position.y;
        // The ruin must sink more than one unit within 1.5 s of the house breaking.
        s.Wait(1.5f);
        Assert.True(house.transform.position.y < y - 1f, "the ruin sinks");

        s.Key("K", 0.1f);
        s.Wait(1.5f);
        Assert.Null(GameObject.Find("Fence"));
        Assert.True(AllValues.CurrentScore > 40);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABigDinoWalkingIntoABotHurtsIt()
    {
        // The bot stands 6 units toward -z and 1 up, and stick (0.01, -0.7) walks toward it;
        // damage is size / 2 in integer arithmetic, 7 / 2 = 3, so health goes from 10 to 7.
        Session s = Level("1", 7);
        HP bot = Thing<HP>("Bot", Pos() + new Vector3(0f, 1f, -6f));
        bot.health = 10f;
        WalkUntil(s, 0.01f, -0.7f, () => bot.health < 10f);
        Assert.Equal(10f - 7 / 2, bot.health);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HazardsHurtAndTheHudShowsIt()
    {
        Session s = TestHost.Start("3");
        // With reachability off, the WWW stub fails at once without sending a request, so the
        // lost-level flow below runs with no network.
        Application.internetReachability = NetworkReachability.NotReachable;
        Text score = TestHost.Find<Text>("ScoreText");
        Image blood = TestHost.Find<Image>("OverlayBL");
        // The first walk reaches x 12; the second stops at the first HP loss, which must be
        // exactly 7 × Ratio, 14 at level "3".
        WalkUntil(s, 0.7f, 0.01f, () => Pos().x > 12f);
        float hp = DinoController.DinoHP;
        WalkUntil(s, 0.7f, 0.01f, () => DinoController.DinoHP < hp);
        Assert.Equal(hp - 7 * DinoController.Ratio, DinoController.DinoHP);
        s.Wait(0.5f);
        Assert.Equal(AllValues.CurrentScore.ToString(), score.text);
        Assert.NotEqual("0", score.text);
        // Once the explosion has spawned, one more step must bring the blood overlay alpha over
        // 0.5 and leave no Rocket.
        WalkUntil(s, 0.7f, 0.01f, () => GameObject.Find("Boom(Clone)") != null);
        Engine.Step();
        Assert.True(blood.color.a > 0.5f, "blood overlay");
        Assert.Null(GameObject.Find("Rocket"));
        // Past x 43 each step drains 0.2 × Ratio, 0.4 here, and the HudImg heart must then pulse
        // past scale 1.1 within 600 steps.
        WalkUntil(s, 0.7f, 0.01f, () => Pos().x > 43f);
        hp = DinoController.DinoHP;
        Engine.Step();
        Assert.Equal(0.2f * DinoController.Ratio, hp - DinoController.DinoHP, 3);

        Transform heart = GameObject.Find("HudImg").transform;
        bool beat = false;
        for (int i = 0; i < 600 && !beat; i++)
        {
            Engine.Step();
            beat = heart.localScale.x > 1.1f;
        }
        Assert.True(beat, "heartbeat at low HP");

        // The lost level must return to the Menu scene within 300 steps, with GoToUpgrade set.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Menu"; i++)
        {
            Engine.Step();
        }
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(AllValues.GoToUpgrade, "a lost level opens Upgrade");
        int[] unlocked = PlayerPrefsX.GetIntArray("LvlUnlocked");
        Assert.True(unlocked.Length == 0 || unlocked[3] == 1, "the next level stays locked");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheHoldAreaFillsAndCloses()
    {
        Session s = TestHost.Start("3");
        GameObject area = GameObject.Find("AreaHold");
        Material fill = area.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        // The walk ends once the area's own material has _StartOp over 1; the fill child's
        // separate material must then pass 0.2 within 5 s.
        WalkUntil(s, -0.5f, -0.5f, () => area.GetComponent<MeshRenderer>().material.GetFloat("_StartOp") > 1f);
        s.Wait(5f);
        Assert.True(fill.GetFloat("_StartOp") > 0.2f, "fills");
        // The SoundManager source is found while the area still stands, and its clip must be
        // Other0 once the area has closed.
        AudioSource sound = TestHost.Find<AudioSource>("SoundManager");
        // Waits up to 30 s; area == null is how the test detects the destroyed area.
        for (int i = 0; i < 30 && area != null; i++)
        {
            s.Wait(1f);
        }
        Assert.True(area == null, "closed");
        Assert.NotNull(GameObject.Find("AreaClosed(Clone)"));
        Assert.Equal("Other0", sound.clip.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACameraTriggerGlidesToItsPointAndBack()
    {
        Session s = TestHost.Start("3");
        DinoController d = Dino();
        Transform cam = GameObject.Find("Camera").transform;
        Transform point = GameObject.Find("CamPoint1").transform;
        // Once ActCam is set the stick is pushed again, yet the position must not change while the
        // camera glides to CamPoint1, and SetDamage(10) must leave HP unchanged.
        WalkUntil(s, 0.5f, -0.5f, () => d.ActCam);
        Engine.Step();
        Vector3 held = Pos();
        s.Stick(0.5f, -0.5f);
        s.Wait(2f);
        Assert.True(Vector3.Distance(cam.position, point.position) < 0.5f, "at the camera point");
        Assert.Equal(held, Pos());
        Assert.Null(GameObject.Find("1"));
        float hp = DinoController.DinoHP;
        DinoController.SetDamage(10f);
        Engine.Step();
        Assert.Equal(hp, DinoController.DinoHP);

        // The stick is never released, so after ActCam clears and CameraFollowBall is back on, the
        // dino must cover more than 3 units in 1 s and the camera must follow its x again.
        s.Wait(4f);
        Assert.False(d.ActCam);
        Assert.True(cam.GetComponent<CameraFollowBall>().enabled);
        s.Wait(1f);
        Assert.True(Vector3.Distance(held, Pos()) > 3f, "moves again");
        Assert.Equal(Pos().x, cam.position.x, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MapsBuildTheGroundAndExtendIt()
    {
        Session s = TestHost.Start("1");
        s.Wait(0.1f);
        Transform ground = GameObject.Find("Ground").transform;
        // Level "1" builds a 3 × 3 ground at 0, 100 and 200 on x and z: the four corners are
        // BlockCorner, (0, 100) is BlockSpawn where the dino starts, the centre (100, 100) is a
        // plain Block and the other three are BlockSide.
        Assert.Equal(9, ground.childCount);
        foreach (Transform tile in ground)
        {
            Vector3 p = tile.position;
            bool corner = (p.x == 0f || p.x == 200f) && (p.z == 0f || p.z == 200f);
            bool spawn = p.x == 0f && p.z == 100f;
            bool side = !corner && !spawn && (p.x != 100f || p.z != 100f);
            Assert.Equal(corner ? "BlockCorner(Clone)" : spawn ? "BlockSpawn(Clone)" : side ? "BlockSide(Clone)" : "Block(Clone)", tile.name);
        }
        Assert.Equal(new Vector3(0f, 0f, 100f), Pos());
        Assert.Null(GameObject.Find("BotSpawn"));
        GameObject citizen = GameObject.Find("Citizen(Clone)");
        Assert.True(citizen == null || citizen.transform.Find("Head").childCount == 1, "a citizen wears a hat");

        foreach (string level in new[] { "2", "3" })
        {
            s = TestHost.Start(level);
            ground = GameObject.Find("Ground").transform;
            int tiles = ground.childCount;
            // In levels "2" and "3", walking past x 51 adds exactly three tiles at x 200, and
            // every part of them must be active.
            WalkUntil(s, 0.7f, 0.01f, () => Pos().x > 51f);
            s.Wait(1.5f);
            Assert.Equal(tiles + 3, ground.childCount);
            for (int i = tiles; i < tiles + 3; i++)
            {
                Transform tile = ground.GetChild(i);
                Assert.Equal(200f, tile.position.x);
                foreach (Transform part in tile)
                {
                    Assert.True(part.gameObject.activeSelf, "revealed");
                }
            }
            // Back over the border and ahead again, in danger zone "2": no two tiles share a place.
            DinoController.DinoHP = 1000f;
            // With HP at 1000, the dino walks back under x 45 and out past 55; the HashSet uses
            // Vector3.Equals, which is exact, so it flags only tiles at identical coordinates.
            WalkUntil(s, -0.7f, 0.01f, () => Pos().x < 45f);
            s.Wait(1.5f);
            WalkUntil(s, 0.7f, 0.01f, () => Pos().x > 55f);
            s.Wait(1.5f);
            HashSet<Vector3> places = new HashSet<Vector3>();
            foreach (Transform tile in ground)
            {
                Assert.True(places.Add(tile.position), "two tiles at " + tile.position);
            }
        }
        Assert.Null(GameObject.Find("BotSpawn"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeathAfterAStarFinishesThePassedLevel()
    {
        Session s = TestHost.Start("3");
        Application.internetReachability = NetworkReachability.NotReachable;
        HP star = TestHost.Find<HP>("StarTarget");
        // A 0.3 s step left brings the star target in reach; up to six bites remove its collider
        // and the HUD counts one star.
        s.Stick(-0.7f, 0.01f);
        s.Wait(0.3f);
        s.Stick(0f, 0f);
        s.Wait(1f);
        for (int i = 0; i < 6 && star.GetComponent<Collider>() != null; i++)
        {
            s.Key("J", 1.1f);
        }
        Assert.Equal(1, Object.FindObjectOfType<Interface>().StarsCount);
        int score = AllValues.CurrentScore;

        // Past x 46 the level ends within 20 s and the Menu opens on its level list; index 3 stays
        // locked, index 2 stores the one star, and the arena board must hold the score read before
        // the walk.
        WalkUntil(s, 0.7f, 0.01f, () => Pos().x > 46f);
        for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "Menu"; i++)
        {
            s.Wait(1f);
        }
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        s.Wait(0.1f);
        Assert.True((bool)Build.Get(Object.FindObjectOfType<MainMenu>(), "LevelMenu"), "the menu did not open on the level list");
        Assert.Equal(0, PlayerPrefsX.GetIntArray("LvlUnlocked")[3]);
        Assert.Equal(1, PlayerPrefsX.GetIntArray("LvlStars")[2]);
        Assert.Contains(LeaderboardManager.instance.GetLeaderboard("arena"), v => v.score == score);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PropsAndEffects()
    {
        Session s = TestHost.Start("3");
        s.Wait(0.1f);
        DinoController d = Dino();
        Transform turret = GameObject.Find("Turret").transform;
        Transform palm = GameObject.Find("Palm").transform;
        Vector3 palmAt = palm.forward;
        // By 0.1 s after start the turret is in the dino's EnemyList and has no AddtoList
        // component.
        Assert.Contains(turret, d.EnemyList);
        Assert.Null(turret.GetComponent<AddtoList>());

        GameObject barrel = GameObject.Find("Barrel");
        // Walking into the barrel removes its collider and its Shadow child and brings the score
        // to between Ratio and twice Ratio; Hide5sec then removes the object within 1.2 s.
        WalkUntil(s, 0.7f, 0.01f, () => barrel.GetComponent<Collider>() == null);
        Assert.Null(barrel.transform.Find("Shadow"));
        Assert.InRange(AllValues.CurrentScore, DinoController.Ratio, 2 * DinoController.Ratio);
        s.Wait(1.2f);
        Assert.True(barrel == null, "Hide5sec removes the prop");

        // audioS[2] plays once for the explosion, and the Boom and Smoke are gone 0.6 s later.
        int booms = DinoController.audioS[2].playCount;
        WalkUntil(s, 0.7f, 0.01f, () => GameObject.Find("Boom(Clone)") != null);
        Assert.Equal(booms + 1, DinoController.audioS[2].playCount);
        s.Wait(0.6f);
        Assert.Null(GameObject.Find("Boom(Clone)"));
        Assert.Null(GameObject.Find("Smoke"));

        // look points from the turret to the dino, so a turret facing the dino has forward within
        // 0.2 of it; the Arrow hangs about 12 above the dino and the Birds sit exactly on it.
        Vector3 look = (Pos() - turret.position).normalized;
        Assert.True(Vector3.Distance(turret.forward, look) < 0.2f, "turret looks at the dino");
        Assert.True(Vector3.Distance(GameObject.Find("Arrow").transform.position, Pos() + new Vector3(0f, 12f, 0f)) < 2f);
        Assert.Equal(Pos(), GameObject.Find("Birds").transform.position);
        Assert.True(Vector3.Distance(palmAt, palm.forward) > 0.02f, "the palm wiggles");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoystickAngleInEachQuadrant()
    {
        Session s = TestHost.Start("1");
        DinoController d = Dino();
        // Each row is stick x, stick y and the expected heading; the headings fit atan2(x, y) in
        // degrees taken into 0..360, e.g. (0.2, 0.6) gives 18.43 and (-0.5, 0) gives 270.
        // Precision 0 rounds both sides to whole degrees, and the 2.5 s wait gives each turn time
        // to finish.
        float[,] cases = { { 0.5f, 0.5f, 45f }, { 0.5f, -0.5f, 135f }, { -0.5f, -0.5f, 225f }, { -0.5f, 0.5f, 315f }, { 0.2f, 0.6f, 18.43f }, { -0.5f, 0f, 270f } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            s.Stick(cases[i, 0], cases[i, 1]);
            s.Wait(2.5f);
            Assert.Equal(cases[i, 2], d.MoveOBJ.eulerAngles.y, 0);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DamageAndHealScaleByRatioAndHealIsCapped()
    {
        Session s = TestHost.Start("3");
        s.Wait(0.2f);
        // At level "3" Ratio is 2: a 10 damage hit costs 14 to 20 HP, and RegenHP(5) from 50 must
        // reach 60, which is 5 × 2 added, playing audioS[8] once.
        Assert.Equal(2, DinoController.Ratio);
        float hp = DinoController.DinoHP;
        DinoController.SetDamage(10f);
        Assert.InRange(hp - DinoController.DinoHP, 14f, 20f);
        DinoController.DinoHP = 50f;
        DinoController.RegenHP(5f);
        Assert.Equal(60f, DinoController.DinoHP);
        Assert.Equal(1, DinoController.audioS[8].playCount);
        // RegenHPRobot(100) stops at AllValues.Health rather than adding the full amount.
        DinoController.RegenHPRobot(100f);
        Assert.Equal(AllValues.Health, DinoController.DinoHP);
        Assert.Equal(1, DinoController.audioS[2].playCount);

        string[] zones = { "1", "3" };
        float[] drains = { 0.03f, 0.05f };
        for (int i = 0; i < zones.Length; i++)
        {
            // A trigger tagged DangerArea and named "1" or "3" is put on the dino; after 0.04 s
            // one step must drain 0.06 or 0.1 HP, the zone's drain times Ratio 2, and the zone is
            // destroyed with a wait before the next one is placed.
            BoxCollider zone = Thing<BoxCollider>("DangerArea", Pos());
            zone.name = zones[i];
            zone.isTrigger = true;
            s.Wait(0.04f);
            hp = DinoController.DinoHP;
            Engine.Step();
            Assert.Equal(drains[i] * 2, hp - DinoController.DinoHP, 4);
            Object.Destroy(zone.gameObject);
            s.Wait(0.04f);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AttackCoolDownAndEnergyCosts()
    {
        Session s = TestHost.Start("3");
        DinoController d = Dino();
        s.Wait(1.1f);
        AudioSource attacks = DinoController.audioS[1];
        // Holding J for 2.2 s gives three attack sounds.
        s.Key("J", 2.2f);
        Assert.Equal(3, attacks.playCount);
        s.Wait(2f);

        float energy = d.Energy;
        // A bite costs 7.5 to 8 energy and the tail kick 29.5 to 30; below, K at 25 energy and J
        // at 6 energy must play no attack sound.
        s.Key("J", 0.02f);
        Assert.InRange(energy - d.Energy, 7.5f, 8f);
        s.Wait(1.5f);
        energy = d.Energy;
        s.Key("K", 0.02f);
        Assert.InRange(energy - d.Energy, 29.5f, 30f);
        s.Wait(1.5f);

        int plays = attacks.playCount;
        d.Energy = 25f;
        s.Key("K", 0.1f);
        d.Energy = 6f;
        s.Key("J", 0.1f);
        Assert.Equal(plays, attacks.playCount);

        // Stick (-0.5, -0.5) turns the dino to about 225 degrees.
        s.Stick(-0.5f, -0.5f);
        s.Wait(1f);
        Assert.InRange(d.MoveOBJ.eulerAngles.y, 220f, 230f);
        s.Stick(0.5f, 0.5f);
        s.Wait(0.2f);
        s.Down("Sprint");
        energy = d.Energy;
        Engine.Step();
        Assert.Equal(0.5f - 14f * Engine.FixedStep, energy - d.Energy, 3);
        s.Up("Sprint");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TouchHurtsByTagAndSize()
    {
        // Each size gets a fresh level with every prop on the dino; damage is size / 2 in integer
        // arithmetic, 3 at size 7 and 4 at size 9. Bots are hurt above size 6 and Soldiers above
        // 8, a House loses 1 above 6, EasyDestroy and Post lose their colliders at every size, and
        // EasyDestroyRot only above 6.
        int[] sizes = { 5, 7, 9 };
        foreach (int size in sizes)
        {
            Session s = Level("1", size);
            Vector3 at = Pos();
            HP bot = Thing<HP>("Bot", at);
            HP house = Thing<HP>("House", at);
            HP soldier = Thing<HP>("Soldier", at);
            Hide5sec easy = Thing<Hide5sec>("EasyDestroy", at);
            Hide5sec rot = Thing<Hide5sec>("EasyDestroyRot", at);
            Hide5sec post = Thing<Hide5sec>("Post", at);
            bot.health = house.health = soldier.health = 50f;
            s.Wait(0.1f);
            Assert.Equal(size > 6 ? 50f - size / 2 : 50f, bot.health);
            Assert.Equal(size > 6 ? 49f : 50f, house.health);
            Assert.Equal(size > 8 ? 50f - size / 2 : 50f, soldier.health);
            Assert.Null(easy.GetComponent<Collider>());
            Assert.Null(post.GetComponent<Collider>());
            Assert.Equal(size > 6, rot.GetComponent<Collider>() == null);
            Assert.Empty(Engine.Errors);
        }
    }
}
