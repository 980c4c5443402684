// Enemies, tutorial bots, bosses and reinforcements in a dinosaur level.
using System;
using Host;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Looked up again on every access rather than cached, so after a level is opened again it
    /// finds the player-tagged object of the new scene instead of one from an earlier scene.
    /// </summary>
    private static Transform Dino
    {
        get { return GameObject.FindWithTag("Player").transform; }
    }

    /// <summary>Opens level 2 (ratio 1, the dino at the origin) and lets it start.</summary>
    private static Session Level()
    {
        Session session = TestHost.Start("2");
        session.Wait(0.2f);
        return session;
    }

    /// <summary>Runs frames until the condition holds or the time is up; true if it held.</summary>
    private static bool Until(Func<bool> condition, float seconds)
    {
        // The condition is checked before each step, and once more after the time is up so a
        // condition that first holds after the last step still counts; if FixedStep were 0.02, a
        // limit of 0.1 seconds would allow about five steps.
        for (float t = 0f; t < seconds; t += Engine.FixedStep)
        {
            if (condition())
            {
                return true;
            }
            Engine.Step();
        }
        return condition();
    }

    /// <summary>Counts the particle hits on the dino that its particle system reports.</summary>
    private class DinoHits : MonoBehaviour
    {
        /// <summary>
        /// Raised only for hits on objects that carry a DinoController; the last-boss test adds
        /// this component to its fire and rocket objects and reads the count from there.
        /// </summary>
        public int Count;

        /// <summary>
        /// Unity calls this on the object that owns the particle system with each object its
        /// particles hit, provided the system sends collision messages.
        /// </summary>
        private void OnParticleCollision(GameObject other)
        {
            if (other.GetComponent<DinoController>() != null)
            {
                Count++;
            }
        }
    }

    /// <summary>Opens a level again, as a restart would, after the given save is written.</summary>
    private static Session Reopen(string level, Action save)
    {
        // The first Start opens the level so the save can be written; Restart then opens it again
        // so the level reads those saved values at start-up.
        TestHost.Start(level);
        save();
        Session session = TestHost.Restart(level);
        session.Wait(0.2f);
        return session;
    }

    /// <summary>Opens a level with a save whose health and bite keep the dino alive through a boss fight.</summary>
    private static Session StrongDino(string level)
    {
        return Reopen(level, () =>
        {
            PlayerPrefs.SetFloat("Health", 1e7f);
            PlayerPrefs.SetInt("Attack1Value", 1000);
        });
    }

    /// <summary>Steers the stick towards the target while it is farther than keep, until the condition holds.</summary>
    private static bool Follow(Session session, Func<Transform> target, float keep, Func<bool> condition, float seconds)
    {
        bool held = Until(() =>
        {
            // Flattened to the ground plane so a height difference, such as a raised boss, changes
            // neither the direction nor the distance compared with keep.
            Vector3 way = target().position - Dino.position;
            way.y = 0f;
            if (way.magnitude > keep)
            {
                // The 0.001 offset keeps both axes off exact zero; a target straight along -z
                // gives a stick of about (0.001, -0.999).
                session.Stick(way.normalized.x + 0.001f, way.normalized.z + 0.001f);
            }
            else
            {
                // Inside the keep distance the stick is released so the dino stops; with keep 0 it
                // walks into the target for the whole wait.
                session.Stick(0f, 0f);
            }
            return condition();
        }, seconds);
        // Released after the wait as well, so later steps of the test do not keep the dino
        // walking.
        session.Stick(0f, 0f);
        return held;
    }

    /// <summary>
    /// Holds J (bite) until the score rises, following the target if one is given; the heal shows
    /// in the frame the enemy dies. Returns the change of the soldier count in that frame.
    /// </summary>
    private static int BiteToDeath(int minScore, int maxScore, Session session = null, Transform target = null)
    {
        DinoController dino = Dino.GetComponent<DinoController>();
        int score = AllValues.CurrentScore;
        float hpBefore = DinoController.DinoHP;
        int soldiers = dino.SoldierCount;
        // While the score is unchanged, each call refreshes the health and soldier count, so when
        // the score changes they hold the values from just before the final step, and the heal and
        // soldier change are measured across that one frame.
        Func<bool> died = () =>
        {
            if (AllValues.CurrentScore == score)
            {
                hpBefore = DinoController.DinoHP;
                soldiers = dino.SoldierCount;
                return false;
            }
            return true;
        };
        Input.SetKey(KeyCode.J, true);
        // With a target, the dino follows it to within 5 units while biting; without one it bites
        // from where it stands.
        Assert.True(target == null ? Until(died, 10f) : Follow(session, () => target, 5f, died, 10f), "the enemy did not die to bites");
        Input.SetKey(KeyCode.J, false);
        Assert.InRange(AllValues.CurrentScore - score, minScore, maxScore);
        // The heal is checked only when the dino was below full health before the kill, since at
        // full health its HP has no room to rise.
        if (hpBefore < AllValues.Health)
        {
            Assert.True(DinoController.DinoHP > hpBefore, "no heal on the kill");
        }
        // For an enemy whose spawn added one soldier, a kill that takes it back returns -1.
        return dino.SoldierCount - soldiers;
    }

    /// <summary>Opens level 2 with a save whose dino has the largest size, so its bite reaches farther.</summary>
    private static Session BigDino(int bite)
    {
        return Reopen("2", () =>
        {
            PlayerPrefs.SetInt("DinoSizeValue", 10);
            PlayerPrefs.SetInt("Attack1Value", bite);
        });
    }

    /// <summary>
    /// A fire distance of 0 skips the firing check; when the bite distance equals the fire
    /// distance, the enemy that fired is the one bitten, otherwise a second one is spawned closer,
    /// e.g. BMP fires from 12 units and is bitten at 6.
    /// </summary>
    [Theory]
    [InlineData("BMP", 12f, 6f, 5, 5)]
    [InlineData("BotLookAt", 20f, 6f, 5, 5)]
    [InlineData("BotMachineGun", 20f, 6f, 5, 5)]
    [InlineData("BotShield", 8f, 8f, 5, 5)]
    [InlineData("ChickenRobot", 15f, 15f, 5, 5)]
    [InlineData("HoverTank", 20f, 6f, 5, 5)]
    [InlineData("HoverTank1", 20f, 6f, 20, 34)]
    [InlineData("LaserRobot", 10f, 6f, 5, 5)]
    [InlineData("RobotSpider", 20f, 6f, 5, 5)]
    [InlineData("Inhabitant", 0f, 6f, 1, 4)]
    [InlineData("BotTutorLook", 15f, 6f, 5, 5)]
    public void EnemyWakesFiresAndDiesToBites(string kind, float fireDistance, float biteDistance, int minScore, int maxScore)
    {
        Level();
        DinoController dino = Dino.GetComponent<DinoController>();
        int soldiers = dino.SoldierCount;
        // Spawned 70 units to the side as a control that must neither move nor fire during the
        // whole test.
        GameObject far = Enemies.Spawn(kind, Dino.position + new Vector3(70f, 0f, 0f));
        // The change of the soldier count caused by this one spawn, which the kill must undo.
        int counted = dino.SoldierCount - soldiers;
        Vector3 farPosition = far.transform.position;
        GameObject enemy = null;
        if (fireDistance > 0f)
        {
            enemy = Enemies.Spawn(kind, Dino.position + new Vector3(0f, 0f, -fireDistance));
            // Any HP below AllValues.Health counts as damage from this enemy.
            Assert.True(Until(() => DinoController.DinoHP < AllValues.Health, 6f), kind + " did not hurt the dino");
        }
        if (biteDistance != fireDistance)
        {
            // This later spawn is the one kept in enemy, so the removal check below waits for the
            // bitten one.
            enemy = Enemies.Spawn(kind, Dino.position + new Vector3(0f, 0f, -biteDistance));
        }
        // If the spawn added one soldier, counted is 1 and the kill frame must return -1.
        Assert.True(-counted == BiteToDeath(minScore, maxScore), kind + " did not take back at its death the soldier it counted");
        // Unity's bool conversion of a destroyed object is false, so this waits for the bitten
        // enemy to be destroyed.
        Assert.True(Until(() => !enemy, 6f), kind + " was not removed after its death");
        // Vector3 equality here compares exact components, so the far enemy must not have moved at
        // all.
        Assert.Equal(farPosition, far.transform.position);
        // Inactive children are included, so an emitter that was switched off after firing still
        // has its particles counted.
        foreach (ParticleSystem ps in far.GetComponentsInChildren<ParticleSystem>(true))
        {
            Assert.True(ps.particleCount == 0, kind + " out of range fired");
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GunshipTeslaAndRocketsAimAtTheDino()
    {
        Level();
        Transform gun = Enemies.Spawn("HeliHard", Dino.position + new Vector3(0f, 5f, -15f)).transform.Find("Gun");
        ParticleSystem near = Enemies.Spawn("TeslaEmit", Dino.position + new Vector3(-15f, 0f, 0f)).GetComponentInChildren<ParticleSystem>(true);
        ParticleSystem far = Enemies.Spawn("TeslaEmit", Dino.position + new Vector3(-40f, 0f, 0f)).GetComponentInChildren<ParticleSystem>(true);
        GameObject battery = Enemies.Spawn("AimRocket", Dino.position + new Vector3(0f, 0f, 40f));
        ParticleSystem rocket = battery.transform.Find("Rocket").GetComponent<ParticleSystem>();

        Assert.True(Until(() => DinoController.DinoHP < AllValues.Health, 3f), "the gunship did not hurt the dino");
        // The check runs in two consecutive frames, stepping after each, so the gun must keep
        // tracking the dino.
        for (int frame = 0; frame < 2; frame++, Engine.Step())
        {
            // Two unit vectors that differ by less than 0.05 point within about 2.9 degrees of
            // each other.
            Assert.True((gun.forward - (Dino.position - gun.position).normalized).magnitude < 0.05f, "the gunship's gun does not aim at the dino");
        }
        // The emitter at 15 units is active and the one at 40 is not, so the activation range lies
        // between those distances.
        Assert.True(near.gameObject.activeSelf);
        Assert.False(far.gameObject.activeSelf);
        Vector3 toDino = (Dino.position - near.transform.position).normalized;
        Assert.True((near.transform.forward - toDino).magnitude < 0.05f, "the discharge does not follow the dino");
        // The near discharge must hold more than four particles beyond the far one's count.
        Assert.True(Until(() => near.particleCount > far.particleCount + 4, 2f), "the discharge streams only in range");

        Assert.True(Until(() => rocket.particleCount > 0, 2f), "no rocket fired");
        Transform aim = battery.transform.Find("Aim0");
        Assert.True(aim.gameObject.activeSelf);
        // The aim marker lands 6 to 17 units from the dino, and the rocket emitter sits exactly
        // above it at height 20.
        Assert.InRange((aim.position - Dino.position).magnitude, 6f, 17f);
        Assert.Equal(new Vector3(aim.position.x, 20f, aim.position.z), rocket.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RangedBotsDieToABiteFromBeyondTheirCloseBand()
    {
        // A bite value of 3 on the largest dino, so the kill relies on the bite's reach.
        BigDino(3);
        foreach (string kind in new[] { "BotLookAt", "BotTutorLook" })
        {
            GameObject bot = Enemies.Spawn(kind, Dino.position + new Vector3(0f, 0f, -13f));
            BiteToDeath(5, 5);
            // Measured in the frame of the kill: the bot died while still more than 12 units away,
            // having been spawned at 13.
            Assert.True((bot.transform.position - Dino.position).magnitude > 12f);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialBotsAndTheFenceTheBotOpens()
    {
        // Level 1 holds both tutorial bots in its scene.
        TestHost.Start("1").Wait(0.2f);
        Assert.NotNull(GameObject.Find("BotTutor"));
        Assert.NotNull(GameObject.Find("BotTutorLook"));
        GameObject bot = Enemies.Spawn("BotTutor", Dino.position + new Vector3(0f, 0f, -6f));
        BotTutor tutor = bot.GetComponent<BotTutor>();
        // Build.Get reads the bot's member by name; the fence object kept here is compared with
        // null after the kill.
        GameObject fence = (GameObject)Build.Get(tutor, "FenceColl");
        GameObject[] targets = (GameObject[])Build.Get(tutor, "Targets");
        // Before the kill, neither the first target nor the zone is active.
        Assert.False(targets[0].activeSelf || tutor.Zone.activeSelf);
        Assert.NotNull(bot.transform.Find("Head").GetChild(0));

        BiteToDeath(1, 4);
        // One more frame lets the fence's removal take effect before Unity's null comparison below
        // reports it destroyed.
        Engine.Step();
        Assert.True(fence == null, "the fence is still closed");
        Assert.True(targets[0].activeSelf && targets[1].activeSelf && tutor.Zone.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Boss1StepsThroughItsFourStatesAndDiesToBites()
    {
        // Level 15 with the strong save, so the dino survives every state of the boss.
        Session session = StrongDino("15");
        Boss1 boss = UnityEngine.Object.FindObjectOfType<Boss1>();
        GameObject model = boss.transform.Find("Model").gameObject;
        GameObject shocker = boss.transform.Find("Shocker").gameObject;
        Assert.False(model.activeSelf);
        // The dino walks to within 35 units; the model turning active marks the boss waking.
        Assert.True(Follow(session, () => boss.transform, 35f, () => model.activeSelf, 5f), "the boss did not wake");
        Assert.True(Until(() => boss.Bullets.particleCount > 1, 1f), "the guns do not stream");
        // Each state is awaited for up to 5.2 seconds while the dino keeps within range.
        Assert.True(Follow(session, () => boss.transform, 35f, () => boss.State == 1, 5.2f));
        // A tenth of a second lets the new state switch its emitters before they are checked.
        Engine.Run(0.1f);
        Assert.True(boss.Rockets.isPlaying && boss.Bullets.isStopped);
        Assert.True(Follow(session, () => boss.transform, 35f, () => boss.State == 2, 5.2f));
        Engine.Run(0.1f);
        Assert.True(shocker.activeSelf, "no charge with the shocker");
        float hp = DinoController.DinoHP;
        Assert.True(Until(() => DinoController.DinoHP < hp, 5f), "the charge did not burn the dino");

        // The charge carries the boss out of range, where it hides and comes to rest; it wakes
        // again each time the dino walks back into range, until the charge's time is up.
        Assert.True(Until(() => !model.activeSelf, 5f), "the charge stayed in range");
        // With keep 0 the dino chases the boss through the whole charge, for up to 60 seconds,
        // until state 3 begins.
        Assert.True(Follow(session, () => boss.transform, 0f, () => boss.State == 3, 60f), "the boss did not come back from its charge");
        Engine.Run(0.1f);
        Assert.False(shocker.activeSelf);
        Assert.True(Follow(session, () => boss.transform, 35f, () => boss.State == 0, 5.2f));

        // The kill must give exactly 500 times the level's ratio, with the dino following the boss
        // while it bites.
        BiteToDeath(500 * DinoController.Ratio, 500 * DinoController.Ratio, session, boss.transform);
        // The boss object must be destroyed within 4.5 seconds of the kill.
        Assert.True(Until(() => !boss, 4.5f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastBossHitsTheDinoAheadWithSwordsFireAndRockets()
    {
        Session session = StrongDino("30");
        BossLast boss = UnityEngine.Object.FindObjectOfType<BossLast>();
        // The first of the boss's sword colliders; it turning active again marks the second sword
        // attack.
        GameObject sword = ((GameObject[])Build.Get(boss, "SwordColls"))[0];
        GameObject fire = (GameObject)Build.Get(boss, "Fire");
        GameObject rockets = (GameObject)Build.Get(boss, "Rockets");

        // Up to the start trigger, unhurt, then over the centre platform onto the one ahead of the boss.
        float hp = DinoController.DinoHP;
        session.Stick(0.01f, 1f);
        // A StateTimer of zero or more marks the start of the fight, and the dino must still be at
        // full HP then.
        Assert.True(Until(() => boss.StateTimer >= 0f, 10f), "the fight did not start");
        Assert.Equal(hp, DinoController.DinoHP);
        Assert.True(Until(() => (int)Build.Get(boss, "collis") == 3, 4f), "the dino did not reach the platform ahead");
        // Half a second more carries the dino onto the platform before the stick is released.
        Engine.Run(0.5f);
        session.Stick(0f, 0f);

        // The swords hit as they come out, then the fire and the rockets, then the swords again.
        Assert.True(Until(() => DinoController.DinoHP < hp, 6f), "no sword hit");
        // Added only after the first sword hit, so the counts cover only the later fire and rocket
        // attacks.
        DinoHits fireHits = fire.AddComponent<DinoHits>();
        DinoHits rocketHits = rockets.AddComponent<DinoHits>();
        Assert.True(Until(() => fireHits.Count > 1, 20f), "the fire does not reach the dino");
        Assert.True(Until(() => rocketHits.Count > 1, 20f), "the rockets do not reach the dino");
        // Once a sword is out again, the very next frame must lower HP.
        Assert.True(Until(() => sword.activeSelf, 20f));
        hp = DinoController.DinoHP;
        Engine.Step();
        Assert.True(DinoController.DinoHP < hp, "no second sword hit");

        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastBossCollapsesAPlatformHitsWithSwordsAndGivesThreeStars()
    {
        Session session = Level();
        // Spawned into level 2 four units behind the dino, so the bridge and platforms lie along
        // -z.
        BossLast boss = Enemies.Spawn("BossLast", Dino.position + new Vector3(0f, 0f, -4f)).GetComponentInChildren<BossLast>();
        GameObject[] platforms = (GameObject[])Build.Get(boss, "Platforms");

        // Over the bridge and the centre platform onto the one ahead of the boss.
        session.Stick(0.01f, -1f);
        Assert.True(Until(() => (int)Build.Get(boss, "collis") == 3, 4f), "the dino did not reach the platform ahead");
        Engine.Run(0.5f);
        session.Stick(0f, 0f);

        float hp = DinoController.DinoHP;
        Assert.True(Until(() => DinoController.DinoHP < hp, 6f), "no sword hit");

        // J is held through the collapse and on until the boss dies.
        Input.SetKey(KeyCode.J, true);
        // The first collapse comes once the boss is below two thirds of its health; with a full
        // health of 3000 it would come below 2000.
        Assert.True(Until(() => (int)Build.Get(boss, "destroyedCount") == 1, 3f), "no collapse under two thirds of the boss's health");
        Assert.True(boss.hp.health < boss.hp.healthConst * 2f / 3f);
        Interface hud = UnityEngine.Object.FindObjectOfType<Interface>();
        // The score is read after the collapse, so the difference below is the boss's kill reward.
        int score = AllValues.CurrentScore;
        Assert.True(Until(() => hud.StarsCount == 3, 4f), "the boss's death did not give three stars");
        Input.SetKey(KeyCode.J, false);
        Assert.Equal(1500 * DinoController.Ratio, AllValues.CurrentScore - score);
        // Platform 1 shows its dust, plays its Down animation and is destroyed within 8 seconds.
        Assert.True(Until(() => platforms[1].transform.Find("Dust").gameObject.activeSelf, 2f));
        Assert.True(platforms[1].GetComponent<Animation>().IsPlaying("Down"));
        Assert.True(Until(() => !platforms[1], 8f), "the platform did not fall");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastBossKilledFromPlatformZeroLeavesItStanding()
    {
        // A bite of 1000 on the largest dino, so the boss dies soon after the dino reaches
        // platform 0.
        Session session = BigDino(1000);
        BossLast boss = Enemies.Spawn("BossLast", Dino.position + new Vector3(0f, 0f, -4f)).GetComponentInChildren<BossLast>();
        GameObject platform = ((GameObject[])Build.Get(boss, "Platforms"))[0];
        float z = Dino.position.z;
        session.Stick(0.01f, -1f);
        // The dino walks 9 units along -z, which brings it onto platform 0.
        Assert.True(Until(() => Dino.position.z < z - 9f, 4f));
        session.Stick(0f, 0f);
        // On platform 0 (collis 2) both collapses start as the boss dies; they raise and drop
        // platform 0 and must leave it standing.
        Assert.Equal(2, (int)Build.Get(boss, "collis"));
        BiteToDeath(1500, 1500);
        // Eleven seconds cover both collapses, after which the platform must still exist.
        Engine.Run(11f);
        // Unity's bool conversion is true only while the platform has not been destroyed.
        Assert.True(platform, "platform 0 was destroyed by a collapse");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LastLevelHasTheArenaAndItsCamera()
    {
        TestHost.Start("30").Wait(0.2f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BossLast>());
        Transform camera = GameObject.Find("Camera").transform;
        // The first child of BossCamPoints is the point the camera must approach.
        Transform point = GameObject.Find("BossCamPoints").transform.GetChild(0);
        float before = (camera.position - point.position).magnitude;
        Engine.Run(1f);
        Assert.True((camera.position - point.position).magnitude < before, "the camera does not glide to its nearest point");
        // The camera must face the midpoint of the dino and LookPointCentre; a dino at (0,0,0) and
        // a centre at (0,0,10) give (0,0,5).
        Vector3 centre = (Dino.position + GameObject.Find("LookPointCentre").transform.position) / 2f;
        Assert.True((camera.forward - (centre - camera.position).normalized).magnitude < 0.05f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HelicopterDropsTwoBotsNearTheDino()
    {
        Level();
        DinoController dino = Dino.GetComponent<DinoController>();
        int soldiers = dino.SoldierCount;
        // The level starts short of its starting soldier count, which leaves room for the drop.
        Assert.True(soldiers < dino.SoldierCountAtStart);
        Assert.Null(GameObject.Find("BotShield(Clone)"));
        // After 5.1 seconds the count must have grown by exactly the two dropped bots.
        Engine.Run(5.1f);
        Assert.Equal(soldiers + 2, dino.SoldierCount);
        Vector3 point = GameObject.Find("Point0").transform.position - new Vector3(0f, 50f, 0f);
        Vector3 heli = GameObject.Find("helicopter").transform.position;
        // Only the horizontal distance between the helicopter and the drop point is compared,
        // within 6 units.
        Assert.InRange(new Vector3(heli.x - point.x, 0f, heli.z - point.z).magnitude, 0f, 6f);
        // FindObjectsOfTypeAll also returns inactive objects; the name filter keeps only bots
        // created at run time, as Instantiate appends "(Clone)".
        BotShield[] dropped = Array.FindAll(UnityEngine.Object.FindObjectsOfTypeAll<BotShield>(), b => b.name == "BotShield(Clone)");
        Assert.Equal(2, dropped.Length);
        foreach (BotShield bot in dropped)
        {
            Assert.InRange((bot.transform.position - point).magnitude, 0f, 7f);
        }
        Assert.Empty(Engine.Errors);
    }
}
