/*
 * Controls the player flyer. Each physics step reads the keyboard axes or the on-screen stick,
 * sets the body's velocity and banking rotation, and runs the dive, flip and hit animations.
 * Update counts the score label up, fades the damage overlay and refills energy. Contact with
 * tagged objects subtracts from DinoHP, scaled by HardType, and coins add score scaled by Ratio.
 * At zero HP the Death coroutine hides the model and reports State 2 to the Interface, while the
 * Finish trigger reports State 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PterController : MonoBehaviour
{
    public float Energy;

    public float prevJoy;

    public bool Dead;

    public bool Hit;

    public bool btn1;

    public bool inDive;

    public bool action;

    public bool Flip;
    
    /// <summary>
    /// Static, so one value serves every instance; Awake sets it from the level number.
    /// </summary>
    public static int Ratio;

    [SerializeField]
    private float HardType = 1f;

    [SerializeField]
    private Transform GeneralModel;

    [SerializeField]
    private Transform MoveOBJ;

    [SerializeField]
    private ParticleSystem DeadFX;

    [SerializeField]
    private ParticleSystem TreeFX;

    [SerializeField]
    private ParticleSystem CollectFX;

    [SerializeField]
    private float FwdSpeed = 8.5f;

    [SerializeField]
    private float RtSpeed = 5f;

    /// <summary>
    /// Written by JoyUpdate; it turns negative when the stick is pulled down with sideways input,
    /// which slows forward speed.
    /// </summary>
    [SerializeField]
    private float SlowDwn;

    [SerializeField]
    private Camera MainCamera;
    
    [SerializeField]
    private GameObject BtnDive;

    public ParticleSystem Feathers;

    public Text ScoreLabel;

    public int tempScpre;

    public float DinoHP = 100f;

    /// <summary>
    /// Added on press and subtracted on release, so btn1D and btn1U must come in pairs to keep the
    /// button's size.
    /// </summary>
    private Vector3 ZoomV = new Vector3(0.2f, 0.2f, 0.2f);

    private Slider healthSlider;

    private Slider energySlider;

    private Transform joy;

    private Transform nearestEn;

    private float jx;

    private float jy;

    private float FwdSpeedConst;

    private GameObject Post;

    private Image Overlay;

    private TrailRenderer[] trailrend;
    
    public Interface MyInterface;
    
    private Animation MtAnim;

    private float SoundTime;

    private int intScoreLabel;

    private void OffFlip()
    {
        Flip = false;
    }

    public void btn1D()
    {
        this.btn1 = true;
        this.BtnDive.transform.localScale += this.ZoomV;
    }

    public void btn1U()
    {
        this.btn1 = false;
        this.BtnDive.transform.localScale -= this.ZoomV;
    }
    
    private void Awake()
    {
        MtAnim = GeneralModel.GetComponent<Animation>();

        this.Overlay = GameObject.Find("Overlay").GetComponent<Image>();
        this.Overlay.color = new Color(1f, 1f, 1f, 0f);
        
        this.ScoreLabel = GameObject.Find("ScoreText").GetComponentInChildren<Text>();
        
        this.MyInterface = FindObjectOfType<Interface>();
        this.energySlider = MyInterface.transform.Find("EnergySlider").GetComponent<Slider>();
        this.healthSlider = MyInterface.transform.Find("HealthSlider").GetComponent<Slider>();
        
        base.GetComponent<Rigidbody>().isKinematic = false;
        base.GetComponent<Rigidbody>().freezeRotation = true;
        base.GetComponent<Rigidbody>().useGravity = false;
        this.Dead = false;
        this.Hit = false;
        
        this.joy = GameObject.Find("CNJoystick").transform.Find("Stick");

        // Scene names must be integers or int.Parse throws; scene 1 maps to level index 0.
        int LevelNum = int.Parse(SceneManager.GetActiveScene().name) - 1;

        PterController.Ratio = AllValues.GetRatio(LevelNum);
    }

    private void Start()
    {
        this.FwdSpeedConst = this.FwdSpeed;
        
        Transform transformOfJoy = this.joy.parent.transform;
        // Toggling the joystick off and on runs its components' OnDisable and OnEnable once more.
        transformOfJoy.gameObject.SetActive(false);
        transformOfJoy.gameObject.SetActive(true);

        this.MainCamera.transform.position = this.MoveOBJ.transform.position;
        
        this.trailrend = base.gameObject.GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trailRenderer in this.trailrend)
        {
            trailRenderer.enabled = true;
        }

        this.Energy = 100f;
    }

    private void FixedUpdate()
    {
        this.JoyUpdate();
        if (this.DinoHP > 0f)
        {
            if (!this.Flip)
            {
                // A product below zero means jx changed sign since the last step. Flip then blocks
                // the fly animations for 0.2 s until OffFlip runs, and prevJoy is not updated
                // meanwhile.
                if (this.jx * this.prevJoy < 0f)
                {
                    this.Flip = true;
                    base.Invoke("OffFlip", 0.2f);
                }

                this.prevJoy = this.jx;
            }
            else
            {
                MtAnim.CrossFade("Flip");
            }

            if (this.action)
            {
                // Both speeds come from FwdSpeedConst, so RtSpeed's serialized value is replaced
                // on the first step; during an action both run at 65%.
                this.FwdSpeed = this.FwdSpeedConst * 0.65f;
                this.RtSpeed = this.FwdSpeedConst * 0.65f;
                MtAnim.CrossFade("Dive");
                // The body eases down toward height 12 while inDive, then back up toward 24.5 for
                // the rest of the action.
                if (this.inDive)
                {
                    this.MoveOBJ.position = Vector3.Lerp(this.MoveOBJ.position,
                        new Vector3(this.MoveOBJ.position.x, 12f, this.MoveOBJ.position.z), 7f * Time.deltaTime);
                }
                else
                {
                    this.MoveOBJ.position = Vector3.Lerp(this.MoveOBJ.position,
                        new Vector3(this.MoveOBJ.position.x, 24.5f, this.MoveOBJ.position.z), 8f * Time.deltaTime);
                }
            }
            else
            {
                this.FwdSpeed = this.FwdSpeedConst;
                this.RtSpeed = this.FwdSpeedConst;
            }

            if (this.btn1 || Input.GetButton("Jump"))
            {
                // Holding the button starts a dive whenever energy exceeds 30 and none is running.
                // Dive sets action before returning, so each dive costs 30 only once.
                if (this.Energy > 30f && !this.action)
                {
                    base.StartCoroutine(this.Dive());
                }
            }

            if (Mathf.Abs(this.jx) > 0.2f)
            {
                // E.g. FwdSpeed 8.5 and SlowDwn 0 give 8.5 units per second along -z, or about
                // 9.78 with the stick near centre (factor 1.15). Sideways speed is (jx + jy) *
                // RtSpeed.
                base.GetComponent<Rigidbody>().velocity = -Vector3.forward * this.FwdSpeed * (1f + this.SlowDwn)
                                                          - new Vector3((this.jx + this.jy) * this.RtSpeed, 0f, 0f);
                if (!this.action && !this.Flip)
                {
                    if (!this.Hit)
                    {
                        this.FlyAnim("Fly2", 0.15f);
                    }
                    else
                    {
                        base.StartCoroutine(this.Hited());
                    }
                }
            }
            else
            {
                base.GetComponent<Rigidbody>().velocity = -Vector3.forward * this.FwdSpeed * (1.15f + this.SlowDwn)
                                                          - new Vector3((this.jx + this.jy) * this.RtSpeed, 0f, 0f);
                if (!this.action && !this.Flip)
                {
                    if (!this.Hit)
                    {
                        this.FlyAnim("Fly", 1f);
                    }
                    else
                    {
                        base.StartCoroutine(this.Hited());
                    }
                }
            }

            // Banks by jx, yaws from 90 degrees by 40 times (jx + jy) and rolls by SlowDwn. Each
            // step moves 6.5% of the way from this body's rotation.
            this.MoveOBJ.transform.rotation =
                Quaternion.Slerp(base.transform.rotation,
                    Quaternion.Euler(-this.jx * 40f, 90f + 40f * (this.jx + this.jy), -this.SlowDwn * 110f), 0.065f);
        }
        else
        {
            // Started every step while HP is not above zero; the Dead flag inside Death lets only
            // the first run act.
            base.StartCoroutine(this.Death());
            MtAnim.Play("Death");
            base.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    private void Update()
    {
        this.SoundTime += Time.deltaTime;

        Monet.angle = UnityEngine.Time.time * 180f;
        
        this.tempScpre = AllValues.CurrentScore;
        // The label climbs by Ratio per frame toward CurrentScore; if it passes the score, the
        // next frame shows the exact value.
        if (this.intScoreLabel < this.tempScpre)
        {
            this.intScoreLabel += Ratio;
            this.ScoreLabel.text = AllValues.ValueToStr(this.intScoreLabel);
        }
        else if (this.intScoreLabel > this.tempScpre)
        {
            this.ScoreLabel.text = AllValues.ValueToStr(this.tempScpre);
        }

        // Alpha follows the gap between the lagging slider and DinoHP. Slider 100 and HP 80 give
        // 20 / 25 - 0.001, about 0.8, which fades as the slider catches up.
        this.Overlay.color = new Color(1f, 1f, 1f, (this.healthSlider.value - this.DinoHP) / Mathf.Abs(this.healthSlider.value * 1.05f - this.DinoHP) - 0.001f);
        this.healthSlider.value = Mathf.Lerp(this.healthSlider.value, this.DinoHP, 1.5f * Time.deltaTime);
        if (this.Energy < 100f)
        {
            // Refills at 8.5 per second, so a 30-point dive cost returns in about 3.5 s; the value
            // can pass 100 by one frame's gain.
            this.Energy += 8.5f * Time.deltaTime;
        }

        this.energySlider.value = this.Energy;
    }

    private void FlyAnim(string animName, float speed)
    {
        MtAnim[animName].speed = speed;
        MtAnim.CrossFade(animName);
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.tag == "Hit")
        {
            this.Hit = true;
            // Applied on every physics step of contact, so damage grows with contact time.
            this.DinoHP -= 1.4f * this.HardType;
        }

        if (collision.transform.tag == "Boom")
        {
            // The collider is destroyed so a Boom object deals its 20 damage only once.
            Destroy(collision.transform.GetComponent<Collider>());
            this.DinoHP -= 20f * this.HardType;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "HitTree")
        {
            this.Hit = true;
            this.TreeFX.Emit(1);
            this.DinoHP -= 1.7f * this.HardType;
        }

        if (other.transform.tag == "Hit")
        {
            this.Hit = true;
            this.DinoHP -= 1.4f * this.HardType;
        }
    }

    private void OnTriggerEnter(Collider Coll)
    {
        if (Coll.name == "Finish")
        {
            base.Invoke("FinishLvl", 0.25f);
        }

        if (Coll.CompareTag("Monet"))
        {
            // The coin sound plays at most once per 0.25 s, but every coin still scores and emits.
            if (this.SoundTime > 0.25f)
            {
                this.SoundTime = 0f;
                MyInterface.TMonet();
            }

            this.CollectFX.transform.position = Coll.transform.position;
            this.CollectFX.Emit(12);
            AllValues.CurrentScore += (3 * Ratio);
            AllValues.TotalScore += (3 * Ratio);
            Destroy(Coll.gameObject);
        }
    }

    private void JoyUpdate()
    {
        if (Input.GetAxis("Horizontal") != 0f)
        {
            this.jx = Input.GetAxis("Horizontal") * 1.44f;
        }
        else
        {
            this.jx = this.joy.transform.localPosition.x;
        }

        if (Input.GetAxis("Vertical") != 0f)
        {
            this.jy = Input.GetAxis("Vertical") * 1.44f;
        }
        else
        {
            this.jy = this.joy.transform.localPosition.y;
        }

        // SlowDwn is rewritten only while jy is below 0.05 and otherwise keeps its last value.
        // E.g. jy -0.5 and jx 1 give -0.25, so forward speed drops to 0.75 times.
        if (this.jy < 0.05f)
        {
            this.SlowDwn = this.jy * Mathf.Abs(this.jx) / 2f;
        }

        // jy is remapped to half its square root with jx's sign, e.g. 0.36 becomes 0.3 or -0.3,
        // and this feeds the sideways speed and yaw.
        if (this.jx > 0f)
        {
            this.jy = Mathf.Sqrt(Mathf.Abs(this.jy)) * 0.5f;
        }
        else
        {
            this.jy = -Mathf.Sqrt(Mathf.Abs(this.jy)) * 0.5f;
        }
    }

    public void StartDive()
    {
        // The btn1 flag is set and cleared around the call only; as with the button, a dive needs
        // more than 30 energy and none running.
        this.btn1 = true;
        if (this.Energy > 30f && !this.action)
        {
            base.StartCoroutine(this.Dive());
        }
        this.btn1 = false;
    }

    private IEnumerator Dive()
    {
        // Energy is spent up front; action lasts 2.26 s in all, with inDive for the first 1.91 s.
        this.Energy -= 30f;
        this.action = true;
        this.inDive = true;
        MtAnim["Dive"].speed = 0.68f;
        yield return new WaitForSeconds(1.91f);
        this.inDive = false;
        yield return new WaitForSeconds(0.35f);
        this.action = false;
    }

    private void FinishLvl()
    {
        MyInterface.State = 1;
        MyInterface.FinishLvl();
    }

    private IEnumerator Hited()
    {
        // Hit is cleared after 0.2 s, and while it stays set each physics step starts another
        // Hited. The tree sound is limited to once per 0.4 s.
        if (!this.Dead)
        {
            if (this.SoundTime > 0.4f)
            {
                this.SoundTime = 0f;
                MyInterface.THitTree();
            }
            
            MtAnim.Play("Hit");
            yield return new WaitForSeconds(0.2f);
            this.Hit = false;
        }
    }

    private IEnumerator Death()
    {
        if (!this.Dead)
        {
            MtAnim["Death"].blendMode = AnimationBlendMode.Blend;
            MtAnim.CrossFade("Death");
            // Dead is set before the first wait, so later starts of Death do nothing.
            this.Dead = true;
            yield return new WaitForSeconds(0.9f);
            this.GeneralModel.gameObject.SetActive(false);
            this.DeadFX.Emit(16);
            yield return new WaitForSeconds(0.45f);
            MyInterface.State = 2;
            MyInterface.FinishLvl();
        }
    }
}
