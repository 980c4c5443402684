/*
 * Drives a player-controlled dinosaur. It reads a UI joystick stick, three hold buttons and the J
 * and K keys, then steers and pushes a Rigidbody and runs two raycast melee attacks that lower HP
 * components. It also keeps the health, energy, score and building-health sliders current. Static
 * DinoHP is the shared health value, which SetDamage, RegenHP, RegenHPRobot and trigger or
 * collision contacts change. FixedUpdate handles movement, attacks and death; Update handles the
 * HUD, idle animation choice, sinking rubble and the paint-fill area. Awake caches scene objects
 * found by name, and Start then reads AllValues to size and tune the dino before any frame runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DinoController : MonoBehaviour
{

    public float TempDinoHp = 100f;
    /// <summary>
    /// Replaced in Start by 1.495 / Dsize², then used to scale the Run clip speed by velocity^1.5;
    /// for Dsize 5 it becomes 1.495 / 25 = 0.0598.
    /// </summary>
    private float runKoef = 1.12f;
    [HideInInspector]public  Slider healthSlider;
    [HideInInspector]public  Slider energySlider;
    /// <summary>
    /// Shared by houses and the boss; Update hides it once HouseSliderTimer passes 2 seconds
    /// without a new hit.
    /// </summary>
    [HideInInspector] public Slider HouseHPSlider;
    [SerializeField] private Transform GeneralModel;
    /// <summary>
    /// Slerped each FixedUpdate toward the joystick heading plus the camera's yaw; the movement
    /// force itself uses this object's own forward, not MoveOBJ's.
    /// </summary>
    [SerializeField] public Transform MoveOBJ;

    [SerializeField] private ParticleSystem DeadFX;
    [SerializeField] private Transform prefHit;
    [SerializeField] private Transform CrackFX;
    [SerializeField] private AudioClip SAttack1;
    [SerializeField] private AudioClip SAttack2;
    [SerializeField] private AudioClip[] SHits;
    [SerializeField] private AudioClip Destr1;
    [SerializeField] private Material DinoMaterial;
    /// <summary>
    /// While true, FixedUpdate steers by joystick; Attack1 clears it so the dino turns toward the
    /// nearest enemy instead, and Rayhit or Rayhit2 set it back after the rays are cast.
    /// </summary>
    private bool endRotat = true;
    [SerializeField] private Transform Boom;

    /// <summary>
    /// Tracks the heartbeat pulse: true means the heart icon is at its base scale, false means it
    /// is enlarged by ZoomV.
    /// </summary>
    private bool firstIvoke = true;

    /// <summary>
    /// Filled in Start from the camera's AudioSource components; indices 1, 2, 7 and 8 are played
    /// here, so the static regen methods need Start to have run and at least nine sources present.
    /// </summary>
    public static AudioSource[] audioS;

    /// <summary>
    /// Refills at 14 per second in Update up to 100; Attack1 costs 8, Attack2 30, running 0.5 and
    /// dashing 4.5 per fixed step, and the run drain can take it down to -1.
    /// </summary>
    public float Energy;

    public float maxdmg1;
    public float maxdmg2;

    public float speed;
    /// <summary>
    /// Base speed captured in Start; button release and the end of a dash return speed to it.
    /// </summary>
    public float SpeedConst;
    public float MaxSpeed;


    /// <summary>
    /// Reach of every attack ray, set in Start to 1.7 times the scale; the nearest enemy is only
    /// turned toward within attackdist + 3.
    /// </summary>
    public float attackdist;
    public bool Dead;

    public bool ActCam;

    public RaycastHit hit;
    public RaycastHit hitl;
    public RaycastHit hitr;
    public RaycastHit hitll;
    public RaycastHit hitrr;
    /// <summary>
    /// Start sets SoldierCountAtStart to SoldierCount + 5, and Update asks the helicopter points
    /// for the shortfall between the two.
    /// </summary>
    public int SoldierCount;
    public int SoldierCountAtStart;
    private bool CanSpawn = true;
    public int tempScpre;



    /// <summary>
    /// Static so other code can hit or heal through the static methods; FixedUpdate starts the
    /// death sequence once it reaches zero or less.
    /// </summary>
    public static float DinoHP = 100f;
    /// <summary>
    /// Only lowered here: any alpha above 0.05 fades by 0.02 per fixed step, so 0.5 needs 23 steps
    /// to reach 0.05 or below.
    /// </summary>
    public static float OverlayBL;
    public Image OverlayBLIMG;
    private Camera MainCamera;

    /// <summary>
    /// Idle countdown: it is set negative to a clip's hold time and counts up, and a new idle
    /// choice is made once it passes zero.
    /// </summary>
    private float StayTime;
    /// <summary>
    /// Seconds since Attack1 last started; a new Attack1 needs more than 1.04.
    /// </summary>
    private float Attack1Time;
    /// <summary>
    /// Time of the last run-button press; used to detect a double tap and to time the dash that
    /// follows it.
    /// </summary>
    private float StrafeTime;

    private Transform joy;
    private Transform Post;
    private Transform nearestEn;
    


    private float jx;
    private float jy;
    private float jtg;
    private float arctg;
    private float angle;
    private float lastangle;
    private float mathspeed;
    private float Veloc;

    /// <summary>
    /// Set by any collision contact in OnCollisionStay and cleared at the end of each FixedUpdate,
    /// so drive force is only applied on steps that follow a fresh contact.
    /// </summary>
    private bool grounded;
    private bool CachTime;
    private bool candmg;


    private bool attack1;
    private bool attack2;

    private bool hitvisible;
    private bool nearestenF;
    private bool LowHP;
    /// <summary>
    /// True while an attack holds the dino; it blocks new attacks and the idle animation cycle.
    /// </summary>
    private bool action;
    /// <summary>
    /// While true, FixedUpdate skips both steering and the drive force, freezing the dino during
    /// Attack2.
    /// </summary>
    private bool stopspeed;
    private bool JoyActive;
    private bool Chosen1;
    private bool HPInvoked;
    private GameObject HeartIco;


    /// <summary>
    /// Target rotation that knocked posts and rubble slerp toward, taken from the dino's facing at
    /// the moment of impact.
    /// </summary>
    private Quaternion trrot;
    /// <summary>
    /// Knocked objects that tip toward trrot and sink 2 units per second; entries are dropped from
    /// the list once Unity reports them destroyed.
    /// </summary>
    [SerializeField] private List<GameObject> PostArray = new List<GameObject>();

    public List<Transform> EnemyList = new List<Transform>();
    /// <summary>
    /// Ring of the last three destroyed houses, each sinking 5 units per second while the dino
    /// lives.
    /// </summary>
    private Transform[] GraveHouse = new Transform[3];

    /// <summary>
    /// Index 0 is shown while running, 1 during Attack1 and 2 during Attack2, so at least three
    /// trails are needed.
    /// </summary>
    private TrailRenderer[] trailrend;
    /// <summary>
    /// Integer size from AllValues that sets the scale, trail widths, hit-effect size and the size
    /// thresholds for damage on collision.
    /// </summary>
    private int Dsize;
    /// <summary>
    /// Current idle clip: 2 is the base Stay2 loop, and 1, 3 and 4 are the one-off Stay clips.
    /// </summary>
    private int numberan;

    private Text ScoreLabel;
    /// <summary>
    /// Score shown on the label, counted toward AllValues.CurrentScore by Ratio per frame.
    /// </summary>
    private int intScoreLabel;
    /// <summary>
    /// Next pooled hit effect to reuse; it cycles through prefHits.
    /// </summary>
    private int hitIndex;
    private List<GameObject> prefHits = new List<GameObject>();
    /// <summary>
    /// Pre-incremented before use, so the first grave goes into slot 1, then slot 2, then slot 0.
    /// </summary>
    private int GraveNum;
    private Image Overlay;
    private Rigidbody MyRigB;
    private Animation MyAnim;
    private Interface MyInterface;
    private HeliPoints MyHeliPoints;

    public float HitTime;
   
    [SerializeField] private Sprite[] DestroyIcons;
    private Image DIcon;

    /// <summary>
    /// Level multiplier from AllValues.GetRatio; it scales damage taken and dealt by the body,
    /// healing, score counting and the health bar's easing rate.
    /// </summary>
    public static int Ratio;
    [SerializeField] private float TimeForSpawn = 25f;

    [SerializeField] private GameObject[] Btns;
    /// <summary>
    /// Added on press and removed on release, so each press must be matched by one release or the
    /// scale drifts.
    /// </summary>
    private Vector3 ZoomV = new Vector3(0.2f, 0.2f, 0.2f);
    private bool btn1;
    private bool btn2;
    private bool btn3;
   

    /// <summary>
    /// Seconds since the building slider was last updated; any hit on a house or the boss resets it
    /// to zero.
    /// </summary>
    private float HouseSliderTimer;
    /// <summary>
    /// Accumulates frame time; every 0.85 seconds the fill opacity steps once.
    /// </summary>
    private float PaintFillTimer;
    /// <summary>
    /// AreaHold trigger the dino last entered; myMat is its first child's material, and OnHoldArea
    /// says whether the dino is still inside it.
    /// </summary>
    private Transform FillAreaTr;
    [SerializeField] private Transform CloseArea;
    private Material myMat;
    private bool OnHoldArea;



    //////////////
    public void btn1D()
    {
        // Press handlers set a held flag that FixedUpdate reads and enlarge the button; the
        // matching release handlers undo both.
        btn1 = true;
        Btns[0].transform.localScale += ZoomV;
    }
    public void btn1U()
    {
        btn1 = false;
        Btns[0].transform.localScale -= ZoomV;
    }
    public void btn2D()
    {
        btn2 = true;
        Btns[1].transform.localScale += ZoomV;
    }
    public void btn2U()
    {
        btn2 = false;
        Btns[1].transform.localScale -= ZoomV;
    }
    public void btn3D()
    {
        btn3 = true;
        Btns[2].transform.localScale += ZoomV;
        // Two presses within 0.32 s arm the dash: a press at 10.00 and another at 10.25 give 0.25,
        // which sets CachTime; FixedUpdate then dashes only while under 0.06 s have passed since
        // the second press.
        if (Time.time - StrafeTime < 0.32f)
        {
            CachTime = true;
        }
        StrafeTime = Time.time;
    }
    public void btn3U()
    {
        btn3 = false;
        Btns[2].transform.localScale -= ZoomV;
        // Releasing the run button always drops back to base speed, which ends a run or a dash.
        speed = SpeedConst;

    }

    /////////////
    void Awake()
    {
        // These lookups go by exact object name; if one is absent, GetComponent is called on null
        // and Awake throws.
        OverlayBLIMG = GameObject.Find("OverlayBL").GetComponent<Image>();
        HeartIco = GameObject.Find("HudImg").gameObject;
        ScoreLabel = GameObject.Find("ScoreText").GetComponentInChildren<Text>();
        MyRigB = GetComponent<Rigidbody>();
        // Gravity stays off; height is held by FreezePositionY, set in Start, and by the downward
        // push FixedUpdate applies above y = 1.
        MyRigB.isKinematic = false;
        MyRigB.freezeRotation = true;
        MyRigB.useGravity = false;
        Dead = false;
        // Starting at 2 puts the dino in the base idle loop.
        numberan = 2;
        MyAnim = GeneralModel.GetComponent<Animation>();
        nearestenF = false;
        joy = GameObject.Find("CNJoystick").transform.Find("Stick");
        MainCamera = GameObject.Find("Camera").GetComponent<Camera>();



        // The scene name must parse as an integer level number; scene "3" gives level index 2, and
        // a non-numeric name throws here.
        int LevelNum = int.Parse(SceneManager.GetActiveScene().name) - 1;
        Ratio = AllValues.GetRatio(LevelNum);
    }

    void Start()
    {
        // lastangle is still 0, so the first heading is simply the camera's yaw.
        MoveOBJ.rotation = Quaternion.Euler(0f, lastangle + MainCamera.transform.localEulerAngles.y, 0f);

        // A saved color index picks from MainColors; indices below 8 clear the ramp texture and 8
        // or more apply AllValues.Ramp. With no saved index the first color is used and the ramp
        // is left as it is.
        if (PlayerPrefs.HasKey("DinoColor")) {
            int x = PlayerPrefs.GetInt("DinoColor");
            DinoMaterial.SetColor("_Color", FindObjectOfType<AllValues>().MainColors[x]);
            if (x < 8)
            {
                DinoMaterial.SetTexture("_Ramp", null);
            }
            else
            {
                DinoMaterial.SetTexture("_Ramp", FindObjectOfType<AllValues>().Ramp);
            }
            
        }        
        else
        {
            DinoMaterial.SetColor("_Color", FindObjectOfType<AllValues>().MainColors[0]);
        }
        
        Transform AddJoy = joy.parent.transform;
        AddJoy.gameObject.SetActive(false);
        AddJoy.gameObject.SetActive(true);
        // These sources are shared by all sound calls in this class, indexed by position on the
        // camera.
        audioS = MainCamera.transform.GetComponents<AudioSource>();
        Overlay = GameObject.Find("Overlay").GetComponent<Image>();
        Overlay.color = new Color(1, 1, 1, 0);
        Dsize = AllValues.DinoSizeValue;
        transform.localScale = new Vector3(Dsize, Dsize, Dsize);
        // Reach scales with size: Dsize 5 gives 8.5.
        attackdist = transform.localScale.x * 1.7f;

        MyInterface = FindObjectOfType<Interface>();
        energySlider = MyInterface.transform.Find("EnergySlider").GetComponent<Slider>();
        healthSlider = MyInterface.transform.Find("HealthSlider").GetComponent<Slider>();
        HouseHPSlider = MyInterface.transform.Find("HouseHPSlider").GetComponent<Slider>();
        HouseHPSlider.gameObject.SetActive(false);

        DIcon = HouseHPSlider.transform.Find("HouseIconOn").GetComponent<Image>();

        maxdmg1 = AllValues.Attack1Value;
        maxdmg2 = AllValues.Attack2Value;

        speed = AllValues.SpeedValue;
        MaxSpeed = AllValues.MaxSpeedValue;
        // The slider maximum, the saved health and the live health all start at the level's full
        // health.
        float hp = AllValues.Health;
        healthSlider.maxValue = hp;
        TempDinoHp = hp;
        DinoHP = hp;


        trailrend = base.gameObject.GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trr in trailrend)
        {
            trr.enabled = true;
        }
        foreach (TrailRenderer trr in trailrend)
        {
           
            // (Dsize - 5) / 2 is integer division, so Dsize 8 adds 1, Dsize 5 adds 0 and Dsize 3
            // subtracts 1; each trail is left disabled until a run or attack turns it on.
            trr.startWidth = trr.GetComponent<TrailRenderer>().startWidth + (Dsize - 5) / 2;
            trr.endWidth = trr.GetComponent<TrailRenderer>().endWidth + (Dsize - 5) / 2;
            trr.enabled = false;
        }
            
        Energy = 100f;

        // MaxSpeed ends up as base speed plus MaxSpeedValue: base 10 with MaxSpeedValue 5 gives a
        // run speed of 15.
        SpeedConst = speed;
        MaxSpeed += speed;
        SoldierCountAtStart = SoldierCount + 5;

        runKoef = 1.495f / Mathf.Pow(Dsize, 2);
        // Without a HelicopterPoints object MyHeliPoints stays null and Update never requests
        // reinforcements.
        if (GameObject.Find("HelicopterPoints")!=null)
        {
            MyHeliPoints = GameObject.Find("HelicopterPoints").GetComponent<HeliPoints>();
        }
        
        MyRigB.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        SetAnimSpeeds();
        // Five hit effects are pooled once, parked far above the level, and reused in turn by RayH
        // instead of being spawned per hit, scaled by the dino's size: size 5 halves the start size.
        for (int x = 0; x < 5; x++)
        {
            GameObject hit = Instantiate(prefHit, Vector3.up * 5000, Quaternion.identity).gameObject;
            // For Dsize 10 the object scale becomes 3.33, the root start size is multiplied by 1
            // and each child's by 2.
            hit.transform.localScale = new Vector3(Dsize / 3f, Dsize / 3f, Dsize / 3f);
            var MyMAIN = hit.GetComponent<ParticleSystem>().main;
            MyMAIN.startSizeMultiplier *= Dsize / 10f;
            for(int i = 0; i< hit.transform.childCount; i++)
            {
                MyMAIN = hit.transform.GetChild(i).GetComponent<ParticleSystem>().main;
                MyMAIN.startSizeMultiplier *= Dsize / 5f;
            }
            prefHits.Add(hit);
        }
    }

    private void JoystickRotate(float jyR, float jxR)
    {
        if (jyR > 0f)
        {
            // Heading is measured clockwise from stick-up in degrees (57.2957 per radian): stick
            // (1, 1) gives atan(1) = 45.
            jtg = jxR / (jyR + 0.00001f);
            arctg = Mathf.Atan(jtg);
            angle = arctg * 57.2957f;
        }
        else
        {
            // For a stick level with or below centre the ratio is flipped and offset by 90, so (1,
            // -1) gives 45 + 90 = 135; the tiny added value keeps jx = 0 finite, which gives 180
            // for straight down.
            jtg = jyR / (jxR + 0.00001f);
            arctg = Mathf.Atan(jtg);
            angle = arctg * -57.2957f + 90f;
        }
        // A stick to the left and not up lands the second branch in the wrong half-plane, so 180 is
        // subtracted to move it to the lower-left quadrant; the negative result is wrapped later.
        if (jxR < 0f && jyR <= 0f)
        {
            angle -= 180f;
        }
        //не ноль - значит было движение джойпада, мы обновляем угол вращения
        if (jxR != 0f || jyR != 0f)
        {
            lastangle = angle;
        }

        // Wraps negative headings, so (-1, -1), which comes out as -135, becomes 225.
        if (lastangle < 0f)
        {
            lastangle = 360f + lastangle;
        }

        // The raw distance of the stick from its centre, used directly as the speed factor for the
        // drive force.
        mathspeed = Mathf.Sqrt(jxR * jxR + jyR * jyR);
    }

    void FixedUpdate()
    {
        if (OverlayBL > 0.05f)//kровь на экране
        {
            OverlayBL -= 0.02f;
            Color tempCol = OverlayBLIMG.color;
            tempCol.a = OverlayBL;
            OverlayBLIMG.color = tempCol;
        }
        // While a camera trigger is active, each step only pins health to the saved value and
        // clears input; movement, attacks and death checks are all skipped.
        if (ActCam == true)
        {
            GetBackHP();
            return;
        }
        // Dead is set inside Death, so the coroutine starts once; kinematic mode stops the body
        // from being pushed while the dino dies.
        if (DinoHP <= 0f)
        {
            if (!Dead)
            {
                StartCoroutine(Death());
                MyRigB.isKinematic = true;
            }
            return;
        }
        // An exactly zero stick position means the stick is released; this zeroes mathspeed, which
        // Update reads to choose idle.
        jx = joy.transform.localPosition.x;
        jy = joy.transform.localPosition.y;

        //вращение
        if (jx == 0f && jy == 0f)
        {
            JoyActive = false;
            mathspeed = 0f;          
        }
        else
        {
            JoystickRotate(jy, jx);
            JoyActive = true;
        }
        // Pushes the body back down if it rises above y = 1.
        if (MoveOBJ.position.y > 1f)
        {
            MyRigB.AddForce(-transform.up * 4000f);
        }
        if (!stopspeed)
        {


            // Joystick steering applies normally; during Attack1 (endRotat false) the dino instead
            // turns toward the nearest listed enemy.
            if (endRotat)
            {
                MoveOBJ.rotation = Quaternion.Slerp(MoveOBJ.rotation, Quaternion.Euler(0f, lastangle + MainCamera.transform.localEulerAngles.y, 0f), 0.08f);
            }
            else if (EnemyList.Count != 0)
            {

                // The nearest enemy is chosen once per attack by a linear scan; Attack1 clears
                // nearestenF when it finishes, so the next attack scans again.
                if (nearestenF == false)
                {
                    nearestenF = true;
                    nearestEn = EnemyList[0];
                    foreach (Transform rot in EnemyList)
                    {
                        if (Vector3.Distance(nearestEn.position, GeneralModel.position) > Vector3.Distance(rot.position, GeneralModel.position))
                            nearestEn = rot;
                    }
                }
                // A destroyed enemy compares equal to null in Unity, so turning is skipped instead
                // of failing.
                if(nearestEn!=null)
                if (Vector3.Distance(GeneralModel.position, nearestEn.position) < attackdist + 3f)
                {
                    SmoothLookAt(nearestEn.position, 20f);
                }
               
            }
            if (grounded)
            {
                Vector3 b = Vector3.forward;
                b = transform.TransformDirection(b);
                b *= speed * mathspeed;
                Vector3 velocity = MyRigB.velocity;
                // Subtracting the current velocity and applying the result as VelocityChange sets
                // horizontal velocity straight to forward × speed × stick magnitude in one step,
                // with the vertical part left alone.
                Vector3 velocityChange = b - velocity;
                velocityChange.y = 0f;
                MyRigB.AddForce(velocityChange, ForceMode.VelocityChange);
            }
        }
       
            // Cleared after use, so the next step only drives if another contact callback sets it
            // again.
            grounded = false;
            Veloc = MyRigB.velocity.magnitude;
            Attack1Time += Time.deltaTime;
            // Attack1 needs the button or J held, over 1.04 s since the last one, no attack in
            // progress and more than 8 energy.
            if ((btn1 || Input.GetKey(KeyCode.J)) && Attack1Time > 1.04f)
            {

                if (!action && !attack2 && Energy > 8f)
                {
                    endRotat = false;
                    trailrend[1].enabled = true;
                    Attack1Time = 0f;
                    if (numberan != 2)
                        Stay2();
                    StartCoroutine(Attack1());
                   
                }
            }
            else if (btn2 || Input.GetKey(KeyCode.K))
            {
                // Attack2 is only checked when the Attack1 branch above is not taken, so with btn1
                // held and Attack1 ready it never starts, even if Attack1 is then refused.
                if (!action && !attack1 && Energy > 30f)
                {
                    stopspeed = true;
                    StartCoroutine(Attack2());
                }
            }
            // Running and dashing need the stick moved as well as the button held.
            if (btn3 && JoyActive)
            {
                if (CachTime)
                {
                    // A dash costs 4.5 energy per step at six times the run speed; once the 0.06 s
                    // window closes or energy runs low, speed returns to base and the dash is
                    // disarmed.
                    if ((Energy > 5f) && Time.time - StrafeTime < 0.06f)
                    {
                        Energy -= 4.5f;
                        speed = MaxSpeed * 6f;
                    }
                    else
                    {
                        speed =SpeedConst;
                        CachTime = false;
                    }
                }
                else
                {
                    // A plain run drains 0.5 per step and falls back to base speed once energy is
                    // 2 or less.
                    if (Energy > -1)
                    {
                        Energy -= 0.5f;
                    }
                    if (Energy > 2)
                    {
                        speed = MaxSpeed;
                    }
                    else
                    {
                        speed = SpeedConst;
                    }
                }
            }
                
    }

    private void CanSp()
    {
        // Called by the Invoke in Update after TimeForSpawn seconds, allowing the next
        // reinforcement request.
        CanSpawn = true;
    }
    public static void SetDamage(float damage)
    {
        // Damage is random between 70% and 100% of the amount, times Ratio: 10 with Ratio 2 takes
        // off between 14 and 20.
        DinoHP -= UnityEngine.Random.Range(damage * 0.7f, damage)*Ratio;
    }

    public static void RegenHP(float RHhp)
    {
        // The sound plays even at full health; healing is RHhp × Ratio, capped at full health, so
        // 95 + 10 with a full health of 100 ends at 100.
        audioS[8].Play();
        if (DinoHP < AllValues.Health)
        {
            DinoHP += RHhp * Ratio;
            if (DinoHP > AllValues.Health)
                DinoHP = AllValues.Health;
        }

    }
    public static void RegenHPRobot(float RHhp)
    {
        // Same as RegenHP but with audio source 2.
        audioS[2].Play();
        if (DinoHP < AllValues.Health)
        {
            DinoHP += RHhp * Ratio;
            if (DinoHP > AllValues.Health)
                DinoHP = AllValues.Health;
        }

    }

    void Update()
    {
        // The bar eases toward DinoHP at a rate of 1.5 × Ratio per second, and the gap it leaves
        // drives the red overlay below.
        healthSlider.value = Mathf.Lerp(healthSlider.value, DinoHP, 1.5f * Time.deltaTime * Ratio);
        if (DinoHP > 0)
        {
            // Slots can be empty or hold houses destroyed since; null entries are skipped.
            for (int x = 0; x<3; x++)
            {
                if (GraveHouse[x] != null)
                    GraveHouse[x].position = new Vector3(GraveHouse[x].position.x, GraveHouse[x].position.y - 5 * Time.deltaTime, GraveHouse[x].position.z);
            }

             tempScpre = AllValues.CurrentScore;

            //////score
            if (intScoreLabel < tempScpre)
            {
                // The counter climbs by Ratio per frame; once it passes the real score the label
                // shows the real score, so Ratio 3 counting from 9 toward 10 shows 12 for a frame,
                // then 10.
                intScoreLabel+=Ratio;
                ScoreLabel.text = AllValues.ValueToStr(intScoreLabel);
            }
            else if (intScoreLabel > tempScpre)
            {
                ScoreLabel.text = AllValues.ValueToStr(tempScpre);
            }
            ////////////////
            if (HouseSliderTimer > 2 && HouseHPSlider.gameObject.activeSelf)
            {
                // Hidden once two seconds have passed without a house or boss hit.
                HouseHPSlider.gameObject.SetActive(false);
            }
            HouseSliderTimer += Time.deltaTime;

            /*решил сделать проверку - если кол-во солдат отличается от тек. дино то спавнит*/
             if(MyHeliPoints != null && SoldierCount<SoldierCountAtStart && CanSpawn) 
            {
                // Asks for the shortfall, for example 10 - 7 = 3 soldiers, then blocks further
                // requests until CanSp runs after TimeForSpawn seconds.
                MyHeliPoints.HeliSpawnBot(SoldierCountAtStart - SoldierCount);
                CanSpawn = false;
                Invoke("CanSp", TimeForSpawn);
            }

             
            // With the stick released the body is made kinematic, which holds it in place while
            // idle clips play.
            if (0f == mathspeed)
            {
                MyRigB.isKinematic = true;
                if (!action)
                {
                    // When the countdown passes zero after a one-off clip, the base loop plays for
                    // 6 to 9 seconds; Random.Range with integers excludes its top value.
                    StayTime += Time.deltaTime;
                    if (StayTime > 0f)
                    {
                        if (numberan != 2)
                        {
                            StayTime = -UnityEngine.Random.Range(6, 10);
                            numberan = 2;
                            Stay2();
                        }
                        else
                        {
                            // Picks 1 to 4; a roll of 2 leaves StayTime above zero, so the pick is
                            // made again on the next frame.
                            numberan = UnityEngine.Random.Range(1, 5);
                            switch (numberan)
                            {
                                case 1:
                                    {
                                        StayTime = -2.583f;
                                        MyAnim.CrossFade("Stay1");                                
                                        break;
                                    }
                                case 2:
                                    {
                                        break;
                                    }
                                case 3:
                                    {
                                        StayTime = -1.68f;
                                        MyAnim.CrossFade("Stay3");
                                        break;
                                    }
                                case 4:
                                    {
                                        StayTime = -4.29f;
                                        MyAnim.CrossFade("Stay4");
                                        break;
                                    }
                            }
                        }
                    }
                    // In the base idle state Stay2 is crossfaded every frame.
                    if (numberan == 2)
                    {
                        Stay2();
                    }
                }
            }
            else
            {
                // Moving cancels any one-off idle clip and returns to the base state before the
                // run clip is blended.
                MyRigB.isKinematic = false;
                if (numberan == 1 || numberan == 3 || numberan == 4)
                {
                    Stay2();
                }
                numberan = 2;
                if (!attack2)
                {
                    // The run trail shows only at exactly MaxSpeed, so not while walking and not
                    // during a dash at six times that speed.
                    if (this.speed == this.MaxSpeed)
                    {
                        trailrend[0].enabled = true;
                    }
                    else
                    {
                        trailrend[0].enabled = false;
                    }
                    // Run speed follows velocity: Veloc 4 with runKoef 0.0598 gives 4^1.5 × 0.0598
                    // = 0.478.
                    MyAnim["Run"].speed = runKoef * (Mathf.Pow(Veloc, 1.5f));
                    MyAnim["Stay2"].blendMode = AnimationBlendMode.Additive;
                    MyAnim.Blend("Run", 1f);
                }
            }
            // Below 15 HP the heartbeat chain is started once; HPInvoked stops a second Invoke
            // chain from stacking on the first.
            if (DinoHP < 15f)
            {
                LowHP = true;
                if (HPInvoked == false)
                {
                    HeartBeat();
                    HPInvoked = true;
                }
            }
            else
            {
                LowHP = false;
            }
            // Alpha grows with how far the eased bar lags behind real health: bar 100 and HP 80
            // give 20 / 35 = 0.57, fading as the bar catches up.
            Overlay.color = new Color(1f, 1f, 1f, (healthSlider.value - DinoHP) / Mathf.Abs(healthSlider.value * 1.15f - DinoHP) - 0.001f);
            // данные по энерии с нарастанием
            if (Energy < 100f)
            {
                // From empty, energy refills in about 7.1 seconds at 14 per second; the slider
                // only updates while energy is below 100.
                Energy += 14f * Time.deltaTime;
                energySlider.value = Energy;
            }
            if (PostArray != null)
            {
                // Each entry tips toward trrot with an extra 90-degree pitch while it sinks.
                for (int i = 0; i < PostArray.Count; i++)
                {
                    if (PostArray[i] != null)
                    {
                        PostArray[i].transform.rotation = Quaternion.Slerp(PostArray[i].transform.rotation, trrot * Quaternion.Euler(90, 0, 0), 1.1f * Time.deltaTime);
                        PostArray[i].transform.position = new Vector3(PostArray[i].transform.position.x, PostArray[i].transform.position.y - 2 * Time.deltaTime, PostArray[i].transform.position.z);
                    }
                    else
                    {
                        // Decrementing i after RemoveAt keeps the next entry from being skipped.
                        PostArray.RemoveAt(i);
                        i--;
                    }
                }
            }
            // Only the most recently hit Post turns this way; it is not sunk here.
            if (Post != null)
            {
                Post.rotation = Quaternion.Slerp(Post.rotation, trrot,1.1f*Time.deltaTime);
            }

            //закрашиваем - если myMat !=null, иначе - не закрашиваем
            if(myMat != null)
            {
                PaintFillTimer += Time.deltaTime;
                //если не на зоне закрашивания
                if (!OnHoldArea)
                {
                    
                    if(PaintFillTimer > 0.85f)
                    {
                        PaintFillTimer = 0;
                        // Off the area, opacity drops 0.06 per tick until it is 0.3 or less.
                        float cur = myMat.GetFloat("_StartOp");
                        if(cur > 0.3f)
                        {
                            myMat.SetFloat("_StartOp", cur - 0.06f);
                        }
                        
                    }
                }
                //если на зоне закрашивания
                else
                {
                    if (PaintFillTimer > 0.85f)
                    {
                        PaintFillTimer = 0;
                        // On the area, opacity rises 0.06 per tick; from 0.3 it takes 17 ticks,
                        // about 14.5 s, to pass 1.3. The area is then closed with a sound and a
                        // CloseArea object, and the fill is reset.
                        float cur = myMat.GetFloat("_StartOp");
                        if (cur > 1.3f)
                        {
                            //отображение зоны закрашивания - убирается

                            if (FillAreaTr != null)
                            {
                                SoundManager.PlayOther(0);
                                Instantiate(CloseArea, FillAreaTr.transform.position, Quaternion.Euler(0, 90, 0));
                                Destroy(FillAreaTr.gameObject);
                                myMat.SetFloat("_StartOp", 0);
                            }

                          
                        }
                        else
                        {
                            myMat.SetFloat("_StartOp", cur + 0.06f);
                        }

                    }
                }
            }
        }
        
        
    }

    void HeartBeat()
    {
        // Re-invokes itself every 0.5 s while LowHP, toggling the icon scale; once health
        // recovers, the next call ends the chain, clears HPInvoked and shrinks the icon back if it
        // was enlarged.
        if (LowHP)
        {
            Invoke("HeartBeat", 0.5f);
            if (firstIvoke)
            {
                HeartIco.transform.localScale += ZoomV;
                firstIvoke = false;
            }
            else
            {
                HeartIco.transform.localScale -= ZoomV;
                firstIvoke = true;
            }
        }
        else
        {
            HPInvoked = false;
            if (firstIvoke == false)
            {
                HeartIco.transform.localScale -= ZoomV;
                firstIvoke = true;
            }
        }
    }

    void SmoothLookAt(Vector3 target, float smooth)
    {
        // Height is flattened so the turn stays horizontal; this turns this transform, not
        // MoveOBJ.
        Vector3 a = target - transform.position;
        a.y = 0f;
        transform.forward = Vector3.Slerp(transform.forward, a, Time.deltaTime * smooth);
    }

    void OnCollisionStay(Collision collision)
    {
        // Any contact at all counts as ground.
        grounded = true;
    }



    void OnTriggerStay(Collider coll)
    {
        // Danger areas drain health on every physics step while the dino is inside, according to
        // their name; other names, such as AreaHold, drain nothing.
        if (coll.CompareTag("DangerArea"))
        {
            if (coll.name == "1")
            {
                DinoHP -= 0.03f*Ratio;
            }
            else if (coll.name == "2")
            {
                DinoHP -= 0.2f*Ratio;
            }
            else if (coll.name == "3")
            {
                DinoHP -= 0.05f * Ratio;
            }
        }

    }
    private void OnTriggerExit(Collider coll)
    {
        if (coll.name == "AreaHold")
        {
            OnHoldArea = false;
            // Leaving the area puts its mesh back to low opacity; the fill in myMat then fades in
            // Update.
            coll.transform.GetComponent<MeshRenderer>().material.SetFloat("_StartOp", 0.2f);

        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("DangerArea"))
        {
            if (collider.name == "AreaHold")
            {
                // An AreaHold trigger must also carry the DangerArea tag; its first child's
                // material instance is the fill that Update raises.
                FillAreaTr = collider.transform;
                OnHoldArea = true;
                myMat = collider.transform.GetChild(0).GetComponent<MeshRenderer>().material;
                collider.transform.GetComponent<MeshRenderer>().material.SetFloat("_StartOp", 1.6f);
            }
        }

        // An explosion takes off a flat 7 × Ratio.
        if (collider.CompareTag("Boom"))
        {
            DinoHP -= 7 * Ratio;
        }
        else if (collider.CompareTag("Hit"))
        {
            // A Hit object is swapped for an explosion 2.5 units above it.
            Instantiate(Boom, collider.transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity);
            Destroy(collider.gameObject);
        }
        if (collider.CompareTag("CamTrigger"))
        {

            // If the trigger's parent is named TriggGroup, the whole group is removed so its other
            // triggers cannot fire; otherwise only this trigger goes.
            if (collider.transform.parent.transform.name != "TriggGroup")
            {
                Destroy(collider.gameObject);
            }
            else
                Destroy(collider.transform.parent.gameObject);

            Mission misa = GameObject.Find("Mission").transform.GetComponent<Mission>();
            misa.CamToCam();
            misa.MyTimerSlerp = 0;
            // The trigger's name must parse as an integer camera position index. Current health is
            // then saved so GetBackHP can hold it while ActCam is set.
            misa.CurrCamPos = int.Parse(collider.transform.name);
            misa.SwitchPos = 2;
            OverlayBLIMG.gameObject.SetActive(false);
            TempDinoHp = DinoHP;
            ActCam = true;
        }
    }

    public void GetBackHP()
    {
        // Runs every fixed step while ActCam is set, undoing any damage and dropping held buttons
        // and dash state.
        mathspeed = 0f;
        DinoHP = TempDinoHp;
        CachTime = false;
        speed = SpeedConst;
        btn1 = false;
        btn2 = false;
        btn3 = false;
       

    }
    void OnCollisionEnter(Collision collision)
    {
        // Body contact only damages things when Dsize is above 6, and soldiers only when it is
        // above 8.
        if (Dsize > 6)
        {
            if (collision.collider.CompareTag("Bot"))
            {
                HP bitHP = (HP)collision.collider.gameObject.GetComponent("HP");
                // Ratio * Dsize / 2 is integer division: Ratio 1 with Dsize 7 gives 3.
                bitHP.health -= Ratio * Dsize/2;
            }
            else if (collision.collider.CompareTag("House"))
            {
                DIcon.sprite = DestroyIcons[0];
                HP bitHP = (HP)collision.collider.gameObject.GetComponent("HP");
                // Each contact takes only Ratio from a house; at zero or below it is destroyed and
                // queued to sink one second later.
                bitHP.health -= Ratio;
                if (!HouseHPSlider.gameObject.activeSelf)
                {
                    HouseHPSlider.gameObject.SetActive(true);
                }
                HouseHPSlider.maxValue = bitHP.healthConst;
                HouseHPSlider.value = bitHP.health;
                if (bitHP.health <= 0f)
                {
                    StartCoroutine(SetGarve(collision.collider.transform));
                    if (HouseHPSlider.gameObject.activeSelf)
                    {
                        HouseHPSlider.gameObject.SetActive(false);
                    }
                    audioS[2].Play();
                    collision.collider.transform.GetComponent<HP>().Destroy();
                }
                HouseSliderTimer = 0;

            }
            else if (collision.transform.CompareTag("EasyDestroyRot"))
            {
                PlaySoundHit();
                collision.transform.GetComponent<Hide5sec>().Hide();
                // Rubble tips along the dino's facing, while a Post below is given an extra
                // 90-degree pitch.
                trrot = transform.rotation;
                PostArray.Add(collision.collider.gameObject);
            }
            if (Dsize > 8 && collision.transform.CompareTag("Soldier"))
            {
                HP bitHP = (HP)collision.collider.gameObject.GetComponent("HP");
                bitHP.health -= Ratio * Dsize/2;
            }

        }
        // These two tags react at any size.
        if (collision.transform.CompareTag("EasyDestroy"))
        {
            PlaySoundHit();
            collision.transform.GetComponent<Hide5sec>().Hide();

        }
        else if (collision.transform.CompareTag("Post"))
        {
            PlaySoundHit();
            trrot = transform.rotation * Quaternion.Euler(90, 0, 0);
            Post = collision.transform;
            Post.GetComponent<Hide5sec>().Hide();
        }
    }



   



    IEnumerator Attack1()
    {
        // Audio source 1 is shared by both attacks, so a new swing cuts off the previous one's
        // sound.
        audioS[1].clip = SAttack1;
        audioS[1].Play();
        action = true;
        attack1 = true;
        numberan = 2;
        Energy -= 8f;
        // While moving, the attack adds its clip over the run and the coroutine finishes the same
        // frame, so action clears at once and the 1.04 s gate spaces swings. Standing still holds
        // action for the clip's full length.
        if (mathspeed != 0f)
        {

            MyAnim["Attack1"].blendMode = AnimationBlendMode.Additive;
            MyAnim.CrossFade("Attack1");
            StartCoroutine(Rayhit(maxdmg1));
            attack1 = true;
        }
        else
        {
            numberan = 2;
            Stay2();
            StartCoroutine(Rayhit(maxdmg1));
            MyAnim["Attack1"].blendMode = AnimationBlendMode.Additive;
            MyAnim.Blend("Attack1", 0.9f);
            yield return new WaitForSeconds((MyAnim.GetClip("Attack1")).length);
        }
        // Clearing nearestenF makes the next Attack1 pick a fresh nearest enemy.
        attack1 = false;
        nearestenF = false;
        action = false;
    }

    IEnumerator Rayhit(float maxdmg)
    {
        // Rays are cast 0.3 s after the swing starts, from this transform, angled slightly upward.
        yield return new WaitForSeconds(0.3f);
        Ray ray = new Ray(this.transform.position, this.transform.forward + this.transform.up / 7f);
        Ray rayl = new Ray(this.transform.position, this.transform.forward - this.transform.right / 2f + this.transform.up / 7f);
        Ray rayr = new Ray(this.transform.position, this.transform.forward + this.transform.right / 2f + this.transform.up / 7f);
        if (Physics.Raycast(ray, out this.hit, attackdist))
        {
            hitvisible = true;
            RayH(maxdmg, ray, this.hit);
        }
        else
        {
            hitvisible = false;

            // The centre ray wins if it hits; otherwise the right ray is tried and then the left,
            // so at most one target is struck per swing.
            if (Physics.Raycast(rayr, out this.hitr, attackdist) && (this.hitr.distance < this.hit.distance || !this.hitvisible))
            {
                RayH(maxdmg, rayr, this.hitr);
            }
            else if (Physics.Raycast(rayl, out this.hitl, attackdist))
            {
                if (this.hitl.distance < this.hit.distance || !this.hitvisible)
                {
                    RayH(maxdmg, rayl, this.hitl);
                }
            }
        }
        // Turns off the Attack1 trail and hands steering back to the joystick.
        trailrend[1].enabled = false;
        endRotat = true;
    }

    IEnumerator Attack2()
    {
        //blend
        audioS[1].clip = SAttack2;
        audioS[1].Play();
        // Attack2 sets action and stopspeed for about 1.06 s in total; its rays fire 0.3 s in,
        // from Rayhit2 started before the 0.1 s wait.
        if (!attack1)
        {
            action = true;
            Energy -= 30f;

            StartCoroutine(Rayhit2(maxdmg2));
            numberan = 2;
            yield return new WaitForSeconds(0.1f);
            attack2 = true;
            stopspeed = true;
            MyAnim["Attack2"].blendMode = AnimationBlendMode.Blend;
            MyAnim.CrossFade("Attack2");
            trailrend[2].enabled = true;
            yield return new WaitForSeconds(0.96f);
            trailrend[2].enabled = false;
            action = false;
            stopspeed = false;
            attack2 = false;
        }
    }

    IEnumerator Rayhit2(float maxdmg)
    {

        yield return new WaitForSeconds(0.3f);
        // Five rays cast from GeneralModel, fanned wider than Attack1's; every ray that hits is
        // applied, so one target can be struck by several rays.
        Ray ray = new Ray(GeneralModel.position, GeneralModel.forward + GeneralModel.up / 7);
        Ray rayl = new Ray(GeneralModel.position, (GeneralModel.forward - GeneralModel.right / 1.6f + GeneralModel.up / 7));
        Ray rayr = new Ray(GeneralModel.position, GeneralModel.forward + GeneralModel.right / 1.6f + GeneralModel.up / 7);
        Ray rayll = new Ray(GeneralModel.position, (GeneralModel.forward - GeneralModel.right * 1.4f + GeneralModel.up / 7));
        Ray rayrr = new Ray(GeneralModel.position, GeneralModel.forward + GeneralModel.right * 1.4f + GeneralModel.up / 7);
        if (Physics.Raycast(ray, out hit, attackdist))
        {
            RayH(maxdmg, ray, hit);
            yield return new WaitForSeconds(0.001f);
        }
        if (Physics.Raycast(rayr, out hitr, attackdist))
        {
            RayH(maxdmg, rayr, hitr);
            yield return new WaitForSeconds(0.002f);
        }
        if (Physics.Raycast(rayl, out hitl, attackdist))
        {
            RayH(maxdmg, rayl, hitl);
            yield return new WaitForSeconds(0.003f);
        }
        if (Physics.Raycast(rayrr, out hitrr, attackdist))
        {
            RayH(maxdmg, rayrr, hitrr);
            yield return new WaitForSeconds(0.004f);
        }
        if (Physics.Raycast(rayll, out hitll, attackdist))
        {
            RayH(maxdmg, rayll, hitll);
            yield return new WaitForSeconds(0.005f);
        }
        trailrend[1].enabled = false;
        endRotat = true;
    }

    void RayH(float maxdmg, Ray ray, RaycastHit hit)
    {
        // A pooled effect is moved just off the surface and turned to face along the surface
        // normal.
        Quaternion quaternion = Quaternion.FromToRotation(Vector3.up, hit.normal);
        prefHits[hitIndex].transform.position = hit.point + hit.normal * 0.011f;
        prefHits[hitIndex].transform.rotation = quaternion;
        prefHits[hitIndex].GetComponent<ParticleSystem>().Play();
        // With five pooled effects, index 4 exceeds 3 and wraps to 0, so they cycle 0 through 4.
        if (hitIndex > prefHits.Count - 2)
            hitIndex = 0;
        else
            hitIndex++;


        // The same ray is cast again into the local copy, and any collider carrying HP takes
        // between maxdmg and 1.1 × maxdmg.
        if (Physics.Raycast(ray, out hit, attackdist))
        {
            if (hit.collider.transform.GetComponent<HP>() != null)
            {
                HP bitHP = (HP)hit.collider.gameObject.GetComponent("HP");
                float dmg = Random.Range(maxdmg, maxdmg * 1.1f);
                bitHP.health -= dmg;
            }
            if (hit.collider.CompareTag("EasyDestroyRot"))
            {

                // Only the collider component is destroyed, so the object can still be hidden and
                // tipped.
                Destroy(hit.collider);
                trrot = transform.rotation;
                PlaySoundHit();
                hit.collider.transform.GetComponent<Hide5sec>().Hide();
                PostArray.Add(hit.collider.gameObject);
            }
            else if (hit.collider.CompareTag("EasyDestroy"))
            {
                PlaySoundHit();
                hit.collider.transform.GetComponent<Hide5sec>().Hide();
            }
            else if (hit.collider.CompareTag("Post"))
            {
                trrot = transform.rotation;
                PlaySoundHit();
                hit.collider.transform.GetComponent<Hide5sec>().Hide();
                PostArray.Add(hit.collider.gameObject);
            }
            else if (hit.collider.CompareTag("Boss"))
            {
                // A boss hit only updates the shared slider; nothing here destroys it.
                DIcon.sprite = DestroyIcons[1];
                float hp = hit.collider.transform.GetComponent<HP>().health;
                if (!HouseHPSlider.gameObject.activeSelf)
                {
                    HouseHPSlider.gameObject.SetActive(true);
                }
                HouseHPSlider.maxValue = hit.collider.transform.GetComponent<HP>().healthConst;
                HouseHPSlider.value = hp;
                HouseSliderTimer = 0;
            }
            else if (hit.collider.CompareTag("House"))
            {
                DIcon.sprite = DestroyIcons[0];
                float hp = hit.collider.transform.GetComponent<HP>().health;
                if (!HouseHPSlider.gameObject.activeSelf)
                {
                    HouseHPSlider.gameObject.SetActive(true);
                }
                HouseHPSlider.maxValue = hit.collider.transform.GetComponent<HP>().healthConst;
                HouseHPSlider.value = hp;
                // hp is read after the damage above, so the house is destroyed once it has none left.
                if (hp <= 0f)
                {
                    if (HouseHPSlider.gameObject.activeSelf)
                    {
                        HouseHPSlider.gameObject.SetActive(false);
                    }
                    audioS[2].Play();
                    StartCoroutine(SetGarve(hit.collider.transform));
                    hit.collider.transform.GetComponent<HP>().Destroy();
                }
                HouseSliderTimer = 0;
                // The crack decal is parented to the struck object and removed after 1.1 seconds.
                Transform crack = Instantiate(CrackFX, hit.point + hit.normal * 0.011f, quaternion);
                crack.transform.parent = hit.transform;
                Destroy(crack.gameObject, 1.1f);
            }


        }
    }

    IEnumerator SetGarve(Transform Grave)
    {
        // After a one-second delay the house joins the three-slot ring, and a fourth replaces the
        // oldest.
        yield return new WaitForSeconds(1);
        GraveNum++;
        if (GraveNum > 2)
            GraveNum = 0;
        GraveHouse[GraveNum] = Grave;
    }


    void PlaySoundHit()
    {
        // Integer Random.Range excludes its top value, so any SHits entry can be picked.
        audioS[7].clip = SHits[Random.Range(0, SHits.Length)];
        audioS[7].Play();
    }
    void SetAnimSpeeds()
    {
        // Sets playback rates for the four idle clips once in Start.
        MyAnim["Stay1"].speed = 0.4f;
        MyAnim["Stay2"].speed = 0.5f;
        MyAnim["Stay3"].speed = 0.5f;
        MyAnim["Stay4"].speed = 0.5f;
    }

    void Stay2()
    {
        // Blend mode makes Stay2 take over from other clips; Update switches it to Additive while
        // running so it layers under Run.
        MyAnim["Stay2"].blendMode = AnimationBlendMode.Blend;
        MyAnim.CrossFade("Stay2");
    }

    IEnumerator Death()
    {
        // Dead is set first so FixedUpdate does not start the coroutine again.
        Dead = true;

        MyAnim.Stop("Run");
        MyAnim["Death"].blendMode = AnimationBlendMode.Blend;
        yield return new WaitForSeconds(0.02f);
        MyAnim.CrossFade("Death");
        yield return new WaitForSeconds(2f);

        Instantiate(DeadFX, this.transform.position + this.transform.forward * 4f + this.transform.right * 4f + this.transform.up,
            Quaternion.Euler(-90f, 0f, 0f));
        yield return new WaitForSeconds(0.75f);
        // About 2.77 s after death the interface state is set to 2 unless it is already 1, and
        // then the level is finished.
        if (MyInterface.State != 1)
        {
            MyInterface.State = 2;
        }
        MyInterface.FinishLvl();
    }

}
