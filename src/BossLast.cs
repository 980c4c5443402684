/*
 * Runs a multi-phase boss fight on a row of platforms. Update drives a timed state machine: every
 * 5 seconds State steps from 0 to 5 and wraps, and destroyedCount, the number of platform
 * collapses started so far, picks which attack set each state uses. Health thresholds at two
 * thirds and one third of healthConst start DestroyPlatform, which raises and drops platform 0,
 * sinks the platform under the player and marks them in deadPlatforms. Update then pulls down a
 * player standing on a dropped platform. Attack and Attack3 share the action flag, so one sword
 * swing runs at a time.
 */
using System.Collections;
using UnityEngine;

public class BossLast : MonoBehaviour
{
    [SerializeField]
    private GameObject MyModel;

    [SerializeField]
    private GameObject[] Platforms;

    [SerializeField]
    private GameObject Bridge;

    [SerializeField]
    private GameObject BridgeColl;

    [SerializeField]
    private GameObject Rockets;

    [SerializeField]
    private GameObject Fire;
    [SerializeField]
    private GameObject StartBurst;

    [SerializeField]
    private GameObject[] SwordColls;

    [SerializeField]
    private GameObject[] BurstPlatforms;
    [SerializeField]
    private GameObject[] LookPlatforms;

    /// <summary>
    /// Player transform, found by tag in Awake; LookOnDino aims relative to it.
    /// </summary>
    private Transform Dino;
    public float distance;
    public float RegenValue;
    public float dSector;

    /// <summary>
    /// True while an Attack or Attack3 coroutine runs, so Update doesn't start another swing each
    /// frame.
    /// </summary>
    private bool action;
    private bool right;
    /// <summary>
    /// Once DeleteP sets this, Update only replays the death clip.
    /// </summary>
    private bool dead;

    public ParticleSystem SwDust1;
    public ParticleSystem SwDust2;
    public HP hp;

    private Animation MyAnim;

    private Rigidbody MyRigB;

    /// <summary>
    /// Selects a case in Update's switches; 0 to 5 are attack states, and 10 matches no case, so
    /// the boss idles until the timer wraps it to 0.
    /// </summary>
    public int State;

    public float StateTimer;

    private int collis;

    /// <summary>
    /// Setting Collis saves the old value in PrevCollis, which LookOnPlatform uses for the value 2.
    /// Update writes the collis field directly, which leaves PrevCollis unchanged.
    /// </summary>
    public int Collis
    {
        get { return collis; }
        set { PrevCollis = collis; collis = value; }
    }

    /// <summary>
    /// Counts DestroyPlatform runs since the intro; 0, 1 and 2 or more select the three attack sets
    /// in Update.
    /// </summary>
    private int destroyedCount;
    /// <summary>
    /// Starts at 3, so before any set a value of 2 turns the boss toward LookPlatforms[0].
    /// </summary>
    private int PrevCollis = 3;
    /// <summary>
    /// Indexed by collis - 2, so the five entries cover collis 2 to 6; DestroyPlatform sets an
    /// entry once that platform has dropped.
    /// </summary>
    private bool[] deadPlatforms = new bool[5];
    private DinoController _dinoController;
    private WaitForSeconds wait05s = new WaitForSeconds(0.5f);
    private WaitForSeconds wait1s = new WaitForSeconds(1f);
    private WaitForSeconds wait2s = new WaitForSeconds(2f);
    /// <summary>
    /// Latches on the first frame the player stands on a dropped platform, so the fall continues
    /// even if collis changes.
    /// </summary>
    private bool grave;

    private void Awake()
    {
        Dino = GameObject.FindWithTag("Player").transform;
        _dinoController = Dino.GetComponent<DinoController>();
        // With the timer at -500 and State at 10, the machine stays idle for about 505 seconds
        // unless the intro resets the timer to 0 first.
        StateTimer = -500;

        State = 10;

        MyAnim = MyModel.GetComponent<Animation>();
        // At 0.8 speed the death clip runs 1.25 times its length.
        MyAnim["Death"].speed = 0.8f;

        Fire.SetActive(false);

        StartBurst.SetActive(false);

        // Expects at least five BurstPlatforms and hides the first five.
        for(int i = 0; i < 5; i++)
            BurstPlatforms[i].SetActive(false);
    }

    private void Update()
    {
        if (!dead)
        {
            // Only the inner if belongs to this condition. A player on a dropped platform is moved
            // down 120 units per second each frame, with DinoHP held at zero.
            if (collis > 1)
           
                if (deadPlatforms[collis - 2] || grave)
                {
                    grave = true;
                    _dinoController.MoveOBJ.transform.position -= 120 * Vector3.up * Time.deltaTime;
                    DinoController.DinoHP = 0;
                }
            
            // DestroyPlatform(0) runs synchronously up to its first yield, so it has already set
            // State to 4 and raised destroyedCount to 1; the lines below reset both, and the fight
            // starts idle for 5 seconds in phase 0. With 0 it only raises and drops platform 0.
            if (collis == 1)
            {
                StartCoroutine(DestroyPlatform(0));
                StateTimer = 0;
                State = 10;
                MyAnim.Play("Start");
                SoundManager.PlayOther(3);
                SoundManager.Play(4);
                Bridge.GetComponent<Animation>().Play();
                Destroy(Bridge, 6);
                // Clearing collis keeps the intro from repeating next frame.
                collis = 0;
                destroyedCount = 0;
                Bridge.transform.Find("Brust").gameObject.SetActive(true);
                BridgeColl.SetActive(true);
            }

            // With healthConst 300, the first collapse starts below 200 and the second below 100.
            // DestroyPlatform raises destroyedCount before its first yield, so each threshold
            // starts only one run. A drop straight to zero takes two frames: the first starts one
            // collapse, the next starts the second and calls DeleteP.
            if (hp.health < hp.healthConst * 2 / 3)
            {
                if (destroyedCount < 1)
                {
                    // Collapses the platform under the player (collis - 2). If collis is 2 or
                    // below, only platform 0 cycles.
                    StartCoroutine(DestroyPlatform(collis));
                }
                else if (hp.health < hp.healthConst / 3)
                {
                    if (destroyedCount < 2)
                    {
                        StartCoroutine(DestroyPlatform(collis));
                    }
                    // Reached only after the first collapse and below one third; DeleteP sets
                    // dead, so it runs once.
                    if (hp.health <= 0)
                    {
                        DeleteP();
                    }
                }
            }


            StateTimer += Time.deltaTime;

            // The frame that advances State skips the switches. The int overload of Random.Range
            // excludes 12, so dSector gets 0 to 11.
            if (StateTimer > 5)
            {
                dSector = Random.Range(0, 12);
                StateTimer = 0;
                State++;
                if (State > 5)
                {
                    State = 0;
                }
            }
            else
            {
                if (destroyedCount > 1)
                {
                    // Last phase, after both collapses: no cool-down and no Attack3; states 4 and
                    // 5 both fire rockets while turning toward the player.
                    switch (State)
                    {
                        case 0:
                            Rockets.SetActive(false);
                            SwordColls[0].SetActive(true);
                            SwordColls[1].SetActive(true);
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack1"));
                            }
                            LookOnPlatform(collis);
                            break;

                        case 1:
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack2"));
                                // Each Attack2 started pushes the timer back 2 seconds,
                                // lengthening state 1; action limits this to once per 3.4-second
                                // swing.
                                StateTimer -= 2;
                            }
                            LookOnPlatform(collis);
                            break;

                        case 2:
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack1"));
                            }
                            LookOnPlatform(collis);
                            break;

                        case 3:
                            // Inactive Fire marks the first frame of state 3; setting the timer to
                            // -3 then makes the flame state last 8 seconds instead of 5.
                            if (!Fire.activeSelf)
                            {
                                StateTimer = -3;
                                Fire.SetActive(true);
                                SoundManager.Play(8);
                            }
                            MyAnim.CrossFade("HeadAttack");
                            LookOnPlatform(collis);
                            break;

                        case 4:
                            Fire.SetActive(false);
                            MyAnim.CrossFade("Rockets");
                            Rockets.SetActive(true);
                            LookOnDino();
                            break;

                        case 5:
                            MyAnim.CrossFade("Rockets");
                            LookOnDino();
                            break;
                    }
                }
                // Middle phase, after the first collapse: state 2 is skipped and state 4 is a
                // cool-down with the swords off.
                if (destroyedCount == 1)
                {
                    switch (State)
                    {
                        case 0:
                            Rockets.SetActive(false);
                            SwordColls[0].SetActive(true);
                            SwordColls[1].SetActive(true);
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack1"));
                            }
                            LookOnPlatform(collis);
                            break;

                        case 1:
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack2"));
                                StateTimer -= 2;
                            }
                            LookOnPlatform(collis);
                            break;

                        case 2:
                            // Jumps to state 3, whose body runs from the next frame.
                            State += 1;
                            break;

                        case 3:
                            if (!Fire.activeSelf)
                            {
                                SoundManager.Play(8);
                                StateTimer = -3;
                                Fire.SetActive(true);
                            }
                            MyAnim.CrossFade("HeadAttack");
                            LookOnPlatform(collis);
                            break;

                        case 4:
                            Fire.SetActive(false);
                            SwordColls[0].SetActive(false);
                            SwordColls[1].SetActive(false);
                            MyAnim.CrossFade("CoolDawn");
                            break;

                        case 5:
                            MyAnim.CrossFade("Rockets");
                            Rockets.SetActive(true);
                            LookOnDino();
                            break;
                    }
                }
                // First phase: state 2 runs the Attack3 combo, and state 3 keeps the flame on
                // without touching the timer.
                if (destroyedCount == 0)
                {
                    switch (State)
                    {
                        case 0:
                            Rockets.SetActive(false);
                            SwordColls[0].SetActive(true);
                            SwordColls[1].SetActive(true);
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack1"));
                            }
                            LookOnPlatform(collis);
                            break;

                        case 1:
                            if (!action)
                            {
                                StartCoroutine(Attack("Attack2"));
                            }
                            LookOnPlatform(collis);
                            break;

                        case 2:
                            LookOnPlatform(collis);
                            if (!action)
                            {
                                StartCoroutine(Attack3());
                                // Adds 1.75 seconds when the combo starts, shortening state 2.
                                StateTimer += 1.75f;
                            }
                            break;

                        case 3:
                            if (!Fire.activeSelf)
                            {
                                SoundManager.Play(8);
                            }
                            MyAnim.CrossFade("HeadAttack");
                            Fire.SetActive(true);
                            LookOnPlatform(collis);
                            break;

                        case 4:
                            Fire.SetActive(false);
                            SwordColls[0].SetActive(false);
                            SwordColls[1].SetActive(false);
                            MyAnim.CrossFade("CoolDawn");
                            break;

                        case 5:
                            MyAnim.CrossFade("Rockets");
                            Rockets.SetActive(true);
                            LookOnDino();
                            break;
                    }
                }
            }
        }
        else
        {
            // MyModel is destroyed 3.7 seconds after DeleteP; Unity's equality then reports the
            // Animation as null, which ends the replay.
            if (MyAnim != null)
            {
                MyAnim.Play("Death");
            }
        }
    }

    /// <summary>
    /// Crossfades to anim, plays the hit sound and dust from both swords after 1 second, and clears
    /// action 2.4 seconds later, 3.4 seconds in all.
    /// </summary>
    private IEnumerator Attack(string anim)
    {
        action = true;
        MyAnim.CrossFade(anim);

        yield return wait1s;
        SoundManager.Play(3);
        SwDust1.Emit(15);
        SwDust2.Emit(15);

        yield return new WaitForSeconds(2.4f);
        action = false;
    }

    /// <summary>
    /// After 1.23 seconds, alternates dust between the swords every 0.5 seconds and clears action
    /// after a last 0.5, about 3.23 seconds in all.
    /// </summary>
    private IEnumerator Attack3()
    {
        action = true;
        MyAnim.CrossFade("Attack3");
        yield return new   WaitForSeconds(1.23f);
        SwDust1.Emit(15);
        SoundManager.Play(3);
        yield return wait05s;
        SwDust2.Emit(15);
        SoundManager.Play(3);
        yield return wait05s;
        SwDust1.Emit(15);
        SoundManager.Play(3);
        yield return wait05s;
        SwDust2.Emit(15);
        SoundManager.Play(3);
        yield return wait05s;
        action = false;
    }

    /// <summary>
    /// Setting State to 4 switches Update to state 4 of the new phase for the rest of the current
    /// window. Raises platform 0 for 2 seconds; above 2, platform platformCollis - 2 sinks at half
    /// speed and is flagged after 7 seconds. Platform 0 drops 2 seconds later and is flagged last:
    /// 13 seconds with a collapse, 5 without.
    /// </summary>
    private IEnumerator DestroyPlatform(int platformCollis)
    {
        State = 4;
        deadPlatforms[0] = false;

        destroyedCount++;
        SoundManager.Play(7);
        Platforms[0].GetComponent<Animation>().Play("UP");
        BurstPlatforms[0].SetActive(true);

        SoundManager.Play(4);

        yield return wait2s;

        BurstPlatforms[0].SetActive(false);


        // Only collis values above 2 map to a platform that collapses; 2 is platform 0, which
        // this routine raises and drops itself. The object is destroyed after 8 seconds, so it is
        // still there during the 7-second wait.
        if (platformCollis - 2 > 0)
        {
            Platforms[platformCollis - 2].transform.Find("Dust").gameObject.SetActive(true);
            Platforms[platformCollis - 2].GetComponent<Animation>()["Down"].speed = 0.5f;
            Destroy(Platforms[platformCollis - 2], 8);
            Platforms[platformCollis - 2].GetComponent<Animation>().Play("Down");

            yield return new WaitForSeconds(7f);

            BurstPlatforms[platformCollis - 2].SetActive(true);

            SoundManager.Play(4);

            deadPlatforms[platformCollis - 2] = true;

            yield return wait1s;

            BurstPlatforms[platformCollis - 2].SetActive(false);
        }

        yield return wait2s;

        // After this drop deadPlatforms[0] is set, so a player whose collis is 2 falls.
        Platforms[0].GetComponent<Animation>().Play("Down");

        BurstPlatforms[0].SetActive(true);

        SoundManager.Play(4);

        yield return wait1s;

        BurstPlatforms[0].SetActive(false);

        deadPlatforms[0] = true;
    }

    /// <summary>
    /// collis 2 looks at the previous platform instead. Values from 3 up map to
    /// LookPlatforms[platformCollis - 3]; below 3 the boss doesn't turn.
    /// </summary>
    private void LookOnPlatform(int platformCollis)
    {
        if (platformCollis == 2)
        {
            platformCollis = PrevCollis;
        }
        if (platformCollis -3>= 0)
        {
            // Flattened so the boss turns only about the vertical axis; LookRotation(-tPos) points
            // the model's forward axis away from the target, and Slerp by deltaTime * 3 eases
            // toward it each frame.
            Vector3 tPos = LookPlatforms[platformCollis - 3].transform.position - MyModel.transform.position;
            tPos.y = 0;
            if (tPos != Vector3.zero)
            {
                MyModel.transform.rotation = Quaternion.Slerp(MyModel.transform.rotation, Quaternion.LookRotation(-tPos), Time.deltaTime * 3);
            }
        }
    }
   

    private void LookOnDino()
    {
        // Same turn as LookOnPlatform but toward the player and about nine times slower.
        Vector3 tPos = Dino.position - MyModel.transform.position;
        tPos.y = 0;
        if (tPos != Vector3.zero)
        {
            MyModel.transform.rotation = Quaternion.Slerp(MyModel.transform.rotation, Quaternion.LookRotation(-tPos), Time.deltaTime * 0.35f);
        }
    }

    /// <summary>
    /// Sets dead, plays the burst, sets StarsCount to 3, removes the collider, destroys the model
    /// after 3.7 seconds and adds 1500 times Ratio to both scores.
    /// </summary>
    private void DeleteP()
    {
        dead = true;
        SoundManager.PlayOther(3);
        SoundManager.Play(4);
        StartBurst.SetActive(true);
        SoundManager.Play(4);
        FindObjectOfType<Interface>().StarsCount = 3;
        StartBurst.GetComponent<ParticleSystem>().Play();
        Destroy(GetComponent<Collider>());
        Destroy(MyModel, 3.7f);
        AllValues.CurrentScore += 1500*DinoController.Ratio;
        AllValues.TotalScore += 1500*DinoController.Ratio;
    }
}
