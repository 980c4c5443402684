/*
 * Drives the main menu scene by flying one camera between fixed anchor points and enabling the
 * input that fits where it arrived. Awake reads level progress from saved preferences, unlocks and
 * decorates the level buttons, and aims the level view at the furthest unlocked one. The menu
 * buttons only pick a target point and reset a timer; FixedUpdate then moves the camera, and once
 * the move settles it runs Escape handling, level-map dragging or model turning. Start applies the
 * saved language and graphics choices and subscribes to the leaderboard manager's events, which
 * OnDestroy removes again.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// The one camera every menu view moves; SlerpCam, TouchZone and IETouchZone all write its
    /// transform.
    /// </summary>
    [SerializeField] Camera MyCam;
    /// <summary>
    /// Current target of the camera glide, always one of Points; the menu buttons swap it and
    /// SlerpCam moves toward it.
    /// </summary>
    Transform PointToStay;

    AllValues AllValues;


    public GameObject BackToMenuBtn, LevelsButton, CustomizeButton,OptionsButton, About,SondBtn,VblankBtn;
    /// <summary>
    /// Camera anchors by index: 0 start pose, 1 main menu, 2 customize, 3 options, 4 level map
    /// (moved by CheckPos), 5 about.
    /// </summary>
    [SerializeField] private Transform[] Points;
    public Text LanguageText,GraphicText;
    public Text CanUpgadeCount; 
    public int LangNumber;
    bool LevelMenu;
    bool CustomizeMenu;
    bool EscapeDown;
    public float MyTimerSlerp;

    [SerializeField] private GameObject[] LevelsBtns;

    Vector3 touchDeltaPosition;
    float screenSize;

    Transform DinoStandRot;
    public Transform[] LangBtn;
    [SerializeField] FontStyle Bold,Normal;
    public GameObject GraphTN, GraphTH;
    Transform TeddyScreamImg;
    Transform CustomizeOnCam;
    /// <summary>
    /// Per level: 0 means unlocked and 1 means locked, the reverse of a true/false flag.
    /// </summary>
    int[] LvlUnlocked;
    /// <summary>
    /// Stars earned per level; the count picks how many children of the button's StarsArr are
    /// shown.
    /// </summary>
    int[] LvlStars;
    [SerializeField] Transform BtnLight;

    AudioSource audioS;
    public Text[] CostNames;
    float horozontalSpeed = 1.5f;
    /// <summary>
    /// Depth the camera is put at whenever a position is clamped to a map edge.
    /// </summary>
    float Zcam = -65f;

    /// <summary>
    /// Starts at 1 so the first UpgradeLight call lands in the reset branch and shows the count at
    /// once.
    /// </summary>
    float TimerLight = 1f;

    /// <summary>
    /// True when the customize menu was opened on the way back from a level, so Back returns to the
    /// level map instead of the main menu.
    /// </summary>
    bool FromPlayMenu;
    /// <summary>
    /// Static, so it lives across scene loads: false only on the first Start of the session, after
    /// which every reload of this scene opens the level map.
    /// </summary>
    public static bool fromPlay = false;

    CustomizeBtns _customizeBtns;

    Image CanUpgadeLight;

    /// <summary>
    /// Static and reset in Awake; counts the unlocked level buttons found on each load.
    /// </summary>
    public static int LastUnlockedLvl = 0;
    AdsManager _adsManager;

    // new leaderboard
    public Text leaderboardText;
    public Transform panelName;

    public InputField inputName;
    public Text buttonNameChange;

    Vector3 delta;
    Vector3 lastPos;
    /// <summary>
    /// Last drag speed as world units per call, scaled by screen size; Swipe sets it and the
    /// release glide reuses it.
    /// </summary>
    Vector2 touchDeltaPercentage;

    private void Awake()
    {
        // A static outlives scene loads, so the count must start from zero before the loop below
        // adds to it.
        LastUnlockedLvl = 0;

        // The longer screen side, used by Swipe so a drag moves the map by the same share of the
        // screen on any resolution.
        screenSize = Mathf.Max(Screen.width, Screen.height);
        audioS = transform.GetComponent<AudioSource>();

        LvlUnlocked = new int[30];
        LvlStars = new int[30];

        // An empty array is taken to mean no progress was saved yet.
        if (PlayerPrefsX.GetIntArray("LvlUnlocked").Length != 0)
        {
            LvlUnlocked = PlayerPrefsX.GetIntArray("LvlUnlocked");
        }
        else
        {
            // First run: every level from index 1 on is locked and only level 0 is playable, and
            // this default is saved at once.
            for (int i = 1; i < LvlUnlocked.Length; i++)
            {
                LvlUnlocked[i] = 1;
            }
            LvlUnlocked[0] = 0;
            PlayerPrefsX.SetIntArray("LvlUnlocked", LvlUnlocked);
        }

        if (PlayerPrefsX.GetIntArray("LvlStars").Length != 0)
        {
            LvlStars = PlayerPrefsX.GetIntArray("LvlStars");
        }
        else
        {
            for (int i = 0; i < LvlStars.Length; i++)
            {
                LvlStars[i] = 0;
            }
        }

        // Index 29 is always forced to unlocked, whatever was saved.
        LvlUnlocked[29] = 0;

        // The loop stops one short of the last button, which keeps its scene state. For each
        // unlocked level it enables the button, moves the highlight and the level-map anchor onto
        // it, and shows its stars, so both end on the last unlocked button in array order.
        // Example: LvlStars[i] = 2 turns on StarsArr children "1" and "2".
        for (int i = 0; i < LevelsBtns.Length-1; i++)
        {
            if (LvlUnlocked[i] == 0)
            {
                LastUnlockedLvl++;
                BtnLight.position = LevelsBtns[i].transform.position;
                LevelsBtns[i].GetComponent<Button>().interactable = true;
                CheckPos(LevelsBtns[i].transform.position);
                for (int j = 1; j <= LvlStars[i]; j++)
                {
                    LevelsBtns[i].transform.Find("StarsArr").Find(j.ToString()).gameObject.SetActive(true);
                }

            }
            else
            {
                LevelsBtns[i].GetComponent<Button>().interactable = false;
            }
        }

        _adsManager = FindObjectOfType <AdsManager>();
        CustomizeOnCam = GameObject.Find("CustomizeOnCam").transform;
        // The upgrade button that sits in the camera view is shown only while the level map is
        // open.
        CustomizeOnCam.gameObject.SetActive(false);
        TeddyScreamImg = CustomizeOnCam.parent.Find("TeddyScreamIMG").transform;
        TeddyScreamImg.gameObject.SetActive(false);
        CanUpgadeLight = CustomizeOnCam.Find("CanUpgadeLight").GetComponent<Image>();
        CanUpgadeCount = CanUpgadeLight.transform.Find("CanUpgadeCount").GetComponent<Text>();

        _customizeBtns = FindObjectOfType<CustomizeBtns>();
        DinoStandRot = GameObject.Find("DinoStand").transform;
        // Restores normal speed in case the previous scene left the game paused; TeddyScream's
        // timed hide also depends on scaled time.
        Time.timeScale = 1f;
        // The scene opens with the camera at the start pose and gliding toward the main menu
        // anchor.
        PointToStay = Points[1];
        MyCam.transform.position = Points[0].position;
        AllValues = GameObject.Find("Values").transform.GetComponent<AllValues>();
    }

    private void Start()
    {
        if (PlayerPrefs.HasKey("LangNumber"))
        {
            LangNumber = PlayerPrefs.GetInt("LangNumber");
        }
        else
        {
            // Without a saved choice the device language picks the index; any language not listed
            // falls back to 0, English.
            string lang = Application.systemLanguage.ToString();
            LangNumber = 0;
            if (lang == "Russian")
                LangNumber = 1;
            if (lang == "German")
                LangNumber = 2;
            if (lang == "Spanish")
                LangNumber = 3;
            if (lang == "Ukrainian")
                LangNumber = 4;
        }

        // LanguageUpdate also saves the index, so after the first run the HasKey branch is taken.
        LanguageUpdate(LangNumber);
        BackToMenuBtn.SetActive(false);
        AllValues.SwitchSound(SondBtn.transform);
        AllValues.SwitchSound(SondBtn.transform);

        AllValues.SwitchVblank(VblankBtn.transform);
        AllValues.SwitchVblank(VblankBtn.transform);

     


        if (PlayerPrefs.HasKey("Graphic"))
        {
            int graph = PlayerPrefs.GetInt("Graphic");


            // 1 means high graphics; any other saved value turns the normal toggle on.
            if (graph == 1)
            {
                GraphTH.transform.GetComponent<Toggle>().isOn = true;
                GraphTN.transform.GetComponent<Toggle>().isOn = false;

            }
            else
            {
                GraphTN.transform.GetComponent<Toggle>().isOn = true;
                GraphTH.transform.GetComponent<Toggle>().isOn = false;
            }
        }

        // Read before it is set, so only returns to this scene within a session jump straight to
        // the level map.
        if(fromPlay){
            LevelMenuButton();
        }

        fromPlay = true;


        // A flag left on the shared values object opens the customize menu with Back leading to
        // the level map; it is cleared first so it fires once.
        if(AllValues.GoToUpgrade){
            AllValues.GoToUpgrade = false;
            CustomizeMenuButton(true);
        }


        // new leaderboard
        LeaderboardManager.instance.onNameUpdated += OnNameSet;
        LeaderboardManager.instance.onError += OnError;
        LeaderboardManager.instance.onLeaderboardUpdated += UpdateLeaderboard;

        // Fills the text right away with whatever the manager has, which may be the offline or
        // loading line.
        UpdateLeaderboard();
    }

    private void OnDestroy()
    {
        // Removes the handlers added in Start so the manager no longer calls into this menu once
        // it is gone.
        LeaderboardManager.instance.onNameUpdated -= OnNameSet;
        LeaderboardManager.instance.onError -= OnError;
        LeaderboardManager.instance.onLeaderboardUpdated -= UpdateLeaderboard;
    }

    private void OnNameSet(string name)
    {
        // A name containing "noname", in any letter case, is treated as unset and the name panel
        // opens; otherwise it fetches the arena board and shows the name on the change-name
        // button.
        if (name.ToLower().Contains("noname"))
        {
            RequestUsername();
        }
        else
        {
            LeaderboardManager.instance.GetLeaderboard("arena", true);
            buttonNameChange.text = LeaderboardManager.instance.username;
        }
    }

    private void OnError(string err)
    {
        // Only an error whose text contains "already taken" reopens the name panel; every other
        // error is ignored here.
        if (err.ToLower().Contains("already taken"))
        {
            RequestUsername();
        }
    }

    private void RequestUsername()
    {
        panelName.gameObject.SetActive(true);
    }

    /// <summary>
    /// Pulses the upgrade badge in one-second cycles while upgrades are available: alpha falls
    /// during the first half, rises during the second, then snaps back to opaque and the count text
    /// refreshes. It runs from FixedUpdate, where Time.deltaTime is the fixed step; at 0.02 s that
    /// is 25 steps per half, taking alpha from 1 to 0.5 and back.
    /// </summary>
    private void UpgradeLight()
    {
        if (_customizeBtns.CountUpgades > 0)
        {
            TimerLight += Time.deltaTime;

            if (TimerLight < 0.5f)
            {
                CanUpgadeLight.transform.gameObject.SetActive(true);
                CanUpgadeLight.color = new Color(1f, 1f, 1f, CanUpgadeLight.color.a - Time.deltaTime);
            }
            else if (TimerLight < 1f)
            {
                CanUpgadeLight.color = new Color(1f, 1f, 1f, CanUpgadeLight.color.a + Time.deltaTime);
            }
            else
            {
                CanUpgadeCount.text = _customizeBtns.CountUpgades.ToString();
                TimerLight = 0f;
                CanUpgadeLight.color = new Color(1f, 1f, 1f, 1f);
            }
        }
        else
        {
            CanUpgadeLight.transform.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Opens the level map: shows the on-camera upgrade button and targets anchor 4, which Awake
    /// set to the furthest unlocked level. Setting MyTimerSlerp to 0 restarts the glide, and
    /// FixedUpdate ignores input until it ends.
    /// </summary>
    public void LevelMenuButton()
    {
        _adsManager.IsCustomizeMenu = false;
        audioS.Play();

        if (!CustomizeOnCam.gameObject.activeSelf)
        {
            CustomizeOnCam.gameObject.SetActive(true);
        }

        LevelMenu = true;
        CustomizeMenu = false;

        BackToMenuBtn.SetActive(true);
        FromPlayMenu = false;
        PointToStay = Points[4];
        MyTimerSlerp = 0f;
    }

    /// <summary>
    /// Only the camera target changes; the LevelMenu and CustomizeMenu flags keep their values.
    /// </summary>
    public void OptionsMenuButton()
    {
        _adsManager.IsCustomizeMenu = false;
        audioS.Play();
        BackToMenuBtn.SetActive(true);
        PointToStay = Points[3];
        MyTimerSlerp = 0f;
    }

    /// <summary>
    /// Shows an interstitial ad on every opening. IEsec = 0 stops any running map glide at its next
    /// step, because its speed is multiplied by zero and 0 is below the 0.5 cutoff.
    /// </summary>
    public void CustomizeMenuButton(bool Fpmenu)
    {
        AdNetworksManager.instance.ShowInterstitial();
        _adsManager.IsCustomizeMenu = true;

        FromPlayMenu = Fpmenu;
        IEsec = 0f;
        audioS.Play();
        CustomizeOnCam.gameObject.SetActive(false);
        CustomizeMenu = true;
        LevelMenu = false;
        BackToMenuBtn.SetActive(true);
        PointToStay = Points[2];
        MyTimerSlerp = 0f;
    }

    /// <summary>
    /// Back button and Escape share this; coming from a level through customize it goes to the
    /// level map, otherwise it clears both menu flags and returns to anchor 1.
    /// </summary>
    public void MainMenuButton()
    {
        _adsManager.IsCustomizeMenu = false;
        if (FromPlayMenu)
        {
            LevelMenuButton();
        }
        else
        {
            IEsec = 0f;
            audioS.Play();


            if (CustomizeOnCam.gameObject.activeSelf)
            {
                CustomizeOnCam.gameObject.SetActive(false);
            }

            CustomizeMenu = false;
            LevelMenu = false;
            BackToMenuBtn.SetActive(false);
            PointToStay = Points[1];
            MyTimerSlerp = 0f;
        }
    }

    /// <summary>
    /// Like the options button, this leaves the menu flags unchanged.
    /// </summary>
    public void AboutMenuButton()
    {
        audioS.Play();
        BackToMenuBtn.SetActive(true);
        PointToStay = Points[5];
        MyTimerSlerp = 0f;
    }

    /// <summary>
    /// Each level button calls this with its number; levels are scenes named by their number.
    /// </summary>
    public void LoadLevel(int n)
    {
        SceneManager.LoadScene(n.ToString());
    }

    /// <summary>
    /// Writes the UI text for the given language index; an index outside 0 to 4 matches no case and
    /// leaves all text as it was. GameObject.Find only returns active objects, so the graphic
    /// labels must be active when this runs, and CostNames needs at least seven entries.
    /// </summary>
    public void Refresh(int LangNumber)
    {

        switch (LangNumber)
        {
            case 0:
                LanguageText.text = "Eng";

                LevelsButton.transform.GetComponentInChildren<Text>().text = "Play";
                CustomizeButton.transform.GetComponentInChildren<Text>().text = "Upgrade";
                CustomizeOnCam.transform.GetComponentInChildren<Text>(true).text = "Upgrade";
                OptionsButton.transform.GetComponentInChildren<Text>().text = "Options";
                About.transform.GetComponentInChildren<Text>().text = "About";
                BackToMenuBtn.transform.GetComponentInChildren<Text>().text = "Back";
                SondBtn.transform.parent.transform.GetComponentInChildren<Text>().text = "Sound:";
                GameObject.Find("GraphicLabel").transform.GetComponentInChildren<Text>().text = "Graphic:";
                GameObject.Find("HighGraphicLabel").transform.GetComponentInChildren<Text>().text = "High";
                GameObject.Find("NormalGraphicLabel").transform.GetComponentInChildren<Text>().text = "Normal";

                CostNames[0].text = "Bite";
                CostNames[1].text = "Tail kick";
                CostNames[2].text = "Speed";
                CostNames[3].text = "Health";

                CostNames[4].text = "Speed-UP";
                CostNames[5].text = "Dino Size";
                CostNames[6].text = "Dino Сolours";


                break;
            case 1:
                LanguageText.text = "Рус";

                LevelsButton.transform.GetComponentInChildren<Text>().text = "Играть";
                CustomizeButton.transform.GetComponentInChildren<Text>().text = "Улучшения";
                CustomizeOnCam.transform.GetComponentInChildren<Text>(true).text = "Улучшения";
                OptionsButton.transform.GetComponentInChildren<Text>().text = "Опции";
                About.transform.GetComponentInChildren<Text>().text = "Разработчики";
                BackToMenuBtn.transform.GetComponentInChildren<Text>().text = "Назад";
                SondBtn.transform.parent.transform.GetComponentInChildren<Text>().text = "Звук:";
                GameObject.Find("GraphicLabel").transform.GetComponentInChildren<Text>().text = "Графика:";
                GameObject.Find("HighGraphicLabel").transform.GetComponentInChildren<Text>().text = "Высокая";
                GameObject.Find("NormalGraphicLabel").transform.GetComponentInChildren<Text>().text = "Средняя";

                CostNames[0].text = "Укус";
                CostNames[1].text = "Удар хвостом";
                CostNames[2].text = "Скорость";
                CostNames[3].text = "Здоровье";

                CostNames[4].text = "Ускоренье";
                CostNames[5].text = "Размер";
                CostNames[6].text = "Цвет";
                break;

            case 2:
                LanguageText.text = "Deu";

                LevelsButton.transform.GetComponentInChildren<Text>().text = "Spielen";
                CustomizeButton.transform.GetComponentInChildren<Text>().text = "Anpassen";
                CustomizeOnCam.transform.GetComponentInChildren<Text>(true).text = "Anpassen";
                OptionsButton.transform.GetComponentInChildren<Text>().text = "Optionen";
                About.transform.GetComponentInChildren<Text>().text = "Entwickler";
                BackToMenuBtn.transform.GetComponentInChildren<Text>().text = "Zurück";
                SondBtn.transform.parent.transform.GetComponentInChildren<Text>().text = "Klingen:";
                GameObject.Find("GraphicLabel").transform.GetComponentInChildren<Text>().text = "Grafik:";
                GameObject.Find("HighGraphicLabel").transform.GetComponentInChildren<Text>().text = "Hoch";
                GameObject.Find("NormalGraphicLabel").transform.GetComponentInChildren<Text>().text = "Zentral";

                CostNames[0].text = "Beißen";
                CostNames[1].text = "Schwanzstoß";
                CostNames[2].text = "Geschwindigkeit";
                CostNames[3].text = "Gesundheit";

                CostNames[4].text = "Beschleunigen";
                CostNames[5].text = "Dino Größe";
                CostNames[6].text = "Dino Сolours";

                break;

            case 3:
                LanguageText.text = "Spa";

                LevelsButton.transform.GetComponentInChildren<Text>().text = "Niveles";
                CustomizeButton.transform.GetComponentInChildren<Text>().text = "Mejoras";
                CustomizeOnCam.transform.GetComponentInChildren<Text>(true).text = "Mejoras";
                OptionsButton.transform.GetComponentInChildren<Text>().text = "Opciones";
                About.transform.GetComponentInChildren<Text>().text = "Desarrolladores";
                BackToMenuBtn.transform.GetComponentInChildren<Text>().text = "Espalda";
                SondBtn.transform.parent.transform.GetComponentInChildren<Text>().text = "Sonar:";
                GameObject.Find("GraphicLabel").transform.GetComponentInChildren<Text>().text = "Gráfico:";
                GameObject.Find("HighGraphicLabel").transform.GetComponentInChildren<Text>().text = "Alto";
                GameObject.Find("NormalGraphicLabel").transform.GetComponentInChildren<Text>().text = "Central";


                CostNames[0].text = "Mordedura";
                CostNames[1].text = "Golpe de cola";
                CostNames[2].text = "Velocidad";
                CostNames[3].text = "Salud";

                CostNames[4].text = "Acelerar";
                CostNames[5].text = "Dino Tamaño";
                CostNames[6].text = "Dino Colores";


                break;

            case 4:
                LanguageText.text = "Укр";

                LevelsButton.transform.GetComponentInChildren<Text>().text = "Рівні";
                CustomizeButton.transform.GetComponentInChildren<Text>().text = "Вдосконалення";
                CustomizeOnCam.transform.GetComponentInChildren<Text>(true).text = "Вдосконалення";
                OptionsButton.transform.GetComponentInChildren<Text>().text = "Опції";
                About.transform.GetComponentInChildren<Text>().text = "Розробники";
                BackToMenuBtn.transform.GetComponentInChildren<Text>().text = "Назад";
                SondBtn.transform.parent.transform.GetComponentInChildren<Text>().text = "Звук:";
                GameObject.Find("GraphicLabel").transform.GetComponentInChildren<Text>().text = "Графіка:";
                GameObject.Find("HighGraphicLabel").transform.GetComponentInChildren<Text>().text = "Висока";
                GameObject.Find("NormalGraphicLabel").transform.GetComponentInChildren<Text>().text = "Середня";

                CostNames[0].text = "Укус";
                CostNames[1].text = "Удар хвостом";
                CostNames[2].text = "Швидкість";
                CostNames[3].text = "Здоров'я";

                CostNames[4].text = "Прискорення";
                CostNames[5].text = "Розмір";
                CostNames[6].text = "Колір";

                break;

        }
    }

    /// <summary>
    /// Passes the button transform to the shared values object, which does the switching.
    /// </summary>
    public void BatteryMode() 
    {
        AllValues.SwitchVblank(VblankBtn.transform);
    }

    public void SoundMode() 
    {
        AllValues.SwitchSound(SondBtn.transform);
    }


    /// <summary>
    /// Only stores the choice; Start reads it on the next load to set the two toggles.
    /// </summary>
    public void SetHighGraph()
    {
        audioS.Play();
        PlayerPrefs.SetInt("Graphic", 1);
    }

    public void SetLowGraph()
    {
        audioS.Play();
        PlayerPrefs.SetInt("Graphic", 0);
    }

    /// <summary>
    /// n indexes LangBtn, so it must be inside that array. Every language button is made fully
    /// transparent and only the chosen one is set to opaque white before the texts are rewritten.
    /// </summary>
    public void LanguageUpdate(int n)
    {

        LangNumber = n;

        PlayerPrefs.SetInt("LangNumber", LangNumber);

        foreach (Transform LangRenewal in LangBtn)
        {
            LangRenewal.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        }
        LangBtn[n].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);



        Refresh(LangNumber);


    }

    /// <summary>
    /// A key press lasts one frame, which may have no physics step, so it is kept for the next
    /// FixedUpdate.
    /// </summary>
    private void Update()
    {
        EscapeDown |= Input.GetKeyDown(KeyCode.Escape);
    }

    /// <summary>
    /// While MyTimerSlerp is under 0.92 s only the camera glide runs; after that the view takes
    /// input. At a 0.02 s step the glide lasts 46 steps, and since each step covers 16% of what
    /// remains, about 0.03% of the original gap is left when it stops. The Escape flag is cleared
    /// every step whether or not it was used.
    /// </summary>
    private void FixedUpdate()
    {
        if (MyTimerSlerp < 0.92f)
        {
            SlerpCam();
        }
        else
        {
            if (EscapeDown)
            {

                MainMenuButton();

            }

            if (LevelMenu)
            {
                UpgradeLight();
                Swipe();
            }

            if (CustomizeMenu)
            {
                RotateDino();
            }
        }
        EscapeDown = false;

    }

    /// <summary>
    /// Turns the model stand about the world Y axis while a single finger drags on the left half of
    /// the screen. Example: a 10 pixel drag to the right turns it by -15 degrees.
    /// </summary>
    void RotateDino()
    {

        if (Input.touchCount == 1)
        {
            // Integer division of the screen width; the touch must be strictly left of the middle.
            if ((Screen.width / 2 - Input.GetTouch(0).position.x) > 0)
            {

                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Moved)
                {

                    DinoStandRot.transform.Rotate(0, -horozontalSpeed * (touch.deltaPosition.x), 0, Space.World);

                }

            }
        }

    }

    /// <summary>
    /// Drags the level map and, on release, starts a decaying glide. While a finger moves, every
    /// level button stops taking raycasts so the drag cannot press one. The first call with no
    /// touch while buttons are still off is taken as the release: the glide starts once and
    /// raycasts come back only on unlocked buttons, which also keeps the release branch from
    /// running again.
    /// </summary>
    void Swipe()
    {
        if (Input.touchCount == 0 && !LevelsBtns[0].GetComponent<Image>().raycastTarget)
        {
            // Normalizing makes this 1 after any nonzero drag and 0 when the last delta was zero,
            // in which case the glide does not move.
            IEsec = 1f * touchDeltaPosition.normalized.magnitude;
            // Stops a glide still running from an earlier release before the new one starts.
            StopAllCoroutines();
            StartCoroutine(IETouchZone(touchDeltaPercentage));
            
            for (int i = 0; i < LevelsBtns.Length; i++)
            {
                if (LvlUnlocked[i] == 0)
                {
                    LevelsBtns[i].GetComponent<Image>().raycastTarget = true;
                }
            }
        }


        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                touchDeltaPosition = Input.GetTouch(0).deltaPosition;

                // Speed in world units per call. Example: 20 px over 0.02 s on a 1920 px screen
                // gives 3 × 20 / 0.02 / 1920 = 3.125.
                if (Input.GetTouch(0).deltaTime > 0)
                    touchDeltaPercentage = 3f * touchDeltaPosition / Input.GetTouch(0).deltaTime / screenSize;
                TouchZone(touchDeltaPercentage);
                
                    if (LevelsBtns[0].GetComponent<Image>().raycastTarget)
                    {
                        for (int i = 0; i < LevelsBtns.Length; i++)
                        {
                            LevelsBtns[i].GetComponent<Image>().raycastTarget = false;
                        }
                    }
                    
            }
        }

    }

    /// <summary>
    /// Decay factor of the release glide; each glide step divides it by 1.02, and the menu buttons
    /// set it to 0 to end a glide.
    /// </summary>
    public float IEsec = 1f;

    /// <summary>
    /// One glide step per frame after rendering, run by restarting itself. Each step divides IEsec
    /// by 1.02 and multiplies the carried speed by it, so the speed shrinks faster than a plain
    /// ratio. From 1, IEsec drops below 0.5 after 36 steps and the chain ends. Moves use the same
    /// clamps as TouchZone.
    /// </summary>
    IEnumerator IETouchZone(Vector2 touchDeltaPosition)
    {
        yield return new WaitForEndOfFrame();
        IEsec = IEsec / 1.02f;
        touchDeltaPosition = new Vector2(touchDeltaPosition.x * IEsec, touchDeltaPosition.y * IEsec);
        if (MyCam.transform.position.x - touchDeltaPosition.x > 80f)
        {
            MyCam.transform.position = new Vector3(80, MyCam.transform.position.y, Zcam);
        }
        else if (MyCam.transform.position.x - touchDeltaPosition.x < -80)
        {
            MyCam.transform.position = new Vector3(-80, MyCam.transform.position.y, Zcam);
        }
        else
        {
            MyCam.transform.Translate(-touchDeltaPosition.x, 0, 0);
        }

        if (MyCam.transform.position.y - touchDeltaPosition.y > 160.5f)
        {
            MyCam.transform.position = new Vector3(MyCam.transform.position.x, 160.5f, Zcam);
        }
        else if (MyCam.transform.position.y - touchDeltaPosition.y < 30.5f)
        {
            MyCam.transform.position = new Vector3(MyCam.transform.position.x, 30.5f, Zcam);
        }
        else
        {
            MyCam.transform.Translate(0, -touchDeltaPosition.y, 0);
        }

        if (IEsec > 0.5f)
        {
            StartCoroutine(IETouchZone(touchDeltaPosition));
        }
    }

    /// <summary>
    /// Moves the camera against the drag and keeps it inside x -80 to 80 and y 30.5 to 160.5. A
    /// move that would leave the range snaps to the edge and resets depth to Zcam. The test uses
    /// world coordinates, while Translate moves along the camera's own axes.
    /// </summary>
    void TouchZone(Vector2 _touchDeltaPosition)
    {
        if (MyCam.transform.position.x - _touchDeltaPosition.x > 80f)
        {
            MyCam.transform.position = new Vector3(80, MyCam.transform.position.y, Zcam);
        }
        else if (MyCam.transform.position.x - _touchDeltaPosition.x < -80)
        {
            MyCam.transform.position = new Vector3(-80, MyCam.transform.position.y, Zcam);
        }
        else {
            MyCam.transform.Translate(-_touchDeltaPosition.x, 0, 0);
        }

        if (MyCam.transform.position.y - _touchDeltaPosition.y > 160.5f)
        {
            MyCam.transform.position = new Vector3(MyCam.transform.position.x, 160.5f, Zcam);
        }
        else if (MyCam.transform.position.y - _touchDeltaPosition.y < 30.5f)
        {
            MyCam.transform.position = new Vector3(MyCam.transform.position.x, 30.5f, Zcam);
        }
        else
        {
            MyCam.transform.Translate(0, -_touchDeltaPosition.y, 0);
        }
    }

    /// <summary>
    /// Copies a level button's position into anchor 4 and clamps it to the same bounds the drag
    /// uses. Depth changes to Zcam only when an edge is hit; otherwise it keeps the anchor's own
    /// depth.
    /// </summary>
    void CheckPos(Vector3 TPoint)
    {
        Points[4].position = new Vector3(TPoint.x, TPoint.y, Points[4].position.z);
        
        if (TPoint.x > 80f)
        {
            Points[4].position = new Vector3(80, TPoint.y, Zcam);
        }
        else if (TPoint.x < -80)
        {
            Points[4].position = new Vector3(-80, TPoint.y, Zcam);
        }

        if (TPoint.y > 160.5f)
        {
            Points[4].position = new Vector3(Points[4].position.x, 160.5f, Zcam);
        }
        else if (TPoint.y < 30.5f)
        {
            Points[4].position = new Vector3(Points[4].position.x, 30.5f, Zcam);
        }
    }


    /// <summary>
    /// Rotation turns at most 25 degrees per second. Vector3.Slerp with t = 8 × step covers 16% of
    /// the remaining angle and length about the world origin each call (t = 0.16 at a 0.02 s step).
    /// </summary>
    void SlerpCam()
    {
        MyTimerSlerp += Time.deltaTime;
        MyCam.transform.rotation = Quaternion.RotateTowards(MyCam.transform.rotation, PointToStay.rotation, Time.deltaTime * 25f);
        MyCam.transform.position = Vector3.Slerp(MyCam.transform.position, PointToStay.position, Time.deltaTime * 8f);
    }

    public void TeddyScream()
    {
        TeddyScreamImg.gameObject.SetActive(true);
        // Invoke finds the method by name, so renaming TeddyScreamOff needs this string changed
        // too; the delay follows scaled time.
        Invoke("TeddyScreamOff", 1f);
    }

    void TeddyScreamOff()
    {
        TeddyScreamImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lists up to the top three entries of the given board, one per line, then the player's arena
    /// score. Example: a board with five entries gives three lines. Unlike the overload without a
    /// parameter, it does not handle a null board.
    /// </summary>
    void UpdateLeaderboard(string area)
    {
        var leaderboard = LeaderboardManager.instance.GetLeaderboard(area);
        string txt = string.Empty;
        int max = leaderboard.Count < 3 ? leaderboard.Count : 3;
        for (int i = 0; i < max; i++)
        {
            txt += (i + 1) + ") " + leaderboard[i].user + " - " + leaderboard[i].score + '\n';
        }

        txt += "Your score: " + LeaderboardManager.instance.GetScore("arena");
        leaderboardText.text = txt;
    }


    void UpdateLeaderboard()
    {
        var leaderboard = LeaderboardManager.instance.GetLeaderboard("arena");
        string txt = string.Empty;

        // The offline tag is added above whatever follows, so cached entries can still be shown.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            txt += "[offline]\n";
        }

        // A null or empty board shows the loading line instead of entries.
        if (leaderboard != null && leaderboard.Count > 0)
        {
            int max = leaderboard.Count < 3 ? leaderboard.Count : 3;
            for (int i = 0; i < max; i++)
            {
                txt += (i + 1) + ") " + leaderboard[i].user + " - " + leaderboard[i].score + '\n';
            }

            txt += "Your score: " + LeaderboardManager.instance.GetScore("arena");
            leaderboardText.text = txt;

        }
        else
        {
            txt += "Loading...";
            leaderboardText.text = txt;
        }


    }


    /// <summary>
    /// Rejects an empty name or one the word filter refuses; the panel then stays open. An accepted
    /// name is handed to the leaderboard manager and the panel closes.
    /// </summary>
    public void SetName()
    {
        string text = inputName.text;

        SwearFilterManager _swearFilterManager = new SwearFilterManager();

        if (string.IsNullOrEmpty(text) || !_swearFilterManager.CheckWord(text))
            return;

        _swearFilterManager = null;
        LeaderboardManager.instance.username = inputName.text;
        panelName.gameObject.SetActive(false);
    }

    bool isStringAllowed(string str)
    {
        return true;
    }


}
