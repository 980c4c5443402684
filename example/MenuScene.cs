// The host's intro and menu scenes: the plainest objects that PreStart, MainMenu, CustomizeBtns,
// AdsManager, MenuDino, PterMenu, OpenUrl, URL_universal, FPS and AdaptiveResolution look up, with
// every button wired to its script method as the scene holds it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class MenuScene
    {
        /// <summary>Level a colour needs (NeedLvls): colours 0 to 7 are free, 8 to 15 open one by one.</summary>
        public static readonly int[] ColourLevels = { 0, 0, 0, 0, 0, 0, 0, 0, 2, 4, 6, 9, 12, 16, 20, 25 };

        public static void BuildIntro()
        {
            Values();
            GameObject dino = Host.Build.Obj("Dino");
            dino.AddComponent<Animator>();
            GameObject bot = Host.Build.Obj("Bot");
            Host.Build.Anim(bot, "Panic");
            PreStart start = Host.Build.Obj("PreStart").AddComponent<PreStart>();
            Host.Build.Set(start, "bot", bot.GetComponent<Animation>());
            start.AnimatorTr = dino.transform;
            start.DinoMaterial = Host.Build.Mat("Dino");
        }

        public static void Build()
        {
            Values();
            Host.Build.Obj("HighGraphicOb");
            GameObject cam = Host.Build.Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            Transform points = Host.Build.Obj("Points").transform;
            Vector3[] spots =
            {
                new Vector3(0f, 120f, -150f), new Vector3(0f, 10f, -20f), new Vector3(40f, 5f, -15f),
                new Vector3(-40f, 10f, -20f), new Vector3(0f, 40f, -65f), new Vector3(0f, -30f, -20f)
            };
            Transform[] stay = new Transform[spots.Length];
            for (int i = 0; i < spots.Length; i++)
            {
                stay[i] = Host.Build.Obj("Point" + i, points, spots[i]).transform;
                stay[i].rotation = Quaternion.Euler(0f, i * 20f, 0f);
            }

            GameObject menuObj = Host.Build.Obj("MainMenu");
            menuObj.AddComponent<AudioSource>().clip = Host.Build.Sound("Click");
            MainMenu menu = menuObj.AddComponent<MainMenu>();
            Host.Build.Set(menu, "MyCam", cam.GetComponent<Camera>());
            Host.Build.Set(menu, "Points", stay);
            Host.Build.Set(menu, "BtnLight", Host.Build.Obj("BtnLight").transform);

            Transform canvas = Host.Build.Obj("Canvas").transform;
            menu.LevelsButton = Host.Build.Button("LevelsButton", canvas, menu.LevelMenuButton, "Play").gameObject;
            menu.CustomizeButton = Host.Build.Button("CustomizeButton", canvas, () => menu.CustomizeMenuButton(false), "Upgrade").gameObject;
            menu.OptionsButton = Host.Build.Button("OptionsButton", canvas, menu.OptionsMenuButton, "Options").gameObject;
            menu.About = Host.Build.Button("About", canvas, menu.AboutMenuButton, "About").gameObject;
            menu.BackToMenuBtn = Host.Build.Button("BackToMenuBtn", canvas, menu.MainMenuButton, "Back").gameObject;
            Host.Build.Button("TeddyScream", canvas, menu.TeddyScream);
            Host.Build.Obj("TeddyScreamIMG", canvas).AddComponent<Image>();
            GameObject onCam = Host.Build.Button("CustomizeOnCam", canvas, () => menu.CustomizeMenuButton(true), "Upgrade").gameObject;
            GameObject light = Host.Build.Obj("CanUpgadeLight", onCam.transform);
            light.AddComponent<Image>();
            Host.Build.Text("CanUpgadeCount", light.transform);
            Host.Build.Obj("FPS", canvas).AddComponent<Text>().gameObject.AddComponent<FPS>();
            Host.Build.Obj("AdaptiveResolution").AddComponent<AdaptiveResolution>();
            OpenUrl site = Host.Build.Button("SiteBtn", canvas, null, "Site").gameObject.AddComponent<OpenUrl>();
            Host.Build.Set(site, "URI", "https://example.com/dino-arcade");
            site.GetComponent<Button>().onClick.AddListener(site.OpenUri);
            URL_universal rate = Host.Build.Button("RateBtn", canvas, null, "Rate").gameObject.AddComponent<URL_universal>();
            Host.Build.Set(rate, "URI_Android", "https://example.com/dino-arcade/android");
            Host.Build.Set(rate, "URI_iOS", "https://example.com/dino-arcade/ios");
            rate.GetComponent<Button>().onClick.AddListener(rate.OpenUri);

            // Options: language buttons, sound and battery toggles, graphics choice, reset.
            Transform options = Host.Build.Obj("Options", canvas).transform;
            menu.LanguageText = Host.Build.Text("LanguageText", options);
            string[] langs = { "LangEng", "LangRus", "LangDeu", "LangSpa", "LangUkr" };
            menu.LangBtn = new Transform[langs.Length];
            for (int i = 0; i < langs.Length; i++)
            {
                int n = i;
                menu.LangBtn[i] = Host.Build.Button(langs[i], options, () => menu.LanguageUpdate(n)).transform;
            }
            Transform soundRow = Host.Build.Obj("SoundRow", options).transform;
            Host.Build.Text("SoundLabel", soundRow, "Sound:");
            menu.SondBtn = Switch("SondBtn", soundRow, menu.SoundMode);
            menu.VblankBtn = Switch("VblankBtn", options, menu.BatteryMode);
            Host.Build.Text("GraphicLabel", options, "Graphic:");
            Host.Build.Text("HighGraphicLabel", options, "High");
            Host.Build.Text("NormalGraphicLabel", options, "Normal");
            menu.GraphTH = Switch("GraphTH", options, menu.SetHighGraph);
            menu.GraphTN = Switch("GraphTN", options, menu.SetLowGraph);
            AllValues values = GameObject.Find("Values").GetComponent<AllValues>();
            Host.Build.Button("ResetSave", options, values.ResetSave, "Reset");

            // Leaderboard and the name panel.
            menu.leaderboardText = Host.Build.Text("LeaderboardText", canvas);
            GameObject panel = Host.Build.Obj("PanelName", canvas);
            menu.panelName = panel.transform;
            menu.inputName = Host.Build.Obj("InputName", panel.transform).AddComponent<InputField>();
            Host.Build.Button("NameOk", panel.transform, menu.SetName, "OK");
            Button change = Host.Build.Button("NameChangeBtn", canvas, () => panel.SetActive(true));
            menu.buttonNameChange = change.GetComponentInChildren<Text>();
            panel.SetActive(false);

            // Level list: thirty buttons, each with three hidden stars, opening its level.
            Transform levels = Host.Build.Obj("Levels").transform;
            GameObject[] buttons = new GameObject[30];
            for (int i = 0; i < buttons.Length; i++)
            {
                int n = i + 1;
                Vector3 at = new Vector3(-100f + (i % 6) * 40f, 20f + (i / 6) * 40f, 0f);
                buttons[i] = Host.Build.Button("Level" + n, levels, () => menu.LoadLevel(n), n.ToString()).gameObject;
                buttons[i].transform.localPosition = at;
                Transform stars = Host.Build.Obj("StarsArr", buttons[i].transform).transform;
                for (int s = 1; s <= 3; s++)
                {
                    Host.Build.Obj(s.ToString(), stars).AddComponent<Image>().gameObject.SetActive(false);
                }
            }
            Host.Build.Set(menu, "LevelsBtns", buttons);

            Shop(canvas, menu);

            GameObject ads = Host.Build.Obj("AdsManager", canvas);
            ads.AddComponent<AdsManager>();
            GameObject watch = Host.Build.Obj("WatchAd", ads.transform);
            watch.AddComponent<Image>();
            watch.AddComponent<Button>();
            Host.Build.Text("Text", watch.transform);

            GameObject pter = Host.Build.Obj("PterMenu", null, new Vector3(30f, 60f, 10f));
            PterMenu flight = pter.AddComponent<PterMenu>();
            Host.Build.Set(flight, "Dust", Host.Build.Particles("Dust", pter.transform));
            Host.Build.Set(flight, "point", Host.Build.Obj("PterPoint", null, new Vector3(-30f, 50f, 10f)).transform);
        }

        /// <summary>The upgrade shop, the colour picker and the menu dino on its stand.</summary>
        private static void Shop(Transform canvas, MainMenu menu)
        {
            GameObject shop = Host.Build.Obj("CustomizeBtns", canvas);
            shop.AddComponent<AudioSource>().clip = Host.Build.Sound("Buy");
            CustomizeBtns btns = shop.AddComponent<CustomizeBtns>();
            Transform list = Host.Build.Obj("SkilsList", shop.transform).transform;
            Host.Build.Obj("ScrolBG", list);
            btns.CostsInt = new int[6];
            btns.CostsL = new Text[6];
            btns.Sliders = new Slider[6];
            btns.ScoreL = Host.Build.Text("ScoreL", shop.transform);
            menu.CostNames = new Text[7];
            string[] names = { "Attack1Upgrade", "Attack2Upgrade", "SpeedUpgrade", "RegenEnSpeedUpgrade", "SpeedUpUpgrade", "DinoSizeUpgrade" };
            UnityAction[] buys = { btns.Attack1Upgrade, btns.Attack2Upgrade, btns.SpeedUpgrade, btns.RegenEnSpeedUpgrade, btns.SpeedUpUpgrade, btns.DinoSizeUpgrade };
            float[] maxima = { 1000f, 1000f, 30f, 5000f, 20f, 10f };
            for (int i = 0; i < names.Length; i++)
            {
                Button buy = Host.Build.Button(names[i], list, buys[i]);
                menu.CostNames[i] = buy.GetComponentInChildren<Text>();
                btns.CostsL[i] = Host.Build.Text(names[i] + "Cost", buy.transform);
                btns.Sliders[i] = Host.Build.Slider(names[i] + "Slider", buy.transform, maxima[i]);
            }
            menu.CostNames[6] = Host.Build.Text("ColoursLabel", list);

            Material dinoMat = Host.Build.Mat("Dino");
            btns.DinoMaterial = dinoMat;
            Transform[] locks = new Transform[8];
            for (int i = 0; i < ColourLevels.Length; i++)
            {
                int n = i;
                Button colour = Host.Build.Button("Color" + i, list, () => btns.ChangeColor(n));
                if (i >= 8)
                {
                    locks[i - 8] = Host.Build.Obj("Lock" + i, colour.transform).transform;
                    locks[i - 8].gameObject.AddComponent<Image>();
                }
            }
            Host.Build.Set(btns, "NeedLvls", (int[])ColourLevels.Clone());
            Host.Build.Set(btns, "LockedColors", locks);
            Host.Build.Particles("MoneyPS", shop.transform);

            GameObject stand = Host.Build.Obj("DinoStand", null, new Vector3(40f, 0f, 0f));
            GameObject dino = Host.Build.Obj("DinoMenu", stand.transform);
            Host.Build.Body(dino, true);
            GameObject model = Host.Build.Obj("GeneralModel", dino.transform);
            Host.Build.Anim(model, "Stay1:1.5", "Stay2:2", "Stay3:1.2", "Stay4:1.8");
            model.AddComponent<MeshRenderer>().material = dinoMat;
            MenuDino menuDino = dino.AddComponent<MenuDino>();
            menuDino.GeneralModel = model.transform;
        }

        /// <summary>An options switch: a Toggle showing the state and the click that calls the script.</summary>
        private static GameObject Switch(string name, Transform parent, UnityAction onClick)
        {
            Button button = Host.Build.Button(name, parent, onClick);
            button.gameObject.AddComponent<Toggle>();
            return button.gameObject;
        }

        /// <summary>"Values": AllValues with the four map materials, both shaders, sixteen colours and the ramp.</summary>
        public static AllValues Values()
        {
            AllValues values = Host.Build.Obj("Values").AddComponent<AllValues>();
            values.ObjectsMap1 = Host.Build.Mat("Standard");
            values.ObjectsMap2 = Host.Build.Mat("Standard");
            values.ObjectsMap3 = Host.Build.Mat("Standard");
            values.CarsMap1 = Host.Build.Mat("Standard");
            values.HighObj = Shader.Find("Toon/High");
            values.LowObj = Shader.Find("Toon/Low");
            values.MainColors = new Color[16];
            for (int i = 0; i < values.MainColors.Length; i++)
            {
                values.MainColors[i] = new Color(i / 16f, 1f - i / 16f, 0.5f);
            }
            values.Ramp = Host.Build.Tex("Ramp");
            return values;
        }
    }
}
