// The menu jobs played from their start through the host, and the rules they rest on.
using System;
using System.Globalization;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts the game through TestHost in its own save folder and drives it with a Session
/// as a player would. Each test ends by checking that the engine logged no errors, so a single
/// exception anywhere in the scene fails the test.
/// </summary>
public class MenuTests
{
    private static Vector3 CamAt()
    {
        // Gives the main camera's world position. The tests compare it with the PointN markers to
        // tell which menu page is in view.
        return TestHost.Find<Camera>("Main Camera").transform.position;
    }

    private static Vector3 PointAt(int n)
    {
        // Menu pages are told apart by GameObjects named "Point1", "Point2" and so on. Point1 is
        // the home position the camera returns to.
        return GameObject.Find("Point" + n).transform.position;
    }

    private static string Label(string button)
    {
        // Reads the caption from the button's child object, which is found by its name with "Text"
        // added.
        return GameObject.Find(button + "Text").GetComponent<Text>().text;
    }

    private static bool Interactable(string button)
    {
        // GameObject.Find throws here if the object is missing or inactive, so this only works for
        // buttons that are currently shown.
        return GameObject.Find(button).GetComponent<Button>().interactable;
    }

    /// <summary>Restarts the menu from a save with these unlocked slots (0 = open) and stars.</summary>
    private static Session MenuWithLevels(int open, params int[] stars)
    {
        // Start makes a fresh save folder first. The preferences written below land in that
        // folder, and Restart then reuses it.
        TestHost.Start("Menu");
        int[] unlocked = new int[30];
        int[] kept = new int[30];
        for (int i = 0; i < 30; i++)
        {
            // A slot value of 0 means open and 1 means locked. For example, MenuWithLevels(3, 3,
            // 1) opens slots 0 to 2, gives slot 0 three stars and slot 1 one star, and leaves
            // every other slot at 0 stars.
            unlocked[i] = i < open ? 0 : 1;
            kept[i] = i < stars.Length ? stars[i] : 0;
        }
        PlayerPrefsX.SetIntArray("LvlUnlocked", unlocked);
        PlayerPrefsX.SetIntArray("LvlStars", kept);
        // The restart makes the menu load with the arrays just saved, rather than the ones read
        // when the first Start ran.
        Session session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        return session;
    }

    /// <summary>Runs an action with standard output captured, and returns what it printed.</summary>
    private static string Printed(Action action)
    {
        // Console.Out is swapped for a StringWriter while the action runs. The old writer is put
        // back in the finally block, so output goes back to normal even if the action throws.
        TextWriter old = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return writer.ToString();
    }

    [Fact]
    public void IntroTintsTheDinoAndOpensTheMenuAfterFourAndAHalfSeconds()
    {
        Session session = TestHost.Start("Intro");
        // At 4.4 s the intro is still running. By 4.6 s the menu scene must have loaded, which
        // pins the switch between those two times.
        session.Wait(4.4f);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Assert.Equal(2.5f, TestHost.Find<Animation>("Bot")["Panic"].speed);
        Color first = TestHost.Find<AllValues>("Values").MainColors[0];
        // With no colour saved yet, the intro dino is expected to use the first entry of
        // MainColors.
        Assert.Equal(first, TestHost.Find<PreStart>("PreStart").DinoMaterial.GetColor("_Color"));
        session.Wait(0.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("LevelsButton"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MenuButtonsGlideTheCameraAndShowBack()
    {
        Session session = TestHost.Start("Menu");
        session.Wait(1.5f);
        Assert.True(Vector3.Distance(CamAt(), PointAt(1)) < 0.1f);
        Assert.Null(GameObject.Find("BackToMenuBtn"));
        string[] buttons = { "CustomizeButton", "OptionsButton", "LevelsButton", "About" };
        int[] points = { 2, 3, 4, 5 };
        for (int i = 0; i < buttons.Length; i++)
        {
            Assert.True(session.Click(buttons[i]));
            session.Wait(1.5f);
            Assert.True(Vector3.Distance(CamAt(), PointAt(points[i])) < 0.1f, buttons[i]);
            Assert.NotNull(GameObject.Find("BackToMenuBtn"));
            // Even-numbered pages are left with the on-screen back button and odd-numbered ones
            // with the Escape key, so both ways back get tested.
            if (i % 2 == 0)
            {
                Assert.True(session.Click("BackToMenuBtn"));
            }
            else
            {
                session.Key("Escape", 0.1f);
            }
            session.Wait(1.5f);
            Assert.True(Vector3.Distance(CamAt(), PointAt(1)) < 0.1f, buttons[i] + " back");
            Assert.Null(GameObject.Find("BackToMenuBtn"));
        }
        session.Click("LevelsButton");
        session.Wait(1.5f);
        // The upgrade page is opened from the level list here instead of the home page. Back must
        // then return to the level list at Point4, not to Point1.
        Assert.True(session.Click("CustomizeOnCam"));
        session.Wait(1.5f);
        Assert.True(Vector3.Distance(CamAt(), PointAt(2)) < 0.1f);
        Assert.True(session.Click("BackToMenuBtn"));
        session.Wait(1.5f);
        Assert.True(Vector3.Distance(CamAt(), PointAt(4)) < 0.1f, "Upgrade opened from the level list goes back there");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LanguageButtonsRelabelTheMenuAndAreRemembered()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            // The German UI culture is set before the menu starts. The first label is expected in
            // German until a language button is pressed.
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Session session = TestHost.Start("Menu");
            session.Wait(0.1f);
            Assert.Equal("Spielen", Label("LevelsButton"));
            Assert.True(session.Click("OptionsButton"));
            Assert.True(session.Click("LangRus"));
            Assert.Equal("Играть", Label("LevelsButton"));
            Assert.Equal("Назад", Label("BackToMenuBtn"));
            Assert.Equal("Укус", Label("Attack1Upgrade"));
            // Russian is stored as language number 1 in the save. After the restart the menu must
            // come back in Russian, with the Russian flag fully opaque and the English one
            // transparent.
            Assert.Equal(1, PlayerPrefs.GetInt("LangNumber"));
            TestHost.Restart("Menu").Wait(0.1f);
            Assert.Equal("Играть", Label("LevelsButton"));
            Assert.Equal(new Color(1f, 1f, 1f, 1f), TestHost.Find<Image>("LangRus").color);
            Assert.Equal(0f, TestHost.Find<Image>("LangEng").color.a);
        }
        finally
        {
            // The culture is put back even if an assertion fails, so later tests, which run one at
            // a time, see the original culture.
            CultureInfo.CurrentUICulture = culture;
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OptionsSetSoundBatteryGraphicsAndResetTheSave()
    {
        Session session = TestHost.Start("Menu");
        session.Wait(0.1f);
        // Each option is expected to take effect at once: the sound toggle mutes the listener, the
        // battery toggle caps the frame rate at 30, and the low-graphics toggle sets quality level
        // 1.
        Assert.True(session.Click("SondBtn"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(TestHost.Find<Toggle>("SondBtn").isOn);
        Assert.True(session.Click("VblankBtn"));
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(session.Click("GraphTN"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        // Restart keeps the save folder, so these checks show which options are reloaded from the
        // save. On reload, low graphics gives quality level 0, puts the LowObj shader on both map
        // materials, and removes HighGraphicOb.
        session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        AllValues values = TestHost.Find<AllValues>("Values");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Same(values.LowObj, values.ObjectsMap1.shader);
        Assert.Same(values.LowObj, values.CarsMap1.shader);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Null(GameObject.Find("HighGraphicOb"));
        Assert.True(TestHost.Find<Toggle>("GraphTN").isOn);
        Assert.False(TestHost.Find<Toggle>("GraphTH").isOn);

        // Sound is switched back on before the reset. After the reset the menu reloads without a
        // "Graphic" key, at quality level 1 and 65 fps.
        Assert.True(session.Click("SondBtn"));
        Assert.True(session.Click("ResetSave"));
        session.Wait(0.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.False(PlayerPrefs.HasKey("Graphic"));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(65, Application.targetFrameRate);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShopSellsUpgradesSavesAtOnceAndLightsTheCount()
    {
        TestHost.Start("Menu");
        // Restart puts static fields back to their starting values. The 1000 shown after the
        // restart therefore has to carry over through the save written when the game quits.
        AllValues.TotalScore = 1000;
        Session session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        Assert.True(session.Click("CustomizeButton"));
        session.Wait(1f);
        Assert.Equal("1000", TestHost.Find<Text>("ScoreL").text);
        Assert.Equal("75", TestHost.Find<Text>("Attack1UpgradeCost").text);
        // Size is already shown as MAX here, and Speed and Size cannot be bought at the start.
        Assert.Equal("MAX", TestHost.Find<Text>("DinoSizeUpgradeCost").text);
        Assert.False(Interactable("SpeedUpgrade"));
        Assert.False(Interactable("DinoSizeUpgrade"));

        Assert.True(session.Click("Attack1Upgrade"));
        // Buying Attack1 once raises it from 3 to 40 and costs 75, leaving 925. Both values are
        // expected in the save straight away.
        Assert.Equal(3 + 37, AllValues.Attack1Value);
        Assert.Equal(40, PlayerPrefs.GetInt("Attack1Value"));
        Assert.Equal(925, PlayerPrefs.GetInt("TotalScore"));
        Assert.Equal("925", TestHost.Find<Text>("ScoreL").text);
        // The next Attack1 price is 37 * 40 / 2 + 20 = 740 + 20 = 760.
        Assert.Equal((37 * 40 / 2 + 20).ToString(), TestHost.Find<Text>("Attack1UpgradeCost").text);
        Assert.True(TestHost.Find<ParticleSystem>("MoneyPS").particleCount >= 10);

        Assert.True(session.Click("BackToMenuBtn"));
        Assert.True(session.Click("LevelsButton"));
        session.Wait(1.5f);
        Assert.NotNull(GameObject.Find("CanUpgadeLight"));
        // With 925 points left, the level list must show the can-upgrade light with a count of 3
        // affordable upgrades.
        Assert.Equal("3", TestHost.Find<Text>("CanUpgadeCount").text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ColoursOpenByLevelAndAreSavedAndApplied()
    {
        Session session = MenuWithLevels(3);
        Assert.True(session.Click("CustomizeButton"));
        session.Wait(1f);
        AllValues values = TestHost.Find<AllValues>("Values");
        Material dino = TestHost.Find<MeshRenderer>("GeneralModel").material;
        // With three levels open, colour 9 still shows its lock and colour 8 does not.
        Assert.NotNull(GameObject.Find("Lock9"));
        Assert.Null(GameObject.Find("Lock8"));

        // Clicking the locked colour leaves the dino at MainColors[0] and the saved index at 0.
        session.Click("Color9");
        Assert.Equal(values.MainColors[0], dino.GetColor("_Color"));
        Assert.Equal(0, PlayerPrefs.GetInt("DinoColor"));
        session.Click("Color8");
        Assert.Equal(values.MainColors[8], dino.GetColor("_Color"));
        // Colour 8 also sets the Ramp texture on the material, and choosing colour 3 afterwards
        // clears it again.
        Assert.Same(values.Ramp, dino.GetTexture("_Ramp"));
        session.Click("Color3");
        Assert.Equal(values.MainColors[3], dino.GetColor("_Color"));
        Assert.Null(dino.GetTexture("_Ramp"));

        // After a restart the saved index 3 must be reloaded and applied to the menu dino.
        TestHost.Restart("Menu").Wait(0.1f);
        Assert.Equal(3, PlayerPrefs.GetInt("DinoColor"));
        Color kept = TestHost.Find<AllValues>("Values").MainColors[3];
        Assert.Equal(kept, TestHost.Find<MeshRenderer>("GeneralModel").material.GetColor("_Color"));
        session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        session.Click("LevelsButton");
        session.Wait(1f);
        session.Click("Level2");
        session.Wait(0.1f);
        // The DinoMaterial member of the in-level controller is read to check that the saved
        // colour also reaches the level's dino.
        Material skin = (Material)Build.Get(UnityEngine.Object.FindObjectOfType<DinoController>(), "DinoMaterial");
        Assert.Equal(kept, skin.GetColor("_Color"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WatchingAnAdPaysTheLevelScaledRewardAndUpgradeShowsAnInterstitial()
    {
        Session session = MenuWithLevels(5);
        session.Wait(0.1f);
        // The ad-reward panel is not present on the home page; it only appears once the customize
        // page is open.
        Assert.Null(GameObject.Find("WatchAd"));
        // Opening the customize page is expected to print an interstitial message, which is caught
        // from standard output.
        string shown = Printed(() => session.Click("CustomizeButton"));
        Assert.Contains("Interstitial", shown);
        session.Wait(0.1f);
        // The cast applies to the power before the multiply. GetRatio(5) is 8, and 8^1.9 ≈ 51.98
        // truncates to 51, so the reward is 51 * 18 = 918.
        int reward = (int)Mathf.Pow(AllValues.GetRatio(5), 1.9f) * 18;
        Assert.Equal(918, reward);
        Assert.Equal("+918", TestHost.Find<Text>("Text").text);
        Assert.True(session.Click("WatchAd"));
        Assert.Equal(918, AllValues.TotalScore);
        Assert.Equal("918", TestHost.Find<Text>("ScoreL").text);
        Assert.Equal(918, PlayerPrefs.GetInt("TotalScore"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelListOpensAtTheLastLevelScrollsWithinBoundsAndOpensALevel()
    {
        Session session = MenuWithLevels(3, 3, 1);
        Assert.True(session.Click("LevelsButton"));
        session.Wait(1.5f);
        Vector3 last = GameObject.Find("Level3").transform.position;
        // The level list opens with the camera over the last open level, Level3, at a height of
        // 30.5.
        Assert.True(Mathf.Abs(CamAt().x - last.x) < 0.1f && Mathf.Abs(CamAt().y - 30.5f) < 0.1f);
        Assert.True(Interactable("Level3"));
        Assert.False(Interactable("Level4"));
        // Each level button has a StarsArr child with entries named "1" to "3". Only the entry
        // matching the saved star count is active.
        Assert.NotNull(GameObject.Find("Level1").transform.Find("StarsArr").Find("3"));
        Assert.True(GameObject.Find("Level1").transform.Find("StarsArr").Find("3").gameObject.activeSelf);
        Assert.True(GameObject.Find("Level2").transform.Find("StarsArr").Find("1").gameObject.activeSelf);
        Assert.False(GameObject.Find("Level2").transform.Find("StarsArr").Find("2").gameObject.activeSelf);

        float x = CamAt().x;
        session.Touch(300f, 600f, -10f, 0f);
        // step = 3 * 10 / 0.02 / 1920 ≈ 0.78. After the swipe, the camera must have travelled more
        // than two steps (about 1.56), which shows it keeps gliding after release.
        float step = 3f * 10f / 0.02f / 1920f;
        session.Wait(1f);
        float glided = CamAt().x;
        Assert.True(glided > x + step * 2f, "glides on after the finger lifts");
        session.Wait(1f);
        // One more second must leave the camera exactly where it was, so the glide has stopped by
        // then.
        Assert.Equal(glided, CamAt().x);
        // A very large swipe must end clamped at x = 80, with the height unchanged at 30.5.
        session.Touch(300f, 600f, -5000f, 5000f);
        session.Wait(1f);
        Assert.Equal(80f, CamAt().x);
        Assert.Equal(30.5f, CamAt().y);
        // The level buttons must still take clicks after a drag.
        Assert.True(TestHost.Find<Image>("Level1").raycastTarget);

        // Click returns false on a locked level. Clicking the open Level3 loads the scene named
        // "3".
        Assert.False(session.Click("Level4"));
        Assert.True(session.Click("Level3"));
        Assert.Equal("3", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MenuDinoPulsesIdlesTurnsAndThePterodactylFlies()
    {
        Session session = TestHost.Start("Menu");
        Transform pter = GameObject.Find("PterMenu").transform;
        ParticleSystem dust = TestHost.Find<ParticleSystem>("Dust");
        Transform stand = GameObject.Find("DinoStand").transform;
        float start = pter.position.x;
        session.Wait(0.1f);
        // The dino stand starts above a scale of 5.5 and settles back to 5 within about 2.9 s.
        Assert.True(stand.localScale.x > 5.5f);
        session.Wait(0.9f);
        float far = pter.position.x;
        // The pterodactyl first moves toward negative x and then turns back. Meanwhile the dust
        // system reaches 16 particles and then 32.
        Assert.True(far < start);
        Assert.Equal(16, dust.particleCount);
        session.Wait(0.7f);
        Assert.True(pter.position.x > far, "flies back");
        session.Wait(1.2f);
        Assert.Equal(32, dust.particleCount);
        Assert.True(Mathf.Abs(stand.localScale.x - 5f) < 0.01f);

        Animation idle = TestHost.Find<Animation>("GeneralModel");
        bool stay2 = false;
        bool other = false;
        // The loop polls every 0.02 s for at most 1000 steps, about 20 s. It stops once Stay2 has
        // been seen at half speed and one of the other idle clips has also been seen.
        for (int i = 0; i < 1000 && !(stay2 && other); i++)
        {
            session.Wait(0.02f);
            stay2 |= idle.IsPlaying("Stay2") && idle["Stay2"].speed == 0.5f;
            other |= idle.IsPlaying("Stay1") || idle.IsPlaying("Stay3") || idle.IsPlaying("Stay4");
        }
        Assert.True(stay2 && other, "idle clips take turns");

        Assert.True(session.Click("CustomizeButton"));
        session.Wait(1f);
        session.Touch(100f, 500f, 10f, 0f);
        // Both swipes, one on the left side and one on the right, are expected to leave the stand
        // turned to 345 degrees.
        Assert.True(Mathf.Abs(stand.eulerAngles.y - 345f) < 0.1f);
        session.Touch(700f, 500f, 10f, 0f);
        Assert.True(Mathf.Abs(stand.eulerAngles.y - 345f) < 0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SizeUpgradePulsesTheMenuDinoAgain()
    {
        TestHost.Start("Menu");
        // These values max out every stat so that the size upgrade can be bought, with 7000 points
        // to pay for it.
        PlayerPrefs.SetInt("Attack1Value", 400);
        PlayerPrefs.SetInt("Attack2Value", 400);
        PlayerPrefs.SetInt("SpeedValue", 14);
        PlayerPrefs.SetFloat("Health", 6000f);
        PlayerPrefs.SetInt("MaxSpeedValue", 5);
        AllValues.TotalScore = 7000;
        Session session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        Assert.True(session.Click("CustomizeButton"));
        session.Wait(1f);
        Transform stand = GameObject.Find("DinoStand").transform;
        Assert.True(Mathf.Abs(stand.localScale.x - 5f) < 0.01f);
        Assert.True(session.Click("DinoSizeUpgrade"));
        Assert.Equal(6, PlayerPrefs.GetInt("DinoSizeValue"));
        session.Wait(0.1f);
        // Straight after buying size 6, the stand is still mid-pulse away from a scale of 6. Two
        // seconds later it has settled at 6.
        Assert.True(Mathf.Abs(stand.localScale.x - 6f) > 0.05f);
        session.Wait(2f);
        Assert.True(Mathf.Abs(stand.localScale.x - 6f) < 0.01f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LinksTeddyScreamFpsAndAdaptiveResolution()
    {
        try
        {
            // A 1440 × 2960 display at 580 dpi is faked. The menu is expected to halve the
            // resolution to 720 × 1480 and save the full width as ScreenWidth.
            Screen.dpi = 580f;
            Screen.displayWidth = 1440;
            Screen.displayHeight = 2960;
            Session session = TestHost.Start("Menu");
            Assert.Equal(720, Screen.width);
            Assert.Equal(1480, Screen.height);
            Assert.Equal(1440, PlayerPrefs.GetInt("ScreenWidth"));
            session.Wait(1.1f);
            // After 1.1 s the FPS counter must show 50 or 51.
            Assert.Contains(TestHost.Find<Text>("FPS").text, new[] { "50", "51" });

            string opened = Printed(() =>
            {
                session.Click("SiteBtn");
                session.Click("RateBtn");
            });
            // Both link buttons print what they open to standard output. The rate link also
            // changes with the platform, which is why the platform is switched to iPhone next.
            Assert.Contains("OpenURL: https://example.com/dino-arcade" + Environment.NewLine, opened);
            Assert.Contains("OpenURL: https://example.com/dino-arcade/android", opened);
            Application.platform = RuntimePlatform.IPhonePlayer;
            Assert.Contains("OpenURL: https://example.com/dino-arcade/ios", Printed(() => session.Click("RateBtn")));

            Assert.Null(GameObject.Find("TeddyScreamIMG"));
            Assert.True(session.Click("TeddyScream"));
            session.Wait(0.9f);
            // The scream image appears between 0.9 s and 1.1 s after the button is pressed and is
            // gone 0.2 s later.
            Assert.NotNull(GameObject.Find("TeddyScreamIMG"));
            session.Wait(0.2f);
            Assert.Null(GameObject.Find("TeddyScreamIMG"));
        }
        finally
        {
            // The platform and display values are set back to the Android 1080 × 1920 at 420 dpi
            // used elsewhere, even if an assertion fails.
            Application.platform = RuntimePlatform.Android;
            Screen.dpi = 420f;
            Screen.width = Screen.displayWidth = 1080;
            Screen.height = Screen.displayHeight = 1920;
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ValueToStrAndGetRatio()
    {
        // Values of 10000 and above are divided by 1000, truncated and given a K, so 12345 becomes
        // "12K". Values below 10000, and negative values, are printed as they are.
        Assert.Equal("9999", AllValues.ValueToStr(9999));
        Assert.Equal("10K", AllValues.ValueToStr(10000));
        Assert.Equal("12K", AllValues.ValueToStr(12345));
        Assert.Equal("-20000", AllValues.ValueToStr(-20000));
        // GetRatio maps 0 and 1 to 1, 3 to 3, 5 to 8 and 10 to 31.
        Assert.Equal(1, AllValues.GetRatio(0));
        Assert.Equal(1, AllValues.GetRatio(1));
        Assert.Equal(3, AllValues.GetRatio(3));
        Assert.Equal(8, AllValues.GetRatio(5));
        Assert.Equal(31, AllValues.GetRatio(10));
    }

    [Fact]
    public void ShopPricesMaxOutEachStatThenSizeUntilTen()
    {
        TestHost.Start("Menu");
        AllValues.TotalScore = 5000000;
        Session session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        Assert.True(session.Click("CustomizeButton"));
        session.Wait(1f);
        string[] costs = { "75", "94", "1259", "116", "1184" };
        string[] stats = { "Attack1Upgrade", "Attack2Upgrade", "SpeedUpgrade", "RegenEnSpeedUpgrade", "SpeedUpUpgrade" };
        for (int i = 0; i < stats.Length; i++)
        {
            Assert.Equal(costs[i], TestHost.Find<Text>(stats[i] + "Cost").text);
        }
        // With 5000000 points, each stat is bought until Click returns false. That must take more
        // than one purchase and end with the price showing MAX. The size upgrade stays unavailable
        // until every stat is maxed.
        for (int i = 0; i < stats.Length; i++)
        {
            Assert.False(Interactable("DinoSizeUpgrade"));
            int bought = 0;
            while (session.Click(stats[i]))
            {
                bought++;
            }
            Assert.True(bought > 1, stats[i]);
            Assert.Equal("MAX", TestHost.Find<Text>(stats[i] + "Cost").text);
        }
        Assert.Equal(373, AllValues.Attack1Value);
        Assert.Equal(5, AllValues.MaxSpeedValue);
        // Once all stats are maxed, size is priced at (int)(37 * 5^3.2), about 6380.
        Assert.Equal(((int)(37 * Mathf.Pow(5f, 3.2f))).ToString(), TestHost.Find<Text>("DinoSizeUpgradeCost").text);
        Assert.True(Interactable("DinoSizeUpgrade"));
        Assert.True(session.Click("DinoSizeUpgrade"));
        Assert.Equal(6, AllValues.DinoSizeValue);
        // Buying size 6 makes Attack1 purchasable again, so stat caps rise with size.
        Assert.NotEqual("MAX", TestHost.Find<Text>("Attack1UpgradeCost").text);
        Assert.True(Interactable("Attack1Upgrade"));
        // With size saved at 10 and a restart, the size upgrade shows MAX and cannot be bought.
        PlayerPrefs.SetInt("DinoSizeValue", 10);
        AllValues.TotalScore = 5000000;
        session = TestHost.Restart("Menu");
        session.Wait(0.1f);
        Assert.Equal("MAX", TestHost.Find<Text>("DinoSizeUpgradeCost").text);
        Assert.False(Interactable("DinoSizeUpgrade"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelListUnlocksOnlyOpenSlotsAndShowsTheirStars()
    {
        TestHost.Start("Menu");
        // A fresh save opens only Level1, sets LastUnlockedLvl to 1 and places Point4 at (-80,
        // 30.5).
        Assert.True(Interactable("Level1"));
        Assert.False(Interactable("Level2"));
        Assert.Equal(1, MainMenu.LastUnlockedLvl);
        Assert.Equal(-80f, PointAt(4).x);
        Assert.Equal(30.5f, PointAt(4).y);

        int[] unlocked = new int[30];
        for (int i = 0; i < 30; i++)
        {
            // Slots 0, 1 and 6 are opened, and stars are given for only the first 7 slots.
            unlocked[i] = i == 0 || i == 1 || i == 6 ? 0 : 1;
        }
        PlayerPrefsX.SetIntArray("LvlUnlocked", unlocked);
        PlayerPrefsX.SetIntArray("LvlStars", new[] { 2, 0, 3, 0, 0, 0, 1 });
        Session session = TestHost.Restart("Menu");
        // LastUnlockedLvl is expected to be 3 here, which is the number of open slots, not the
        // highest open level, 7.
        Assert.Equal(3, MainMenu.LastUnlockedLvl);
        Assert.True(Interactable("Level7"));
        Assert.False(Interactable("Level3"));
        Transform stars = GameObject.Find("Level1").transform.Find("StarsArr");
        Assert.True(stars.Find("2").gameObject.activeSelf);
        Assert.False(stars.Find("3").gameObject.activeSelf);
        Assert.False(GameObject.Find("Level3").transform.Find("StarsArr").Find("1").gameObject.activeSelf);
        Assert.True(GameObject.Find("Level7").transform.Find("StarsArr").Find("1").gameObject.activeSelf);
        // The highlight is expected on Level7, the highest open level.
        Assert.Equal(GameObject.Find("Level7").transform.position, GameObject.Find("BtnLight").transform.position);
        session.Wait(0.1f);
        Assert.Empty(Engine.Errors);
    }
}
